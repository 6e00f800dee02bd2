/*
 * Manages the shell's tool windows and document windows. Tool windows live in a docking manager,
 * and document windows live in a lazily created tabbed-groups control inside the docking inner
 * area. Initialize wires docking events, options and the shell's window commands. The document
 * manager is built on first use, together with a most-recently-used window stack. That stack feeds
 * the numbered recent-window commands, Ctrl+Tab style switching through SwitchDocument and the key
 * hooks, and the choice of the next page when one closes. BeginLayout and EndLayout bracket layout
 * changes. They save and later restore which tool windows sit as tabs among the documents, and
 * they freeze redrawing of the docking container in between.
 */
namespace Devart.Shell.Studio
{
	using System;
	using System.Globalization;
	using System.Collections.Generic;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using Devart.Shell;
	using Devart.Shell.Controls;
	using Devart.Shell.Utils;
	using Devart.Common;

	using DevExpress.XtraBars;

	using Crownwood.DotNetMagic.Controls;
	using Crownwood.DotNetMagic.Docking;

	using TabControl = Crownwood.DotNetMagic.Controls.TabControl;
	using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

	public sealed class StudioWindowService : WindowService, IStudioWindowService
	{
		/// <summary>
		/// Standard Win32 message that turns a window's redrawing off (wParam 0) or back on (wParam
		/// 1); BeginLayout and EndLayout send it to the docking container.
		/// </summary>
		private const int WM_SETREDRAW = 0x000B;
		private const int WM_KEYDOWN = 0x0100;
		/// <summary>
		/// ShowWindow command that shows a window without activating it, so re-showing windows does
		/// not steal focus.
		/// </summary>
		private const int SW_SHOWNA = 8;

		private IMainForm mainForm;
		private BarManager barManager;
		private Crownwood.DotNetMagic.Docking.DockingManager dockingManager;
		private TabbedGroups documentManager;
		private ToolTip toolTip;
		/// <summary>
		/// Cached result of the AutoHideAll property; new tool windows copy it in CreateToolWindow
		/// so they match the current mode.
		/// </summary>
		private bool autoHideAll;
		/// <summary>
		/// Set while Ctrl is held, as reported by the shortcut hooks; releasing it reorders the
		/// recent-window stack through the ControlPressed setter.
		/// </summary>
		private bool controlPressed;
		/// <summary>
		/// True only while SwitchDocument activates a window during a held-Ctrl cycle, so
		/// UpdateWindowStack leaves the stack order alone until Ctrl is released.
		/// </summary>
		private bool noStackChange;
		/// <summary>
		/// Makes documentManager_PageGotFocus ignore focus changes while RestoreTabbedWindows
		/// toggles many pages.
		/// </summary>
		private bool suppressPageGotFocus;
		private bool unloading;
		private IWindow oldActiveWindow;
		private bool oldActiveWindowVisible;
		/// <summary>
		/// Nesting depth of BeginLayout calls; only the outermost Begin and the matching last End
		/// do the real work.
		/// </summary>
		private int layoutCounter;
		private ImageList imageList;
		/// <summary>
		/// Maps each RecentWindowN command to its N, which is the position it reads in windowStack.
		/// </summary>
		private Hashtable commandToRecentWindow;
		/// <summary>
		/// Maximum number of recent-window commands shown, read from the Shell option
		/// WindowMenuItemsCount.
		/// </summary>
		private int recentWindowsDisplayCount;
		/// <summary>
		/// Most-recently-used order of windows, with index 0 the most recent; it stays null until
		/// CreateDocumentManager runs.
		/// </summary>
		private ArrayList windowStack;
		/// <summary>
		/// Position reached in windowStack by repeated Next/PrevDocument while Ctrl is held; key-up
		/// with Ctrl released resets it to 0.
		/// </summary>
		private int tabPressedCount;
		private Hashtable icons = new Hashtable();

		public StudioWindowService()
		{
		}

		protected override void Initialize()
		{
			// The base setup runs first so the inherited window list and state exist before
			// handlers are registered.
			base.Initialize();

			this.imageList = new ImageList();
			this.imageList.ColorDepth = ColorDepth.Depth32Bit;
			this.imageList.ImageSize = new Size(16, 16);
			this.imageList.TransparentColor = Color.Fuchsia;

			// Everything below depends on the main form; without it the service stays unwired and
			// no commands are registered.
			this.mainForm = ServiceManager.GetService(typeof(IMainForm)) as IMainForm;

			if (this.mainForm != null)
			{
				this.barManager = (BarManager)this.mainForm.BarManager;
				this.toolTip = this.mainForm.ToolTip;

				ServiceManager.VisualStyle.StyleChanged += new EventHandler(this.VisualStyleChanged);

				// The docking manager's style is derived from the current visual style and kept in
				// sync later by VisualStyleChanged.
				this.dockingManager = new StudioDockingManager(this.mainForm.DockingContainer,
					ControlsHelper.GetDotNetMagicStyle(ServiceManager.VisualStyle.Style));
				this.dockingManager.InnerControl = this.mainForm.DockingInnerControl;
				this.dockingManager.InnerMinimum = new Size(50, 50);
				this.dockingManager.OuterControl = this.mainForm.DockingOuterControl;
				this.dockingManager.AllowRedocking = true;
				this.dockingManager.AllowResize = true;
				this.dockingManager.InsideFill = false;

				this.dockingManager.ContentAutoHideClosed += new DockingManager.ContentHandler(this.dockingManager_ContentAutoHideClosed);
				this.dockingManager.ContentHidden += new DockingManager.ContentHiddenHandler(this.dockingManager_ContentHidden);
				this.dockingManager.ContentHiding += new DockingManager.ContentHidingHandler(this.dockingManager_ContentHiding);
				this.dockingManager.DoubleClickDock += new DockingManager.DoubleClickDockHandler(this.dockingManager_DoubleClickDock);
				this.dockingManager.FloatingFormActivated += new DockingManager.FloatingFormHandler(this.dockingManager_FloatingFormActivated);
				this.dockingManager.WindowActivated += new DockingManager.WindowHandler(this.dockingManager_WindowActivated);
				this.dockingManager.LayoutChanged += new EventHandler(this.dockingManager_LayoutChanged);

				ServiceManager.ServiceCreated +=new ServiceCreatedEventHandler(this.ServiceManager_ServiceCreated);
				ServiceManager.Shell.ModulesUnloading += new ModulesUnloadingEventHandler(this.Shell_BeforeIdeClosed);

				// Runs the options handler once by hand so recentWindowsDisplayCount holds the
				// current value before any change event arrives.
				this.Options_OptionsChanged("Shell");
				ServiceManager.Options.OptionsChanged += new OptionsChangedEventHandler(this.Options_OptionsChanged);

				ICommandTarget commandTarget = ServiceManager.UIShell as ICommandTarget;
				ICommandService commandService = ServiceManager.Commands;
				
				// Probes RecentWindow0, RecentWindow1 and so on in the Standard group. It stops at
				// the first missing name, so the number of recent-window slots equals the count of
				// consecutively numbered commands that exist.
				int index = 0;
				this.commandToRecentWindow = new Hashtable();
				for (; ; )
				{
					ICommand command = commandService.FindCommand("RecentWindow" + index, "Standard");
					if (command == null)
					{
						break;
					}
					commandTarget.RegisterCommandHandlers(command.Name, command.Group,
						new CommandHandler(this.RecentWindow_Invoke),
						new CommandHandler(this.RecentWindow_Update));
					this.commandToRecentWindow.Add(command, index);
					index++;
				}

				commandTarget.RegisterCommandHandlers("Close", "Standard",
					new CommandHandler(this.WindowCloseDocumentWindow_Invoke),
					new CommandHandler(this.WindowCloseDocumentWindow_Update));
				commandTarget.RegisterCommandHandlers("CloseAllButThis", "Standard",
					new CommandHandler(this.WindowCloseAllButThis_Invoke),
					new CommandHandler(this.WindowCloseAllButThis_Update));
				commandTarget.RegisterCommandHandlers("HideWindow", "Standard",
					new CommandHandler(this.WindowHide_Invoke),
					new CommandHandler(this.WindowHide_Update));
				commandTarget.RegisterCommandHandlers("Dockable", "Standard",
					new CommandHandler(this.WindowDockable_Invoke),
					new CommandHandler(this.WindowDockable_Update));
				commandTarget.RegisterCommandHandlers("Tabbed", "Standard",
					new CommandHandler(this.WindowTabbed_Invoke),
					new CommandHandler(this.WindowTabbed_Update));
				commandTarget.RegisterCommandHandlers("AutoHide", "Standard",
					new CommandHandler(this.WindowAutoHide_Invoke),
					new CommandHandler(this.WindowAutoHide_Update));
				commandTarget.RegisterCommandHandlers("AutoHideAll", "Standard",
					new CommandHandler(this.WindowAutoHideAll_Invoke),
					new CommandHandler(this.WindowAutoHideAll_Update));
				commandTarget.RegisterCommandHandlers("NewHorizontalGroup", "Standard",
					new CommandHandler(this.WindowNewHorizontalGroup_Invoke),
					new CommandHandler(this.WindowTabbedGroup_Update));
				commandTarget.RegisterCommandHandlers("NewVerticalGroup", "Standard",
					new CommandHandler(this.WindowNewVerticalGroup_Invoke),
					new CommandHandler(this.WindowTabbedGroup_Update));
				commandTarget.RegisterCommandHandlers("NextGroup", "Standard",
					new CommandHandler(this.WindowNextGroup_Invoke),
					new CommandHandler(this.WindowTabbedGroup_Update));
				commandTarget.RegisterCommandHandlers("PreviousGroup", "Standard",
					new CommandHandler(this.WindowPreviousGroup_Invoke),
					new CommandHandler(this.WindowTabbedGroup_Update));
				commandTarget.RegisterCommandHandlers("CloseAllWindows", "Standard",
					new CommandHandler(this.WindowCloseAll_Invoke),
					new CommandHandler(this.WindowWindows_Update));
				commandTarget.RegisterCommandHandlers("Windows", "Standard",
					new CommandHandler(this.WindowWindows_Invoke),
					new CommandHandler(this.WindowWindows_Update));
				// Next and previous document share one handler that tells them apart by command
				// name; they have no update handler.
				commandTarget.RegisterCommandHandlers("NextDocument", "Standard",
					new CommandHandler(this.SwitchDocument_Invoke),
					null);
				commandTarget.RegisterCommandHandlers("PrevDocument", "Standard",
					new CommandHandler(this.SwitchDocument_Invoke),
					null);
				commandTarget.RegisterCommandHandlers("Prominent", "Standard",
					new CommandHandler(this.WindowProminent_Invoke),
					new CommandHandler(this.WindowProminent_Update));
				commandTarget.RegisterCommandHandlers("Rebalance", "Standard",
					new CommandHandler(this.WindowRebalance_Invoke),
					new CommandHandler(this.WindowRebalance_Update));
			}
		}

