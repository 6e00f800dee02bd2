/*
 * Event data for a change to the check state of a single grid row. It carries the column, the row
 * handle, the row index and the new CheckState, all fixed when the object is constructed.
 */
using System;
using DevExpress.XtraGrid.Columns;

namespace Devart.Shell.Controls
{
	public class CheckChangedEventArgs : EventArgs
	{
        private System.Windows.Forms.CheckState checkState;
		private int rowIndex;
		private int rowHandle;
		private GridColumn column;

		public CheckChangedEventArgs(GridColumn column, int rowHandle, int rowIndex, System.Windows.Forms.CheckState checkState)
		{
			this.column = column;
			this.rowIndex = rowIndex;
			this.checkState = checkState;
			this.rowHandle = rowHandle;
		}

		public GridColumn Column
		{
			get { return column; }
		}

        public System.Windows.Forms.CheckState CheckState
		{
			get { return checkState; }
		}

		public int RowHandle
		{
			get { return rowHandle; }
		}

		public int RowIndex
		{
			get { return rowIndex; }
		}
	}
}
