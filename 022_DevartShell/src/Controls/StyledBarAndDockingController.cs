using System;
using System.ComponentModel;
using DevExpress.XtraBars;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Styled docked layout manager.
	/// </summary>
	public sealed class StyledBarAndDockingController : BarAndDockingController
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StyledBarAndDockingController"/> class.
		/// </summary>
		public StyledBarAndDockingController()
		{
			// Subscribing keeps the toolbar and docking look in step with later theme switches;
			// Dispose removes this handler.
			ServiceManager.VisualStyle.StyleChanged += new EventHandler(VisualStyle_StyleChanged);
			// Applies the current theme right away, since the event fires only on later changes.
			VisualStyle_StyleChanged(null, EventArgs.Empty);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StyledBarAndDockingController"/> class.
		/// </summary>
		public StyledBarAndDockingController(IContainer components) : base(components)
		{
			ServiceManager.VisualStyle.StyleChanged += new EventHandler(VisualStyle_StyleChanged);
			VisualStyle_StyleChanged(null, EventArgs.Empty);
		}

		/// <summary>
		/// Cleans up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// TryGetService is used because the visual style service may already be gone at
				// shutdown, and unsubscribing must not fail then.
				IVisualStyleService service = ServiceManager.TryGetService<IVisualStyleService>();
				if (service != null)
					service.StyleChanged -= new EventHandler(VisualStyle_StyleChanged);
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Handles the StyleChanged event of the VisualStyle object.
		/// </summary>
		private void VisualStyle_StyleChanged(object sender, EventArgs e)
		{
			ControlsHelper.SetupDevExpressStyle(this, ServiceManager.VisualStyle.Style);
		}
	}
}
