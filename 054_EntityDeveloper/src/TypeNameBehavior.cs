/*
 * Combinable type-name flags plus a separate three-state setting for reference type nullability.
 */
using System;

namespace EntityDeveloper
{
	[Flags]
	public enum TypeNameBehavior
	{
		Default = 0,
		AllowShortName = 1,
		OmitSystemNamespace = 1 << 1,
		UseGlobalAlias = 1 << 2,

		/// <summary>
		/// Bit value 8, for example AllowShortName|UseGlobalAlias equals 5.
		/// </summary>
		NullableReferenceTypes = 1 << 3,
	}

	public enum ReferenceTypeNullability
	{
		Default = 0,
		Disable = 1,
		Enable = 2,
	}
}
