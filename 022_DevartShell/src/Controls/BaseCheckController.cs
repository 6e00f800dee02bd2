/*
 * Abstract controller for a check box tied to a grid column. It keeps counts of total, checked,
 * unchecked and disabled rows, derives a three-way check state from them, and tracks hover versus
 * normal look. The caller clears the counts with Reset, fills them in, and then calls UpdateState.
 * Mouse messages passed to ProcessMouseEvent change the hover look or call Toggle, which
 * subclasses implement.
 */
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace Devart.Shell.Controls
{
	public abstract class BaseCheckController
	{
		private const int WM_MOUSEACTIVATE = 0x0021;
		private const int WM_MOUSEHOVER = 0x02A1;
		private const int WM_MOUSELEAVE = 0x02A3;

		protected GridColumn column;
		protected CheckColumnGridView view;
		protected ObjectState objectState = ObjectState.Normal;

		private long totalCount = 0;
		private long checkedCount = 0;
		private long uncheckedCount = 0;
		private long disabledCount = 0;
        private CheckState checkState = CheckState.Unchecked;

		public BaseCheckController(GridColumn column)
		{
			// This is a direct cast, so a column whose view is not a CheckColumnGridView throws
			// InvalidCastException here.
			this.view = (CheckColumnGridView) column.View;
			this.column = column;
		}

		public GridColumn Column
		{
			get { return column; }
		}

		public long TotalCount
		{
			get
			{
				return totalCount;
			}
			set
			{
				totalCount = value;
			}
		}

		public long CheckedCount
		{
			get
			{
				return checkedCount;
			}
			set
			{
				checkedCount = value;
			}
		}

		public long DisabledCount
		{
			get
			{
				return disabledCount;
			}
			set
			{
				disabledCount = value;
			}
		}


		public long UncheckedCount
		{
			get
			{
				return uncheckedCount;
			}
			set
			{
				uncheckedCount = value;
			}
		}

		public virtual ObjectState ObjectState
		{
			get {
				// Reports Disabled when there are no rows or every row is disabled, for example
				// total 5 and disabled 5. Otherwise it returns the stored hover or normal state.
				return this.totalCount > 0 && this.totalCount > this.DisabledCount ? this.objectState : ObjectState.Disabled;
			}
		}

        public CheckState State
		{
			get { return checkState; }
			set { checkState = value; }
		}

		public abstract void Toggle();

		public void UpdateState()
		{
			// The local holds the count of rows that are not disabled. With total 10 and disabled
			// 2 it is 8: 8 checked gives Checked, 8 unchecked gives Unchecked, and anything else
			// gives Indeterminate. With no rows, 0 equals 0, so the result is Checked.
			long disabled = TotalCount - DisabledCount;
			if (disabled == CheckedCount)
				State = CheckState.Checked;
			else
				State = (disabled == UncheckedCount) ? CheckState.Unchecked : CheckState.Indeterminate;
		}

		public void ProcessMouseEvent(int eventType)
		{
			// While disabled, hover changes and Toggle are ignored.
			if (ObjectState == ObjectState.Disabled)
				return;
			if (eventType == WM_MOUSEHOVER)
				objectState = ObjectState.Hot;
			else if (eventType == WM_MOUSELEAVE)
				objectState = ObjectState.Normal;
			else if (eventType == WM_MOUSEACTIVATE)
				Toggle();
		}

		public void Reset()
		{
			// Only the counts are cleared; State and the hover state stay as they were until the
			// next UpdateState.
			totalCount = 0;
			checkedCount = 0;
			uncheckedCount = 0;
			disabledCount = 0;
		}
	}
}
