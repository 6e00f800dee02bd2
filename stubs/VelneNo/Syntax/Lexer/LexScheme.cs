// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace VelneNo.Syntax.Lexer
{
  // What the lexer recognizes: keywords, comment and string delimiters, extra identifier chars.
  public class LexScheme
  {
    private bool caseSensitive = true;

    public LexScheme()
    {
      Keywords = new HashSet<string>(StringComparer.Ordinal);
      Quotes = "\"'";
      EscapeChar = '\\';
      IdentifierChars = "_";
    }

    public HashSet<string> Keywords { get; private set; }
    public List<ILexStyle> Styles { get; } = new List<ILexStyle>();
    public string LineComment { get; set; }
    public string BlockCommentStart { get; set; }
    public string BlockCommentEnd { get; set; }
    public string Quotes { get; set; }
    public char EscapeChar { get; set; }
    public string IdentifierChars { get; set; }

    public bool CaseSensitive
    {
      get { return caseSensitive; }
      set
      {
        caseSensitive = value;
        Keywords = new HashSet<string>(Keywords, value ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase);
      }
    }

    // Forgets the keywords, delimiters and styles.
    public void Clear()
    {
      Keywords.Clear();
      Styles.Clear();
      LineComment = BlockCommentStart = BlockCommentEnd = null;
    }

    public void AddKeywords(string words)
    {
      foreach (string word in words.Split(new[] { ' ', '\t', '\r', '\n', ',' }, StringSplitOptions.RemoveEmptyEntries))
        Keywords.Add(word);
    }

    // Reads an XML scheme: the text of every element whose name contains "word" (Keywords,
    // Reswords...) is a list of keywords; LineComment, BlockCommentStart and BlockCommentEnd
    // elements give the comment delimiters.
    public void LoadStream(TextReader reader)
    {
      XmlDocument document = new XmlDocument();
      document.Load(reader);
      foreach (XmlElement element in document.GetElementsByTagName("*"))
      {
        if (element.HasChildNodes && element.FirstChild is XmlElement)
          continue;
        string name = element.LocalName;
        if (name.IndexOf("word", StringComparison.OrdinalIgnoreCase) >= 0)
          AddKeywords(element.InnerText);
        else if (name == "LineComment")
          LineComment = element.InnerText;
        else if (name == "BlockCommentStart")
          BlockCommentStart = element.InnerText;
        else if (name == "BlockCommentEnd")
          BlockCommentEnd = element.InnerText;
      }
    }
  }
}
