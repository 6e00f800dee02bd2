// Own code: the members the SQLite text and blob values of 041 (SqliteText.cs) call: IsNullValue() is whether
// the value is null, XmlTextEncoding.GetEncoding() the encoding of text read from XML.
using System.Text;

namespace Devart.Data.SQLite
{
	internal partial class SqliteBlob
	{
		internal bool IsNullValue()
		{
			return isNull;
		}
	}

	internal static class XmlTextEncoding
	{
		internal static Encoding GetEncoding()
		{
			return Encoding.UTF8;
		}
	}
}
