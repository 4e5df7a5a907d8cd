static partial class Scenes
{
    static void SelectCard()
    {
    }
}
