static partial class Scenes
{
    static void Ending()
    {
    }
}
