// Stand-in for DevExpress XtraBars (not available here), written from its callers.
namespace DevExpress.XtraBars
{
  public class LinkPersistInfo
  {
    internal bool beginGroup;
    internal bool visible = true;

    public LinkPersistInfo(BarItem item) : this(item, false)
    {
    }

    public LinkPersistInfo(BarItem item, bool beginGroup)
    {
      Item = item;
      this.beginGroup = beginGroup;
    }

    internal LinkPersistInfo(BarItemLink link) : this(link.Item, link.BeginGroup)
    {
      visible = link.Visible;
    }

    public BarItem Item { get; }

    public BarItemLink Link { get; internal set; }

    public bool BeginGroup
    {
      get { return Link != null ? Link.BeginGroup : beginGroup; }
      set
      {
        beginGroup = value;
        if (Link != null)
          Link.BeginGroup = value;
      }
    }

    public bool Visible
    {
      get { return Link != null ? Link.Visible : visible; }
      set
      {
        visible = value;
        if (Link != null)
          Link.Visible = value;
      }
    }
  }
}
