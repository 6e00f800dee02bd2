/*
 * Hosts the shell's main window. It builds the toolbar manager and docking panels, publishes
 * itself and the bar manager through ServiceManager, keeps the caption in step with the current
 * project, debugger state and active document, and loads and saves window layout in the registry.
 * Caption refreshes are deferred: UpdateCaption only raises a flag and posts a message, and
 * WndProc rebuilds the text on the next message, so several requests in a row cost one rebuild.
 * Document-change notifications come either from an existing document service or, if that service
 * appears later, through a one-time ServiceCreated hook.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Collections;

using DevExpress.XtraBars;

using Crownwood.DotNetMagic.Controls;
using Devart.Common;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using Devart.Shell.Wizards;

namespace Devart.Shell.Studio
{
	internal sealed class MainForm : Form, IMainForm
	{
		private IContainer components;
        private ToolTip toolTip;
		
		/// <summary>
		/// Handlers see each message before default processing, and a true result consumes it. With
		/// several handlers attached, only the last one's return value counts, as with any
		/// multicast delegate that returns a value.
		/// </summary>
		internal event WndProcDelegate WindowProcedure;
        /// <summary>
        /// Base caption set through CaptionBase; the project and document parts are added around
        /// it.
        /// </summary>
        private string originalText = string.Empty;
        private StyledBarAndDockingController barAndDockingController;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private Bar statusBar;
        private BarManager barManager;
        private UserControl backgroundControl;
        private Panel dockingOuterControl;
        private Panel dockingInnerControl;
		public MainForm()
		{
			int marker = Tracer.Enter("MainForm");
			InitializeComponent();
            this.Font = WinUtils.FontTahoma;
            Tracer.WriteInfoLine("InitializeComponent complete");

			barManager.UseF10KeyForMenu = false;
			this.Icon = ServiceManager.Shell.ProductInfo.Icon;
            // Initial size is 80% of the primary working area; for example, 1920 x 1040 gives 1536
            // x 832. The layout restored later in CreateHandle excludes bounds, so it keeps this
            // size.
            this.Width = Screen.PrimaryScreen.WorkingArea.Width * 80 / 100;
            this.Height = Screen.PrimaryScreen.WorkingArea.Height * 80 / 100;
            Tracer.WriteInfoLine("Form state loaded");

			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // The exception leaves the constructor before any document handler is attached.
            if (ServiceManager.VisualStyle == null)
                throw new InvalidOperationException("The IVisualStyleService cannot be loaded.");

            // Exposes the bar manager to other code under the "BarManager" key; Dispose sets the
            // entry back to null.
            ServiceManager.Globals["BarManager"] = barManager;
            IDocumentService documentService = ServiceManager.TryGetService<IDocumentService>();
            // If the document service does not exist yet, the form waits for it through
            // ServiceCreated instead of requesting it.
            if (documentService != null) {
                documentService.ActiveDocumentChanged += Documents_ActiveDocumentChanged;
            }
            else
                ServiceManager.ServiceCreated += ServiceManager_ServiceCreated;
			Tracer.Leave(marker);

            // The one-time activation handler is attached only when this feature is on.
            if (ServiceManager.GetService<IShell>().InitParameters.Features.ForceShowAtTaskBar)
                this.Activated += new EventHandler(MainForm_Activated);
		}

        /// <summary>
        /// Builds "[project - ]base[ [Debugging]][ - tool window or document]". For example,
        /// project "Sales", base "Studio" and a modified document "query.sql" give "Sales - Studio
        /// - query.sql*". Only services already reported as loaded are consulted.
        /// </summary>
        private void InternalUpdateCaption() {
            StringBuilder text = new StringBuilder(256);
            IProjectService projectService = ServiceManager.TryGetService<IProjectService>();
            if (projectService != null) {
                IProject project = projectService.CurrentProject;
                if (project != null) {
                    text.Append(project.Name);
                    text.Append(" - ");
                }
            }

            text.Append(originalText);
            if (ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) && ServiceManager.Debugger.HasDebugSession)
                text.Append(" [" + GlossaryRes.Debugging + "]");

            bool isToolWindow = false;
            if (ServiceManager.IsServiceLoaded(typeof(IWindowService))) {
                // Assumes the window service is a StudioWindowService whose DocumentManager is a
                // TabbedGroups. A tool window on the active tab takes the place of the document
                // part.
                Crownwood.DotNetMagic.Controls.TabPage active = ((TabbedGroups)((StudioWindowService)(object)ServiceManager.Windows).DocumentManager).ActiveTabPage;
                if (active != null && active.Tag is IToolWindow) {
                    text.Append(" - " + ((IToolWindow)active.Tag).Caption);
                    isToolWindow = true;
                }
            }

            if (ServiceManager.IsServiceLoaded(typeof(IDocumentService)) && !isToolWindow) {
                IDocument document = ServiceManager.Documents.ActiveDocument;
                if (document != null) {
                    // A dependent document is titled by its parent when it has one.
                    if (document is IDependedDocument && ((IDependedDocument)document).ParentDocument != null)
                        document = ((IDependedDocument)document).ParentDocument;
					text.Append(" - ");
                    if (document.Name != "") {
                        text.Append(document.Name);
                        if (document.ReadOnly) {
                            text.Append(' ');
                            text.Append(ShellSR.CaptionReadOnly);
                        }
                    }
                    else
                        text.Append(document.Name);

                    // The asterisk marks unsaved changes and comes after the read-only note when
                    // both apply.
                    if (document.Modified)
                        text.Append('*');
                }
            }

            this.Text = text.ToString();
        }

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				cp.ExStyle |= 16;
				return cp;
			}
		}

		/// <summary>
		/// The window can register for dropped files only after the handle exists. Saved layout,
		/// except bounds, is applied from the "Windows\MainForm" key under the shell's
		/// RegistryRoot, with Maximized as the fallback state. OnClosed writes back to the same key
		/// with the same flags.
		/// </summary>
		protected override void CreateHandle()
		{
			base.CreateHandle();
			UnsafeNativeMethods.DragAcceptFiles(Handle, true);
            RegUtils.LoadRegistryWindowInfo(ServiceManager.Shell.RegistryRoot + "Windows\\MainForm", this, LayoutInfo.All & ~LayoutInfo.Bounds, FormWindowState.Maximized);
		}

        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);
            // Publishes the form as the main window as soon as a handle exists; Dispose replaces
            // it with a zero-handle window.
            ServiceManager.MainWindow = this;
        }

        protected override void OnLoad(EventArgs e) {
            // In design mode the method returns without calling base.OnLoad, so Load handlers do
            // not run.
            if (DesignMode)
                return;

            // Bars and categories are ordered by their ToString text.
            IComparer comparer = new ObjectToStringComparer();
            barManager.Bars.Sort(comparer);
            barManager.Categories.Sort(comparer);

            base.OnLoad(e);
            UpdateCaption();
        }
        public object BarManager => barManager;
        bool IMainForm.IsHandleCreated => IsHandleCreated;
        bool IMainForm.IsDisposed => IsDisposed;
        bool IMainForm.Visible => Visible;
        FormWindowState IMainForm.WindowState {
            get { return WindowState; }
        }

        public string CaptionBase {
            get { return originalText; }
            // Refreshes only when a handle exists; otherwise the new text is picked up by the
            // UpdateCaption call in OnLoad.
            set {
                originalText = value;
                if (IsHandleCreated)
                    UpdateCaption();
            }
        }

        public Control DockingOuterControl {
            get { return dockingOuterControl; }
        }
        public Control DockingInnerControl {
            get { return dockingInnerControl; }
        }
        public ContainerControl DockingContainer {
            get { return backgroundControl; }
        }
        public ToolTip ToolTip {
            get { return toolTip; }
        }

        public void UpdateCaption() {
            // Further calls before the next message add nothing. Without a handle, the flag stays
            // set and the rebuild happens on the first message the window later receives. The
            // posted message has code zero; its only job is to make WndProc run.
            if (!updateCaptionRequired) {
                updateCaptionRequired = true;
                if (IsHandleCreated)
                    UnsafeNativeMethods.PostMessage(Handle, 0, 0, 0);
            }
        }
        
        void IMainForm.Activate() => Activate();
        /// <summary>
        /// Set by UpdateCaption and cleared by WndProc just before the rebuild.
        /// </summary>
        private bool updateCaptionRequired;

		protected override void WndProc(ref Message m) 
		{
            // Checked on every message, not only the posted one, so the caption may be rebuilt
            // before that message arrives.
            if (updateCaptionRequired) {
                updateCaptionRequired = false;
                InternalUpdateCaption();
            }

            // A handler returning true skips both default processing and the adjustments below.
            if (WindowProcedure != null && WindowProcedure(ref m))
                return;
			try 
			{
				base.WndProc(ref m);
				// Runs after default processing has filled the structure, so only the maximized
				// position is overridden. Both coordinates become negative, at twice the queried
				// system metric values, and the structure is written back in place. A system
				// colour change is recorded in Globals under "WM_SYSCOLORCHANGE" for other code to
				// read.
				if (m.Msg == NativeMethods.WM_GETMINMAXINFO)
				{
					NativeMethods.MINMAXINFO mmi = (NativeMethods.MINMAXINFO)Marshal.PtrToStructure(m.LParam, typeof(NativeMethods.MINMAXINFO));
					mmi.ptMaxPosition.X = -UnsafeNativeMethods.GetSystemMetrics(45) * 2;
					mmi.ptMaxPosition.Y = -UnsafeNativeMethods.GetSystemMetrics(46) * 2;
					Marshal.StructureToPtr(mmi, m.LParam, true);
				}
				else if (m.Msg == NativeMethods.WM_SYSCOLORCHANGE)
                    ServiceManager.Globals["WM_SYSCOLORCHANGE"] = true;
			}
			catch(ObjectDisposedException ex) {
				// Messages arriving while the form is torn down can throw ObjectDisposedException;
				// it is only traced.
				Tracer.WriteException(ex);
            }
		}

        /// <summary>
        /// Makes OnClosed run its body once even if it is called again.
        /// </summary>
        private bool applicationClosed;
		protected override void OnClosed(EventArgs e)
		{
            if (applicationClosed)
                return;
            applicationClosed = true;

			base.OnClosed (e);
			// Window state, except bounds, is saved before the form is hidden.
			RegUtils.SaveRegistryWindowInfo(ServiceManager.Shell.RegistryRoot + "Windows\\MainForm", this, LayoutInfo.All & ~LayoutInfo.Bounds);
			Visible = false;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                // The bar manager is disposed and its global entry cleared, undoing the
                // registration made in the constructor.
                if (barManager != null) {
                    barManager.Dispose();
                    barManager = null;
                    ServiceManager.Globals["BarManager"] = null;
                }
                ServiceManager.MainWindow = new Win32Window(IntPtr.Zero);
				if(components != null)
				{
					components.Dispose();
				}

                // Detaches the handler attached either in the constructor or by
                // ServiceManager_ServiceCreated.
                IDocumentService documentService = ServiceManager.TryGetService<IDocumentService>();
                if (documentService != null)
                    documentService.ActiveDocumentChanged -= Documents_ActiveDocumentChanged;
			}
			base.Dispose( disposing );
		}

		protected override void OnHelpRequested(HelpEventArgs e) {
			// Help requests are ignored while the window is disabled. When it is enabled, the web
			// browser service is shown if present, and the request is marked handled even without
			// it.
			if (UnsafeNativeMethods.IsWindowEnabled(Handle)) {
				IWebBrowserService browser = ServiceManager.GetService(typeof(IWebBrowserService)) as IWebBrowserService;
				if (browser != null)
                    browser.ShowBrowser();
				e.Handled = true;
				base.OnHelpRequested(e);
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.barManager = new DevExpress.XtraBars.BarManager();
            this.statusBar = new DevExpress.XtraBars.Bar();
            this.barAndDockingController = new Devart.Shell.Controls.StyledBarAndDockingController(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.backgroundControl = new System.Windows.Forms.UserControl();
            this.dockingOuterControl = new System.Windows.Forms.Panel();
            this.dockingInnerControl = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager
            // 
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.statusBar});
            this.barManager.Controller = this.barAndDockingController;
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.MaxItemId = 0;
            this.barManager.StatusBar = this.statusBar;
            this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.None;
            this.barManager.CreateCustomizationForm += new DevExpress.XtraBars.CreateCustomizationFormEventHandler(this.barManager_CreateCustomizationForm);
            this.barManager.CreateToolbar += new DevExpress.XtraBars.CreateToolbarEventHandler(this.barManager_CreateToolbar);
            this.barManager.ShortcutItemClick += new DevExpress.XtraBars.ShortcutItemClickEventHandler(this.barManager_ShortcutItemClick);
            // 
            // statusBar
            // 
            this.statusBar.BarName = "StatusBar";
            this.statusBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.statusBar.DockCol = 0;
            this.statusBar.DockRow = 0;
            this.statusBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.statusBar.OptionsBar.AllowQuickCustomization = false;
            this.statusBar.OptionsBar.DisableClose = true;
            this.statusBar.OptionsBar.DisableCustomization = true;
            this.statusBar.OptionsBar.DrawDragBorder = false;
            this.statusBar.OptionsBar.DrawSizeGrip = true;
            this.statusBar.OptionsBar.Hidden = true;
            this.statusBar.OptionsBar.UseWholeRow = true;
            // 
            // barAndDockingController
            // 
            this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
            this.barAndDockingController.PropertiesBar.ScaleIcons = false;
            // 
            // dockingOuterControl
            // 
            this.dockingOuterControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.dockingOuterControl.Name = "dockingOuterControl";
            this.dockingOuterControl.Size = new System.Drawing.Size(792, 0);
            this.dockingOuterControl.TabIndex = 4;
            // 
            // dockingInnerControl
            // 
            this.dockingInnerControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockingInnerControl.Name = "dockingInnerControl";
            this.dockingInnerControl.Size = new System.Drawing.Size(792, 573);
            this.dockingInnerControl.TabIndex = 5;
            // 
            // backgroundControl
            // 
            this.backgroundControl.BackColor = System.Drawing.SystemColors.ControlDark;
            this.backgroundControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.backgroundControl.Name = "backgroundControl";
            this.backgroundControl.TabIndex = 0;
            this.backgroundControl.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.barDockControlLeft,
            this.barDockControlRight,
            this.barDockControlBottom,
            this.barDockControlTop,
            this.dockingInnerControl,
            this.dockingOuterControl});
            // 
            // MainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(792, 573);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.backgroundControl});
            this.MinimumSize = new System.Drawing.Size(200, 200);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Supplies the shell's own customization form, initialized with this bar manager.
        /// </summary>
        private void barManager_CreateCustomizationForm(object sender, DevExpress.XtraBars.CreateCustomizationFormEventArgs e) {
            BarCustomizationForm frm = new BarCustomizationForm();
            frm.Init(barManager);
            e.CustomizationForm = frm;
        }

        private void barManager_CreateToolbar(object sender, CreateToolbarEventArgs e) {
            // Re-sorts bars by name after a toolbar is created, but only once the form is visible.
            if (Visible)
                barManager.Bars.Sort(new ObjectToStringComparer());
        }

        private void barManager_ShortcutItemClick(object sender, ShortcutItemClickEventArgs e) {
            // Sets Cancel on every shortcut item click raised by the bar manager.
            e.Cancel = true;
        }

        private void ServiceManager_ServiceCreated(Guid serviceId, object service) {
            IDocumentService documentService = service as IDocumentService;
            if (documentService != null) {
                // Unsubscribes at the first document service, so the change handler is attached
                // only once.
                ServiceManager.ServiceCreated -= ServiceManager_ServiceCreated;
                documentService.ActiveDocumentChanged += Documents_ActiveDocumentChanged;
            }
        }

        private void Documents_ActiveDocumentChanged(object sender, EventArgs e) {
            UpdateCaption();
        }

        /// <summary>
        /// Removes itself on first activation. The window is hidden and shown again through
        /// ShowWindow, then the window state saved beforehand is restored.
        /// </summary>
        private void MainForm_Activated(object sender, EventArgs e) {
            this.Activated -= new EventHandler(MainForm_Activated);

            FormWindowState windowState = this.WindowState;

            UnsafeNativeMethods.ShowWindow(this.Handle, 0);
            UnsafeNativeMethods.ShowWindow(this.Handle, 5);

            this.WindowState = windowState;
        }
	}
}
