/*
 * Check editor that toggles an ICheckable edit value by flipping that object's CheckState. Any
 * other edit value uses the standard CheckEdit toggle.
 */
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Drawing;

namespace Devart.Shell.Controls
{
	public class ICheckableEdit : CheckEdit
	{
		protected override DevExpress.XtraEditors.Registrator.EditorClassInfo EditorClassInfo
		{
			get { return RepositoryItemICheckableEdit.EditorInfo; }
		}

		public ICheckable Value
		{
			get
			{
				return this.EditValue as ICheckable;
			}
		}

		public override void Toggle()
		{
			if (Value == null)
			{
				base.Toggle();
				return;
			}
			// Indeterminate is not Checked, so it becomes Checked.
			if (Value.CheckState == CheckState.Checked)
				Value.CheckState = CheckState.Unchecked;
			else
				Value.CheckState = CheckState.Checked;
			// The object is changed in place and the edit value reference stays the same, so the
			// change is announced explicitly.
			this.OnEditValueChanged();
		}
	}
}
