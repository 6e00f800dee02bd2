namespace Devart.Shell.LanguageService
{
    public interface ISource
    {
        ICodeEditor Editor { get; set; }
        bool IsDirty { get; set; }
        ICodeLexer Lexer { get; }
        ICodeNavigationBarProvider CodeNavigationBarProvider { get; }
        // The document the source belongs to (null when it has none).
        string Moniker { get; }
        // Parses the text again and raises Parsed.
        void Parse();
        event System.EventHandler Parsed;
    }
}
