namespace Devart.Shell.LanguageService
{
    public interface ISource
    {
        ICodeEditor Editor { get; set; }
        bool IsDirty { get; set; }
        ICodeLexer Lexer { get; }
        ICodeNavigationBarProvider CodeNavigationBarProvider { get; }
    }
}
