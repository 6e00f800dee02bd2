/*
 * Shows read-only, word-wrapped text in a borderless TextBox that looks like a label but still
 * lets users select and copy the text.
 */
using System;
using System.Windows.Forms;

using Devart.Common;

namespace Devart.Shell.Controls
{
	public class TextLabel : TextBox
	{
		public TextLabel()
		{
			AutoSize = false;
			BorderStyle = BorderStyle.None;
			TabStop = false;
			Cursor = Cursors.Arrow;
			ReadOnly = true;
			Multiline = true;
			AcceptsTab = false;
			AcceptsReturn = false;
			HideSelection = true;
			WordWrap = true;
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus (e);
			Cursor = Cursors.IBeam;
			// The caret is destroyed after focus arrives, so the read-only text shows no blinking
			// caret.
			UnsafeNativeMethods.DestroyCaret();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus (e);
			Cursor = Cursors.Arrow;
		}
	}
}
