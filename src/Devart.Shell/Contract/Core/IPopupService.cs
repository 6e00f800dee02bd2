namespace Devart.Shell
{
    /// The service that shows the shell's popup (context) menus; the command bar service serves it.
    [System.Runtime.InteropServices.Guid("EEC707A6-252A-5B3B-AD37-BEBE31144E97")]
    public interface IPopupService
    {
    }
}
