using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel.Design;
using System.Security.Permissions;

namespace Devart.Shell.Controls
{
  /// <summary>
  /// Represents a Windows control that displays a collection of items that can be displayed using one of four different views.
  /// </summary>
  public class CustomListView:ListView
  {
    private bool suppressSelection = false;

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomListView"/> class.
    /// </summary>
    public CustomListView()
    {
      DoubleBuffered = true;
    }

    #region events
    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.MouseDown"/> event.
    /// </summary>
    /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      ListViewHitTestInfo hittest = HitTest(e.Location);

      // Shift+left-click outside the check box extends the selection, and the check state must not
      // toggle during it; clicks on the check box itself still toggle.
      suppressSelection = (hittest.Location != ListViewHitTestLocations.StateImage)
        && ((ModifierKeys & Keys.Shift) == Keys.Shift)
        && (e.Button == MouseButtons.Left);

      base.OnMouseDown(e);
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.MouseUp"/> event.
    /// </summary>
    /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      // The flag lives only from mouse down to mouse up, so later keyboard or programmatic checks
      // are not suppressed.
      suppressSelection = false;

      base.OnMouseUp(e);
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.ListView.ItemCheck"/> event.
    /// </summary>
    /// <param name="ice">An <see cref="T:System.Windows.Forms.ItemCheckEventArgs"/> that contains the event data.</param>
    protected override void OnItemCheck(ItemCheckEventArgs ice)
    {
      // suppress the selection if Shift is pressed
      if (suppressSelection)
        //ignore change of the check state
        ice.NewValue = ice.CurrentValue;
      else
        base.OnItemCheck(ice);
    }
    #endregion
  }
}
