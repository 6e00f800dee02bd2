/*
 * Parser for plain text templates that does no tokenizing of its own and relies on native
 * highlighting. It offers completion for the template-language directives. Most ICodeLexer members
 * return fixed values, and cloning yields a fresh parser rather than a copy.
 */
using System;
using System.Collections.Generic;
using Devart.Shell;
using Devart.Shell.LanguageService;
using VelneNo.Syntax;
using System.Drawing;
using VelneNo.Syntax.Parsers;
using VelneNo.Syntax.CodeCompletion;

namespace EntityDeveloper.EditorDialogs
{
  class TextTemplateParser : SyntaxParser, ICodeLexer, ICloneable
  {
    #region Fields

    private T4DirectiveCodeCompletion t4CodeCompletion;

    private char[] delimitersArr = new char[0];

    private object syncObject = new object();

    #endregion

    #region constructor

    public TextTemplateParser()
    {
      // ORs extra flags into Options, keeping any already set.
      Options |= (SyntaxOptions)68;

      t4CodeCompletion = new T4DirectiveCodeCompletion();
    }

    #endregion

    #region OverrideMethods

    #region CodeCompletion

    /// <summary>
    /// Accepts every character, so completion may be requested after any keystroke.
    /// </summary>
    public override bool IsCodeCompletionChar(char ch, byte style, ref int interval)
    {
      return true;
    }

    public override void ResetCodeCompletionChars()
    {
      CodeCompletionChars = SyntaxParserConsts.ExtendedNetCodeCompletionChars.ToCharArray();
    }

    /// <summary>
    /// Lists only the two template-language directives. When '&lt;' triggered the completion, the
    /// inserted name omits the first character because '&lt;' is already typed. For example,
    /// "&lt;#@ template language="VB" #&gt;" inserts "#@ template language="VB" #&gt;", while the
    /// display text stays whole.
    /// </summary>
    public override void CodeCompletion(string text, short[] textData, Point position, CodeCompletionArgs e)
    {
      IListMembers provider = CreateListMembers();

      foreach (T4DirectiveCodeCompletionItem st in t4CodeCompletion.Languages)
      {
        IListMember listMember = provider.CreateListMember();
        if (e.KeyChar == '<')
        {         
          listMember.Name = st.Text.Substring(1);
        }
        else
        {
          listMember.Name = st.Text;
        }
        listMember.DisplayText = st.Text;
        listMember.Description = st.Description;
        provider.Add(listMember);
      }

      provider.ShowDescriptions = true;
      provider.ShowResults = false;
      provider.ShowQualifiers = false;

      // Start, display and end all sit at the caret, giving an empty range.
      e.StartPosition = position;
      e.DisplayPosition = position;
      e.EndPosition = position;
      e.Provider = provider;
      e.Provider.UseHtmlFormatting = false;
      
      e.NeedShow = true;      
    }

    #endregion

    #endregion

    #region ICodeLexer Members

    /// <summary>
    /// Explicit implementation that forwards subscriptions to the base EnabledChanged event.
    /// </summary>
    event EventHandler ICodeLexer.EnabledChanged
    {
      add { base.EnabledChanged += value;}
      remove { base.EnabledChanged -= value; }
    }

    /// <summary>
    /// Always returns -1 and leaves state and sourceOffset unchanged.
    /// </summary>
    public int GetNextToken(ref int state, string sourceText, ref int sourceOffset, int line)
    {
      // UseNativeHighlighting = True
      return -1;
    }

    public new string Text
    {
      get
      {
        return base.Text;
      }
      set
      {       
        base.Text = value;
      }
    }

    /// <summary>
    /// Ignores the argument and always returns the same empty array.
    /// </summary>
    public IList<char> GetSupportedDelimiters(string delimiters)
    {
      return delimitersArr;
    }

    public string GetWord(object item, int position)
    {
      // UseNativeHighlighting = true
      return string.Empty;
    }

    public bool IsPlainText(object item, int position, bool isCharTyped, bool isValid)
    {     
      // UseNativeHighlighting = true
      return true;
    }

    public object SyncObject
    {
      get { return syncObject; }
    }

    public bool UseNativeHighlighting
    {
      get { return true; }
    }

    #endregion

    #region ICloneable Members

    /// <summary>
    /// Returns a new parser in its constructed state, so this instance's Text is not carried over.
    /// </summary>
    object ICloneable.Clone()
    {
      return new TextTemplateParser();
    }

    #endregion
  }
}
