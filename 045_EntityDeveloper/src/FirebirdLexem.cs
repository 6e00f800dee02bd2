/*
 * Builds case-insensitive keyword and symbol tables for one SQL dialect. It copies the shared
 * SqlLexem tables and adds dialect keywords and type names, each mapped to a named constant. Code
 * can then compare a looked-up token id against those constants instead of bare numbers.
 */
using System;
using System.Collections;

namespace EntityDeveloper
{
	internal class FirebirdLexem
	{
		/// <summary>
		/// Ids fall between 3002 and 3040, and each constant is the value stored for its keyword in
		/// keywords. Reading a const does not run the static constructor, since consts are compiled
		/// into the caller.
		/// </summary>
		public const int User = 3002;
		public const int Start = 3005;
		public const int Connect = 3006;
		public const int Begin = 3007;
		public const int End = 3008;
		public const int Declare = 3009;
		public const int Procedure = 3010;
		public const int Function = 3011;
		public const int Package = 3012;
		public const int Trigger = 3013;
		public const int Replace = 3015;
		public const int Body = 3016;
		public const int Type = 3017;
		public const int TimeStamp = 3019;
		public const int Column = 3020;
		public const int Table = 3021;
		public const int Comment = 3022;
		public const int CHAR = 3023;
		public const int VARCHAR = 3024;
		public const int NCHAR = 3025;
		public const int INT64 = 3026;
		public const int NUMBER = 3027;
		public const int DATE = 3028;
		public const int TIME = 3029;
		public const int DECIMAL = 3030;
		public const int INTEGER = 3031;
		public const int SMALLINT = 3032;
		public const int BLOB = 3033;
		public const int INT = 3034;
		public const int FLOAT = 3035;
		public const int DOUBLE = 3036;
		public const int BIGINT = 3037;
		public const int NUMERIC = 3038;
		public const int MIN = 3039;
		public const int MAX = 3040;

		/// <summary>
		/// Filled by the static constructor the first time either static field is touched.
		/// </summary>
		public static Hashtable symbols;
		public static Hashtable keywords;

		static FirebirdLexem()
		{
      // Copies of the SqlLexem tables are compared with InvariantCultureIgnoreCase, so "begin" and
      // "BEGIN" find the same entry. Additions here stay out of SqlLexem.
      symbols = new Hashtable(SqlLexem.symbols, StringComparer.InvariantCultureIgnoreCase);
      keywords = new Hashtable(SqlLexem.keywords, StringComparer.InvariantCultureIgnoreCase);

			// Hashtable.Add throws on a duplicate key. None of these words may already be in
			// SqlLexem.keywords, or the static constructor fails and the class throws
			// TypeInitializationException on use.
			keywords.Add("USER", User);
			keywords.Add("START", Start);
			keywords.Add("CONNECT", Connect);
			keywords.Add("BEGIN", Begin);
			keywords.Add("END", End);
			keywords.Add("DECLARE", Declare);
			keywords.Add("PROCEDURE", Procedure);
			keywords.Add("FUNCTION", Function);
			keywords.Add("PACKAGE", Package);
			keywords.Add("TRIGGER", Trigger);
			keywords.Add("REPLACE", Replace);
			keywords.Add("BODY", Body);
			keywords.Add("TYPE", Type);
			keywords.Add("TIMESTAMP", TimeStamp);
			keywords.Add("COLUMN", Column);
			keywords.Add("TABLE", Table);
			keywords.Add("COMMENT", Comment);
			keywords.Add("MIN", MIN);
			keywords.Add("MAX", MAX);

			// Type names get their own ids too. INT and INTEGER are separate keys with different
			// values, 3034 and 3031, as are INT64 (3026) and BIGINT (3037).
			keywords.Add("CHAR", CHAR);
			keywords.Add("VARCHAR", VARCHAR);
			keywords.Add("NCHAR", NCHAR);
			keywords.Add("INT64", INT64);
			keywords.Add("BIGINT", BIGINT);
			keywords.Add("NUMBER", NUMBER);
			keywords.Add("DATE", DATE);
			keywords.Add("TIME", TIME);
			keywords.Add("DECIMAL", DECIMAL);
			keywords.Add("NUMERIC", NUMERIC);
			keywords.Add("INTEGER", INTEGER);
			keywords.Add("INT", INT);
			keywords.Add("SMALLINT", SMALLINT);
			keywords.Add("BLOB", BLOB);
			keywords.Add("FLOAT", FLOAT);
			keywords.Add("DOUBLE", DOUBLE);
		}
	}
}
