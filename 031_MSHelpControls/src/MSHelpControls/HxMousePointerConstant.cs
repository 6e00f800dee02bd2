/*
 * COM enumeration of mouse pointer shapes. The members are listed by name rather than by value;
 * values run from Default at 0 to SizeAll at 15, with Custom set apart at 99.
 */
using System;
using System.Runtime.InteropServices;
using AxMSHelpControls;

namespace MSHelpControls
{
	[Guid("314111C2-A502-11D2-BBCA-00C04F8EC294")]
	public enum HxMousePointerConstant
	{
		HxMousePointer_Arrow = 1,
		HxMousePointer_ArrowHourglass = 13,
		HxMousePointer_ArrowQuestion = 14,
		HxMousePointer_Cross = 2,
		HxMousePointer_Custom = 99,
		HxMousePointer_Default = 0,
		HxMousePointer_Hourglass = 11,
		HxMousePointer_IBeam = 3,
		HxMousePointer_Icon = 4,
		HxMousePointer_NoDrop = 12,
		HxMousePointer_Size = 5,
		HxMousePointer_SizeAll = 15,
		HxMousePointer_SizeEW = 9,
		HxMousePointer_SizeNESW = 6,
		HxMousePointer_SizeNS = 7,
		HxMousePointer_SizeNWSE = 8,
		HxMousePointer_UpArrow = 10
	}
}
