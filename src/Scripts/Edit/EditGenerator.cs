// PLACEHOLDER: to be written
public class EditGenerator : Generator
{
    public static EditGenerator Instance { get; private set; }
    protected override void StartGenerator() { }
    public void UpdateGenerator() { }
}
