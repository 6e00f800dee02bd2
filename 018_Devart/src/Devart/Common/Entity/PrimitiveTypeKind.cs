/*
 * Primitive kinds count up from Default at zero; the three non-primitive kinds start at 1001, well
 * away from that range.
 */
namespace Devart.Common.Entity
{
	internal enum PrimitiveTypeKind
	{
		Default,
		Binary,
		Boolean,
		Byte,
		DateTime,
		Decimal,
		Double,
		Guid,
		Single,
		SByte,
		Int16,
		Int32,
		Int64,
		String,
		Time,
		DateTimeOffset,
		Geometry,
		Geography,
		Date,
		CollectionType = 1001,
		Enum = 1002,
		EnumAsString = 1003,
	}
}
