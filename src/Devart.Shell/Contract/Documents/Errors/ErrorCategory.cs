namespace Devart.Shell
{
    public enum ErrorCategory
    {
        Information,
        Warning,
        Error,
        Critical
    }
}
