/*
 * COM enumeration of control appearance, with 3D as 1 and Flat as 0.
 */
using System;
using System.Runtime.InteropServices;
using AxMSHelpControls;

namespace MSHelpControls
{
	[Guid("314111BF-A502-11D2-BBCA-00C04F8EC294")]
	public enum HxAppearanceConstant
	{
		HxAppearance_3D = 1,
		HxAppearance_Flat = 0
	}
}
