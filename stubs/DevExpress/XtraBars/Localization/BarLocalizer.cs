// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using DevExpress.XtraBars.Customization;

namespace DevExpress.XtraBars.Localization
{
  // The texts of the bars' own windows, and the control the customization form shows.
  public class BarLocalizer
  {
    static BarLocalizer active;

    public static BarLocalizer Active
    {
      get { return active ?? (active = new BarLocalizer()); }
      set { active = value; }
    }

    public virtual string GetLocalizedString(BarString id)
    {
      switch (id)
      {
        case BarString.CustomizeWindowCaption: return "Customize";
        case BarString.NewToolbarCaption: return "New Toolbar";
        case BarString.RenameToolbarCaption: return "Rename Toolbar";
        case BarString.NewToolbarName: return "Custom {0}";
        case BarString.ToolbarNameEmpty: return "Type a toolbar name.";
        default: return id.ToString();
      }
    }

    protected virtual CustomizationControl CreateCustomizationControl()
    {
      return new CustomizationControl();
    }

    internal CustomizationControl GetCustomizationControl() => CreateCustomizationControl();
  }
}
