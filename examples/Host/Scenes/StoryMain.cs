static partial class Scenes
{
    static void StoryMain()
    {
    }
}
