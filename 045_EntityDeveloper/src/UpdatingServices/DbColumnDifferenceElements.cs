using System;

namespace EntityDeveloper.UpdatingServices
{
	/// <summary>
	/// Bit flags; 0x40 is not used. Several values can be combined, for example Nullable |
	/// Collation is 0x202.
	/// </summary>
	[Flags]
	public enum DbColumnDifferenceElements
	{
		None = 0x00,
		ServerDataType = 0x01,
		Nullable = 0x02,
		Identity = 0x04,
		IsExpression = 0x08,
		IsRowVersion = 0x10,
		IsReadOnly = 0x20,
		IsUnique = 0x80,
		Unicode = 0x100,
		Collation = 0x200,

		/// <summary>
		/// Occurs when only precison differs.
		/// </summary>
		Precision = 0x400,

		/// <summary>
		/// Occurs when only scale differs.
		/// </summary>
		Scale = 0x800,

		/// <summary>
		/// Occurs when only maxLength (size) differs.
		/// </summary>
		MaxLength = 0x1000,
		DefaultValue = 0x2000,
		IsUnsigned = 0x4000,

		Comment = 0x8000,
		PrimaryKey = 0x10000,
		Name = 0x20000,
		SequenceName = 0x40000,
		IdentityIncrement = 0x80000,
		ComputedColumnExpression = 0x100000,

		// Spellings the ORM plug-ins use for the elements above.
		DataType = ServerDataType,
		IsNullable = Nullable,
		IsUnicode = Unicode,
		Length = MaxLength,
		Default = DefaultValue,
		IsPrimaryKey = PrimaryKey,
		AutoIncrement = Identity,
		IsGenerated = IsExpression,
		IsRequired = Nullable,
		Description = Comment,
		// The caption and semantic type that the LINQ plug-ins compare beside the elements above.
		Caption = 0x200000,
		SemanticType = 0x400000,
		DataTypeChanged = ServerDataType,
		IsUnicodeChanged = Unicode,
		PrecisionChanged = Precision,
		ScaleChanged = Scale,
		MaxLenghtChanged = MaxLength,
		DefaultValueChanged = DefaultValue,
		ColNameChanged = Name,
		// The column moved to another table of the model (TableNameChanged) or of the database (DbTableNameChanged).
		TableNameChanged = 0x800000,
		DbTableNameChanged = 0x1000000,
	}
}
