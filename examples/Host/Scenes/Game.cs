static partial class Scenes
{
    static void Game()
    {
    }
}
