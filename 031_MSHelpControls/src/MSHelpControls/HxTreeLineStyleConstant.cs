/*
 * COM enumeration choosing root lines (1) or tree lines (0, the enum's default value).
 */
using System;
using System.Runtime.InteropServices;
using AxMSHelpControls;

namespace MSHelpControls
{
	[Guid("314111C0-A502-11D2-BBCA-00C04F8EC294")]
	public enum HxTreeLineStyleConstant
	{
		HxTreeLineStyle_RootLines = 1,
		HxTreeLineStyle_TreeLines = 0
	}
}
