namespace Devart.Shell
{
    public enum ErrorCategory
    {
        Information,
        Warning,
        Error,
        Critical,
        Message = Information,
        Syntax = Error
    }
}
