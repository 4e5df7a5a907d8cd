public interface IBundle
{
    /// <summary>
    /// SaveBundle passes its own Save and Load after every load.
    /// </summary>
    void RegestedEvent(System.Action onSave, System.Action onLoad);
}
