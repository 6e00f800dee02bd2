/*
 * Holds SQL Server function names. Each name is the SqlServer_ prefix followed by the server's
 * upper-case function name, so removing the 10-character prefix from "SqlServer_ACOS" leaves
 * "ACOS". Several constant names differ from their text: Atan2 maps to ATN2, SoundCode to SOUNDEX,
 * SquareRoot to SQRT and StringConvert to STR.
 */
namespace Devart.Common.Entity
{
	internal static class SqlServerFunction
	{
		/// <summary>
		/// The bare name has no trailing underscore, so it is a separate value from the prefix.
		/// </summary>
		public const string SqlServer = "SqlServer";

		public const string SqlServerPrefix = "SqlServer_";
		public const string Acos = "SqlServer_ACOS";
		public const string Ascii = "SqlServer_ASCII";
		public const string Asin = "SqlServer_ASIN";
		public const string Atan = "SqlServer_ATAN";
		public const string Atan2 = "SqlServer_ATN2";
		public const string Char = "SqlServer_CHAR";
		public const string Cos = "SqlServer_COS";
		public const string CurrentUser = "SqlServer_CURRENT_USER";
		public const string DataLength = "SqlServer_DATALENGTH";
		public const string DatePart = "SqlServer_DATEPART";
		public const string Exp = "SqlServer_EXP";
		public const string Rand = "SqlServer_RAND";
		public const string Sign = "SqlServer_SIGN";
		public const string Sin = "SqlServer_SIN";
		public const string SoundCode = "SqlServer_SOUNDEX";
		public const string SquareRoot = "SqlServer_SQRT";
		public const string StringConvert = "SqlServer_STR";
		public const string Tan = "SqlServer_TAN";
	}
}
