/*
 * Shows the current project's object hierarchy in a read-only tree, with back and forward buttons
 * and a search combo box whose recent searches are kept under the user's registry key.
 * Project-service events drive it: a current-project change goes through RefreshProjectProperties
 * to AddProject, which swaps in the project's view hierarchy and subscribes UpdateObjectView to
 * its update callback, and project removal resets the window. Updates go from UpdateObjectView to
 * RefreshView. RefreshView refreshes at once when the window can show the tree; otherwise it sets
 * objectViewHierarchyRefreshNeeded, which OnVisibleChanged or ClearSearch later consume. A search
 * puts a results hierarchy in the tree in place of the project's hierarchy until ClearSearch puts
 * it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using Crownwood.DotNetMagic.Controls;
using DevExpress.XtraBars;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using Devart.Shell.Projects;
using DevExpress.XtraEditors.Controls;

namespace Devart.Shell.Projects
{
  public class ObjectViewControl: ToolWindowControl
  {
    /// <summary>
    /// Parameterless static factory, usable wherever a creator method is needed instead of a
    /// constructor.
    /// </summary>
    public static Control ObjectViewControlCreator()
		{
		  return new ObjectViewControl();
    }

    /// <summary>
    /// Cap on the combo's items, including the clear-search entry at index 0, so at most 19 real
    /// searches stay listed; also used as searchList.MaxCount.
    /// </summary>
    private const int MaxMruSearchCount = 20;

    /// <summary>
    /// Buffer used only while loading from or saving to the registry; riSearch.Items holds the live
    /// list.
    /// </summary>
    private MruList searchList = new MruList();
    private System.ComponentModel.IContainer components = null;
		private DevExpress.XtraBars.BarManager barManager;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
    private DevExpress.XtraBars.BarEditItem cbSearch;
    private DevExpress.XtraEditors.Repository.RepositoryItemComboBox riSearch;
    private DevExpress.XtraBars.BarButtonItem btStartSearch;
    private DevExpress.XtraBars.BarButtonItem btClearSearch;
    private DevExpress.XtraBars.BarButtonItem btNavigateBackward;
    private DevExpress.XtraBars.BarButtonItem btNavigateForward;
    private DevExpress.XtraBars.Bar codeExplorerToolBar;
    private HierarchyControl hierarchyControl;
    private StyledBarAndDockingController barAndDockingController;

    /// <summary>
    /// The current project's hierarchy, created by AddProject; null when no project is shown.
    /// </summary>
    private IProjectView         objectViewHierarchy;
    /// <summary>
    /// Set when an update arrived while the tree could not take it (window hidden, or search
    /// results shown); cleared once the deferred refresh is applied.
    /// </summary>
    private bool                 objectViewHierarchyRefreshNeeded;
    /// <summary>
    /// Non-null means search mode: these results are in the tree in place of objectViewHierarchy.
    /// </summary>
    private IHierarchy          findResultsHierarchy;
    private readonly string startSearchItemText;
    private readonly string clearSearchItemText;

     public ObjectViewControl()
      {
				// The value returned here is handed back to Tracer.Leave at the end of the
				// constructor.
				int mt = Tracer.Enter("ObjectViewControl");
        //
        // Required for Windows Form Designer support
        //

        startSearchItemText = ProjectsSR.ObjectView_StartSearchItemText;
        clearSearchItemText = ProjectsSR.ObjectView_ClearSearchItemText;
        
        // Must run after the two text fields are set, because it assigns startSearchItemText to
        // riSearch.NullText.
        InitializeComponent();

        // Replaces the fixed hints from InitializeComponent with resource strings.
        InitializeStrings();

        HelpKeyword = CommonHelpKeywords.ObjectView;
        
        barAndDockingController.PropertiesBar.AllowLinkLighting = false;
        barAndDockingController.PropertiesBar.ScaleIcons = false;
        
        MiscUtils.SetToolWindowControlLayout(this, hierarchyControl);

        barManager.Images = ServiceManager.Images.ImageList;
        btClearSearch.ImageIndex = ServiceManager.Images.GetImageIndex((int)ShellImageIndex.ImgClearSearch);
        btStartSearch.ImageIndex = ServiceManager.Images.GetImageIndex((int)ShellImageIndex.ImgStartSearch);
        btNavigateBackward.ImageIndex = ServiceManager.Images.GetImageIndex((int)ShellImageIndex.ImgNavigateBackward);
        btNavigateForward.ImageIndex = ServiceManager.Images.GetImageIndex((int)ShellImageIndex.ImgNavigateForward);

        // Both subscriptions are undone in Dispose.
        ServiceManager.Projects.CurrentProjectChanged += new ProjectEventHandler(Projects_CurrentProjectChanged);
         ServiceManager.Projects.ProjectRemoved += new ProjectEventHandler(ProjectManager_ProjectRemoved);
        // The clear-search text is always item 0 of the combo; choosing it clears the search,
        // saving skips index 0, and new searches are inserted at index 1.
        riSearch.Items.Add(clearSearchItemText);
        
        LoadSearches();
        // If a project is already open when the control is built, it is shown at once; later
        // changes come through CurrentProjectChanged.
        if (ServiceManager.Projects.CurrentProject != null)
        {
          RefreshProjectProperties(ServiceManager.Projects.CurrentProject);
          RefreshView();
        }
        searchList.ItemName = "Search";
        searchList.MaxCount = MaxMruSearchCount;

        if (ServiceManager.Shell.IdeType != IdeType.Vs10Pro ||
            (ServiceManager.Shell.IdeType != IdeType.Vs9Pro))
        {
          cbSearch.Edit.KeyUp += new KeyEventHandler(cbSearchEdit_KeyUp);
        }
        Tracer.Leave(mt);
      }
    
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (barManager != null)
        {
          barManager.Dispose();
          barManager = null;
        }
        if (components != null)
        {
          components.Dispose();
        }

        // TryGetService plus the null check lets disposal finish even when no project service is
        // registered.
        IProjectService projects = ServiceManager.TryGetService<IProjectService>();
        if (projects != null)
        {
           projects.CurrentProjectChanged -= new ProjectEventHandler(Projects_CurrentProjectChanged);
           projects.ProjectRemoved -= new ProjectEventHandler(ProjectManager_ProjectRemoved);
        }
        // Detaches UpdateObjectView from the shown project's callback so its updates no longer
        // reach this control.
        if (objectViewHierarchy != null)
          RemoveProject(objectViewHierarchy.Project);
      }
      
      base.Dispose(disposing);
    }

    public override string ShortcutContext
    {
      get
      {
        return "ProjectManager";
      }
    }
        
    #region Designer generated code

    /// <summary>
    /// This method is required for Windows Form Designer support.
    /// Do not change the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.barManager = new DevExpress.XtraBars.BarManager();
      this.codeExplorerToolBar = new DevExpress.XtraBars.Bar();
      this.btNavigateBackward = new DevExpress.XtraBars.BarButtonItem();
      this.btNavigateForward = new DevExpress.XtraBars.BarButtonItem();
      this.cbSearch = new DevExpress.XtraBars.BarEditItem();
      this.riSearch = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
      this.btStartSearch = new DevExpress.XtraBars.BarButtonItem();
      this.btClearSearch = new DevExpress.XtraBars.BarButtonItem();
      this.barAndDockingController = new Devart.Shell.Controls.StyledBarAndDockingController(this.components);
      this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
      this.hierarchyControl = new Devart.Shell.Controls.HierarchyControl();
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.riSearch)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
      this.SuspendLayout();
      // 
      // barManager
      // 
      this.barManager.AllowQuickCustomization = false;
      this.barManager.AllowCustomization = false;
      this.barManager.AllowShowToolbarsPopup = false;
      this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.codeExplorerToolBar});
      this.barManager.Controller = this.barAndDockingController;
      this.barManager.DockControls.Add(this.barDockControlTop);
      this.barManager.DockControls.Add(this.barDockControlBottom);
      this.barManager.DockControls.Add(this.barDockControlLeft);
      this.barManager.DockControls.Add(this.barDockControlRight);
      this.barManager.Form = this;
      this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.cbSearch,
            this.btStartSearch,
            this.btClearSearch,
            this.btNavigateBackward,
            this.btNavigateForward});
      this.barManager.MaxItemId = 15;
      this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.Fade;
      this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riSearch});
      // 
      // codeExplorerToolBar
      // 
      this.codeExplorerToolBar.BarName = "codeExplorerToolBar";
      this.codeExplorerToolBar.DockCol = 0;
      this.codeExplorerToolBar.DockRow = 0;
      this.codeExplorerToolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      this.codeExplorerToolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btNavigateBackward, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btNavigateForward),
            new DevExpress.XtraBars.LinkPersistInfo(this.cbSearch),
            new DevExpress.XtraBars.LinkPersistInfo(this.btStartSearch),
            new DevExpress.XtraBars.LinkPersistInfo(this.btClearSearch)});
      this.codeExplorerToolBar.OptionsBar.AllowQuickCustomization = false;
      this.codeExplorerToolBar.OptionsBar.DrawDragBorder = false;
      this.codeExplorerToolBar.OptionsBar.DisableClose = true;
      this.codeExplorerToolBar.OptionsBar.DisableCustomization = true;
      this.codeExplorerToolBar.OptionsBar.UseWholeRow = true;
      // 
      // btNavigateBackward
      // 
      this.btNavigateBackward.Enabled = false;
      this.btNavigateBackward.Id = 9;
      this.btNavigateBackward.Name = "btNavigateBackward";
      this.btNavigateBackward.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
      this.btNavigateBackward.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btNavigateBackward_ItemClick);
      this.btNavigateBackward.Hint = "Back";
      // 
      // btNavigateForward
      // 
      this.btNavigateForward.Enabled = false;
      this.btNavigateForward.Id = 10;
      this.btNavigateForward.Name = "btNavigateForward";
      this.btNavigateForward.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
      this.btNavigateForward.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btNavigateForward_ItemClick);
      this.btNavigateForward.Hint = "Forward";
      // 
      // cbSearch
      // 
      this.cbSearch.AutoFillWidth = true;
      this.cbSearch.Edit = this.riSearch;
      this.cbSearch.Enabled = false;
      this.cbSearch.Id = 6;
      this.cbSearch.Name = "cbSearch";
      this.cbSearch.EditValueChanged += new EventHandler(this.cbSearch_EditValueChanged);
      this.cbSearch.Hint = "Object View Search";
      // 
      // riSearch
      // 
      this.riSearch.AutoComplete = false;
      this.riSearch.AutoHeight = false;
      this.riSearch.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
      this.riSearch.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.riSearch.NullText = this.startSearchItemText;
      this.riSearch.Name = "riSearch";
      this.riSearch.UseCtrlScroll = true;
      // 
      // btStartSearch
      // 
      this.btStartSearch.Enabled = false;
      this.btStartSearch.Id = 7;
      this.btStartSearch.Name = "btStartSearch";
      this.btStartSearch.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btStartSearch_ItemClick);
      this.btStartSearch.Hint = "Search";
      // 
      // btClearSearch
      // 
      this.btClearSearch.Enabled = false;
      this.btClearSearch.Id = 8;
      this.btClearSearch.Name = "btClearSearch";
      this.btClearSearch.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btClearSearch_ItemClick);
      this.btClearSearch.Hint = "Clear Search Results";
      // 
      // hierarchyControl
      // 
      this.hierarchyControl.AllowDefaultAction = false;
      this.hierarchyControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.hierarchyControl.BorderStyle = Crownwood.DotNetMagic.Controls.TreeBorderStyle.None;
      this.hierarchyControl.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.CompleteRow;
      this.hierarchyControl.Name = "tvMainView";
      this.hierarchyControl.ReadOnly = true;
      this.hierarchyControl.TabIndex = 6;
      this.hierarchyControl.CanNavigateChanged += new System.EventHandler(this.hierarchyControl_CanNavigateChanged);
      this.hierarchyControl.SelectionChanged += new System.EventHandler(this.hierarchyControl_SelectionChanged);
      // 
      // ObjectViewControl
      // 
      this.BackColor = System.Drawing.SystemColors.ControlDark;
      this.Controls.Add(this.hierarchyControl);
      this.Controls.Add(this.barDockControlLeft);
      this.Controls.Add(this.barDockControlRight);
      this.Controls.Add(this.barDockControlBottom);
      this.Controls.Add(this.barDockControlTop);
      this.Name = "ObjectViewControl";
      this.Size = new System.Drawing.Size(573, 425);
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.riSearch)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion

    private void InitializeStrings()
    {
      btNavigateBackward.Hint = ProjectsRes.ObjectViewControl_btNavigateBackward_Hint;
      btNavigateForward.Hint = ProjectsRes.ObjectViewControl_btNavigateForward_Hint;
      cbSearch.Hint = ProjectsRes.ObjectViewControl_cbSearch_Hint;
      btStartSearch.Hint = ProjectsRes.ObjectViewControl_btStartSearch_Hint;
      btClearSearch.Hint = ProjectsRes.ObjectViewControl_btClearSearch_Hint;
    }
    
    /// <summary>
    /// First selected node, or null when nothing is selected; with several selected, only the first
    /// is used.
    /// </summary>
    private INode SelectedNode
    {
      get
      {
        INode node = null;
        if(hierarchyControl.SelectedNodes.Count > 0)
          node = (INode)hierarchyControl.SelectedNodes[0];
        return node;
      }  
    }

    #region Events

    /// <summary>
    /// Lets UpdateObjectView queue a refresh through BeginInvoke.
    /// </summary>
    private delegate void RefreshViewDelegate();

    #endregion
    
    #region Private Methods

    /// <summary>
    /// A first showing with a current project creates the hierarchy; if it already exists, an
    /// update deferred while hidden is applied now.
    /// </summary>
    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
      if (Visible && CanFocus && ServiceManager.Projects.CurrentProject != null) 
      {
        if (objectViewHierarchy == null)
          this.AddProject(ServiceManager.Projects.CurrentProject);
        else if (objectViewHierarchyRefreshNeeded)
          RefreshHierarchy(objectViewHierarchy);
        // Cleared in both branches; AddProject has already reset it.
        objectViewHierarchyRefreshNeeded = false;
      }
    }

    /// <summary>
    /// Rebuilds a hierarchy while keeping the user's view: the expanded paths and the selected path
    /// are recorded, StartRefresh recreates the nodes, then the paths are expanded again and the
    /// selection restored. BeginUpdate and EndUpdate bracket the work so the tree repaints once.
    /// </summary>
    private void RefreshHierarchy(IHierarchy hierarchy) 
    {
      hierarchyControl.BeginUpdate();

      // collect existing expanded nodes to expand them after the hierarchy has been recreated
      List<string> expandedPaths = new List<string>();
      INode selectedNode = this.SelectedNode;
      string  selectedPath = null;
      if (selectedNode != null)
        selectedPath = hierarchyControl.GetNodePath(selectedNode);
      foreach (INode node in hierarchy.GetChildren(null))
        CollectExpandedPaths(node, expandedPaths);

      hierarchy.StartRefresh(null);

      foreach (string path in expandedPaths)
        hierarchy.ExpandPath(path, true, false);

      // The third argument is true only when some node is still selected after StartRefresh.
      selectedNode = hierarchy.ExpandPath(selectedPath, false, (SelectedNode != null));
      if (selectedNode != null)
        hierarchyControl.SelectNode(selectedNode, true);

      hierarchyControl.EndUpdate();
    }

    /// <summary>
    /// Returns true when the node is expanded. A path is recorded only for expanded nodes with no
    /// expanded child, e.g. root A expanded with child B expanded and B's children collapsed
    /// records only B's path. An expanded node whose GetChildren returns null records nothing.
    /// </summary>
    private bool CollectExpandedPaths(INode node, List<string> expandedPaths)
    {
      if (node.IsExpanded)
      {
        IList childNodes = objectViewHierarchy.GetChildren(node);
        if (childNodes != null)
        {
          bool noExpandedChildren = true;
          foreach (INode childNode in childNodes)
            noExpandedChildren &= !CollectExpandedPaths(childNode, expandedPaths);
          if (noExpandedChildren)
            expandedPaths.Add(hierarchyControl.GetNodePath(node));
        }
        return true;
      }
      else
        return false;
    }
    
    /// <summary>
    /// With no key under the shell registry root plus "MRU Lists\", the combo keeps only its clear
    /// item; otherwise saved searches are appended after it in searchList order.
    /// </summary>
    private void LoadSearches()
		{
		  RegistryKey IdeKey = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + "MRU Lists\\");
			searchList.ItemList.Clear();
			if (IdeKey != null)
			{
			  searchList.LoadFromRegistry(IdeKey, "Object View Search");
				foreach(string str in searchList.ItemList)
				  riSearch.Items.Add(str);
			}
		}

    private void SaveSearchesToRegistry()
    {
      // Opened writable; a missing key skips the save without error.
      RegistryKey SaveKey = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + "MRU Lists\\", true);
      // Emptied first so the saved list holds only the combo's current items.
      searchList.ItemList.Clear();
      if (SaveKey != null)
      {
        // Walks from the last item down to index 1, so the clear entry is never saved; for items
        // [clear, "b", "a"], AddItem gets "a" and then "b".
        for(int i = riSearch.Items.Count - 1; i >= 1; i--)
					searchList.AddItem((string)riSearch.Items[i]);
        searchList.SaveToRegistry(SaveKey, "Object View Search");
      }
    }

    /// <summary>
    /// Moves the edit value to index 1, removing an equal entry first so it is not listed twice; a
    /// full list drops its last entry. Example: [clear, "x", "y"] and search "y" gives [clear, "y",
    /// "x"].
    /// </summary>
    private void UpdateSearchMru()
    {
      for(int i = 0; i < riSearch.Items.Count; i++)
      {
        if (riSearch.Items[i].Equals(cbSearch.EditValue))
        {
          riSearch.Items.RemoveAt(i);
          break;
        }
      }
      if (riSearch.Items.Count == MaxMruSearchCount)
        riSearch.Items.RemoveAt(19);
      riSearch.Items.Insert(1, cbSearch.EditValue);
    }

    private void StartSearch()
    {
      if (objectViewHierarchy == null)
        return;

      // Trimmed, so text that is only whitespace counts as empty.
      string searchString = (cbSearch.EditValue != null ? cbSearch.EditValue.ToString().Trim() : null);
      if (string.IsNullOrEmpty(searchString))
      {
        ServiceManager.Messages.ShowWarning(ServiceManager.MainWindow, ProjectsSR.EnterSearchString);
        // Puts focus back into the search box so the user can type a term.
        cbSearch.Links[0].Focus();
        return;
      }

      UpdateSearchMru();
      SaveSearchesToRegistry();
      if (findResultsHierarchy != null)
        hierarchyControl.RemoveHierarchy(findResultsHierarchy);
      if (objectViewHierarchy != null)
      {
        hierarchyControl.RemoveHierarchy(objectViewHierarchy);
        objectViewHierarchy.ClearHierarchy();
      }
      findResultsHierarchy = objectViewHierarchy.Search(cbSearch.EditValue.ToString());
      hierarchyControl.AddHierarchy(findResultsHierarchy);
      // Results are drawn with lines, boxes and extra indent; ClearSearch and AddProject reset
      // these.
      hierarchyControl.LineVisibility = Crownwood.DotNetMagic.Controls.LineBoxVisibility.Everywhere;
      hierarchyControl.BoxVisibility = Crownwood.DotNetMagic.Controls.LineBoxVisibility.Everywhere;
      hierarchyControl.BorderIndent.Left = 5;
      hierarchyControl.BorderIndent.Top = 3;
      btClearSearch.Enabled = true;
    }

    private void ClearSearch()
    {
      // Setting EditValue to null raises EditValueChanged, but that handler ignores null, so this
      // does not re-enter.
      riSearch.NullText = startSearchItemText;
      cbSearch.EditValue = null;
      if (findResultsHierarchy != null)
      {
        hierarchyControl.RemoveHierarchy(findResultsHierarchy);
        hierarchyControl.AddHierarchy(objectViewHierarchy);
        hierarchyControl.LineVisibility = Crownwood.DotNetMagic.Controls.LineBoxVisibility.Nowhere;
        hierarchyControl.BoxVisibility = Crownwood.DotNetMagic.Controls.LineBoxVisibility.Nowhere;
        hierarchyControl.BorderIndent.ResetLeft();
        hierarchyControl.BorderIndent.ResetTop();
        findResultsHierarchy = null;
        // Applies updates that arrived while results were shown.
        if (objectViewHierarchyRefreshNeeded)
        {
          RefreshHierarchy(objectViewHierarchy);
          objectViewHierarchyRefreshNeeded = false;
        }
        btClearSearch.Enabled = false;
      }
    }

    /// <summary>
    /// Only projects implementing IObjectViewUpdateCallback are shown; for others the tree stays as
    /// it is. Adding the project already shown does nothing.
    /// </summary>
    private void AddProject(IProject project)
    {
      IObjectViewUpdateCallback callback = project as IObjectViewUpdateCallback;
      if (callback != null) 
      {
         if ((objectViewHierarchy == null) || (objectViewHierarchy.Project != project))
         {
          if (objectViewHierarchy != null) 
          {
            // Unsubscribes from the old project before the new one is subscribed.
            RemoveProject(objectViewHierarchy.Project);
            hierarchyControl.RemoveHierarchy(objectViewHierarchy);
          }
          if (findResultsHierarchy != null)
          {
             hierarchyControl.RemoveHierarchy(findResultsHierarchy);
             hierarchyControl.LineVisibility = Crownwood.DotNetMagic.Controls.LineBoxVisibility.Nowhere;
             hierarchyControl.BoxVisibility = Crownwood.DotNetMagic.Controls.LineBoxVisibility.Nowhere;
             hierarchyControl.BorderIndent.ResetLeft();
             hierarchyControl.BorderIndent.ResetTop();
             findResultsHierarchy = null;
             btClearSearch.Enabled = false;
          }
           callback.UpdateObjectView += new EventHandler(UpdateObjectView);
           objectViewHierarchy = project.CreateViewHierarchy();
           hierarchyControl.AddHierarchy(objectViewHierarchy);
           // A new hierarchy is current, so nothing is pending.
           objectViewHierarchyRefreshNeeded = false;
         }
       }
    }

     private void RemoveProject(IProject project)
     {
      IObjectViewUpdateCallback callback = project as IObjectViewUpdateCallback;
      if (callback != null) 
        callback.UpdateObjectView -= new EventHandler(UpdateObjectView);
     }

     /// <summary>
     /// Example: window hidden with no search, so the first block is skipped and the flag is set.
     /// With results shown, the results are refreshed and the flag is set, so the object view
     /// catches up when ClearSearch runs.
     /// </summary>
     private void RefreshView()
     {
       if ((objectViewHierarchy != null) && (findResultsHierarchy == null))
       {
         if ((Visible && CanFocus) || (ServiceManager.Shell.IdeType == IdeType.Vs10Pro))
         {
           // do not refresh hierarchy while editing
           if (!objectViewHierarchy.AllowRefresh)
             return;
           RefreshHierarchy(objectViewHierarchy);
           return;
         }
       }
       if ((findResultsHierarchy != null) || (!Visible || !CanFocus))
       {
         if (findResultsHierarchy != null)
           RefreshHierarchy(findResultsHierarchy);
         objectViewHierarchyRefreshNeeded = true;
       }
     }

     private void UpdateWindowFullCaption()
     {
       IProjectService projects = ServiceManager.Projects;
       IToolWindow window = ServiceManager.Windows.FindToolWindow(ToolWindows.ObjectView);
       // Caption is the base title, " - " and the project name when a project is current, else the
       // base title alone.
       if (projects.CurrentProject != null)
         window.FullCaption = ProjectsSR.ObjectViewCaption + " - " + projects.CurrentProject.Name;
       else
         window.FullCaption = ProjectsSR.ObjectViewCaption;
     }
     
     private void RefreshProjectProperties(IProject project)
     {
      // Search is possible only once a project is current; ProjectManager_ProjectRemoved turns it
      // off again.
      btStartSearch.Enabled = true;
      cbSearch.Enabled = true;

      AddProject(project);
      UpdateWindowFullCaption();
     }
     /// <summary>
     /// Pushes the selected node's BrowseObject to the window's SelectedObject, or null when
     /// nothing is selected.
     /// </summary>
     private void UpdateSelectedObject()
     {
        IWindow browseWindow = ServiceManager.Windows.FindToolWindow(ToolWindows.ObjectView);
        if (browseWindow == null)
          return;
        INode currentNode = SelectedNode;
        browseWindow.SelectedObject = (currentNode == null) ? null : currentNode.BrowseObject;
     }

      #endregion
    #region Event Handlers
    
		private void btStartSearch_ItemClick(object sender, ItemClickEventArgs e)
		{
			StartSearch();
		}

		private void btClearSearch_ItemClick(object sender, ItemClickEventArgs e)
		{
			ClearSearch();
		}

    private void Projects_CurrentProjectChanged(IProject project)
    {
      RefreshProjectProperties(project);
    }

    private void cbSearchEdit_KeyUp(object sender, KeyEventArgs e)
    {
      // Closing the in-place editor commits the typed text to EditValue, which starts the search
      // through cbSearch_EditValueChanged.
      if (e.KeyCode == Keys.Enter)
        barManager.SelectionInfo.CloseEditor();
    }
    private void ProjectManager_ProjectRemoved(IProject project)
    {
      // ClearSearch runs first so the search controls and tree styling are reset before all
      // hierarchies are dropped.
      ClearSearch();
      objectViewHierarchy = null;
      hierarchyControl.ClearHierarchies();
      btStartSearch.Enabled = false;
      cbSearch.Enabled = false;
      btClearSearch.Enabled = false;
      RemoveProject(project);
      UpdateWindowFullCaption();
    }
    private void ObjectViewControl_NodeDeleted(object sender, NodeEventArgs e)
    {
      RefreshView();
    }
    private void ObjectViewControl_NodeChanged(object sender, NodeEventArgs e)
    {
      // Only changes to a root node (no parent) refresh the view and caption.
      if (e.Node.ParentNode == null)
      {
        RefreshView();
        UpdateWindowFullCaption();
      }
    }
    private void cbSearch_EditValueChanged(object sender, EventArgs e)
    {
			// Choosing item 0 clears the search; any other non-empty value starts one.
			if ((cbSearch.EditValue != null) && (!cbSearch.EditValue.Equals(string.Empty)))
			{
				if (cbSearch.EditValue.Equals(clearSearchItemText))
					this.ClearSearch();
				else
					this.StartSearch();
			}
    }

    private void hierarchyControl_CanNavigateChanged(object sender, EventArgs e)
    {
      // Button state follows the tree's navigation history.
      btNavigateBackward.Enabled = hierarchyControl.CanNavigateBack;
      btNavigateForward.Enabled = hierarchyControl.CanNavigateForward;
    }

    private void hierarchyControl_SelectionChanged(object sender, EventArgs e)
    {
      UpdateSelectedObject();
    }

    private void btNavigateBackward_ItemClick(object sender, ItemClickEventArgs e)
    {
      hierarchyControl.NavigateBack();
    }

    private void btNavigateForward_ItemClick(object sender, ItemClickEventArgs e)
    {
      hierarchyControl.NavigateForward();
    }

    private void UpdateObjectView(object sender, EventArgs e)
    {
      // The callback may be raised off the UI thread; the refresh is then queued to run later on
      // the SyncInvoke target, otherwise it runs directly.
      if (ServiceManager.SyncInvoke.InvokeRequired)
        ServiceManager.SyncInvoke.BeginInvoke(new RefreshViewDelegate(delegate
        {
          RefreshView();
          UpdateWindowFullCaption();
        }), null);
      else
      {
        RefreshView();
        UpdateWindowFullCaption();
      }
    }

    #endregion    
  } 
}
