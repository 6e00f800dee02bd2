/*
 * Hosts the views of one document as tab pages in a TabbedGroups control, plus a bottom toolbar
 * and a context menu for switching views, which exist only when the document has more than one
 * view. When the document also implements ISupportSplittedLayout, the host can split into a main
 * leaf for the main view and a sub leaf for the other views. It keeps that object's layout flag,
 * main view, visible view list, main view space and prominence in step with the UI. openViews
 * caches one page per opened view so a closed page can be put back, and the viewOpening counter
 * makes focus events ignored while pages are being rearranged. Activation goes through the
 * ActiveView setter, which lets the document cancel the change and restores the previous tab if it
 * does.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using Crownwood.DotNetMagic.Controls;
using Devart.Shell.Utils;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace Devart.Shell
{
  /// <summary>
  /// Hidden from the designer toolbox; it is built in code for a given document and fills its
  /// parent.
  /// </summary>
  [ToolboxItem(false)]
  internal class DocumentHostControl : UserControl
  {
    private System.ComponentModel.IContainer components;
    private TabbedGroups viewsManager;
    private DevExpress.XtraBars.BarManager barManager;
    private DevExpress.XtraBars.PopupMenu popupMenu;
    private DevExpress.XtraBars.BarItem btnShowAdditionalViews;
    private DevExpress.XtraBars.BarCheckItem btnChangeLayout;
    private DevExpress.XtraBars.BarItem btnChangeMainView;
    private DevExpress.XtraBars.Bar toolBar;
    /// <summary>
    /// The hosted document; set to null on Dispose, so members that read it are not meant to run
    /// after disposal.
    /// </summary>
    protected IDocument document;
    /// <summary>
    /// The view last accepted by the document as active; changed only in the ActiveView setter.
    /// </summary>
    private IDocumentView activeView;
    private bool isLoading;
    /// <summary>
    /// Leaf holding the main view. It starts as the single leaf of viewsManager and is reassigned
    /// to the first leaf when the layout is split.
    /// </summary>
    private TabGroupLeaf mainLeaf;
    /// <summary>
    /// Second leaf, used only in split layout; null while not split and cleared again when its tab
    /// control is removed with at most one page left.
    /// </summary>
    private TabGroupLeaf subLeaf;
    /// <summary>
    /// Non-null only when the document has more than one view and implements
    /// ISupportSplittedLayout; every split-layout path checks it first.
    /// </summary>
    private ISupportSplittedLayout supportSplittedLayout;
    /// <summary>
    /// Nesting depth of Begin/EndViewOpening pairs; while it is above zero, PageGotFocus does not
    /// switch the active view.
    /// </summary>
    private int viewOpening;
    /// <summary>
    /// Guards PageGotFocus against re-entry, because setting the window's active view can move
    /// focus and raise the event again.
    /// </summary>
    private bool inPageGotFocus;
    /// <summary>
    /// A page created ahead of time for a view whose control did not exist yet; OpenView takes it
    /// over instead of creating a second page for that view.
    /// </summary>
    private TabPage tabPageStub;
    /// <summary>
    /// One slot per document view, filled front to back in opening order; a closed view's page
    /// stays here with no parent so OpenView can reinsert it.
    /// </summary>
    private TabPage[] openViews;
    /// <summary>
    /// Percent of the split given to the main leaf after the resize bar is double-clicked; the sub
    /// leaf gets the rest, so 50 gives an even split.
    /// </summary>
    private const int DefaultMainSpace = 50;
    private const string MainTabControlName = "tabControl1";
    private const string SubTabControlName = "tabControl2";
    /// <summary>
    /// The splitter between the two leaves, found after a split so its double-click can be hooked
    /// and unhooked.
    /// </summary>
    private ResizeBar resizeBar;
    /// <summary>
    /// Set by a double-click on the splitter and consumed by the next ResizeFinish.
    /// </summary>
    private bool isDoubleClickPerformed;
    private bool drawBorders;
    /// <summary>
    /// Every tab control created by viewsManager and not yet removed, so that style changes reach
    /// all of them.
    /// </summary>
    private List<TabControl> tabControls = new List<TabControl>();

    public DocumentHostControl(IDocument document)
    {
      drawBorders = true;
      InitializeComponent();
      Dock = DockStyle.Fill;
      resizeBar = null;
      viewsManager.Font = WinUtils.FontTahoma;

      // AtLeastOneLeaf is set in InitializeComponent, so a leaf exists here to serve as the main
      // leaf.
      mainLeaf = viewsManager.ActiveLeaf;

      this.document = document;
      // Sized to the view count once, so each view can take at most one slot.
      openViews = new TabPage[document.Views.Count];
      // With a single view there is nothing to switch, so toolBar, popupMenu and
      // supportSplittedLayout stay null and the toolbar helpers return early.
      if (document.Views.Count > 1)
      {
        supportSplittedLayout = document as ISupportSplittedLayout;

        barManager = new DevExpress.XtraBars.BarManager();
        barManager.Form = this;
        barManager.AllowCustomization = false;
        barManager.AllowShowToolbarsPopup = false;
        barManager.AllowQuickCustomization = false;
        barManager.Images = ServiceManager.Images.ImageList;
        barManager.Controller = new Devart.Shell.Controls.StyledBarAndDockingController();
        barManager.Controller.AppearancesBar.Bar.BackColor = System.Drawing.Color.White;
        barManager.Controller.PropertiesBar.ScaleIcons = false;
        barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.Fade;
        // Registered in components so Dispose releases the bar manager and its controller with the
        // rest.
        components.Add(barManager);
        components.Add(barManager.Controller);
        InitializeToolBar();
        InitializePopupMenu();
      }
      // Unsubscribed in Dispose; without that, the style service would keep this control
      // reachable.
      ServiceManager.VisualStyle.StyleChanged += VisualStyleChanged;
      SetupVisualStyles();
    }



    #region Dispose
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // TryGetService is used so that a missing service only skips the unsubscribe.
        IVisualStyleService visualStyleService = ServiceManager.TryGetService<IVisualStyleService>();
        if (visualStyleService != null)
          visualStyleService.StyleChanged -= VisualStyleChanged;

        if (components != null)
        {
          components.Dispose();
          components = null;
        }
        activeView = null;
        openViews = null;
        document = null;
        viewsManager = null;
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Properties
    /// <summary>
    /// Activating a view takes effect only if the leaf chosen by GetNeededLeaf holds a page tagged
    /// with that view; otherwise the setter does nothing.
    /// </summary>
    public virtual IDocumentView ActiveView
    {
      get { return activeView; }
      set
      {
        if (activeView != value)
        {
          IDocumentView oldView = activeView;
          // In split layout, non-main views live in the sub leaf and the main view lives in the
          // main leaf, so the search starts in the right leaf.
          TabGroupLeaf tabGroup = GetNeededLeaf(value);
          TabControl tabControl = tabGroup.TabControl;
          foreach (TabPage tabPage in tabControl.TabPages)
          {
            if (tabPage.Tag == value)
            {
              bool cancel = false;
              // The document may veto the change through cancel. In that case the tab of the
              // previously active view is reselected so that selection and activeView agree.
              document.OnActiveViewChanging(value, ref cancel);
              if (!cancel)
              {
                activeView = value;
                if (activeView.Control != null)
                  tabPage.StartFocus = activeView.Control as Control;

                tabControl.SelectedTab = tabPage;
                if (supportSplittedLayout != null)
                {
                  // The visible views are rebuilt as the main view plus whatever page is selected
                  // in the sub leaf, if there is one.
                  supportSplittedLayout.VisibleViews.Clear();
                  supportSplittedLayout.VisibleViews.Add(MainView);
                  if(subLeaf != null)
                    supportSplittedLayout.VisibleViews.Add(subLeaf.TabControl.SelectedTab.Tag as IDocumentView);
                }
                document.OnActiveViewChanged(value);
                // Activating a view in the sub leaf brings the sub leaf back if it was collapsed
                // behind the main leaf.
                if (tabGroup == subLeaf)
                  ShowAdditionalViews(true);

                if (!tabPage.ContainsFocus)
                  tabPage.Focus();

                OnActiveViewChanged(oldView, activeView);
              }
              else
              {
                // Cancelled case: the page of the still-active view is found in openViews and
                // selected again in its own leaf.
                int length = openViews.Length;
                for (int i = 0; i < length; i++)
                {
                  TabPage currentPage = openViews[i];
                  if (currentPage.Tag == activeView)
                  {
                    tabGroup = GetNeededLeaf(activeView);
                    tabGroup.TabControl.SelectedTab = currentPage;
                    break;
                  }
                }
              }
              UpdateViewButtons();
              return;
            }
          }
        }
      }
    }
    public IDocument Document { get { return document; } }

    internal bool IsLoading
    {
      get { return isLoading; }
      set { isLoading = value; }
    }
    /// <summary>
    /// Applies the pixel border setting to both leaves now; tab controls created later read it in
    /// viewsManager_TabControlCreated.
    /// </summary>
    internal bool DrawBorders
    {
			get { return drawBorders; }
			set 
      { 
        drawBorders = value;
        if (mainLeaf != null && mainLeaf.TabControl != null)
				{
          mainLeaf.TabControl.IDEPixelBorder = drawBorders;
          mainLeaf.TabControl.IDE2005PixelBorder = drawBorders;
				}
        if (subLeaf != null && subLeaf.TabControl != null)
        {
          subLeaf.TabControl.IDEPixelBorder = drawBorders;
          subLeaf.TabControl.IDE2005PixelBorder = drawBorders;
        }
			}
		}

    /// <summary>
    /// Null when split layout is not supported, so comparisons with MainView then always take the
    /// non-main branch.
    /// </summary>
    private IDocumentView MainView
    {
      get { return supportSplittedLayout == null ? null : supportSplittedLayout.MainView; }
      // The first toolbar button always stands for the main view. The setter swaps caption, tag
      // and image between that button and the new view's button. For example, buttons [A main, B,
      // C] with MainView = C become [C, B, A]. It throws if no toolbar button is tagged with the
      // new view.
      set
      {
        if (supportSplittedLayout != null)
        {
          DevExpress.XtraBars.BarItem currItem = toolBar.ItemLinks[0].Item;
          DevExpress.XtraBars.BarItem itemToChange = null;
          foreach (DevExpress.XtraBars.BarItemLink item in toolBar.ItemLinks)
            if (item.Item.Tag == value)
            {
              itemToChange = item.Item;
              break;
            }
          if (itemToChange == null)
            throw new InvalidOperationException();

          currItem.Caption = value.Caption;
          currItem.Tag = value;
          currItem.ImageIndex = ServiceManager.Images.GetImageIndex(value.ImageId);

          itemToChange.Caption = supportSplittedLayout.MainView.Caption;
          itemToChange.Tag = supportSplittedLayout.MainView;
          itemToChange.ImageIndex = ServiceManager.Images.GetImageIndex(supportSplittedLayout.MainView.ImageId);

          // Written last because the lines above still read the old main view from
          // supportSplittedLayout.
          supportSplittedLayout.MainView = value;
        }
      }
    }

    private ViewLayout ViewLayout
    {
      get
      {
        // Split layout is reported only while the layout object says it is active; a document
        // without split support is always Normal.
        if (supportSplittedLayout != null && (supportSplittedLayout.IsLayoutActive))
          return ViewLayout.Splitted;
        else
          return ViewLayout.Normal;
      }
      set
      {
        if (supportSplittedLayout != null)
        {
          // The flag is stored first, because GetNeededLeaf, OpenView and EnsureSubLeafCreated
          // below read ViewLayout.
          supportSplittedLayout.IsLayoutActive = value == ViewLayout.Splitted;
          if (value == ViewLayout.Normal)
          {
            btnChangeLayout.ImageIndex = ServiceManager.Images.GetImageIndex(ImageConsts.NormalLayout);
            ShowAdditionalViews(false);
            btnShowAdditionalViews.Enabled = false;
            if (subLeaf != null)
            {
              try
              {
                BeginViewOpening();
                // Always moves page 0 and steps i back, so the loop runs until the sub leaf is
                // empty. It also rechecks subLeaf, which the TabControlRemoved handler can clear
                // while pages move.
                for (int i = 0; subLeaf != null && i < subLeaf.TabPages.Count; i++)
                {
                  TabPage tabPage = subLeaf.TabPages[0];
                  subLeaf.TabPages.RemoveAt(0);
                  mainLeaf.TabPages.Add(tabPage);
                  i--;
                }

              }
              finally
              {
                EndViewOpening();
              }
            }
          }
          else
          {
            btnChangeLayout.ImageIndex = ServiceManager.Images.GetImageIndex(ImageConsts.SplittedLayout);
            // The main view must be open in the main leaf before the sub leaf can be split off it.
            OpenView(MainView);
            EnsureSubLeafCreated(null);
          }
        // The visible views are refreshed for both layouts from the current main view and sub leaf
        // selection.
        supportSplittedLayout.VisibleViews.Clear();
        supportSplittedLayout.VisibleViews.Add(MainView);
        if (subLeaf != null)          
          supportSplittedLayout.VisibleViews.Add(subLeaf.TabControl.SelectedTab.Tag as IDocumentView);
        }
      }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Views without a control are ignored. The loop looks in openViews for an existing page and
    /// counts attached pages to find where to insert or store a new one. For example, in Normal
    /// layout with openViews [A attached, B detached, empty], OpenView(B) counts index 1 and
    /// reinserts B at position 1, keeping the original order.
    /// </summary>
    public void OpenView(IDocumentView view)
    {
      if (view.Control != null)
      {
        try
        {
          BeginViewOpening();
          // New and reinserted pages go to the sub leaf when split with a sub leaf, and to the
          // main leaf otherwise.
          TabGroupLeaf viewsLeaf = GetNeededLeaf(null);
          int index = 0;
          int openViewIndex = 0;
          for (int i = 0; i < openViews.Length; i++)
          {
            // The first empty slot marks the end of opened views and is where a newly created page
            // is recorded.
            if (openViews[i] == null)
            {
              openViewIndex = i;
              break;
            }
            if (openViews[i].Tag == view)
            {
              // A page with no parent was closed earlier. It is reinserted instead of being
              // rebuilt, and its control is kept.
              if (openViews[i].Parent == null)
              {
                if(index < viewsLeaf.TabControl.TabPages.Count)
                  viewsLeaf.TabControl.TabPages.Insert(index, openViews[i]);
                else
                  viewsLeaf.TabControl.TabPages.Add(openViews[i]);
              }
              OnViewOpen(view);
              return;
            }
            else if (openViews[i].Parent != null)
            {
              openViewIndex++;
              if (ViewLayout == ViewLayout.Normal || openViews[i].Tag == MainView)
                index++;
            }
          }

          TabPage tabPage;
          // Takes the stub page prepared by EnsureSubLeafCreated for this view, if there is one,
          // so the view does not get a second page.
          if (tabPageStub != null && tabPageStub.Tag == view)
          {
            tabPage = tabPageStub;
            tabPageStub = null;
          }
          else
            tabPage = CreateTabPage(viewsLeaf, view);

          Control control = view.Control as Control;
          control.Dock = DockStyle.Fill;
          // Forces creation of the control's handle before it is placed on the page.
          control.CreateControl();
          tabPage.Controls.Add(control);
          openViews[openViewIndex] = tabPage;
          OnViewOpen(view);
        }
        finally
        {
          EndViewOpening();
        }
      }
    }

    /// <summary>
    /// The page is removed from its leaf but left in openViews, so OpenView can restore it later.
    /// </summary>
    public void CloseView(IDocumentView view)
    {
      TabGroupLeaf tabGroup = GetNeededLeaf(view);
      foreach (TabPage tabPage in tabGroup.TabControl.TabPages)
      {
        if (tabPage.Tag == view)
        {
          if (view == ActiveView)
            ActiveView = mainLeaf.TabControl.SelectedTab.Tag as IDocumentView;
          // The close goes on only if the active view is now the main leaf's selection; if the
          // document vetoed the switch, OperationAbortedException stops the close.
          if (ActiveView != mainLeaf.TabControl.SelectedTab.Tag)
            throw new OperationAbortedException();
          view.Visible = false;
          tabGroup.TabControl.TabPages.Remove(tabPage);
          ShowViewButton(view, false);
          UpdateViewButtons();

          // Removing the page may have dropped the sub leaf, so the main leaf is made prominent
          // again.
          if (ViewLayout == ViewLayout.Splitted && subLeaf == null)
            ShowAdditionalViews(false);
          break;
        }
      }
    }

		/// <summary>
		/// Only acts in split layout when the two views are in different leaves and both pages are
		/// found. The page in the main leaf is always passed first to SwapMainAndSubViews.
		/// </summary>
		public void SwapViews(IDocumentView view1, IDocumentView view2)
		{
			if(ViewLayout == ViewLayout.Splitted)
			{
        TabGroupLeaf leaf1 = GetNeededLeaf(view1);
        TabGroupLeaf leaf2 = GetNeededLeaf(view2);
         
				if(leaf1 != leaf2)
				{
					TabPage tabPage1 = null;
					TabPage tabPage2 = null;
          foreach (TabPage tabPage in leaf1.TabControl.TabPages)
          {
            if (tabPage.Tag == view1)
            {
              tabPage1 = tabPage;
              break;
            }
          }
          foreach (TabPage tabPage in leaf2.TabControl.TabPages)
          {
            if (tabPage.Tag == view2)
            {
              tabPage2 = tabPage;
              break;
            }
          }

					if (tabPage1 != null && tabPage2 != null)
					{
						if (leaf1 == mainLeaf)
							SwapMainAndSubViews(tabPage1, tabPage2);
						else
							SwapMainAndSubViews(tabPage2, tabPage1);
					}
				}
			}
		}

    protected override bool ProcessMnemonic(char charCode)
    {
      // Mnemonics are processed only while this document's window is the active window, so a
      // hidden document does not react to mnemonic keys.
      if (Document.Window != null && ServiceManager.Windows.ActiveWindow == Document.Window)
			 return base.ProcessMnemonic(charCode);
      return false;
    }

    protected override bool ProcessTabKey(bool forward)
    {
      // Tab moves focus through nested child controls and wraps around at the end.
      return SelectNextControl(this, forward, true, true, true);
    }

    protected override void WndProc(ref Message m)
    {
      // On 64-bit, three message codes are handled after the current message returns by posting a
      // copy of the message through BeginInvoke; every other message goes straight to the base
      // handler.
      if (!WinUtils.IsUnderWin64())
      {
        base.WndProc(ref m);
      }
      else
        switch (m.Msg)
        {
          case 0x0005:
          case 0x0047:
          case 0x0128:
            BeginInvoke(new Action<Message>(argM => { base.WndProc(ref argM); }), m);
            break;
          default:
            base.WndProc(ref m);
            break;
        }
    }
    #endregion

    #region Sate handling
    /// <summary>
    /// Must be paired with EndViewOpening in a finally block; the counter nests, so inner pairs
    /// inside SwapMainAndSubViews and OpenView are allowed.
    /// </summary>
    private void BeginViewOpening()
    {
      viewOpening++;
    }

    private void EndViewOpening()
    {
      // An unbalanced end call throws rather than let the counter go negative.
      if (viewOpening <= 0)
        throw new InvalidOperationException();

      viewOpening--;
    }
    #endregion

    #region Initialize
    /// <summary>
    /// Creates the views manager with tabs hidden and all its keyboard shortcuts disabled.
    /// AtLeastOneLeaf guarantees an initial leaf. The handlers hooked here track tab controls and
    /// record splitter drags.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      viewsManager = new TabbedGroups();
      ((System.ComponentModel.ISupportInitialize)viewsManager).BeginInit();
      SuspendLayout();

      viewsManager.AllowDrop = true;
      viewsManager.AtLeastOneLeaf = true;
      viewsManager.BorderStyle = BorderStyle.None;
      viewsManager.DisplayTabMode = DisplayTabModes.HideAll;
      viewsManager.Dock = DockStyle.Fill;
      viewsManager.Location = new System.Drawing.Point(0, 0);
      viewsManager.Name = "viewsManager";
      viewsManager.ProminentLeaf = null;
      viewsManager.Size = new System.Drawing.Size(150, 150);
      viewsManager.TabIndex = 0;
      viewsManager.IDE2005StyleNormal = IDE2005Style.Enhanced;
      viewsManager.IDE2005StyleProminent = IDE2005Style.Enhanced;
      viewsManager.IDE2005StyleSelected = IDE2005Style.Enhanced;
      viewsManager.OfficeStyleNormal = OfficeStyle.SoftWhite;
      viewsManager.OfficeStyleProminent = OfficeStyle.SoftWhite;
      viewsManager.OfficeStyleSelected = OfficeStyle.SoftWhite;
      viewsManager.CloseShortcut = Keys.None;
      viewsManager.ProminentShortcut = Keys.None;
      viewsManager.ProminentShortcut = Keys.None;
      viewsManager.RebalanceShortcut = Keys.None;
      viewsManager.MovePreviousShortcut = Keys.None;
      viewsManager.MoveNextShortcut = Keys.None;
      viewsManager.SplitVerticalShortcut = Keys.None;
      viewsManager.SplitHorizontalShortcut = Keys.None;
      viewsManager.TabControlCreated += viewsManager_TabControlCreated;
      viewsManager.TabControlRemoved += viewsManager_TabControlRemoved;
      viewsManager.ResizeFinish += viewsManager_ResizeFinish;

      Controls.Add(viewsManager);
      Name = "DocumentHostControl";
      ((System.ComponentModel.ISupportInitialize)viewsManager).EndInit();
      ResumeLayout(false);
    }

    /// <summary>
    /// The order of items matters: the first Views.Count items are one per view in document.Views
    /// order, and the Hide item comes right after them. popupMenu_BeforePopup reads both by
    /// position.
    /// </summary>
    private void InitializePopupMenu()
    {
      popupMenu = new DevExpress.XtraBars.PopupMenu(barManager);
      popupMenu.BeforePopup += popupMenu_BeforePopup;
      foreach (IDocumentView view in document.Views)
      {
        DevExpress.XtraBars.BarButtonItem barItem = new DevExpress.XtraBars.BarButtonItem(barManager, view.Caption,
          ServiceManager.Images.GetImageIndex(view.ImageId));
        barItem.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
        barItem.ItemClick += ActivateView_Click;
        barItem.Tag = view;
        popupMenu.AddItem(barItem);
      }
      DevExpress.XtraBars.BarButtonItem bbi = new DevExpress.XtraBars.BarButtonItem(barManager, ShellSR.HideCmdText);
      bbi.ItemClick += CloseView_Click;
      popupMenu.AddItem(bbi);
      bbi.Links[0].BeginGroup = true;

      bbi = new DevExpress.XtraBars.BarButtonItem(barManager, ShellSR.ShowAllViews);
      bbi.ItemClick += ShowAllViews_Click;
      popupMenu.AddItem(bbi);
      if (supportSplittedLayout != null)
      {
        popupMenu.AddItem(btnChangeLayout).BeginGroup = true;
        popupMenu.AddItem(btnChangeMainView);
        popupMenu.AddItem(btnShowAdditionalViews);
      }

      components.Add(popupMenu);
      // The menu opens on the bottom dock area where the toolbar is docked.
      barManager.SetPopupContextMenu(barManager.DockControls[DevExpress.XtraBars.BarDockStyle.Bottom], popupMenu);
    }

    /// <summary>
    /// The page is added to the given leaf at once; callers that reuse it, such as OpenView, only
    /// add the view's control.
    /// </summary>
    private TabPage CreateTabPage(TabGroupLeaf viewsLeaf, IDocumentView view)
    {
      TabPage tabPage = new TabPage(view.Caption);
      tabPage.Size = viewsManager.Size;
      tabPage.Tag = view;
      tabPage.Font = WinUtils.FontTahoma;
      tabPage.ImageIndex = ServiceManager.Images.GetImageIndex(view.ImageId);
      viewsLeaf.TabControl.TabPages.Add(tabPage);
      return tabPage;
    }
    
    /// <summary>
    /// Does nothing without a toolbar. A non-main view may trigger the split and is selected in the
    /// sub leaf, and its toolbar button is shown in every case.
    /// </summary>
    private void OnViewOpen(IDocumentView view)
    {
      if (toolBar != null)
      {
        if (view != MainView)
        {
          EnsureSubLeafCreated(view);
          if (subLeaf != null)
            foreach (TabPage page in openViews)
              if (page.Tag == view)
              {
                // Selecting the page in the sub leaf can move focus, so the previously active
                // control is given focus back afterwards.
                Control control = viewsManager.ActiveControl;
                try
                {
                  subLeaf.TabControl.SelectedTab = page;
                }
                finally
                {
                  if (control != null && control.CanFocus)
                  {
                    viewsManager.ActiveControl = control;
                    control.Focus();
                  }
                }
                break;
              }
        }
        ShowViewButton(view, true);
      }
    }

    /// <summary>
    /// Notifies the window service of the change, passing the new view before the old one;
    /// subclasses can override this to react as well.
    /// </summary>
    protected virtual void OnActiveViewChanged(IDocumentView oldView, IDocumentView newView)
    {
      ((WindowService)ServiceManager.Windows).OnWindowActiveViewChanged(document.Window, newView, oldView);
    }

    /// <summary>
    /// Only acts in split layout. If a sub leaf exists, it just shows it (honouring saved
    /// prominence while loading). Otherwise it either prepares another view to open, or splits the
    /// main leaf when that leaf holds more than one page.
    /// </summary>
    private void EnsureSubLeafCreated(IDocumentView opennedView)
    {
      if (ViewLayout == ViewLayout.Splitted)
      {
        if (subLeaf == null)
        {
          // With no view given, or with the main view, another view is needed for the sub leaf.
          // The first visible non-main toolbar button supplies it.
          if (opennedView == null || opennedView == supportSplittedLayout.MainView)
          {
            foreach (DevExpress.XtraBars.BarItemLink barItemLink in toolBar.ItemLinks)
            {
              IDocumentView view = barItemLink.Item.Tag as IDocumentView;
              if (view != null && view != supportSplittedLayout.MainView
                && barItemLink.Item.Visibility == DevExpress.XtraBars.BarItemVisibility.Always)
              {
                if (view.Control == null)
                  tabPageStub = CreateTabPage(mainLeaf, view);
                break;
              }
            }
            if (tabPageStub != null)
            {
              IDocumentView otherView = tabPageStub.Tag as IDocumentView;
              if (otherView != MainView)
              {
                // The other view is made active briefly, then the previous active view is
                // restored, before the document is asked to open it.
                IDocumentView currentActiveView = document.Window.ActiveView;
                try
                {
                  document.Window.ActiveView = otherView;
                }
                finally
                {
                  if (currentActiveView != null)
                    document.Window.ActiveView = currentActiveView;
                }
                document.OpenView(otherView);
                return;
              }
            }
          }
          // A vertical split needs a second page to move into the new leaf, so a main leaf with a
          // single page is left unsplit.
          if (mainLeaf.TabPages.Count > 1)
          {
            try
            {
              BeginViewOpening();
              mainLeaf.NewVerticalGroup(mainLeaf, true);
              // After NewVerticalGroup the leaves are re-read from the manager: the first is the
              // main leaf and the next is the sub leaf.
              mainLeaf = viewsManager.FirstLeaf();
              if (mainLeaf.TabControl != null)
                mainLeaf.TabControl.Name = MainTabControlName;
              subLeaf = viewsManager.NextLeaf(mainLeaf);
              if (subLeaf.TabControl != null)
                subLeaf.TabControl.Name = SubTabControlName;
              subLeaf.MinimumSize = new System.Drawing.Size(0, 0);
              
              // The resize bar is a child of the root sequence control. It is looked up here so
              // its double-click can reset the split.
              foreach (Control control in viewsManager.Controls[0].Controls)
              {
                if (control is ResizeBar)
                {
                  resizeBar = control as ResizeBar;
                  SubscribeResizeBarDoubleClick(true);
                }
              }


              OpenView(MainView);
              // The split may have left a non-main page first in the main leaf; this swaps the
              // main view back into place.
              EnsureMainViewPlacedCorrectly();

              btnShowAdditionalViews.Enabled = true;
              // While loading, the saved prominence is restored; otherwise the sub leaf is shown.
              ShowAdditionalViews(isLoading ? !supportSplittedLayout.IsMainViewProminent : true);
            }
            finally
            {
              EndViewOpening();
            }
          }
        }
        else
          ShowAdditionalViews(isLoading ? !supportSplittedLayout.IsMainViewProminent : true);
      }
    }

    private void SubscribeResizeBarDoubleClick(bool isSubscribe)
    {
      if (resizeBar == null)
        return;
      if (isSubscribe)
        resizeBar.DoubleClick += Splitter_DoubleClick;
      else
        resizeBar.DoubleClick -= Splitter_DoubleClick;
    }

    /// <summary>
    /// Spaces are percentages that add up to 100. For example, 30 gives the main leaf 30 and the
    /// sub leaf 70. The value is stored on the layout object so it survives collapsing and
    /// reloading.
    /// </summary>
    private void SetMainLeafSpace(int mainSpace)
    {
      if (supportSplittedLayout != null)
      {
        supportSplittedLayout.MainViewSpace = mainSpace;
        mainLeaf.Space = supportSplittedLayout.MainViewSpace;
        if (subLeaf != null)
          subLeaf.Space = 100 - supportSplittedLayout.MainViewSpace;
      }
      // Tells the root sequence to lay out its leaves again so the new spaces take effect.
      viewsManager.RootSequence.Notify(TabGroupBase.NotifyCode.ResizeBarVectorChanged);
    }

    /// <summary>
    /// If the first page of the main leaf is not the main view, the main view's page is taken from
    /// the sub leaf and swapped with it. The work runs inside a view-opening scope so the swap does
    /// not trigger view switching through focus events.
    /// </summary>
    private void EnsureMainViewPlacedCorrectly()
    {
      try
      {
        BeginViewOpening();
        if (subLeaf != null)
        {
          TabPage tabPage = mainLeaf.TabPages[0];
          if (tabPage.Tag != MainView)
          {
            TabPage mainTab = null;
            foreach (TabPage page in subLeaf.TabPages)
              if (page.Tag == MainView)
              {
                mainTab = page;
                break;
              }

            SwapMainAndSubViews(tabPage, mainTab);
          }
        }
      }
      finally
      {
        EndViewOpening();
      }
    }

    /// <summary>
    /// Any non-main view, including null for a new page, goes to the sub leaf when split and the
    /// sub leaf exists; all other cases use the main leaf.
    /// </summary>
    private TabGroupLeaf GetNeededLeaf(IDocumentView view)
    {
      if (ViewLayout != ViewLayout.Normal && view != MainView)
      {
        if (view == null && subLeaf != null)
          return subLeaf;
        else if(subLeaf != null)
          return subLeaf;
      }
      return mainLeaf;
    }

    /// <summary>
    /// The toolbar is a full-width bar on the bottom edge that users cannot customise or close. The
    /// layout, change-main-view and show-additional buttons are added only with split support.
    /// </summary>
    private void InitializeToolBar()
    {
      toolBar = new DevExpress.XtraBars.Bar();
      barManager.Bars.Add(toolBar);

      toolBar.BarName = "toolBar";
      toolBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
      toolBar.DockCol = 0;
      toolBar.DockRow = 0;
      toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
      toolBar.OptionsBar.AllowQuickCustomization = false;
      toolBar.OptionsBar.DisableClose = true;
      toolBar.OptionsBar.DisableCustomization = true;
      toolBar.OptionsBar.DrawDragBorder = false;
      toolBar.OptionsBar.UseWholeRow = true;

      CreateViewButtons();
      if (supportSplittedLayout != null)
      {
        // The check state means Normal layout, so it starts checked when the layout is not split;
        // btnChangeLayout_CheckedChanged reads it the same way.
        btnChangeLayout = new DevExpress.XtraBars.BarCheckItem(barManager, ViewLayout == ViewLayout.Normal);
        btnChangeLayout.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
        btnChangeLayout.Caption = ShellSR.ChangeDocumentViewLayoutText;
        btnChangeLayout.Hint = ShellSR.ChangeDocumentViewLayoutToolTip;
        btnChangeLayout.ImageIndex = ServiceManager.Images.GetImageIndex(btnChangeLayout.Checked ? ImageConsts.NormalLayout : ImageConsts.SplittedLayout);
        btnChangeLayout.CheckedChanged += btnChangeLayout_CheckedChanged;
        toolBar.AddItem(btnChangeLayout).BeginGroup = true;

        btnChangeMainView = new DevExpress.XtraBars.BarButtonItem(barManager, ShellSR.ChangeMainDocumentViewText,
          ServiceManager.Images.GetImageIndex(ImageConsts.ChangeMainView));
        btnChangeMainView.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
        // Stays disabled until ShowAdditionalViews shows a sub leaf.
        btnChangeMainView.Enabled = false;
        btnChangeMainView.Hint = ShellSR.ChangeMainDocumentViewToolTip;
        btnChangeMainView.ItemClick += btnChangeMainView_ItemClick;
        toolBar.AddItem(btnChangeMainView);

        btnShowAdditionalViews = new DevExpress.XtraBars.BarButtonItem(barManager, ShellSR.HideAdditionalViewsText,
          ServiceManager.Images.GetImageIndex(ImageConsts.Expand));
        btnShowAdditionalViews.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
        bool visibleAdditional = false;
        // The show/hide button is enabled only if some non-main view is visible and could fill a
        // sub leaf.
        foreach (IDocumentView documentView in document.Views)
          if (documentView != MainView && documentView.Visible)
          {
            visibleAdditional = true;
            break;
          }
        btnShowAdditionalViews.Enabled = visibleAdditional;
        btnShowAdditionalViews.Hint = ShellSR.HideAdditionalViewsToolTip;
        btnShowAdditionalViews.ItemClick += btnShowAdditionalViews_ItemClick;
        toolBar.AddItem(btnShowAdditionalViews);
      }
    }

    /// <summary>
    /// Puts the main view's button first, which the MainView setter relies on, then the others in
    /// document order. For example, views [A, B, C] with main view B give [B, A, C], with a group
    /// separator before A.
    /// </summary>
    private void CreateViewButtons()
    {
      IDocumentView mainView = MainView;
      if (mainView != null)
        CreateViewButton(mainView);
      for (int i = 0; i < document.Views.Count; i++)
      {
        IDocumentView documentView = document.Views[i];
        if (documentView != mainView)
          CreateViewButton(documentView);
      }
      if (mainView != null)
        toolBar.ItemLinks[1].BeginGroup = true;
    }

    private DevExpress.XtraBars.BarItemLink CreateViewButton(IDocumentView view)
    {
      DevExpress.XtraBars.BarCheckItem barItem = new DevExpress.XtraBars.BarCheckItem(barManager);
      barItem.Caption = view.Caption;
      // All view buttons share group 1 and AllowAllUp is false, so exactly one behaves as pressed
      // at a time, like radio buttons.
      barItem.GroupIndex = 1;
      barItem.AllowAllUp = false;
      barItem.ImageIndex = ServiceManager.Images.GetImageIndex(view.ImageId);
      barItem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
      barItem.Tag = view;
      barItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
      // Views that are not visible get a button hidden from the start; ShowViewButton shows it
      // when the view opens.
      barItem.Visibility = view.Visible ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
      barItem.ItemClick += barItem_ItemClick;
      return toolBar.AddItem(barItem);
    }

    private void ShowViewButton(IDocumentView view, bool show)
    {
      if (toolBar == null)
        return;
      foreach (DevExpress.XtraBars.BarItemLink barItemLink in toolBar.ItemLinks)
        if (barItemLink.Item.Tag == view)
        {
          // Both the item and its link are toggled so the button is hidden or shown everywhere.
          barItemLink.Item.Visibility = show ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
          barItemLink.Visible = show;

          UpdateViewButtons();
          break;
        }
    }

    /// <summary>
    /// Checks the active view's button. With split support, it also puts a group separator before
    /// the first visible non-main button and clears separators on the rest, so the main view stays
    /// set apart.
    /// </summary>
    private void UpdateViewButtons()
    {
      if (toolBar == null)
        return;

      bool begingroupAssigned = false;
      foreach (DevExpress.XtraBars.BarItemLink barItemLink in toolBar.ItemLinks)
      {
        DevExpress.XtraBars.BarCheckItem barCheckItem = barItemLink.Item as DevExpress.XtraBars.BarCheckItem;
        if (barCheckItem != null)
        {
          IDocumentView view = barCheckItem.Tag as IDocumentView;
          if (view != null)
          {
            barCheckItem.Checked = barCheckItem.Tag == ActiveView;
            if (supportSplittedLayout != null)
            {
              if (!begingroupAssigned && barCheckItem.Visibility == DevExpress.XtraBars.BarItemVisibility.Always && view != MainView)
              {
                barItemLink.BeginGroup = true;
                begingroupAssigned = true;
              }
              else
                barItemLink.BeginGroup = false;
            }
          }
        }
      }
    }

    /// <summary>
    /// Moves subPage into the main leaf and mainPage into the sub leaf at the same position subPage
    /// had. The active view and focus are kept across the swap.
    /// </summary>
    private void SwapMainAndSubViews(TabPage mainPage, TabPage subPage)
    {
      IDocumentView currentActive = ActiveView;
      TabPage tabForFocus = mainPage.ContainsFocus ? mainPage : subPage;
      // Keeps the manager from compacting leaves while one of them briefly loses a page.
      viewsManager.AutoCompact = false;
      BeginViewOpening();
      try
      {
        IDocumentView subView = subPage.Tag as IDocumentView;
        // Updates the toolbar and the layout object first, so the main view is already the new one
        // when the pages move.
        MainView = subView;

        int selectedTabIndex = subLeaf.TabControl.TabPages.IndexOf(subPage);
        subLeaf.TabControl.TabPages.RemoveAt(selectedTabIndex);
        mainLeaf.TabPages.Add(subPage);
        mainLeaf.TabControl.SelectedTab = subPage;
        mainLeaf.TabControl.TabPages.Remove(mainPage);
        subLeaf.TabControl.TabPages.Insert(selectedTabIndex, mainPage);
        subLeaf.TabControl.SelectedTab = mainPage;
        // Inverts the split so each view keeps its on-screen size. For example, if the main leaf
        // had 30, it now gets 70, the share the moved view had in the sub leaf.
        SetMainLeafSpace(100 - (int)mainLeaf.Space);
      }
      finally
      {
				viewsManager.AutoCompact = true;
        tabForFocus.Focus();
        EndViewOpening();
        // Reasserts the active view last, since focus and selection changes during the swap may
        // have moved it.
        ActiveView = currentActive;
        UpdateViewButtons();
      }
    }

    /// <summary>
    /// Shows the sub leaf by clearing the prominent leaf and restoring the stored space and a
    /// 4-pixel resize bar. It hides the sub leaf by making the main leaf prominent with no resize
    /// bar. The resulting state is saved in IsMainViewProminent.
    /// </summary>
    private void ShowAdditionalViews(bool show)
    {
      if(show)
      {
        btnShowAdditionalViews.ImageIndex = ServiceManager.Images.GetImageIndex(ImageConsts.Collapse);
        viewsManager.ResizeBarVector = 4;
				SetMainLeafSpace(supportSplittedLayout.MainViewSpace);
        if (viewsManager.ProminentLeaf != null)
          viewsManager.ProminentLeaf = null;//show - true; hide - ignore
        else
          viewsManager.RootSequence.Notify(TabGroupBase.NotifyCode.ResizeBarVectorChanged);
      }
      else if(viewsManager.ProminentLeaf == null)
      {
        // Hiding is allowed only with the main view active. The window is asked to switch to it,
        // and if the document refused, nothing is hidden.
        if (ActiveView != MainView)
					document.Window.ActiveView = MainView;
				if (ActiveView != MainView)
					return;//customer do not desire switching
        btnShowAdditionalViews.ImageIndex = ServiceManager.Images.GetImageIndex(ImageConsts.Expand);
        viewsManager.ProminentLeaf = mainLeaf;//show - true; hide - false
        viewsManager.ResizeBarVector = 0;
      }

      // Changing the main view makes sense only while both leaves are on screen.
      btnChangeMainView.Enabled = show && subLeaf != null;
      supportSplittedLayout.IsMainViewProminent = !show;
    }

    /// <summary>
    /// Used before the context menu opens, so the menu acts on the view whose visible toolbar
    /// button is under the mouse.
    /// </summary>
    private void ActivateViewByMousePosition()
    {
      System.Drawing.Point pt = MousePosition;
      for (int i = 0; i < toolBar.ItemLinks.Count; i++)
      {
        DevExpress.XtraBars.BarItemLink barItemLink = toolBar.ItemLinks[i];
        if (barItemLink.Item.Visibility == DevExpress.XtraBars.BarItemVisibility.Always)
        {
          IDocumentView view = barItemLink.Item.Tag as IDocumentView;
          if (view != null && barItemLink.ScreenBounds.Contains(pt))
          {
            ActivateView(view);
            break;
          }
        }
      }
    }

    /// <summary>
    /// Only a visible view with a control is opened first; the window's active view is then set in
    /// every case.
    /// </summary>
    private void ActivateView(IDocumentView documentView)
    {
      if (documentView.Visible && documentView.Control != null)
        OpenView(documentView);
      document.Window.ActiveView = documentView;
    }
    #endregion

    #region Handlers
    private void ActivateView_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      ActivateView((IDocumentView)e.Item.Tag);
    }

    private void CloseView_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      // The Hide menu item closes whatever view is active.
      CloseView(ActiveView);
    }

    private void ShowAllViews_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      // Makes hidden views visible again and shows their buttons; the views are not opened until
      // activated.
      foreach (IDocumentView docView in document.Views)
      {
        if (!docView.Visible)
        {
          docView.Visible = true;
          ShowViewButton(docView, true);
        }
      }
    }

		/// <summary>
		/// Configures every tab control the manager creates. Tabs are always hidden because
		/// switching is done through the toolbar. The first one, created before mainLeaf is set,
		/// gets the main name.
		/// </summary>
		private void viewsManager_TabControlCreated(TabbedGroups tg, TabControl tc)
		{
			tc.ImageList = ServiceManager.Images.ImageList;
			tc.ImageSize = ServiceManager.Images.ImageSize;

			tc.AllowDragReorder = false;
			tc.Appearance = VisualAppearance.MultiBox;
      if (!DrawBorders)
      {
        tc.IDEPixelBorder = false;
        tc.IDE2005PixelBorder = false;
      }
      tc.IDEPixelArea = false;
      if (mainLeaf == null)
        tc.Name = MainTabControlName;
			tc.OfficeDockSides = false;
			tc.Size = new System.Drawing.Size(150, 150);
			tc.Style = Devart.Shell.Controls.ControlsHelper.GetDotNetMagicStyle(ServiceManager.VisualStyle.Style);
			tc.Font = WinUtils.FontTahoma;
			tc.IDE2005ExtraTabInset = 2;
			tc.TabIndex = 0;
			tc.TextTips = true;

			tc.HideTabsMode = HideTabsModes.HideAlways;
			tc.PageGotFocus +=new EventHandler(viewsManager_PageGotFocus);
      tabControls.Add(tc);
		}

    /// <summary>
    /// Once a split collapses, that is, the sub leaf holds one page or none, the sub leaf is
    /// forgotten and its splitter is unhooked.
    /// </summary>
    private void viewsManager_TabControlRemoved(TabbedGroups tg, TabControl tc)
    {
      tc.PageGotFocus -= viewsManager_PageGotFocus;
      tabControls.Remove(tc);

      if (subLeaf != null &&  subLeaf.TabPages.Count <= 1)
      {
        subLeaf = null;
        btnShowAdditionalViews.Enabled = false;
        SubscribeResizeBarDoubleClick(false);
        resizeBar = null;
      }
    }
    
    /// <summary>
    /// First activates the view under the mouse, then marks the active view's menu item as down.
    /// Hide is enabled only when more than one page is open in the two leaves, and in split layout
    /// never for the main view. For example, one page per leaf with the main view active leaves
    /// Hide disabled.
    /// </summary>
    private void popupMenu_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
    {
      ActivateViewByMousePosition();
      for (int i = 0; i < document.Views.Count; i++)
      {
        IDocumentView view = (IDocumentView)popupMenu.ItemLinks[i].Item.Tag;
        ((DevExpress.XtraBars.BarButtonItem)popupMenu.ItemLinks[i].Item).Down = (view == ActiveView);
      }
      int counter = mainLeaf.TabControl.TabPages.Count;
      if (subLeaf != null && subLeaf.TabControl != null)
        counter += subLeaf.TabControl.TabPages.Count;
      popupMenu.ItemLinks[document.Views.Count].Item.Enabled = counter > 1 && (ViewLayout == ViewLayout.Normal || ActiveView != MainView);
    }
    
    /// <summary>
    /// Clicking the button of the view already active in split layout collapses to the main view;
    /// any other click activates the clicked view.
    /// </summary>
    private void barItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      IDocumentView view = (IDocumentView)e.Item.Tag;

			if (document.Window.ActiveView == view && ViewLayout == ViewLayout.Splitted)
        ShowAdditionalViews(false);
      else
        ActivateView(view);
    }

    /// <summary>
    /// Turns focus on a tab page into activation of its view.
    /// </summary>
    private void viewsManager_PageGotFocus(object sender, EventArgs e)
    {
      if ((document.Window == null) || inPageGotFocus)
        return;

      // Focus moves caused by rearranging pages or by loading are ignored once an active view
      // exists, so they do not change activation.
      if (viewOpening > 0 && ActiveView != null)
        return;

      if (isLoading && ActiveView != null)
        return;

      inPageGotFocus = true;
      try
      {
        TabControl tabControl = (TabControl)sender;
        IDocumentView view = tabControl.SelectedTab.Tag as IDocumentView;
        if (view != ActiveView)
        {
          // process focus
          document.Window.ActiveView = view;
          // After activation, focus goes to the view's control when it can take it.
          Control control = document.Window.ActiveView.Control as Control;
          if (control.CanFocus)
            this.ActiveControl = control;
        }
      }
      finally
      {
        inPageGotFocus = false;
      }
    }

    // toolBar controls click handlers
    private void btnShowAdditionalViews_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      // With no sub leaf the button creates one; otherwise a prominent leaf means the sub leaf is
      // hidden, so the click shows it, and the other way round.
      if(subLeaf == null)
        EnsureSubLeafCreated(null);
      else
        ShowAdditionalViews(viewsManager.ProminentLeaf != null);
    }

    /// <summary>
    /// Makes the view selected in the sub leaf the main view by swapping the two selected pages.
    /// </summary>
    private void btnChangeMainView_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      TabPage subPage = subLeaf.TabControl.SelectedTab;
      TabPage mainPage = mainLeaf.TabControl.SelectedTab;
      
      SwapMainAndSubViews(mainPage, subPage);
    }

    /// <summary>
    /// Checked stands for Normal layout, as set up in InitializeToolBar.
    /// </summary>
    private void btnChangeLayout_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      if (btnChangeLayout.Checked)
        ViewLayout = ViewLayout.Normal;
      else
        ViewLayout = ViewLayout.Splitted;
    }

		/// <summary>
		/// After a normal drag, the main leaf's share is saved rounded up; for example, 42.3 is
		/// stored as 43. After a double-click on the splitter, the split is reset to
		/// DefaultMainSpace instead and the flag is cleared.
		/// </summary>
		private void viewsManager_ResizeFinish(TabbedGroups tg, TabGroupSequence tgs)
		{
			if (supportSplittedLayout != null)
			{
        if (!isDoubleClickPerformed)
          supportSplittedLayout.MainViewSpace = (int)Math.Ceiling(mainLeaf.Space);
        else
        {
          SetMainLeafSpace(DefaultMainSpace);
        isDoubleClickPerformed = false;
        }
        
			}
		}

    /// <summary>
    /// Only records the double-click; the reset happens in the ResizeFinish that follows.
    /// </summary>
    private void Splitter_DoubleClick(object sender, EventArgs e)
    {
        isDoubleClickPerformed = true;
    }
    #endregion

    #region Protected overrides
    /// <summary>
    /// After the base sizing, the helper may adjust the requested bounds through its ref arguments;
    /// if it does, the adjusted bounds are applied.
    /// </summary>
    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
      base.SetBoundsCore(x, y, width, height, specified);
      if (Devart.Shell.Utils.FixedControlHelper.NeedBoundsUpdating(this, ref x, ref y, ref width, ref height, specified))
        UpdateBounds(x, y, width, height);
    }
    #endregion

    /// <summary>
    /// Applies the current shell style to the manager and to each tracked tab control; new tab
    /// controls get it in viewsManager_TabControlCreated.
    /// </summary>
    private void SetupVisualStyles()
    {
      viewsManager.Style = Devart.Shell.Controls.ControlsHelper.GetDotNetMagicStyle(ServiceManager.VisualStyle.Style);
      foreach (TabControl tabControl in tabControls)
        tabControl.Style = Devart.Shell.Controls.ControlsHelper.GetDotNetMagicStyle(ServiceManager.VisualStyle.Style);
    }

    private void VisualStyleChanged(object sender, EventArgs e)
    {
      SetupVisualStyles();
    }

  }
}
