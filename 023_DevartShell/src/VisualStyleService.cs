/*
 * Keeps the DevExpress global look and feel in step with the "VisualStyle" setting in the "Shell"
 * option group. The constructor reads the setting, applies it and subscribes to option changes. A
 * change in that group goes through the private Style setter, which reapplies the DevExpress
 * style, and then StyleChanged is raised. Unload removes the subscription.
 */
using System;
using Devart.Shell.Controls;
using DevExpress.LookAndFeel;

namespace Devart.Shell
{
	/// <summary>
	/// Class for work with visual style of Studio.
	/// </summary>
	public class VisualStyleService : IVisualStyleService
	{
		public VisualStyleService()
		{
			this.style = (VisualStyle)ServiceManager.Options.GetValue("Shell", "VisualStyle");
			// The field is set directly rather than through the setter, so the style has to be
			// applied here explicitly.
			SetupDevExpressStyle(this.style);
			ServiceManager.Options.OptionsChanged += new OptionsChangedEventHandler(OptionsChanged);
		}

		private void OptionsChanged(string optionGroupId)
		{
			if (optionGroupId == "Shell")
			{
				VisualStyle newStyle = (VisualStyle)ServiceManager.Options.GetValue("Shell", "VisualStyle");

				// Other "Shell" options also trigger this handler, so comparing first makes
				// StyleChanged fire only on a real style change.
				if(this.Style != newStyle)
				{
					// The setter reapplies the DevExpress style before listeners are notified.
					this.Style = newStyle;

					if (this.StyleChanged != null)
						this.StyleChanged(this, EventArgs.Empty);
				}
			}
		}


		/// <summary>
		/// Must be fired when visual style has been changed.
		/// </summary>
		public event EventHandler StyleChanged;

		private VisualStyle style;
		/// <summary>
		/// Gets or sets current visual style.
		/// </summary>
		public VisualStyle Style
		{
			get { return this.style; }
			private set
			{
				if (this.style == value)
					return;
				this.style = value;
				SetupDevExpressStyle(this.style);
			}
		}

		private static void SetupDevExpressStyle(VisualStyle style)
		{
			switch (style)
			{
				case VisualStyle.DevExpress: DevExpress.LookAndFeel.UserLookAndFeel.Default.SetStyle(LookAndFeelStyle.Style3D, true, false); break;
				case VisualStyle.Windows: DevExpress.LookAndFeel.UserLookAndFeel.Default.SetStyle(LookAndFeelStyle.Office2003, true, false); break;
				// These four values switch DevExpress into skin mode, and the skin is then chosen
				// by the name ControlsHelper returns.
				case VisualStyle.DarkSide:
				case VisualStyle.Glass:
				case VisualStyle.MacOS:
				case VisualStyle.Office2007:
					DevExpress.LookAndFeel.UserLookAndFeel.Default.SetStyle(LookAndFeelStyle.Skin, false, false);
					DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle(ControlsHelper.GetDevExpressSkinName(style));
					break;
				default: DevExpress.LookAndFeel.UserLookAndFeel.Default.SetStyle(LookAndFeelStyle.Office2003, false, false); break;
			}
		}

		/// <summary>
		/// Unload service.
		/// </summary>
		public void Unload()
		{
			IOptionService optionService = ServiceManager.TryGetService<IOptionService>();
			// A newly created delegate removes the earlier one because delegates compare equal by
			// target and method.
			if (optionService != null)
				optionService.OptionsChanged -= new OptionsChangedEventHandler(OptionsChanged);
		}
	}
}
