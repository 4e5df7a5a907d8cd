static partial class Scenes
{
    static void Edit()
    {
    }
}
