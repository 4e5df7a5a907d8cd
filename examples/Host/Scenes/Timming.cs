static partial class Scenes
{
    static void Timming()
    {
    }
}
