namespace Devart.Shell.LanguageService
{
    // A code editor owns its source and disposes it with itself.
    public interface ISource : System.IDisposable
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
