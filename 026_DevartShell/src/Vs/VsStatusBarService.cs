/*
 * Adapts the shell's status bar interface to the Visual Studio status bar obtained once in the
 * constructor, forwarding text, colored text, caret position, progress and clear calls to it.
 */
using System;
using System.Drawing;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs
{

	internal class VsStatusBarService : IStatusBarService
	{
		private IVsStatusbar statusbar;

		private uint cookie;

		private Bitmap image;

		public VsStatusBarService(IVsServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
				throw new ArgumentNullException("serviceProvider");
			statusbar = (IVsStatusbar)serviceProvider.GetService(typeof(SVsStatusbar));
		}


		public void SetText(string text)
		{
			statusbar.SetText(text);
		}

		public void SetText(string text, Color foreColor, Color backColor)
		{
			statusbar.SetColorText(text, ARGBtoXBGR(foreColor),
				ARGBtoXBGR(backColor));
		}

		/// <summary>
		/// Reorders a .NET ARGB color into the red-in-low-byte layout passed to SetColorText and
		/// drops alpha: 0xFF112233 gives red 0x11, green 0x2200 and blue 0x330000, for a result of
		/// 0x00332211.
		/// </summary>
		private static uint ARGBtoXBGR(Color color)
		{
			uint argb = (uint)color.ToArgb();
			uint red = (argb & 0x00FF0000) >> 16;
			uint green = argb & 0x0000FF00;
			uint blue = (argb & 0x000000FF) << 16;
			return blue | green | red;
		}

		public Bitmap Animation { get => image; set => image = value; }

		public void SetLineColumnChar(int line, int column, int character)
		{
			object oLine = line;
			object oColumn = column;
			object oCharacter = character;

			statusbar.SetLineColChar(ref oLine, ref oColumn, ref oCharacter);

			statusbar.SetLineColChar(ref oLine, ref oColumn, ref oCharacter);
		}

		public void Progress(bool inProgress, string label, int complete, int total)
		{
			// The cookie field is passed by reference on every call, so successive progress calls
			// share whatever value the status bar writes back into it.
			statusbar.Progress(ref cookie, inProgress ? 1 : 0, label, (uint)complete, (uint)total);
		}

		public void Clear()
		{
			statusbar.Clear();
		}
	}
}
