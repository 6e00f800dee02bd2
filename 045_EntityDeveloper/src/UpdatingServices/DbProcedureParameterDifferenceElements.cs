/*
 * Bit flags for how two procedure parameters differ, combinable with OR. Direction and the Changed
 * names alias earlier members and test the same bits.
 */
using System;

namespace EntityDeveloper.UpdatingServices
{
	[Flags]
	public enum DbProcedureParameterDifferenceElements
	{
		None = 0x00,
		ServerDataType = 0x01,
		Length = 0x02,
		Precision = 0x04,
		Scale = 0x08,
		ParameterDirection = 0x10,
		Position = 0x20,
		IsUnsigned = 0x40,
		Comment = 0x80,
		Name = 0x100,
		Direction = ParameterDirection,
		// Spellings the NHibernate plug-in uses.
		DirectionChanged = ParameterDirection,
		SizeChanged = Length,
		PrecisionChanged = Precision,
		ScaleChanged = Scale,
	}
}
