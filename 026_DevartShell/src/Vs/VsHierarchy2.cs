using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Devart.COM.Ole;
using Devart.COM.VsShell.OLEInterfaces;
using Devart.Shell.Utils.OLE.Clipboard;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using IDataObject = Microsoft.VisualStudio.OLE.Interop.IDataObject;
using IDropSource = Microsoft.VisualStudio.Shell.Interop.IDropSource;

namespace Devart.Shell.Vs
{
	public class VsHierarchy2 : VsHierarchyNode,
								IVsUIHierarchy, IVsHierarchy,
								IVsPersistHierarchyItem, IVsPersistHierarchyItem2,
								IVsHierarchyDeleteHandler,
								IVsHierarchyDropDataTarget, IVsHierarchyDropDataSource,
								IVsHierarchyDropDataSource2,
								IOleCommandTarget
	{
		private const int S_FALSE = 1;
		private const int E_NOTIMPL = unchecked((int)0x80004001);
		private const int E_UNEXPECTED = unchecked((int)0x8000FFFF);

		protected IServiceProvider serviceProvider = null;
		protected System.IServiceProvider systemServiceProvider = null;

		private Hashtable hierEventSinks = null;
		private uint cookieNumber = 1;

		protected IVsHierarchy parentHierarchy = null;
		protected uint itemIdInParent = (uint)VsConst.VSITEMID_NIL;

		public VsHierarchy2() {
			// The root node always answers to VSITEMID_ROOT. Child items get their own ids
			// elsewhere.
			itemId = (uint)VsConst.VSITEMID_ROOT;
		}

		public object GetService(System.Type serviceType) {
			object service = null;
			// The shell provider is tried first, and the managed provider only when that yields
			// nothing. Either provider may be unset.
			if(serviceProvider != null) service = VsServiceProvider.GetService(serviceProvider,serviceType);
			if(service == null && systemServiceProvider != null) service = systemServiceProvider.GetService(serviceType);
			return service;
		}

		#region Override VsHierarchyNode
		public override bool GetProperty(VsHIProperty propId,out object pvar) {
			pvar = null;
			switch(propId){
				case VsHIProperty.ParentHierarchyItemid:
					if(parentHierarchy == null) return false;
					// The stored uint is passed through int into an IntPtr, matching the reverse
					// cast in SetProperty. For example, ROOT round-trips as -2 and back to
					// 0xFFFFFFFE.
					pvar = new IntPtr((int)itemIdInParent);
					return true;
				case VsHIProperty.ParentHierarchy:
					if(parentHierarchy == null) return false;
					pvar = parentHierarchy;
					return true;
				case VsHIProperty.IconImgList:
					// The icon image list is reported as a native handle value. Reading
					// ImageList.Handle creates the Win32 handle if it does not exist yet, and 0
					// means no image list.
					int iconIndex = ImageList != null ? ImageList.Handle.ToInt32() : 0;
					pvar = iconIndex;
					return true;
				default:
					return base.GetProperty(propId,out pvar);
			}
		}
		public override bool SetProperty(VsHIProperty propId,object var) {
			switch(propId){
				case VsHIProperty.ParentHierarchyItemid:
					// The value arrives boxed as an int, so it is unboxed as int before being
					// reinterpreted as uint. Unboxing directly to uint would throw
					// InvalidCastException.
					itemIdInParent = (uint)(int)var;
					return true;
				case VsHIProperty.ParentHierarchy:
					parentHierarchy = var as IVsHierarchy;
					return true;
				default:
					return base.SetProperty(propId,var);
			}
		}
		#endregion
		public virtual ImageList ImageList {
			get {
				return null;
			}
		}
		/// <summary>
		/// Returns nodes from the current shell selection, trying the multi-select list, then the
		/// selection container, then the single item. The result is empty when no service or
		/// selection is available.
		/// </summary>
		public virtual ArrayList GetSelectedItems() {
			ArrayList array = new ArrayList();
			if(systemServiceProvider == null) return array;

			IVsMonitorSelection monitorSelection = systemServiceProvider.GetService(typeof(SVsShellMonitorSelection)) as IVsMonitorSelection;
			if(monitorSelection == null) return array;

			int hr;
			IntPtr hierPtr = IntPtr.Zero;
			IntPtr container = IntPtr.Zero;
			uint itemId = VsConst.VSITEMID_NIL;
			IVsMultiItemSelect multiItemSelect = null;
			VsHierarchyNode item = null;
			VsHierarchyNode hierItem = null;

			uint i,numberOfItemsSelected = 0;

			hr = monitorSelection.GetCurrentSelection(out hierPtr,out itemId,out multiItemSelect,out container);

			if(hr != VsConst.S_OK) return array;

			if(multiItemSelect != null) {
				int fSingleHier;
				hr = multiItemSelect.GetSelectionInfo(out numberOfItemsSelected,out fSingleHier);
				if(numberOfItemsSelected > 0) {
					VSITEMSELECTION[] vSelection = new VSITEMSELECTION[numberOfItemsSelected];
					hr = multiItemSelect.GetSelectedItems(0,numberOfItemsSelected,vSelection);
					for(i = 0; i < numberOfItemsSelected; i++) {
						hierItem = vSelection[i].pHier as VsHierarchyNode;
						// The item is looked up only when the hierarchy is one of ours, and is
						// cleared otherwise so the previous iteration's item is not added again.
						item = hierItem != null ? hierItem.GetItem(vSelection[i].itemid) : null;
						if(item != null) array.Add(item);
					}
				}
			}
			if(array.Count == 0 && container != IntPtr.Zero) {
				ISelectionContainer selContainer = Marshal.GetObjectForIUnknown(container) as ISelectionContainer;
				if(selContainer != null) {
					hr = selContainer.CountObjects((uint)Vsshellinterops.GETOBJS_SELECTED,out numberOfItemsSelected);
					if(numberOfItemsSelected > 0) {
						object[] selObjects = new object[numberOfItemsSelected];
						hr = selContainer.GetObjects((uint)Vsshellinterops.GETOBJS_SELECTED,numberOfItemsSelected,selObjects);
						for(i = 0; i < numberOfItemsSelected; i++) {
							item = selObjects[i] as VsHierarchyNode;
							if(item != null) array.Add(item);
						}
					}
				}
			}
			// last resort
			if(array.Count == 0 && hierPtr != IntPtr.Zero && itemId != VsConst.VSITEMID_NIL) {
				// Last fallback: used only when neither the multi-select list nor the selection
				// container yielded any item. It resolves the single hierarchy and item id that
				// the selection monitor reported.
				hierItem = Marshal.GetObjectForIUnknown(hierPtr) as VsHierarchyNode;
				if(hierItem != null) {
					item = hierItem.GetItem(itemId);
					if(item != null) array.Add(item);
				}
			}
			// GetCurrentSelection hands back AddRef'd raw pointers for the hierarchy and the
			// container. They are released here on every path that reaches this point, including
			// when they went unused.
			if(hierPtr != IntPtr.Zero) Marshal.Release(hierPtr);
			if(container != IntPtr.Zero) Marshal.Release(container);
			return array;
		}
		public virtual void OnNotify(VsHierNotify notify,VsHierarchyNode item,params object[] args) {
			NotifyNativeSink(notify,item,args);
		}
		protected internal enum DropEffect {
			None	= 0,
			Copy	= 1,
			Move	= 2,
			Link	= 4,
		}
		public void NotifyNativeSink(VsHierNotify notify,VsHierarchyNode item,params object[] args) {
			if(hierEventSinks == null) return;
			if(item == null) return;

			// notify IVSHierarchyEvent sinks
			ArrayList hierEventSinksList = new ArrayList();
			// Sinks are snapshotted before calling out, because a sink may unadvise (or advise)
			// during its callback and so change the Hashtable while it is being enumerated.
			foreach(DictionaryEntry dicEnum in hierEventSinks) hierEventSinksList.Add(dicEnum.Value);

			for(int i = 0; i < hierEventSinksList.Count; i++) {
				// A callback can remove the last sink, and UnadviseHierarchyEvents then sets the
				// table to null. Once that happens, the remaining snapshot entries are stale.
				if(hierEventSinks == null) return;
				// Skips a sink that was unadvised by an earlier callback in this same loop, so it
				// gets no event after its cookie is gone.
				if(hierEventSinks.ContainsValue(hierEventSinksList[i]) == false) continue;
				IVsHierarchyEvents sink = (hierEventSinksList[i] as IVsHierarchyEvents);
				switch(notify){
					case VsHierNotify.ItemAdded:
						// ItemAdded reports the parent and the previous sibling so the listener
						// can place the new item. Both ids come from the same GetItemId mapping as
						// the item itself.
						sink.OnItemAdded(GetItemId(item.Parent),GetItemId(item.PrevSibling),GetItemId(item));
						break;
					case VsHierNotify.ItemRemoved:
						sink.OnItemDeleted(GetItemId(item));
						break;
					case VsHierNotify.ItemsAppended:
						sink.OnItemsAppended(GetItemId(item));
						break;
					case VsHierNotify.InvalidateItems:
						sink.OnInvalidateItems(GetItemId(item));
						break;
					case VsHierNotify.PropertyChanged:
						// item is property of parent
						sink.OnPropertyChanged(GetItemId(item),(int)args[0],0);
						break;
				}
			}
		}
		/// <summary>
		/// Hierarchy nodes should override this property
		/// </summary>
		/// <param name="item">Refering hierarchy node</param>
		/// <param name="propId">Requested property</param>
		/// <param name="pvar">Out result</param>
		/// <returns>Success or not (you know what means COM)</returns>
		public virtual bool GetItemProperty(VsHierarchyNode item,VsHIProperty propId,out object pvar) {
			return item.GetProperty(propId,out pvar);
		}
		/// <summary>
		/// Hierarchy nodes should override this property
		/// </summary>
		/// <param name="item">Refering hierarchy node</param>
		/// <param name="propId">Requested property</param>
		/// <param name="var">Property value (already marshaled)</param>
		/// <returns>Success or not (you know what means COM)</returns>
		public virtual bool SetItemProperty(VsHierarchyNode item,VsHIProperty propId,object var) {
			return item.SetProperty(propId,var);
		}

		public int GetSite(out IServiceProvider ppSP) {
			ppSP = serviceProvider;
			return VsConst.S_OK;
		}
		public int SetSite(IServiceProvider psp) {
			// A null site is refused, so a site that has already been set is kept.
			if(psp == null) return VsConst.E_INVALIDARG;
			serviceProvider = psp;
			return VsConst.S_OK;
		}
		/// <summary>
		/// Closing is always allowed, whatever the item state.
		/// </summary>
		public virtual int QueryClose(out int pfCanClose){ // We are the master! (should ask the peoples in hierarchy if wants to close)
			pfCanClose = 1;
			return VsConst.S_OK;
		}
		public virtual int Close() {
			return VsConst.S_OK;
		}

		public int GetCanonicalName(uint itemid,out string pbstrName) {
			pbstrName = "";
			if(ValidateItem(itemid,null) == false) return VsConst.E_INVALIDARG;
			// The canonical name is simply the decimal item id, and ParseCanonicalName reverses
			// it.
			pbstrName = itemid.ToString();
			return VsConst.S_OK;
		}
		public int ParseCanonicalName(string pszName,out uint pitemid) {
			pitemid = 0;
			try {
				// Parsing as a 64-bit integer and then casting lets negative text such as "-2"
				// and the unsigned decimal text from GetCanonicalName map to the same ids. Text
				// that is not a number, or that overflows, lands in the catch and gives S_FALSE.
				pitemid = unchecked((uint)Convert.ToInt64(pszName));
				if(ValidateItem(pitemid,null) == false) return VsConst.E_INVALIDARG;
			} catch {
				return S_FALSE;
			}
			return VsConst.S_OK;
		}
		public int GetGuidProperty(uint itemid,int propid,out Guid pguid) {
			pguid = Guid.Empty;
			object var;
			int hr = GetProperty(itemid,propid,out var);
			// Assumes a successful lookup returns a boxed Guid. Any other type throws
			// InvalidCastException here.
			if(hr == VsConst.S_OK) pguid = (Guid)var;
			return hr;
		}
		public int SetGuidProperty(uint itemid,int propid,ref Guid rguid) {
			Guid newId = rguid;
			return SetProperty(itemid,propid,newId);
		}
		public int GetProperty(uint itemid,int propid,out object pvar) {
			pvar = null;
			VsHierarchyNode node = GetItem(itemid);
			if(node == null) return VsConst.E_INVALIDARG;
			try {
				if (GetItemProperty(node,(VsHIProperty)propid,out pvar)) return VsConst.S_OK;
			} catch (Exception exc) {
				ServiceManager.TraceException(this,exc);
				ServiceManager.Messages.ShowError(null,exc);
				return VsConst.E_FAIL;
			}
			// The item exists but declined the property.
			return E_UNEXPECTED;
		}
		public int SetProperty(uint itemid,int propid,object var) {
			VsHierarchyNode node = GetItem(itemid);
			if(node == null) return VsConst.E_INVALIDARG;
			try {
				if(SetItemProperty(node,(VsHIProperty)propid,var)) return VsConst.S_OK;
			} catch (Exception exc) {
				ServiceManager.TraceException(this,exc);
				ServiceManager.Messages.ShowError(null,exc);
				return VsConst.E_FAIL;
			}
			// Declining EditLabel returns S_FALSE rather than E_NOTIMPL.
			if(propid == (int)__VSHPROPID.VSHPROPID_EditLabel) return S_FALSE;
			return E_NOTIMPL;
		}
		public int GetNestedHierarchy(uint itemid,ref Guid iidHierarchyNested, out IntPtr ppHierarchyNested, out uint pitemidNested) {
			ppHierarchyNested = IntPtr.Zero;
			pitemidNested = VsConst.VSITEMID_NIL;
			// NIL, ROOT and SELECTION are not real child ids, so they can never name a nested
			// hierarchy.
			if(itemid == (uint)VsConst.VSITEMID_NIL || itemid == (uint)VsConst.VSITEMID_ROOT || itemid == (uint)VsConst.VSITEMID_SELECTION) return VsConst.E_INVALIDARG;
			VsHierarchyNode item = GetItem(itemid);
			if(item is IVsHierarchy == false) return VsConst.E_FAIL;

			// The IUnknown obtained here is only a step toward the requested interface. It is
			// released right after QueryInterface, leaving the caller to own only the returned
			// interface pointer, which may be zero.
			ppHierarchyNested = Marshal.GetIUnknownForObject(item);
			IntPtr nested;
			Marshal.QueryInterface(ppHierarchyNested,ref iidHierarchyNested,out nested);
			Marshal.Release(ppHierarchyNested);
			ppHierarchyNested = nested;
			// Zero here means the item implements IVsHierarchy but not the requested interface.
			if(ppHierarchyNested == IntPtr.Zero) return (int)COM.VsShell.Const.E_NOINTERFACE;
	
			pitemidNested = item.ItemId;
			return VsConst.S_OK;
		}

		public int AdviseHierarchyEvents(IVsHierarchyEvents pEventSink,out uint pdwCookie) {
			pdwCookie = 0;
			if(pEventSink == null) return VsConst.E_INVALIDARG;

			if(hierEventSinks == null) hierEventSinks = new Hashtable();
		
			// save the new item in our sink list
			pdwCookie = cookieNumber;
			try {
				hierEventSinks.Add(pdwCookie,pEventSink);
			} catch (Exception exc) {
				ServiceManager.TraceException(this,exc);
				return VsConst.E_FAIL;
			}
		
			// The counter advances only after the Add succeeds, so a failed advise does not
			// consume a cookie.
			cookieNumber++;
			return VsConst.S_OK;
		}
		public int UnadviseHierarchyEvents(uint dwCookie) {
			if(hierEventSinks == null) return E_UNEXPECTED;
			// remove the item from the event sink list
			try {
				// Hashtable.Remove does nothing for an unknown key, so an unknown cookie still
				// returns S_OK.
				hierEventSinks.Remove(dwCookie);
			} catch (Exception exc) {
				ServiceManager.TraceException(this,exc);
				return VsConst.E_INVALIDARG;
			}

			// The table is dropped when empty, and NotifyNativeSink then returns early. The next
			// advise recreates it.
			if(hierEventSinks.Count == 0) hierEventSinks = null;
			return VsConst.S_OK;
		}
		/// <summary>
		/// Hierarchy nodes should override this property.
		/// </summary>
		/// <param name="itemid">Item that should hadle the command</param>
		/// <param name="pguidCmdGroup">Command group guid</param>
		/// <param name="nCmdID">Command id</param>
		/// <param name="nCmdexecopt">Options specified</param>
		/// <param name="pvaIn">Command input buffer</param>
		/// <param name="pvaOut">Command output buffer</param>
		/// <returns>Success or not (you know what means COM)</returns>
		public virtual int ExecCommand(uint itemid,ref Guid pguidCmdGroup,uint nCmdID,uint nCmdexecopt,IntPtr pvaIn,IntPtr pvaOut) {
			// The default ignores itemid and routes to the hierarchy-wide Exec.
			return Exec(ref pguidCmdGroup,nCmdID,nCmdexecopt,pvaIn,pvaOut);
		}
		/// <summary>
		/// Hierarchy nodes should override this property.
		/// </summary>
		/// <param name="itemid">Item that should hadle the command</param>
		/// <param name="pguidCmdGroup">Command group guid</param>
		/// <param name="cCmds">Count of the commands passed</param>
		/// <param name="prgCmds">Array of command infos with what required to know status</param>
		/// <param name="pCmdText">Command text</param>
		/// <returns>Success or not (you know what means COM)</returns>
		public virtual int QueryStatusCommand(uint itemid,ref Guid pguidCmdGroup,uint cCmds,OLECMD[] prgCmds,IntPtr pCmdText) {
			// The default ignores itemid and routes to the hierarchy-wide QueryStatus.
			return QueryStatus(ref pguidCmdGroup,cCmds,prgCmds,pCmdText);
		}
		// empties
		public int Unused0() {
			return E_NOTIMPL;
		}
		public int Unused1() {
			return E_NOTIMPL;
		}
		public int Unused2() {
			return E_NOTIMPL;
		}
		public int Unused3() {
			return E_NOTIMPL;
		}
		public int Unused4() {
			return E_NOTIMPL;
		}

		public int IsItemDirty(uint itemid,IntPtr punkDocData,out int pfDirty) { // Manages dirtiness of doc data and doc ewindow within item
			// First priority to doc data
			if(punkDocData != IntPtr.Zero) {
				object docData = Marshal.GetObjectForIUnknown(punkDocData);
				// Open document data, when it implements IVsPersistDocData, decides dirtiness over
				// the item's own flag.
				if(docData is IVsPersistDocData) return (docData as IVsPersistDocData).IsDocDataDirty(out pfDirty);
			}

			VsHierarchyNode item = GetItem(itemid);
			if(item != null) {
				pfDirty = item.Dirty ? 1 : 0;
				return VsConst.S_OK;
			}
			pfDirty = 0;
			return VsConst.E_INVALIDARG;
		}
		public int SaveItem(VSSAVEFLAGS dwSave,string pszSilentSaveAsName,uint itemid,IntPtr punkDocData,out int pfCanceled) {
			pfCanceled = 0;
			VsHierarchyNode item = GetItem(itemid);
			if(item == null) return VsConst.E_INVALIDARG;
			// An item that has never been saved cannot be saved in place, so a plain Save becomes
			// SaveAs.
			if(item.NewUnsaved == true && dwSave == VSSAVEFLAGS.VSSAVE_Save) dwSave = VSSAVEFLAGS.VSSAVE_SaveAs;
			// A false result from Save is reported as a cancel, not as an error, so the method
			// still returns S_OK.
			if(item.Save(dwSave) == false) pfCanceled = 1;
			return VsConst.S_OK;
		}
		public int IgnoreItemFileChanges(uint itemid,int fIgnore) {
			return E_NOTIMPL;
		}
		public int IsItemReloadable(uint itemid,out int pfReloadable) {
			VsHierarchyNode item = GetItem(itemid);
			pfReloadable = 0;
			if(item == null) return VsConst.E_INVALIDARG;
			pfReloadable = item.Reloadble ? 1 : 0;
			return VsConst.S_OK;
		}
		public int ReloadItem(uint itemid,uint dwReserved) {
			VsHierarchyNode item = GetItem(itemid);
			if(item == null) return VsConst.E_INVALIDARG;
			if(item.Reloadble == false) return E_NOTIMPL;
			if(item.Reload() == false) return VsConst.E_FAIL;
			return VsConst.S_OK;
		}
		public int DeleteItem(uint dwDelItemOp,uint itemid) {
			int hr = VsConst.E_FAIL;
			try {
				VsHierarchyNode node = GetItem(itemid);
				if(node == null) hr = VsConst.E_FAIL;
				else if(node.Parent == null) hr = (node.RemoveFromParent(dwDelItemOp == (uint)__VSDELETEITEMOPERATION.DELITEMOP_DeleteFromStorage)) ? VsConst.S_OK : VsConst.E_FAIL;
				else hr = node.Parent.RemoveItem(node,dwDelItemOp == (uint)__VSDELETEITEMOPERATION.DELITEMOP_DeleteFromStorage);
			} catch(OperationAbortedException) {
				// An aborted operation is mapped to the shell's save-prompt-cancelled code so that
				// the shell treats it as a user cancel.
				hr = VsConst.OLE_E_PROMPTSAVECANCELLED;
			}
			return hr;
		}
		public int QueryDeleteItem(uint dwDelItemOp,uint itemid,out int pfCanDelete) {
			pfCanDelete = 0;
			VsHierarchyNode node = GetItem(itemid);
			if(node == null) return VsConst.E_INVALIDARG;
			if(dwDelItemOp == (uint)__VSDELETEITEMOPERATION.DELITEMOP_RemoveFromProject) pfCanDelete = node.Removable ? 1 : 0;
			else if(dwDelItemOp == (uint)__VSDELETEITEMOPERATION.DELITEMOP_DeleteFromStorage) pfCanDelete = node.Deletable ? 1 : 0;
			else return VsConst.E_INVALIDARG;
			return VsConst.S_OK;
		}
		// copy file in & out stuff
		public virtual int DragEnter(IDataObject pDataObject, uint grfKeyState, uint itemid, ref uint pdwEffect) {
			pdwEffect = 0;
			return E_NOTIMPL;
		}
		public virtual int DragLeave() {
			return E_NOTIMPL;
		}
		public virtual int DragOver(uint grfKeyState,uint itemid, ref uint pdwEffect) {
			pdwEffect = 0;
			return E_NOTIMPL;
		}
		public virtual int Drop(IDataObject pDataObject,uint grfKeyState,uint itemid,ref uint pdwEffect) {
			pdwEffect = 0;
			return E_NOTIMPL;
		}

		public virtual int GetDropInfo(out uint pdwOKEffects, out IDataObject ppDataObject, out IDropSource ppDropSource) {
			pdwOKEffects = 0;
			ppDataObject = null;
			ppDropSource = null;
			return E_NOTIMPL;
		}
		public virtual int OnBeforeDropNotify(IDataObject pDataObject,uint dwEffect,out int pfCancelDrop) {
			pfCancelDrop = 0;
			return E_NOTIMPL;
		}
		public virtual int OnDropNotify(int fDropped,uint dwEffects) {
			return E_NOTIMPL;
		}
		/// <summary>
		/// Hierarchy nodes should override this method when handlers were not added to the Commands classes.
		/// </summary>
		/// <param name="pguidCmdGroup">Command group guid</param>
		/// <param name="nCmdID">Command id</param>
		/// <param name="nCmdexecopt">Options specified</param>
		/// <param name="pvaIn">Command input buffer</param>
		/// <param name="pvaOut">Command output buffer</param>
		/// <returns>Success or not (you know what means COM)</returns>
		public virtual int Exec(ref Guid pguidCmdGroup,uint nCmdID,uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut) {
			// The default returns not-supported, so the shell goes on looking for another command
			// handler.
			return (int)COM.VsShell.Vs2016.OLEConstants.OLECMDERR_E_NOTSUPPORTED;
		}
		/// <summary>
		/// Hierarchy nodes should override this method when handlers were not added to the Commands classes.
		/// </summary>
		/// <param name="pguidCmdGroup">Command group guid</param>
		/// <param name="cCmds">Count of the commands passed</param>
		/// <param name="prgCmds">Array of command infos with what required to know status</param>
		/// <param name="pCmdText">Command text</param>
		/// <returns>Success or not (you know what means COM)</returns>
		public virtual int QueryStatus(ref Guid pguidCmdGroup,uint cCmds,OLECMD[] prgCmds, IntPtr pCmdText) {
			return (int)COM.VsShell.Vs2016.OLEConstants.OLECMDERR_E_NOTSUPPORTED;
		}
	}
}
