// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using VelneNo.Editor.TextSource;

namespace VelneNo.Syntax.Lexer
{
  // Splits text into tokens by its scheme. Style numbers are the Lexer constants.
  public class Lexer
  {
    public const int WhitespaceStyle = 0;
    public const int IdentifierStyle = 1;
    public const int KeywordStyle = 2;
    public const int NumberStyle = 3;
    public const int StringStyle = 4;
    public const int CommentStyle = 5;
    public const int SymbolStyle = 6;

    public Lexer()
    {
      Scheme = new LexScheme();
    }

    public LexScheme Scheme { get; private set; }

    // The text source this lexer is attached to.
    internal TextSource Source { get; set; }

    public virtual IList<LexToken> Tokenize(string text)
    {
      List<LexToken> tokens = new List<LexToken>();
      int i = 0, line = 0, lineStart = 0;
      while (i < text.Length)
      {
        int start = i, style;
        char c = text[i];
        if (char.IsWhiteSpace(c))
        {
          while (i < text.Length && char.IsWhiteSpace(text[i]))
            i++;
          style = WhitespaceStyle;
        }
        else if (StartsWith(text, i, Scheme.LineComment))
        {
          while (i < text.Length && text[i] != '\n' && text[i] != '\r')
            i++;
          style = CommentStyle;
        }
        else if (StartsWith(text, i, Scheme.BlockCommentStart))
        {
          int end = text.IndexOf(Scheme.BlockCommentEnd, i + Scheme.BlockCommentStart.Length, StringComparison.Ordinal);
          i = end < 0 ? text.Length : end + Scheme.BlockCommentEnd.Length;
          style = CommentStyle;
        }
        else if (Scheme.Quotes.IndexOf(c) >= 0)
        {
          for (i++; i < text.Length && text[i] != c && text[i] != '\n'; i++)
            if (text[i] == Scheme.EscapeChar && Scheme.EscapeChar != '\0')
              i++;
          i = Math.Min(i + 1, text.Length);
          style = StringStyle;
        }
        else if (char.IsDigit(c))
        {
          while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '.'))
            i++;
          style = NumberStyle;
        }
        else if (IsIdentifierChar(c))
        {
          while (i < text.Length && (IsIdentifierChar(text[i]) || char.IsDigit(text[i])))
            i++;
          style = Scheme.Keywords.Contains(text.Substring(start, i - start)) ? KeywordStyle : IdentifierStyle;
        }
        else
        {
          i++;
          style = SymbolStyle;
        }
        string s = text.Substring(start, i - start);
        tokens.Add(new LexToken(start, new Point(start - lineStart, line), style, s));
        for (int k = s.IndexOf('\n'); k >= 0; k = s.IndexOf('\n', k + 1))
        {
          line++;
          lineStart = start + k + 1;
        }
      }
      return tokens;
    }

    private bool IsIdentifierChar(char c)
    {
      return char.IsLetter(c) || Scheme.IdentifierChars.IndexOf(c) >= 0;
    }

    private static bool StartsWith(string text, int index, string value)
    {
      return !string.IsNullOrEmpty(value) && string.CompareOrdinal(text, index, value, 0, value.Length) == 0;
    }
  }
}
