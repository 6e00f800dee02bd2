namespace Devart.Diagram
{
  public static class PortAligner
  {
    // Angle in degrees, clockwise from the x axis (screen y grows down): 0 faces right, 90 down.
    public static PortAlignStyle GetPortAlignStyleFromAngle(float angle)
    {
      float a = angle % 360;
      if (a < 0) a += 360;
      if (a < 45 || a >= 315) return PortAlignStyle.Right;
      if (a < 135) return PortAlignStyle.Bottom;
      if (a < 225) return PortAlignStyle.Left;
      return PortAlignStyle.Top;
    }
  }
}
