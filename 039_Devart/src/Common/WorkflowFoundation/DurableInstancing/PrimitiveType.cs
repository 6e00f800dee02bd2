/*
 * Tags for primitive value kinds, each numbered explicitly. The values are not in declaration
 * order (Null is 10, Long 11) and Unavailable is 99, so reordering members leaves their values
 * unchanged.
 */
using System;

namespace Devart.Common.WorkflowFoundation.DurableInstancing
{

	public enum PrimitiveType
	{
		Bool          = 0,
		Byte          = 1,
		Char          = 2,
		DateTime      = 3,
		DateTimeOffset= 4,
		Decimal       = 5,
		Double        = 6,
		Float         = 7,
		Guid          = 8,
		Int           = 9,
		Long          = 11,
		Null          = 10,
		SByte         = 12,
		Short         = 13,
		String        = 14,
		TimeSpan      = 15,
		Type          = 16,
		UInt          = 17,
		ULong         = 18,
		Unavailable   = 99,
		Uri           = 19,
		UShort        = 20,
		XmlQualifiedName = 21
	}
}
