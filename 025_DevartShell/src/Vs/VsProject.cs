/*
 * Serves as the base for a hierarchy-backed project. The constructor subscribes to shell selection
 * events, runs Initialize, and builds the configuration provider. It then either loads the file or
 * saves a new one, with hierarchy events held back, and clears Dirty at the end. Item
 * notifications mark the project dirty and keep itemsWithMoniker, a moniker-to-node index, in step
 * with the tree. IVsProject add and open calls go through overridable hooks such as CreateItem,
 * CanNodePersistItem and OpenItemEditor. Dispose clears the index, unsubscribes from selection
 * events and disposes the config provider.
 */
using System;
using System.Collections;
using Microsoft.VisualStudio.Shell.Interop;
using System.IO;
using Microsoft.VisualStudio;
using VSConstants = Microsoft.VisualStudio.VSConstants;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Devart.Shell.Vs
{

  public abstract class VsProject : VsHierarchy2,
                                    IVsProject,
                                    IVsProject2,
                                    IVsSelectionEvents,
                                    IVsGetCfgProvider,
                                    IDisposable
  {

    /// <summary>
    /// configProvider is already set when Load or Save runs, and EnableHierEvents stays false until
    /// both finish, so notifications raised meanwhile only update the index. A failed Load throws.
    /// </summary>
    public VsProject(System.IServiceProvider sp, VsProjectFactory factory, string fileName, bool fLoad)
    {
      systemServiceProvider = sp;
      // The same provider is also kept as the OLE IServiceProvider; the cast gives null if it does
      // not implement that interface.
      serviceProvider = sp as IServiceProvider;

      projectFactory = factory;
      documentName = fileName;
      itemsWithMoniker = new Hashtable();

      IVsMonitorSelection monitorSelection = systemServiceProvider.GetService(typeof(SVsShellMonitorSelection)) as IVsMonitorSelection;
      // The cookie is released in Dispose.
      monitorSelection.AdviseSelectionEvents(this, out selEventsCookie);

      EnableHierEvents = false;
      Initialize(fileName, !fLoad);
      configProvider = CreateCfgProvider();

      if (fLoad)
      {
        if (Load(fileName, false) == false)
          throw new Exception("Failed to load project!");
      }
      else
        Save(fileName, false);

      Dirty = false;
      EnableHierEvents = true;
    }

    #region Fields
    
    /// <summary>
    /// Maps monikers to nodes. Keys of file documents are lower-cased, so lookups ignore case.
    /// </summary>
    protected Hashtable itemsWithMoniker;
    protected Guid projectGuid = Guid.Empty;
    /// <summary>
    /// Starts true so that the first GetSelectedItems call queries the base.
    /// </summary>
    private bool selectionChanged = true;
    protected VsProjectFactory projectFactory;
    private uint selEventsCookie;
    private ArrayList selectionCache;
    private VsProjCfgProvider configProvider;
    private bool enableEvents = false;
    private int silentActionsCounter = 0;

    #endregion
    
    #region Properties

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
    /// Nesting counter rather than a flag: writing true, true, then false leaves the counter at 1,
    /// so SilentActions still reads true.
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
    /// Separator-delimited list read by GetCurFile and GetFormatList; GetCurFile treats odd-indexed
    /// entries as extension patterns. The base returns empty.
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
    /// Answers project-level properties locally and defers all others to the base hierarchy.
    /// </summary>
    public override bool GetProperty(VsHIProperty propId, out object pvar)
    {
      switch (propId)
      {
        case VsHIProperty.ProjectIDGuid:
          pvar = projectGuid;
          return true;

        case VsHIProperty.ProjectDir:
          // Returns the folder of the project file, or an empty string when there is no moniker.
          if (string.IsNullOrEmpty(Moniker))
            pvar = string.Empty;
          else
            pvar = Path.GetDirectoryName(Moniker);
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

    public override bool SetProperty(VsHIProperty propId, object var)
    {
      if (propId == VsHIProperty.ProjectIDGuid)
      {
        projectGuid = (Guid) var;
        return true;
      }
      return base.SetProperty(propId, var);
    }

    /// <summary>
    /// Keeps the base selection until OnSelectionChanged marks it stale, so repeated calls return
    /// the same ArrayList instance.
    /// </summary>
    public override ArrayList GetSelectedItems()
    {
      if (selectionChanged)
      {
        selectionCache = base.GetSelectedItems();
        selectionChanged = false;
        return selectionCache;
      }
      else
        return selectionCache;
    }

    /// <summary>
    /// Every notification marks the project dirty and updates the index, even while
    /// EnableHierEvents is false; only forwarding to the base depends on it. Renames expect the old
    /// and new monikers in args[0] and args[1].
    /// </summary>
    public override void OnNotify(VsHierNotify notify, VsHierarchyNode item, params object[] args)
    {
      Dirty = true;
      switch (notify)
      {
        case VsHierNotify.ItemAdded:
          OnItemAdded(item);
          break;

        case VsHierNotify.ItemRemoved:
          OnItemRemoved(item);
          break;

        case VsHierNotify.ItemRenamed:
          OnItemRenamed(item, (string)args[0], (string)args[1]);
          break;
      }

      if (EnableHierEvents)
        base.OnNotify(notify, item, args);
    }

    /// <summary>
    /// Indexes the node and then, recursively, its children. An existing key keeps its first node,
    /// and empty monikers are skipped.
    /// </summary>
    protected virtual void OnItemAdded(VsHierarchyNode item)
    {
      string name = item.Moniker;
      if (ServiceManager.Documents.IsFileDocument(name))
        name = name.ToLower();

      if (name != string.Empty && itemsWithMoniker[name] == null)
        itemsWithMoniker.Add(name, item);

      if (item != null)
      {
        item = item.FirstChild;
        for (; item != null; item = item.NextSibling)
          OnItemAdded(item);
      }
    }

    /// <summary>
    /// Drops the node's key and its children's keys; Hashtable.Remove ignores keys that are
    /// missing.
    /// </summary>
    protected virtual void OnItemRemoved(VsHierarchyNode item)
    {
      string name = item.Moniker;
      if (ServiceManager.Documents.IsFileDocument(name))
        name = name.ToLower();

      itemsWithMoniker.Remove(name);

      if (item != null)
      {
        item = item.FirstChild;
        for (; item != null; item = item.NextSibling)
          OnItemRemoved(item);
      }
    }

    /// <summary>
    /// Case folding depends only on whether the new moniker is a file document. The indexed node
    /// moves to the new key, or the renamed item is used when no entry exists; Hashtable.Add throws
    /// if the new key is already present.
    /// </summary>
    protected virtual void OnItemRenamed(VsHierarchyNode item, string oldMoniker, string newMoniker)
    {
      if (ServiceManager.Documents.IsFileDocument(newMoniker))
      {
        oldMoniker = oldMoniker.ToLower();
        newMoniker = newMoniker.ToLower();
      }

      if (oldMoniker != newMoniker)
      {
        VsHierarchyNode node = itemsWithMoniker[oldMoniker] as VsHierarchyNode;
        if (node != null)
          itemsWithMoniker.Remove(oldMoniker);
        else
          node = item;

        itemsWithMoniker.Add(newMoniker, node);
      }
    }

    /// <summary>
    /// Folds case the same way as the index, so "Foo.txt" and "foo.txt" find the same node when the
    /// moniker is a file document.
    /// </summary>
    public VsHierarchyNode GetItem(string moniker)
    {
      if (ServiceManager.Documents.IsFileDocument(moniker))
        moniker = moniker.ToLower();

      return itemsWithMoniker[moniker] as VsHierarchyNode;
    }

    /// <summary>
    /// Base returns null, so AddItemWithSpecific adds nothing until a subclass overrides it.
    /// </summary>
    public virtual VsHierarchyNode CreateItem(string fileName, bool fCreateNew)
    {
      return null;
    }

    public virtual VsHierarchyNode GetDefaultNode(VsHierarchyNode item)
    {
      return null;
    }

    /// <summary>
    /// A false result makes AddItemWithSpecific fall back to GetDefaultNode, which returns null in
    /// the base, so the file is skipped.
    /// </summary>
    public virtual bool CanNodePersistItem(VsHierarchyNode node, VsHierarchyNode item)
    {
      return false;
    }

    /// <summary>
    /// Together with CanFileBeAMember, this decides the priority that IsDocumentInProject reports.
    /// </summary>
    public virtual bool CanFileBeAdded(string moniker)
    {
      return true;
    }

    public virtual bool CanFileBeAMember(string moniker)
    {
      return true;
    }

    #endregion

    #region Virtual methods

    public virtual VsProjCfgProvider CreateCfgProvider()
    {
      return new VsProjCfgProvider(this);
    }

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
    /// Returns false for a null item; otherwise the result is the node's own OpenEditor.
    /// </summary>
    public virtual bool OpenItemEditor(VsHierarchyNode item, Guid logicalView)
    {
      if (item == null)
        return false;
      return item.OpenEditor(logicalView);
    }

    #endregion

    #region IVsProject members

    /// <summary>
    /// Forwards with no specific editor, the primary logical view and CEF_CLONEFILE.
    /// </summary>
    public int AddItem(uint itemidLoc, VSADDITEMOPERATION dwAddItemOperation, string pszItemName, uint cFilesToOpen, string[] rgpszFilesToOpen, IntPtr hwndDlgOwner, VSADDRESULT[] pResult)
    {
      Guid g1 = Guid.Empty;
      Guid g2 = VSConstants.LOGVIEWID_Primary;
      return AddItemWithSpecific(itemidLoc, dwAddItemOperation, pszItemName, cFilesToOpen, rgpszFilesToOpen, hwndDlgOwner, (uint)__VSCREATEEDITORFLAGS.CEF_CLONEFILE, ref g1, string.Empty, ref g2, pResult);
    }

    /// <summary>
    /// Handles only link and open-file operations, and exactly one selected node must be the
    /// target. Each file passes CanFileBeAdded, CreateItem and a parent check, with GetDefaultNode
    /// as the fallback parent. The call succeeds when at least one parent.AddItem returns 0; for
    /// example, three files with one added still report ADDRESULT_Success.
    /// </summary>
    public virtual int AddItemWithSpecific(uint itemidLoc, VSADDITEMOPERATION dwAddItemOperation, string pszItemName, uint cFilesToOpen, string[] rgpszFilesToOpen, IntPtr hwndDlgOwner, uint grfEditorFlags, ref Guid rguidEditorType, string pszPhysicalView, ref Guid rguidLogicalView, VSADDRESULT[] pResult)
    {
      bool isLink = false;
  
      switch (dwAddItemOperation)
      {
        case VSADDITEMOPERATION.VSADDITEMOP_LINKTOFILE:
          isLink = true;
          break;

        case VSADDITEMOPERATION.VSADDITEMOP_OPENFILE:
          break;

        default:
          return VSConstants.E_NOTIMPL;
      }

      ArrayList items = GetSelectedItems();
      if (items.Count != 1)
        return VSConstants.E_UNEXPECTED;

      uint itemsAdded = 0;
      for (uint i = 0; i < cFilesToOpen; i++)
      {
        if (CanFileBeAdded(rgpszFilesToOpen[i]) == false)
          continue;

        VsHierarchyNode node = CreateItem(rgpszFilesToOpen[i], isLink);
        if (node == null)
          continue;

        VsHierarchyNode parent = items[0] as VsHierarchyNode;
        if (CanNodePersistItem(parent, node) == false)
        {
          parent = GetDefaultNode(node);
          if (parent == null)
            continue;
        }

        if (parent.AddItem(node) == 0)
          itemsAdded++;
      }
      
      if (itemsAdded == 0)
      {
        pResult[0] = VSADDRESULT.ADDRESULT_Failure;
        return VSConstants.E_FAIL;
      }

      pResult[0] = VSADDRESULT.ADDRESULT_Success;
      return VSConstants.S_OK;
    }

    public virtual int GenerateUniqueItemName(uint itemidLoc, string pszExt, string pszSuggestedRoot, out string pbstrItemName)
    {
      pbstrItemName = string.Empty;
      return VSConstants.E_NOTIMPL;
    }

    public int GetItemContext(uint itemid, out Microsoft.VisualStudio.OLE.Interop.IServiceProvider ppSP)
    {
      ppSP = null;
      return VSConstants.S_OK;
    }

    /// <summary>
    /// An unknown item id returns E_INVALIDARG with an empty moniker.
    /// </summary>
    public virtual int GetMkDocument(uint itemid, out string pbstrMkDocument)
    {
      pbstrMkDocument = string.Empty;

      VsHierarchyNode node = GetItem(itemid);
      if (node == null)
        return VSConstants.E_INVALIDARG;

      pbstrMkDocument = node.Moniker;
      return VSConstants.S_OK;
    }

    /// <summary>
    /// Found as a member gives Intrinsic, and found as a non-member gives Standard. When not found,
    /// an addable member gives NonMember, an addable non-member gives External, and anything else
    /// gives Unsupported. The call always returns S_OK and writes pdwPriority[0].
    /// </summary>
    public virtual int IsDocumentInProject(string pszMkDocument, out int pfFound, VSDOCUMENTPRIORITY[] pdwPriority, out uint pitemid)
    {
      pfFound = 0;
      pitemid = VSConstants.VSITEMID_NIL;

      VsHierarchyNode node = GetItem(pszMkDocument);
      if (node != null)
      {
        pfFound = 1;
        pitemid = node.ItemId;
        if (CanFileBeAMember(pszMkDocument))
          pdwPriority[0] = VSDOCUMENTPRIORITY.DP_Intrinsic;
        else
          pdwPriority[0] = VSDOCUMENTPRIORITY.DP_Standard;
      }
      else
      {
        if (CanFileBeAdded(pszMkDocument))
        {
          if (CanFileBeAMember(pszMkDocument))
            pdwPriority[0] = VSDOCUMENTPRIORITY.DP_NonMember;
          else
            pdwPriority[0] = VSDOCUMENTPRIORITY.DP_External;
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

    /// <summary>
    /// The editor type and physical view are not used; reopening goes through OpenItemEditor with
    /// the logical view.
    /// </summary>
    public virtual int ReopenItem(uint itemid, ref Guid rguidEditorType, string pszPhysicalView, ref Guid rguidLogicalView, IntPtr punkDocDataExisting, out IVsWindowFrame ppWindowFrame)
    {
      ppWindowFrame = null;
      VsHierarchyNode node = GetItem(itemid);
      if (node != null && OpenItemEditor(node, rguidLogicalView))
      {
        ppWindowFrame = node.WindowFrame;
        return VSConstants.S_OK;
      }
      else 
        return VSConstants.E_FAIL;
    }

    public virtual int OpenItem(uint itemid, ref Guid rguidLogicalView, IntPtr punkDocDataExisting, out IVsWindowFrame ppWindowFrame)
    {
      Guid g = Guid.Empty;
      return OpenItemWithSpecific(itemid, (uint)__VSCREATEEDITORFLAGS.CEF_CLONEFILE, ref g, string.Empty, ref rguidLogicalView, punkDocDataExisting, out ppWindowFrame);
    }

    /// <summary>
    /// An unknown item gives E_FAIL, and a false OpenItemEditor is reported as
    /// OLE_E_PROMPTSAVECANCELLED.
    /// </summary>
    public virtual int OpenItemWithSpecific(uint itemid, uint grfEditorFlags, ref Guid rguidEditorType, string pszPhysicalView, 
                                    ref Guid rguidLogicalView, IntPtr punkDocDataExisting, out IVsWindowFrame ppWindowFrame)
    {
      ppWindowFrame = null;
      VsHierarchyNode node = GetItem(itemid);

      if (node == null)
        return VSConstants.E_FAIL;

      if (OpenItemEditor(node, rguidLogicalView) == false)
        return VSConstants.OLE_E_PROMPTSAVECANCELLED;

      ppWindowFrame = node.WindowFrame;
      return VSConstants.S_OK;
    }

    public virtual int TransferItem(string pszMkDocumentOld, string pszMkDocumentNew, IVsWindowFrame punkWindowFrame)
    {
      return VSConstants.E_NOTIMPL;
    }

    public virtual int OnCmdUIContextChanged(uint dwCmdUICookie, int fActive)
    {
      return VSConstants.S_OK;
    }

    public virtual int OnElementValueChanged(uint elementid, object varValueOld, object varValueNew)
    {
      return VSConstants.S_OK;
    }

    #endregion

    #region IVsSelectionEvents

    /// <summary>
    /// Only marks the selection cache stale; the next GetSelectedItems reloads it.
    /// </summary>
    public virtual int OnSelectionChanged(IVsHierarchy pHierOld, uint itemidOld, IVsMultiItemSelect pMISOld, ISelectionContainer pSCOld, 
                                          IVsHierarchy pHierNew, uint itemidNew, IVsMultiItemSelect pMISNew, ISelectionContainer pSCNew)
    {
      selectionChanged = true;
      return VSConstants.S_OK;
    }

    #endregion

    #region IVsProject2

    public int GetClassID(out Guid pClassID)
    {
      pClassID = ProjectType;
      return VSConstants.S_OK;
    }

    /// <summary>
    /// Matches the file extension against the odd-indexed patterns. For example, with FormatList
    /// "Project (*.prj);*.prj;Backup (*.bak);*.bak" and x.bak, entry 3 "*.bak" becomes ".bak" after
    /// Substring(1) and matches, giving index 3&gt;&gt;1 = 1. No match leaves 0.
    /// </summary>
    public int GetCurFile(out string ppszFilename, out uint pnFormatIndex)
    {
      ppszFilename = documentName;
      pnFormatIndex = 0;

      string extension = Path.GetExtension(documentName);
      string[] splitted = FormatList.Split(new char[] { ';' });

      for (int i = 1; i < splitted.Length; i += 2)
      {
        if (string.Compare(extension, splitted[i].Substring(1), true) == 0)
        {
          pnFormatIndex = (uint)(i >> 1);
          break;
        }
      }

      return VSConstants.S_OK;
    }

    /// <summary>
    /// Turns separators into newlines and appends one when the text does not already end with one:
    /// "A;*.a" becomes "A\n*.a\n". An empty list stays empty, because LastIndexOf gives -1, which
    /// equals Length-1.
    /// </summary>
    public virtual int GetFormatList(out string ppszFormatList)
    {
      ppszFormatList = FormatList.Replace(';', '\n');
      if (ppszFormatList.LastIndexOf('\n') != ppszFormatList.Length - 1)
        ppszFormatList = ppszFormatList + '\n';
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

    /// <summary>
    /// A non-zero fReadOnly maps to the boolean read-only flag, and a false result from the virtual
    /// Load becomes E_FAIL.
    /// </summary>
    public int Load(string pszFilename, uint grfMode, int fReadOnly)
    {
      if (Load(pszFilename, fReadOnly != 0) == false)
        return VSConstants.E_FAIL;
      return VSConstants.S_OK;
    }

    /// <summary>
    /// fRemember == 0 is passed as fSaveCopy, so Dirty stays set; only a remembered save clears it.
    /// </summary>
    public int Save(string pszFilename, int fRemember, uint nFormatIndex)
    {
      if (Save(pszFilename, fRemember == 0) == false)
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

    #region IVsGetCfgProvider members

    /// <summary>
    /// A null provider is still written to the out parameter, and the call returns E_NOTIMPL.
    /// </summary>
    public int GetCfgProvider(out IVsCfgProvider ppCfgProvider)
    {
      ppCfgProvider = configProvider;
      if (configProvider != null)
        return VSConstants.S_OK;

      return VSConstants.E_NOTIMPL; 
    }

    #endregion

    #region IDisposable members

    public virtual void Dispose()
    {
      // Clear hashtable of all its entries
      if (itemsWithMoniker != null)
      {
        itemsWithMoniker.Clear();
        itemsWithMoniker = null;
      }

      // Unadvises only when a cookie was obtained and zeroes it, so a second Dispose skips this
      // step.
      if (selEventsCookie != 0)
      {
        IVsMonitorSelection monitorSelection = systemServiceProvider.GetService(typeof(SVsShellMonitorSelection)) as IVsMonitorSelection;
        monitorSelection.UnadviseSelectionEvents(selEventsCookie);
        selEventsCookie = 0;
      }

      if (configProvider is IDisposable)
        (configProvider as IDisposable).Dispose();
    }

    #endregion

  }

}
