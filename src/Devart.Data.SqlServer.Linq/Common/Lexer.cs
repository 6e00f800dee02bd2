using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace Devart.Common
{
  // The code of a token (a keyword's value from the keyword table) and its value.
  internal partial class Token
  {
    public Token(TokenType type, int id, object value, int begin, int end)
      : this(type, value, 0, begin, end, 0, 0)
    {
      Id = id;
    }

    public int Id { get; private set; }

    public object Value
    {
      get { return _value; }
    }
  }

  internal partial class CommonLexem
  {
    // The single characters read as symbols.
    public static readonly Hashtable Character = new Hashtable { { '(', 1 }, { ')', 2 }, { ',', 3 }, { '.', 4 } };
  }

  // Splits text into tokens: keywords (from the keyword table, whose values become the token codes), identifiers,
  // integers and numbers, strings and symbols.
  internal class Lexer
  {
    private readonly string text;
    private readonly Hashtable symbols;
    private readonly Hashtable keywords;
    private readonly LexerBehavior behavior;
    private int pos;

    public Lexer(string text, Hashtable symbols, Hashtable keywords, LexerBehavior behavior)
    {
      this.text = text ?? string.Empty;
      this.symbols = symbols;
      this.keywords = keywords;
      this.behavior = behavior;
      DecimalSeparator = ".";
      Current = Token.Empty;
    }

    public string DecimalSeparator { get; set; }

    public Token Current { get; private set; }

    public Token NextToken()
    {
      // Whitespace between tokens is skipped. Text that is empty or all blank gives EOF on the
      // first call.
      while (pos < text.Length && char.IsWhiteSpace(text[pos]))
        pos++;
      int begin = pos;
      if (pos >= text.Length)
        return Current = Token.EOF;
      char c = text[pos];
      if (char.IsLetter(c) || c == '_')
      {
        while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_'))
          pos++;
        string word = text.Substring(begin, pos - begin);
        // With IgnoreCase the keyword table is searched with the upper-cased word, so its keys
        // must be upper-case. The token's value keeps the word as written.
        string key = (behavior & LexerBehavior.IgnoreCase) != 0 ? word.ToUpperInvariant() : word;
        if (keywords != null && keywords.ContainsKey(key))
          return Current = new Token(TokenType.KeywordValue, Convert.ToInt32(keywords[key]), word, begin, pos);
        return Current = new Token(TokenType.Identifier, 0, word, begin, pos);
      }
      if (char.IsDigit(c))
      {
        while (pos < text.Length && char.IsDigit(text[pos]))
          pos++;
        // A separator makes a Number only when a digit follows it, so "1." gives Integer 1 and
        // then the symbol '.'.
        if (!string.IsNullOrEmpty(DecimalSeparator) && string.CompareOrdinal(text, pos, DecimalSeparator, 0, DecimalSeparator.Length) == 0 &&
          pos + DecimalSeparator.Length < text.Length && char.IsDigit(text[pos + DecimalSeparator.Length]))
        {
          pos += DecimalSeparator.Length;
          while (pos < text.Length && char.IsDigit(text[pos]))
            pos++;
          // Any separator is turned into "." so the invariant parse accepts it. With separator ","
          // the text "3,25" becomes "3.25", which is 3.25m.
          string number = text.Substring(begin, pos - begin).Replace(DecimalSeparator, ".");
          return Current = new Token(TokenType.Number, 0, decimal.Parse(number, CultureInfo.InvariantCulture), begin, pos);
        }
        // A run of digits too long for a long makes long.Parse throw OverflowException.
        return Current = new Token(TokenType.Integer, 0, long.Parse(text.Substring(begin, pos - begin), CultureInfo.InvariantCulture), begin, pos);
      }
      if (c == '\'')
      {
        StringBuilder sb = new StringBuilder();
        pos++;
        // Inside a string a doubled quote stands for one quote, so 'it''s' gives it's. The token's
        // span covers both outer quotes.
        while (pos < text.Length && !(text[pos] == '\'' && (pos + 1 >= text.Length || text[pos + 1] != '\'')))
        {
          if (text[pos] == '\'')
            pos++;
          sb.Append(text[pos++]);
        }
        pos++;
        return Current = new Token(TokenType.String, 0, sb.ToString(), begin, pos);
      }
      pos++;
      // Any other character is a one-character Symbol. Its id is 0 when there is no symbol table
      // or the character is not in it.
      int id = symbols != null && symbols.ContainsKey(c) ? Convert.ToInt32(symbols[c]) : 0;
      return Current = new Token(TokenType.Symbol, id, c.ToString(), begin, pos);
    }
  }
}
