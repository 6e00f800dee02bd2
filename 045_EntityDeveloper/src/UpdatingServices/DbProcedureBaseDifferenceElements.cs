/*
 * Flags for how two procedures differ; only a comment difference has a bit.
 */
using System;

namespace EntityDeveloper.UpdatingServices
{
	[Flags]
	public enum DbProcedureBaseDifferenceElements
	{
		None = 0x00,
		Comment = 0x01,
	}
}
