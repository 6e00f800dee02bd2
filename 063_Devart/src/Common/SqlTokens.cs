/*
 * Maps SQL operator characters and keywords to fixed integer codes through two case-insensitive
 * hashtables. The static constructor fills both tables once, before the class is first used.
 * Operators get codes from 1001 and keywords from 2001, so a token's kind shows in its code. A
 * lookup hands back a boxed int, or null when the text is not listed.
 */
using System;
using System.Collections;

namespace Devart.Common
{
  internal class SqlTokens
  {
    /// <summary>
    /// Single operator characters mapped to their codes in the 1001 to 1010 range.
    /// </summary>
    public static Hashtable OperatorTokens;

    /// <summary>
    /// Keyword text mapped to codes in the 2001 to 2035 range. The Hashtable indexer returns null
    /// for a word not listed here, so callers must test the result before unboxing it.
    /// </summary>
    public static Hashtable KeywordTokens;

    /// <summary>
    /// Operator codes run from 1001 to 1010. Their order here is not the order they are added to
    /// the table.
    /// </summary>
    public const int Asterisk = 1001;

    public const int Equals = 1002;

    public const int Colon = 1003;

    public const int Comma = 1004;

    public const int Minus = 1005;

    public const int Dot = 1006;

    public const int Slash = 1007;

    public const int CloseParen = 1008;

    public const int OpenParen = 1009;

    public const int Semicolon = 1010;

    /// <summary>
    /// Keyword codes run from 2001 to 2035. A clause made of two words is kept as separate tokens:
    /// ORDER BY is found as ORDER (2003) followed by BY (2004).
    /// </summary>
    public const int FromKeyword = 2001;

    public const int WhereKeyword = 2002;

    public const int OrderKeyword = 2003;

    public const int ByKeyword = 2004;

    public const int GroupKeyword = 2005;

    public const int UnionKeyword = 2006;

    public const int AsKeyword = 2007;

    public const int AllKeyword = 2008;

    public const int DistinctKeyword = 2009;

    public const int UniqueKeyword = 2010;

    public const int OnKeyword = 2011;

    public const int InnerKeyword = 2012;

    public const int LeftKeyword = 2013;

    public const int RightKeyword = 2014;

    public const int OuterKeyword = 2015;

    public const int JoinKeyword = 2016;

    public const int CrossKeyword = 2017;

    public const int NullKeyword = 2018;

    public const int OrKeyword = 2019;

    public const int AndKeyword = 2020;

    public const int IntoKeyword = 2021;

    public const int HavingKeyword = 2022;

    public const int FullKeyword = 2023;

    public const int UsingKeyword = 2024;

    public const int AlterKeyword = 2025;

    public const int CreateKeyword = 2026;

    public const int DropKeyword = 2027;

    public const int SelectKeyword = 2028;

    public const int InsertKeyword = 2029;

    public const int DeleteKeyword = 2030;

    public const int UpdateKeyword = 2031;

    public const int WithKeyword = 2032;

    public const int TruncateKeyword = 2033;

    public const int CommitKeyword = 2034;

    public const int RollbackKeyword = 2035;

    static SqlTokens()
    {
      // OrdinalIgnoreCase makes "select", "Select" and "SELECT" one key. The same rule means
      // adding two spellings that differ only in case throws ArgumentException as a duplicate.
      OperatorTokens = new Hashtable(StringComparer.OrdinalIgnoreCase);
      KeywordTokens = new Hashtable(StringComparer.OrdinalIgnoreCase);

      // Only one-character operators are registered, so a sequence such as "<>" or "--" has no
      // entry of its own.
      OperatorTokens.Add("*", Asterisk);
      OperatorTokens.Add("=", Equals);
      OperatorTokens.Add(":", Colon);
      OperatorTokens.Add(",", Comma);
      OperatorTokens.Add("-", Minus);
      OperatorTokens.Add(".", Dot);
      OperatorTokens.Add("/", Slash);
      OperatorTokens.Add("(", OpenParen);
      OperatorTokens.Add(")", CloseParen);
      OperatorTokens.Add(";", Semicolon);

      // Each of the 35 keyword constants gets exactly one Add here. A new constant needs a
      // matching Add, or lookups of that word will return null.
      KeywordTokens.Add("SELECT", SelectKeyword);
      KeywordTokens.Add("INSERT", InsertKeyword);
      KeywordTokens.Add("DELETE", DeleteKeyword);
      KeywordTokens.Add("UPDATE", UpdateKeyword);
      KeywordTokens.Add("WITH", WithKeyword);
      KeywordTokens.Add("TRUNCATE", TruncateKeyword);
      KeywordTokens.Add("COMMIT", CommitKeyword);
      KeywordTokens.Add("ROLLBACK", RollbackKeyword);
      KeywordTokens.Add("ALTER", AlterKeyword);
      KeywordTokens.Add("CREATE", CreateKeyword);
      KeywordTokens.Add("DROP", DropKeyword);
      KeywordTokens.Add("FROM", FromKeyword);
      KeywordTokens.Add("WHERE", WhereKeyword);
      KeywordTokens.Add("ORDER", OrderKeyword);
      KeywordTokens.Add("BY", ByKeyword);
      KeywordTokens.Add("GROUP", GroupKeyword);
      KeywordTokens.Add("UNION", UnionKeyword);
      KeywordTokens.Add("AS", AsKeyword);
      KeywordTokens.Add("ALL", AllKeyword);
      KeywordTokens.Add("DISTINCT", DistinctKeyword);
      KeywordTokens.Add("UNIQUE", UniqueKeyword);
      KeywordTokens.Add("INNER", InnerKeyword);
      KeywordTokens.Add("FULL", FullKeyword);
      KeywordTokens.Add("LEFT", LeftKeyword);
      KeywordTokens.Add("RIGHT", RightKeyword);
      KeywordTokens.Add("OUTER", OuterKeyword);
      KeywordTokens.Add("CROSS", CrossKeyword);
      KeywordTokens.Add("JOIN", JoinKeyword);
      KeywordTokens.Add("NULL", NullKeyword);
      KeywordTokens.Add("OR", OrKeyword);
      KeywordTokens.Add("ON", OnKeyword);
      KeywordTokens.Add("AND", AndKeyword);
      KeywordTokens.Add("INTO", IntoKeyword);
      KeywordTokens.Add("HAVING", HavingKeyword);
      KeywordTokens.Add("USING", UsingKeyword);
    }
  }
}
