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
        SqlDmAdmin,
        // The hosted shell's hosts: on its own, in Visual Studio 2008 or 2010 Professional.
        StandAlone = NotEmbedded,
        Vs9Pro = 10,
        Vs10Pro = 11,
        VS10 = Vs10Pro,
        Visual_Studio = VisualStudio
    }
}
