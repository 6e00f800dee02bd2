/*
 * Builds case-insensitive lookup tables of Oracle SQL symbols and keywords by copying the general
 * SQL tables from SqlLexem and adding Oracle-specific words with their own integer codes. The
 * static constructor fills both tables once, before the class is first used.
 */
using System;
using System.Collections;

namespace EntityDeveloper
{
	/// <summary>
	/// Oracle SQL lexem.
	/// </summary>
	/// <remarks>
	/// List of reserved words and symbols can be found in Oracle SQL Reference book.
	/// </remarks>
	internal class OracleLexem
	{
		/// <summary>
		/// Codes stored as values in the keywords table, one for each word added in the static
		/// constructor; each is distinct, so a code found by lookup identifies one word.
		/// </summary>
		public const int SysDate = 3001;
		public const int User = 3002;
		public const int SysTimeStamp = 3003;
		public const int Uid = 3004;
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
		public const int VARCHAR2 = 3025;
		public const int LONG = 3026;
		public const int NUMBER = 3027;
		public const int DATE = 3028;
		public const int RAW = 3029;
		public const int ROWID = 3030;

		/// <summary>
		/// Shared by all callers; in this code they are written only by the static constructor.
		/// </summary>
		static public Hashtable symbols;
		static public Hashtable keywords;

		static OracleLexem()
		{
			// The copy takes every entry of the SqlLexem table but compares keys ignoring case
			// under the invariant culture, so "sysdate" and "SYSDATE" find the same code.
			// Additions below change only these copies.
			symbols = new Hashtable(SqlLexem.symbols, StringComparer.InvariantCultureIgnoreCase);
			keywords = new Hashtable(SqlLexem.keywords, StringComparer.InvariantCultureIgnoreCase);

			// Hashtable.Add throws ArgumentException when the key is already present. None of
			// these words may already be among the copied SqlLexem keywords, compared ignoring
			// case.
			keywords.Add("SYSDATE", SysDate);
			keywords.Add("USER", User);
			keywords.Add("SYSTIMESTAMP", SysTimeStamp);
			keywords.Add("UID", Uid);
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
			keywords.Add("CHAR", CHAR);
			keywords.Add("VARCHAR", VARCHAR);
			keywords.Add("VARCHAR2", VARCHAR2);
			keywords.Add("LONG", LONG);
			keywords.Add("NUMBER", NUMBER);
			keywords.Add("DATE", DATE);
			keywords.Add("RAW", RAW);
			keywords.Add("ROWID", ROWID);
		}
	}
}
