/*
 * Sets up a syntax parser for one ParserType by loading the XML scheme stored as a resource named
 * after that language. A missing resource leaves an empty scheme instead of failing, while an
 * unsupported ParserType throws InvalidOperationException from the constructor.
 */
using System;
using System.Collections.Generic;
using System.Resources;

namespace EntityDeveloper.EditorDialogs {
  class LanguageParser : VelneNo.Syntax.SyntaxParser, Devart.Shell.LanguageService.ICodeLexer, ICloneable {

    private ParserType language;
    public LanguageParser(ParserType language) {
      this.language = language;
      ChangeLanguage();
    }

    public ParserType Language {
      get { return this.language; }
    }

    private void ChangeLanguage() {
      switch (this.language) {
        case ParserType.CSharpLing:
          LoadScheme("language C#");
          break;
        case ParserType.VbLinq:
          LoadScheme("language VB");
          break;
        case ParserType.EntitySQL:
          LoadScheme("language EntitySQL");
          break;
        case ParserType.SQL:
          LoadScheme("language SQL");
          break;
        default:
          throw new InvalidOperationException(string.Format("Unexpected ParserType '{0}'", this.language.ToString()));
      }
    }

    /// <summary>
    /// Whether or not the resource exists, the parser is switched to use its scheme.
    /// </summary>
    private void LoadScheme(string resName) {
      string xmlScheme = Resources.GetObject(resName) as string;
      if (xmlScheme != null) {
        XmlScheme = xmlScheme;
      } else {
        Scheme.Clear();
      }
      this.UseScheme = true;
    }

    private ResourceManager resources;
    /// <summary>
    /// Created on first use from the resources associated with the LanguageParser type.
    /// </summary>
    private ResourceManager Resources {
      get {
        if (this.resources == null) {
          resources = new ResourceManager(typeof(LanguageParser));
          if (this.resources == null) {
            throw new InvalidOperationException("Can't found resources");
          }
        }
        return this.resources;
      }
    }

    #region ICodeLexer
    /// <summary>
    /// Minimal ICodeLexer members: no tokens, delimiters or words, all text counts as plain, and
    /// Text maps to the parser's own text.
    /// </summary>
    int Devart.Shell.LanguageService.ICodeLexer.GetNextToken(ref int state, string sourceText, ref int sourceOffset, int line) {
      return -1;
    }

    string Devart.Shell.LanguageService.ICodeLexer.Text {
      get { return Text; }
      set { Text = value; }
    }

    IList<char> Devart.Shell.LanguageService.ICodeLexer.GetSupportedDelimiters(string delimiters) {
      return delimitersArr;
    }

    string Devart.Shell.LanguageService.ICodeLexer.GetWord(object item, int position) {
      return string.Empty;
    }

    bool Devart.Shell.LanguageService.ICodeLexer.IsPlainText(object item, int position, bool isCharTyped, bool isValid) {
      return true;
    }

    char[] delimitersArr = new char[0];
    
    object syncObject = new object();
    object Devart.Shell.LanguageService.ICodeLexer.SyncObject {
      get { return this.syncObject; }
    }

    event EventHandler Devart.Shell.LanguageService.ICodeLexer.EnabledChanged {
      add { this.EnabledChanged += value; }
      remove { this.EnabledChanged -= value; }
    }

    /// <summary>
    /// Returns false here, whereas CsTemplateParser returns true.
    /// </summary>
    bool Devart.Shell.LanguageService.ICodeLexer.UseNativeHighlighting {
      get { return false; }
    }
    #endregion

    /// <summary>
    /// The clone is built from the language alone.
    /// </summary>
    object ICloneable.Clone() {
      return new LanguageParser(this.Language);
    }
  }
}
