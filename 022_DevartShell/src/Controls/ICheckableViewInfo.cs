/*
 * View info that treats the cell as disabled when its ICheckable edit value reports Enabled false.
 * It adds the Disabled flag to State, and that state is copied to the check glyph before painting.
 */
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace Devart.Shell.Controls
{
	public class ICheckableViewInfo : CheckEditViewInfo
	{
		public ICheckableViewInfo(RepositoryItem item)
			: base(item)
		{
		}

		public ICheckable Value
		{
			get
			{
				return this.EditValue as ICheckable;
			}
		}

		public override bool Enabled
		{
			get
			{
				return base.Enabled && (Value == null || Value.Enabled);
			}
		}

		protected override void OnBeginPaint()
		{
			base.OnBeginPaint();
			// Without this copy, the check glyph would keep its own state and would not show the
			// disabled look.
			this.CheckInfo.State = this.State;
		}

		public override ObjectState State
		{
			// Make disabled
			get { return base.State | (Enabled ? ObjectState.Normal : ObjectState.Disabled); }
			set { base.State = value; }
		}
	}
}
