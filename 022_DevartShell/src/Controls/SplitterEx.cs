/*
 * Replaces the built-in Splitter drag with a manual one: a left-button press captures the mouse
 * and records the screen position and SplitPosition, each mouse move redraws a patterned bar on
 * the parent, and release sets SplitPosition once. The bar is painted by pattern inversion, so
 * painting the same rectangle twice erases it. prevRectangle holds whatever bar is currently on
 * screen, and FinishDrag erases it before applying the new position. Moving the control mid-drag
 * also ends the drag. The pattern brush is built on first draw, reused for later draws and freed
 * in Dispose.
 */
namespace Devart.Shell.Controls
{
    using System.Windows.Forms;
    using System.Drawing;
    using System;

    using Devart.Common;

    public class SplitterEx : Splitter
    {
        #region Private Members

        /// <summary>
        /// True between StartDrag and FinishDrag. It routes mouse moves to ShowFeedback and lets
        /// OnMouseUp and OnMove end the drag.
        /// </summary>
        private bool mouseCaptured;
        /// <summary>
        /// Bar currently drawn on the parent, or Empty when none is shown; it must match the screen
        /// exactly for the inversion to erase it.
        /// </summary>
        private Rectangle prevRectangle = Rectangle.Empty;
		/// <summary>
		/// Cached GDI brush handle, created lazily by GetPatternedBrush and deleted in Dispose.
		/// </summary>
		private IntPtr patternedBrush = IntPtr.Zero;
		/// <summary>
		/// Screen mouse position at drag start; every later position is measured as an offset from
		/// it.
		/// </summary>
		private Point mousePos;
        /// <summary>
        /// SplitPosition at drag start, the base to which FinishDrag adds the mouse offset.
        /// </summary>
        private int splitterPos;
        
        #endregion

        #region Overrided Methods

        protected override void Dispose(bool disposing)
        {
			if (disposing)
			{
				if (patternedBrush != IntPtr.Zero)
				{
					UnsafeNativeMethods.DeleteObject(patternedBrush);
					patternedBrush = IntPtr.Zero;
				}
			}

			base.Dispose(disposing);
        }
        
        /// <summary>
        /// Left-button presses skip the base Splitter handling, so its own drag never starts and
        /// this class's manual drag runs instead.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                StartDrag();
            else
				base.OnMouseDown(e);
        }

