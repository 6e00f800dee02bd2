/*
 * A Button that paints itself with ControlPaint when FlatStyle is Flat, and uses the standard
 * drawing otherwise. The drawn look follows a ButtonState that the mouse handlers update: Flat
 * when the mouse is outside, All while hovering and Pushed while pressed. Each change calls
 * Invalidate so that OnPaint redraws.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Custom Button class.
	/// Redefine OnPaint method for drawing flat
	/// buttons with bitmap;
	/// </summary>
	public class CustomButton : Button
	{
		private ButtonState state = ButtonState.Flat;
		
		private void CustomPaint(Graphics graphics)
		{
			ControlPaint.DrawButton(graphics, this.ClientRectangle, this.state);
			if (this.Image != null)
				DrawImage(graphics);
		}

		private void DrawImage(Graphics graphics)
		{
			Point pos = new Point(0, 0);
			// Only MiddleCenter is honoured; all other alignments draw the image at the top-left
			// corner. For example, a 16-pixel image on an 80-pixel-wide button gets X = (80 - 16)
			// / 2 = 32.
			if (this.ImageAlign == ContentAlignment.MiddleCenter)
			{
				pos.X = (this.Width - this.Image.Width) / 2;
				pos.Y = (this.Height - this.Image.Height) / 2;
			}
			
			graphics.DrawImage(this.Image, new Rectangle(pos, this.Image.Size));
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			if (this.FlatStyle == FlatStyle.Flat)
				CustomPaint(e.Graphics);
			else
				base.OnPaint(e);
		}
		
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			state = ButtonState.Pushed;
			this.Invalidate();
		}
		
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			state = ButtonState.All;
			this.Invalidate();
		}
		
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			state = ButtonState.Flat;
			this.Invalidate();
		}
		
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// The base handler raises Click only when the button is released over the control, so
			// dragging off cancels the click.
			base.OnMouseUp(e);
			// Reusing the enter handler returns the state to the hover look after release; this
			// also raises MouseEnter.
			OnMouseEnter(e);
		}
		
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// While the left button is held, dragging outside resets the look to Flat. Coming back
			// inside restores the hover look, not Pushed.
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left
				&& !this.ClientRectangle.Contains(e.Location)
				&& (state == ButtonState.Pushed || state == ButtonState.All))
				OnMouseLeave(e);
			else if ((e.Button & MouseButtons.Left) == MouseButtons.Left
				&& this.ClientRectangle.Contains(e.Location)
				&& state == ButtonState.Flat)
			{
				state = ButtonState.All;
				this.Invalidate();
			}
		}
	}
}
