/*
 * Base for a project hierarchy. The constructor advises shell selection events and lets a derived
 * class initialize. It then creates the configuration provider, loads or saves the project file,
 * and enables hierarchy events. Every hierarchy notification marks the project dirty and keeps a
 * table from item moniker to node up to date, which GetItem(string) and IsDocumentInProject read.
 * Add, open and reopen requests go through virtual hooks such as CreateItem, CanNodePersistItem
 * and OpenItemEditor, the persistence calls map onto the virtual Load and Save, and Dispose clears
 * the table and unadvises the selection events.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell.Interop;
using IVsPersistDocData = Microsoft.VisualStudio.Shell.Interop.IVsPersistDocData;
using IPersistFileFormat = Microsoft.VisualStudio.Shell.Interop.IPersistFileFormat;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;

namespace Devart.Shell.Vs
{
  public abstract class VsProject : VsHierarchy2, IVsProject2, IVsSelectionEvents, IVsGetCfgProvider, IDisposable
  {
    // Data fields.
    protected Guid				projectGuid = Guid.Empty;
    /// <summary>
    /// Moniker-to-node index; keys for file documents are lower-cased so lookups ignore case, while
    /// other monikers are stored as they are.
    /// </summary>
    protected Hashtable			itemsWithMoniker = null;
    protected VsProjectFactory	projectFactory = null;
    /// <summary>
    /// Cookie from AdviseSelectionEvents, needed to unadvise in Dispose; 0 means not advised.
    /// </summary>
    uint						selEventsCookie = 0;
    ArrayList					selectionCache = null;
    /// <summary>
    /// Starts true so that the first GetSelectedItems call fills the cache.
    /// </summary>
    bool						selectionChanged = true;

    // Pojects properties
    VsProjCfgProvider			configProvider = null;

    bool						enableEvents = false;
    /// <summary>
    /// Nesting count behind SilentActions.
    /// </summary>
    int							silentActionsCounter = 0;

    # region Constructors

    public VsProject(System.IServiceProvider sp, VsProjectFactory factory, string fileName, bool fLoad) 
    {
      systemServiceProvider = sp;
      serviceProvider = sp as Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
      projectFactory = factory;
      documentName = fileName;
      itemsWithMoniker = new Hashtable();

      int hr;
      IVsMonitorSelection monitorSelection = systemServiceProvider.GetService(typeof(SVsShellMonitorSelection)) as IVsMonitorSelection;
      hr = monitorSelection.AdviseSelectionEvents(this, out selEventsCookie);
      
      // Hierarchy events stay off while Initialize and Load or Save build the tree. Notifications
      // raised then still update the moniker table but are not forwarded to the base hierarchy.
      EnableHierEvents = false;
      Initialize(fileName, !fLoad);
      // The provider is created after Initialize and before Load or Save, so it exists while the
      // project file is read or written.
      configProvider = CreateCfgProvider();

      if (fLoad)
      {
        if (!Load(fileName, false))
					throw new Exception("Failed to load project!");
      }
      else
        Save(fileName, false);

			// Cleared after loading or saving, because each OnNotify during construction sets
			// Dirty.
			Dirty = false;
      EnableHierEvents = true;
    }

    #endregion

    #region Properties

    // -----------------------------------------------------------------------

    public override bool GetProperty(VsHIProperty propId, out object pvar)
    {
      switch(propId)
      {
        case VsHIProperty.ProjectIDGuid:
          pvar = projectGuid;
          return true;

        case VsHIProperty.ProjectDir:
          // ProjectDir is the folder of the project moniker, or an empty string when there is
          // none.
          if (!string.IsNullOrEmpty(Moniker))
						pvar = Path.GetDirectoryName(Moniker);
					else
						pvar = String.Empty;
          return true;

        case VsHIProperty.ConfigurationProvider:
          pvar = configProvider;
          return true;

        case VsHIProperty.DefaultEnableBuildProjectCfg:
          pvar = true;
          return true;

        case VsHIProperty.DefaultEnableDeployProjectCfg:
          pvar = true;
          return true;
      }
      return base.GetProperty(propId, out pvar);
    }

    // -----------------------------------------------------------------------

    public override bool SetProperty(VsHIProperty propId, object var)
    {
      switch(propId)
      {
        case VsHIProperty.ProjectIDGuid:
          // var must hold a boxed Guid; any other type throws InvalidCastException.
          projectGuid = (Guid)var;
          return true;
      }
      return base.SetProperty(propId, var);
    }

    // -----------------------------------------------------------------------

    public override ArrayList GetSelectedItems()
    {
      // The list is rebuilt from the base hierarchy only after OnSelectionChanged has marked it
      // stale; callers between changes get the same ArrayList instance.
      if (this.selectionChanged)
      {
        selectionCache = base.GetSelectedItems();
        selectionChanged = false;
      }
      return selectionCache;
    }

    // -----------------------------------------------------------------------

    public override void OnNotify(VsHierNotify notify, VsHierarchyNode item, params object[] args)
    {
      // Every notification kind marks the project dirty, not only add, remove and rename.
      Dirty = true;

      switch(notify)
      {
        case VsHierNotify.ItemAdded:
          OnItemAdded(item);
          break;

        case VsHierNotify.ItemRemoved:
          OnItemRemoved(item);
          break;

        case VsHierNotify.ItemRenamed:
          // A rename notification carries the old moniker in args[0] and the new one in args[1].
          OnItemRenamed(item, (string)args[0], (string)args[1]);
          break;
      }

      // The moniker table is updated even when hierarchy events are off; only forwarding to the
      // base is suppressed.
      if (EnableHierEvents)
        base.OnNotify(notify, item, args);
    }

    // -----------------------------------------------------------------------

    protected virtual void OnItemAdded(VsHierarchyNode item)
    {
      string moniker = item.Moniker;

      // The key is lower-cased only when ServiceManager.Documents treats the moniker as a file,
      // matching GetItem.
      if (ServiceManager.Documents.IsFileDocument(moniker))
        moniker = moniker.ToLower();

      // Items with an empty moniker are not indexed, and when a key is already present the earlier
      // node is kept.
      if (moniker != string.Empty)
      {
        object obNode = itemsWithMoniker[moniker];

        if (obNode == null)
          itemsWithMoniker.Add(moniker, item);
      }

      if (item != null)
      {
        // Descendants are added recursively, so adding a folder indexes everything under it.
        item = item.FirstChild;

        while (item != null)
        {
          OnItemAdded(item);
          item = item.NextSibling;
        }
      }
    }

    // -----------------------------------------------------------------------

    protected virtual void OnItemRemoved(VsHierarchyNode item)
    {
      string moniker = item.Moniker;

      if (ServiceManager.Documents.IsFileDocument(moniker))
        moniker = moniker.ToLower();

      // Hashtable.Remove ignores absent keys, so an item that was never indexed leaves the table
      // unchanged; children are then removed recursively.
      itemsWithMoniker.Remove(moniker);

      if (item != null)
      {
        item = item.FirstChild;

        while (item != null)
        {
          OnItemRemoved(item);
          item = item.NextSibling;
        }
      }
    }

    // -----------------------------------------------------------------------

    protected virtual void OnItemRenamed(VsHierarchyNode item, string oldMoniker, string newMoniker)
    {
      // Whether to fold case is decided from the new moniker and applied to both monikers.
      if (ServiceManager.Documents.IsFileDocument(newMoniker))
      {
        oldMoniker = oldMoniker.ToLower();
        newMoniker = newMoniker.ToLower();
      }

      // A rename that only changes the case of a file moniker folds to the same key and leaves the
      // table unchanged.
      if (oldMoniker != newMoniker)
      {
        // If the old key is not indexed, the renamed item itself is registered under the new key;
        // Hashtable.Add throws ArgumentException if the new key is already present.
        VsHierarchyNode node = itemsWithMoniker[oldMoniker] as VsHierarchyNode;
        if (node != null)
          itemsWithMoniker.Remove(oldMoniker);
        else
          node = item;

        itemsWithMoniker.Add(newMoniker, node);
      }
    }

    // -----------------------------------------------------------------------

    public VsHierarchyNode GetItem(string moniker)
    {
      if (ServiceManager.Documents.IsFileDocument(moniker))
        moniker = moniker.ToLower();
      
      return itemsWithMoniker[moniker] as VsHierarchyNode;
    }

    public virtual Guid ProjectType
    {
      get
      {
        return projectFactory.ProjectType;
      }
    }

    public virtual Guid ProjectID
    {
      get
      {
        return projectGuid;
      }
      set
      {
        projectGuid = value;
      }
    }

    public virtual bool EnableHierEvents
    {
      get
      {
        return enableEvents;
      }
      set
      {
        enableEvents = value;
      }
    }

    /// <summary>
    /// Counts nested requests: setting true increments, setting false decrements, and the property
    /// reads true while the count is non-zero. For example, true, true, false leaves it true with a
    /// count of 1.
    /// </summary>
    public virtual bool SilentActions
    {
      get
      {
        return silentActionsCounter != 0;
      }
      set
      {
        if (value)
          silentActionsCounter++;
        else
          silentActionsCounter--;
      }
    }

    /// <summary>
    /// Semicolon-separated pairs of description and filter, read by GetCurFile and GetFormatList;
    /// the base has no formats.
    /// </summary>
    public virtual string FormatList
    {
      get
      {
        return string.Empty;
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// The base creates nothing, so AddItemWithSpecific adds no file unless a derived class
    /// overrides this.
    /// </summary>
    public virtual VsHierarchyNode CreateItem(string fileName, bool fCreateNew)
    {
      return null;
    }

    public virtual VsHierarchyNode GetDefaultNode(VsHierarchyNode item)
    {
      return null;
    }

    public virtual bool CanNodePersistItem(VsHierarchyNode node, VsHierarchyNode item)
    {
      return false;
    }

    public virtual bool CanFileBeAdded(string moniker)
    {
      return true;
    }

    public virtual bool CanFileBeAMember(string moniker)
    {
      return true;
    }


    /// <summary>
    /// Virtual so a derived project can supply its own provider; a null result makes GetCfgProvider
    /// return E_NOTIMPL.
    /// </summary>
    public virtual VsProjCfgProvider CreateCfgProvider()
    {
      return new VsProjCfgProvider(this);
    }

    /// <summary>
    /// The constructor passes fNew as true when the project is not loaded from a file; the base
    /// Initialize, Save and Load do nothing and report success.
    /// </summary>
    public virtual void Initialize(string filename, bool fNew)
    {
    }

    public virtual bool Save(string filename, bool fSaveCopy)
    {
      return true;
    }

    public virtual bool Load(string filename, bool fReadOnly)
    {
      return true;
    }

    /// <summary>
    /// A null item yields false, which ReopenItem and OpenItemWithSpecific report as failure.
    /// </summary>
    public virtual bool OpenItemEditor(VsHierarchyNode item, Guid logicalView)
    {
      if (item == null)
        return false;

      return item.OpenEditor(logicalView);
    }

    #endregion

    #region IVsProject Members

    public int AddItem(uint itemidLoc, VSADDITEMOPERATION dwAddItemOperation, string pszItemName,uint cFilesToOpen, string[] rgpszFilesToOpen,
      System.IntPtr hwndDlgOwner, VSADDRESULT[] pResult)
    {
      Guid guidEditorType = Guid.Empty;
      Guid rGuidLogicalView = VSConstants.LOGVIEWID_Primary; 
      // Opens with an empty editor type, the primary logical view and editor flags of 1.
      return AddItemWithSpecific(itemidLoc, dwAddItemOperation, pszItemName, cFilesToOpen, rgpszFilesToOpen,
        hwndDlgOwner, 1, ref guidEditorType, string.Empty, ref rGuidLogicalView, pResult);
    }

    public virtual int AddItemWithSpecific(uint itemidLoc, VSADDITEMOPERATION dwAddItemOperation, string pszItemName,
      uint cFilesToOpen, string[] rgpszFilesToOpen, System.IntPtr hwndDlgOwner, uint grfEditorFlags,
      ref Guid rguidEditorType, string pszPhysicalView, ref Guid rguidLogicalView, VSADDRESULT[] pResult)
    {
      // We do not support deferred save or cloning or unclonning of files
      bool fCreateNew = false;
      // Only open-file and link-to-file are handled. Open-file sets fCreateNew for CreateItem,
      // link-to-file leaves it false, and any other operation returns E_NOTIMPL.
      if (dwAddItemOperation == VSADDITEMOPERATION.VSADDITEMOP_OPENFILE)
      {
        fCreateNew = true;
      }
      else if (dwAddItemOperation != VSADDITEMOPERATION.VSADDITEMOP_LINKTOFILE)
        return VSConstants.E_NOTIMPL;

      // Validate we only have one item selected an its parent exist
      ArrayList selection = GetSelectedItems();
      // The single selected node is the intended parent; zero or several selected items give
      // E_UNEXPECTED before any file is looked at.
      if (selection.Count != 1)
        return VSConstants.E_UNEXPECTED;

      uint added = 0;

      for(uint i=0; i<cFilesToOpen; i++)
      {
        if (!CanFileBeAdded(rgpszFilesToOpen[i]))
          continue;

        VsHierarchyNode new_item = CreateItem(rgpszFilesToOpen[i], fCreateNew);
        if (new_item == null)
          continue;

        // Add node to parent
        VsHierarchyNode parent_item = selection[0] as VsHierarchyNode;
        // If the selected node cannot hold the new item, GetDefaultNode picks another parent; when
        // it returns none, the file is skipped.
        if (!CanNodePersistItem(parent_item, new_item))
        {
          parent_item = GetDefaultNode(new_item);
          if (parent_item == null)
            continue;
        }

        int hr = parent_item.AddItem(new_item);
        if (hr != VSConstants.S_OK)
          continue;

        added++;
      }

      // Files that cannot be added, created or attached are skipped without error. The call
      // succeeds if at least one file was added, so one of three files gives ADDRESULT_Success,
      // while zero files give ADDRESULT_Failure and E_FAIL.
      if (added == 0)
      {
        pResult[0] = VSADDRESULT.ADDRESULT_Failure;
        return VSConstants.E_FAIL;
      }

      pResult[0] = VSADDRESULT.ADDRESULT_Success;
      return VSConstants.S_OK;
    }

    public virtual int GenerateUniqueItemName(uint itemidLoc, string pszExt, string pszSuggestedRoot, out string
      pbstrItemName)
    {
      pbstrItemName = string.Empty;
      return VSConstants.E_NOTIMPL;
    }

    public int GetItemContext(uint itemid, out Microsoft.VisualStudio.OLE.Interop.IServiceProvider ppSP)
    {
      // No item-specific service provider is offered, yet the call reports success.
      ppSP = null;
      return VSConstants.S_OK;
    }

    public virtual int GetMkDocument(uint itemid, out string pbstrMkDocument)
    {
      pbstrMkDocument = string.Empty;
      VsHierarchyNode item = GetItem(itemid);
      if (item == null)
        return VSConstants.E_INVALIDARG;

      pbstrMkDocument = item.Moniker;
      return VSConstants.S_OK;
    }

    public virtual int IsDocumentInProject(string pszMkDocument, out int pfFound, VSDOCUMENTPRIORITY[] pdwPriority,
      out uint pitemid)
    {
      pfFound = 0;
      // uint.MaxValue stands for no item when the document is not found.
      pitemid = uint.MaxValue;

      VsHierarchyNode item = GetItem(pszMkDocument);
      if (item != null)
      {
        pfFound = 1;
        pitemid = item.ItemId;

        // Found items report DP_Intrinsic when CanFileBeAMember allows membership, and DP_Standard
        // otherwise.
        if (CanFileBeAMember(pszMkDocument))
          pdwPriority[0] = VSDOCUMENTPRIORITY.DP_Intrinsic;
        else
          pdwPriority[0] = VSDOCUMENTPRIORITY.DP_Standard;
      }
      else
      {
        // For unknown documents, a file that is addable and member-capable gives
        // DP_CanAddAsNonMember, addable only gives DP_CanAddAsExternal, and anything else gives
        // DP_Unsupported; pdwPriority[0] is written on every path.
        if (CanFileBeAdded(pszMkDocument))
        {
          if (CanFileBeAMember(pszMkDocument))
            pdwPriority[0] = VSDOCUMENTPRIORITY.DP_CanAddAsNonMember;
          else
            pdwPriority[0] = VSDOCUMENTPRIORITY.DP_CanAddAsExternal;
        }
        else
          pdwPriority[0] = VSDOCUMENTPRIORITY.DP_Unsupported;
      }

      return VSConstants.S_OK;
    }

    public virtual int RemoveItem(uint dwReserved, uint itemid, out int pfResult)
    {
      pfResult = 0;
      return VSConstants.E_NOTIMPL;
    }

    public virtual int ReopenItem(uint itemid, ref Guid rguidEditorType, string pszPhysicalView, ref Guid rguidLogicalView,
      IntPtr punkDocDataExisting, out IVsWindowFrame ppWindowFrame)
    {
      ppWindowFrame = null;

      // The editor type and physical view are not used; the item's own editor is opened for the
      // logical view, and its window frame is returned.
      VsHierarchyNode item = GetItem(itemid);

      if (item != null)
      {
        if (OpenItemEditor(item, rguidLogicalView))
        {
          ppWindowFrame = item.WindowFrame;
          return VSConstants.S_OK;
        }
      }

      return VSConstants.E_FAIL;
    }

    public virtual int OpenItem(uint itemid, ref Guid rguidLogicalView, IntPtr punkDocDataExisting, out IVsWindowFrame ppWindowFrame)
    {
      Guid empty = Guid.Empty;
      return OpenItemWithSpecific(itemid,1, ref empty, String.Empty, ref rguidLogicalView , punkDocDataExisting, out ppWindowFrame);
    }

    public virtual int OpenItemWithSpecific(uint itemid, uint grfEditorFlags, ref Guid rguidEditorType, string pszPhysicalView,
      ref Guid rguidLogicalView, IntPtr punkDocDataExisting, out IVsWindowFrame ppWindowFrame)
    {
      ppWindowFrame = null;

      VsHierarchyNode item = GetItem(itemid);
      if (item == null)
        return VSConstants.E_FAIL;

      // An unknown item gives E_FAIL, while a failure to open the editor is reported as
      // OLE_E_PROMPTSAVECANCELLED.
      if (!OpenItemEditor(item, rguidLogicalView))
        return VSConstants.OLE_E_PROMPTSAVECANCELLED;

      ppWindowFrame = item.WindowFrame;
      return VSConstants.S_OK;
    }

    public virtual int TransferItem(string pszMkDocumentOld, string pszMkDocumentNew, IVsWindowFrame punkWindowFrame)
    {
      return VSConstants.E_NOTIMPL;
    }

    #endregion

    #region IVsSelectionEvents Members

    public virtual int OnCmdUIContextChanged( uint dwCmdUICookie, int fActive)
    {
      return VSConstants.S_OK;
    }

    public virtual int OnElementValueChanged( uint elementid, object varValueOld, object varValueNew)
    {
      return VSConstants.S_OK;
    }

    public virtual int OnSelectionChanged(
      IVsHierarchy pHierOld,
      uint itemidOld,
      IVsMultiItemSelect pMISOld,
      ISelectionContainer pSCOld,
      IVsHierarchy pHierNew,
      uint itemidNew,
      IVsMultiItemSelect pMISNew,
      ISelectionContainer pSCNew)
    {
      // Only invalidates the cache; the new selection is read on the next GetSelectedItems call.
      selectionChanged = true;
      return VSConstants.S_OK;
    }


    #endregion

    #region IVsPersistDocData Members

    public int GetClassID(out Guid pClassID)
    {
      pClassID = ProjectType;
      return VSConstants.S_OK;
    }

    public int GetCurFile( out string ppszFilename, out uint pnFormatIndex)
    {
      ppszFilename = documentName;
      pnFormatIndex = 0;

      string ext = Path.GetExtension(documentName);
      string[] formats = FormatList.Split(';');
      // Filters sit at odd indices. Example: with FormatList A;*.a;B;*.b and extension .b, the
      // match is at i 3, where Substring(1) drops the leading character, giving format index 3 >>
      // 1 = 1. With no match the index stays 0.
      for (int i = 1; i < formats.Length; i += 2) 
      {
        if (string.Compare(ext, formats[i].Substring(1), /*ignoreCase*/ true) == 0) 
        {
          pnFormatIndex = (uint)(i >> 1);
          break;
        }
      }

      return VSConstants.S_OK;
    }

    public virtual int GetFormatList(out string ppszFormatList)
    {
      // Separators become newlines and a trailing newline is added when missing. For an empty
      // FormatList, LastIndexOf gives -1, which equals Length - 1, so the result stays empty.
      ppszFormatList = FormatList.Replace(';', '\n');
      if (!ppszFormatList.LastIndexOf("\n").Equals(ppszFormatList.Length - 1))
        ppszFormatList = ppszFormatList + "\n";

      return VSConstants.S_OK;
    }

    public virtual int InitNew(uint nFormatIndex)
    {
      return VSConstants.S_OK;
    }

    public virtual int IsDirty(out int pfIsDirty)
    {
      pfIsDirty = Dirty ? 1 : 0;
      return VSConstants.S_OK;
    }

    public int Load(string pszFilename, uint grfMode, int fReadOnly)
    {
      // A non-zero fReadOnly flag becomes true for the virtual Load.
      if (!Load(pszFilename, fReadOnly != 0))
        return VSConstants.E_FAIL;
 
     return VSConstants.S_OK;
    }

    public int Save(string pszFilename, int fRemember, uint nFormatIndex)
    {
      // fRemember 0 means save a copy, so Dirty is kept; only a remembered save clears it.
      if (!Save(pszFilename, fRemember == 0))
        return VSConstants.E_FAIL;

      if (fRemember != 0)
        Dirty = false;

      return VSConstants.S_OK;
    }

    public virtual int SaveCompleted(string pszFilename)
    {
      return VSConstants.S_OK;
    }
    #endregion

    #region IVsGetCfgProvider Members

		public int GetCfgProvider(out IVsCfgProvider ppCfgProvider)
		{
			ppCfgProvider = configProvider;
			return configProvider == null ? VSConstants.E_NOTIMPL : VSConstants.S_OK;
		}

#endregion

    #region IDisposable Members

		public virtual void Dispose()
		{
			if (itemsWithMoniker != null)
			{
				// The table is dropped, so GetItem(string) and the item notification handlers have
				// nothing to work on after Dispose.
				itemsWithMoniker.Clear();
				itemsWithMoniker = null;
			}

			// The cookie is zeroed after unadvising so that a second Dispose skips this step.
			if (selEventsCookie != 0)
			{
				IVsMonitorSelection monitorSelection = systemServiceProvider.GetService(typeof(SVsShellMonitorSelection)) as IVsMonitorSelection;
				monitorSelection.UnadviseSelectionEvents(selEventsCookie);
				selEventsCookie = 0;
			}

			// VsProjCfgProvider itself does not implement IDisposable, so only a derived provider
			// that does is disposed here.
			if (configProvider is IDisposable)
				((IDisposable)configProvider).Dispose();
		}
    #endregion
  }
}
