namespace Devart.Shell
{
    public enum LanguageTypes
    {
        /// <summary>
        /// None is 0, the default value, meaning that no language is set.
        /// </summary>
        None,
        Assembler,
        C,
        CS,
        CSS,
        DFMFiles,
        Delphi,
        HTML,
        IL,
        JScript,
        JavaScript,
        MSSql,
        PHP,
        Perl,
        Python,
        Ruby,
        VB,
        XML
    }
}
