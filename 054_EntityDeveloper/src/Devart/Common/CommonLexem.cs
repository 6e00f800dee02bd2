/*
 * Holds shared lexer data: two static hashtables for symbols and keywords, and integer codes from
 * 10001 to 10009 for quote, identifier-prefix and comment markers.
 */
using System.Collections;

using Devart.Common;


#pragma warning disable 1591
#pragma warning disable 675

namespace Devart.Common
{
  internal class CommonLexem
  {
    /// <summary>
    /// Static, so every caller shares the same two tables.
    /// </summary>
    public static Hashtable symbols = new Hashtable();
    public static Hashtable keywords = new Hashtable();
      public const int StringQuote = 10001;
      public const int IdentQuote = 10002;
      public const int IdentQuoteBegin = 10003;
      public const int IdentQuoteEnd = 10004;
      public const int InlineComment = 10005;
      public const int CommentBegin = 10006;
      public const int CommentEnd = 10007;
      public const int IdentPrefix = 10008;
      public const int CommentExtBegin = 10009;
  }
}
