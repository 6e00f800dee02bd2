// Own code: the message lookup the internal SQLite command builder calls (Entry.PrefixMessage).
namespace Devart.Data.SQLite
{
	internal static class Entry
	{
		internal static string PrefixMessage(string key)
		{
			return Devart.Common.ResourceStrings.GetString(key);
		}
	}
}
