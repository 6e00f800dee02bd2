/*
 * Exposes Encoding.Default, hidden from IntelliSense; on .NET Core that is UTF-8, on .NET
 * Framework the system ANSI code page.
 */
namespace Devart.Data.SQLite
{
	using System.ComponentModel;
	using System.Data.Common;
	using System.Resources;
	using System.Text;

	internal static class SQLiteEncodings
	{
		#region Properties

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Encoding DefaultEncoding
		{
			get { return Encoding.Default; }
		}

		#endregion //Properties
	}
}
