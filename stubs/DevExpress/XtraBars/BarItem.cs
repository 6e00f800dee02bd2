// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
  // A command that bars and menus show through links; every link gets its own tool strip item,
  // and property changes are pushed to all of them.
  public class BarItem : Component
  {
    DevExpress.Utils.SuperToolTip superTip;
    internal readonly List<BarItemLink> links = new List<BarItemLink>();
    BarManager manager;
    string caption = "";
    string hint = "";
    Image glyph;
    int imageIndex = -1;
    bool enabled = true;
    BarItemVisibility visibility = BarItemVisibility.Always;
    BarShortcut shortcut;
    string shortcutText;
    BarItemPaintStyle paintStyle = BarItemPaintStyle.Standard;
    BarItemLinkAlignment alignment = BarItemLinkAlignment.Default;
    ImageList cachedList;
    int cachedIndex = -1;
    Image cachedImage;

    public BarItem()
    {
      Appearance.Changed += (s, e) => Update();
    }

    public BarItem(BarManager manager) : this()
    {
      Manager = manager;
    }

    public event ItemClickEventHandler ItemClick;

    public BarManager Manager
    {
      get { return manager; }
      set
      {
        if (manager == value)
          return;
        manager = value;
        if (manager != null && manager.Items.IndexOf(this) < 0)
          manager.Items.Add(this);
        Update();
      }
    }

    // The colours of the item's links (empty: those of the bar).
    public DevExpress.Utils.AppearanceObject Appearance { get; } = new DevExpress.Utils.AppearanceObject();

    public string Name { get; set; } = "";
    public int Id { get; set; }
    public object Tag { get; set; }
    public string Description { get; set; } = "";
    public BarManagerCategory Category { get; set; }

    public string Caption
    {
      get { return caption; }
      set
      {
        value = value ?? "";
        if (caption == value)
          return;
        caption = value;
        Update();
      }
    }

    public string Hint
    {
      get { return hint; }
      set
      {
        hint = value ?? "";
        Update();
      }
    }

    // A tool tip shown instead of the hint; its text names the shortcut itself.
    public DevExpress.Utils.SuperToolTip SuperTip
    {
      get { return superTip; }
      set
      {
        superTip = value;
        Update();
      }
    }

    public Image Glyph
    {
      get { return glyph; }
      set
      {
        if (glyph == value)
          return;
        glyph = value;
        Update();
      }
    }

    public int ImageIndex
    {
      get { return imageIndex; }
      set
      {
        if (imageIndex == value)
          return;
        imageIndex = value;
        Update();
      }
    }

    public bool Enabled
    {
      get { return enabled; }
      set
      {
        if (enabled == value)
          return;
        enabled = value;
        Update();
      }
    }

    public BarItemVisibility Visibility
    {
      get { return visibility; }
      set
      {
        if (visibility == value)
          return;
        visibility = value;
        Restructure();
      }
    }

    // Text shown as the item's shortcut in menus and tips instead of ItemShortcut (e.g. "Del").
    public string ShortcutKeyDisplayString
    {
      get { return shortcutText; }
      set
      {
        shortcutText = value;
        Update();
      }
    }

    public BarShortcut ItemShortcut
    {
      get { return shortcut; }
      set
      {
        shortcut = value;
        Update();
      }
    }

    public BarItemPaintStyle PaintStyle
    {
      get { return paintStyle; }
      set
      {
        if (paintStyle == value)
          return;
        paintStyle = value;
        Update();
      }
    }

    public BarItemLinkAlignment Alignment
    {
      get { return alignment; }
      set
      {
        alignment = value;
        Update();
      }
    }

    public BarItemLinkReadOnlyCollection Links => new BarItemLinkReadOnlyCollection(links);

    internal virtual BarItemLink CreateLink() => new BarItemLink(this);

    internal virtual ToolStripItem CreateToolItem(BarItemLink link, LinkPlace place)
    {
      ToolStripItem item = IsMenu(place) ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
      item.Click += (s, e) => PerformClick(link);
      return item;
    }

    internal static bool IsMenu(LinkPlace place) => place == LinkPlace.Menu || place == LinkPlace.MainMenu;

    // Pushes the item's state into one link's tool strip item.
    internal virtual void UpdateToolItem(BarItemLink link, ToolStripItem tool, LinkPlace place)
    {
      Image image = GetImage();
      tool.Text = link.Caption;
      tool.Image = image;
      tool.Enabled = enabled;
      tool.ForeColor = Appearance.Options.UseForeColor ? Appearance.ForeColor : Color.Empty;
      tool.BackColor = Appearance.Options.UseBackColor ? Appearance.BackColor : Color.Empty;
      tool.Alignment = alignment == BarItemLinkAlignment.Right ? ToolStripItemAlignment.Right : ToolStripItemAlignment.Left;
      tool.AutoToolTip = false;
      string tip = hint.Length > 0 ? hint : link.Caption.Replace("&", "");
      string shortcutShown = !string.IsNullOrEmpty(shortcutText) ? shortcutText : shortcut != null ? shortcut.ToString() : null;
      string superTipText = superTip != null ? superTip.ToString() : "";
      if (superTipText.Length > 0)
        tip = superTipText;
      else if (shortcutShown != null && (manager == null || manager.ShowShortcutInScreenTips))
        tip += " (" + shortcutShown + ")";
      tool.ToolTipText = tip;
      ToolStripMenuItem menuItem = tool as ToolStripMenuItem;
      if (menuItem != null)
        menuItem.ShortcutKeyDisplayString = place == LinkPlace.Menu ? shortcutShown : null;
      if (!IsMenu(place))
      {
        BarItemPaintStyle style = link.PaintStyle;
        if (style == BarItemPaintStyle.Caption || image == null)
          tool.DisplayStyle = ToolStripItemDisplayStyle.Text;
        else if (style == BarItemPaintStyle.CaptionGlyph && link.Caption.Length > 0)
          tool.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
        else
          tool.DisplayStyle = ToolStripItemDisplayStyle.Image;
      }
    }

    internal Image GetImage()
    {
      if (glyph != null)
        return glyph;
      ImageList list = manager?.Images as ImageList;
      if (list == null || imageIndex < 0 || imageIndex >= list.Images.Count)
        return null;
      if (cachedList != list || cachedIndex != imageIndex)
      {
        cachedList = list;
        cachedIndex = imageIndex;
        cachedImage = list.Images[imageIndex];
      }
      return cachedImage;
    }

    internal void Update()
    {
      foreach (BarItemLink link in links.ToArray())
        link.Update();
    }

    // For changes that show or hide links (and so their group separators).
    internal void Restructure()
    {
      foreach (BarItemLink link in links.ToArray())
        link.host?.Changed();
    }

    // For changes that need another kind of tool strip item.
    internal void Recreate()
    {
      foreach (BarItemLink link in links.ToArray())
      {
        link.ResetTool();
        link.host?.Changed();
      }
    }

    // Clicks the item as a click on its first link does (on no link when it has none).
    public void PerformClick()
    {
      PerformClick(links.Count > 0 ? links[0] : null);
    }

    internal void PerformClick(BarItemLink link)
    {
      if (!enabled)
        return;
      BarSelectionInfo selection = manager?.SelectionInfo;
      selection?.Press(link);
      try
      {
        OnClick(link);
      }
      finally
      {
        selection?.Release(link);
      }
    }

    internal virtual void OnClick(BarItemLink link)
    {
      RaiseItemClick(link);
    }

    internal void RaiseItemClick(BarItemLink link)
    {
      ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        foreach (BarItemLink link in links.ToArray())
          link.host?.Links.Remove(link);
        manager?.Items.Remove(this);
      }
      base.Dispose(disposing);
    }
  }
}
