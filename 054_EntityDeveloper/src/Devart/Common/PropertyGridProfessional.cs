/*
 * Hosts a standard PropertyGrid in a panel and replaces the grid's own toolbar, which is hidden,
 * with a DevExpress bar that holds two sort buttons. The constructor builds the controls, assigns
 * the shared shell images and marks the Categorized button as pressed. Both buttons share group
 * index 1 and the same click handler. The handler reads which button is checked and copies that
 * choice into the grid's PropertySort.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraBars;
using Devart.Shell.Controls;
using Devart.Shell;

namespace Devart.Common
{
	internal class PropertyGridProfessional : DevExpress.XtraEditors.XtraPanel
	{
		#region Private Fields
		private System.Windows.Forms.PropertyGrid propertyGrid;
		private BarManager barManager;
		private BarDockControl barDockControlTop;
		private StyledBarAndDockingController barAndDockingController;
		private Bar toolBar;
		private BarCheckItem btCategorized;
		private BarCheckItem btAlphabetical;

		#endregion

		#region Constructors

		public PropertyGridProfessional()
		{	  
			// Must run first because it creates the bar manager and buttons that the following
			// lines configure.
			this.InitializeComponent();
			this.InitializeStrings();
			barManager.Images = Devart.Shell.ServiceManager.Images.ImageList;
			btAlphabetical.ImageIndex = Devart.Shell.ServiceManager.Images.GetImageIndex(400);
			btCategorized.ImageIndex = Devart.Shell.ServiceManager.Images.GetImageIndex(401);
			// Only the button state is set here; the grid's PropertySort is not changed until a
			// button is clicked.
			btCategorized.Down = true;
		}

		#endregion

		#region Overrides

		protected override void  Dispose(bool disposing)
		{
			// Setting the field to null makes a repeated Dispose call skip the bar manager.
			if (disposing && barManager != null)
			{
				barManager.Dispose();
				barManager = null;
			}

			base.Dispose(disposing);
		}

		public override void Refresh()
		{
			propertyGrid.Refresh();
			base.Refresh();
		}

		#endregion

		#region Public Properties
		
		public System.Windows.Forms.PropertyGrid Properties
		{
			get { return propertyGrid; }
		}

		
		public DevExpress.XtraBars.Bar Toolbar
		{
			get { return toolBar; }
		}

        /// <summary>
        /// Returns the same grid instance as Properties.
        /// </summary>
        public System.Windows.Forms.PropertyGrid GridControl
        {
            get { return propertyGrid; }
        }
		#endregion

		#region Private Methods
		
		private void InitializeComponent()
		{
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
			// toolbar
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
			this.propertyGrid.LargeButtons = false;
			this.propertyGrid.LineColor = SystemColors.ScrollBar;
			this.propertyGrid.Location = new System.Drawing.Point(-1, 24);
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.TabIndex = 1;
			this.propertyGrid.ToolbarVisible = false;
			this.propertyGrid.ViewBackColor = SystemColors.Window;
			this.propertyGrid.ViewForeColor = SystemColors.WindowText;
			// 
			// CustomPropertyGrid
			// 
			this.Name = "CustomPropertyGrid";
			this.Controls.Add(this.propertyGrid); 
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Sets the same hints that InitializeComponent already assigned.
		/// </summary>
		private void InitializeStrings()
		{
			this.btCategorized.Hint = "Categorized";			 
			this.btAlphabetical.Hint = "Alphabetical"; 
		}

		#endregion

		#region Event Handling

		private void SortButton_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Ignores the sender and checks only btAlphabetical; any state where it is unchecked,
			// including a click on Categorized, gives Categorized sort.
			System.Windows.Forms.PropertySort sortValue = btAlphabetical.Checked ? System.Windows.Forms.PropertySort.Alphabetical : System.Windows.Forms.PropertySort.Categorized;
			// The sort is assigned only when it differs from the current value, so the grid is not
			// re-sorted needlessly.
			if(sortValue != propertyGrid.PropertySort)
				propertyGrid.PropertySort = sortValue;
		}

		#endregion
	}   
}
