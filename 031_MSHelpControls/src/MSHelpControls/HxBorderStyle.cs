/*
 * COM enumeration choosing a fixed single border (1) or no border (0).
 */
using System;
using System.Runtime.InteropServices;
using AxMSHelpControls;

namespace MSHelpControls
{
	[Guid("314111BE-A502-11D2-BBCA-00C04F8EC294")]
	public enum HxBorderStyle
	{
		HxBorderStyle_FixedSingle = 1,
		HxBorderStyle_None = 0
	}
}
