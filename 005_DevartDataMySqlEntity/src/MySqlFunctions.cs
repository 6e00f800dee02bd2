/*
 * Exposes MySQL server functions to LINQ to Entities queries as static methods that hold no state
 * and need no call order. Each method carries an EdmFunction attribute naming a store namespace
 * and a lowercase function name. When a call sits inside a query expression, Entity Framework
 * emits a call to that named server function instead of running the C# body. Overloads that share
 * a store name reach one server function and differ only in argument count or type. Arguments and
 * results are nullable so a SQL NULL can pass in and come back out.
 */
using System;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

using System.Data.Objects.DataClasses;

namespace Devart.Data.MySql.Entity
{
	/// <summary>
	/// Represents a common class for supported MySQL functions.
	/// </summary>
	public class MySqlFunctions
	{
		#region Like
		
		/// <summary>
		/// Filters with MySQL LIKE, where % matches any run of characters and _ matches exactly
		/// one, so Like(name, "A%") keeps "Alice" and "Ann" but not "Bob". The result is bool, not
		/// bool?, so the call drops straight into a Where predicate; a NULL value yields no match
		/// there.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "like")]
		public static bool Like(string value, string pattern)
		{
			// This line runs only when the method is executed as ordinary code, for example in
			// plain C# or on results already pulled into memory. Inside a translated query the
			// call becomes SQL before any body runs, so this message is what misplaced use
			// reports.
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// The third argument names the escape character so a literal % or _ can be matched: with
		/// escape "!" the pattern "50!%" matches only the text "50%" and not "500". MySQL takes a
		/// single character here.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "like")]
		public static bool Like(string value, string pattern, string escape)
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		#endregion
			
		#region Collate
		
		/// <summary>
		/// Hands the value and a collation name to the store function named collate, so a
		/// comparison or ordering can use a collation other than the column's. The collation name
		/// must exist on the server and suit the value's character set, or the server rejects the
		/// statement.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "collate")]
		public static string Collate(string value, string collation)
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		#endregion		
			
		#region String
		
		/// <summary>
		/// Returns the numeric code of the first byte of the string: "A" gives 65, "Abc" also gives
		/// 65, an empty string gives 0, and NULL gives NULL.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "ascii")]
		public static int? Ascii(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
				
		/// <summary>
		/// Takes long? so any integer column fits; the result is binary digits as text, so Bin(5)
		/// gives "101" and Bin(0) gives "0".
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "bin")]
		public static string Bin(long? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Counts bits, not characters: BitLength("abc") is 24, eight per byte, so text with
		/// multibyte characters gives more than eight times its character count.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "bit_length")]
		public static int? BitLength(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// The one-, two- and three-argument overloads all reach CHAR, which turns each integer
		/// into a character and joins them, so Char(72, 105) gives "Hi". Longer runs need several
		/// calls joined with Concat.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "char")]
		public static string Char(int? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "char")]
		public static string Char(int? arg0, int? arg1) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "char")]
		public static string Char(int? arg0, int? arg1, int? arg2) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Counts characters, unlike Length, which counts bytes; for one two-byte UTF-8 character
		/// CharLength gives 1 while Length gives 2.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "char_length")]
		public static int? CharLength(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Concat overloads for one to three arguments all reach CONCAT, and any NULL argument
		/// makes the whole result NULL, so Concat("a", null) gives NULL rather than "a". ConcatWs
		/// skips NULL parts instead.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "concat")]
		public static string Concat(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "concat")]
		public static string Concat(string arg0, string arg1) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		[EdmFunction("Devart.Data.MySql", "concat")]
		public static string Concat(string arg0, string arg1, string arg2) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Puts the separator between arguments and skips NULL arguments, while a NULL separator
		/// makes the result NULL; ConcatWs(",", "a", null, "b") gives "a,b", not "a,,b".
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "concat_ws")]
		public static string ConcatWs(string separator, string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "concat_ws")]
		public static string ConcatWs(string separator, string arg0, string arg1) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		[EdmFunction("Devart.Data.MySql", "concat_ws")]
		public static string ConcatWs(string separator, string arg0, string arg1, string arg2) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		/// <summary>
		/// All three arguments are strings, so numbers and bases are sent as text and converted by
		/// the server; Conv("ff", "16", "10") gives "255" and Conv("255", "10", "2") gives
		/// "11111111".
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "conv")]
		public static string Conv(string N, string from_base, string to_base)
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Returns the argument at 1-based position N among the later arguments, so Elt(2, "x",
		/// "y") gives "y"; an N below 1 or past the last argument, such as Elt(3, "x", "y"), gives
		/// NULL.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "elt")]
		public static string Elt(int? N, string arg0) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "elt")]
		public static string Elt(int? N, string arg0, string arg1) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "elt")]
		public static string Elt(int? N, string arg0, string arg1, string arg2) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// The reverse of Elt: returns the 1-based position of str among the later arguments and 0
		/// when it is absent, so Field("b", "a", "b") gives 2 and Field("c", "a", "b") gives 0. A
		/// NULL str also gives 0.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "field")]
		public static int? Field(string str, string arg0) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "field")]
		public static int? Field(string str, string arg0, string arg1) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "field")]
		public static int? Field(string str, string arg0, string arg1, string arg2) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// strlist is one comma-separated string, not several arguments: FindInSet("b", "a,b,c")
		/// gives 2, while a missing str or an empty strlist gives 0, and a NULL in either argument
		/// gives NULL.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "find_in_set")]
		public static int? FindInSet(string str, string strlist) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}	
		
		/// <summary>
		/// Rounds x to d decimals and returns text with thousands grouping, so Format(1234567.891,
		/// 2) gives "1,234,567.89". Being text, the result sorts and compares as a string, so "9"
		/// orders after "10".
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "format")]
		public static string Format(double? x, int? d)
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Gives two hexadecimal digits per byte of the string, so Hex("abc") gives "616263"; Unhex
		/// reverses the step.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "hex")]
		public static string Hex(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Replaces len characters of str, starting at 1-based pos, with newstr: Insert("abcdef",
		/// 2, 3, "XY") removes "bcd" and gives "aXYef". A pos outside the string returns str
		/// unchanged, and a len past the end replaces the rest.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "insert")]
		public static string Insert(string str, int? pos, int? len, string newstr) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		/// <summary>
		/// Takes the string first and the substring second, the reverse of Locate; positions start
		/// at 1 and 0 means not found, so Instr("banana", "na") gives 3.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "instr")]
		public static int? Instr(string str, string substr) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
	
		/// <summary>
		/// Lcase and Lower reach two MySQL names with the same result, so Lcase("AbC") and
		/// Lower("AbC") both give "abc"; the same holds for Ucase and Upper.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "lcase")]
		public static string Lcase(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Left("abcdef", 3) gives "abc"; a len past the end returns the whole string, and a len of
		/// 0 or below gives an empty string.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "left")]
		public static string Left(string str, int? len) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Counts bytes and returns long?, so the result depends on the character set; "é" in UTF-8
		/// gives 2 here but 1 from CharLength.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "length")]
		public static long? Length(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Reads a file on the database server, not on the machine running this code, and returns
		/// its contents, or NULL when the server cannot read that file.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "load_file")]
		public static string LoadFile(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Takes the substring first, so Locate("na", "banana") gives 3. The overload with pos
		/// starts the search at that 1-based position, so Locate("na", "banana", 4) skips the first
		/// match and gives 5; 0 means not found.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "locate")]
		public static int? Locate(string substr, string str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "locate")]
		public static int? Locate(string substr, string str, int? pos) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		[EdmFunction("Devart.Data.MySql", "lower")]
		public static string Lower(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        	
		/// <summary>
		/// Pads str on the left with padstr up to len characters and cuts str to its first len
		/// characters when it is longer: Lpad("7", 3, "0") gives "007", and Lpad("abcd", 2, "0")
		/// gives "ab".
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "lpad")]
		public static string Lpad(string str, int? len, string padstr) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Strips leading spaces only; Rtrim strips trailing ones and Trim strips both ends, so "
		/// a  " gives "a  ", "  a" and "a" respectively.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "ltrim")]
		public static string Ltrim(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Writes the number in base 8, so Oct(8) gives "10" and Oct(64) gives "100".
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "oct")]
		public static string Oct(long? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Matches Ascii for a single-byte first character; for a multibyte first character ORD
		/// combines its bytes into one larger number instead of returning only the first byte.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "ord")]
		public static int? Ord(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Wraps the text in single quotes and escapes quotes and backslashes inside it, so the
		/// text O'Neil comes back wrapped in quotes with its inner quote escaped; a NULL argument
		/// gives the four letters NULL, not a SQL NULL.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "quote")]
		public static string Quote(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Repeat("ab", 3) gives "ababab"; a count below 1 gives an empty string, and a NULL count
		/// gives NULL.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "repeat")]
		public static string Repeat(string str, int? count) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Replaces every occurrence, matching case exactly: Replace("a-b-c", "-", "+") gives
		/// "a+b+c", and replacing "A" leaves "abc" unchanged.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "replace")]
		public static string Replace(string str, string from_str, string to_str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		/// <summary>
		/// Reverses character order, so Reverse("abc") gives "cba"; multibyte characters stay
		/// whole.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "reverse")]
		public static string Reverse(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Right("abcdef", 2) gives "ef"; a length past the start returns the whole string.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "right")]
		public static string Right(string str, int? length) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Mirror of Lpad: Rpad("7", 3, "0") gives "700", and a len shorter than str keeps only its
		/// first len characters.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "rpad")]
		public static string Rpad(string str, int? len, string padstr) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "rtrim")]
		public static string Rtrim(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Returns a sound-alike key for the text, so names that sound similar compare equal on the
		/// key; non-letter characters are ignored.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "soundex")]
		public static string Soundex(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Space(3) gives a string of three spaces, useful as fixed padding inside Concat.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "space")]
		public static string Space(int? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Positions start at 1 and a negative pos counts from the end, so Substring("abcdef", -2)
		/// gives "ef"; pos 0 gives an empty string. Substr and Mid reach other MySQL names for the
		/// same operation.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "substring")]
		public static string Substring(string str, int? pos) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Substring("abcdef", 2, 3) gives "bcd"; a len below 1 gives an empty string, and a len
		/// past the end stops at the last character.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "substring")]
		public static string Substring(string str, int? pos, int? len) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Same results as Substring under a different MySQL name, with the same one- and
		/// two-position overloads.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "substr")]
		public static string Substr(string str, int? pos) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "substr")]
		public static string Substr(string str, int? pos, int? len) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Only a three-argument form exists here, unlike Substring and Substr, so a call without
		/// len has to use one of those.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "mid")]
		public static string Mid(string str, int? pos, int? len) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// A positive count returns everything before the count-th delimiter from the left, a
		/// negative count everything after the count-th delimiter from the right:
		/// SubstringIndex("a.b.c", ".", 2) gives "a.b" and with -1 gives "c".
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "substring_index")]
		public static string SubstringIndex(string str, string delim, int? count) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		/// <summary>
		/// Trim("  a  ") gives "a"; only spaces are removed, not tabs or line breaks.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "trim")]
		public static string Trim(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		/// <summary>
		/// Ucase("abc") gives "ABC", the same as Upper.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "ucase")]
		public static string Ucase(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Unhex("616263") gives "abc"; a character that is not a hexadecimal digit makes the
		/// result NULL.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "unhex")]
		public static string Unhex(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "upper")]
		public static string Upper(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		#endregion
			
		#region Math
		
		/// <summary>
		/// Only a long? overload exists, so a floating-point value has to be cast before it can be
		/// passed; Abs(-5) gives 5.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "abs")]
		public static long? Abs(long? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Arguments outside -1 to 1 give NULL rather than an error, and the nullable result
		/// carries that NULL back; Asin follows the same range.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "acos")]
		public static double? Acos(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "asin")]
		public static double? Asin(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "atan")]
		public static double? Atan(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Ceil and Ceiling reach two MySQL names for one operation and both return int?: Ceil(2.1)
		/// gives 3 and Ceil(-2.1) gives -2.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "ceil")]
		public static int? Ceil(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "ceiling")]
		public static int? Ceiling(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "cos")]
		public static double? Cos(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Cot(x) is 1 divided by Tan(x), with the angle in radians.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "cot")]
		public static double? Cot(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// The checksum is an unsigned 32-bit value up to 4294967295, beyond the range of int, and
		/// the long? result holds all of it.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "crc32")]
		public static long? Crc32(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Converts radians to degrees, so Degrees(Pi()) gives 180; Radians goes the other way.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "degrees")]
		public static double? Degrees(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "exp")]
		public static double? Exp(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Floor(-2.1) gives -3, one below the -2 that Ceil gives for the same input.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "floor")]
		public static int? Floor(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Natural logarithm; Ln, the one-argument Log, Log2 and Log10 return NULL for zero or
		/// negative input instead of raising an error.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "ln")]
		public static double? Ln(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "log")]
		public static double? Log(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		/// <summary>
		/// The base comes first, so Log(2, 8) gives 3; a base of 1 or below, or an x of 0 or below,
		/// gives NULL.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "log")]
		public static double? Log(double? b, double? x) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "log2")]
		public static double? Log2(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Log10(1000) gives 3 and Log2(8) gives 3.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "log10")]
		public static double? Log10(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Mod(7, 3) gives 1 and the sign follows n, so Mod(-7, 3) gives -1; an m of 0 gives NULL
		/// instead of a division error.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "mod")]
		public static double? Mod(double? n, double? m) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Usable only inside a query; plain C# that needs the constant uses Math.PI instead.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "pi")]
		public static double? Pi() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Pow and Power reach two MySQL names for one operation; Pow(2, 10) gives 1024 and Pow(4,
		/// 0.5) gives 2.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "pow")]
		public static double? Pow(double? x, double? y) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "power")]
		public static double? Power(double? x, double? y) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "radians")]
		public static double? Radians(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Evaluated on the server wherever it appears, so ordering a query by Rand() shuffles its
		/// rows and different rows get different values. The seeded overload returns a repeatable
		/// sequence for the same seed.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "rand")]
		public static double? Rand() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "rand")]
		public static double? Rand(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Rounds to the nearest integer; the overload with d keeps d decimals, and a negative d
		/// rounds left of the point, so Round(1234.5, -2) gives 1200.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "round")]
		public static double? Round(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "round")]
		public static double? Round(double? x, int? d) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Gives -1, 0 or 1 for negative, zero and positive input, returned as long?.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "sign")]
		public static long? Sign(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "sin")]
		public static double? Sin(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// A negative argument gives NULL.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "sqrt")]
		public static double? Sqrt(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "tan")]
		public static double? Tan(double? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Cuts digits without rounding, unlike Round: Truncate(1.987, 2) gives 1.98, where Round
		/// would give 1.99, and Truncate(1234.5, -2) gives 1200.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "truncate")]
		public static double? Truncate(double? x, int? d) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		#endregion
			
		#region DateTime
		
		/// <summary>
		/// Adds whole days, so a value on the 30th of a 31-day month plus 3 days lands on the 2nd
		/// of the next month; a negative days value moves backwards.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "adddate")]
		public static DateTime? Adddate(DateTime? expr, int? days) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// The string overloads in this region send the text to the server, which parses it as a
		/// date or time; text it cannot parse gives NULL.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "adddate")]
		public static DateTime? Adddate(string expr, int? days) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Adds the time of expr2 to expr1, so 10:30 plus 01:45 gives 12:15.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "addtime")]
		public static TimeSpan? Addtime(DateTime? expr1, DateTime? expr2) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "addtime")]
		public static TimeSpan? Addtime(string expr1, string expr2) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		/// <summary>
		/// Offsets such as "+00:00" and "+05:30" work without extra setup; named zones depend on
		/// time zone tables on the server, and an unknown zone gives NULL.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "convert_tz")]
		public static DateTime? ConvertTz(DateTime? dt, string from_tz, string to_tz) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "convert_tz")]
		public static DateTime? ConvertTz(string dt, string from_tz, string to_tz) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Curdate, CurrentDate, Now, Localtime, CurrentTimestamp and Localtimestamp read the
		/// server clock in the session time zone, not the client clock. Now and its synonyms hold
		/// the time the statement started, so all rows of one query share one value.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "curdate")]
		public static DateTime? Curdate() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		/// <summary>
		/// Curtime, CurrentTime and UtcTime give a time of day with no date part, carried back as
		/// TimeSpan?.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "curtime")]
		public static TimeSpan? Curtime() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		[EdmFunction("Devart.Data.MySql", "now")]
		public static DateTime? Now() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "localtime")]
		public static DateTime? Localtime() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "current_date")]
		public static DateTime? CurrentDate() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		[EdmFunction("Devart.Data.MySql", "current_time")]
		public static TimeSpan? CurrentTime() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		[EdmFunction("Devart.Data.MySql", "current_timestamp")]
		public static DateTime? CurrentTimestamp() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "localtimestamp")]
		public static DateTime? Localtimestamp() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Only a string overload exists; it keeps the date part of a date or datetime text and
		/// drops the time.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "date")]
		public static DateTime? Date(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Counts whole days as expr1 minus expr2 and ignores time parts: from 23:59 one day to
		/// 00:01 the next gives 1 when the later value comes first and -1 when it comes second.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "datediff")]
		public static int? Datediff(DateTime? expr1, DateTime? expr2) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "datediff")]
		public static int? Datediff(string expr1, string expr2) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		/// <summary>
		/// format uses MySQL % specifiers, not .NET patterns: "%Y-%m-%d" gives a four-digit year,
		/// month and day joined by dashes, while "yyyy-MM-dd" would be copied as literal text.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "date_format")]
		public static string DateFormat(DateTime? date, string format) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		[EdmFunction("Devart.Data.MySql", "date_format")]
		public static string DateFormat(string date, string format) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
							
		/// <summary>
		/// Day and Dayofmonth give the day of the month, 1 to 31; a zero day in a date gives 0.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "day")]
		public static int? Day(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "day")]
		public static int? Day(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "dayname")]
		public static string Dayname(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		[EdmFunction("Devart.Data.MySql", "dayname")]
		public static string Dayname(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		[EdmFunction("Devart.Data.MySql", "dayofmonth")]
		public static int? Dayofmonth(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		[EdmFunction("Devart.Data.MySql", "dayofmonth")]
		public static int? Dayofmonth(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Numbers Sunday as 1 through Saturday as 7, while Weekday numbers Monday as 0 through
		/// Sunday as 6; a Wednesday gives 4 here and 2 there.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "dayofweek")]
		public static int? Dayofweek(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "dayofweek")]
		public static int? Dayofweek(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
	
		/// <summary>
		/// Gives 1 to 366, so the last day of a leap year gives 366.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "dayofyear")]
		public static int? Dayofyear(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		[EdmFunction("Devart.Data.MySql", "dayofyear")]
		public static int? Dayofyear(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Turns a day number counted the way ToDays counts back into a date, so
		/// FromDays(ToDays(d)) returns the date part of d.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "from_days")]
		public static DateTime? FromDays(int? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Takes seconds since the Unix epoch as int? and gives the matching moment in the session
		/// time zone, so the same number shows different clock times on sessions with different
		/// zones.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "from_unixtime")]
		public static DateTime? FromUnixtime(int? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// For a time value Hour can exceed 23, since MySQL time values can span more than a day;
		/// for a datetime it stays within 0 to 23.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "hour")]
		public static int? Hour(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "hour")]
		public static int? Hour(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Gives the last day of the month that holds the argument, so a February value gives the
		/// 29th in a leap year and the 28th otherwise.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "last_day")]
		public static DateTime? LastDay(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "last_day")]
		public static DateTime? LastDay(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		/// <summary>
		/// Builds a date from a year and a day of that year: day 32 gives the 1st of February, a
		/// day past the year's end rolls into the next year, and a day below 1 gives NULL.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "makedate")]
		public static DateTime? Makedate(int? year, int? day) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Maketime(1, 30, 0) gives 01:30:00; a minute or second outside 0 to 59 gives NULL.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "maketime")]
		public static TimeSpan? Maketime(int? hour, int? minute, int? second) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Gives the fractional second as 0 to 999999; a value stored without fractions gives 0.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "microsecond")]
		public static long? Microsecond(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "microsecond")]
		public static long? Microsecond(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		/// <summary>
		/// Minute, Month, Quarter and Second return long? while Hour, Day and Year return int?, so
		/// mixing them in one expression combines two numeric types.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "minute")]
		public static long? Minute(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "minute")]
		public static long? Minute(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "month")]
		public static long? Month(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "month")]
		public static long? Month(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "monthname")]
		public static string Monthname(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "monthname")]
		public static string Monthname(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Periods are integers in YYMM or YYYYMM form, not dates: adding 2 to a period for month
		/// 12 moves to month 2 of the next year, the months carrying into the year.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "period_add")]
		public static int? PeriodAdd(int? p, int? n) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Gives p1 minus p2 in months, so two periods three months apart give 3 when the later one
		/// is p1 and -3 when it is p2.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "period_diff")]
		public static int? PeriodDiff(int? p1, int? p2) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Gives 1 for January to March up to 4 for October to December.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "quarter")]
		public static long? Quarter(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "quarter")]
		public static long? Quarter(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "second")]
		public static long? Second(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "second")]
		public static long? Second(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		/// <summary>
		/// SecToTime(3661) gives 01:01:01; TimeToSec reverses it.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "sec_to_time")]
		public static TimeSpan? SecToTime(int? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Parses str with a MySQL % format, so "%d/%m/%Y" reads day, month and four-digit year
		/// separated by slashes; text that does not match the format gives NULL.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "str_to_date")]
		public static DateTime? StrToDate(string str, string format) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Subtracts whole days, the reverse of Adddate; a negative days value adds instead.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "subdate")]
		public static DateTime? Subdate(DateTime? expr, int? days) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "subdate")]
		public static DateTime? Subdate(string expr, int? days) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		/// <summary>
		/// Subtracts the time of expr2 from expr1, so 12:15 minus 01:45 gives 10:30.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "subtime")]
		public static DateTime? Subtime(DateTime? expr1, DateTime? expr2) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "subtime")]
		public static DateTime? Subtime(string expr1, string expr2) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		/// <summary>
		/// Reads the clock at the moment it is evaluated, unlike Now, which is fixed for the whole
		/// statement, so in a long query different rows can see different values.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "sysdate")]
		public static DateTime? Sysdate() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Keeps the time part of the argument and drops the date.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "time")]
		public static TimeSpan? Time(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "time")]
		public static TimeSpan? Time(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Gives expr1 minus expr2 as a time, negative when expr1 is earlier; both arguments must
		/// be the same kind of value, time or datetime, or the server gives NULL.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "timediff")]
		public static TimeSpan? Timediff(DateTime? expr1, DateTime? expr2) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "timediff")]
		public static TimeSpan? Timediff(string expr1, string expr2) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		/// <summary>
		/// With one argument it turns a date or datetime into a datetime; the two-argument forms
		/// add the time in expr2 to expr1.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "timestamp")]
		public static DateTime? Timestamp(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		[EdmFunction("Devart.Data.MySql", "timestamp")]
		public static DateTime? Timestamp(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		[EdmFunction("Devart.Data.MySql", "timestamp")]
		public static DateTime? Timestamp(DateTime? expr1, DateTime? expr2) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		[EdmFunction("Devart.Data.MySql", "timestamp")]
		public static DateTime? Timestamp(string expr1, string expr2) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		/// <summary>
		/// Like DateFormat, but only hour, minute, second and microsecond specifiers are
		/// meaningful; other specifiers give NULL or 0.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "time_format")]
		public static string TimeFormat(DateTime? time, string format) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "time_format")]
		public static string TimeFormat(string time, string format) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// TimeToSec of 01:01:01 gives 3661; for a datetime only its time part counts.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "time_to_sec")]
		public static int? TimeToSec(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "time_to_sec")]
		public static int? TimeToSec(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Counts days from year 0, so subtracting two ToDays results gives a day count like
		/// Datediff; the int? overload takes a date written as a number such as YYYYMMDD.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "to_days")]
		public static int? ToDays(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		[EdmFunction("Devart.Data.MySql", "to_days")]
		public static int? ToDays(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		[EdmFunction("Devart.Data.MySql", "to_days")]
		public static int? ToDays(int? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// With no argument it gives the current seconds since the Unix epoch; the overloads with
		/// an argument read that value in the session time zone, and values outside the supported
		/// range give 0.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "unix_timestamp")]
		public static long? UnixTimestamp() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "unix_timestamp")]
		public static long? UnixTimestamp(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "unix_timestamp")]
		public static long? UnixTimestamp(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		/// <summary>
		/// UtcDate, UtcTime and UtcTimestamp ignore the session time zone, so they differ from
		/// Curdate, Curtime and Now by the session offset.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "utc_date")]
		public static DateTime? UtcDate() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		[EdmFunction("Devart.Data.MySql", "utc_time")]
		public static TimeSpan? UtcTime() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "utc_timestamp")]
		public static DateTime? UtcTimestamp() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Without mode, the server's default week format decides whether weeks start on Sunday or
		/// Monday and whether numbering runs 0 to 53 or 1 to 53; the overloads with mode fix those
		/// choices so the result does not depend on server settings.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "week")]
		public static int? Week(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "week")]
		public static int? Week(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		[EdmFunction("Devart.Data.MySql", "week")]
		public static int? Week(DateTime? date, int? mode) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		[EdmFunction("Devart.Data.MySql", "week")]
		public static int? Week(string date, int? mode) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
                
		/// <summary>
		/// Monday gives 0 and Sunday gives 6, the scheme to use when weeks start on Monday.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "weekday")]
		public static int? Weekday(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "weekday")]
		public static int? Weekday(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		/// <summary>
		/// Matches Week(date, 3): weeks start on Monday and are numbered 1 to 53.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "weekofyear")]
		public static int? Weekofyear(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "weekofyear")]
		public static int? Weekofyear(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Gives the year as int?, so a zero date gives 0.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "year")]
		public static int? Year(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "year")]
		public static int? Year(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Joins year and week into one number, year times 100 plus week, so week 5 gives the year
		/// followed by 05; for days at the start or end of a year the year part can differ from
		/// Year(date).
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "yearweek")]
		public static int? Yearweek(DateTime? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "yearweek")]
		public static int? Yearweek(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		[EdmFunction("Devart.Data.MySql", "yearweek")]
		public static int? Yearweek(DateTime? date, int? mode) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		[EdmFunction("Devart.Data.MySql", "yearweek")]
		public static int? Yearweek(string date, int? mode) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		#endregion
		
		#region Bitwise
		
		/// <summary>
		/// Counts set bits: BitCount(7) gives 3 and BitCount(8) gives 1.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "bit_count")]
		public static int? BitCount(long? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		#endregion
		
		#region Encryption
		
		/// <summary>
		/// The encrypted value is binary but typed string here; the server gives NULL when it
		/// detects invalid data or padding in crypt_str.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "aes_decrypt")]
		public static string AesDecrypt(string crypt_str, string key_str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Gives binary output sized in 16-byte blocks, so even short input gives at least 16
		/// bytes.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "aes_encrypt")]
		public static string AesEncrypt(string str, string key_str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
						
		/// <summary>
		/// The output is binary and starts with the uncompressed length, which UncompressedLength
		/// reads; an empty input gives an empty result.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "compress")]
		public static string Compress(string str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Decode reverses Encode only when given the same pass_str.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "decode")]
		public static string Decode(string crypt_str, string pass_str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "encode")]
		public static string Encode(string str, string pass_str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// The form without a key uses a key from the server's key file, key_num picks one of its
		/// numbered keys, and key_str supplies the key directly; the same three choices apply to
		/// DesEncrypt.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "des_decrypt")]
		public static string DesDecrypt(string crypt_str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "des_decrypt")]
		public static string DesDecrypt(string crypt_str, int? key_num) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		[EdmFunction("Devart.Data.MySql", "des_decrypt")]
		public static string DesDecrypt(string crypt_str, string key_str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "des_encrypt")]
		public static string DesEncrypt(string str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "des_encrypt")]
		public static string DesEncrypt(string str, int? key_num) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		[EdmFunction("Devart.Data.MySql", "des_encrypt")]
		public static string DesEncrypt(string str, string key_str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Calls the server's system crypt routine, so the result depends on the server platform
		/// and is NULL where that routine is unavailable; salt chooses the salt.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "encrypt")]
		public static string Encrypt(string str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "encrypt")]
		public static string Encrypt(string str, string salt) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
                
		/// <summary>
		/// Gives the hash as 32 hexadecimal characters; Sha and Sha1 reach two names for one
		/// 40-character hash.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "md5")]
		public static string Md5(string str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Password and OldPassword hash str with different server schemes, so their results differ
		/// for the same input.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "old_password")]
		public static string OldPassword(string str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "password")]
		public static string Password(string str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "sha")]
		public static string Sha(string str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		[EdmFunction("Devart.Data.MySql", "sha1")]
		public static string Sha1(string str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		/// <summary>
		/// Gives NULL when its input is not data produced by Compress.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "uncompress")]
		public static string Uncompress(string str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Reads the length stored at the front of data from Compress without decompressing it.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "uncompressed_length")]
		public static int? UncompressedLength(string str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		#endregion
			
		#region Information
        
		/// <summary>
		/// Charset and Collation report the character set and collation of a value as text;
		/// Coercibility gives a number where lower wins when two collations meet, 0 meaning an
		/// explicit collate.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "charset")]
		public static string Charset(string str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "coercibility")]
		public static int? Coercibility(string str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "collation")]
		public static string Collation(string str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Gives the id of the server connection running the query; Entity Framework can open a
		/// fresh connection per query, so two queries can see different ids.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "connection_id")]
		public static int? ConnectionId() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
						
		/// <summary>
		/// Gives the account the server used to check privileges, while User, SessionUser and
		/// SystemUser give the name and host the client connected with; the two differ when the
		/// server matched an anonymous or wildcard account.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "current_user")]
		public static string CurrentUser() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Database and Schema give the default database of the connection, or NULL when none is
		/// selected.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "database")]
		public static string Database() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// FoundRows, LastInsertId and RowCount read what the previous statement on the same
		/// connection left behind, so their value depends on which statement ran just before this
		/// query on that connection.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "found_rows")]
		public static int? FoundRows() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Gives the first automatically generated value from the most recent insert on this
		/// connection, or 0 when there has been none.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "last_insert_id")]
		public static long? LastInsertId() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		/// <summary>
		/// Gives the rows changed by the previous statement, or -1 when that statement returned a
		/// result set.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "row_count")]
		public static long? RowCount() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "user")]
		public static string User() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "session_user")]
		public static string SessionUser() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}

		[EdmFunction("Devart.Data.MySql", "system_user")]
		public static string SystemUser() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
					
		[EdmFunction("Devart.Data.MySql", "schema")]
		public static string Schema() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		/// <summary>
		/// Gives the server version as text, not as a number, so compare it with care.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "version")]
		public static string Version() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		#endregion
			
		#region Miscellaneous	
		
		/// <summary>
		/// Takes a named lock for this connection, waiting up to timeout seconds: 1 when taken, 0
		/// on timeout, NULL on error. The connection holds the lock, so it ends when the connection
		/// closes, which can happen right after the query.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "get_lock")]
		public static int? GetLock(string str, int? timeout) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		/// <summary>
		/// Turns dotted IPv4 text a.b.c.d into a times 16777216 plus b times 65536 plus c times 256
		/// plus d; the decimal? result holds values above the range of int.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "inet_aton")]
		public static decimal? InetAton(string arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
							
		/// <summary>
		/// The int? overload covers numbers up to 2147483647, while the decimal? overload covers
		/// the full range up to 4294967295.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "inet_ntoa")]
		public static string InetNtoa(int? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		[EdmFunction("Devart.Data.MySql", "inet_ntoa")]
		public static string InetNtoa(decimal? arg) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Gives 1 when no connection holds the named lock and 0 when one does.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "is_free_lock")]
		public static int? IsFreeLock(string str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Gives the id of the connection holding the lock, comparable with ConnectionId, or NULL
		/// when the lock is free.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "is_used_lock")]
		public static int? IsUsedLock(string str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		        
		/// <summary>
		/// Blocks until a replica has applied the source log up to log_pos and gives the number of
		/// events it waited for; the overload with timeout gives up after that many seconds and
		/// returns -1.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "master_pos_wait")]
		public static int? MasterPosWait(string log_name, int? log_pos) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		[EdmFunction("Devart.Data.MySql", "master_pos_wait")]
		public static int? MasterPosWait(string log_name, int? log_pos, int? timeout) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
                
		/// <summary>
		/// Gives 1 when this connection released the lock, 0 when another connection holds it, and
		/// NULL when no such lock exists.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "release_lock")]
		public static int? ReleaseLock(string str) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
        
		/// <summary>
		/// Pauses the statement on the server for duration seconds, so Sleep(0.5) waits half a
		/// second; it gives 0 after a full pause and 1 if interrupted.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "sleep")]
		public static int? Sleep(double? duration) 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		/// <summary>
		/// Generated on the server and different on each evaluation; the result is 36-character
		/// text, not a Guid.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "uuid")]
		public static string Uuid() 
		{
			throw new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
		
		#endregion
	}
}
