/*
 * Maps the shell's VisualStyle to settings for two UI libraries: a DotNetMagic style, a DevExpress
 * paint style name and a DevExpress skin name. The four Office2007 styles share the "Skin" paint
 * style and take their skin names from styleToSkinName. Other styles fall back to Office2000 or
 * Plain. SetupDevExpressStyle applies the same mapping to a BarAndDockingController.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using DevExpress.XtraBars;
using DevExpress.LookAndFeel;

namespace Devart.Shell.Controls
{
	public class ControlsHelper
	{
		/// <summary>
		/// Only the four Office2007 styles are keys, so indexing with any other style would throw;
		/// SetupDevExpressStyle indexes it only in those four cases.
		/// </summary>
		private static Dictionary<VisualStyle, string> styleToSkinName = new Dictionary<VisualStyle, string>()
		{
			{VisualStyle.Office2007Silver, "Office 2010 silver"},
			{VisualStyle.Office2007Blue, "Office 2010 blue"},
			{VisualStyle.Office2007Black, "Office 2010 black"},
			{VisualStyle.Office2007Seven, "Seven Classic"}
		};

		public static Crownwood.DotNetMagic.Common.VisualStyle GetDotNetMagicStyle(VisualStyle style)
		{
			switch (style)
			{
				case VisualStyle.OfficeXP:
				// OfficeXP and Office2003 both map to the same DotNetMagic IDE2005 style.
				case VisualStyle.Office2003:
					return Crownwood.DotNetMagic.Common.VisualStyle.IDE2005;
				case VisualStyle.Office2007Silver:
					return Crownwood.DotNetMagic.Common.VisualStyle.Office2007Silver;
				case VisualStyle.Office2007Blue:
					return Crownwood.DotNetMagic.Common.VisualStyle.Office2007Blue;
				case VisualStyle.Office2007Black:
					return Crownwood.DotNetMagic.Common.VisualStyle.Office2007Black;
				case VisualStyle.Office2007Seven:
					return Crownwood.DotNetMagic.Common.VisualStyle.Office2007Seven;
				default:
					return Crownwood.DotNetMagic.Common.VisualStyle.Plain;
			}
		}
		
		public static string GetDevExpressStyle(VisualStyle style)
		{
			switch (style)
			{
				case VisualStyle.Office2003:
					return "Office2003";
				case VisualStyle.OfficeXP:
					return "OfficeXP";
				case VisualStyle.Office2007Silver:
				case VisualStyle.Office2007Blue:
				case VisualStyle.Office2007Black:
				case VisualStyle.Office2007Seven:
					return "Skin";
				default:
					return "Office2000";
			}
		}

		public static string GetDevExpressSkinName(VisualStyle style)
		{
			string skinName;
			// Styles without a skin, such as Office2003, yield String.Empty instead of throwing.
			if (styleToSkinName.TryGetValue(style, out skinName))
				return skinName;
			else
				return String.Empty;
		}

		public static void SetupDevExpressStyle(BarAndDockingController controller, VisualStyle style)
		{
			// The try/finally ensures EndInit still runs when a setting throws, so the controller
			// never stays in the initializing state.
			controller.BeginInit();
			
			try
			{
				bool useCustomBarColor = false;
				switch (style)
				{
					case VisualStyle.Office2003:
						controller.PaintStyleName = "Office2003";
						controller.LookAndFeel.SetStyle(LookAndFeelStyle.Style3D, false, false);
						break;
					case VisualStyle.OfficeXP:
						controller.PaintStyleName = "OfficeXP";
						// This is the only case that passes true as the second SetStyle argument.
						controller.LookAndFeel.SetStyle(LookAndFeelStyle.Style3D, true, false);
						break;
					case VisualStyle.Office2007Silver:
					case VisualStyle.Office2007Blue:
					case VisualStyle.Office2007Black:
					case VisualStyle.Office2007Seven:
						controller.PaintStyleName = "Skin";
						controller.LookAndFeel.SetSkinStyle(styleToSkinName[style]);
						// Only the black skin gets a custom bar appearance: white text on a
						// transparent background.
						if (style == VisualStyle.Office2007Black)
						{
							controller.AppearancesBar.Bar.ForeColor = Color.White;
							controller.AppearancesBar.Bar.BackColor = Color.Transparent;
							useCustomBarColor = true;
						}
						break;
					default:
						controller.PaintStyleName = "Office2000";
						controller.LookAndFeel.SetStyle(LookAndFeelStyle.Style3D, false, false);
						break;
				}
				
				// These flags are written for every style, so switching away from Office2007Black
				// turns off the custom bar colors it enabled.
				controller.AppearancesBar.Bar.Options.UseForeColor = useCustomBarColor;
				controller.AppearancesBar.Bar.Options.UseBackColor = useCustomBarColor;
			}
			finally
			{
				controller.EndInit();
			}
		}
	}
}
