using System;
using System.Collections;

namespace EntityDeveloper
{
  // The general SQL symbol and keyword tables; vendors copy them and add their own words, so a
  // word that a vendor table adds (TRUNCATE, TABLE, COLUMN...) must not be listed here.
  internal class SqlLexem
  {
    public static readonly Hashtable symbols;
    public static readonly Hashtable keywords;

    static SqlLexem()
    {
      symbols = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
      // Each symbol's value is its SqlToken code cast to int.
      symbols.Add("(", (int)Devart.Common.SqlToken.LPAREN);
      symbols.Add(")", (int)Devart.Common.SqlToken.RPAREN);
      symbols.Add(",", (int)Devart.Common.SqlToken.COMMA);
      symbols.Add(".", (int)Devart.Common.SqlToken.PERIOD);
      symbols.Add(";", (int)Devart.Common.SqlToken.SEMI);
      symbols.Add("=", (int)Devart.Common.SqlToken.EQUALS);
      symbols.Add("*", (int)Devart.Common.SqlToken.ASTERISK);
      symbols.Add("+", (int)Devart.Common.SqlToken.PLUS);
      symbols.Add("-", (int)Devart.Common.SqlToken.MINUS);
      symbols.Add("/", (int)Devart.Common.SqlToken.SLASH);
      symbols.Add("<", (int)Devart.Common.SqlToken.LESS);
      symbols.Add(">", (int)Devart.Common.SqlToken.GREATER);
      symbols.Add(":", (int)Devart.Common.SqlToken.COLON);
      symbols.Add("%", (int)Devart.Common.SqlToken.PERCENT);

      keywords = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
      string[] words = { "SELECT", "INSERT", "DELETE", "UPDATE", "WITH", "COMMIT", "ROLLBACK", "ALTER", "CREATE", "DROP", "FROM", "WHERE", "ORDER", "BY", "GROUP", "UNION", "AS", "ALL", "DISTINCT", "UNIQUE", "INNER", "FULL", "LEFT", "RIGHT", "OUTER", "CROSS", "JOIN", "NULL", "OR", "ON", "AND", "INTO", "HAVING", "USING", "NOT", "IN", "IS", "LIKE", "BETWEEN", "EXISTS", "SET", "VALUES", "VIEW", "INDEX", "PRIMARY", "FOREIGN", "KEY", "REFERENCES", "CHECK", "DEFAULT", "CONSTRAINT", "GRANT", "REVOKE", "CASE", "WHEN", "THEN", "ELSE", "ASC", "DESC", "ADD" };
      // Values run from 2001 in list order and vendor tables start at 3001, so both ranges stay
      // apart only while this list is under 1000 words. Add throws on a repeated word.
      for (int i = 0; i < words.Length; i++)
        keywords.Add(words[i], 2001 + i);
    }
  }
}
