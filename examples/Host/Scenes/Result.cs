static partial class Scenes
{
    static void Result()
    {
    }
}