		protected override IToolWindow CreateToolWindow(Guid windowId, Guid moduleId, string caption, Image icon)
		{
			// The new window takes the current auto-hide-all mode and is added to the service's
			// list before it is returned.
			StudioToolWindow window = new StudioToolWindow(this, windowId, moduleId, caption, icon);
			window.AutoHides = this.autoHideAll;
			this.List.Add(window);
			return window;
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			// Keeps the recent-window stack free of windows that have been removed from the
			// service's list.
			this.RemoveWindowFromStack(value);
		}

		internal override void SetFloatingSize(IToolWindow toolWindow, Size wdSize)
		{
			// When the tool window's control sits in a floating form, that form is resized
			// directly; otherwise only the stored floating size changes, and it applies the next
			// time the window floats.
			Control control = toolWindow.HostedControl;
			Form form = control.FindForm() as FloatingForm;
			if (form != null)
			{
				// A zero height or width means "leave unchanged". The height adds a tool-window
				// caption, so a requested 200 becomes 200 plus the caption height for the form.
				// The width only ever grows the form, and only when the current client width is
				// smaller than requested.
				if (wdSize.Height != 0)
				{
					form.Height = wdSize.Height + SystemInformation.ToolWindowCaptionHeight;
				}
				if (wdSize.Width != 0 && form.ClientSize.Width < wdSize.Width)
				{
					form.Width = wdSize.Width;
				}
			}
			else
			{
				SetToolWindowSize(toolWindow as StudioToolWindow, wdSize);
			}
		}

		internal ImageList ImageList
		{
			get { return this.imageList; }
		}

		internal ArrayList WindowStack
		{
			get { return this.windowStack; }
		}

		/// <summary>
		/// Reading this rescans the windows: it is true when every StudioToolWindow auto-hides, and
		/// also when there are none. Setting it to a different value pushes the value to every
		/// StudioToolWindow.
		/// </summary>
		private bool AutoHideAll
		{
			get
			{
				this.autoHideAll = true;
				for (int index = 0; index < this.InnerList.Count; index++)
				{
					StudioToolWindow window = this.InnerList[index] as StudioToolWindow;
					if (window != null && !window.AutoHides)
					{
						this.autoHideAll = false;
						break;
					}
				}
				return this.autoHideAll;
			}
			set
			{
				if (this.autoHideAll != value)
				{
					this.autoHideAll = value;
					for (int index = 0; index < this.InnerList.Count; index++)
					{
						StudioToolWindow window = this.InnerList[index] as StudioToolWindow;
						if (window != null)
						{
							window.AutoHides = this.autoHideAll;
						}
					}
					// Turning auto-hide on slides tool windows away, so focus moves to the active
					// document or to the main form.
					if (this.autoHideAll)
					{
						this.OnToolWindowHidden();
					}
				}
			}
		}

		private bool ControlPressed
		{
			get { return this.controlPressed; }
			// Only a real change reorders the stack. Releasing Ctrl after cycling moves the
			// finally selected page to the top of windowStack.
			set
			{
				if (this.controlPressed != value)
				{
					this.controlPressed = value;
					this.UpdateWindowStack();
				}
			}
		}

		internal bool Unloading
		{
			get { return this.unloading; }
		}

		private List<TabControl> tabControls = new List<TabControl>();

