namespace Devart.Shell
{
    public enum ErrorCategory
    {
        Information,
        Warning,
        Error,
        Critical,
        // The hosted shell's error list also tells messages and syntax errors apart.
        Message,
        Syntax
    }
}
