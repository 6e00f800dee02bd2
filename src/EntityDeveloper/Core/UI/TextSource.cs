using System;
using Devart.Shell;
using Devart.Shell.LanguageService;

namespace EntityDeveloper.EditorDialogs
{
  // The source of a code editor: the editor it belongs to, its lexer and its dirty state.
  public class TextSource : ISource, ICloneable
  {
    public TextSource(ICodeEditor editor)
    {
      Editor = editor;
    }

    public ICodeEditor Editor { get; set; }
    public bool IsDirty { get; set; }

    // Its editor is closed: the source leaves it.
    public void Dispose()
    {
      Editor = null;
    }
    public ICodeLexer Lexer { get; set; }
    public ICodeNavigationBarProvider CodeNavigationBarProvider { get { return Lexer as ICodeNavigationBarProvider; } }
    public string Moniker { get; set; }
    public event EventHandler Parsed;

    // A lexer that parses (a syntax parser) parses the text again.
    public void Parse()
    {
      VelneNo.Syntax.ISyntaxParser parser = Lexer as VelneNo.Syntax.ISyntaxParser;
      if (parser != null)
        parser.ReparseText();
      IsDirty = false;
      EventHandler handler = Parsed;
      if (handler != null)
        handler(this, EventArgs.Empty);
    }

    object ICloneable.Clone()
    {
      return MemberwiseClone();
    }
  }
}
