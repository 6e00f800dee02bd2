using System;
using System.Collections;
using System.Text;

namespace Devart.Common
{
  // Splits SQL text into tokens: names (keywords when the keyword table has them), quoted names,
  // strings, numbers, symbols, blanks and comments, as the behavior flags ask.
  internal class Lexer
  {
    private readonly string text;
    private readonly Hashtable symbols;
    private readonly Hashtable keywords;
    private readonly LexerBehavior behavior;
    private int pos;

    public Lexer(string text, LexerBehavior behavior)
      : this(text, EntityDeveloper.SqlLexem.symbols, EntityDeveloper.SqlLexem.keywords, behavior)
    {
    }

    public Lexer(string text, Hashtable symbols, Hashtable keywords, LexerBehavior behavior)
    {
      // Null text is read as empty, so the first token is End.
      this.text = text ?? string.Empty;
      this.symbols = symbols;
      this.keywords = keywords;
      this.behavior = behavior;
      DecimalSeparator = ".";
      // The identifier quote is tested before strings, so with both flags a double-quoted text is
      // a name.
      if ((behavior & LexerBehavior.IdentDoubleQuote) != 0)
        IdentQuote = "\"";
    }

    // Null: a number has no fraction part, so "10,2" or "1.5" gives separate tokens.
    public string DecimalSeparator { get; set; }

    public string IdentQuote
    {
      get { return IdentQuoteBegin == IdentQuoteEnd ? IdentQuoteBegin : null; }
      set { IdentQuoteBegin = IdentQuoteEnd = value; }
    }

    public string IdentQuoteBegin { get; set; }
    public string IdentQuoteEnd { get; set; }

    public Token Current { get; private set; }

    public Token GetNextToken()
    {
      Token token;
      do
        token = ReadToken();
      // Blanks and comments are skipped as the flags ask; Current holds the token last returned.
      while ((token.Type == TokenType.Blank && (behavior & LexerBehavior.OmitBlank) != 0)
        || (token.Type == TokenType.Comment && (behavior & LexerBehavior.OmitComment) != 0));
      Current = token;
      return token;
    }

    private bool Has(LexerBehavior flag)
    {
      return (behavior & flag) != 0;
    }

    private bool At(string s)
    {
      // A null or empty marker never matches, so an unset identifier quote turns quoted names off.
      return !string.IsNullOrEmpty(s) && string.CompareOrdinal(text, pos, s, 0, s.Length) == 0;
    }

    private bool IsNameChar(char c, bool first)
    {
      if (char.IsLetter(c) || c == '_' || c == '$' || c == '#' || c == '@')
        return true;
      if (char.IsDigit(c))
        return !first || Has(LexerBehavior.IdentifierHasFirstDigit);
      // A minus is allowed only after the first character, and only with IdentifierHasMinus.
      return c == '-' && !first && Has(LexerBehavior.IdentifierHasMinus);
    }

