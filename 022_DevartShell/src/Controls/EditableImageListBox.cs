/*
 * Image list box whose items can be renamed in place, with F2 or with a slow second click on the
 * only selected item. A raw left-button-down records the clicked item in clickTimer.Tag, mouse-up
 * starts the timer for half the double-click time, and the tick opens the InplaceEdit child over
 * the item unless a double-click or a click elsewhere came first. The edit ends when the editor
 * loses focus, for example on Enter, Escape, scrolling or the wheel, and EndEditItem then reports
 * the text, the index and whether it was cancelled.
 */
using System;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Utils.Drawing;

namespace Devart.Shell.Controls
{
	using System.Drawing;
	using System.Windows.Forms;

	public class EditableImageListBox : ImageListBox 
	{
		private const int WM_LBUTTONDOWN = 0x0201;

		private Timer clickTimer;
		private InplaceEdit edInplace;

		public event System.ComponentModel.CancelEventHandler BeginEditItem;
		public event System.EventHandler<EndEditItemEventArgs> EndEditItem;

		public EditableImageListBox() 
		{
			clickTimer = new Timer();
			clickTimer.Interval = SystemInformation.DoubleClickTime;
			clickTimer.Tick += new EventHandler(clickTimer_Tick);

			edInplace = new InplaceEdit();
			edInplace.BorderStyle = BorderStyle.None;
			edInplace.Visible = false;
			edInplace.Leave += new EventHandler(edInplace_Leave);

			this.Controls.Add(edInplace);
			this.ScrollInfo.HScroll_Scroll += new ScrollEventHandler(ScrollInfo_Scroll);
			this.ScrollInfo.VScroll_Scroll += new ScrollEventHandler(ScrollInfo_Scroll);
		}

		public bool IsEditing
		{get {return edInplace.Visible; }}

		/// <summary>
		/// Returns true and remembers the item only for a left click on an item that is already the
		/// single selection, while no timer runs and no other item is remembered; otherwise clears
		/// the pending click.
		/// </summary>
		private bool ProcessItemClick(MouseEventArgs e)
		{
			int hitIndex = IndexFromPoint(e.Location);
			if ( (e.Button != MouseButtons.Left) ||
				(clickTimer.Enabled) ||
				(hitIndex < 0) ||
				(!SelectedIndices.Contains(hitIndex)) ||
				(clickTimer.Tag != null && clickTimer.Tag != Items[hitIndex]) ||
				(SelectedIndices.Count > 1))
			{
				clickTimer.Stop();
				clickTimer.Tag = null;
                return false;
			}

			clickTimer.Tag = Items[hitIndex];
            return true;
		}

		/// <summary>
		/// Handlers can veto by setting Cancel. The editor covers the selected item's text area,
		/// clipped to the client area and inset one pixel at the top, bottom and right and two on
		/// the left.
		/// </summary>
		private void BeginEdit()
		{
			System.ComponentModel.CancelEventArgs ea = new System.ComponentModel.CancelEventArgs(false);
			if (BeginEditItem != null)
				BeginEditItem(this, ea);
			if (ea.Cancel)
				return;

			edInplace.Visible = true;
			Rectangle r = ((BaseListBoxViewInfo)ViewInfo).GetItemByIndex(this.SelectedIndex).TextRect;
			r.Intersect(ClientRectangle);
			r.Y++;
			r.Height -= 2;
			r.X += 2;
			r.Width -= 3;
			edInplace.Bounds = r;
			edInplace.Text = SelectedItem.ToString();
			edInplace.Focus();
			edInplace.SelectAll();
			// Repaints so the item painter draws the editing border.
			Invalidate();
		}

		private void OnEndEditItem()
		{
			if (EndEditItem == null)
				return;

			// Canceled is the inverse of Accepted, so Escape or a double-click reports true; the
			// list is refreshed only when the handler leaves Canceled false.
			EndEditItemEventArgs ea = new EndEditItemEventArgs(!edInplace.Accepted, edInplace.Text, SelectedIndex);
			EndEditItem(this, ea);
			if (!ea.Canceled)
				Refresh();
		}

		protected override void WndProc(ref Message m) 
		{
			if (m.Msg == WM_LBUTTONDOWN) 
			{
				// The low word of LParam is the x client coordinate and the high word is y.
				MouseEventArgs ea = new MouseEventArgs(
					MouseButtons.Left, 0,
					m.LParam.ToInt32() & 0xFFFF,
					(m.LParam.ToInt32() >> 16) & 0xFFFF, 0);
				ProcessItemClick(ea);
			}

			base.WndProc (ref m);
		}

		protected override void OnKeyDown(KeyEventArgs e) 
		{
			base.OnKeyDown(e);
			if (IsEditing)
				return;
			if (e.KeyCode == Keys.F2 && SelectedIndex >= 0)
				BeginEdit();
		}

		protected override void OnMouseUp(MouseEventArgs e) 
		{
			base.OnMouseUp(e);

			clickTimer.Interval = SystemInformation.DoubleClickTime / 2;
			// Continues only a click that the button-down already recorded.
			if (clickTimer.Tag != null && ProcessItemClick(e))
				clickTimer.Start();
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e) 
		{
			if (e.Button == MouseButtons.Left) 
			{
				clickTimer.Tag = null;
				clickTimer.Stop();
				if (IsEditing)
					edInplace.Cancel();
			}
			base.OnMouseDoubleClick(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e) 
		{
			// Taking focus away from the editor raises its Leave, ending the edit before the list
			// scrolls.
			if (IsEditing)
				Focus();
			base.OnMouseWheel (e);
		}

		protected override BaseStyleControlViewInfo CreateViewInfo() 
		{
			return new EditableILBViewInfo(this);
		}

		private void clickTimer_Tick(object sender, EventArgs e)
		{
			clickTimer.Stop();
			if (SelectedItems.Count == 1 && SelectedItem == clickTimer.Tag)
				BeginEdit();
			clickTimer.Tag = null;
		}

		private void edInplace_Leave(object sender, EventArgs e)
		{
			OnEndEditItem();
			this.Invalidate();
		}

		private void ScrollInfo_Scroll(object sender, ScrollEventArgs e)
		{
			Focus();
		}
  
		#region EditableILBViewInfo
		/// <summary>
		/// While editing, the focused item gets a plain border instead of the selection bar, so the
		/// text box stands out over it.
		/// </summary>
		private class EditableILBViewInfo : ImageListBoxViewInfo 
		{
			public EditableILBViewInfo(BaseImageListBoxControl item) : base(item){}

			protected override BaseListBoxItemPainter CreateItemPainter() 
			{
				return new CustomListBoxItemPainter();
			}

			public bool IsEditing
			{ get { return ((EditableImageListBox)OwnerControl).IsEditing; } }

			private class CustomListBoxItemPainter : ListBoxItemPainter 
			{
				protected override void DrawItemBar(ListBoxItemObjectInfoArgs e)
				{
					if (((EditableILBViewInfo)e.ViewInfo).IsEditing && (e.ItemState & DrawItemState.Focus) != 0)
						e.Cache.Graphics.DrawRectangle(SystemPens.ActiveBorder, e.TextRect);
					else
						base.DrawItemBar(e);
				}
			}
		}
		#endregion
	}
}
