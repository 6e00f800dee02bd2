using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Devart.Shell;
using Devart.Shell.LanguageService;
using EntityDeveloper;
using EntityDeveloper.TemplateEngine;

namespace Devart.TemplateEditor.Language
{
  // The code language of the blocks inside a template (its <#@ template language="..." #>).
  public enum ContainedCodeType
  {
    None,
    CS,
    VB
  }

  // Lexer of the template editor (051 EditorDialogs/TemplateEditorFrame): words for the editor and
  // the code language of the template, read when the text source parses the text.
  public class TemplateParser : ICodeLexer
  {
    private static readonly char[] delimiters = " \t\r\n.,;:()[]{}<>=+-*/%!&|^~?\"'#@".ToCharArray();
    private readonly object syncObject = new object();
    private string text = string.Empty;

    public string Text
    {
      get { return text; }
      set { text = value ?? string.Empty; }
    }

    public ContainedCodeType CodeType { get; internal set; }

    public object SyncObject
    {
      get { return syncObject; }
    }

    public bool UseNativeHighlighting
    {
      get { return true; }
    }

    public event EventHandler EnabledChanged { add { } remove { } }

    public string GetWord(object item, int position)
    {
      string line = item as string ?? (item != null ? item.ToString() : string.Empty);
      if (position < 0 || position > line.Length)
        return string.Empty;
      int start = position;
      while (start > 0 && Array.IndexOf(delimiters, line[start - 1]) < 0)
        start--;
      int end = position;
      while (end < line.Length && Array.IndexOf(delimiters, line[end]) < 0)
        end++;
      return line.Substring(start, end - start);
    }

    public IList<char> GetSupportedDelimiters(string delimiters)
    {
      return new List<char>(delimiters ?? string.Empty);
    }

    public bool IsPlainText(object item, int position, bool isCharTyped, bool isValid)
    {
      return true;
    }

    // The whole rest of the line is one plain token.
    public int GetNextToken(ref int state, string sourceText, ref int sourceOffset, int line)
    {
      sourceOffset = sourceText != null ? sourceText.Length : 0;
      return 0;
    }
  }

  // The source of the template editor: parses the text with the template translator (Parse) and
  // keeps what the parse reported, then raises Parsed. Errors are spans of the text with messages.
  public class TemplateTextSource : ISource
  {
    private readonly TemplateParser lexer = new TemplateParser();
    private readonly List<KeyValuePair<TextSpan, string>> errors = new List<KeyValuePair<TextSpan, string>>();

    public ICodeEditor Editor { get; set; }
    public bool IsDirty { get; set; }

    // Its editor is closed: the source leaves it.
    public void Dispose()
    {
      Editor = null;
    }

    public ICodeLexer Lexer
    {
      get { return lexer; }
    }

    public ICodeNavigationBarProvider CodeNavigationBarProvider
    {
      get { return null; }
    }

    public event EventHandler Parsed;

    public string Moniker { get; set; }
    public string BaseDirectory { get; set; }

    // Parses the lexer's text again (with the base directory of the last parse).
    public void Parse()
    {
      Parse(lexer.Text, BaseDirectory);
    }

    public List<KeyValuePair<TextSpan, string>> GetErrors()
    {
      return new List<KeyValuePair<TextSpan, string>>(errors);
    }

    public void Parse(string text, string baseDirectory)
    {
      lexer.Text = text;
      BaseDirectory = baseDirectory;
      errors.Clear();
      try
      {
        Template template = TemplateTranslator.Instance.Parse(text ?? string.Empty, baseDirectory);
        lexer.CodeType = template.Language == ModelLanguage.VB ? ContainedCodeType.VB
          : template.Language == ModelLanguage.Unknown ? ContainedCodeType.None : ContainedCodeType.CS;
      }
      catch (Exception ex)
      {
        errors.Add(new KeyValuePair<TextSpan, string>(new TextSpan(Point.Empty, Point.Empty), ex.Message));
      }
      IsDirty = false;
      EventHandler handler = Parsed;
      if (handler != null)
        handler(this, EventArgs.Empty);
    }
  }
}
