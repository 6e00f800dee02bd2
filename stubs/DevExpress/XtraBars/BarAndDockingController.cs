// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
  // The look shared by the bars of the managers that use it; a change is applied to their strips.
  public class BarAndDockingController : Component, ISupportInitialize
  {
    string paintStyleName = "Default";
    int initCount;

    public BarAndDockingController()
    {
      LookAndFeel = new UserLookAndFeel();
      LookAndFeel.StyleChanged += (s, e) => OnChanged();
      AppearancesBar.Bar.Changed += (s, e) => OnChanged();
    }

    public BarAndDockingController(IContainer container) : this()
    {
      container.Add(this);
    }

    internal event EventHandler Changed;

    public BarManagerProperties PropertiesBar { get; } = new BarManagerProperties();

    public BarManagerAppearances AppearancesBar { get; } = new BarManagerAppearances();

    public UserLookAndFeel LookAndFeel { get; }

    public string PaintStyleName
    {
      get { return paintStyleName; }
      set
      {
        paintStyleName = value ?? "Default";
        OnChanged();
      }
    }

    public void BeginInit()
    {
      initCount++;
    }

    public void EndInit()
    {
      if (initCount > 0 && --initCount == 0)
        OnChanged();
    }

    void OnChanged()
    {
      if (initCount == 0)
        Changed?.Invoke(this, EventArgs.Empty);
    }

    // Office2000 paints like the system, a skin with the skin's bar colours, every other style with
    // the gradient renderer.
    internal void Apply(ToolStrip strip)
    {
      if (paintStyleName == "Office2000")
        strip.RenderMode = ToolStripRenderMode.System;
      else if (paintStyleName == "Skin" || LookAndFeel.ActiveLookAndFeel.Style == LookAndFeelStyle.Skin)
        strip.Renderer = new ToolStripProfessionalRenderer(new SkinColorTable(BarSkins.GetSkin(LookAndFeel)[BarSkins.SkinBar]));
      else
        strip.RenderMode = ToolStripRenderMode.Professional;
      AppearanceObject bar = AppearancesBar.Bar;
      if (bar.Options.UseBackColor && !bar.BackColor.IsEmpty && bar.BackColor.A == 255)
        strip.BackColor = bar.BackColor;
      else
        strip.ResetBackColor();
      if (bar.Options.UseForeColor && !bar.ForeColor.IsEmpty)
        strip.ForeColor = bar.ForeColor;
      else
        strip.ResetForeColor();
    }
  }
}
