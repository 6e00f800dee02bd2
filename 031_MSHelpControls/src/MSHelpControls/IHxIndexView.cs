/*
 * Imports a COM dual interface for an index view, so managed code can read and set its data,
 * selection, colors, font and appearance and can invoke its item commands. Each member is an
 * InternalCall stub whose body the runtime supplies by forwarding the call to the COM object.
 * Because the interface is ComImport, declaration order fixes the vtable slots, so reordering,
 * inserting or removing members breaks early-bound calls; late-bound calls go by the DispId
 * attributes. The custom members take DispIds counting up from 16384.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using AxMSHelpControls;
using MSHelpServices;
using stdole;

namespace MSHelpControls
{
	[Guid("314111C4-A502-11D2-BBCA-00C04F8EC294")]
	[TypeLibType(4288)]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IHxIndexView
	{
		/// <summary>
		/// The IHxIndex object attached to the view, passed as a COM interface pointer in both
		/// directions.
		/// </summary>
		[DispId(16384)]
		IHxIndex IndexData
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16384)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16384)]
			[param: In, MarshalAs(UnmanagedType.Interface)]
			set;
		}

		/// <summary>
		/// Selection is two methods under one DispId, 16385: this overload writes the selected item
		/// index, and the parameterless overload below reads it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16385)]
		void Selection([In] int iItem);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16385)]
		int Selection();
		/// <summary>
		/// Colors cross as raw uint OLE_COLOR values, not as System.Drawing.Color. Convert them
		/// with ColorTranslator.ToOle and FromOle, casting between int and uint.
		/// </summary>
		[DispId(-501)]
		[ComAliasName("stdole.OLE_COLOR")]
		uint BackColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-501)]
			[return: ComAliasName("stdole.OLE_COLOR")]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-501)]
			[param: In, ComAliasName("stdole.OLE_COLOR")]
			set;
		}

		[DispId(-513)]
		[ComAliasName("stdole.OLE_COLOR")]
		uint ForeColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-513)]
			[return: ComAliasName("stdole.OLE_COLOR")]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-513)]
			[param: In, ComAliasName("stdole.OLE_COLOR")]
			set;
		}

		/// <summary>
		/// Border, appearance and mouse pointer take the enums declared beside this interface.
		/// Their negative DispIds are the standard OLE stock property ids.
		/// </summary>
		[DispId(-504)]
		HxBorderStyle BorderStyle
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-504)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-504)]
			[param: In]
			set;
		}

		[DispId(-520)]
		HxAppearanceConstant Appearance
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-520)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-520)]
			[param: In]
			set;
		}

		[DispId(-521)]
		HxMousePointerConstant MousePointer
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-521)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-521)]
			[param: In]
			set;
		}

		/// <summary>
		/// SelectItem and ClickItem each take an item index as int and have separate DispIds, 16386
		/// and 16387.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16386)]
		void SelectItem([In] int iItem);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16387)]
		void ClickItem([In] int iItem);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-550)]
		void Refresh();
		/// <summary>
		/// let_Font and the Font property share DispId -512. let_Font is the by-value put and the
		/// Font setter is the by-reference put; both pass a StdFont interface.
		/// </summary>
		[TypeLibFunc(12), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-512)]
		void let_Font([In, MarshalAs(UnmanagedType.Interface)] StdFont ppFont);
		[DispId(-512)]
		StdFont Font
		{
			[TypeLibFunc(12), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-512)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			[TypeLibFunc(12), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-512)]
			[param: In, MarshalAs(UnmanagedType.Interface)]
			set;
		}

		/// <summary>
		/// Four highlight colors with DispIds 16388 to 16391: fore and back colors for the plain
		/// highlight and for the focused highlight.
		/// </summary>
		[DispId(16388)]
		[ComAliasName("stdole.OLE_COLOR")]
		uint HighlightForeColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16388)]
			[return: ComAliasName("stdole.OLE_COLOR")]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16388)]
			[param: In, ComAliasName("stdole.OLE_COLOR")]
			set;
		}

		[DispId(16389)]
		[ComAliasName("stdole.OLE_COLOR")]
		uint HighlightBackColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16389)]
			[return: ComAliasName("stdole.OLE_COLOR")]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16389)]
			[param: In, ComAliasName("stdole.OLE_COLOR")]
			set;
		}

		[DispId(16390)]
		[ComAliasName("stdole.OLE_COLOR")]
		uint FocusHighlightForeColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16390)]
			[return: ComAliasName("stdole.OLE_COLOR")]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16390)]
			[param: In, ComAliasName("stdole.OLE_COLOR")]
			set;
		}

		[DispId(16391)]
		[ComAliasName("stdole.OLE_COLOR")]
		uint FocusHighlightBackColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16391)]
			[return: ComAliasName("stdole.OLE_COLOR")]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16391)]
			[param: In, ComAliasName("stdole.OLE_COLOR")]
			set;
		}

		/// <summary>
		/// LangId crosses as a 16-bit short, so values above 32767 cannot be represented.
		/// </summary>
		[DispId(16392)]
		short LangId
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16392)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16392)]
			[param: In]
			set;
		}

		/// <summary>
		/// Takes HxFontSourceConstant: 0 for HxFontCollection and 1 for HxFontExternal.
		/// </summary>
		[DispId(16393)]
		HxFontSourceConstant FontSource
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16393)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16393)]
			[param: In]
			set;
		}
	}
}