        /// <summary>
        /// Only ends a drag this control started; other releases go to the base handler.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && mouseCaptured)
                FinishDrag();
            else
				base.OnMouseUp(e);
        }

		/// <summary>
		/// If layout moves the splitter mid-drag, the drag is ended first so the bar is erased and
		/// the position applied.
		/// </summary>
		protected override void OnMove(EventArgs e)
		{
			if (mouseCaptured)
				FinishDrag();

			base.OnMove(e);
		}

        /// <summary>
        /// While dragging, the base handler is bypassed so only the custom bar is shown.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (mouseCaptured)
                ShowFeedback();
            else
				base.OnMouseMove(e);
        }

        #endregion

        #region Private Methods

        private void StartDrag()
        {
            mouseCaptured = true;
            // Capture keeps mouse messages coming to this control even when the pointer leaves its
            // bounds.
            UnsafeNativeMethods.SetCapture(Handle);
            mousePos = Control.MousePosition;
            splitterPos = SplitPosition;
        }

        private void FinishDrag()
        {
            mouseCaptured = false;
			UnsafeNativeMethods.ReleaseCapture();

			// With no bar drawn (press and release without movement), SplitPosition is left
			// unchanged.
			if (prevRectangle != Rectangle.Empty)
            {
				// Inverting the same rectangle again removes the bar from the parent.
				DrawRectangle(ref prevRectangle);
                prevRectangle = Rectangle.Empty;
                // For Left and Top the offset adds to the position; for Right and Bottom it
                // subtracts. Example: start X 100, SplitPosition 200, release X 130 gives 230 when
                // docked Left and 170 when docked Right.
                switch (Dock)
                {
					case DockStyle.Left:
                        SplitPosition = Control.MousePosition.X - mousePos.X + splitterPos;
                        break;
                    case DockStyle.Right:
                        SplitPosition = splitterPos - Control.MousePosition.X + mousePos.X;
                        break;
                    case DockStyle.Top:
                        SplitPosition = Control.MousePosition.Y - mousePos.Y + splitterPos;
                        break;
                    case DockStyle.Bottom:
                        SplitPosition = splitterPos - Control.MousePosition.Y + mousePos.Y;
                        break;
                }
            }
        }

        /// <summary>
        /// Adds the mouse offset since StartDrag to the splitter's Left or Top in the parent and
        /// clamps it to the range that MinSize and MinExtra allow. It builds the full-height or
        /// full-width bar there and inverts only what changed since the last call.
        /// </summary>
        private void ShowFeedback()
        {
            Size size = Parent.Size;
            int newPos = 0;
            int minPos = 0;
            int maxPos = 0;
            // Example for Dock Left: Left 200 with a 30 px move right gives 230. With a parent
            // width of 800, MinExtra 25 and Width 4, maxPos is 771, so 230 is kept.
            switch (Dock)
            {
                case DockStyle.Left:
                    newPos = Control.MousePosition.X - mousePos.X + Left;
                    minPos = MinSize;
                    maxPos = size.Width - MinExtra - Width;
                    break;
                case DockStyle.Right:
                    newPos = Control.MousePosition.X - mousePos.X + Left;
                    minPos = MinExtra;
                    maxPos = size.Width - MinSize - Width;
                    break;
                case DockStyle.Top:
                    newPos = Control.MousePosition.Y - mousePos.Y + Top;
                    minPos = MinSize;
                    maxPos = size.Height - MinExtra - Height;
                    break;
                case DockStyle.Bottom:
                    newPos = Control.MousePosition.Y - mousePos.Y + Top;
                    minPos = MinExtra;
                    maxPos = size.Height - MinSize - Height;
                    break;
            }
            // The lower bound is applied first and the upper bound second, so the upper bound wins
            // if they conflict; the result is at most maxPos - 1.
            if (newPos < minPos) newPos = minPos;
            if (newPos >= maxPos) newPos = maxPos - 1;

            Rectangle rect = Rectangle.Empty;
            switch (Dock)
            {
                case DockStyle.Left:
                case DockStyle.Right:
                    rect = new Rectangle(newPos, 0, Width, size.Height);
                    break;
                case DockStyle.Top:
                case DockStyle.Bottom:
                    rect = new Rectangle(0, newPos, size.Width, Height);
                    break;
            }

            // An unchanged bar is not redrawn; inverting it again would erase it.
            if (prevRectangle != rect)
            {
                if (prevRectangle != Rectangle.Empty)
                {
                    // When old and new bars overlap, only the strips that differ are inverted and
                    // the shared part stays drawn. Example: old X 100 width 4 and new X 102 width
                    // 4 give r1 = 100..102 and r2 = 104..106.
                    if (prevRectangle.IntersectsWith(rect))
                    {
                        Rectangle r1 = prevRectangle;
                        Rectangle r2 = rect;
                        switch (Dock)
                        {
                            case DockStyle.Left:
                            case DockStyle.Right:
                                if (prevRectangle.Left > rect.Left)
                                {
                                    r2.Width = prevRectangle.Left - rect.Left;
                                    r1.X = rect.Right;
                                    r1.Width = prevRectangle.Right - rect.Right;
                                }
                                else
                                {
                                    r1.Width = rect.Left - prevRectangle.Left; ;
                                    r2.X = prevRectangle.Right;
                                    r2.Width = rect.Right - prevRectangle.Right;
                                }
                                break;
                            case DockStyle.Top:
                            case DockStyle.Bottom:
                                if (prevRectangle.Top > rect.Top)
                                {
                                    r2.Height = prevRectangle.Top - rect.Top;
                                    r1.Y = rect.Bottom;
                                    r1.Height = prevRectangle.Bottom - rect.Bottom;
                                }
                                else
                                {
                                    r1.Height = rect.Top - prevRectangle.Top;
                                    r2.Y = prevRectangle.Bottom;
                                    r2.Height = rect.Bottom - prevRectangle.Bottom;
                                }
                                break;
                        }
						DrawRectangle(ref r1);
						DrawRectangle(ref r2);
                    }
                    else
                    {
						// Disjoint bars: the first inversion erases the old one and the second
						// draws the new one.
						DrawRectangle(ref prevRectangle);
						DrawRectangle(ref rect);
                    }
                }
                else
					DrawRectangle(ref rect);
                
                // Records the visible bar so the next move or FinishDrag can erase it.
                prevRectangle = rect;
            }
        }
        
        /// <summary>
        /// Creates the pattern brush only once and returns the cached handle on later calls.
        /// </summary>
        private IntPtr GetPatternedBrush()
        {
			if (patternedBrush != IntPtr.Zero)
				return patternedBrush;

            byte[] grayBits = new byte[] {
                0x39, 0x32, 0x44, 0x00,
                0x22, 0x51, 0x54, 0x00,
                0x1A, 0x53, 0x14, 0x00,
                0x89, 0x19, 0x70, 0x00
            };

			// Builds a pattern bitmap from the byte table, which becomes the brush pattern below.
			IntPtr bmp = UnsafeNativeMethods.CreateBitmap(2, 2, 1, 32, grayBits);

			NativeMethods.LOGBRUSH logBrush = new NativeMethods.LOGBRUSH();
			logBrush.lbColor = ColorTranslator.ToWin32(Color.Black);
			logBrush.lbStyle = NativeMethods.BS_PATTERN;
			logBrush.lbHatch = bmp.ToInt32();

			patternedBrush = UnsafeNativeMethods.CreateBrushIndirect(ref logBrush);

			// Only the brush handle is kept; the bitmap handle is released as soon as the brush
			// exists.
			UnsafeNativeMethods.DeleteObject(bmp);
			return patternedBrush;
        }

		/// <summary>
		/// Inverts rc on the parent window's DC with the pattern brush. The previous brush is
		/// selected back before the DC is released.
		/// </summary>
		private void DrawRectangle(ref Rectangle rc)
		{
			IntPtr hBrush = GetPatternedBrush();
			IntPtr hWnd = Parent.Handle;

			IntPtr hDC = UnsafeNativeMethods.GetDCEx(hWnd, IntPtr.Zero, NativeMethods.DCX_CACHE | NativeMethods.DCX_LOCKWINDOWUPDATE); ;
			IntPtr oldBrush = UnsafeNativeMethods.SelectObject(hDC, hBrush);

			// PATINVERT combines pattern and destination only, so the source coordinates have no
			// effect; repeating the call restores the pixels.
			UnsafeNativeMethods.BitBlt(hDC, rc.X, rc.Y, rc.Width, rc.Height, hDC, 0, 0, NativeMethods.PATINVERT);
			UnsafeNativeMethods.SelectObject(hDC, oldBrush);

			UnsafeNativeMethods.ReleaseDC(hWnd, hDC);
		}

		#endregion
	}
}
