namespace Devart.Shell
{
    // Sections of an error report; each handler adds its text section by section.
    public enum ErrorReportInfoType
    {
        General,
        Steps,
        Application,
        Assemblies,
        AssembliesInfo,
        OS,
        SystemInfo,
        Exception,
        Hierarchy,
        Processes,
        CatcherInfo,
        Documents,
        Misc
    }
}
