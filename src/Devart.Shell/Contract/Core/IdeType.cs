namespace Devart.Shell
{
    /// The host the shell runs in.
    public enum IdeType
    {
        NotEmbedded,
        Vcl = NotEmbedded,
        External,
        VisualStudio,
        VS = VisualStudio,
        VSTS,
        Borland,
        RStudio,
        SQLQueryAnalyzer,
        SqlDmAdmin
    }
}
