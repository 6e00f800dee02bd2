/*
 * Keeps the DevExpress default look and feel in step with the VisualStyle value in the Shell
 * option group. The constructor reads the option, applies it and subscribes to OptionsChanged.
 * Each change to the Shell group rereads the value; only a different value is stored, applied
 * through SetupDevExpressStyle and announced by StyleChanged. Unload detaches the handler.
 */
using System;
using Devart.Shell.Controls;
using DevExpress.LookAndFeel;

namespace Devart.Shell
{
  /// <summary>
  /// Provides support for global interface visual style.
  /// </summary>
  public class VisualStyleService : IVisualStyleService
  {
    private VisualStyle style;
        
    #region IService
    
    /// <summary>
    /// Initialize service
    /// </summary>
    public VisualStyleService()
    {
      // The style is applied at construction directly, since the property setter applies
      // DevExpress styles only when the value changes.
      style = (VisualStyle)ServiceManager.Options.GetValue("Shell", "VisualStyle");
      SetupDevExpressStyle(style);
      ServiceManager.Options.OptionsChanged += new OptionsChangedEventHandler(OptionsChanged);
    }
    private void OptionsChanged(string optionGroupId)
    {
      if (optionGroupId == "Shell")
      {
        VisualStyle newStyle = (VisualStyle)ServiceManager.Options.GetValue(
               "Shell",
               "VisualStyle");
        // StyleChanged is raised only when the value differs, so changes to other Shell options
        // raise nothing.
        if (Style != newStyle)
        {
          Style = newStyle;
          if (StyleChanged != null)
            StyleChanged(this, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets current visual style.
    /// </summary>
    /// <value>Visual style</value>
    public VisualStyle Style
    {
      get
      {
        return style;
      }
      private set
      {
        if (style == value)
          return;

        style = value;
        SetupDevExpressStyle(style);
      }
    }

    /// <summary>
    /// Metro and Native map to fixed styles. The four Office values switch to skin mode with a skin
    /// name from ControlsHelper, and any other value falls back to Office2003.
    /// </summary>
    private static void SetupDevExpressStyle(VisualStyle style)
    {
			switch (style)
			{ 
				case VisualStyle.Metro:
					UserLookAndFeel.Default.SetStyle(LookAndFeelStyle.Style3D, true, false);
					break;

				case VisualStyle.Native:
					UserLookAndFeel.Default.SetStyle(LookAndFeelStyle.Office2003, true, false);
					break;

				case VisualStyle.BlueOffice:
        case VisualStyle.DarkOffice:
        case VisualStyle.OrangeOffice:
        case VisualStyle.GreenOffice:
					UserLookAndFeel.Default.SetStyle(LookAndFeelStyle.Skin, false, false);
					UserLookAndFeel.Default.SetSkinStyle(ControlsHelper.GetDevExpressSkinName(style));
					break;

				default:
					UserLookAndFeel.Default.SetStyle(LookAndFeelStyle.Office2003, false, false);
					break;
			}
    }
    
    /// <summary>
    /// Occurs when style changes.
    /// </summary>
    public event EventHandler StyleChanged;
    public void Unload()
    {
      // A null result skips the detach. The fresh delegate still removes the handler added in the
      // constructor, because delegates for the same method and target compare equal.
      IOptionService options = ServiceManager.TryGetService<IOptionService>();
      if (options != null)
        options.OptionsChanged -= new OptionsChangedEventHandler(OptionsChanged);
    }

    #endregion
  }
}
