// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraBars
{
  // A popup window that shows the controls put into it.
  public class PopupControlContainer : PopupControl
  {
    readonly Panel panel = new Panel();
    BorderStyles borderStyle = BorderStyles.Default;
    ToolStripDropDown dropDown;
    ToolStripControlHost holder;

    public PopupControlContainer()
    {
      panel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    }

    public Control.ControlCollection Controls => panel.Controls;

    public BorderStyles BorderStyle
    {
      get { return borderStyle; }
      set
      {
        borderStyle = value;
        panel.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
      }
    }

    public int Width
    {
      get { return panel.Width; }
      set { panel.Width = value; }
    }

    public int Height
    {
      get { return panel.Height; }
      set
      {
        panel.Height = value;
        if (holder != null)
          holder.Size = panel.Size;
      }
    }

    public override bool Visible => dropDown != null && dropDown.Visible;

    public override void ShowPopup(Point screenPoint)
    {
      if (dropDown == null)
      {
        holder = new ToolStripControlHost(panel) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty };
        dropDown = new ToolStripDropDown { Padding = Padding.Empty };
        dropDown.Items.Add(holder);
      }
      holder.Size = panel.Size;
      dropDown.Show(screenPoint);
    }

    public override void HidePopup()
    {
      dropDown?.Close();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        dropDown?.Dispose();
        panel.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
