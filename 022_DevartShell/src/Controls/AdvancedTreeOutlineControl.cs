/*
 * Hosts a TreeOutlineControl for an IOutlineAdvanced source beneath a toolbar that has a refresh
 * button, an auto-refresh toggle and a filter box. Outline change notifications switch the main
 * panel between the tree and an error label. Filter text is debounced through a 500 ms timer
 * before it is pushed to the tree. The auto-refresh choice lives in a static field shared by all
 * instances. It is read from the current user's registry on first need, changed by the toggle, and
 * written back when the IDE closes, after which it returns to Undefined so the next update reads
 * it again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Devart.Shell.Utils;

namespace Devart.Shell.Controls
{
    public class AdvancedTreeOutlineControl : CustomUserControl
	{
        enum OptionState { On, Off, Undefined }
        /// <summary>
        /// Shared by every instance; Undefined means the registry has not been read since start-up
        /// or since the last save.
        /// </summary>
        static OptionState autoRefreshOption = OptionState.Undefined;

        const string DocumentOutline = @"DocumentOutline";
        const string AutoRefreshOption = @"AutoRefresh";

        TreeOutlineControl treeControl;

        private System.ComponentModel.IContainer components;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private BarManager barManager;
        private BarAndDockingController barAndDockingController;
        private Bar toolBar;
        private BarDockControl barDockControl1;
        private BarDockControl barDockControl2;
        private BarDockControl barDockControl3;
        private BarDockControl barDockControl4;
        private BarCheckItem btAutoRefresh;
        private BarButtonItem btRefresh;
        private BarStaticItem lbFilter;
        private BarEditItem edFilter;
        private Panel pnMain;
        private Label lbError;
        private RepositoryItemMRUEdit riMRUEdit;
        private IOutlineAdvanced outline;
        private Timer filterTimer;
        /// <summary>
        /// Latest text from the filter editor, held here until the timer tick applies it to the
        /// tree.
        /// </summary>
        private string filterValue;

        /// <summary>
        /// Order matters: outline must be set before InitializeComponent, which passes it to the
        /// tree, and InitializeComponent must run before the steps that touch bar items and the
        /// panel. Style setup and the style subscription happen only when the visual style service
        /// is registered.
        /// </summary>
        public AdvancedTreeOutlineControl(IOutlineAdvanced outline)
        {
            this.outline = outline;
            this.filterValue = string.Empty;

            InitializeComponent();
            InitializeStrings();
            InitializeImages();
            Initialize();
            UpdateControls();

            if (ServiceManager.IsServiceRegistered<IVisualStyleService>())
            {
                ControlsHelper.SetupDevExpressStyle(this.barAndDockingController, ServiceManager.VisualStyle.Style);
                ServiceManager.VisualStyle.StyleChanged += new EventHandler(VisualStyle_StyleChanged);
            }
        }

        /// <summary>
        /// The error label sits 32 pixels below the panel top, sized to the rest of the panel and
        /// anchored on all sides so it resizes with it; it starts hidden. The filter timer is
        /// created here but not started.
        /// </summary>
        private void Initialize()
        {
            this.outline.OutlineChanged += new OutlineChangedEventHandler(outline_OutlineChanged);
            ServiceManager.Shell.IdeClosing += new IdeClosingEventHandler(Shell_IdeClosing);

            lbError = new Label();
            lbError.TextAlign = ContentAlignment.MiddleCenter;
            lbError.Location = new Point(0, 32);
            lbError.Size = new Size(pnMain.Width, pnMain.Height - 32);
            lbError.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lbError.AutoSize = false;
            lbError.Text = string.Empty;
            lbError.Visible = false;
            pnMain.Controls.Add(lbError);

            this.filterTimer = new Timer();
            this.filterTimer.Interval = 500;
            this.filterTimer.Tick += new EventHandler(OnTimerTick);
        }

        public void SynchronizeDocumentOutline()
        {
            treeControl.SynchronizeDocumentOutline();
            treeControl.Focus();
        }

        private void InitializeImages()
        {
            barManager.Images = ServiceManager.Images.ImageList;

            btAutoRefresh.ImageIndex = ServiceManager.Images.GetImageIndex(ImageConsts.AutoRefresh);
            btRefresh.ImageIndex = ServiceManager.Images.GetImageIndex(ImageConsts.Refresh);
        }

        /// <summary>
        /// Sets Off before reading, so a missing key, a missing value or an exception still leaves
        /// a defined state rather than Undefined. A stored 0 or an absent value gives Off, and any
        /// other integer gives On; for example, a stored 1 gives On.
        /// </summary>
        private void LoadSettings()
        {
            Microsoft.Win32.RegistryKey key = null;

            try
            {
                autoRefreshOption = OptionState.Off;

                key = Microsoft.Win32.Registry.CurrentUser
                    .OpenSubKey(ServiceManager.Shell.RegistryRoot + @"Tool Windows\" + DocumentOutline);

                if (key != null && ((int) key.GetValue(AutoRefreshOption, 0) != 0))
                    autoRefreshOption = OptionState.On;
            }
            catch (Exception ex)
            {
                Tracer.WriteException(ex);
            }
            finally
            {
                if (key != null) key.Close();
            }
        }

        /// <summary>
        /// Writes 1 for On and 0 otherwise. The finally block resets the shared state to Undefined
        /// even if the write fails, so a later UpdateControls reloads from the registry.
        /// </summary>
        private void SaveSettings()
        {
            Microsoft.Win32.RegistryKey key = null;

            try
            {
                key = Microsoft.Win32.Registry.CurrentUser
                    .CreateSubKey(ServiceManager.Shell.RegistryRoot + @"Tool Windows\" + DocumentOutline);
                
                if (key != null)
                    key.SetValue(AutoRefreshOption, (autoRefreshOption == OptionState.On) ? 1 : 0);
            }
            catch (Exception ex)
            {
                Tracer.WriteException(ex);
            }
            finally
            {
                autoRefreshOption = OptionState.Undefined;
                if (key != null) key.Close();
            }
        }

        /// <summary>
        /// Loads lazily, then mirrors the shared state into the toggle button. This runs at
        /// construction and each time the control becomes visible, so an instance shown after
        /// another instance changed the option picks up the new value.
        /// </summary>
        private void UpdateControls()
        {
            // from registry
            if (autoRefreshOption == OptionState.Undefined)
                LoadSettings();

            bool bResult = (autoRefreshOption == OptionState.On);
            if (bResult != btAutoRefresh.Checked)
                btAutoRefresh.Checked = bResult;
        }

        /// <summary>
        /// Disabling first makes each start of the timer fire only once, applying the filter a
        /// single time per pause in typing.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            this.filterTimer.Enabled = false;
            this.treeControl.Filter = this.filterValue;
        }

        /// <summary>
        /// Assigns the button's checked state to the outline's AutoRefresh and branches on that
        /// same value to record it in the shared option. The cast assumes the sender is the check
        /// item itself.
        /// </summary>
        private void btAutoRefresh_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            BarCheckItem item = (BarCheckItem)sender;

            // save state
            if (this.outline.AutoRefresh = item.Checked)
                autoRefreshOption = OptionState.On;
            else
                autoRefreshOption = OptionState.Off;
        }

        /// <summary>
        /// Shows a status message, then subscribes a handler that clears it once the tree reports
        /// it has rebuilt; that handler removes itself.
        /// </summary>
        private void btRefresh_ItemClick(object sender, ItemClickEventArgs e)
        {
            treeControl.TreeUpdated += new EventHandler(treeControl_TreeUpdated);
            ServiceManager.StatusBar.SetText(ControlsSR.DocumentOutlineRefreshingMessage);
            this.outline.Refresh();
        }

        void treeControl_TreeUpdated(object sender, EventArgs e)
        {
            ServiceManager.StatusBar.SetText(string.Empty);
            // Removal with a new delegate instance works because delegates compare equal when
            // target and method match.
            treeControl.TreeUpdated -= new EventHandler(treeControl_TreeUpdated);
        }

        private void riMRUEdit_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if (e.Button.Kind == ButtonPredefines.Close)
                this.edFilter.EditValue = string.Empty;
        }

        /// <summary>
        /// Turning the timer off and on restarts the 500 ms countdown. For example, keystrokes 200
        /// ms apart keep postponing the tick, and only the last value is applied 500 ms after
        /// typing stops.
        /// </summary>
        private void riMRUEdit_EditValueChanging(object sender, ChangingEventArgs e)
        {
            this.filterValue = (string)e.NewValue;
            this.filterTimer.Enabled = false;
            this.filterTimer.Enabled = true;
        }

        /// <summary>
        /// A non-empty error replaces the tree with the label and clears the status bar, which may
        /// still show the refresh message. An empty error restores the tree only when it is
        /// currently hidden.
        /// </summary>
        void outline_OutlineChanged(IOutlineNode node, bool buildDelay, string errorMessage)
        {
            if (!string.IsNullOrEmpty(errorMessage))
            {
                lbError.Text = errorMessage;
                treeControl.Visible = false;
                lbError.Visible = true;
                ServiceManager.StatusBar.SetText(string.Empty);
            }
            else if (!treeControl.Visible)
            {
                treeControl.Visible = true;
                lbError.Visible = false;
            }
        }

        void VisualStyle_StyleChanged(object sender, EventArgs e)
        {
            ControlsHelper.SetupDevExpressStyle(this.barAndDockingController, ServiceManager.VisualStyle.Style);
        }

        private void AdvancedTreeOutlineControl_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
                UpdateControls();
        }

        /// <summary>
        /// Saves only when the option was loaded or toggled during this session; cancel is left
        /// unchanged.
        /// </summary>
        private void Shell_IdeClosing(ref bool cancel)
        {
            if (autoRefreshOption != OptionState.Undefined)
                SaveSettings();
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.barManager = new DevExpress.XtraBars.BarManager(this.components);
			this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
			this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
			this.barDockControl2 = new DevExpress.XtraBars.BarDockControl();
			this.barDockControl3 = new DevExpress.XtraBars.BarDockControl();
			this.barDockControl4 = new DevExpress.XtraBars.BarDockControl();
			this.toolBar = new DevExpress.XtraBars.Bar();
			this.btAutoRefresh = new DevExpress.XtraBars.BarCheckItem();
			this.btRefresh = new DevExpress.XtraBars.BarButtonItem();
			this.lbFilter = new DevExpress.XtraBars.BarStaticItem();
			this.edFilter = new DevExpress.XtraBars.BarEditItem();
			this.riMRUEdit = new DevExpress.XtraEditors.Repository.RepositoryItemMRUEdit();
			this.treeControl = new Devart.Shell.Controls.TreeOutlineControl(this.outline);
			this.pnMain = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.riMRUEdit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
			this.pnMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// barDockControlTop
			// 
			this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
			this.barDockControlTop.Size = new System.Drawing.Size(0, 0);
			// 
			// barDockControlBottom
			// 
			this.barDockControlBottom.Location = new System.Drawing.Point(0, 0);
			this.barDockControlBottom.Size = new System.Drawing.Size(0, 0);
			// 
			// barDockControlLeft
			// 
			this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
			this.barDockControlLeft.Size = new System.Drawing.Size(0, 0);
			// 
			// barDockControlRight
			// 
			this.barDockControlRight.Location = new System.Drawing.Point(0, 0);
			this.barDockControlRight.Size = new System.Drawing.Size(0, 0);
			// 
			// barManager
			// 
			this.barManager.AllowCustomization = false;
			this.barManager.AllowItemAnimatedHighlighting = false;
			this.barManager.AllowMoveBarOnToolbar = false;
			this.barManager.AllowQuickCustomization = false;
			this.barManager.AllowShowToolbarsPopup = false;
			this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
																			this.toolBar});
			this.barManager.Controller = this.barAndDockingController;
			this.barManager.DockControls.Add(this.barDockControl1);
			this.barManager.DockControls.Add(this.barDockControl2);
			this.barManager.DockControls.Add(this.barDockControl3);
			this.barManager.DockControls.Add(this.barDockControl4);
			this.barManager.Form = this;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
																				 this.btRefresh,
																				 this.btAutoRefresh,
																				 this.lbFilter,
																				 this.edFilter});
			this.barManager.MaxItemId = 4;
			this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
																												this.riMRUEdit});
			// 
			// barAndDockingController
			// 
			this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
			// 
			// barDockControl1
			// 
			this.barDockControl1.Dock = System.Windows.Forms.DockStyle.Top;
			this.barDockControl1.Location = new System.Drawing.Point(0, 0);
			this.barDockControl1.Size = new System.Drawing.Size(266, 28);
			// 
			// barDockControl2
			// 
			this.barDockControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barDockControl2.Location = new System.Drawing.Point(0, 529);
			this.barDockControl2.Size = new System.Drawing.Size(266, 22);
			// 
			// barDockControl3
			// 
			this.barDockControl3.Dock = System.Windows.Forms.DockStyle.Left;
			this.barDockControl3.Location = new System.Drawing.Point(0, 28);
			this.barDockControl3.Size = new System.Drawing.Size(0, 501);
			// 
			// barDockControl4
			// 
			this.barDockControl4.Dock = System.Windows.Forms.DockStyle.Right;
			this.barDockControl4.Location = new System.Drawing.Point(266, 28);
			this.barDockControl4.Size = new System.Drawing.Size(0, 501);
			// 
			// toolBar
			// 
			this.toolBar.BarName = "Main menu";
			this.toolBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
			this.toolBar.DockCol = 0;
			this.toolBar.DockRow = 0;
			this.toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
																								 new DevExpress.XtraBars.LinkPersistInfo(this.btRefresh),
																								 new DevExpress.XtraBars.LinkPersistInfo(this.btAutoRefresh),
																								 new DevExpress.XtraBars.LinkPersistInfo(this.lbFilter, true),
																								 new DevExpress.XtraBars.LinkPersistInfo(this.edFilter)});
			this.toolBar.OptionsBar.MultiLine = true;
			this.toolBar.OptionsBar.UseWholeRow = true;
			this.toolBar.OptionsBar.DrawDragBorder = false;
			// 
			// btAutoRefresh
			// 
			this.btAutoRefresh.Id = 0;
			this.btAutoRefresh.Name = "btAutoRefresh";
			this.btAutoRefresh.Hint = "Auto Refresh";
			this.btAutoRefresh.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.btAutoRefresh_CheckedChanged);
			// 
			// btRefresh
			// 
			this.btRefresh.Id = 1;
			this.btRefresh.Name = "btRefresh";
			this.btRefresh.Hint = "Refresh";
			this.btRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btRefresh_ItemClick);
			// 
			// lbFilter
			// 
			this.lbFilter.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.lbFilter.Caption = "Filter:";
			this.lbFilter.Id = 2;
			this.lbFilter.Name = "lbFilter";
			this.lbFilter.TextAlignment = System.Drawing.StringAlignment.Near;
			// 
			// edFilter
			// 
			this.edFilter.Edit = this.riMRUEdit;
			this.edFilter.Id = 3;
			this.edFilter.Name = "edFilter";
			this.edFilter.Width = 150;
			// 
			// riMRUEdit
			// 
			this.riMRUEdit.AutoHeight = false;
			this.riMRUEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																									new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Close),
																									new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.riMRUEdit.Name = "riMRUEdit";
			this.riMRUEdit.ImmediatePopup = false;
			this.riMRUEdit.ActionButtonIndex = 1;
			this.riMRUEdit.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.riMRUEdit_ButtonClick);
			this.riMRUEdit.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.riMRUEdit_EditValueChanging);
			// 
			// treeControl
			// 
			this.treeControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeControl.Location = new System.Drawing.Point(0, 24);
			this.treeControl.Size = new System.Drawing.Size(244, 520);
			this.treeControl.TabStop = false;
			// 
			// pnMain
			// 
			this.pnMain.Controls.Add(this.treeControl);
			this.pnMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnMain.Location = new System.Drawing.Point(0, 25);
			this.pnMain.Name = "pnMain";
			this.pnMain.Size = new System.Drawing.Size(455, 354);
			// 
			// AdvancedTreeOutlineControl
			// 
			this.Controls.Add(this.pnMain);
			this.Controls.Add(this.barDockControl3);
			this.Controls.Add(this.barDockControl4);
			this.Controls.Add(this.barDockControl2);
			this.Controls.Add(this.barDockControl1);
			this.Name = "AdvancedTreeOutlineControl";
			this.Size = new System.Drawing.Size(266, 551);
			this.VisibleChanged += new System.EventHandler(this.AdvancedTreeOutlineControl_VisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.riMRUEdit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
			this.pnMain.ResumeLayout(false);
			this.ResumeLayout(false);

		}
        #endregion

        #region Localization
        /// <summary>
        /// Method initializes all strings in control with strings from resourses
        /// </summary>
        private void InitializeStrings()
        {
            // Replaces the designer's literal caption and hints with resource strings.
            lbFilter.Caption = ControlsRes.AdvancedTreeOutlineControl_lbFilter_Caption;
            btAutoRefresh.Hint = ControlsRes.AdvancedTreeOutlineControl_btAutoRefresh_Hint;
            btRefresh.Hint = ControlsRes.AdvancedTreeOutlineControl_btRefresh_Hint;
        }
        #endregion
	}
}
