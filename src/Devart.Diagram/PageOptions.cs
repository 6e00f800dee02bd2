using System;

namespace Devart.Diagram
{
  [Serializable]
  public class PageOptions : OptionsBase
  {
    private static readonly MeasurementUnit U = MeasurementUnits.HundredthOfInchUnit;
    /// <summary>
    /// Defaults are in hundredths of an inch: an 8.5 x 11 in page with 0.5 in margins.
    /// </summary>
    private SizeD paperSize = new SizeD(850, 1100, U);
    private SizeD topLeftMargins = new SizeD(50, 50, U), bottomRightMargins = new SizeD(50, 50, U);
    /// <summary>
    /// Header and footer margins default to 0.5 in.
    /// </summary>
    private Dimension headerMargin = new Dimension(50, U), footerMargin = new Dimension(50, U);
    private string headerText, footerText;
    private bool isLandscape;
    private float horizontalOverlap, verticalOverlap;
    /// <summary>
    /// Because of XmlIgnore this is not written to XML, so after loading it returns to pixels.
    /// </summary>
    private MeasurementUnit measurementUnit = MeasurementUnits.PixelUnit;

    protected override DiagramOptionsGroup Group { get { return DiagramOptionsGroup.PageOptionsGroup; } }

    public SizeD PaperSize { get { return paperSize; } set { Set(ref paperSize, value); } }
    // Width is the left (right) margin, Height the top (bottom) margin.
    public SizeD TopLeftMargins { get { return topLeftMargins; } set { Set(ref topLeftMargins, value); } }
    public SizeD BottomRightMargins { get { return bottomRightMargins; } set { Set(ref bottomRightMargins, value); } }
    public Dimension HeaderMargin { get { return headerMargin; } set { Set(ref headerMargin, value); } }
    public Dimension FooterMargin { get { return footerMargin; } set { Set(ref footerMargin, value); } }
    public string HeaderText { get { return headerText; } set { Set(ref headerText, value); } }
    public string FooterText { get { return footerText; } set { Set(ref footerText, value); } }
    public bool IsLandscape { get { return isLandscape; } set { Set(ref isLandscape, value); } }
    public float HorizontalOverlap { get { return horizontalOverlap; } set { Set(ref horizontalOverlap, value); } }
    public float VerticalOverlap { get { return verticalOverlap; } set { Set(ref verticalOverlap, value); } }
    [System.Xml.Serialization.XmlIgnore]
    public MeasurementUnit MeasurementUnit { get { return measurementUnit; } set { Set(ref measurementUnit, value); } }

    // The printable area of one page in pixels.
    public System.Drawing.SizeF GetPrintableSize(MeasureConverter converter)
    {
      // Landscape swaps the paper before the margins are subtracted, so margins stay on their
      // named sides.
      var p = paperSize.ToSizeF(converter);
      if (isLandscape) p = new System.Drawing.SizeF(p.Height, p.Width);
      var tl = topLeftMargins.ToSizeF(converter);
      var br = bottomRightMargins.ToSizeF(converter);
      // Each side is at least 1. At 96 px per inch, portrait defaults give 816-48-48 = 720 by
      // 1056-48-48 = 960.
      return new System.Drawing.SizeF(Math.Max(1, p.Width - tl.Width - br.Width), Math.Max(1, p.Height - tl.Height - br.Height));
    }
  }
}
