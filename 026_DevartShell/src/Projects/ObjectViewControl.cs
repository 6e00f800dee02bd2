/*
 * Shows the current project's view hierarchy as a tree in a tool window and lets the user search
 * it, swapping the tree between the project hierarchy and a search-results hierarchy. The
 * constructor subscribes to project-service events, and a current-project change attaches the
 * project's hierarchy through AddProject, which also listens for the project's UpdateObjectView
 * event. Those updates are marshaled to the UI thread and end in RefreshView, which refreshes at
 * once or sets a pending flag that OnVisibleChanged or ClearSearch later applies. Search history
 * lives in the combo's items, with index 0 reserved for the clear-search entry, and is persisted
 * to the registry through an MruList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.Win32;
using Crownwood.DotNetMagic.Controls;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Devart.Shell.Utils;
using Devart.Shell.Controls;
using Devart.Shell.Projects;
namespace Devart.Shell.Projects
{
	/// <summary>
	/// Implements the Object View control.
	/// </summary>
	/// <remarks>
	/// This is the user control which implements Object View.
	/// </remarks>
    public class ObjectViewControl : ToolWindowControl
    {
		
        private Container components = null;
		#region Constants
		/// <summary>
		/// When the combo holds exactly this many items, UpdateSearchMru drops the one at index 19
		/// before inserting, so the count stays at 20, one slot being the clear-search entry.
		/// </summary>
		const int MaxMruSearchCount = 20;
		#endregion	
		
		#region Variables
        /// <summary>
        /// Scratch buffer for registry load and save only; it is cleared on each call, and the
        /// combo items are the working history.
        /// </summary>
        private MruList searchList = new MruList();
		#endregion

		#region Designer fields
		private BarManager barManager;
		private BarDockControl barDockControlTop;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		private BarEditItem cbSearch;
		private RepositoryItemComboBox riSearch;
		private BarButtonItem btStartSearch;
		private BarButtonItem btClearSearch;
		private BarButtonItem btNavigateBackward;
		private BarButtonItem btNavigateForward;
		private Bar codeExplorerToolBar;
		private HierarchyControl hierarchyControl;
		private StyledBarAndDockingController barAndDockingController;
		#endregion

		/// <summary>
		/// Creates a new instance of <see cref="ObjectViewControl"/> class.
		/// </summary>
		public static Control ObjectViewControlCreator()
		{
			return new ObjectViewControl();
		}

		#region Constructor
		/// <summary>
		/// Constructs instance of <see cref="ObjectViewControl"/> class.
		/// </summary>
		public  ObjectViewControl()
        {
            // Paired with Tracer.Leave at the end of the constructor.
            int traceIndex = Tracer.Enter("ObjectViewControl");
            InitializeComponent();
            InitializeStrings();
			
			HelpKeyword = CommonHelpKeywords.ObjectView;
			this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
			this.barAndDockingController.PropertiesBar.ScaleIcons = false;
			MiscUtils.SetToolWindowControlLayout(this, this.hierarchyControl);

			barManager.Images = ServiceManager.Images.ImageList;

			btClearSearch.ImageIndex = ServiceManager.Images.GetImageIndex(IdeImage.ClearSearch);
			btStartSearch.ImageIndex = ServiceManager.Images.GetImageIndex(IdeImage.Find);
			btNavigateBackward.ImageIndex = ServiceManager.Images.GetImageIndex(IdeImage.NavigateBackward);
			btNavigateForward.ImageIndex = ServiceManager.Images.GetImageIndex(IdeImage.NavigateForward);

			// Subscribe to events
			ServiceManager.Projects.CurrentProjectChanged += new ProjectEventHandler(this.Projects_CurrentProjectChanged);
			ServiceManager.Projects.ProjectRemoved += new ProjectEventHandler(this.ProjectManager_ProjectRemoved);

			// Initializes Search combo list box
			this.riSearch.Items.Add(this.clearSearchItemText);

			// Loaded entries are appended after the clear-search item, keeping it at index 0,
			// which SaveSearchesToRegistry skips and UpdateSearchMru inserts after.
			LoadSearches();

			// A project already open when the control is created gets attached here, because
			// CurrentProjectChanged only reports later changes.
			if (ServiceManager.Projects.CurrentProject != null)
			{
				RefreshProjectProperties(ServiceManager.Projects.CurrentProject);
				RefreshView();
			}

			this.searchList.ItemName = "Search";
			this.searchList.MaxCount = MaxMruSearchCount;
			if (ServiceManager.Shell.IdeType != IdeType.Visual2019 || !(ServiceManager.Shell.IdeType == IdeType.VisualStudio))
				this.cbSearch.Edit.KeyUp += new KeyEventHandler(cbSearchEdit_KeyUp);
            Tracer.Leave(traceIndex);
        }

        /// <summary>
        /// Detaches from the project service and from the current project's UpdateObjectView event,
        /// so neither keeps calling into a disposed control; when TryGetService finds no project
        /// service, that unsubscription is skipped.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (barManager != null)
                {
                    barManager.Dispose();
                    barManager = null;
                }
                if(components != null)
                    components.Dispose();
                // Unsubscribe from events
                IProjectService projectService = ServiceManager.TryGetService<IProjectService>();
                if (projectService != null)
                {
                    projectService.CurrentProjectChanged -=
                        new ProjectEventHandler(this.Projects_CurrentProjectChanged);
                    projectService.ProjectRemoved -=
                        new ProjectEventHandler(this.ProjectManager_ProjectRemoved);
                }
                if (objectViewHierarchy != null)
                    RemoveProject(objectViewHierarchy.Project);
             }

            base.Dispose(disposing);
        }
		#endregion

		#region Public members
		/// <summary>
		/// Gets the shortcut mappings context.
		/// </summary>
		/// <value>Name of the shortcut context.</value>
		public override string ShortcutContext
		{
			get
			{
				// Shortcut mappings are looked up under the "ProjectManager" context.
				return "ProjectManager";
			}
		}
		#endregion

		#region Protected members
		/// <summary>
		/// First selected node, or null; the tree is in single-select mode.
		/// </summary>
		INode SelectedNode
		{
			get
			{
				INode selNode = null;
				if (hierarchyControl.SelectedNodes.Count > 0)
					selNode = hierarchyControl.SelectedNodes[0];
				return selNode;
			}
		}
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			// Builds the project tree on first display, or applies a refresh that RefreshView
			// deferred while the window was hidden or unfocusable; the pending flag is reset in
			// both cases.
			if (this.Visible && CanFocus && ServiceManager.Projects.CurrentProject != null)
			{
				if (objectViewHierarchy == null) // first time user invoked window
					AddProject(ServiceManager.Projects.CurrentProject);
				else if (objectViewHierarchyRefreshNeeded)
					RefreshHierarchy(objectViewHierarchy);
				objectViewHierarchyRefreshNeeded = false;
			}
		}
		#endregion

		#region Private members
		#region Variables
		/// <summary>
		/// The project's tree; it stays attached while a search is shown but is removed from the
		/// control.
		/// </summary>
		IProjectView objectViewHierarchy;
		bool objectViewHierarchyRefreshNeeded = false;
		/// <summary>
		/// Non-null only while search results replace the project tree in the control.
		/// </summary>
		IHierarchy findResultsHierarchy;
		#endregion
		#region Refresh hierarchy
		/// <summary>
		/// Synchronizes the hierarchy, so that it will contain up-to-date data.
		/// </summary>
		/// <param name="hierarchy">Hierarchy, which should be refreshed.</param>
		private void RefreshHierarchy(IHierarchy hierarchy)
		{
			// Prevent the tree from unnecessery updates
			hierarchyControl.BeginUpdate();

			// Current node to be restored after refresh
			// Collect the expanded node list
			List<string> expandedPaths = new List<string>();
			// Selection and expansion are captured as paths before StartRefresh so they can be
			// restored by path afterwards.
			INode refreshNode = SelectedNode;
			string refreshNodePath = null;
			if (refreshNode != null)
				refreshNodePath = hierarchyControl.GetNodePath(refreshNode);

			IList children = hierarchy.GetChildren(null);
			foreach (INode childNode in children)
				CollectExpandedPaths(childNode, expandedPaths);

			// Refresh
			hierarchy.StartRefresh(null);

			// restore nodes
			foreach (string s in expandedPaths)
				hierarchy.ExpandPath(s, true, false);

			// restore current node
			refreshNode = hierarchy.ExpandPath(refreshNodePath, false, SelectedNode != null);
			// Reselects the node found at the saved path, if it still exists.
			if (refreshNode != null)
				hierarchyControl.SelectNode(refreshNode, true);

			// Allow the tree to be displayed
			hierarchyControl.EndUpdate();
		}

		/// <summary>
		/// Returns true when the node is expanded, and records a node's path only when none of its
		/// children is expanded, so only the deepest expanded paths are kept; e.g. A expanded with
		/// child B expanded and C collapsed records "A/B" only. An expanded node whose children are
		/// null returns true without being recorded.
		/// </summary>
		private bool CollectExpandedPaths(INode node, List<string> expandedPaths)
		{
			if (node.IsExpanded) // if the node is expanded, we should store its path
			{
				IList childNodes = objectViewHierarchy.GetChildren(node);
				if (childNodes != null)
				{
					bool expanded = true;
					foreach (INode childNode in childNodes)
						expanded &= !CollectExpandedPaths(childNode, expandedPaths);
					if (expanded)
						expandedPaths.Add(hierarchyControl.GetNodePath(node));
				}
				return true;
			}
			return false;
		}

		#endregion

		private void LoadSearches()
		{
			// Opened read-only; if the key is missing, the combo keeps only the clear-search
			// entry.
			RegistryKey key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + "MRU Lists\\");
			searchList.ItemList.Clear();
			if (key != null)
			{
				searchList.LoadFromRegistry(key, "Object View Search");
				foreach (string s in searchList.ItemList)
					riSearch.Items.Add(s);
			}
		}

		private void SaveSearchesToRegistry()
		{
			// Opened writable; items are added from the last combo index down to index 1, so the
			// clear-search entry at index 0 is never saved.
			RegistryKey key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + "MRU Lists\\", true);
			searchList.ItemList.Clear();
			if (key != null)
			{
				for (int i = riSearch.Items.Count - 1; i >= 1; i--)
					searchList.AddItem((string)riSearch.Items[i]);
				searchList.SaveToRegistry(key, "Object View Search");
			}
		}
		
		/// <summary>
		/// Moves the current text to the top of the history, e.g. [Clear, "foo", "bar"] with "bar"
		/// becomes [Clear, "bar", "foo"]; a new text is inserted at index 1, below the clear-search
		/// entry.
		/// </summary>
		private void UpdateSearchMru()
		{
			//remove editing text (searchString) from combo list
			for (int i = 0; i < riSearch.Items.Count; ++i)
			{
				if (riSearch.Items[i].Equals(cbSearch.EditValue))
				{
					riSearch.Items.RemoveAt(i);
					break;
				}
			}

			//remove last search string from combo list
			if (riSearch.Items.Count == MaxMruSearchCount)
			{
				riSearch.Items.RemoveAt(MaxMruSearchCount-1);
			}
			
			//save editing text ('searchString') in combo list
			riSearch.Items.Insert(1, cbSearch.EditValue);
		}

		private void btStartSearch_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{	
			StartSearch();
		}

		private void btClearSearch_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{	
			ClearSearch();
		}

		private void StartSearch()
		{
			if (objectViewHierarchy == null)
				return;

			// The trimmed text is used only for the emptiness check; Search receives the untrimmed
			// edit value.
			string searchString = cbSearch.EditValue != null ? cbSearch.EditValue.ToString().Trim() : null;

			if (string.IsNullOrEmpty(searchString))
			{
				ServiceManager.Messages.ShowWarning(ServiceManager.MainWindow, ProjectsSR.EnterSearchString);
				// Returns focus to the search box after the warning.
				cbSearch.Links[0].Focus();
			}
			else
			{
				// Saves search edit value into Mru List
				UpdateSearchMru();
				SaveSearchesToRegistry();

				if (findResultsHierarchy != null)
					hierarchyControl.RemoveHierarchy(findResultsHierarchy);

				if (objectViewHierarchy != null)
				{
					hierarchyControl.RemoveHierarchy(objectViewHierarchy);
					objectViewHierarchy.ClearHierarchy();
				}
				
				// Search is called on the project hierarchy after it has been removed from the
				// control and cleared.
				findResultsHierarchy = objectViewHierarchy.Search(cbSearch.EditValue.ToString());
				hierarchyControl.AddHierarchy(findResultsHierarchy);
				// Results are drawn as a flat list; ClearSearch restores lines, boxes and indents.
				hierarchyControl.LineVisibility = LineBoxVisibility.Nowhere;
				hierarchyControl.BoxVisibility = LineBoxVisibility.Nowhere;
				hierarchyControl.BorderIndent.Left = 5;
				hierarchyControl.BorderIndent.Top = 3;
				btClearSearch.Enabled = true;
			}
		}

		private void ClearSearch()
		{
			// Nulltext to cbSearch (Search string)
			riSearch.NullText = startSearchItemText;
			// Setting null raises EditValueChanged, which ignores null, so this does not re-enter
			// ClearSearch or start a search.
			cbSearch.EditValue = null;

			// With no active search only the edit text is reset; otherwise the project tree is put
			// back and any refresh deferred while results were shown is applied.
			if (findResultsHierarchy != null)
			{
				hierarchyControl.RemoveHierarchy(findResultsHierarchy);
				hierarchyControl.AddHierarchy(objectViewHierarchy);
				hierarchyControl.LineVisibility = LineBoxVisibility.Everywhere;
				hierarchyControl.BoxVisibility = LineBoxVisibility.Everywhere;
				hierarchyControl.BorderIndent.ResetLeft();
				hierarchyControl.BorderIndent.ResetTop();
				findResultsHierarchy = null;
				if (objectViewHierarchyRefreshNeeded)
				{
					RefreshHierarchy(objectViewHierarchy);
					objectViewHierarchyRefreshNeeded = false;
				}
				btClearSearch.Enabled = false;
			}
		}
		
		
		private void Projects_CurrentProjectChanged(IProject project)
		{
			RefreshProjectProperties(project);
		}
		/// <summary>
		/// Closing the editor on Enter commits the typed text, which raises EditValueChanged and
		/// starts the search.
		/// </summary>
		private void cbSearchEdit_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
				barManager.SelectionInfo.CloseEditor();
		}
		private void ProjectManager_ProjectRemoved(IProject project)
		{
			// ClearSearch runs while objectViewHierarchy is still set, because it re-adds that
			// hierarchy; ClearHierarchies then removes everything.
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
			// Only changes to root-level nodes, which have no parent, refresh the view and
			// caption.
			if (e.Node.ParentNode == null)
			{
				RefreshView();
				UpdateWindowFullCaption();
			}
		}

		private void cbSearch_EditValueChanged(object sender, EventArgs e)
		{
			// Null and empty values are ignored; picking the clear-search entry clears, and any
			// other value starts a search.
			if (cbSearch.EditValue != null && !cbSearch.EditValue.Equals(string.Empty))
			{
				if (cbSearch.EditValue.Equals(clearSearchItemText))
					ClearSearch();
				else
					StartSearch();
			}
		}

		/// <summary>
		/// Keeps the Back and Forward buttons in step with the tree's navigation history.
		/// </summary>
		private void hierarchyControl_CanNavigateChanged(object sender, EventArgs e)
		{
			btNavigateBackward.Enabled = hierarchyControl.CanNavigateBack;
			btNavigateForward.Enabled = hierarchyControl.CanNavigateForward;
		}

		private void hierarchyControl_SelectionChanged(object sender, EventArgs e)
		{
			UpdateSelectedObject();
		}
		private void btNavigateBackward_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			hierarchyControl.NavigateBack();
		}

		private void btNavigateForward_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			hierarchyControl.NavigateForward();
		}
		#endregion

		#region IProjectObject Members

		#region Private members
		#region Methods
		/// <summary>
		/// Only projects implementing IObjectViewUpdateCallback get a view, and re-adding the
		/// project already shown does nothing. Switching projects first unsubscribes the old
		/// project and removes its tree and any search results from the control.
		/// </summary>
		private void AddProject(IProject project)
		{
			IObjectViewUpdateCallback updateCallback = project as IObjectViewUpdateCallback;
			if (updateCallback != null && (objectViewHierarchy == null || objectViewHierarchy.Project != project))
			{
				if (objectViewHierarchy != null)
				{
					RemoveProject(objectViewHierarchy.Project);
					hierarchyControl.RemoveHierarchy(objectViewHierarchy);
				}
				if (findResultsHierarchy != null)
					hierarchyControl.RemoveHierarchy(findResultsHierarchy);

				updateCallback.UpdateObjectView += new EventHandler(UpdateObjectView);

				objectViewHierarchy = project.CreateViewHierarchy();
				hierarchyControl.AddHierarchy(objectViewHierarchy);
				objectViewHierarchyRefreshNeeded = false;
			}
		}
		/// <summary>
		/// Detaches the handler AddProject attached; projects without the callback interface are
		/// ignored.
		/// </summary>
		private void RemoveProject(IProject project)
		{
			IObjectViewUpdateCallback updateCallback = project as IObjectViewUpdateCallback;
			if (updateCallback != null)
				updateCallback.UpdateObjectView -= new EventHandler(UpdateObjectView);
		}
		private void RefreshView()
		{
			// Refreshes the project tree at once when no search is shown and the window is visible
			// and focusable, or always under the Visual2019 IDE type; otherwise it refreshes any
			// search results and marks the project tree for a refresh on next display or on
			// ClearSearch. With no project tree and no results while visible, nothing happens.
			if (objectViewHierarchy != null && findResultsHierarchy == null && (Visible && CanFocus || ServiceManager.Shell.IdeType == IdeType.Visual2019))
			{
				if (objectViewHierarchy.AllowRefresh)
					RefreshHierarchy(objectViewHierarchy);
			}
			else if (findResultsHierarchy != null || !Visible || !CanFocus)
			{
				if (findResultsHierarchy != null)
					RefreshHierarchy(findResultsHierarchy);
				objectViewHierarchyRefreshNeeded = true;
			}
		}
		private void UpdateWindowFullCaption()
		{
			IProjectService projects = ServiceManager.Projects;
			IToolWindow projectWindow = ServiceManager.Windows.FindToolWindow(ToolWindows.ObjectView);
			// The caption carries the current project's name, e.g. "<caption> - MyProject", or the
			// bare caption without a project.
			if (projects.CurrentProject != null)
				projectWindow.FullCaption = ProjectsSR.ObjectViewCaption + " - " + projects.CurrentProject.Name;
			else
				projectWindow.FullCaption = ProjectsSR.ObjectViewCaption;
		}
		private void RefreshProjectProperties(IProject project)
		{
			// Search controls start disabled and are enabled once a project is current;
			// ProjectManager_ProjectRemoved disables them again.
			btStartSearch.Enabled = true;
			cbSearch.Enabled = true;
			AddProject(project);
			
			UpdateWindowFullCaption();
		}
		private void UpdateSelectedObject()
		{
			IWindow window = ServiceManager.Windows.FindToolWindow(ToolWindows.ObjectView);
			if (window == null)
				return;
			INode node = SelectedNode;
			// Pushes the selected node's BrowseObject to the tool window, null when nothing is
			// selected.
			window.SelectedObject = (node == null ? null : node.BrowseObject);
		}
		#endregion
		#endregion

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// The hints set here are replaced by the resource strings in InitializeStrings, which the
		/// constructor calls afterwards.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.barManager = new BarManager();
			this.codeExplorerToolBar = new Bar();
			this.btNavigateBackward = new BarButtonItem();
			this.btNavigateForward = new BarButtonItem();
			this.cbSearch = new BarEditItem();
			this.riSearch = new RepositoryItemComboBox();
			this.btStartSearch = new BarButtonItem();
			this.btClearSearch = new BarButtonItem();
			this.barAndDockingController = new StyledBarAndDockingController(this.components);
			this.barDockControlTop = new BarDockControl();
			this.barDockControlBottom = new BarDockControl();
			this.barDockControlLeft = new BarDockControl();
			this.barDockControlRight = new BarDockControl();
			this.hierarchyControl = new HierarchyControl();
			((ISupportInitialize)(this.barManager)).BeginInit();
			((ISupportInitialize)(this.riSearch)).BeginInit();
			((ISupportInitialize)(this.barAndDockingController)).BeginInit();
			this.SuspendLayout();
			// 
			// barManager
			// 
			this.barManager.AllowQuickCustomization = false;
			this.barManager.AllowCustomization = false;
			this.barManager.AllowShowToolbarsPopup = false;
			this.barManager.Bars.AddRange(new Bar[] {
				this.codeExplorerToolBar});
			this.barManager.Controller = this.barAndDockingController;
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.Form = this;
			this.barManager.Items.AddRange(new BarItem[] {
				this.cbSearch,
				this.btStartSearch,
				this.btClearSearch,
				this.btNavigateBackward,
				this.btNavigateForward});
			this.barManager.MaxItemId = 15;
			this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
			this.barManager.RepositoryItems.AddRange(new RepositoryItem[] {
				this.riSearch});
			// 
			// codeExplorerToolBar
			// 
			this.codeExplorerToolBar.BarName = "codeExplorerToolBar";
			this.codeExplorerToolBar.DockCol = 0;
			this.codeExplorerToolBar.DockRow = 0;
			this.codeExplorerToolBar.DockStyle = BarDockStyle.Top;
			this.codeExplorerToolBar.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
				new LinkPersistInfo(this.btNavigateBackward, true),
				new LinkPersistInfo(this.btNavigateForward),
				new LinkPersistInfo(this.cbSearch),
				new LinkPersistInfo(this.btStartSearch),
				new LinkPersistInfo(this.btClearSearch)});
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
			this.btNavigateBackward.Visibility = BarItemVisibility.Always;
			this.btNavigateBackward.ItemClick += new ItemClickEventHandler(this.btNavigateBackward_ItemClick);
			this.btNavigateBackward.Hint = "Back";
			// 
			// btNavigateForward
			// 
			this.btNavigateForward.Enabled = false;
			this.btNavigateForward.Id = 10;
			this.btNavigateForward.Name = "btNavigateForward";
			this.btNavigateForward.Visibility = BarItemVisibility.Always;
			this.btNavigateForward.ItemClick += new ItemClickEventHandler(this.btNavigateForward_ItemClick);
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
			this.riSearch.BorderStyle = BorderStyles.Default;
			this.riSearch.Buttons.AddRange(new EditorButton[] {
				new EditorButton(ButtonPredefines.Combo)});
			this.riSearch.NullText = startSearchItemText;
			this.riSearch.Name = "riSearch";
			this.riSearch.UseCtrlScroll = true;
			// 
			// btStartSearch
			// 
			this.btStartSearch.Enabled = false;
			this.btStartSearch.Id = 7;
			this.btStartSearch.Name = "btStartSearch";
			this.btStartSearch.ItemClick += new ItemClickEventHandler(this.btStartSearch_ItemClick);
			this.btStartSearch.Hint = "Search";
			// 
			// btClearSearch
			// 
			this.btClearSearch.Enabled = false;
			this.btClearSearch.Id = 8;
			this.btClearSearch.Name = "btClearSearch";
			this.btClearSearch.ItemClick += new ItemClickEventHandler(this.btClearSearch_ItemClick);
			this.btClearSearch.Hint = "Clear Search Results";
			// 
			// hierarchyControl
			// 
			this.hierarchyControl.AllowDefaultAction = false;
			this.hierarchyControl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.hierarchyControl.BorderStyle = TreeBorderStyle.None;
			this.hierarchyControl.SelectMode = SelectMode.Single;
			this.hierarchyControl.Name = "tvMainView";
			this.hierarchyControl.ReadOnly = true;
			this.hierarchyControl.TabIndex = 6;
			this.hierarchyControl.CanNavigateChanged += new EventHandler(this.hierarchyControl_CanNavigateChanged);
			this.hierarchyControl.SelectionChanged += new EventHandler(this.hierarchyControl_SelectionChanged);
			// 
			// ObjectViewControl
			// 
			this.BackColor = SystemColors.ControlDark;
			this.Controls.Add(this.hierarchyControl);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.Name = "ObjectViewControl";
			this.Size = new Size(573, 425);
			((ISupportInitialize)(this.barManager)).EndInit();
			((ISupportInitialize)(this.riSearch)).EndInit();
			((ISupportInitialize)(this.barAndDockingController)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Strings
		/// <summary>
		/// Field initializers run before the constructor body, so InitializeComponent can already
		/// use these texts for NullText.
		/// </summary>
		private readonly string startSearchItemText = ProjectsSR.ObjectView_StartSearchItemText;
		private readonly string clearSearchItemText = ProjectsSR.ObjectView_ClearSearchItemText;
		private void InitializeStrings()
		{
			btNavigateBackward.Hint = ProjectsRes.ObjectViewControl_btNavigateBackward_Hint;
			btNavigateForward.Hint = ProjectsRes.ObjectViewControl_btNavigateForward_Hint;
			cbSearch.Hint = ProjectsRes.ObjectViewControl_cbSearch_Hint;
			btStartSearch.Hint = ProjectsRes.ObjectViewControl_btStartSearch_Hint;
			btClearSearch.Hint = ProjectsRes.ObjectViewControl_btClearSearch_Hint;
		}
		#endregion
		private void UpdateObjectView(object sender, EventArgs e)
		{
			// The project may raise the update on another thread; BeginInvoke queues the refresh
			// on the UI thread without making the caller wait.
			if (ServiceManager.SyncInvoke.InvokeRequired)
			{
				ServiceManager.SyncInvoke.BeginInvoke(new RefreshViewDelegate(delegate
				{
					RefreshView();
					UpdateWindowFullCaption();
				}), null);
			}
			else
			{
				RefreshView();
				UpdateWindowFullCaption();
			}
		}

		/// <summary>
		/// Parameterless signature for the anonymous method queued by UpdateObjectView.
		/// </summary>
		private delegate void RefreshViewDelegate();
	}
}
