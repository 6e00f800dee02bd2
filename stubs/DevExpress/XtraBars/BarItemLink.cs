// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
  // One appearance of an item in a bar, sub menu or popup menu; it owns the tool strip item
  // shown there.
  public class BarItemLink
  {
    readonly BarItem item;
    internal LinkHost host;
    bool beginGroup;
    bool visible = true;
    string userCaption = "";
    int userWidth;
    BarItemPaintStyle userPaintStyle = BarItemPaintStyle.Standard;
    ToolStripItem tool;
    LinkPlace toolPlace;
    ToolStripSeparator separator;

    internal BarItemLink(BarItem item)
    {
      this.item = item;
    }

    public BarItem Item => item;

    public bool BeginGroup
    {
      get { return beginGroup; }
      set
      {
        if (beginGroup == value)
          return;
        beginGroup = value;
        host?.Changed();
      }
    }

    public bool Visible
    {
      get { return visible; }
      set
      {
        if (visible == value)
          return;
        visible = value;
        host?.Changed();
      }
    }

    public string UserCaption
    {
      get { return userCaption; }
      set
      {
        userCaption = value ?? "";
        Update();
      }
    }

    public int UserWidth
    {
      get { return userWidth; }
      set
      {
        userWidth = value;
        Update();
      }
    }

    public BarItemPaintStyle UserPaintStyle
    {
      get { return userPaintStyle; }
      set
      {
        userPaintStyle = value;
        Update();
      }
    }

    // Puts the keyboard focus into the link (the editor of an edit item).
    public void Focus()
    {
      BarEditItem edit = item as BarEditItem;
      if (edit != null)
        edit.FocusEditor(this);
      else
        tool?.Select();
    }

    public Rectangle ScreenBounds
    {
      get
      {
        ToolStrip owner = tool?.Owner;
        if (owner == null || !owner.IsHandleCreated || !tool.Available)
          return Rectangle.Empty;
        return owner.RectangleToScreen(tool.Bounds);
      }
    }

    internal bool IsShown => visible && item.Visibility != BarItemVisibility.Never;

    internal string Caption => userCaption.Length > 0 ? userCaption : item.Caption;

    internal BarItemPaintStyle PaintStyle => userPaintStyle != BarItemPaintStyle.Standard ? userPaintStyle : item.PaintStyle;

    internal ToolStripItem Tool => tool;

    internal ToolStripSeparator Separator => separator ?? (separator = new ToolStripSeparator());

    internal ToolStripItem GetToolItem(LinkPlace place)
    {
      if (tool == null || toolPlace != place)
      {
        ResetTool();
        toolPlace = place;
        tool = item.CreateToolItem(this, place);
        item.UpdateToolItem(this, tool, place);
      }
      return tool;
    }

    internal void Update()
    {
      if (tool != null)
        item.UpdateToolItem(this, tool, toolPlace);
    }

    internal void ResetTool()
    {
      if (tool == null)
        return;
      ToolStripItem old = tool;
      tool = null;
      old.Dispose();
    }

    internal void Detach()
    {
      host = null;
      ResetTool();
      separator?.Dispose();
      separator = null;
    }
  }
}
