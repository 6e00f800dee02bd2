/*
 * Builds case-insensitive keyword and symbol tables for one SQL dialect. It copies the shared
 * SqlLexem tables, then adds extra dialect keywords mapped to the ids 1 to 32.
 */
using System;
using System.Collections;

namespace EntityDeveloper
{
	internal class DB2Lexem
	{
		/// <summary>
		/// Both tables are filled once by the static constructor, which runs the first time either
		/// field is touched.
		/// </summary>
		public static Hashtable symbols;
		public static Hashtable keywords;

		static DB2Lexem()
		{
      // The Hashtable copy constructor copies the SqlLexem entries into new tables, so keywords
      // added below do not reach SqlLexem. InvariantCultureIgnoreCase makes "user" and "USER" the
      // same key.
      symbols = new Hashtable(SqlLexem.symbols, StringComparer.InvariantCultureIgnoreCase);
      keywords = new Hashtable(SqlLexem.keywords, StringComparer.InvariantCultureIgnoreCase);

			// Hashtable.Add throws ArgumentException on a duplicate key, including one copied from
			// SqlLexem.keywords. Such a throw fails the static constructor, and the class then
			// reports TypeInitializationException on every use.
			keywords.Add("USER", 1);
			keywords.Add("ORGANIZATION", 2);
			keywords.Add("PERIOD", 3);
			keywords.Add("ZONE", 4);
			keywords.Add("AT", 5);
			keywords.Add("CLONE", 6);
			keywords.Add("CURRENT_SCHEMA", 7);
			keywords.Add("DOCUMENT", 8);
			keywords.Add("ENDINGEND_EXEC", 9);
			keywords.Add("INF", 10);
			keywords.Add("INFINITY", 11);
			keywords.Add("INTERSECT", 12);
			keywords.Add("KEEP", 13);
			keywords.Add("NAN", 14);
			keywords.Add("PUBLIC", 15);
			keywords.Add("ROLE", 16);
			keywords.Add("ROUND_CEILING", 17);
			keywords.Add("ROUND_DOWN", 18);
			keywords.Add("ROUND_FLOOR", 19);
			keywords.Add("ROUND_HALF_DOWN", 20);
			keywords.Add("ROUND_HALF_EVEN", 21);
			keywords.Add("ROUND_HALF_UP", 22);
			keywords.Add("ROUND_UP", 23);
			keywords.Add("ROW", 24);
			keywords.Add("SESSION_USER", 25);
			keywords.Add("SNAN", 26);
			keywords.Add("STATEMENT", 27);
			keywords.Add("TRUNCATE", 28);
			keywords.Add("TYPE", 29);
			keywords.Add("XMLCAST", 30);
			keywords.Add("XMLEXISTS", 31);
			keywords.Add("XMLNAMESPACES", 32);
		}

	}
}
