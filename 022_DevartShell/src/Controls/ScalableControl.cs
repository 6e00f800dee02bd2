/*
 * Applies font-based auto scaling to a user control at most once and lets subclasses lay out
 * children in AdjustControls. PerformFontScaling switches to Font mode briefly, wraps that switch
 * in BeginInit/EndInit on supporting children, and then returns to Inherit. ScaleControl and
 * SetBoundsCore share the scaled and skipAdjust flags. AdjustControls runs before the single
 * scaling pass but not on the bounds change that pass triggers.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Devart.Shell;
using Devart.Shell.Utils;

namespace Devart.Shell.Controls
{
  public class ScalableControl : UserControl, IScalableControl
  {
    private bool scaled = false;
    private bool skipAdjust = false;
    private bool scaleChildren = true;

    public ScalableControl()
    {
      this.Font = WinUtils.FontTahoma;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    }

    public bool ScaleControls
    {
      get { return scaleChildren; }
      set { scaleChildren = value; }
    }

    public void PerformFontScaling()
    {
      if (scaled)
        return;

      foreach (Control ctrl in Controls)
      {
        if (ctrl is ISupportInitialize)
          ((ISupportInitialize)ctrl).BeginInit();
      }

      SuspendLayout();
      AutoScaleMode = AutoScaleMode.Font;
      ResumeLayout(false);

      foreach (Control ctrl in Controls)
      {
        if (ctrl is ISupportInitialize)
          ((ISupportInitialize)ctrl).EndInit();
      }
      AutoScaleMode = AutoScaleMode.Inherit;
    }

    protected override bool ScaleChildren
    {
      get { return scaleChildren; }
    }

    protected virtual void AdjustControls()
    {
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      if (scaled)
        return;

      AdjustControls();
      // This suppresses the AdjustControls call in the SetBoundsCore that base scaling invokes.
      // That call then clears the flag.
      skipAdjust = true;
      base.ScaleControl(factor, specified);
      scaled = true;
    }

    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
      base.SetBoundsCore(x, y, width, height, specified);
      if (!skipAdjust)
        AdjustControls();
      skipAdjust = false;
    }
  }
}
