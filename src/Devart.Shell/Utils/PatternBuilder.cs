using System;
using System.Globalization;
using System.Text;

namespace Devart.Shell
{
  // The find dialog's expression syntax and its translation to .NET regular expressions:
  // {..} tagged expression, (..) group, < > word start/end, :i identifier, :q quoted string,
  // :b space or tab, :z integer; in replace text \0..\9 are tagged expressions.
  internal static class PatternBuilder
  {
    [Flags]
    public enum Modifier
    {
      /// <summary>
      /// Lies above every ordinary Index value (0..24), so it can be or-ed onto one of them without
      /// a clash.
      /// </summary>
      RsFlagOfOperatorInSquareBrackets = 0x100
    }

    public enum Index
    {
      RsAnySingleCharacter, RsZeroOrMore, RsOneOrMore, RsBeginningOfLine, RsEndOfLine,
      RsBeginningOfWord, RsEndOfWord, RsLineBreak, RsAnyOneCharacterInTheSet, RsAnyOneCharacterNotInTheSet,
      RsCloseSquareBracket, RsOr, RsEscapeSpecialCharacter, RsTaggedExpression, RsCloseCurlyBracket,
      RsTaggedExpressionWithoutCap, RsCloseRoundBracket, RsIdentifier, RsQuotedString, RsSpaceOrTab,
      RsInteger, WsAnycharacter, WsAnySingleCharacter, WsAnySingleDigit, WsAnyOneCharacterNotInTheSet,
      /// <summary>
      /// Has no entry in RegexStrings; only values 0..24 index that array.
      /// </summary>
      RsOptional = Modifier.RsFlagOfOperatorInSquareBrackets
    }

    // Text inserted into the find box for each Index.
    public static readonly string[] RegexStrings = {
      ".", "*", "+", "^", "$", "<", ">", "\\n", "[", "[^", "]", "|", "\\", "{", "}", "(", ")",
      ":i", ":q", ":b", ":z", "*", "?", "#", "[!"
    };

    public static string MakeRegexPattern(string text, out int taggedExpCount)
    {
      taggedExpCount = 0;
      StringBuilder result = new StringBuilder();
      for (int i = 0; i < text.Length; i++)
      {
        char c = text[i];
        switch (c)
        {
          // An escaped character is copied with its backslash, so it skips the translations below:
          // "\{" stays a literal brace. A backslash at the very end is copied alone.
          case '\\':
            result.Append(c);
            if (i + 1 < text.Length)
              result.Append(text[++i]);
            break;
          case '[':
            // A set is copied verbatim up to the first ']', so nothing inside it is translated.
            // Without a closing bracket the '[' becomes a literal.
            int close = text.IndexOf(']', i + 1);
            if (close < 0)
            {
              result.Append("\\[");
              break;
            }
            result.Append(text, i, close - i + 1);
            i = close;
            break;
          // Only '{' opens a capturing group, so groups are numbered in the order of the '{'s. '('
          // stays non-capturing so it never shifts that numbering.
          case '{': taggedExpCount++; result.Append('('); break;
          case '}': result.Append(')'); break;
          case '(': result.Append("(?:"); break;
          // '<' is a word boundary followed by a word character; '>' is one preceded by a word
          // character.
          case '<': result.Append("\\b(?=\\w)"); break;
          case '>': result.Append("\\b(?<=\\w)"); break;
          // A ':' followed by a letter other than i, q, b or z stays literal.
          case ':':
            string code = i + 1 < text.Length ? ClassPattern(text[i + 1]) : null;
            if (code != null)
            {
              result.Append(code);
              i++;
            }
            else
              result.Append(c);
            break;
          default: result.Append(c); break;
        }
      }
      return result.ToString();
    }

    private static string ClassPattern(char code)
    {
      switch (code)
      {
        case 'i': return "(?:[\\p{L}_][\\p{L}\\p{Nd}_]*)";
        case 'q': return "(?:\"[^\"]*\"|'[^']*')";
        case 'b': return "[ \\t]";
        case 'z': return "(?:\\d+)";
        default: return null;
      }
    }

    // \N (N up to taggedExpCount, 0 = the whole match) becomes a group reference; \n, \t, \\ are
    // a line break, a tab and a backslash; '$' stays literal.
    public static string MakeReplacePattern(string text, int taggedExpCount)
    {
      StringBuilder result = new StringBuilder();
      for (int i = 0; i < text.Length; i++)
      {
        char c = text[i];
        // Doubled so that Regex.Replace inserts the '$' literally.
        if (c == '$')
          result.Append("$$");
        else if (c == '\\' && i + 1 < text.Length)
        {
          char next = text[++i];
          // \0 becomes ${0}, the whole match. A digit above taggedExpCount loses its backslash:
          // with two tags, "\5" gives "5".
          if (char.IsDigit(next) && next - '0' <= taggedExpCount)
            result.Append("${").Append(next).Append('}');
          else if (next == 'n')
            result.Append(Environment.NewLine);
          else if (next == 't')
            result.Append('\t');
          else
            result.Append(next);
        }
        else
          result.Append(c);
      }
      return result.ToString();
    }

    public static string EncloseByWholeWord(string pattern)
    {
      // Example: "a|b" becomes "\b(?:a|b)\b", so the alternation stays inside both boundaries.
      return string.Format(CultureInfo.InvariantCulture, "\\b(?:{0})\\b", pattern);
    }
  }
}
