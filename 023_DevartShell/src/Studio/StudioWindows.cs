/*
 * Provides the shell's window objects: dockable or tabbed tool windows, document edit windows and
 * a docking manager with its own context menu. A StudioToolWindow wraps a placeholder control in a
 * docking Content and creates the module's hosted control inside it on first need. The window
 * lives either as docking content owned by the DockingManager when Linkable, or as a TabPage in
 * the document area. Tool windows that share an Id form a doubly linked chain through prevWindow
 * and nextWindow. StudioEditWindow puts a DocumentHostControl with the document's views into a new
 * tab page at the front of the active leaf. StudioDockingManager's menu reads and toggles the
 * active tool window's state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Devart.Shell.Utils;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace Devart.Shell.Studio
{
  #region StudioToolWindow
  
  /// <summary>
  /// Tool window that can switch between docking content and a document tab, creating its hosted
  /// control lazily.
  /// </summary>
  internal sealed class StudioToolWindow: StudioWindow, IStudioToolWindow
  {
    private DockingManager dockingManager;
    private Guid id;
    private Guid moduleId = Guid.Empty;
    private Control hostedControl;
    private Content content;
    private bool linkable = true;
    private EventHandler floatingSizeChangedHandler;
    private EventHandler controlActivateHandler;
    /// <summary>
    /// Neighbours in the chain of tool windows created with the same Id; Close unlinks a window
    /// from this chain.
    /// </summary>
    private StudioToolWindow prevWindow;
    private StudioToolWindow nextWindow;
    /// <summary>
    /// Set after a failed creation attempt, so CreateHostedControl never retries for this window.
    /// </summary>
    private bool invalidControl;
    private bool forceTabbedOnLoad;
    private Image icon;
    /// <summary>
    /// Re-entrancy guard: a nested CreateHostedControl call made during creation returns at once
    /// instead of recursing.
    /// </summary>
    private bool creatingHostedControl;
    /// <summary>
    /// While true, ContentVisibleChanged ignores show and close events and leaves Visibility
    /// untouched.
    /// </summary>
    private bool innerVisibleChanging;
    
    public StudioToolWindow(StudioWindowService windows, Guid windowId, string caption, Image icon): base(windows)
    {
      dockingManager = (DockingManager)windows.DockingManager;
      id = windowId;
      this.icon = icon;

      if (dockingManager != null)
      {
	      controlActivateHandler = new EventHandler(ControlActivate);
        floatingSizeChangedHandler = new EventHandler(floatingSizeChanged);

        // The placeholder control is what the docking Content and the tab page hold; the real
        // hosted control is added into it later.
        Control cc = new Control();
        cc.TabStop = false;
        cc.GotFocus += new EventHandler(contentControl_GotFocus);
        cc.VisibleChanged += new EventHandler(contentControl_VisibleChanged);
        
        content = new Content(dockingManager, cc, caption);
		content.PropertyChanged += new Content.PropChangeHandler(content_PropertyChanged);
        // The unique name is the id in braced form, upper-cased with the invariant culture so it
        // does not depend on locale.
        content.UniqueName = windowId.ToString("B").ToUpper(System.Globalization.CultureInfo.InvariantCulture);
        if (icon != null)
        {
          content.ImageList = windows.ImageList;
		  // The icon is appended to the shared image list, so its index is the last one: a list
		  // holding 5 images gives index 5.
		  windows.ImageList.Images.Add(icon);
          content.ImageIndex = windows.ImageList.Images.Count - 1;
        }

        dockingManager.Contents.Add(content);

        // The manager raises these events for every content, so the handler filters by its own
        // content.
        dockingManager.ContentShown += new DockingManager.ContentHandler(ContentVisibleChanged);
        dockingManager.ContentClosed += new DockingManager.ContentHandler(ContentVisibleChanged);

        content.Tag = this;
      }

      // Finds the first registered tool window with the same Id, walks to the tail of its chain
      // and appends this window there.
      StudioToolWindow n = null;
      foreach (IWindow w in windows)
        if (w is IToolWindow && ((IToolWindow) w).Id == windowId)
        {
          n = w as StudioToolWindow;
          break;
        }

      if (n != null)
      {
        while (n.nextWindow != null)
          n = n.nextWindow;
        n.nextWindow = this;
        prevWindow = n;
      }
    }
    
    public StudioToolWindow(StudioWindowService windows, Guid windowId, Guid moduleId, string caption, Image icon): this(windows, windowId, caption, icon)
    {
      this.moduleId = moduleId;
    }

    #region IWindow members

    /// <summary>
    /// Detaches and disposes the hosted control and the icon, then drops the docking manager
    /// subscriptions; removal works with new delegates because delegates for the same method and
    /// target compare equal.
    /// </summary>
    public override void Dispose()
    {
      DocumentPageRemoved();

      if (hostedControl != null)
      {
        ((IToolWindowControl) hostedControl).Window = null;
        ((IToolWindowControl) hostedControl).Activated -= controlActivateHandler;
        ((IToolWindowControl) hostedControl).FloatingSizeChanged -= floatingSizeChangedHandler;
        hostedControl.Dispose();
        hostedControl = null;
      }

      if (icon != null)
      {
        icon.Dispose();
        icon = null;
      }

      dockingManager.ContentShown -= new DockingManager.ContentHandler(ContentVisibleChanged);
      dockingManager.ContentClosed -= new DockingManager.ContentHandler(ContentVisibleChanged);

      dockingManager = null;
      documentPage = null;
      id = Guid.Empty;
      content = null;
      
      GC.SuppressFinalize(this);
    }

    public override string Caption
    {
      get { return content.Title; }
      set { content.Title = value; }
    }

    /// <summary>
    /// In docking mode visibility comes from the Content; in tabbed mode the window counts as
    /// visible while its tab page has a parent.
    /// </summary>
    public override bool Visible
    {
      get
      {
        if (Linkable)
          return content != null && content.Visible;
        return documentPage != null && documentPage.Parent != null;
      }
      set
      {
        // Acts only on a real change: docking mode shows or hides the content, tabbed mode builds
        // and inserts the tab page or removes it.
        if (Visible != value && dockingManager != null)
        {
	      if (Linkable)
          {
            if (value)
              dockingManager.ShowContent(content);
            else
              dockingManager.HideContent(content);
          }
          else
          {
            if (value)
              GenerateDocumentPage();
            else
              Hide();
          }
        }
      }
    }
    
    #endregion
    
    
    #region IToolWindow members
    
    /// <summary>
    /// Tabbed windows never report auto-hide; the setter toggles through the manager only when the
    /// state differs.
    /// </summary>
    public bool AutoHides
    {
      get
      {
        if (Linkable)
          return content != null && content.IsAutoHidden;
        return false;
      }
      set
      { 
        if (content != null && Linkable && content.IsAutoHidden != value)
		  dockingManager.ToggleContentAutoHide(content);
      }
    }
    public Image Icon
    {
      get { return icon; }
    }
    public Guid Id
    {
      get { return id; }
    }
	public bool IsControlCreated
	{
	  get { return hostedControl != null; }
	}
    public bool IsFloating
    {
      get { return content != null && !content.IsDocked; }
			set {}
    }
    /// <summary>
    /// Reading this property creates the hosted control on first access, which may load a module.
    /// </summary>
    public Control HostedControl
    {
      get
      {
        CreateHostedControl();
        return hostedControl;
      }
    }
    public bool ForceTabbedOnLoad
    {
      get { return forceTabbedOnLoad; }
      set { forceTabbedOnLoad = value; }
    }
    /// <summary>
    /// Switching mode keeps the window's visibility and active state across the change.
    /// </summary>
    public bool Linkable
    {
      get {return linkable;}
      set
      {
        if (linkable != value && dockingManager != null)
        {
	  // Visibility and active state are captured before the move, because both are read
	  // differently once the mode has changed.
	  bool v = Visible;
          bool f = windows.ActiveWindow == this;
          // Visible events are suppressed while the content leaves or rejoins the manager, so
          // ContentVisibleChanged does not react to the move; the finally block always restores
          // the counter.
          dockingManager.SurpressVisibleEvents++;
          try
          {
            if (linkable)
              dockingManager.Contents.Remove(content);
            else
            {
              Hide();
	      // The placeholder was filled into the tab page, so its docking is reset before the
	      // manager takes it back.
	      content.Control.Dock = DockStyle.None;
              dockingManager.Contents.Add(content);
            }
            linkable = value;
		    if (v) Visible = true;
		  }
          finally 
          {
            dockingManager.SurpressVisibleEvents--;
          }
          // Activating again restores focus in the window's new place.
          if (f) Activate(); //refocus
		}
      } 
    }
    public Guid ModuleId
    {
      get { return moduleId; }
    }
    public string FullCaption
    {
      get { return content == null ? string.Empty : content.FullTitle; }
		set { if (content != null) content.FullTitle = value; }
    }
    #endregion

    internal bool InnerVisibleChanging
    {
      get { return innerVisibleChanging; }
      set { innerVisibleChanging = value; }
    }

    internal Content Content
    {
      get { return content; }
    }

	public DockingManager DockingManager
	{
		get { return dockingManager; }
	}

	public string UniqueName
	{
		get { return content == null ? string.Empty : content.UniqueName; }
	}
    
    public StudioToolWindow PrevWindow
    {
      get { return prevWindow; }
    }
    
    public StudioToolWindow NextWindow
    {
      get { return nextWindow; }
    }
    
    /// <summary>
    /// WindowVisibility and the Content's integer value are cast into each other directly.
    /// </summary>
    public WindowVisibility Visibility
    {
      get { return (WindowVisibility)content.Visibility; }
      set { content.Visibility = (int)value; }
    }    

    #region IWindow members
    
    /// <summary>
    /// When already active it only refocuses. In docking mode the content is shown and brought
    /// forward, and if it still is not visible the service's active window is cleared. In tabbed
    /// mode the page is built when missing and the base activation runs.
    /// </summary>
    public override void Activate()
    {
      if (windows.ActiveWindow != this)
      {
        if (Linkable)
        {
        Visible = true;
        if (Visible)
        {
          ShowAutoHiddenWindow(true);
          content.BringToFront();
          Focus();
          windows.ActiveWindow = this;
        }
        else
        {
          windows.ActiveWindow = null;
        }
      }
        else
      {
          if (!Visible)
            GenerateDocumentPage();
          if (Visible)
            base.Activate();
      }
      }
      else
        Focus();
    }

    /// <summary>
    /// An auto-hidden window is slid out by hovering its stub instead of the base show.
    /// </summary>
    public override void ShowNoActivate()
    {
      if (!ShowAutoHiddenWindow(false))
        base.ShowNoActivate();
    }

    /// <summary>
    /// The hosted control can veto closing by returning false from OnToolWindowClosing.
    /// </summary>
    public override void Close()
    {
      IToolWindowControl tw = hostedControl as IToolWindowControl;
      if (tw != null && !tw.OnToolWindowClosing())
        return;

      Hide();
        // A window in a chain of same-Id instances is unlinked and unregistered; a lone window is
        // only hidden, so it can be shown again.
        if (prevWindow != null || nextWindow != null)
        {
          if (prevWindow != null)
            prevWindow.nextWindow = nextWindow;
          if (nextWindow != null)
            nextWindow.prevWindow = prevWindow;
          windows.Remove(this);
        }

        if (tw != null)
          tw.OnToolWindowClosed();
    }

	/// <summary>
	/// Moves a tabbed window back under the docking manager without showing it: the content is
	/// marked invisible and visible events are suppressed during the add.
	/// </summary>
	public void SetLinkableInvisible()
	{
		if (linkable) return;
		Hide();
		linkable = true;
        content.Control.Dock = DockStyle.None;
		content.Visible = false;
		dockingManager.SurpressVisibleEvents++;
        dockingManager.Contents.Add(content);
		dockingManager.SurpressVisibleEvents--;
	}	

	/// <summary>
	/// Moves a docking window into tabbed mode while hidden; no tab page is built until it is
	/// shown.
	/// </summary>
	public void SetTabbedInvisible()
	{
		if (!linkable) return;
		dockingManager.SurpressVisibleEvents++;
		Hide();		  
		dockingManager.Contents.Remove(content);
		dockingManager.SurpressVisibleEvents--;
		linkable = false;
	}

	/// <summary>
	/// In tabbed mode a window that is already hidden returns early; otherwise its placeholder
	/// leaves the page, the tab is removed and the window leaves the window stack.
	/// </summary>
	private void Hide()
	{
		if (linkable)
			dockingManager.HideContent(content);
		else
		{
			if (!Visible) return;
			if (hostedControl != null)
				documentPage.Controls.Remove(content.Control);
			RemoveTabWindow();
		    windows.RemoveWindowFromStack(this);
		}
	}

	/// <summary>
	/// The tab page is created once and reused on later shows; its title, image list and image
	/// index are copied from the Content.
	/// </summary>
	private void GenerateDocumentPage()
	{
		if (documentPage == null)
		{
			documentPage = new TabPage(content.FullTitle);
			documentPage.Tag = this;
            documentPage.Font = WinUtils.FontTahoma;
			documentPage.ImageList = content.ImageList;
			documentPage.ImageIndex = content.ImageIndex;
			DocumentPageCreated();
		}

        CreateHostedControl();

		// The placeholder fills the page and is refreshed, then the page goes in front of the
		// active leaf's tabs and the document manager is shown.
		documentPage.Controls.Add(content.Control);
		content.Control.Visible = true;
		content.Control.Dock = DockStyle.Fill;
        content.Control.Refresh();

        DocumentManager.ActiveLeaf.TabPages.Insert(0, documentPage);
        DocumentManager.Visible = true;
	}
          
    /// <summary>
    /// Runs only while no control exists and no earlier attempt failed. A module id leads to
    /// loading the module and asking it for the control for this window's id.
    /// </summary>
    private void CreateHostedControl()
    {
      if (hostedControl == null && !invalidControl)
      {
        if (creatingHostedControl)
          return; //fix stack overflow on recursive (cyclic) calls

        // Must run on the UI thread; this check throws before the guard flag is set.
        if (ServiceManager.SyncInvoke.InvokeRequired)
          throw new InvalidOperationException("Cross-thread operation not valid: Cannot create ToolWindow Control from alternative thread.");

        creatingHostedControl = true;
        try
        {
          try
          {
            if (moduleId != Guid.Empty)
            {
              IModule module = ServiceManager.Modules.LoadModule(moduleId);
              // A module that fails to load aborts creation; the catch below reports this and
              // marks the control invalid.
              if (module == null)
                throw new OperationAbortedException();

              hostedControl = (Control) module.CreateToolWindowControl(id);
              if (hostedControl == null)
                throw new MessageException(String.Format(CultureInfo.CurrentCulture, "Failed to initialize tool window \"{0}\".", Caption));
            }
          
            hostedControl.TabStop = true;
            IToolWindowControl tw = hostedControl as IToolWindowControl;
            tw.Window = this;
            tw.Activated += controlActivateHandler;
            tw.FloatingSizeChanged += floatingSizeChangedHandler;

            hostedControl.Dock = DockStyle.Fill;

            // The placeholder is named after the hosted control: a control named "Explorer" gives
            // "ccExplorer".
            content.Control.Name = "cc" + hostedControl.Name;
            content.Control.Controls.Add(hostedControl);
          }
          catch (Exception ex)
          {
            // Any failure while creating or wiring the control is reported and makes the window's
            // control permanently invalid.
            ServiceManager.HandleException(this, ex);
            invalidControl = true;
          }
        }
        finally
        {
          creatingHostedControl = false;
        }
      }
    }
    
    /// <summary>
    /// A docked window notifies its parent window content that its first detail got focus; a tabbed
    /// window is shown if needed and activated. A docking window without a parent window content
    /// gets neither.
    /// </summary>
    private void Focus()
	{
      if (content.ParentWindowContent != null)
        content.ParentWindowContent.WindowDetailGotFocus(content.ParentWindowContent.WindowDetails[0]);
	  else if (!Linkable)
	  {
        if (!Visible)
          GenerateDocumentPage();
		base.Activate();
	  }
	}
    
    /// <summary>
    /// Passes focus from the placeholder on to the hosted control once its handle exists.
    /// </summary>
    private void contentControl_GotFocus(object sender, EventArgs e)
    {
      if (hostedControl != null && hostedControl.IsHandleCreated)
        hostedControl.Focus();
    }
    
    private void contentControl_VisibleChanged(object sender, EventArgs e)
    {
      // Creates the hosted control the first time the placeholder becomes visible, except while a
      // layout is loading or the service is unloading.
      if (!StudioLayoutManager.IsLoading && (sender as Control).Visible && !windows.Unloading && hostedControl == null)
      {
        CreateHostedControl();

        IToolWindowControl tw = hostedControl as IToolWindowControl;
        // The control gets an activation notice only when this window is not already the active
        // one.
        if (tw != null && ((Control) sender).Visible && windows.ActiveWindow != this && !StudioLayoutManager.IsLoading)
          tw.OnToolWindowActivated();
      }
    }
    
    /// <summary>
    /// Keeps Visibility in step with the docking state: hidden gives Hidden, visible and listed in
    /// any active UI context gives PerContext, otherwise Visible. For example, a visible window
    /// listed in the second of two active contexts gets PerContext.
    /// </summary>
    private void ContentVisibleChanged(Content c, EventArgs cea)
    {
      if (!innerVisibleChanging)
        if (c == content)
        {
          bool f = false;
          IUIContextCollection activeContexts = ServiceManager.UIContexts.ActiveContexts;
          if (!Visible)
          {
            Visibility = WindowVisibility.Hidden;
          }
          else
          {
            foreach (IUIContext ctx in activeContexts)
            {
              // The flag is reset for each context, and the outer loop stops as soon as one
              // context lists this window.
              f = false;
              for (int i = 0; i < ctx.ToolWindows.Count; i++)
                if (ctx.ToolWindows[i] == this)
                {
                  f = true;
                  break;
                }
              if (f)
                break;
            }

            if (f)
              Visibility = WindowVisibility.PerContext;
            else
              Visibility = WindowVisibility.Visible;
          }
        }
    }
    
    /// <summary>
    /// Activation reported by the hosted control focuses the window unless it is already active.
    /// </summary>
    private void ControlActivate(object sender, EventArgs e)
    {
      if (windows.ActiveWindow != this)
        Focus();
    }
      
    private void floatingSizeChanged(object senderControl, EventArgs e)
    {
      IToolWindowControl tw = senderControl as IToolWindowControl;
      if (tw != null)
      {
        // An empty size carries no floating size and is ignored; any other size is stored by the
        // window service.
        if (tw.FloatingSize == Size.Empty)
          return;
          
        windows.SetFloatingSize(this, tw.FloatingSize);
      }
    }
    
    /// <summary>
    /// Returns false when the window is not auto-hidden or its stub or page cannot be found;
    /// otherwise it clicks the page to activate it or hovers it to show it, and returns true.
    /// </summary>
    private bool ShowAutoHiddenWindow(bool activate)
    {
      if (!AutoHides || content == null || content.AutoHidePanel == null)
        return false;
     
      TabStub stub = content.AutoHidePanel.TabStubForContent(content);
      TabPage page = content.AutoHidePanel.TabPageForContent(content);

      if (stub == null || page == null)
        return false;
        
      if (activate)
        content.AutoHidePanel.OnPageClicked(stub, stub.TabPages.IndexOf(page));
      else
        content.AutoHidePanel.OnPageOver(stub, stub.TabPages.IndexOf(page));

      return true;
    }    

		private void content_PropertyChanged(Content obj, Content.Property prop)
		{
			// A tabbed window mirrors a full title change into a shortened tab title, a full
			// tooltip and the main form caption.
			if (documentPage != null && prop == Content.Property.FullTitle)
			{
				documentPage.Title = MiscUtils.GetShortCaption(obj.FullTitle, DocumentManager);
				Caption = obj.FullTitle;
				documentPage.ToolTip = obj.FullTitle;
				windows.MainForm.UpdateCaption();
			}
		}
    #endregion
  }

  #endregion StudioToolWindow
  
  
  #region StudioEditWindow

  /// <summary>
  /// Document window: a tab page holding a DocumentHostControl that shows the document's views.
  /// </summary>
  internal sealed class StudioEditWindow: StudioWindow, IDocumentWindow
  {
    private DocumentHostControl documentHostControl;
    private EventHandler controlActivateHandler;
    private IDocument document;
    
    public StudioEditWindow(StudioWindowService windows, IDocument document): base(windows)
    {
      this.document = document;

      // The document keeps a back reference to this window.
      document.Window = this;

      documentPage = new TabPage();
      documentPage.Font = WinUtils.FontTahoma;
      DocumentPageCreated();
      OnDocumentStateChanged();
      documentPage.Tag = this;
      documentHostControl = new DocumentHostControl(document);
      documentHostControl.TabStop = true;
      controlActivateHandler = new EventHandler(ControlActivate);

      // The host is kept in loading state while the views are opened, and the finally block always
      // clears it.
      documentHostControl.IsLoading = true;
      try
      {
        // Only visible views with a control are opened; the view whose name equals the document's
        // InitialView becomes active.
        for (int i = 0; i < document.Views.Count; i++)
        {
          IDocumentView view = document.Views[i];
          if (view.Visible && view.Control != null)
          {
            documentHostControl.OpenView(view);
            if (document.InitialView == view.Name)
              documentHostControl.ActiveView = view;
          }
        }
      }
      finally
      {
        documentHostControl.IsLoading = false;
      }

      Debug.Assert(documentHostControl.ActiveView != null, "ActiveView == null");

      documentPage.Controls.Add(documentHostControl);
      UpdateDocumentPageImage();

      TabControl tabControl = DocumentManager.ActiveLeaf.TabControl;
      // When the leaf has no pages, page selection is disabled while the first page is inserted
      // and then enabled again.
      if (tabControl.TabPages.Count == 0)
        tabControl.EnableSelectPage = false;
      DocumentManager.ActiveLeaf.TabPages.Insert(0, documentPage);
      if (!tabControl.EnableSelectPage)
        tabControl.EnableSelectPage = true;
    }

    #region IWindow members

    /// <summary>
    /// Removes the page from the document manager first, then disposes the host control and the
    /// page and drops the references.
    /// </summary>
    public override void Dispose()
    {
      DocumentPageRemoved();
      documentHostControl.Dispose();
      documentPage.Dispose();

      document = null;
      documentHostControl = null;
      documentPage = null;
      
      GC.SuppressFinalize(this);
    }

    public override string Caption
    {
      get { return documentPage.Title; }
      set { }
    }

    public override bool Visible
    {
      get { return documentPage.Visible; }
      set { documentPage.Visible = value; }
    }

    #endregion

    #region IDocumentWindow members

    public IDocument Document
    {
      get { return document; }
    }
    public IDocumentView ActiveView
    {
      get { return documentHostControl.ActiveView; }
      // Setting the same view does nothing; a null view is rejected, and a hidden view or one
      // without a control is opened through the document first.
      set
      {
        if (documentHostControl.ActiveView != value)
        {
          if (value == null)
            throw new ArgumentException("The active document view cannot be NULL.", "value");

          if (!value.Visible || value.Control == null)
            document.OpenView(value);

          documentHostControl.ActiveView = value;
        }
      }
    }
    public IHierarchy Hierarchy
    {
      get { return document.Hierarchy; }
    }
    public INode Item
    {
      get { return document.Item; }
    }
    public bool DrawBorders
    {
      get { return documentHostControl.DrawBorders; }
      set { documentHostControl.DrawBorders = value; }
    }

    #endregion

    /// <summary>
    /// The active view is saved and set again in the finally block, even when activation throws;
    /// activation targets the view's control, or the page when no view is active.
    /// </summary>
    public override void Activate()
    {
      IDocumentView activeView = ActiveView;
      try
      {
        InternalActivate(ActiveView != null ? (Control) ActiveView.Control : documentPage);
      }
      finally
      {
        ActiveView = activeView;
      }
    }
    public void OnViewOpen(IDocumentView view)
    {
      documentHostControl.OpenView(view);
    }
    public void CloseView(IDocumentView view)
    {
      documentHostControl.CloseView(view);
    }
    public void OnDocumentStateChanged()
    {
      // The short caption gets a trailing asterisk when modified, so "Query1" becomes "Query1*"
      // before the mnemonic handling.
      string title = MiscUtils.GetShortCaption(document.Name, DocumentManager);
      if (document.Modified)
        title += "*";

      documentPage.Title = FileUtils.DuplicateMnemonicChar(title);

      // File-backed documents show their moniker, plus the read-only caption when read-only;
      // others show their name.
      if (document is IPersistFileFormat)
        documentPage.ToolTip = document.Moniker + (document.ReadOnly ? " " + ShellSR.CaptionReadOnly : String.Empty);
      else
        documentPage.ToolTip = document.Name;
          
      UpdateDocumentPageImage();
      windows.MainForm.UpdateCaption();
    }
    public void OnDocumentClosed()
    {
      // The active view's UI context is turned off before the tab and the window registration go
      // away.
      if (ActiveView != null)
      {
        ServiceManager.UIContexts.SetUIContextActive(ActiveView.UIContext, false);
      }
          
      RemoveTabWindow();
      windows.Remove(this);

      // If a tool window is active and this was the active document, the first document window in
      // the window stack supplies the new active document.
      if (windows.ActiveWindow is IToolWindow && this.Document == ServiceManager.Documents.ActiveDocument)
        foreach (IWindow window in windows.WindowStack)
          if (window is IDocumentWindow)
          {
            IDocument document = ((IDocumentWindow) window).Document;
            ServiceManager.Documents.ActiveDocument = document;
            break;
          }
    }
    public override void Close()
    {
      // Closing goes through the document service with SaveOptions.None; the tab itself is removed
      // later in OnDocumentClosed.
      ServiceManager.Documents.CloseDocuments(new IDocument[] {document}, SaveOptions.None);
    }
    public void SwapViews(IDocumentView view1, IDocumentView view2)
    {
      documentHostControl.SwapViews(view1, view2);
    }
    private void UpdateDocumentPageImage()
    {
      int imageId = document.ImageId;
      // A negative image id leaves the page's current image unchanged.
      if (imageId >= 0)
        documentPage.Image = ServiceManager.Images.GetImage(imageId);
    }
    private void ControlActivate(object sender, EventArgs e)
    {
      if (windows.ActiveWindow != this)
        Activate();
    }
  }

  #endregion StudioEditWindow

  /// <summary>
  /// Docking manager that uses localized show and hide texts and a custom context menu for tool
  /// windows.
  /// </summary>
  internal sealed class StudioDockingManager: DockingManager
  {
    public StudioDockingManager(ContainerControl container, VisualStyle vs): base(container, vs)
    {
      TextShowAll = StringsRes.DockingManager_ShowAll;
      TextHideAll = StringsRes.DockingManager_HideAll;
    }

    public override void OnShowContextMenu(ContentCollection cc, Point screenPos)
    {
      ContextMenuStrip menu = new ContextMenuStrip();
      ContentCollection cCollection = new ContentCollection();
      StudioToolWindow window;
      // Insertion sort by Order: each content goes before the first entry with a larger Order, so
      // equal orders keep their original sequence; orders 3, 1, 2 come out as 1, 2, 3.
      foreach (Content c in Contents)
      {
        int n = cCollection.Count;
        int k = 0;
        for (; k < n; k++)
          if (c.Order < cCollection[k].Order)
            break;
        cCollection.Insert(k, c);
      }
      // The check marks describe the active tool window; Dockable and Tabbed are always checked
      // opposite to each other.
      window = ServiceManager.Windows.ActiveWindow as StudioToolWindow;
      
      ToolStripMenuItem mi = new ToolStripMenuItem(ShellSR.AppWindowService_Hide, null, new EventHandler(Content_Hide));
      menu.Items.Add(mi);

      mi = new ToolStripMenuItem(ShellSR.AppWindowService_Dockable, null, new EventHandler(Content_DockableChange));
      if (window != null)
        mi.Checked = window.Linkable;
      menu.Items.Add(mi);
         
      mi = new ToolStripMenuItem(ShellSR.AppWindowService_Tabbed, null, new EventHandler(Content_TabbedChange));
      if (window != null)
        mi.Checked = !window.Linkable;
      menu.Items.Add(mi);
         
      mi = new ToolStripMenuItem(ShellSR.AppWindowService_AutoHide, null, new EventHandler(Content_AutoHideChange));
      if (window != null)
        mi.Checked = window.AutoHides;
      menu.Items.Add(mi);

      // The menu is shown only when OnContextMenu returns true.
      if (OnContextMenu(cc, menu))
        menu.Show(screenPos);
    }
    
    private void Content_Hide(object sender, EventArgs e)
    {
      StudioToolWindow window = ServiceManager.Windows.ActiveWindow as StudioToolWindow;
      // The content is hidden only when the active tool window's content belongs to this manager's
      // contents.
      if (sender is ToolStripMenuItem && window != null)
        foreach (Content c in Contents)
          if (c == window.Content)
          {
            HideContent(c);
            break;
          }
    }
    private void Content_DockableChange(object sender, EventArgs e)
    {
		StudioToolWindow window = ServiceManager.Windows.ActiveWindow as StudioToolWindow;
		// The Linkable setter moves the window between modes, so the item only acts when the mode
		// actually changes.
		if (sender is ToolStripMenuItem && window != null)
			if (!window.Linkable)
				window.Linkable = true;
    }  
    private void Content_TabbedChange(object sender, EventArgs e)
    {
      StudioToolWindow window = ServiceManager.Windows.ActiveWindow as StudioToolWindow;
      if (sender is ToolStripMenuItem && window != null)
        if (window.Linkable)
		  window.Linkable = false;
    }    
    private void Content_AutoHideChange(object sender, EventArgs e)
    {
      StudioToolWindow window = ServiceManager.Windows.ActiveWindow as StudioToolWindow;
      // Toggles auto-hide; the AutoHides setter ignores tabbed windows.
      if (sender is ToolStripMenuItem && window != null)
        window.AutoHides = !window.AutoHides;
    }    
  }
}
