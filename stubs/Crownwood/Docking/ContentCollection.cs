// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Docking
{
  public class ContentCollection : CollectionWithEvents
  {
    internal DockingManager Manager { get; set; }

    public Content this[int index] { get { return (Content)List[index]; } }

    // The first content with this title, or null.
    public Content this[string title]
    {
      get
      {
        foreach (Content c in InnerList)
          if (c.Title == title)
            return c;
        return null;
      }
    }

    public Content Add(Content content)
    {
      List.Add(content);
      return content;
    }

    public void Insert(int index, Content content) { List.Insert(index, content); }
    public void Remove(Content content) { List.Remove(content); }
    public bool Contains(Content content) { return List.Contains(content); }
    public int IndexOf(Content content) { return List.IndexOf(content); }

    public Content FindUniqueName(string uniqueName)
    {
      foreach (Content c in InnerList)
        if (c.UniqueName == uniqueName)
          return c;
      return null;
    }

    public ContentCollection Copy()
    {
      ContentCollection copy = new ContentCollection();
      foreach (Content c in InnerList)
        copy.InnerList.Add(c);
      return copy;
    }

    protected override void OnRemoveComplete(int index, object value)
    {
      if (Manager != null)
        Manager.ContentRemoved((Content)value);
      base.OnRemoveComplete(index, value);
    }

    protected override void OnClear()
    {
      if (Manager != null)
        foreach (Content c in InnerList)
          Manager.ContentRemoved(c);
      base.OnClear();
    }
  }
}
