/*
 * Exposes SQLite's match, offsets, matchinfo and snippet functions to LINQ to Entities queries.
 * Each method carries an EdmFunction attribute naming the store function in the
 * "Devart.Data.SQLite" namespace, so a query translator that reads the attribute can turn the call
 * into SQL. Calling any method directly throws NotSupportedException.
 */
namespace Devart.Data.SQLite.Entity
{
  using System;

  using Devart.Common.Entity;

  /// <summary>
  /// These name constants equal the function names in the EdmFunction attributes below.
  /// </summary>
  internal static class SQLiteTextFunctionNames
  {
    internal static string Match = "match";
    internal static string Offsets = "offsets";
    internal static string Matchinfo = "matchinfo";
    internal static string Snippet = "snippet";
  }

  public class SQLiteTextFunctions
  {
    public SQLiteTextFunctions()
    {
    }

    /// <summary>
    /// Bodies exist only to give queries a typed call; invoked in memory, they throw.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "match")]
    public static bool Match(string ftsColumn, string query)
    {
      throw NotSupported();
    }

    [EdmFunction("Devart.Data.SQLite", "offsets")]
    public static string Offsets(string ftsColumn)
    {
      throw NotSupported();
    }

    [EdmFunction("Devart.Data.SQLite", "matchinfo")]
    public static byte[] MatchInfo(string ftsColumn)
    {
      throw NotSupported();
    }

    [EdmFunction("Devart.Data.SQLite", "snippet")]
    public static string Snippet(string ftsColumn)
    {
      throw NotSupported();
    }

    /// <summary>
    /// All six Snippet overloads map to the same "snippet" function. They differ only in how many
    /// optional arguments follow the column, and the last two overloads add nullable integers.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "snippet")]
    public static string Snippet(string ftsColumn, string startMatchText)
    {
      throw NotSupported();
    }

    [EdmFunction("Devart.Data.SQLite", "snippet")]
    public static string Snippet(string ftsColumn, string startMatchText, string endMatchText)
    {
      throw NotSupported();
    }

    [EdmFunction("Devart.Data.SQLite", "snippet")]
    public static string Snippet(string ftsColumn, string startMatchText, string endMatchText,
      string ellipsesText)
    {
      throw NotSupported();
    }

    [EdmFunction("Devart.Data.SQLite", "snippet")]
    public static string Snippet(string ftsColumn, string startMatchText, string endMatchText,
      string ellipsesText, int? columnNumber)
    {
      throw NotSupported();
    }

    [EdmFunction("Devart.Data.SQLite", "snippet")]
    public static string Snippet(string ftsColumn, string startMatchText, string endMatchText,
      string ellipsesText, int? columnNumber, int? numberOfTokens)
    {
      throw NotSupported();
    }

    /// <summary>
    /// Returns rather than throws, so each method can write throw NotSupported() and the compiler
    /// sees that it never returns normally.
    /// </summary>
    private static NotSupportedException NotSupported()
    {
      return new NotSupportedException("This function can only be invoked from LINQ to Entities.");
    }
  }
}
