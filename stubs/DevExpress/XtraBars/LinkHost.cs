// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
  // The links of a bar, a sub item or a popup menu, kept with their persist infos, and how they
  // are put into a tool strip.
  internal sealed class LinkHost
  {
    internal readonly BarItemLinkCollection Links;
    internal readonly LinksInfo Infos;
    readonly Action changed;

    internal LinkHost(Action changed)
    {
      this.changed = changed;
      Links = new BarItemLinkCollection(this);
      Infos = new LinksInfo(this);
    }

    internal void Changed()
    {
      changed?.Invoke();
    }

    internal bool HasVisibleLinks
    {
      get
      {
        foreach (BarItemLink link in Links)
          if (link.IsShown)
            return true;
        return false;
      }
    }

    // Puts the links' items (and group separators) into the strip, leaving it as is when
    // nothing but availability changed. Returns whether any link is shown.
    internal bool Fill(ToolStrip strip, LinkPlace place, ToolStripItem placeholder)
    {
      ToolStripItemCollection items = strip.Items;
      List<ToolStripItem> wanted = new List<ToolStripItem>();
      bool any = false;
      foreach (BarItemLink link in Links)
      {
        bool shown = link.IsShown;
        if (shown && any && link.BeginGroup)
          wanted.Add(link.Separator);
        ToolStripItem item = link.GetToolItem(place);
        item.Available = shown;
        wanted.Add(item);
        any |= shown;
      }
      if (placeholder != null && wanted.Count == 0)
        wanted.Add(placeholder);
      bool same = items.Count == wanted.Count;
      for (int i = 0; same && i < wanted.Count; i++)
        same = items[i] == wanted[i];
      if (!same)
      {
        strip.SuspendLayout();
        items.Clear();
        items.AddRange(wanted.ToArray());
        strip.ResumeLayout();
      }
      return any;
    }
  }
}
