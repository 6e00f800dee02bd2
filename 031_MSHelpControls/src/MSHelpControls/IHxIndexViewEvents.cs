/*
 * Declares the dispatch interface through which an index view reports item clicks and selections
 * with an item index, plus the managed event interface that ComEventInterface binds to an event
 * provider.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using AxMSHelpControls;

namespace MSHelpControls
{
	[ComImport]
	[TypeLibType(4096)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("314111DF-A502-11D2-BBCA-00C04F8EC294")]
	public interface IHxIndexViewEvents
	{
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8193)]
		void ItemClick([In] int iItem);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8194)]
		void ItemSelect([In] int iItem);
	}

	[ComVisible(false)]
	[ComEventInterface(typeof(IHxIndexViewEvents), typeof(IHxIndexViewEvents_EventProvider))]
	public interface IHxIndexViewEvents_Event
	{
		/// <summary>
		/// Inside this namespace, the handler type resolves to the local int-only delegate, not to
		/// the same-named delegate imported from AxMSHelpControls.
		/// </summary>
		event IHxIndexViewEvents_ItemClickEventHandler ItemClick;
		event IHxIndexViewEvents_ItemSelectEventHandler ItemSelect;
	}
}
