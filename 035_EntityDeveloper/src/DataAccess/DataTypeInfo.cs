using System;

namespace EntityDeveloper.DataAccess
{
	/// <summary>
	/// Data type info used to get length info of the specified data type.
	/// </summary>
	public class DataTypeInfo
	{
		/// <summary>
		/// A plain holder for data type details; it keeps no rules between its fields.
		/// </summary>
		private Type dataType;
		private bool isLong;
		private bool isFixedLength;
		private bool isUnicode;
		private int length;

		/// <summary>
		/// Data type.
		/// </summary>
		public Type DataType
		{
			get { return dataType; }
			set { dataType = value; }
		}
		
		/// <summary>
		/// Indication if the data type is long.
		/// </summary>
		public bool IsLong
		{
			get { return isLong; }
			set { isLong = value; }
		}

		/// <summary>
		/// Indication if the data type is fixed length.
		/// </summary>
		public bool IsFixedLength
		{
			get { return isFixedLength; }
			set { isFixedLength = value; }
		}

		/// <summary>
		/// Indication if the data type is unicode.
		/// </summary>
		public bool IsUnicode
		{
			get { return isUnicode; }
			set { isUnicode = value; }
		}

		/// <summary>
		/// Data type length.
		/// </summary>
		public int Length
		{
			// No range is checked here, so any integer, including zero or a negative number, is
			// stored as given.
			get { return length; }
			set { length = value; }
		}
	}
}
