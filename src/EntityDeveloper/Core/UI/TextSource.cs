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
    public ICodeLexer Lexer { get; set; }
    public ICodeNavigationBarProvider CodeNavigationBarProvider { get { return Lexer as ICodeNavigationBarProvider; } }

    object ICloneable.Clone()
    {
      return MemberwiseClone();
    }
  }
}
