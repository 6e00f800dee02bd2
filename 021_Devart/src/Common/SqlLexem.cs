/*
 * Maps SQL punctuation characters and keywords to integer codes through two static lookup tables
 * that are built once in the static constructor. A caller looks up text in SingleCharTokens or
 * Keywords and gets back a boxed int. Single characters use codes 1001 to 1010 and keywords use
 * 2001 to 2035, so the range of a code shows which table produced it. Both tables compare keys
 * with OrdinalIgnoreCase, so the letter case of the input does not matter.
 */
using System;
using System.Collections;

namespace Devart.Common
{
  internal class SqlLexem
  {
    //single-char symbols
    // monadic and dyadic
    public const int ASTERISK = 1001;
    // dyadic
    public const int EQUALS = 1002;
    public const int COLON = 1003;
    public const int COMMA = 1004;
    public const int MINUS = 1005;
    public const int PERIOD = 1006;
    public const int SLASH = 1007;
    // monadic
    public const int CLOSE_BRACKET = 1008;
    public const int OPEN_BRACKET = 1009;
    public const int SEMI = 1010;

    //keywords
    public const int FROM = 2001;
    public const int WHERE = 2002;
    public const int ORDER = 2003;
    public const int BY = 2004;
    public const int GROUP = 2005;
    public const int UNION = 2006;
    public const int AS = 2007;
    public const int ALL = 2008;
    public const int DISTINCT = 2009;
    public const int UNIQUE = 2010;
    public const int ON = 2011;
    public const int INNER = 2012;
    public const int LEFT = 2013;
    public const int RIGHT = 2014;
    public const int OUTER = 2015;
    /// <summary>
    /// CROSS and JOIN, and FULL and USING, are declared out of numeric order, but only the values
    /// matter, and each code from 2001 to 2035 is used exactly once.
    /// </summary>
    public const int CROSS = 2017;
    public const int JOIN = 2016;
    public const int NULL = 2018;
    public const int OR = 2019;
    public const int AND = 2020;
    public const int INTO = 2021;
    public const int HAVING = 2022;
    public const int USING = 2024;
    public const int FULL = 2023;
    public const int ALTER = 2025;
    public const int CREATE = 2026;
    public const int DROP = 2027;
    public const int SELECT = 2028;
    public const int INSERT = 2029;
    public const int DELETE = 2030;
    public const int UPDATE = 2031;
    public const int WITH = 2032;
    public const int TRUNCATE = 2033;
    public const int COMMIT = 2034;
    public const int ROLLBACK = 2035;

    /// <summary>
    /// Keys are the token text and values are boxed int codes; a lookup returns object, or null
    /// when the text is absent, so callers must cast the result.
    /// </summary>
    public readonly static Hashtable SingleCharTokens;
    public readonly static Hashtable Keywords;
    
    /// <summary>
    /// Runs once, before the class is first used; Hashtable.Add throws on a duplicate key, and
    /// since case is ignored, adding "select" as well would fail type initialization and make every
    /// later access throw.
    /// </summary>
    static SqlLexem()
    {
      SingleCharTokens = new Hashtable(StringComparer.OrdinalIgnoreCase);
      Keywords = new Hashtable(StringComparer.OrdinalIgnoreCase);

      // Keys are one-character strings, not chars, so a caller must pass "(" to get OPEN_BRACKET,
      // 1009.
      SingleCharTokens.Add("*", ASTERISK);
      SingleCharTokens.Add("=", EQUALS);
      SingleCharTokens.Add(":", COLON);
      SingleCharTokens.Add(",", COMMA);
      SingleCharTokens.Add("-", MINUS);
      SingleCharTokens.Add(".", PERIOD);
      SingleCharTokens.Add("/", SLASH);
      SingleCharTokens.Add("(", OPEN_BRACKET);
      SingleCharTokens.Add(")", CLOSE_BRACKET);
      SingleCharTokens.Add(";", SEMI);

      // Every keyword constant above is registered here; a new constant can only be returned by a
      // lookup once it has a matching Add.
      Keywords.Add("SELECT", SELECT); 
      Keywords.Add("INSERT", INSERT); 
      Keywords.Add("DELETE", DELETE); 
      Keywords.Add("UPDATE", UPDATE); 
      Keywords.Add("WITH", WITH); 
      Keywords.Add("TRUNCATE", TRUNCATE);     
      Keywords.Add("COMMIT", COMMIT); 
      Keywords.Add("ROLLBACK", ROLLBACK); 
      Keywords.Add("ALTER", ALTER);      
      Keywords.Add("CREATE", CREATE);      
      Keywords.Add("DROP", DROP);      
      Keywords.Add("FROM", FROM);
      Keywords.Add("WHERE", WHERE);
      Keywords.Add("ORDER", ORDER);
      Keywords.Add("BY", BY);
      Keywords.Add("GROUP", GROUP);
      Keywords.Add("UNION", UNION);
      Keywords.Add("AS", AS);
      Keywords.Add("ALL", ALL);
      Keywords.Add("DISTINCT", DISTINCT);
      Keywords.Add("UNIQUE", UNIQUE);
      Keywords.Add("INNER", INNER);
      Keywords.Add("FULL", FULL);
      Keywords.Add("LEFT", LEFT);
      Keywords.Add("RIGHT", RIGHT);
      Keywords.Add("OUTER", OUTER);
      Keywords.Add("CROSS", CROSS);
      Keywords.Add("JOIN", JOIN);
      Keywords.Add("NULL", NULL);
      Keywords.Add("OR", OR);
      Keywords.Add("ON", ON);
      Keywords.Add("AND", AND);
      Keywords.Add("INTO", INTO);
      Keywords.Add("HAVING", HAVING);
      Keywords.Add("USING", USING); 
    }
  }
}
