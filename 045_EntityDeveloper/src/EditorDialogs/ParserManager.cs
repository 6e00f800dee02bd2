/*
 * Base class for switching the syntax parser behind a code editor. SetParser asks the subclass for
 * a lexer, lets the subclass prepare it, then installs it on the editor's text source and starts a
 * reparse. The installed parser becomes ActiveParser. Its TextReparsed event is forwarded through
 * this class's own TextReparsed, so listeners subscribe once here rather than to each parser.
 */
using System;
using Devart.Shell.LanguageService;
using Devart.Shell;
using EntityDeveloper.NetShell;
using VelneNo.Syntax;

namespace EntityDeveloper.EditorDialogs
{
  public abstract class ParserManager
  {    
    protected ICodeEditor codeEditor;

    private SyntaxParser activeParser;

    protected abstract ICodeLexer GetLexer(ParserType parserType);

    #region Constructor

    public ParserManager(ICodeEditor codeEditor)
    {
      this.codeEditor = codeEditor;
    }

    #endregion

    #region SetParser

    public void SetParser(ParserType parserType)
    {
      ICodeLexer parser = GetLexer(parserType);
      PrepareParser(parser);
      ReassignParser(parser);
    }

    #endregion

    #region Parser preparing

    protected virtual void PrepareParser(ICodeLexer lexer)
    { }

    /// <summary>
    /// Does nothing when the editor already uses this exact lexer instance. Otherwise it installs
    /// the lexer on a clone of the current TextSource, or on a new one bound to the editor. The
    /// lexer must be a SyntaxParser or the cast below throws.
    /// </summary>
    protected void ReassignParser(ICodeLexer parser)
    {
      if (codeEditor.Source == null || codeEditor.Source.Lexer != parser)
      {        
        TextSource textSource = codeEditor.Source as TextSource;
        if (textSource == null)
          textSource = new TextSource(codeEditor);
        else  
          textSource = (TextSource)((ICloneable)textSource).Clone();
        
        textSource.Lexer = parser;
        codeEditor.Source = textSource;
        
        SyntaxParser syntaxParser = (SyntaxParser)parser;
        // Set before ReparseText so that the forwarding handler is attached before the reparse
        // starts.
        ActiveParser = syntaxParser;
        syntaxParser.ReparseText();
      }
    }

    #endregion

    #region ActiveParser, TextReparsed

    public SyntaxParser ActiveParser
    {
      get { return activeParser; }
      // Moves the forwarding handler from the old parser to the new one, so only the active
      // parser's reparses reach TextReparsed.
      private set
      {
        if (activeParser != null)
          activeParser.TextReparsed -= activeParser_TextReparsed;

        activeParser = value;
        activeParser.TextReparsed += activeParser_TextReparsed;
      }
    }

    private void activeParser_TextReparsed(object sender, EventArgs e)
    {
      if (TextReparsed != null)
        TextReparsed(sender, e);
    }
       
    public event EventHandler TextReparsed;

    #endregion
  }
}
