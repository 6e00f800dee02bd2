/*
 * COM enumeration of tree styles with values 0 to 7. Adding 4 gives the Treelines variant; for
 * example, PictureText 1 becomes TreelinesPictureText 5.
 */
using System;
using System.Runtime.InteropServices;
using AxMSHelpControls;

namespace MSHelpControls
{
	[Guid("314111C1-A502-11D2-BBCA-00C04F8EC294")]
	public enum HxTreeStyleConstant
	{
		HxTreeStyle_PictureText = 1,
		HxTreeStyle_PlusMinusText = 2,
		HxTreeStyle_PlusPictureText = 3,
		HxTreeStyle_TextOnly = 0,
		HxTreeStyle_TreelinesPictureText = 5,
		HxTreeStyle_TreelinesPlusMinusPictureText = 7,
		HxTreeStyle_TreelinesPlusMinusText = 6,
		HxTreeStyle_TreelinesText = 4
	}
}
