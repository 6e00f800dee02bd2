/*
 * Draws a thin header strip with one collapse/expand button, painted with the skin's bar element
 * or a vertical Window-to-Control gradient, with optional shadow lines along the top and bottom
 * edges. Clicking the button only raises Toggle. Collapsed changes only when a caller sets it,
 * which swaps the button's image and tooltip and calls OnCollapsedChanged. Subclasses add more
 * buttons through AddButton. Background erasing is suppressed because OnPaint fills the whole
 * client area.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using DevExpress.XtraEditors;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;

using Devart.Shell;

namespace Devart.Shell.Controls
{
  public class SplitterControl : UserControl
  {
    protected const int ButtonSize = 24;
    protected const int ImageSize = 16;
    /// <summary>
    /// This is the 24 px button plus a 12 px margin, so a right-aligned button leaves the same gap
    /// as the left-aligned one placed at Left 12.
    /// </summary>
    protected const int ButtonIndent = 36;

    private const int WM_ERASEBKGND = 0x0014;

    CalculatorButton btnExpand;
    bool isCollapsed = false;
    bool drawBottomLine;
    bool drawTopLine;
    int buttonTop = 0;
    HorizontalAlignment expandButtonAlignment;

    /// <summary>
    /// The button is placed from the default width at construction. The alignment setter then
    /// repositions it, and right anchoring keeps the gap on resize. A height of 25 fits a 24 px
    /// button at Top 0 or 1.
    /// </summary>
    public SplitterControl()
    {
      btnExpand = AddButton(ControlsSR.CollapseToolbarToolTip, 78, this.Width - ButtonIndent);
      btnExpand.Enabled = true;
      ExpandButtonAlignment = HorizontalAlignment.Right;

      btnExpand.Click += new EventHandler(expandButton_Click);

      this.Height = 25;
    }

    #region Public

    public bool Collapsed
    {
      get { return isCollapsed; }
      set
      {
        // Equal values return early, so OnCollapsedChanged runs only on real changes. The setter
        // never raises Toggle or resizes the control.
        if (isCollapsed == value)
          return;
        isCollapsed = value;
        if (isCollapsed)
        {
          btnExpand.Image = ServiceManager.Images.GetImage(79);
          btnExpand.ToolTip = ControlsSR.ExpandToolbarToolTip;
        }
        else
        {
          btnExpand.Image = ServiceManager.Images.GetImage(78);
          btnExpand.ToolTip = ControlsSR.CollapseToolbarToolTip;
        }
        OnCollapsedChanged();
      }
    }

    public bool DrawBottomLine
    {
      get { return drawBottomLine; }
      set 
      { 
        drawBottomLine = value; 
        this.Invalidate();
      }
    }

    public bool DrawTopLine
    {
      get { return drawTopLine; }
      set 
      { 
        drawTopLine = value;
        // The top line occupies row 0, so each CalculatorButton present in Controls moves down to
        // Top 1. Clearing the flag moves them back to 0.
        buttonTop = value ? 1 : 0;
        foreach (Control c in Controls)
          if (c is CalculatorButton)
            c.Top = buttonTop;
        this.Invalidate();
      }
    }

    public HorizontalAlignment ExpandButtonAlignment
    {
      get { return expandButtonAlignment; }
      set
      {
        expandButtonAlignment = value;
        switch (expandButtonAlignment)
        {
          case HorizontalAlignment.Right:
            btnExpand.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnExpand.Left = this.Width - ButtonIndent;
            break;
          case HorizontalAlignment.Left:
            btnExpand.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            btnExpand.Left = 12;
            break;
          case HorizontalAlignment.Center:
            btnExpand.Anchor = AnchorStyles.Top;
            // With Width 200, Left becomes (200 - 24) / 2 = 88. Center is not anchored
            // horizontally, so OnResize recomputes it.
            btnExpand.Left = (Width - ButtonSize) / 2;
            break;
        }
      }
    }

    /// <summary>
    /// Raised on each button click with a fresh HandledEventArgs.
    /// </summary>
    public event System.ComponentModel.HandledEventHandler Toggle;

    #endregion Public

    #region Protected

    protected SimpleButton ExpandButton
    {
      get { return btnExpand; }
    }

    protected virtual void OnCollapsedChanged()
    {
    }

    #endregion Protected

    #region Events

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      if (expandButtonAlignment == HorizontalAlignment.Center)
        btnExpand.Left = (Width - ButtonSize) / 2;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      // draw gradient

      if (UserLookAndFeel.Default.Style == LookAndFeelStyle.Skin)
      {
        // In skin mode the bar skin element covers the client rectangle. Otherwise a vertical
        // gradient runs from Window at the top to Control at the bottom.
        SkinElementInfo info = new SkinElementInfo(
          BarSkins.GetSkin(UserLookAndFeel.Default)[BarSkins.SkinBar], ClientRectangle);
        
        ObjectPainter.DrawObject(new GraphicsCache(e.Graphics), 
          SkinElementPainter.Default, info);
      }
      else
      {
        LinearGradientBrush lgb = new LinearGradientBrush(ClientRectangle,
          SystemColors.Window, SystemColors.Control, LinearGradientMode.Vertical);

        e.Graphics.FillRectangle(lgb, ClientRectangle);
        lgb.Dispose();
      }

      // draw border lines (if needed)

      if (drawBottomLine) // 3D style
        e.Graphics.DrawLine(SystemPens.ButtonShadow,
          0, Height - 1, Width, Height - 1);

      if (drawTopLine) // 3D style
        e.Graphics.DrawLine(SystemPens.ButtonShadow,
          0, 0, Width, 0);
    }

    protected override void WndProc(ref Message m)
    {
      // OnPaint fills the whole client area, so the erase is skipped by returning 0 without
      // calling base.
      if (m.Msg == WM_ERASEBKGND) // do not erase
      {
        m.Result = new IntPtr(0);
      }
      else
        base.WndProc(ref m);
    }

    #endregion Events

    #region Private

    /// <summary>
    /// Creates a flat 24x24 button at the given x and y 0, with a transparent back color so the
    /// strip shows through. The image comes from the shell image list by index. Adding it to
    /// Controls lets DrawTopLine find it.
    /// </summary>
    protected CalculatorButton AddButton(string toolTipText, int imageIndex, int position)
    {
      CalculatorButton btn = new CalculatorButton();
      btn.ToolTip = toolTipText;
      btn.Image = ServiceManager.Images.GetImage(imageIndex);
      btn.Location = new Point(position, 0);
      btn.Size = new Size(ButtonSize, ButtonSize);
      btn.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
      btn.Appearance.BackColor = Color.Transparent;
      btn.Appearance.Options.UseBackColor = true;

      Controls.Add(btn);
      return btn;
    }

    private void expandButton_Click(object sender, EventArgs e)
    {
      if (Toggle != null)
        Toggle(this, new System.ComponentModel.HandledEventArgs());
    }

    #endregion Private

  }
}