		/// <summary>
		/// Builds the tabbed document area and the recent-window stack together, so windowStack is
		/// non-null exactly when documentManager exists. BeginInit and EndInit bracket the setup so
		/// the control applies the settings as one batch.
		/// </summary>
		private void CreateDocumentManager()
		{
			this.windowStack = new ArrayList();

			this.documentManager = new TabbedGroups();
			((System.ComponentModel.ISupportInitialize)(this.documentManager)).BeginInit();
			this.documentManager.Dock = DockStyle.Fill;
			this.documentManager.IDE2005StyleNormal = IDE2005Style.Flat;
			this.documentManager.IDE2005StyleProminent = IDE2005Style.Flat;
			this.documentManager.IDE2005StyleSelected = IDE2005Style.Flat;
			this.documentManager.OfficeStyleNormal = OfficeStyle.HeavyRoundedTab;
			this.documentManager.OfficeStyleProminent = OfficeStyle.HeavyRoundedTab;
			this.documentManager.OfficeStyleSelected = OfficeStyle.HeavyRoundedTab;
			// The library's own shortcuts are cleared, so these actions run only through the
			// shell's registered commands.
			this.documentManager.CloseShortcut = Keys.None;
			this.documentManager.ProminentShortcut = Keys.None;
			this.documentManager.ProminentShortcut = Keys.None;
			this.documentManager.RebalanceShortcut = Keys.None;
			this.documentManager.MovePreviousShortcut = Keys.None;
			this.documentManager.MoveNextShortcut = Keys.None;
			this.documentManager.SplitVerticalShortcut = Keys.None;
			this.documentManager.SplitHorizontalShortcut = Keys.None;
			this.documentManager.Font = Devart.Shell.Utils.WinUtils.FontTahoma;
			this.documentManager.Style = this.dockingManager.Style;
			// Starts hidden; CreateDocumentWindow makes it visible when the first document window
			// is needed.
			this.documentManager.Visible = false;
			this.documentManager.TabControlCreated += new TabbedGroups.TabControlCreatedHandler(this.documentManager_TabControlCreated);
			this.documentManager.TabControlRemoved += new TabbedGroups.TabControlRemovedHandler(this.documentManager_TabControlRemoved);
			this.documentManager.PageChanged += new TabbedGroups.PageChangeHandler(this.documentManager_PageChanged);
			this.documentManager.PageRemoving += new TabbedGroups.PageRemovingHandler(this.documentManager_PageRemoving);
			this.documentManager.PageCloseRequest += new TabbedGroups.PageCloseRequestHandler(this.documentManager_PageCloseRequest);
			this.documentManager.PageContextMenu += new TabbedGroups.PageContextMenuHandler(this.documentManager_PageContextMenu);
			this.mainForm.DockingInnerControl.Controls.Add(this.documentManager);
			((System.ComponentModel.ISupportInitialize)(this.documentManager)).EndInit();

			ServiceManager.Documents.DocumentClosed += new DocumentEventHandler(this.Documents_DocumentClosed);
		}
		
		/// <summary>
		/// The condition picks visible, docked (not auto-hidden) tool windows whose control has not
		/// been created yet and whose content is the selected one in its tabbed group. Reading
		/// HostedControl for these is the only action; the value is discarded.
		/// </summary>
		private void ForceVisibleToolWindowControlCreation()
		{
			for (int index = 0; index < this.Count; index++)
			{
				IToolWindow window = this[index] as IToolWindow;
				if (window != null && !window.AutoHides && !window.IsControlCreated &&
					window.Visible && ((StudioToolWindow)window).Content.ParentWindowContent.CurrentContent ==
					((StudioToolWindow)window).Content)
				{
					object t = window.HostedControl;
				}
			}
		}

		/// <summary>
		/// Records, for every tool window, whether it currently sits as a tab among the documents
		/// (not Linkable) and whether it is visible. Tabbed ones are then moved out of the document
		/// area, so a layout change sees only dockable windows. RestoreTabbedWindows reads these
		/// flags back.
		/// </summary>
		private void SaveTabbedWindows()
		{
			this.dockingManager.SurpressVisibleEvents++;
			IWindow oldActiveWindow = this.ActiveWindow;
			// Events are suppressed and the active window is put back in finally, so moving the
			// tabbed windows out does not leave a different window active or fire activation
			// handlers.
			this.suppressEvents = true;
			try
			{
				for (int index = 0; index < this.Count; index++)
				{
					StudioToolWindow window = this[index] as StudioToolWindow;
					if (window != null)
					{
						if (!window.Linkable)
						{
							window.Content.Tabbed = true;
							window.Content.TabbedVisible = window.Visible;
							window.SetLinkableInvisible();
						}
						else
						{
							window.Content.Tabbed = false;
						}
					}
				}
			}
			finally
			{
				this.ActiveWindow = oldActiveWindow;
				this.suppressEvents = false;
				this.dockingManager.SurpressVisibleEvents--;
			}
		}

		/// <summary>
		/// Merges a requested size into the content's stored floating size, and zero components
		/// keep the stored value. For example, a stored 300x200 with a request of 0x400 becomes
		/// 300x400.
		/// </summary>
		private static void SetToolWindowSize(StudioToolWindow toolWindow, Size size)
		{
			Size newSize = toolWindow.Content.FloatingSize;

			if (size.Height != 0)
			{
				newSize.Height = size.Height;
			}
			if (size.Width != 0)
			{
				newSize.Width = size.Width;
			}
			toolWindow.Content.FloatingSize = newSize;
		}

		/// <summary>
		/// Moves the window of the active document tab to the front of windowStack. For example,
		/// [A,B,C] with C selected becomes [C,A,B]. Remove before Insert keeps each window in the
		/// stack once.
		/// </summary>
		private void UpdateWindowStack()
		{
			if (this.documentManager != null)
			{
				IWindow window;

				TabPage selectedPage = this.documentManager.ActiveTabPage;
				if (!this.noStackChange && this.windowStack != null && selectedPage != null)
				{
					window = selectedPage.Tag as IWindow;

					this.windowStack.Remove(window);
					this.windowStack.Insert(0, window);
				}
			}
		}

		/// <summary>
		/// Hands focus away from a tool window that just vanished. It goes to the active document
		/// window when there is one; otherwise activation is cleared and the main form takes focus.
		/// </summary>
		private void OnToolWindowHidden()
		{
			IWindow previousWindow = this.ActiveDocumentWindow;

			if (previousWindow != null)
			{
				previousWindow.Activate();
			}
			else
			{
				this.ActiveWindow = null;
				((Form)this.mainForm).Focus();
			}
		}

		#region Properties

		public override WindowsLayout Layout
		{
			get
			{
				return StudioLayoutManager.Layout;
			}
			set
			{
				StudioLayoutManager.Layout = value;
				// The caption is refreshed, presumably because it shows the layout; only the call
				// is certain here.
				this.mainForm.UpdateCaption();
			}
		}

