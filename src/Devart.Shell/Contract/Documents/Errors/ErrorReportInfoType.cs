namespace Devart.Shell
{
    // Sections of an error report; each handler adds its text section by section. The report
    // (UnexpectedError) asks for some sections by other names than the shell's handler answers
    // to: those names are the same sections.
    public enum ErrorReportInfoType
    {
        General,
        Steps,
        AssembliesInfo,
        SystemInfo,
        Exception,
        Documents,
        Misc,
        CatcherInfo,
        Application = General,
        Assemblies = AssembliesInfo,
        OS = SystemInfo,
        Hierarchy = Documents,
        Processes = Misc
    }
}
