/*
 * Text box that serves as the in-place editor of EditableImageListBox. It counts an edit as
 * accepted from the moment it gets focus until Escape or Cancel clears that, and on Enter or
 * Escape it hides itself and gives focus back to its parent, which raises Leave.
 */
using System;
using DevExpress.XtraEditors;

namespace Devart.Shell.Controls
{
	using System.Windows.Forms;

	public class InplaceEdit : TextBox
	{
		private bool accepted;

		public bool Accepted{get {return accepted;}}

		public void Cancel() 
		{
			accepted = false;
			Hide();
			ReturnFocus();
		}

		protected override void OnEnter(EventArgs e) 
		{
			accepted = true;
			base.OnEnter(e);
		}

		protected override bool ProcessDialogKey(Keys keyData) 
		{
			if( (keyData == Keys.Return) || (keyData == Keys.Escape) ) 
			{
				if (keyData == Keys.Escape)
					accepted = false;
				Hide();
				ReturnFocus();
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		protected override void OnLeave(EventArgs e) 
		{
			Visible = false;
			base.OnLeave(e);
		}

		private void ReturnFocus()
		{
			if (Parent != null)
				Parent.Focus();
		}
	}
}
