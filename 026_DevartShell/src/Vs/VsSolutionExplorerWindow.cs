/*
 * Exposes the Visual Studio Solution Explorer through the library's IHierarchyWindow interface.
 * VsSolutionExplorerWindow is a tool window whose hosted control is a VsHierarchyWindow. That
 * control looks up the shell's hierarchy window on demand and, before each shell call, maps a
 * library node to a hierarchy and item id through VsProjUtil. Selecting, deselecting, expanding,
 * collapsing, label editing and deleting all go through ExpandItem with different EXPANDFLAGS, and
 * ExpandItem raises SelectionChanged or NodeStateChanged after a successful call. Selected and
 * expanded queries test bits from GetItemState, while checking and adding or removing hierarchies
 * throw InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Devart.Shell;

namespace Devart.Shell.Vs
{
  /// <summary>
  /// The hosted VsHierarchyWindow is built in the constructor, so IsControlCreated can report true
  /// from the start.
  /// </summary>
  class VsSolutionExplorerWindow : VsToolWindow {
    VsHierarchyWindow hierWindow;

    public VsSolutionExplorerWindow(IVsServiceProvider serviceProvider, Guid id, string caption, Image icon)
      : base(serviceProvider, Guid.Empty, id, caption, icon) {
      this.hierWindow = new VsHierarchyWindow(serviceProvider);
    }
    public override Control HostedControl {
      get { return hierWindow; }
    }
    public override bool IsControlCreated {
      get { return true; }
    }
  }

  class VsHierarchyWindow : Control, IHierarchyWindow {
    IVsUIHierarchyWindow explorer;
    IVsServiceProvider serviceProvider= null;

    public VsHierarchyWindow(IVsServiceProvider serviceProvider)
      : base() {
      this.serviceProvider = serviceProvider;
    }

    /// <summary>
    /// The lookup result is cached in the explorer field. A null result is not cached, so the
    /// lookup runs again on the next access. Other members test this property and then use the
    /// field, which the getter has just filled.
    /// </summary>
    public IVsUIHierarchyWindow SolutionExplorer {
      get {
        if (explorer == null)
          explorer = VsHelper.GetSolutionExplorer((System.IServiceProvider)ServiceManager.Globals[Constants.ServiceProvider]);
        return explorer;
      }
    }

    /// <summary>
    /// Returns false when there is no explorer or the node cannot be mapped, and otherwise returns
    /// whether the HRESULT signals success (hr &gt;= 0). Any of the three selection flags raises
    /// SelectionChanged with null arguments. EXPF_ExpandParentsToShowItem or EXPF_CollapseFolder
    /// raises NodeStateChanged with CheckState.Unchecked. EXPF_ExpandFolder is in neither mask, so
    /// ExpandNode raises no event.
    /// </summary>
    private bool ExpandItem(INode node, EXPANDFLAGS flags) {
      if (SolutionExplorer == null)
        return false;

      uint itemId;
      IVsUIHierarchy pHierarchy;
      if(!VsProjUtil.Node2HierItemId(node, out pHierarchy, out itemId, serviceProvider))
        return false;
      int hr = explorer.ExpandItem(pHierarchy, itemId, flags);
      if(hr >= 0 && ((int)flags & (int)(EXPANDFLAGS.EXPF_SelectItem | EXPANDFLAGS.EXPF_AddSelectItem | EXPANDFLAGS.EXPF_UnSelectItem))!= 0) {
        if(SelectionChanged != null)
          SelectionChanged(this, null);
      }
      if(hr >= 0 && ((int)flags & (int)(EXPANDFLAGS.EXPF_ExpandParentsToShowItem | EXPANDFLAGS.EXPF_CollapseFolder)) != 0) {
        if(NodeStateChanged != null)
          NodeStateChanged(this, new NodeStateChangeEventArgs(node, CheckState.Unchecked, null));
      }
      return (hr >= 0);
    }
    /// <summary>
    /// Returns 0, meaning no state bits are set, when the explorer or the node mapping is
    /// unavailable. A mask of uint.MaxValue asks for every state bit, and the HRESULT is not
    /// checked.
    /// </summary>
    private __VSHIERARCHYITEMSTATE GetItemState(INode node) {
      if (SolutionExplorer == null)
        return 0;

      uint itemId;
      IVsUIHierarchy pHierarchy;
      if(!VsProjUtil.Node2HierItemId(node, out pHierarchy, out itemId, serviceProvider))
        return 0;
      uint state;
      int hr = explorer.GetItemState(pHierarchy, itemId, uint.MaxValue, out state);
      return (__VSHIERARCHYITEMSTATE)state;
    }

    #region IHierarchyWindow members
    public NodeCheckMode NodeCheckMode {
      get {
        return NodeCheckMode.None;
      }
      set {
        // The IHierWindow does not support checking.
      }
    }
    public bool AllowDefaultAction {
      get {
        return true;
      }
      set {
        // The IHierWindow is always raising the GetDataObject event.
      }
    }
    public bool MultipleSelect {
      get {
        return true;
      }
      set {
        // The IHierWindow is always supporting the multiple selection.
      }
    }
    /// <summary>
    /// When the shell reports a multi-item selection, each selected item is mapped, and nodes that
    /// are unmapped or already listed are skipped. For example, three selected items where two map
    /// to the same node yield two entries. Otherwise, the single hierarchy pointer, if any, is
    /// mapped. The result is a new array sized to the collected list.
    /// </summary>
    public IList<INode> SelectedNodes {
      get {
        List<INode> list = new List<INode>();
        INode[] result;
        if (SolutionExplorer != null) {
          uint itemId;
          IntPtr pHier;
          IVsHierarchy hierarchy;
          IVsMultiItemSelect selection;
          int hr = explorer.GetCurrentSelection(out pHier, out itemId, out selection);
          if (selection != null) {
            int pfSingleHierarchy;
            uint numberOfItemsSelected;
            hr = selection.GetSelectionInfo(out numberOfItemsSelected, out pfSingleHierarchy);
            VSITEMSELECTION[] vsItemSelections = new VSITEMSELECTION[numberOfItemsSelected];
            hr = selection.GetSelectedItems(0, numberOfItemsSelected, vsItemSelections);
            for (uint i = 0; i < numberOfItemsSelected; i++) {
              INode node = VsProjUtil.HierItemId2Node(vsItemSelections[i].pHier, vsItemSelections[i].itemid);
              if (node != null && !list.Contains(node))
                list.Add(node); 
            }
            vsItemSelections = null;
            selection = null;
          } else if(pHier != IntPtr.Zero){
            // The interface pointer from GetCurrentSelection is wrapped as a managed object, and
            // then its reference is released.
            hierarchy = (IVsHierarchy)Marshal.GetObjectForIUnknown(pHier);
            Marshal.Release(pHier);
            if (hierarchy != null) {
              INode node = VsProjUtil.HierItemId2Node(hierarchy, itemId);
              if(node != null)
                list.Add(node);
              hierarchy = null; 
            }
          }
        }
        result = new INode[list.Count];
        for(int i = 0; i < list.Count; i++)
          result[i] = list[i];
        list.Clear(); 
        list = null;
        return result;
      }
    }
    public INode GetTopLevelNode(INode node) {
      return null;
    }
    public void AddHierarchy(IHierarchy hierarchy) {
      throw new InvalidOperationException("Method 'AddHierarchy' is not supported!");
    }
    public void RemoveHierarchy(IHierarchy hierarchy) {
      throw new InvalidOperationException("Method 'RemoveHierarchy' is not supported!");
    }
    public void SetNodeChecked(INode node, CheckState checkState) {
      throw new InvalidOperationException("Method 'SetNodeChecked' is not supported!");
    }
    public bool IsNodeChecked(INode node) {
      throw new InvalidOperationException("Method 'IsNodeChecked' is not supported!");
    }
    /// <summary>
    /// With clearCurrent, EXPF_SelectItem makes the node the only selection. Without it,
    /// EXPF_AddSelectItem extends the current selection.
    /// </summary>
    public void SelectNode(INode node, bool clearCurrent) {
      if(clearCurrent)
        ExpandItem(node, EXPANDFLAGS.EXPF_SelectItem);
      else
        ExpandItem(node, EXPANDFLAGS.EXPF_AddSelectItem);
    }
    public void DeselectNode(INode node) {
      ExpandItem(node, EXPANDFLAGS.EXPF_UnSelectItem);
    }
    public bool IsNodeSelected(INode node) {
      return(GetItemState(node) & __VSHIERARCHYITEMSTATE.HIS_Selected) != 0;
    }
    public void ExpandNode(INode node) {
      ExpandItem(node, EXPANDFLAGS.EXPF_ExpandFolder);
    }
    public void CollapseNode(INode node) {
      ExpandItem(node, EXPANDFLAGS.EXPF_CollapseFolder);
    }
    public bool IsNodeExpanded(INode node) {
      return(GetItemState(node) & __VSHIERARCHYITEMSTATE.HIS_Expanded) != 0;
    }
    public void EditNodeText(INode node) {
      ExpandItem(node, EXPANDFLAGS.EXPF_EditItemLabel);
    }
    public void DeleteNode(INode node) {
      if(SolutionExplorer == null)
        return;
      // Deletion selects the node alone and then sends the standard Delete command to the
      // explorer's command target. If selection fails, nothing is sent, and the Exec result is
      // ignored.
      if(ExpandItem(node, EXPANDFLAGS.EXPF_SelectItem)) {
        Microsoft.VisualStudio.OLE.Interop.IOleCommandTarget pCmdTarget = explorer as Microsoft.VisualStudio.OLE.Interop.IOleCommandTarget;
        if(pCmdTarget != null) {
          Guid cmdGroup = Microsoft.VisualStudio.Shell.VsMenus.guidStandardCommandSet97;
          int hr = pCmdTarget.Exec(ref cmdGroup, (uint)VSConstants.VSStd97CmdID.Delete, 0, IntPtr.Zero, IntPtr.Zero);
        }
      }
    }
    public string GetNodePath(INode node) {
      string res = string.Empty;
      while(node != null) {
        // We use invisible symbol \001 to split node's associated texts.
        if(res != string.Empty)
          res = res.Insert(0, "\u0001");
        res = res.Insert(0, node.EditText);
        node = node.ParentNode;
      }
      return res;
    }
    #endregion

    #region IToolWindowBase event
    public event EventHandler<NodeStateChangeEventArgs> NodeStateChanged;

    #endregion
    #region IToolWindowBase event
    public event EventHandler SelectionChanged;

    #endregion
    #region IToolWindowBase event
    public event DataObjectCreatedEventHandler DataObjectCreated;

    /// <summary>
    /// Raises DataObjectCreated with a null sender when any handlers are attached.
    /// </summary>
    void OnDataObjectCreated(DataObjectCreatedArgs args) {
      if(DataObjectCreated != null)
        DataObjectCreated(null, args);
    }
    #endregion
  }
}
