// Own code: the members the SQLite text and blob values of 041 (SqliteText.cs) call by short names: l() is
// whether the value is null, ab.a() the encoding of text read from XML.
using System.Text;

namespace Devart.Data.SQLite
{
	internal partial class SqliteBlob
	{
		internal bool l()
		{
			return isNull;
		}
	}

	internal static class ab
	{
		internal static Encoding a()
		{
			return Encoding.UTF8;
		}
	}
}
