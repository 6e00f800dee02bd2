/*
 * Extends the custom grid view with keyboard editing: Insert appends a row, Escape cancels an
 * edit, Ctrl+0 sets the focused cell to null, and Ctrl+Delete removes rows after confirmation.
 * Null and DBNull cells are drawn as "(null)", and the navigator's Remove button also asks for
 * confirmation.
 */
namespace EntityDeveloper.NetShell
{
	using System;
	using System.Windows.Forms;
	using Devart.Shell;
	using Devart.Shell.Controls;
	using DevExpress.XtraEditors;
	using DevExpress.XtraGrid.Views.Base;
	internal class EditGridView : CustomGridView
	{

		// constructors 
		public EditGridView()
		{
			this.KeyDown += this.CustomGridView_KeyDown;
			this.CustomDrawCell += this.EditGridView_CustomDrawCell;
		}


		// instance methods 
		protected override void InitializeDataParameters()
		{
			// The handler is attached only when the grid control and its embedded navigator
			// already exist.
			if (this.GridControl != null && this.GridControl.EmbeddedNavigator != null)
			{
				this.GridControl.EmbeddedNavigator.ButtonClick += this.EmbeddedNavigator_ButtonClick;
			}
		}

		private void EmbeddedNavigator_ButtonClick(object sender, NavigatorButtonClickEventArgs e)
		{
			if (e.Button == this.GridControl.EmbeddedNavigator.Buttons.Remove)
			{
				// Marking the click handled cancels the removal when the user declines.
				e.Handled = !this.AskToRemove();
			}
		}

		private bool AskToRemove()
		{
			bool result = ServiceManager.Messages.AskQuestion(ServiceManager.Windows.DialogOwner, "Are you sure you want to delete selected rows?", "Entity Developer");
			// Focus returns to the grid after the modal question, so the keyboard handling keeps
			// working.
			this.GridControl.Focus();
			return result;
		}

		private void CustomGridView_KeyDown(object sender, KeyEventArgs e)
		{
			if (this.Editable)
			{
				var buttons = this.GridControl.EmbeddedNavigator.Buttons;
				if (e.Modifiers == Keys.Control)
				{
					if (e.KeyCode == Keys.Delete)
					{
						if (this.AskToRemove())
						{
							buttons.Remove.DoClick();
						}
					}
					else if (e.KeyCode == Keys.D0)
					{
						// Ctrl+0 writes DBNull, not null, into the focused cell.
						this.SetFocusedValue(DBNull.Value);
					}
				}
				else
				{
					if (e.KeyCode == Keys.Insert)
					{
						buttons.Append.DoClick();
					}
					else if (e.KeyCode == Keys.Escape)
					{
						buttons.CancelEdit.DoClick();
					}
				}
			}
		}

		private void EditGridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
		{
			// Both null and DBNull display as "(null)", and the underlying value is left
			// unchanged.
			if (e.CellValue == DBNull.Value || e.CellValue == null)
			{
				e.DisplayText = "(null)";
			}
		}

	}

}
