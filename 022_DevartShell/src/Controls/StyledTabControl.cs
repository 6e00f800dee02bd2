/*
 * Applies the shell's visual style to a tab control, updating it whenever the style service
 * reports a change.
 */
using System;

namespace Devart.Shell.Controls
{
	public class StyledTabControl : Crownwood.DotNetMagic.Controls.TabControl
	{
		public StyledTabControl()
		{
			ServiceManager.VisualStyle.StyleChanged += new EventHandler(VisualStyle_StyleChanged);
			// Applies the current style immediately rather than waiting for the first change.
			VisualStyle_StyleChanged(null, EventArgs.Empty);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The service is looked up with TryGetService here, so nothing is unsubscribed
				// when it is missing.
				IVisualStyleService svc = ServiceManager.TryGetService<IVisualStyleService>();
				if(svc!=null)
					svc.StyleChanged-=new EventHandler(VisualStyle_StyleChanged);
			}

			base.Dispose (disposing);
		}

		private void VisualStyle_StyleChanged(object sender, EventArgs e)
		{
			Style = ControlsHelper.GetDotNetMagicStyle(ServiceManager.VisualStyle.Style);
		}
	}
}
