namespace Devart.Shell
{
    /// <summary>
    /// Implemented by objects that supply a help context.
    /// </summary>
    public interface IHelpContextProvider
    {
        IHelpContext HelpContext { get; }
    }
}
