// Stand-in for DevExpress XtraPrinting (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraGrid;
using DevExpress.XtraPrinting.Preview;

namespace DevExpress.XtraPrinting
{
  // Prints a component (a grid control) as a table of its drawn view: headers, then rows,
  // paged down the sheet.
  public class PrintableComponentLink
  {
    private int rowIndex;
    private string[] headers;
    private List<string[]> rows;

    public PrintableComponentLink() : this(new PrintingSystem()) { }
    public PrintableComponentLink(PrintingSystem ps) { PrintingSystem = ps ?? new PrintingSystem(); }

    public PrintingSystem PrintingSystem { get; private set; }
    public object Component { get; set; }

    public PrintDocument CreateDocument()
    {
      PrintDocument doc = new PrintDocument();
      doc.DefaultPageSettings = (PageSettings)PrintingSystem.PageSettings.Clone();
      doc.PrinterSettings = PrintingSystem.PrinterSettings;
      doc.BeginPrint += (s, e) => { rowIndex = 0; LoadTable(); };
      doc.PrintPage += PrintPage;
      return doc;
    }

    private void LoadTable()
    {
      GridControl grid = Component as GridControl;
      if (grid != null) grid.GetPrintTable(out headers, out rows);
      else { headers = new[] { Convert.ToString(Component) }; rows = new List<string[]>(); }
    }

    private void PrintPage(object sender, PrintPageEventArgs e)
    {
      Graphics g = e.Graphics;
      Rectangle m = e.MarginBounds;
      int n = Math.Max(headers.Length, 1);
      // DevExpress prints the grid as drawn, but this stub prints only cell texts in equal-width
      // columns.
      float colW = (float)m.Width / n;
      using (Font font = new Font(FontFamily.GenericSansSerif, 8f))
      using (Font bold = new Font(font, FontStyle.Bold))
      using (StringFormat sf = new StringFormat { Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
      {
        float lh = font.GetHeight(g) + 4, y = m.Top;
        for (int c = 0; c < headers.Length; c++) g.DrawString(headers[c], bold, Brushes.Black, new RectangleF(m.Left + c * colW, y, colW, lh), sf);
        y += lh;
        g.DrawLine(Pens.Black, m.Left, y - 1, m.Right, y - 1);
        while (rowIndex < rows.Count && y + lh <= m.Bottom)
        {
          string[] r = rows[rowIndex++];
          if (r.Length > 0 && r[0] != null && r[0].StartsWith("\u0001"))
            g.DrawString(r[0].Substring(1), bold, Brushes.Black, new RectangleF(m.Left, y, m.Width, lh), sf);
          else
            for (int c = 0; c < r.Length; c++) g.DrawString(r[c], font, Brushes.Black, new RectangleF(m.Left + c * colW, y, colW, lh), sf);
          y += lh;
        }
      }
      e.HasMorePages = rowIndex < rows.Count;
    }

    /// <summary>
    /// This stub ignores lookAndFeel, while DevExpress applies it to the preview form.
    /// </summary>
    public void ShowPreviewDialog(IWin32Window owner, UserLookAndFeel lookAndFeel)
    {
      using (PrintPreviewFormExBase form = new PrintPreviewFormExBase(CreateDocument()))
        form.ShowDialog(owner);
    }

    public void ShowPreviewDialog() { ShowPreviewDialog(null, null); }

    public void Print()
    {
      using (PrintDocument doc = CreateDocument()) doc.Print();
    }
  }
}
