// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Skins;

namespace DevExpress.XtraBars
{
  // Tool strip colours taken from a skin's bar element.
  internal sealed class SkinColorTable : ProfessionalColorTable
  {
    readonly SkinElement bar;

    public SkinColorTable(SkinElement bar)
    {
      this.bar = bar;
    }

    public override Color ToolStripGradientBegin => bar.BackColor;
    public override Color ToolStripGradientMiddle => bar.BackColor;
    public override Color ToolStripGradientEnd => bar.BackColor2;
    public override Color ToolStripBorder => bar.BorderColor;
    public override Color MenuStripGradientBegin => bar.BackColor;
    public override Color MenuStripGradientEnd => bar.BackColor2;
    public override Color StatusStripGradientBegin => bar.BackColor;
    public override Color StatusStripGradientEnd => bar.BackColor2;
  }
}
