/*
 * A DevExpress FilterBuilder whose Apply button starts disabled when the view's grid control is in
 * server mode. In every other case, including a null view or grid control, the base builder's
 * state is left unchanged.
 */
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraGrid.FilterEditor;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.LookAndFeel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Filter builder that keeps the Apply button disabled in server mode.
	/// </summary>
	public class CustomFilterBuilder : FilterBuilder
	{
		public CustomFilterBuilder(FilterColumnCollection columns, IDXMenuManager manager, UserLookAndFeel lookAndFeel, ColumnView view, FilterColumn fColumn)
			:base(columns, manager, lookAndFeel, view, fColumn)
		{
			if (view != null && view.GridControl != null && view.GridControl.ServerMode)
				this.sbApply.Enabled = false;
		}
	}
}
