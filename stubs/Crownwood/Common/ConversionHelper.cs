// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System.Drawing;
using System.Globalization;

namespace Crownwood.DotNetMagic.Common
{
  public static class ConversionHelper
  {
    public static string SizeToString(Size size)
    {
      return size.Width.ToString(CultureInfo.InvariantCulture) + "," + size.Height.ToString(CultureInfo.InvariantCulture);
    }

    public static string PointToString(Point point)
    {
      return point.X.ToString(CultureInfo.InvariantCulture) + "," + point.Y.ToString(CultureInfo.InvariantCulture);
    }

    public static Size StringToSize(string text)
    {
      int[] v = Parse(text);
      return new Size(v[0], v[1]);
    }

    public static Point StringToPoint(string text)
    {
      int[] v = Parse(text);
      return new Point(v[0], v[1]);
    }

    private static int[] Parse(string text)
    {
      int[] result = new int[2];
      if (string.IsNullOrEmpty(text))
        return result;
      string[] parts = text.Split(new char[] { ',', ';' });
      for (int i = 0; i < 2 && i < parts.Length; i++)
        int.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result[i]);
      return result;
    }
  }
}
