// The host's card pick scene, loaded on top of the result.
static partial class Scenes
{
    static void SelectCard()
    {
        var root = Make.Object("CardSelector");
        Make.Add<CardSelector>(root, ("cardText", Make.Text("SelectCard", root.transform)));
    }
}
