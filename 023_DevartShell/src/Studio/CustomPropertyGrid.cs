/*
 * Hosts a property grid under a one-row toolbar whose two grouped check buttons switch the grid
 * between categorized and alphabetical sorting. The grid's own toolbar is hidden. The constructor
 * builds the controls, replaces the button hints with resource strings, assigns shared images, and
 * presses the Alphabetical button so it matches the grid's initial sort.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;

namespace Devart.Shell.Studio {
  internal class CustomPropertyGrid : XtraPanel {
    private System.Windows.Forms.PropertyGrid propertyGrid;
    private DevExpress.XtraBars.BarManager barManager;
    private DevExpress.XtraBars.BarDockControl barDockControlTop;
    private Devart.Shell.Controls.StyledBarAndDockingController barAndDockingController;
    private DevExpress.XtraBars.Bar toolBar;
    private DevExpress.XtraBars.BarCheckItem btCategorized;
    private DevExpress.XtraBars.BarCheckItem btAlphabetical;

    public CustomPropertyGrid() {
      // Must run first, because every later line in the constructor touches bar items created
      // here.
      InitializeComponent();

      InitializeStrings();

      barManager.Images = ServiceManager.Images.ImageList;

      btCategorized.ImageIndex = ServiceManager.Images.GetImageIndex(ImageNames.Category);
      btAlphabetical.ImageIndex = ServiceManager.Images.GetImageIndex(ImageNames.Sort);

      // The designer sets the grid to PropertySort.Alphabetical, so pressing this button at start
      // keeps the toolbar and the grid in agreement.
      btAlphabetical.Down = true;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (barManager != null) {
          barManager.Dispose();
          // Clearing the field makes any later Dispose call skip the bar manager.
          barManager = null;
        }
      }
      base.Dispose( disposing );
    }

    public System.Windows.Forms.PropertyGrid Properties {
      // Gives callers the inner grid to work on directly, for example to set what it shows.
      get { return propertyGrid; }
    }

    public DevExpress.XtraBars.Bar Toolbar {
      get { return toolBar; }
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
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
      this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
      // 
      // toolBar
      // 
      this.toolBar.BarName = "toolBar";
      this.toolBar.DockCol = 0;
      this.toolBar.DockRow = 0;
      this.toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      this.toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                                                                                         new DevExpress.XtraBars.LinkPersistInfo(this.btCategorized, true),
                                                                                         new DevExpress.XtraBars.LinkPersistInfo(this.btAlphabetical)});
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
      this.btCategorized.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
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
      this.btAlphabetical.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Default;
      this.btAlphabetical.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Standard;
      this.btAlphabetical.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.SortButton_ItemClick);
      this.btAlphabetical.Hint = "Alphabetical";
      // 
      // propertyGrid
      // 
      this.propertyGrid.CommandsVisibleIfAvailable = true;
      this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.propertyGrid.HelpVisible = false;
      this.propertyGrid.LargeButtons = false;
      this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
      this.propertyGrid.Location = new System.Drawing.Point(-1, 24);
      this.propertyGrid.Name = "propertyGrid";
      this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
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
    #endregion

    private void InitializeStrings() {
      btCategorized.Hint = ShellRes.CustomPropertyGrid_btCategorized_Hint;
      btAlphabetical.Hint = ShellRes.CustomPropertyGrid_btAlphabetical_Hint;
    }

    private void SortButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
      // Both buttons share GroupIndex 1, so the sort follows the Alphabetical button's checked
      // state, and an unchecked state means Categorized; the property is assigned only when it
      // differs from the current sort.
      PropertySort propertySort = btAlphabetical.Checked ? PropertySort.Alphabetical : PropertySort.Categorized;
      if (propertySort != propertyGrid.PropertySort)
        propertyGrid.PropertySort = propertySort;
    }
  }
}
