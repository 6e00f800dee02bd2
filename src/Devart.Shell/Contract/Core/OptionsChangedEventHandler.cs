namespace Devart.Shell
{
    /// <summary>
    /// Receives the group id, so a handler can ignore groups it does not use.
    /// </summary>
    public delegate void OptionsChangedEventHandler(string groupId);
}