		/// <summary>
		/// The base service's answer wins. Otherwise it falls back to the window tagged on the
		/// selected tab of the active tab group, which can also be a tool window that is tabbed
		/// among the documents.
		/// </summary>
		public override IWindow ActiveDocumentWindow
		{
			get
			{
				IWindow window = base.ActiveDocumentWindow;
				if (window != null)
				{
					return window;
				}
				else
				{
					if (this.documentManager != null)
					{
						if (this.documentManager.ActiveLeaf != null)
						{
							TabControl tabControl = documentManager.ActiveLeaf.TabControl;
							if (tabControl != null && tabControl.SelectedTab != null)
							{
								return (IWindow)tabControl.SelectedTab.Tag;
							}
						}
					}
					return null;
				}
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// A null document yields null. A document that already has an edit window gets that window
		/// back unchanged. Otherwise the document is registered with the document service before
		/// the window is built, because the window constructor takes the document.
		/// </summary>
		public override IDocumentWindow CreateDocumentWindow(IDocument document)
		{
			if (document == null)
			{
				return null;
			}
			else
			{
				if (this.documentManager == null)
				{
					this.CreateDocumentManager();
				}
				documentManager.Visible = true;

				StudioEditWindow window = document.Window as StudioEditWindow;

				if (window == null)
				{
					ServiceManager.Documents.Add(document);
					try
					{
						window = new StudioEditWindow(this, document);
					}
					catch
					{
						if (ServiceManager.Documents.Contains(document))
							ServiceManager.Documents.Remove(document);
						throw;
					}

					documentManager.Visible = true;

					// The new window is activated before it joins the list and before the created
					// event fires.
					window.Activate();
					this.List.Add(window);
					this.OnWindowCreated(window);
				}

				return window;
			}
		}

		/// <summary>
		/// Makes another instance of an existing tool window kind: the first window found with this
		/// id supplies module, caption and icon. Returns null when no such window exists yet.
		/// </summary>
		public override IToolWindow CreateToolWindow(Guid windowId)
		{
			StudioToolWindow toolWindow = this.FindToolWindow(windowId) as StudioToolWindow;
			if (toolWindow == null)
				return null;

			toolWindow = new StudioToolWindow(this, windowId, toolWindow.ModuleId, toolWindow.Caption, toolWindow.Icon);
			this.List.Add(toolWindow);
			return toolWindow;
		}

		public override void Unload()
		{
			// The flag is exposed through Unloading so other parts of the shell can tell shutdown
			// is under way.
			this.unloading = true;

			IVisualStyleService visualStyleService = ServiceManager.TryGetService<IVisualStyleService>();
			if (visualStyleService != null)
			{
				visualStyleService.StyleChanged -= new EventHandler(this.VisualStyleChanged);
			}
			if (this.mainForm != null)
			{
				// Only tool windows are disposed here; document windows are left to their
				// documents.
				foreach (IWindow window in this)
					if (window is IToolWindow)
						((IToolWindow)window).Dispose();
			}
		}

		public object DockingManager
		{
			get { return this.dockingManager; }
		}

		public object DocumentManager
		{
			get
			{
				// Reading this property is enough to create the document area and the window
				// stack.
				if (this.documentManager == null)
					this.CreateDocumentManager();
				return this.documentManager;
			}
		}

		public IMainForm MainForm
		{
			get { return this.mainForm; }
		}

		/// <summary>
		/// Calls nest: Begin, Begin, End leaves the counter at 1 and changes nothing, and only the
		/// final End restores. Each BeginLayout needs a matching EndLayout.
		/// </summary>
		public void BeginLayout()
		{
			if (this.layoutCounter == 0)
			{
				this.oldActiveWindow = ActiveWindow;
				// The previous window is remembered as worth re-activating only if it is a visible
				// document window. EndLayout also checks tool windows again, in case they are
				// visible after the layout.
				this.oldActiveWindowVisible = (this.oldActiveWindow is IDocumentWindow) && this.oldActiveWindow.Visible;

				this.dockingManager.SurpressVisibleEvents++;
				this.SaveTabbedWindows();
				// Redrawing of the docking container stops until EndLayout sends WM_SETREDRAW with
				// 1, which avoids flicker while windows are moved.
				UnsafeNativeMethods.SendMessage(this.mainForm.DockingContainer.Handle, WM_SETREDRAW, 0, 0);
				this.suppressEvents = true;
			}
			this.layoutCounter++;
		}

		public void EndLayout()
		{
			if (this.layoutCounter > 0)
			{
				this.layoutCounter--;
			}
			if (this.layoutCounter == 0)
			{
				// Tabbed tool windows are put back before activation, so a previous window that
				// was a tab can become visible again and be activated.
				this.RestoreTabbedWindows();

				if (this.oldActiveWindowVisible || (this.oldActiveWindow != null && this.oldActiveWindow.Visible))
				{
					this.oldActiveWindow.Activate();
				}

				this.suppressEvents = false;
				// If the layout made some other window active, that window is activated again once
				// events flow, so listeners hear about it.
				if (this.ActiveWindow != null && this.ActiveWindow != this.oldActiveWindow)
				{
					this.ActiveWindow.Activate();
				}

				this.dockingManager.SurpressVisibleEvents--;
				// Redraw is turned back on and the whole main form is invalidated, because nothing
				// was painted while it was off.
				UnsafeNativeMethods.SendMessage(this.mainForm.DockingContainer.Handle, WM_SETREDRAW, 1, 0);
				((Form)this.mainForm).Invalidate(true);

				this.oldActiveWindow = null;
			}
		}

		/// <summary>
		/// Hides every tool window that is tabbed among the documents and clears its saved tabbed
		/// state, so a following RestoreTabbedWindows leaves them out.
		/// </summary>
		public void RemoveTabbedWindows()
		{
			this.dockingManager.SurpressVisibleEvents++;
			for (int index = 0; index < this.Count; index++)
			{
				StudioToolWindow window = this[index] as StudioToolWindow;
				if (window != null)
				{
					if (!window.Linkable)
					{
						window.Visible = false;
						window.Content.Tabbed = false;
						window.Content.TabbedVisible = false;
						window.SetLinkableInvisible();
					}
				}
			}
			this.dockingManager.SurpressVisibleEvents--;
		}

		/// <summary>
		/// Returns the windows that SaveTabbedWindows marked as tabbed to the document area with
		/// their saved visibility. Visible ones other than the active window go to the end of the
		/// recent-window stack. Afterwards their controls are created for those that now show.
		/// </summary>
		public void RestoreTabbedWindows()
		{
			this.suppressPageGotFocus = true;
			this.dockingManager.SurpressVisibleEvents++;
			for (int index = 0; index < this.Count; index++)
			{
				StudioToolWindow window = this[index] as StudioToolWindow;
				if (window != null)
				{
					if (window.Content.Tabbed)
					{
						window.SetTabbedInvisible();
						window.Visible = window.Content.TabbedVisible;
						if (window.Visible && this.ActiveWindow != window)
						{
							this.windowStack.Remove(window);
							this.windowStack.Add(window);
						}
					}
				}
			}
			this.dockingManager.SurpressVisibleEvents--;
			this.suppressPageGotFocus = false;

			this.ForceVisibleToolWindowControlCreation();
		}

		/// <summary>
		/// Before a layout is saved, tool windows with Always visibility are closed, and so are any
		/// window linked to a previous or next window. Then tabbed windows are moved out as in
		/// SaveTabbedWindows.
		/// </summary>
		public void PrepareToSave()
		{
			StudioToolWindow window;
			bool needsDestroy;
			for (int index = 0; index < this.Count; index++)
			{
				window = this[index] as StudioToolWindow;
				if (window != null)
				{
					needsDestroy = window.Visibility == WindowVisibility.Always;
					if (window.PrevWindow != null || window.NextWindow != null)
					{
						// For a linked window the index steps back, so the same slot is examined
						// again after Close.
						index--;
						needsDestroy = true;
					}

					if (needsDestroy)
					{
						window.Close();
					}
				}
			}

			this.SaveTabbedWindows();
		}
		#endregion Methods

		#region Commands

		private void RecentWindow_Update(ICommand command, ref CommandStatus status, object instance)
		{
			// The command's slot number indexes windowStack. A slot is hidden once it reaches the
			// smaller of the stack size and the configured display count; with 5 windows and a
			// limit of 3, slot 3 is hidden.
			int index = (int)this.commandToRecentWindow[command];
			if (this.windowStack == null || index >= Math.Min(this.windowStack.Count, this.recentWindowsDisplayCount))
			{
				command.Enabled = false;
				command.Visible = false;
			}
			else
			{
				IWindow window = (IWindow)this.windowStack[index];
				// Only the slot holding the active document window shows as checked.
				command.Checked = this.ActiveDocumentWindow == window;
				command.Enabled = true;
				command.Visible = true;

				// The number becomes a keyboard mnemonic, so slot 0 reads "&1 Caption" and Alt+1
				// picks it.
				command.Text = string.Format(CultureInfo.CurrentCulture, "&{0} {1}", index + 1, window.Caption);
				command.ToolTip = window.Caption;
			}
		}

		private void RecentWindow_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			int index = (int)this.commandToRecentWindow[command];
			// The window stack can shrink between update and invoke, so the slot is checked again
			// before activating.
			if (index < this.windowStack.Count)
			{
				((IWindow)this.windowStack[index]).Activate();
			}
		}

		private void WindowCloseDocumentWindow_Update(ICommand command, ref CommandStatus status, object instance)
		{
			command.Enabled = this.ActiveDocumentWindow != null;
		}

		private void WindowCloseDocumentWindow_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			IDocumentService documents = ServiceManager.Documents;
			IWindow activeWindow = this.ActiveDocumentWindow;
			// A tool window tabbed among the documents is closed directly. A document window is
			// closed through the document service, so the document goes with its window.
			if (activeWindow is IToolWindow)
			{
				activeWindow.Close();
			}
			else if (activeWindow is IDocumentWindow)
			{
				documents.CloseDocuments(new IDocument[] { ((IDocumentWindow)activeWindow).Document }, SaveOptions.None);
			}
		}

