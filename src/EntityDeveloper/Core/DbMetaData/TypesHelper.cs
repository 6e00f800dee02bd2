namespace EntityDeveloper
{
	// Full names of the .NET types a column can map to, for switches over type names.
	public static class TypesHelper
	{
		/// <summary>
		/// These are constants so that they can serve as case labels in a switch over
		/// Type.FullName.
		/// </summary>
		public const string BooleanFullName = "System.Boolean";
		public const string ByteFullName = "System.Byte";
		public const string SByteFullName = "System.SByte";
		public const string CharFullName = "System.Char";
		public const string Int16FullName = "System.Int16";
		public const string UInt16FullName = "System.UInt16";
		public const string Int32FullName = "System.Int32";
		public const string UInt32FullName = "System.UInt32";
		public const string Int64FullName = "System.Int64";
		public const string UInt64FullName = "System.UInt64";
		public const string SingleFullName = "System.Single";
		public const string DoubleFullName = "System.Double";
		public const string DecimalFullName = "System.Decimal";
		public const string StringFullName = "System.String";
		public const string DateTimeFullName = "System.DateTime";
		public const string DateTimeOffsetFullName = "System.DateTimeOffset";
		public const string TimeSpanFullName = "System.TimeSpan";
		public const string GuidFullName = "System.Guid";
		public const string ObjectFullName = "System.Object";
		/// <summary>
		/// An array type's FullName carries the brackets.
		/// </summary>
		public const string ByteArrayFullName = "System.Byte[]";
		/// <summary>
		/// The two Binary names belong to different types, and a type name matches only one of
		/// them.
		/// </summary>
		public const string LinqBinaryFullName = "System.Data.Linq.Binary";
		public const string DLinqBinaryFullName = "System.Data.DLinq.Binary";
	}
}
