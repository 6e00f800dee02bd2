/*
 * Event data for a header check box toggle, carrying the column and whether it is now checked.
 */
using System;
using DevExpress.XtraGrid.Columns;

namespace Devart.Shell.Controls
{
	public class HeaderCheckToggledEventArgs : EventArgs
	{
		private GridColumn column;
		private bool isChecked;

		public HeaderCheckToggledEventArgs(GridColumn column, bool isChecked)
		{
			this.column = column;
			this.isChecked = isChecked;
		}

		public GridColumn Column
		{
			get { return column; }
		}

		public bool Checked
		{
			get { return isChecked; }
		}
	}
}
