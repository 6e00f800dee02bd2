/*
 * A label drawn as a 3D line. Every bounds change is forced to a thickness of 2 pixels, in width
 * when Vertical is set and in height otherwise; changing Vertical takes effect on the next bounds
 * change.
 */
using System.Windows.Forms;

namespace Devart.Shell.Controls
{
	public class LineControl : Label
	{
		public LineControl()
		{
			BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            FlatStyle = FlatStyle.System;
            TabStop = false;
		}

		private bool vertical = false;

		public bool Vertical
		{
			get {return vertical;}
			set {vertical = value;}
		}

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) 
		{
			if(vertical)
				base.SetBoundsCore(x, y, 2, height, specified);
			else
				base.SetBoundsCore(x, y, width, 2, specified);
		} 

	}
}
