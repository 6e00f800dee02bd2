/*
 * COM enumeration of font sources; the members take implicit values 0 and 1.
 */
using System;
using System.Runtime.InteropServices;
using AxMSHelpControls;

namespace MSHelpControls
{
	[Guid("31411231-A502-11D2-BBCA-00C04F8EC294")]
	public enum HxFontSourceConstant
	{
		HxFontCollection,
		HxFontExternal
	}
}
