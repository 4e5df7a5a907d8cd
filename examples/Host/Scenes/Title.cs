static partial class Scenes
{
    static void Title()
    {
    }
}