		private void WindowHide_Update(ICommand command, ref CommandStatus status, object instance)
		{
			IToolWindow toolWindow = this.ActiveWindow as IToolWindow;
			// Hide, Dockable and Tabbed apply only to a visible tool window that is active;
			// otherwise they are hidden from menus.
			command.Enabled = command.Visible = toolWindow != null &&  toolWindow.Visible;
		}

		private void WindowHide_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			this.ActiveWindow.Visible = false;
		}

		private void WindowDockable_Update(ICommand command, ref CommandStatus status, object instance)
		{
			IToolWindow toolWindow = this.ActiveWindow as IToolWindow;
			command.Enabled = command.Visible = toolWindow != null &&  toolWindow.Visible;
			// Linkable true means dockable, and false means tabbed inside the document area, so
			// Dockable and Tabbed check opposite states.
			command.Checked = command.Enabled && toolWindow.Linkable;
		}

		private void WindowDockable_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			((IToolWindow)this.ActiveWindow).Linkable = true;
		}

		private void WindowTabbed_Update(ICommand command, ref CommandStatus status, object instance)
		{
			IToolWindow toolWindow = this.ActiveWindow as IToolWindow;
			command.Enabled = command.Visible = toolWindow != null &&  toolWindow.Visible;
			command.Checked = command.Enabled && !toolWindow.Linkable;
		}

		private void WindowTabbed_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			((IToolWindow)this.ActiveWindow).Linkable = false;
		}

		private void WindowAutoHide_Update(ICommand command, ref CommandStatus status, object instance)
		{
			IToolWindow toolWindow = this.ActiveWindow as IToolWindow;
			// Auto-hide is offered only for dockable tool windows, since tabbed ones live inside
			// the document area.
			command.Enabled = command.Visible = toolWindow != null &&  toolWindow.Visible && toolWindow.Linkable;
			command.Checked = command.Enabled && toolWindow.AutoHides;
		}

		private void WindowAutoHide_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			((IToolWindow)this.ActiveWindow).AutoHides = !((IToolWindow)this.ActiveWindow).AutoHides;
		}

		private void WindowAutoHideAll_Update(ICommand command, ref CommandStatus status, object instance)
		{
			// Disabled once every tool window already auto-hides. The getter rescans the windows
			// each time.
			command.Enabled = !this.AutoHideAll;
		}

		private void WindowAutoHideAll_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			this.AutoHideAll = true;
		}

		private void WindowTabbedGroup_Update(ICommand command, ref CommandStatus status, object instance)
		{
			// Group commands need an unlocked document area with a selected tab in the active
			// leaf. Splitting also needs at least two tabs there, so one tab can move into the new
			// group.
			bool enabled = this.documentManager != null && !this.documentManager.LayoutLock &&
				this.documentManager.ActiveLeaf.TabControl.SelectedIndex != -1;
			bool enabledVertical = enabled && this.documentManager.ActiveLeaf.TabControl.TabPages.Count > 1;
			switch (command.Name)
			{
				case "NewHorizontalGroup":
				case "NewVerticalGroup":
					command.Enabled = command.Visible = enabledVertical;
					break;
				case "NextGroup":
					command.Visible = command.Enabled = enabled && this.documentManager.NextLeaf(this.documentManager.ActiveLeaf) != null;
					break;
				case "PreviousGroup":
					command.Visible = command.Enabled = enabled && this.documentManager.PreviousLeaf(this.documentManager.ActiveLeaf) != null;
					break;
			}
		}

		private void WindowNewHorizontalGroup_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			TabGroupLeaf activeLeaf = this.documentManager.ActiveLeaf;
			activeLeaf.NewVerticalGroup(activeLeaf, false);
		}

		private void WindowNewVerticalGroup_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			TabGroupLeaf activeLeaf = this.documentManager.ActiveLeaf;
			activeLeaf.NewHorizontalGroup(activeLeaf, false);
		}

		private void WindowNextGroup_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			TabGroupLeaf activeLeaf = this.documentManager.ActiveLeaf;
			activeLeaf.OnMoveNext(activeLeaf, null);
		}

		private void WindowPreviousGroup_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			TabGroupLeaf activeLeaf = this.documentManager.ActiveLeaf;
			activeLeaf.OnMovePrevious(activeLeaf, null);
		}

		private void WindowWindows_Update(ICommand command, ref CommandStatus status, object instance)
		{
			// The window list dialog and Close All are available only while the recent-window
			// stack holds at least one window.
			command.Enabled = command.Visible = this.windowStack != null && this.windowStack.Count > 0;
		}

		private void WindowWindows_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			OpenWindowListForm dialog = new OpenWindowListForm();
			// The dialog only reports a choice; activation happens here after it closes, and only
			// when a window was chosen.
			dialog.ShowDialog(this.DialogOwner);
			IWindow window = dialog.WindowToActivate;
			if (window != null)
			{
				window.Activate();
			}
		}

		private void WindowCloseAllButThis_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			IDocumentService documentService = ServiceManager.Documents;

			IDocument activeDocument = documentService.ActiveDocument;
			// When the active document depends on a parent, the parent is kept instead. The filter
			// below then also keeps every document depending on that parent, so the whole family
			// stays open.
			if (activeDocument is IDependedDocument)
			{
				activeDocument = ((IDependedDocument)activeDocument).ParentDocument;
			}

			List<IDocument> documentsToClose = new List<IDocument>();
			foreach (IDocument document in documentService)
			{
				if (document != activeDocument &&
					!(document is IDependedDocument && ((IDependedDocument)document).ParentDocument == activeDocument))
				{
					documentsToClose.Add(document);
				}
			}
			documentService.CloseDocuments(documentsToClose, SaveOptions.None);
			// Tool windows tabbed among the documents are closed as well, so only the kept
			// document family remains in the document area.
			this.CloseAllTabbedWindows();
		}

		/// <summary>
		/// Closes every visible tool window that is tabbed among the documents. For a linked window
		/// the index steps back, so the same slot is examined again after Close.
		/// </summary>
		private void CloseAllTabbedWindows()
		{
			int o = 0;
			for (; o < this.Count; o++)
			{
				StudioToolWindow toolWindow = this[o] as StudioToolWindow;
				if (toolWindow != null && !toolWindow.Linkable && toolWindow.Visible)
				{
					if (toolWindow.PrevWindow != null || toolWindow.NextWindow != null)
					{ 
						o--;
					}
					toolWindow.Close();
				}
			}
		}

		private void WindowCloseAllButThis_Update(ICommand command, ref CommandStatus status, object instance)
		{
			int count = 0;
			foreach (IWindow window in this)
			{
				StudioToolWindow toolWindow = window as StudioToolWindow;
				if (toolWindow != null && !toolWindow.Linkable && toolWindow.Visible)
				{
					count++;
				}
			}
			// Enabled when documents plus visible tabbed tool windows number more than one; with
			// only one there is nothing besides "this" to close.
			command.Enabled = (ServiceManager.Documents.Count + count) > 1;
		}

		private void WindowCloseAll_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			// Passing null asks the document service to close every document. Tabbed tool windows
			// close only when that call reports success.
			if (ServiceManager.Documents.CloseDocuments(null, SaveOptions.None))
			{
				this.CloseAllTabbedWindows();

			}
		}

		private void WindowProminent_Update(ICommand command, ref CommandStatus status, object instance)
		{
			command.Enabled = command.Visible = this.documentManager != null && !this.documentManager.LayoutLock;
			command.Checked = command.Enabled && this.documentManager.ActiveLeaf != null &&
				this.documentManager.ProminentLeaf == this.documentManager.ActiveLeaf;
		}

		/// <summary>
		/// Toggles: making the already prominent leaf prominent again clears prominence.
		/// </summary>
		private void WindowProminent_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			if (this.documentManager.ProminentLeaf == this.documentManager.ActiveLeaf)
			{
				this.documentManager.ProminentLeaf = null;
			}
			else
			{
				this.documentManager.ProminentLeaf = this.documentManager.ActiveLeaf;
			}
		}

		private void WindowRebalance_Update(ICommand command, ref CommandStatus status, object instance)
		{
			command.Enabled = command.Visible = this.documentManager != null && !this.documentManager.LayoutLock;
		}

		private void WindowRebalance_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			// Prominence is cleared first so the rebalance can give all groups an even share.
			if (this.documentManager.ProminentLeaf != null)
			{
				this.documentManager.ProminentLeaf = null;
			}

			this.documentManager.Rebalance();
		}

		/// <summary>
		/// Cycles tabPressedCount around windowStack with wrap-around. With 3 windows, Next from 2
		/// gives 3, which becomes 0, and Prev from 0 gives -1, which becomes 2. Nothing happens
		/// with fewer than two windows.
		/// </summary>
		private void SwitchDocument_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			if (this.windowStack != null)
			{
				bool next = command.Name == "NextDocument";
				if (this.windowStack.Count > 1)
				{
					if (!next)
					{
						this.tabPressedCount--;
						if (this.tabPressedCount < 0)
						{
							this.tabPressedCount = this.windowStack.Count - 1;
						}
					}
					else
					{
						this.tabPressedCount++;
						if (this.tabPressedCount > this.windowStack.Count - 1)
						{
							this.tabPressedCount -= this.windowStack.Count;
						}
					}

					// While Ctrl is held, the activation must not reorder the stack; otherwise
					// every press would jump back to the top two windows. The order settles when
					// Ctrl is released.
					this.noStackChange = this.controlPressed;
					if (this.tabPressedCount < this.windowStack.Count)
						((IWindow)this.windowStack[this.tabPressedCount]).Activate();
					this.noStackChange = false;
				}
			}
		}
		#endregion Commands

		#region DockingManager Events

		private void dockingManager_ContentAutoHideClosed(Content content, EventArgs e)
		{
			// Focus moves away only when the auto-hidden content held the active tool window's
			// control.
			if (this.ActiveWindow is IToolWindow && content.Control.Contains(((IToolWindow)this.ActiveWindow).HostedControl))
			{
				this.OnToolWindowHidden();
			}
		}

		private void dockingManager_ContentHidden(Content content, ContentHiddenEventArgs e)
		{
			// Finds the tool window whose created control sits directly in the hidden content; it
			// stays null when none matches.
			IToolWindow toolWindow = null;
			foreach (IWindow iterator in this)
			{
				toolWindow = iterator as IToolWindow;
				if (toolWindow != null && toolWindow.IsControlCreated && toolWindow.HostedControl.Parent == content.Control)
				{
					break;
				}
				toolWindow = null;
			}

			// The hosted control is told it closed only when hiding means closing, not for a plain
			// hide.
			if (toolWindow != null && e.CloseOnHide)
			{
				((IToolWindowControl)toolWindow.HostedControl).OnToolWindowClosed();
			}

			if (this.ActiveWindow is IToolWindow && content.Control.Contains(((IToolWindow)this.ActiveWindow).HostedControl))
			{
				this.OnToolWindowHidden();
			}
		}

		/// <summary>
		/// The hosted control can veto hiding: a false from OnToolWindowClosing cancels the hide.
		/// </summary>
		private void dockingManager_ContentHiding(Content content, CancelEventArgs e)
		{
			IToolWindow toolWindow = null;
			foreach (IWindow iterator in this)
			{
				toolWindow = iterator as IToolWindow;
				if (toolWindow != null && toolWindow.IsControlCreated && toolWindow.HostedControl.Parent == content.Control)
				{
					break;
				}
				toolWindow = null;
			}

			if (toolWindow != null)
			{
				e.Cancel = !((IToolWindowControl)toolWindow.HostedControl).OnToolWindowClosing();
			}
		}

		/// <summary>
		/// After a double-click dock or undock, the active tool window is cleared and activated
		/// again with events suppressed, so activation is reapplied at its new place without firing
		/// change handlers.
		/// </summary>
		private void dockingManager_DoubleClickDock(DockingManager dm)
		{
			if (this.ActiveWindow is IToolWindow)
			{
				this.suppressEvents = true;
				try
				{
					IWindow window = this.ActiveWindow;
					this.ActiveWindow = null;
					window.Activate();
				}
				finally
				{
					this.suppressEvents = false;
				}
			}
		}

		private void dockingManager_FloatingFormActivated(DockingManager dm, FloatingForm ff)
		{
			// Activates the window behind the selected content of the floating form's first tabbed
			// window.
			WindowContentTabbed windowContent = (WindowContentTabbed)ff.Zone.Windows[0];
			((IWindow)windowContent.CurrentContent.Tag).Activate();
		}

		#endregion DockingManager Events

		#region DocumentManager Events

		/// <summary>
		/// Each new tab control is tracked in tabControls so VisualStyleChanged can restyle it
		/// later, and it is set up to match the document area.
		/// </summary>
		private void documentManager_TabControlCreated(TabbedGroups tg, TabControl tc)
		{
			this.tabControls.Add(tc);

			tc.Appearance = VisualAppearance.MultiDocument;
			tc.IDE2005Style = IDE2005Style.Flat;
			tc.IDE2005HeaderBorder = true;
			tc.IDE2005PixelBorder = true;
			tc.IDEPixelBorder = true;
			tc.IDEPixelArea = true;
			tc.OfficeHeaderBorder = true;
			tc.OfficePixelBorder = true;
			tc.OfficeStyle = OfficeStyle.HeavyRoundedTab;

			// Visual styles whose numeric value is above 2 get a close button on every tab. The
			// others get a single close button plus scroll arrows.
			tc.CloseButtonsOnTabs = (int)ServiceManager.VisualStyle.Style > 2;
			tc.ShowClose = !tc.CloseButtonsOnTabs;
			tc.ShowArrows = tc.ShowClose;

			tc.DrawTabSeparators = false;
			tc.HotTrack = true;
			tc.ShowDropSelect = true;
			tc.Style = this.dockingManager.Style;
			tc.ToolTips = true;
			tc.TextTips = false;
			tc.DragOverSelect = true;
			tc.Font = Devart.Shell.Utils.WinUtils.FontTahoma;

			tc.PageGotFocus += new EventHandler(this.documentManager_PageGotFocus);
			tc.MouseMove += new MouseEventHandler(documentManager_MouseMove);
		}

		private void documentManager_TabControlRemoved(TabbedGroups tg, TabControl tc)
		{
			this.tabControls.Remove(tc);
		}

		internal void documentManager_PageGotFocus(object sender, EventArgs e)
		{
			// Ignored while RestoreTabbedWindows is switching pages, so restoring does not change
			// the active window.
			if (this.suppressPageGotFocus)
			{
				return;
			}

			TabControl tabControl = (TabControl)sender;
			IWindow window = null;
			if (tabControl.SelectedTab != null)
				window = tabControl.SelectedTab.Tag as IWindow;

			// A focused tab control with no selected page clears the active window.
			this.ActiveWindow = window;
		}

		private TabPage lastToolTipPage = null;

		private void documentManager_PageChanged(TabbedGroups tg, TabPage tp)
		{
			// Forgetting the last page makes the next mouse move set the tooltip again.
			this.lastToolTipPage = null;
			if (tp != null)
			{
				StudioEditWindow editWindow = tp.Tag as StudioEditWindow;
				IToolWindow toolWindow = tp.Tag as IToolWindow;
				bool needUpdateCaption = false;

				if (editWindow != null)
				{
					// This is true when the document was already active before the assignment
					// below. Then the caption is refreshed here, just as it is for tool windows.
					needUpdateCaption = 
						ServiceManager.Documents.ActiveDocument == editWindow.Document;
					ServiceManager.Documents.ActiveDocument = editWindow.Document;
				}

				if (toolWindow != null || needUpdateCaption)
					MainForm.UpdateCaption();
			}
			else
			{
				// With no page left, the caption is refreshed and the main form takes focus.
				this.MainForm.UpdateCaption();
				((Form)this.MainForm).Focus();
			}

			this.UpdateWindowStack();
		}

		/// <summary>
		/// Closing goes through the shell window's Close. The library's own removal is cancelled so
		/// it does not remove the page a second time.
		/// </summary>
		private void documentManager_PageCloseRequest(TabbedGroups tg, TGCloseRequestEventArgs e)
		{
			StudioWindow window = null;
			if (e.TabPage != null)
				window = e.TabPage.Tag as StudioWindow;
			if (window != null)
			{
				window.Close();
				e.Cancel = true;
			}
		}

		private void documentManager_PageContextMenu(TabbedGroups tg, TGContextMenuEventArgs e)
		{
			// Without a page, the library's menu is suppressed too. With a page, it is replaced by
			// the shell popup for tool or document windows, after the clicked page's window
			// becomes active.
			e.Cancel = e.TabPage == null;
			if (e.Cancel)
				return;

			e.Cancel = true;
			if (this.ActiveWindow != e.TabPage.Tag)
				this.ActiveWindow = (IWindow)e.TabPage.Tag;
			ICommandBar popupBar = ServiceManager.CommandBars[
				this.ActiveWindow is IToolWindow ? "PopupToolWindow" : "PopupDocumentWindow"];
			if (popupBar != null)
			{
				popupBar.ShowPopup(Control.MousePosition, null);
			}
		}

		void documentManager_MouseMove(object sender, MouseEventArgs e)
		{
			TabControl tabControl = (TabControl)sender;
			TabPage onDown = tabControl.TabPageFromPoint(new Point(e.X, e.Y));
			// The tooltip is set only when the page under the mouse changes, and cleared when the
			// mouse is over no page.
			if (this.lastToolTipPage != onDown)
			{
				if (onDown != null)
					this.toolTip.SetToolTip(tabControl, onDown.ToolTip);
				else
					this.toolTip.SetToolTip(tabControl, "");
				this.lastToolTipPage = onDown;
			}
		}

		#endregion DocumentManager Events

		#region DockingManager Events
		private void dockingManager_WindowActivated(DockingManager dm, Crownwood.DotNetMagic.Docking.Window wd)
		{
			// Activation changes while a layout is loading are ignored.
			if (StudioLayoutManager.IsLoading)
				return;

			IWindow activeWindow = null;
			if (wd != null)
			{
				WindowContentTabbed windowContent = (WindowContentTabbed)wd;
				if (windowContent.CurrentContent != null)
					activeWindow = (IWindow)windowContent.CurrentContent.Tag;

				// For a floating window, every visible and enabled top-level window of this thread
				// is shown again without activation, and then the floating window itself is.
				if (wd.State == Crownwood.DotNetMagic.Docking.State.Floating)
				{
					object mainThrWindowsToEnum = null;
					UnsafeNativeMethods.EnumThreadWindows(UnsafeNativeMethods.GetCurrentThreadId(),
						new UnsafeNativeMethods.EnumWindowsCallback2(EnumWindowsCallbackProc), ref mainThrWindowsToEnum);

					UnsafeNativeMethods.ShowWindow(wd.Handle, SW_SHOWNA);
				}
			}

			this.ActiveWindow = activeWindow;

			// A floating tool window whose control reports a non-empty preferred floating size
			// gets that size applied to its content.
			if (this.ActiveWindow is IToolWindow && wd.State == Crownwood.DotNetMagic.Docking.State.Floating)
			{
				IToolWindowControl toolWindowControl = ((IToolWindow)this.ActiveWindow).HostedControl as IToolWindowControl;
				if (toolWindowControl != null && toolWindowControl.FloatingSize != Size.Empty)
				{
					SetToolWindowSize(this.ActiveWindow as StudioToolWindow, toolWindowControl.FloatingSize);
				}
			}
		}

		/// <summary>
		/// Callback for EnumThreadWindows: it re-shows visible, enabled windows without activating
		/// them, and returns true so enumeration goes on through all of them.
		/// </summary>
		private static bool EnumWindowsCallbackProc(IntPtr hWnd, ref object objOut)
		{
			if (UnsafeNativeMethods.IsWindowVisible(hWnd) != 0 && UnsafeNativeMethods.IsWindowEnabled(hWnd))
			{
				UnsafeNativeMethods.ShowWindow(hWnd, SW_SHOWNA);
			}
			return true;
		}

		private void dockingManager_LayoutChanged(object sender, EventArgs e)
		{
			if (StudioLayoutManager.IsLoading)
				return;
			// An auto-hidden tool window whose control cannot take focus gives up activation to
			// the document window.
			StudioToolWindow toolWindow = this.ActiveWindow as StudioToolWindow;
			if (toolWindow != null && toolWindow.AutoHides && toolWindow.HostedControl != null && !toolWindow.HostedControl.CanFocus)
				this.ActiveWindow = this.ActiveDocumentWindow;
		}

		#endregion DockingManager Events

		#region HookMain Events

		/// <summary>
		/// Nothing happens while the bar manager is being customized.
		/// </summary>
		private void hook_KeyDown(object sender, KeyEventArgs e)
		{
			if (this.barManager.IsCustomizing)
				return;

			if (this.mainForm.IsHandleCreated && !UnsafeNativeMethods.IsWindowEnabled(this.mainForm.Handle))
			{
				// The combined key value equals Tab with Control, with or without Shift. While the
				// main window is disabled, such a key is handed to the nearest tab control above
				// the focused control as a synthetic WM_KEYDOWN. It counts as handled only if the
				// tab control consumed it.
				if (e.KeyData ==
					(Keys.LButton | Keys.Back | Keys.Control) || e.KeyData ==
					(Keys.LButton | Keys.Back | Keys.Shift | Keys.Control))
				{
					//Transfer this WM_KEYDOWN to documentManager.
					IntPtr handle = UnsafeNativeMethods.GetFocus();
					Control control = Control.FromHandle(handle);
					if (control != null)
					{
						TabControl tabControl = null;
						while (tabControl == null)
						{
							if (control.Parent == null)
								break;

							tabControl = control.Parent as TabControl;
							control = control.Parent;
						}

						if (tabControl != null)
						{
							Message msg = new Message();
							msg.Msg = WM_KEYDOWN;
							msg.WParam = (IntPtr)(int)e.KeyData;
							msg.HWnd = tabControl.Handle;

							if (tabControl.PreProcessMessage(ref msg))
								e.Handled = true;
						}
					}
				}
			}
			else
			{
				// When the main window is enabled, any key with Ctrl down starts the held-Ctrl
				// mode used by SwitchDocument.
				if (e.Control)
					this.ControlPressed = true;
			}
		}

		private void hook_KeyUp(object sender, KeyEventArgs e)
		{
			if (this.mainForm.IsHandleCreated && UnsafeNativeMethods.IsWindowEnabled(this.mainForm.Handle))
			{
				// Once Ctrl is up, the stack reorders to the chosen window and the cycle starts
				// again from position 0.
				if (!e.Control)
				{
					this.ControlPressed = false;
					this.tabPressedCount = 0;
				}
			}
		}

		#endregion HookMain Events

		#region ServiceManager Events
		
		/// <summary>
		/// Key hooks depend on the shortcut manager. This waits until that service is created, then
		/// detaches itself so hooks are added only once.
		/// </summary>
		private void ServiceManager_ServiceCreated(Guid serviceId, object service)
		{
			if (service is IShortcutManager)
			{
				ServiceManager.ServiceCreated -= new ServiceCreatedEventHandler(this.ServiceManager_ServiceCreated);
				ServiceManager.Shortcuts.KeyDown += new KeyEventHandler(this.hook_KeyDown);
				ServiceManager.Shortcuts.KeyUp += new KeyEventHandler(this.hook_KeyUp);
			}
		}

		#endregion ServiceManager Events
		
		#region DocumentService Events

		private void Documents_DocumentClosed(IDocument document)
		{
			// When the last document closes and nothing else, or that document's own window, was
			// active, focus goes back to the main form.
			if (ServiceManager.Documents.Count == 0 && 
                (this.ActiveWindow == null || this.ActiveWindow == document.Window))
				((Form)this.mainForm).Focus();
		}

		#endregion DocumentService Events

		#region ShellService Events

		/// <summary>
		/// Detaches docking and document-area handlers when modules unload. Without a main form
		/// none were attached.
		/// </summary>
		private void Shell_BeforeIdeClosed()
		{
			if (this.mainForm != null)
			{
				this.dockingManager.ContentAutoHideClosed -= new DockingManager.ContentHandler(this.dockingManager_ContentAutoHideClosed);
				this.dockingManager.ContentHidden -= new DockingManager.ContentHiddenHandler(this.dockingManager_ContentHidden);
				this.dockingManager.DoubleClickDock -= new DockingManager.DoubleClickDockHandler(this.dockingManager_DoubleClickDock);
				this.dockingManager.FloatingFormActivated -= new DockingManager.FloatingFormHandler(this.dockingManager_FloatingFormActivated);
				this.dockingManager.WindowActivated -= new DockingManager.WindowHandler(this.dockingManager_WindowActivated);

				if (this.documentManager != null)
				{
					this.documentManager.TabControlCreated -= new TabbedGroups.TabControlCreatedHandler(this.documentManager_TabControlCreated);
					this.documentManager.TabControlRemoved -= new TabbedGroups.TabControlRemovedHandler(this.documentManager_TabControlRemoved);
					this.documentManager.PageChanged -= new TabbedGroups.PageChangeHandler(this.documentManager_PageChanged);
					this.documentManager.PageRemoving -= new TabbedGroups.PageRemovingHandler(this.documentManager_PageRemoving);
					this.documentManager.PageCloseRequest -= new TabbedGroups.PageCloseRequestHandler(this.documentManager_PageCloseRequest);
					this.documentManager.PageContextMenu -= new TabbedGroups.PageContextMenuHandler(this.documentManager_PageContextMenu);
				}
			}
		}

		#endregion ShellService Events

		#region OptionsService Events

		private void Options_OptionsChanged(string groupId)
		{
			// Only the Shell group carries the recent-window limit; other groups are ignored.
			if (groupId == "Shell")
				this.recentWindowsDisplayCount = (int)ServiceManager.Options.GetValue(groupId, "WindowMenuItemsCount");
		}

		#endregion OptionsService Events

		#region Methods

		/// <summary>
		/// Takes a window out of the recent-window stack. When the stack becomes empty, it destroys
		/// the first top-level window titled PopupBase and, only if that one existed, one titled
		/// NativePopupShadow.
		/// </summary>
		internal void RemoveWindowFromStack(object window)
		{
			if (this.windowStack != null)
				this.windowStack.Remove(window);
			if (this.windowStack != null && this.windowStack.Count == 0)
			{
				IntPtr popupBaseHandle = UnsafeNativeMethods.FindWindowW(null, "PopupBase");
				if (popupBaseHandle != IntPtr.Zero)
				{
					UnsafeNativeMethods.DestroyWindow(popupBaseHandle);
					IntPtr shodowHand = UnsafeNativeMethods.FindWindowW(null, "NativePopupShadow");
					if (shodowHand != IntPtr.Zero)
						UnsafeNativeMethods.DestroyWindow(shodowHand);
				}
			}
		}

		#endregion Methods

		/// <summary>
		/// When the page being removed belongs to the most recent window, the next selection
		/// becomes the most recent other window whose page is in the active tab group. This returns
		/// the user to the last used document instead of a neighbouring tab. Otherwise the
		/// library's choice stands.
		/// </summary>
		private void documentManager_PageRemoving(TabPage removingPage, ref TabPage nextSelectedTabPage)
		{
			if (this.windowStack != null && this.windowStack.Count > 1)
			{
				StudioWindow window = this.windowStack[0] as StudioWindow;
				if (window != null && window.DocumentPage == removingPage)
				{
					for (int index = 1; index < this.windowStack.Count; index++)
					{
						StudioWindow win = this.windowStack[index] as StudioWindow;
						if (win != null)
						{
							TabPage page = win.DocumentPage;
							if (page != null && page.Parent == this.documentManager.ActiveLeaf.TabControl)
							{
								nextSelectedTabPage = win.DocumentPage;
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies a new visual style to the docking manager and to every tracked tab control. It
		/// uses the same close-button rule as when the tab controls were created.
		/// </summary>
		private void VisualStyleChanged(object sender, EventArgs e)
		{
			VisualStyle style = ServiceManager.VisualStyle.Style;
			this.dockingManager.Style = ControlsHelper.GetDotNetMagicStyle(style);
			foreach (TabControl tabControl in this.tabControls)
			{
				tabControl.Style = ControlsHelper.GetDotNetMagicStyle(style);
				tabControl.CloseButtonsOnTabs = (int)style > 2;
				tabControl.ShowClose = !tabControl.CloseButtonsOnTabs;
				tabControl.ShowArrows = tabControl.ShowClose;
			}
		}

	}
}
