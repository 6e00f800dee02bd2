// Stand-in for DevExpress XtraBars (not available here), written from its callers.
namespace DevExpress.XtraBars
{
  // A toggle item; Checked is its down state.
  public class BarCheckItem : BarBaseButtonItem
  {
    public BarCheckItem()
    {
    }

    public BarCheckItem(BarManager manager) : base(manager)
    {
    }

    public BarCheckItem(BarManager manager, bool isChecked) : base(manager)
    {
      Down = isChecked;
    }

    public event ItemClickEventHandler CheckedChanged;

    public bool Checked
    {
      get { return Down; }
      set { Down = value; }
    }

    public override bool CanDown => true;

    internal override bool ToggleOnClick => true;

    internal override void OnDownChanged()
    {
      CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null));
    }
  }
}
