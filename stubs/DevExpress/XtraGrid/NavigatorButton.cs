// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using DevExpress.XtraGrid;

namespace DevExpress.XtraEditors
{
  public enum NavigatorButtonType { First, Prev, Next, Last, Append, Remove, EndEdit, CancelEdit }

  // A button of a grid's record navigator; its action runs on the grid's focused view.
  public class NavigatorButton
  {
    private readonly GridControlNavigator owner;

    internal NavigatorButton(GridControlNavigator owner, NavigatorButtonType type)
    {
      this.owner = owner;
      ButtonType = type;
    }

    public NavigatorButtonType ButtonType { get; private set; }
    public bool DefaultEnabled { get; set; } = true;
    public bool Enabled { get { return owner.IsButtonEnabled(this); } }
    public bool Visible { get; set; } = true;

    // Presses the button as a click on it does.
    public void DoClick()
    {
      if (Enabled) ((INavigatorOwner)owner).OnButtonClick(new NavigatorButtonClickEventArgs(this));
    }
  }

  public class NavigatorButtonClickEventArgs : EventArgs
  {
    public NavigatorButtonClickEventArgs(NavigatorButton button) { Button = button; }
    public NavigatorButton Button { get; private set; }
    public bool Handled { get; set; }
  }

  public interface INavigatorOwner
  {
    void OnButtonClick(NavigatorButtonClickEventArgs e);
  }
}
