/*
 * Holds the size and flag facets of a column's server data type. The values can come from explicit
 * numbers, be copied from a DbColumn, or stay at defaults where -1 marks an unset length,
 * precision or scale and the type counts as nullable. The other constructors chain to the
 * parameterless one first, so any facet they leave unset keeps its default.
 */
using System;
using System.Windows.Forms;
using System.Data.Metadata.Edm;
using System.Data.EntityClient;
using System.Data.Objects;

using Devart.Common;
using System.Data.Common;

namespace EntityDeveloper
{	
	public sealed class ServerDataTypeInfo
	{
		#region Constructors
		public ServerDataTypeInfo(int maxLength, int precision, int scale)
			: this()
		{
			MaxLength = maxLength;
			Precision = precision;
			Scale = scale;
		}

		/// <summary>
		/// The column must not be null. DefaultValue is not set here, so it stays null from the
		/// chained constructor.
		/// </summary>
		public ServerDataTypeInfo(DbColumn column)
			: this()
		{
			MaxLength = column.MaxLength;
			Precision = column.Precision;
			Scale = column.Scale;

			IsUnicode = column.Unicode;
			IsNullable = column.Nullable;
			IsIdentity = column.IsIdentity;
			IsUnsigned = column.IsUnsigned;

			IsFixedLength = column.IsFixedLength;
		}

		public ServerDataTypeInfo()
		{
			MaxLength = -1;
			Precision = -1;
			Scale = -1;
			IsFixedLength = false;
			IsUnicode = false;
			IsNullable = true;
			IsIdentity = false;
			IsUnsigned = false;
			DefaultValue = null;
		}
		#endregion

		#region Properties public

		public int MaxLength { get; set; }

		public int Precision { get; set; }

		public int Scale { get; set; }

		public bool IsFixedLength { get; set; }

		public bool IsUnicode { get; set; }

		public bool IsUnsigned { get; set; }

		public bool IsNullable { get; set; }

		public bool IsIdentity { get; set; }

		public string DefaultValue { get; set; }
		#endregion
	}
}
