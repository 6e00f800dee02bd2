/*
 * Sets a DevExpress column view's border and multi-selection, and replaces the grid's built-in
 * column menus with BarManager popup menus. DoShowGridMenu builds a PopupMenu whose check-style
 * buttons copy each original menu item's caption, image, enabled and checked state. Each button
 * keeps its source item in Tag, so a click is passed back to the original item and the grid's own
 * handling still runs.
 */
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Localization;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Helper for column views.
	/// </summary>
	public class ColumnViewHelper
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="view">View object</param>
		public ColumnViewHelper(ColumnView view)
		{
			this.view = view;
			
			// The enum comparison means Office2003 and every style declared after it get no
			// border; the default border is used when the style service is not loaded.
			if (ServiceManager.IsServiceLoaded(typeof(IVisualStyleService))
				&& ServiceManager.VisualStyle.Style >= VisualStyle.Office2003)
				view.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			else
				view.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default; 			
			
			view.OptionsSelection.MultiSelect = true;
		}
		
		/// <summary>
		/// Releases the view
		/// </summary>
		public void Dispose()
		{
			view = null;
		}
		
		protected ColumnView view = null;
		protected BarManager barManager = null;
		
		public BarManager BarManager
		{
			get { return this.barManager; }
			set { this.barManager = value; }
		}
		
		public static void DoShowGridMenu(BarManager barManager, GridMenuEventArgs e)
		{
			PopupMenu menu = GetGridMenu(barManager, e.MenuType, e.Menu);
			// The grid's own menu is suppressed before the null check, so for row menus or a
			// missing BarManager no menu is shown at all.
			e.Allow = false;
			if (menu != null)
				menu.ShowPopup(e.Menu.View.GridControl.PointToScreen(e.Point));
		}

		private static PopupMenu GetGridMenu(BarManager barManager, GridMenuType menuType, GridViewMenu originalMenu)
		{
			if (menuType == GridMenuType.Row || barManager == null)
				return null;
		
			PopupMenu popupMenu = new PopupMenu(barManager);
			BarButtonItem barItem;

			DXMenuItem item;
			for (int i = 0; i < originalMenu.Items.Count; i++)
			{
				item = originalMenu.Items[i];
				barItem = new BarButtonItem(barManager, item.Caption);
				if (item.Image != null)
				{
					barItem.ImageIndex = -1; // Necessary trick
					barItem.Glyph = item.Image;
				}
				barItem.Enabled = item.Enabled;
				barItem.ButtonStyle = BarButtonStyle.Check;
				if (item.Tag is GridStringId && (GridStringId)item.Tag == GridStringId.MenuColumnColumnCustomization)
					barItem.Caption = ControlsRes.FormCustomizeColumns_this_Text + "...";
				if (item.Tag is GridStringId && (GridStringId)item.Tag == GridStringId.MenuColumnRemoveColumn)
					barItem.Caption = ControlsSR.HideColumn;
				if (item is DXMenuCheckItem)
					barItem.Down = ((DXMenuCheckItem)item).Checked;
				popupMenu.AddItem(barItem);
				// The link exists only after AddItem, so the group separator can be set only at
				// this point.
				barItem.Links[0].BeginGroup = item.BeginGroup;
				barItem.Tag = originalMenu.Items[i];
				barItem.ItemClick += new ItemClickEventHandler(PopupMenu_ItemClick);
			}

			return popupMenu;
		}

		/// <summary>
		/// Tag holds the DXMenuItem that the button was built from in GetGridMenu.
		/// </summary>
		protected static void PopupMenu_ItemClick(object sender, ItemClickEventArgs e)
		{
			((DXMenuItem)e.Item.Tag).GenerateClickEvent();
		}
	}
}
