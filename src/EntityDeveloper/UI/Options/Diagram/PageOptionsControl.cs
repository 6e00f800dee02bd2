using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows.Forms;
using Devart.Diagram;
using Devart.Shell.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace EntityDeveloper.Options.Diagram
{
  // The Page settings of a diagram's options: paper (one of the printer's paper sizes or a custom
  // size), orientation, margins, header and footer text and the overlap of neighbouring pages.
  // Sizes are shown in inches and kept in the options in hundredths of an inch. Every edit goes
  // straight into the PageOptions given to SetOptions; with none given the controls are disabled.
  internal class PageOptionsControl : ScalableControl
  {
    /// <summary>
    /// Always the last item of the paper list, so its index equals paperSizes.Count.
    /// </summary>
    private const string CustomPaper = "Custom";

    private PageOptions options;
    private PrinterSettings printerSettings;
    private readonly List<PaperSize> paperSizes = new List<PaperSize>();
    private bool filling;

    private GroupBox gbxPaper;
    private LabelControl lbPaperSize;
    private ComboBoxEdit cbPaperSize;
    private LabelControl lbWidth;
    private NumericUpDown nudWidth;
    private LabelControl lbHeight;
    private NumericUpDown nudHeight;
    private CheckEdit chbLandscape;
    private GroupBox gbxMargins;
    private LabelControl lbLeft;
    private NumericUpDown nudLeft;
    private LabelControl lbTop;
    private NumericUpDown nudTop;
    private LabelControl lbRight;
    private NumericUpDown nudRight;
    private LabelControl lbBottom;
    private NumericUpDown nudBottom;
    private GroupBox gbxHeaderFooter;
    private LabelControl lbHeader;
    private TextEdit tbHeader;
    private LabelControl lbFooter;
    private TextEdit tbFooter;
    private LabelControl lbOverlap;
    private NumericUpDown nudHorizontalOverlap;
    private NumericUpDown nudVerticalOverlap;

    public PageOptionsControl()
    {
      InitializeComponent();
      FillControls();
    }

    internal void SetOptions(PageOptions newOptions, PrinterSettings newPrinterSettings)
    {
      options = newOptions;
      printerSettings = newPrinterSettings;
      FillPaperSizes();
      FillControls();
    }

    // The printer of the print options changed (printerChanged) or its properties were edited:
    // the paper list follows the printer, and the page takes the printer's paper and orientation.
    internal void SetOptions(PrinterSettings newPrinterSettings, bool printerChanged)
    {
      printerSettings = newPrinterSettings;
      if (printerChanged)
        FillPaperSizes();
      if (options != null && printerSettings != null)
      {
        // Reading a printer's settings can throw; the error is traced and the page keeps its
        // previous paper and orientation.
        try
        {
          PageSettings page = printerSettings.DefaultPageSettings;
          // PaperSize reports hundredths of an inch, e.g. Letter as 850 x 1100.
          options.PaperSize = new SizeD(page.PaperSize.Width, page.PaperSize.Height, MeasurementUnits.HundredthOfInchUnit);
          options.IsLandscape = page.Landscape;
        }
        catch (Exception ex)
        {
          Devart.Shell.Utils.Tracer.WriteException(ex);
        }
      }
      FillControls();
    }

    private void FillPaperSizes()
    {
      paperSizes.Clear();
      if (printerSettings != null)
      {
        try
        {
          // Custom kinds are left out because the trailing Custom item stands for any size not in
          // the list.
          foreach (PaperSize size in printerSettings.PaperSizes)
            if (size.Kind != PaperKind.Custom)
              paperSizes.Add(size);
        }
        catch (Exception ex)
        {
          Devart.Shell.Utils.Tracer.WriteException(ex);
        }
      }
      // Clearing and refilling the list changes the selection; filling keeps that from reaching
      // the options.
      filling = true;
      try
      {
        cbPaperSize.Properties.Items.Clear();
        foreach (PaperSize size in paperSizes)
          cbPaperSize.Properties.Items.Add(size.PaperName);
        cbPaperSize.Properties.Items.Add(CustomPaper);
      }
      finally
      {
        filling = false;
      }
    }

    private static decimal ToInches(Dimension value)
    {
      // E.g. 850 hundredths gives 8.50; rounding to two places matches the boxes' DecimalPlaces.
      return Math.Round((decimal)value.ConvertToUnit(MeasurementUnits.HundredthOfInchUnit).Value / 100m, 2);
    }

    private static Dimension FromInches(decimal value)
    {
      // E.g. 8.5 inches gives 850 hundredths.
      return new Dimension((double)(value * 100m), MeasurementUnits.HundredthOfInchUnit);
    }

    private static void SetValue(NumericUpDown box, decimal value)
    {
      // Value throws outside Minimum..Maximum, so values are clamped; a 120 inch size shows as
      // 100.
      box.Value = Math.Max(box.Minimum, Math.Min(box.Maximum, value));
    }

    private void FillControls()
    {
      gbxPaper.Enabled = options != null;
      gbxMargins.Enabled = options != null;
      gbxHeaderFooter.Enabled = options != null;
      if (options == null)
        return;
      filling = true;
      try
      {
        SetValue(nudWidth, ToInches(options.PaperSize.Width));
        SetValue(nudHeight, ToInches(options.PaperSize.Height));
        // A paper matches when both sides agree to within 0.01 inch, width against width and
        // height against height; 8.50 x 11.00 matches 850 x 1100.
        int paper = paperSizes.FindIndex(p => Math.Abs(p.Width / 100m - nudWidth.Value) < 0.01m && Math.Abs(p.Height / 100m - nudHeight.Value) < 0.01m);
        // No match selects Custom, and only then can width and height be typed.
        cbPaperSize.SelectedIndex = paper >= 0 ? paper : paperSizes.Count;
        nudWidth.Enabled = nudHeight.Enabled = paper < 0;
        chbLandscape.Checked = options.IsLandscape;
        SetValue(nudLeft, ToInches(options.TopLeftMargins.Width));
        SetValue(nudTop, ToInches(options.TopLeftMargins.Height));
        SetValue(nudRight, ToInches(options.BottomRightMargins.Width));
        SetValue(nudBottom, ToInches(options.BottomRightMargins.Height));
        tbHeader.Text = options.HeaderText ?? string.Empty;
        tbFooter.Text = options.FooterText ?? string.Empty;
        SetValue(nudHorizontalOverlap, (decimal)options.HorizontalOverlap);
        SetValue(nudVerticalOverlap, (decimal)options.VerticalOverlap);
      }
      finally
      {
        filling = false;
      }
    }

    private void cbPaperSize_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (filling || options == null)
        return;
      int index = cbPaperSize.SelectedIndex;
      // No selection counts as Custom, which keeps the typed size.
      bool custom = index < 0 || index >= paperSizes.Count;
      nudWidth.Enabled = nudHeight.Enabled = custom;
      if (!custom)
      {
        // Setting both boxes would call PaperChanged twice, the first time with the new width and
        // the old height; filling holds those back and the size is stored once below.
        filling = true;
        try
        {
          SetValue(nudWidth, paperSizes[index].Width / 100m);
          SetValue(nudHeight, paperSizes[index].Height / 100m);
        }
        finally
        {
          filling = false;
        }
        PaperChanged(sender, e);
      }
    }

    private void PaperChanged(object sender, EventArgs e)
    {
      if (filling || options == null)
        return;
      // Width and height go back into hundredths of an inch, e.g. 8.50 x 11.00 as 850 x 1100.
      options.PaperSize = new SizeD(FromInches(nudWidth.Value), FromInches(nudHeight.Value));
      options.IsLandscape = chbLandscape.Checked;
    }

    private void MarginsChanged(object sender, EventArgs e)
    {
      if (filling || options == null)
        return;
      options.TopLeftMargins = new SizeD(FromInches(nudLeft.Value), FromInches(nudTop.Value));
      options.BottomRightMargins = new SizeD(FromInches(nudRight.Value), FromInches(nudBottom.Value));
    }

    private void HeaderFooterChanged(object sender, EventArgs e)
    {
      if (filling || options == null)
        return;
      options.HeaderText = tbHeader.Text;
      options.FooterText = tbFooter.Text;
      // Overlap is stored as the box value itself, with no inch conversion, just as FillControls
      // reads it.
      options.HorizontalOverlap = (float)nudHorizontalOverlap.Value;
      options.VerticalOverlap = (float)nudVerticalOverlap.Value;
    }

    private static NumericUpDown NewInchBox(string name, int x, int y, int tabIndex, EventHandler changed)
    {
      NumericUpDown box = new NumericUpDown();
      ((System.ComponentModel.ISupportInitialize)box).BeginInit();
      box.DecimalPlaces = 2;
      box.Increment = 0.1m;
      // Minimum keeps its default of 0, so every inch box takes 0 to 100 in steps of 0.1.
      box.Maximum = 100m;
      box.Location = new System.Drawing.Point(x, y);
      box.Name = name;
      box.Size = new System.Drawing.Size(60, 21);
      box.TabIndex = tabIndex;
      ((System.ComponentModel.ISupportInitialize)box).EndInit();
      // The handler is attached after setup, so setting the initial properties calls no handler.
      box.ValueChanged += changed;
      return box;
    }

    private static LabelControl NewLabel(string name, string text, int x, int y, int tabIndex)
    {
      LabelControl label = new LabelControl();
      label.AutoSize = true;
      label.Location = new System.Drawing.Point(x, y);
      label.Name = name;
      label.TabIndex = tabIndex;
      label.Text = text;
      return label;
    }

    private void InitializeComponent()
    {
      this.gbxPaper = new GroupBox();
      this.gbxMargins = new GroupBox();
      this.gbxHeaderFooter = new GroupBox();
      this.SuspendLayout();
      // 
      // gbxPaper
      // 
      this.lbPaperSize = NewLabel("lbPaperSize", "Paper &Size:", 8, 22, 0);
      this.cbPaperSize = new ComboBoxEdit();
      this.cbPaperSize.Location = new System.Drawing.Point(80, 19);
      this.cbPaperSize.Name = "cbPaperSize";
      this.cbPaperSize.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
      this.cbPaperSize.Size = new System.Drawing.Size(180, 21);
      this.cbPaperSize.TabIndex = 1;
      this.cbPaperSize.SelectedIndexChanged += new EventHandler(this.cbPaperSize_SelectedIndexChanged);
      this.lbWidth = NewLabel("lbWidth", "&Width, in:", 8, 49, 2);
      this.nudWidth = NewInchBox("nudWidth", 80, 46, 3, this.PaperChanged);
      this.lbHeight = NewLabel("lbHeight", "&Height, in:", 150, 49, 4);
      this.nudHeight = NewInchBox("nudHeight", 220, 46, 5, this.PaperChanged);
      this.chbLandscape = new CheckEdit();
      this.chbLandscape.AutoSize = true;
      this.chbLandscape.Location = new System.Drawing.Point(290, 20);
      this.chbLandscape.Name = "chbLandscape";
      this.chbLandscape.Size = new System.Drawing.Size(90, 18);
      this.chbLandscape.TabIndex = 6;
      this.chbLandscape.Text = "&Landscape";
      this.chbLandscape.CheckedChanged += new EventHandler(this.PaperChanged);
      this.gbxPaper.Controls.AddRange(new Control[] { this.lbPaperSize, this.cbPaperSize, this.lbWidth, this.nudWidth, this.lbHeight, this.nudHeight, this.chbLandscape });
      this.gbxPaper.Location = new System.Drawing.Point(8, 8);
      this.gbxPaper.Name = "gbxPaper";
      this.gbxPaper.Size = new System.Drawing.Size(392, 76);
      this.gbxPaper.TabIndex = 0;
      this.gbxPaper.TabStop = false;
      this.gbxPaper.Text = "Paper";
      // 
      // gbxMargins
      // 
      this.lbLeft = NewLabel("lbLeft", "L&eft:", 8, 22, 0);
      this.nudLeft = NewInchBox("nudLeft", 80, 19, 1, this.MarginsChanged);
      this.lbRight = NewLabel("lbRight", "&Right:", 150, 22, 2);
      this.nudRight = NewInchBox("nudRight", 220, 19, 3, this.MarginsChanged);
      this.lbTop = NewLabel("lbTop", "&Top:", 8, 49, 4);
      this.nudTop = NewInchBox("nudTop", 80, 46, 5, this.MarginsChanged);
      this.lbBottom = NewLabel("lbBottom", "&Bottom:", 150, 49, 6);
      this.nudBottom = NewInchBox("nudBottom", 220, 46, 7, this.MarginsChanged);
      this.gbxMargins.Controls.AddRange(new Control[] { this.lbLeft, this.nudLeft, this.lbRight, this.nudRight, this.lbTop, this.nudTop, this.lbBottom, this.nudBottom });
      this.gbxMargins.Location = new System.Drawing.Point(8, 88);
      this.gbxMargins.Name = "gbxMargins";
      this.gbxMargins.Size = new System.Drawing.Size(392, 76);
      this.gbxMargins.TabIndex = 1;
      this.gbxMargins.TabStop = false;
      this.gbxMargins.Text = "Margins, in";
      // 
      // gbxHeaderFooter
      // 
      this.lbHeader = NewLabel("lbHeader", "Hea&der:", 8, 22, 0);
      this.tbHeader = new TextEdit();
      this.tbHeader.Location = new System.Drawing.Point(80, 19);
      this.tbHeader.Name = "tbHeader";
      this.tbHeader.Size = new System.Drawing.Size(300, 21);
      this.tbHeader.TabIndex = 1;
      this.tbHeader.EditValueChanged += new EventHandler(this.HeaderFooterChanged);
      this.lbFooter = NewLabel("lbFooter", "&Footer:", 8, 49, 2);
      this.tbFooter = new TextEdit();
      this.tbFooter.Location = new System.Drawing.Point(80, 46);
      this.tbFooter.Name = "tbFooter";
      this.tbFooter.Size = new System.Drawing.Size(300, 21);
      this.tbFooter.TabIndex = 3;
      this.tbFooter.EditValueChanged += new EventHandler(this.HeaderFooterChanged);
      this.lbOverlap = NewLabel("lbOverlap", "&Overlap (horizontal, vertical):", 8, 76, 4);
      this.nudHorizontalOverlap = NewInchBox("nudHorizontalOverlap", 180, 73, 5, this.HeaderFooterChanged);
      this.nudVerticalOverlap = NewInchBox("nudVerticalOverlap", 250, 73, 6, this.HeaderFooterChanged);
      this.gbxHeaderFooter.Controls.AddRange(new Control[] { this.lbHeader, this.tbHeader, this.lbFooter, this.tbFooter, this.lbOverlap, this.nudHorizontalOverlap, this.nudVerticalOverlap });
      this.gbxHeaderFooter.Location = new System.Drawing.Point(8, 168);
      this.gbxHeaderFooter.Name = "gbxHeaderFooter";
      this.gbxHeaderFooter.Size = new System.Drawing.Size(392, 104);
      this.gbxHeaderFooter.TabIndex = 2;
      this.gbxHeaderFooter.TabStop = false;
      this.gbxHeaderFooter.Text = "Header and Footer";
      // 
      // PageOptionsControl
      // 
      this.Controls.Add(this.gbxPaper);
      this.Controls.Add(this.gbxMargins);
      this.Controls.Add(this.gbxHeaderFooter);
      this.Name = "PageOptionsControl";
      this.Padding = new Padding(8);
      this.Size = new System.Drawing.Size(408, 280);
      this.ResumeLayout(false);
    }
  }
}
