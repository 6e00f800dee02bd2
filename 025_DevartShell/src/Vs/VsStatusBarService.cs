namespace Devart.Shell.Vs
{
	#region Using directives

	using System;
	using System.Drawing;

	using Microsoft.VisualStudio;
	using Microsoft.VisualStudio.Shell.Interop;

	#endregion Using directives

	internal class VsStatusBarService : IStatusBarService
	{
		private IVsStatusbar statusbar;
		private uint cookie;
		private Bitmap image;

		public VsStatusBarService(IVsServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}
			// The cast throws if the service is missing, so a failure here shows up at
			// construction rather than on first use.
			statusbar = (IVsStatusbar)serviceProvider.GetService(typeof(SVsStatusbar));
		}

		#region IStatusBarService Members

		/// <summary>Sets the default text.</summary>
		/// <value>The text to display.</value>
		public void SetText(string text)
		{
			statusbar.SetText(text);
		}

		/// <summary>Sets the text with the specified formatting.</summary>
		/// <param name="text">The text to display.</param>
		/// <param name="foreColor">The foreground color.</param>
		/// <param name="backColor">The background color.</param>
		public void SetText(string text, Color foreColor, Color backColor)
		{
			statusbar.SetColorText(text, ARGBtoXBGR(foreColor), ARGBtoXBGR(backColor));
		}

		/// <summary>
		/// Color.ToArgb gives 0xAARRGGBB, while the status bar wants 0x00BBGGRR with alpha dropped.
		/// For example, 0xFF102030 becomes 0x00302010.
		/// </summary>
		private static uint ARGBtoXBGR(Color color)
		{
			int colorValue = color.ToArgb();
			uint i = ((uint)(colorValue & 0xff0000)) >> 16,
				k = (uint)(colorValue & 0x00ff00),
				j = ((uint)(colorValue & 0x0000ff)) << 16;
			return j | k | i;
		}

		/// <summary>Gets or sets the animation.</summary>
		/// <value>The animation.</value>
		public Bitmap Animation
		{
			get { return image; }
			set { image = value; }
		}

		/// <summary>Sets the line and column numbers.</summary>
		/// <param name="line">The line number.</param>
		/// <param name="column">The column number.</param>
		/// <param name="character">The character number in the text.</param>
		public void SetLineColumnChar(int line, int column, int character)
		{
			object ln = line, col = column, ch = character;
			// Yes, it's called twice here, because first time seems to 'update' the line/column related info
			// where the second call actually sets the status bar values correctly (first call sets bogus ones, but they get overriden immediately)
			statusbar.SetLineColChar(ref ln, ref col, ref ch);
			// The second call is the one that leaves the correct values displayed.
			statusbar.SetLineColChar(ref ln, ref col, ref ch);
		}

		/// <summary>Shows the progress bar.</summary>
		public void Progress(bool inProgress, string label, int complete, int total)
		{
			// The cookie is kept across calls so that successive updates drive the same progress
			// bar. Negative counts wrap when cast to uint.
			statusbar.Progress(ref cookie, inProgress ? 1 : 0, label, (uint)complete, (uint)total);
		}

		/// <summary>Hides the progress bar.</summary>
		public void Clear()
		{
			statusbar.Clear();
		}

		#endregion
	}
}
