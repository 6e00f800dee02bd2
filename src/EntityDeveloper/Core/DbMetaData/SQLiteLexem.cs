using System;
using System.Collections;

namespace EntityDeveloper
{
  // The SQLite keyword table: the general SQL words plus SQLite's own reserved words.
  internal class SQLiteLexem
  {
    public static readonly Hashtable keywords;

    static SQLiteLexem()
    {
      // Copying the general table first keeps its words at their 2001-based values. The comparer
      // makes lookups ignore case.
      keywords = new Hashtable(SqlLexem.keywords, StringComparer.InvariantCultureIgnoreCase);
      string[] words = { "ABORT", "ACTION", "AFTER", "ANALYZE", "ATTACH", "AUTOINCREMENT", "BEFORE", "BEGIN", "CASCADE", "CAST", "COLLATE", "COLUMN", "CONFLICT", "CURRENT_DATE", "CURRENT_TIME", "CURRENT_TIMESTAMP", "DATABASE", "DEFERRABLE", "DEFERRED", "DETACH", "EACH", "END", "ESCAPE", "EXCEPT", "EXCLUSIVE", "EXPLAIN", "FAIL", "FOR", "GLOB", "IF", "IGNORE", "IMMEDIATE", "INDEXED", "INITIALLY", "INSTEAD", "INTERSECT", "ISNULL", "LIMIT", "MATCH", "NATURAL", "NO", "NOTNULL", "OF", "OFFSET", "PLAN", "PRAGMA", "QUERY", "RAISE", "RECURSIVE", "REGEXP", "REINDEX", "RELEASE", "RENAME", "REPLACE", "RESTRICT", "ROW", "SAVEPOINT", "TABLE", "TEMP", "TEMPORARY", "TO", "TRANSACTION", "TRIGGER", "TRUNCATE", "VACUUM", "VIRTUAL", "WITHOUT" };
      // Words the general table already holds are skipped, because Add throws on a duplicate key.
      // A new word's value is 3001 plus its index here, so inserting a word shifts every value
      // after it.
      for (int i = 0; i < words.Length; i++)
        if (!keywords.ContainsKey(words[i]))
          keywords.Add(words[i], 3001 + i);
    }
  }
}
