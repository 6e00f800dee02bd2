// Own code: MyKeyValuePair's key and value under the get/set names the SQLite reader calls them by (the pair is a
// struct: the setters change the array element they are called on).
namespace Devart.Data.SQLite
{
	internal static class KeyValuePairNames
	{
		public static TKey GetKey<TKey, TValue>(this ref MyKeyValuePair<TKey, TValue> pair) { return pair.Key; }
		public static TValue GetValue<TKey, TValue>(this ref MyKeyValuePair<TKey, TValue> pair) { return pair.Value; }
		public static void SetKey<TKey, TValue>(this ref MyKeyValuePair<TKey, TValue> pair, TKey key) { pair.Key = key; }
		public static void SetValue<TKey, TValue>(this ref MyKeyValuePair<TKey, TValue> pair, TValue value) { pair.Value = value; }
	}
}
