using System;
using System.Drawing.Printing;
using System.Xml.Serialization;

namespace Devart.Diagram
{
  public enum PageMarkupMode
  {
    None,
    PageBorders,
    PageNumbers
  }

  [Serializable]
  public class PrintOptions : OptionsBase
  {
    private bool fitToPages, printGrid, centerImage = true;
    /// <summary>
    /// Both are kept at least 1; 0 or a negative value is stored as 1.
    /// </summary>
    private int pagesToFitAcross = 1, pagesToFitDown = 1;
    private float printScale = 1f;
    private PageMarkupMode pageMarkupMode = PageMarkupMode.PageBorders;
    /// <summary>
    /// Not serialized; read from the property, it is created on first access.
    /// </summary>
    [NonSerialized] private PrinterSettings printerSettings;

    protected override DiagramOptionsGroup Group { get { return DiagramOptionsGroup.PrintOptionsGroup; } }

    public bool FitToPages { get { return fitToPages; } set { Set(ref fitToPages, value); } }
    /// <summary>
    /// Raises Changed only when the clamped value differs, so setting 0 while it is already 1 is
    /// silent.
    /// </summary>
    public int PagesToFitAcross { get { return pagesToFitAcross; } set { Set(ref pagesToFitAcross, Math.Max(1, value)); } }
    public int PagesToFitDown { get { return pagesToFitDown; } set { Set(ref pagesToFitDown, Math.Max(1, value)); } }
    public bool PrintGrid { get { return printGrid; } set { Set(ref printGrid, value); } }
    public bool CenterImage { get { return centerImage; } set { Set(ref centerImage, value); } }
    public float PrintScale { get { return printScale; } set { Set(ref printScale, value); } }
    public PageMarkupMode PageMarkupMode { get { return pageMarkupMode; } set { Set(ref pageMarkupMode, value); } }

    [XmlIgnore]
    public PrinterSettings PrinterSettings
    {
      // Never returns null; setting null makes the next read create new settings.
      get { return printerSettings ?? (printerSettings = new PrinterSettings()); }
      set { printerSettings = value; }
    }
  }
}
