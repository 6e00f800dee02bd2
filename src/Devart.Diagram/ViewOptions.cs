using System;

namespace Devart.Diagram
{
  [Serializable]
  public class ViewOptions : OptionsBase
  {
    private bool enableGridSnap = true, enableShadows = true, wheelScale, printMarkupEnabled;
    private PointD shadowOffset = new PointD(4, 4);

    protected override DiagramOptionsGroup Group { get { return DiagramOptionsGroup.ViewOptionsGroup; } }

    public bool EnableGridSnap { get { return enableGridSnap; } set { Set(ref enableGridSnap, value); } }
    public bool EnableShadows { get { return enableShadows; } set { Set(ref enableShadows, value); } }
    public PointD ShadowOffset { get { return shadowOffset; } set { Set(ref shadowOffset, value); } }
    // The mouse wheel zooms instead of scrolling.
    public bool WheelScale { get { return wheelScale; } set { Set(ref wheelScale, value); } }
    // Page borders are drawn over the sheet.
    public bool PrintMarkupEnabled { get { return printMarkupEnabled; } set { Set(ref printMarkupEnabled, value); } }
  }
}
