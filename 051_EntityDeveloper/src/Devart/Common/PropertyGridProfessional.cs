/*
 * Hosts a WinForms PropertyGrid under a DevExpress toolbar whose two check buttons take the place
 * of the grid's own hidden toolbar for choosing the sort order. Clicks on either button go to one
 * shared handler, which reads which button is checked and applies the matching sort to the grid.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using Devart.Shell;
using Devart.Shell.Controls;


namespace Devart.Common {

	/// <summary>
	/// Summary description for PropertyGridProfessional.
	/// </summary>
	internal class PropertyGridProfessional: XtraPanel {
		public PropertyGridProfessional() {
			InitializeComponent();

			InitializeStrings();

			// setup images
			barManager.Images = ServiceManager.Images.ImageList;
			btAlphabetical.ImageIndex = ServiceManager.Images.GetImageIndex(400);
			btCategorized.ImageIndex = ServiceManager.Images.GetImageIndex(401);
			// Both buttons share GroupIndex 1, so only one stays checked, and the panel starts
			// with Categorized checked.
			btCategorized.Down = true;
		}

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				// The null check lets a second Dispose call skip the bar manager that was already
				// released.
				if( barManager != null ) {
					barManager.Dispose();
					barManager = null;
				}
			}
			base.Dispose( disposing );
		}


		public override void Refresh() {
			propertyGrid.Refresh();
			base.Refresh ();
		}
		
		#region Public Members

		public PropertyGrid Properties {
			get { return propertyGrid; }
		}

		public Bar Toolbar {
			get { return toolBar; }
		}
		public PropertyGrid GridControl {
			get { return propertyGrid; }
		}

		#endregion

		#region Private Members

		private System.Windows.Forms.PropertyGrid propertyGrid;

		private DevExpress.XtraBars.BarManager barManager;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private Devart.Shell.Controls.StyledBarAndDockingController barAndDockingController;
		private DevExpress.XtraBars.Bar toolBar;
		private DevExpress.XtraBars.BarCheckItem btCategorized;
		private DevExpress.XtraBars.BarCheckItem btAlphabetical;

		private void InitializeComponent() {
			this.propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.barManager = new DevExpress.XtraBars.BarManager();
			this.toolBar = new DevExpress.XtraBars.Bar();
			this.barAndDockingController = new Devart.Shell.Controls.StyledBarAndDockingController();
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.btCategorized = new DevExpress.XtraBars.BarCheckItem();
			this.btAlphabetical = new DevExpress.XtraBars.BarCheckItem();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
			this.SuspendLayout();
			// 
			// barManager
			// 
			this.barManager.AllowCustomization = false;
			this.barManager.AllowQuickCustomization = false;
			this.barManager.AllowShowToolbarsPopup = false;
			this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
																			this.toolBar});
			this.barManager.Controller = this.barAndDockingController;
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.Form = this;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
																				 this.btCategorized,
																				 this.btAlphabetical});
			this.barManager.MaxItemId = 6;
			this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.Slide;
			// 
			// toolBar
			// 
			this.toolBar.BarName = "toolBar";
			this.toolBar.DockCol = 0;
			this.toolBar.DockRow = 0;
			this.toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
																								 new DevExpress.XtraBars.LinkPersistInfo(this.btCategorized, true),
																								 new DevExpress.XtraBars.LinkPersistInfo(this.btAlphabetical, false)});
			this.toolBar.OptionsBar.AllowQuickCustomization = false;
			this.toolBar.OptionsBar.DisableClose = true;
			this.toolBar.OptionsBar.DisableCustomization = true;
			this.toolBar.OptionsBar.DrawDragBorder = false;
			this.toolBar.OptionsBar.UseWholeRow = true;
			// 
			// barAndDockingController
			// 
			this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
			this.barAndDockingController.PropertiesBar.ScaleIcons = false;
			// 
			// btCategorized
			// 
			this.btCategorized.GroupIndex = 1;
			this.btCategorized.Id = -2;
			this.btCategorized.Name = "btCategorized";
			this.btCategorized.Manager = this.barManager;
			this.btCategorized.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
			this.btCategorized.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Standard;
			this.btCategorized.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.SortButton_ItemClick);
			this.btCategorized.Hint = "Categorized";
			// 
			// btAlphabetical
			// 
			this.btAlphabetical.GroupIndex = 1;
			this.btAlphabetical.Id = 4;
			this.btAlphabetical.Name = "btAlphabetical";
			this.btAlphabetical.Manager = this.barManager;
			this.btAlphabetical.ButtonStyle = BarButtonStyle.Default;
			this.btAlphabetical.PaintStyle = BarItemPaintStyle.Standard;
			this.btAlphabetical.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.SortButton_ItemClick);
			this.btAlphabetical.Hint = "Alphabetical";
			// 
			// propertyGrid
			// 
			this.propertyGrid.CommandsVisibleIfAvailable = true;
			this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid.LargeButtons = false;
			this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propertyGrid.Location = new System.Drawing.Point(-1, 24);
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.TabIndex = 1;
			this.propertyGrid.ToolbarVisible = false;
			this.propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
			this.propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
			// 
			// CustomPropertyGrid
			// 
			this.Name = "CustomPropertyGrid";
			this.Controls.Add(this.propertyGrid);
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
			this.ResumeLayout(false);
		}

		private void InitializeStrings() {
			this.btCategorized.Hint = "Categorized";
			this.btAlphabetical.Hint = "Alphabetical";
		}

		private void SortButton_ItemClick(object sender, ItemClickEventArgs e) {
			// Any state other than Alphabetical being checked maps to Categorized, and the grid is
			// assigned only when the sort actually changes.
			PropertySort propertySort = (this.btAlphabetical.Checked ? PropertySort.Alphabetical : PropertySort.Categorized);
			if (propertySort != this.propertyGrid.PropertySort)
				this.propertyGrid.PropertySort = propertySort;
		}
#endregion
	}
}