    private Token ReadToken()
    {
      int begin = pos;
      if (pos >= text.Length)
        return new Token(TokenType.End, 0, null, begin, begin);
      char c = text[pos];

      if (char.IsWhiteSpace(c))
      {
        // BreakBlank gives one token per whitespace character instead of one per run.
        if (Has(LexerBehavior.BreakBlank))
          pos++;
        else
          while (pos < text.Length && char.IsWhiteSpace(text[pos]))
            pos++;
        return Make(TokenType.Blank, 0, text.Substring(begin, pos - begin), begin);
      }
      if (At("--"))
      {
        // A line comment includes its newline; without one it runs to the end of text.
        int eol = text.IndexOf('\n', pos);
        pos = eol < 0 ? text.Length : eol + 1;
        return Make(TokenType.Comment, 0, text.Substring(begin, pos - begin), begin);
      }
      if (At("/*"))
      {
        // An unclosed block comment runs to the end of text.
        int close = text.IndexOf("*/", pos + 2, StringComparison.Ordinal);
        pos = close < 0 ? text.Length : close + 2;
        return Make(TokenType.Comment, 0, text.Substring(begin, pos - begin), begin);
      }
      if (At(IdentQuoteBegin))
        return ReadQuoted(IdentQuoteBegin, IdentQuoteEnd, TokenType.Identifier, Has(LexerBehavior.QuotedIdent));
      if (c == '\'' || (c == '"' && Has(LexerBehavior.StringDoubleQuote)))
        return ReadQuoted(c.ToString(), c.ToString(), TokenType.String, Has(LexerBehavior.QuotedString));
      // With IdentifierHasFirstDigit, "1st" is one name, while "12" is still a number.
      if (char.IsDigit(c) && !(Has(LexerBehavior.IdentifierHasFirstDigit) && IsNameFollowing()))
      {
        while (pos < text.Length && char.IsDigit(text[pos]))
          pos++;
        // A fraction is taken only when a digit follows the separator: "1.5" is one number, while
        // "1." gives "1" and then a symbol.
        if (At(DecimalSeparator) && pos + DecimalSeparator.Length < text.Length && char.IsDigit(text[pos + DecimalSeparator.Length]))
        {
          pos += DecimalSeparator.Length;
          while (pos < text.Length && char.IsDigit(text[pos]))
            pos++;
        }
        return Make(TokenType.Number, 0, text.Substring(begin, pos - begin), begin);
      }
      if (IsNameChar(c, true))
      {
        pos++;
        while (pos < text.Length && IsNameChar(text[pos], false))
          pos++;
        string name = text.Substring(begin, pos - begin);
        // Keywords are looked up before case folding, with the table's own comparer.
        object code = keywords == null ? null : keywords[name];
        if (code is int)
          return Make(TokenType.Keyword, (int)code, name, begin);
        if (Has(LexerBehavior.UpperedIdent))
          name = name.ToUpperInvariant();
        else if (Has(LexerBehavior.LoweredIdent))
          name = name.ToLowerInvariant();
        return Make(TokenType.Identifier, 0, name, begin);
      }
      // Any other character is a one-character token: Symbol when the table has it, otherwise
      // Char.
      pos++;
      string symbol = c.ToString();
      object id = symbols == null ? null : symbols[symbol];
      return Make(id is int ? TokenType.Symbol : TokenType.Char, id is int ? (int)id : 0, symbol, begin);
    }

    // With IdentifierHasFirstDigit a run of digits followed by a letter is one name ("1st").
    private bool IsNameFollowing()
    {
      int p = pos;
      while (p < text.Length && char.IsDigit(text[p]))
        p++;
      return p < text.Length && IsNameChar(text[p], true);
    }

    // A doubled closing quote inside stands for one quote; keepQuotes leaves the quotes in the value.
    private Token ReadQuoted(string open, string close, TokenType type, bool keepQuotes)
    {
      int begin = pos;
      pos += open.Length;
      StringBuilder sb = new StringBuilder();
      while (pos < text.Length)
      {
        // With HandleEscaping a backslash takes the next character literally, even a closing
        // quote.
        if (Has(LexerBehavior.HandleEscaping) && text[pos] == '\\' && pos + 1 < text.Length)
        {
          sb.Append(text[pos + 1]);
          pos += 2;
          continue;
        }
        if (At(close))
        {
          pos += close.Length;
          // A doubled closing quote stands for one: 'it''s' gives it's.
          if (!At(close))
            break;
          sb.Append(close);
          pos += close.Length;
          continue;
        }
        sb.Append(text[pos++]);
      }
      // An unclosed quote runs to the end of text. keepQuotes returns the raw text, with escapes
      // and doubled quotes as written.
      string value = keepQuotes ? text.Substring(begin, pos - begin) : sb.ToString();
      return Make(type, 0, value, begin);
    }

    private Token Make(TokenType type, int id, string value, int begin)
    {
      object v = value;
      // Positions are kept even when the value is dropped.
      if (Has(LexerBehavior.OmitTokenValue) || (type == TokenType.String && Has(LexerBehavior.OmitTokenStringValue)))
        v = null;
      return new Token(type, id, v, begin, pos);
    }
  }
}
