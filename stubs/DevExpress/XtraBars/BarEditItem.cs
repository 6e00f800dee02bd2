// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
  // An editor in a bar: each link hosts an editor made from Edit, kept in step with EditValue.
  public class BarEditItem : BarItem
  {
    RepositoryItem edit;
    object editValue;
    int width = 100;
    bool syncing;

    public BarEditItem()
    {
    }

    public BarEditItem(BarManager manager, RepositoryItem edit) : base(manager)
    {
      this.edit = edit;
    }

    public RepositoryItem Edit
    {
      get { return edit; }
      set
      {
        if (edit == value)
          return;
        edit = value;
        Recreate();
      }
    }

    public object EditValue
    {
      get { return editValue; }
      set
      {
        bool changed = !Equals(editValue, value);
        editValue = value;
        foreach (BarItemLink link in links.ToArray())
          SetEditorValue(link, value);
        if (changed)
          EditValueChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    // Raised when the item's value changes (from its editor or in code).
    public event EventHandler EditValueChanged;

    // The item takes the width left free on its bar.
    public bool AutoFillWidth { get; set; }

    public int Width
    {
      get { return width; }
      set
      {
        width = value;
        Update();
      }
    }

    internal override ToolStripItem CreateToolItem(BarItemLink link, LinkPlace place)
    {
      Host host = new Host();
      if (edit != null)
      {
        BaseEdit editor = edit.CreateEditor();
        host.SetEditor(editor);
        editor.EditValue = editValue;
        editor.EditValueChanged += (s, e) =>
        {
          if (!syncing)
            EditValue = editor.EditValue;
        };
        editor.Enter += (s, e) => Activate(link, editor);
        editor.Leave += (s, e) =>
        {
          if (Manager != null && Manager.ActiveEditor == editor)
          {
            Manager.ActiveEditor = null;
            Manager.ActiveEditItemLink = null;
          }
        };
      }
      return new ToolStripControlHost(host) { AutoSize = false };
    }

    internal override void UpdateToolItem(BarItemLink link, ToolStripItem tool, LinkPlace place)
    {
      base.UpdateToolItem(link, tool, place);
      Host host = (Host)((ToolStripControlHost)tool).Control;
      bool showCaption = link.PaintStyle == BarItemPaintStyle.Caption || link.PaintStyle == BarItemPaintStyle.CaptionGlyph || IsMenu(place);
      int editorWidth = link.UserWidth > 0 ? link.UserWidth : width;
      ToolStrip owner = tool.Owner;
      if (AutoFillWidth && owner != null && !IsMenu(place))
      {
        int used = 0;
        foreach (ToolStripItem other in owner.Items)
          if (other != tool && other.Available)
            used += other.Width + other.Margin.Horizontal;
        editorWidth = Math.Max(editorWidth, owner.DisplayRectangle.Width - used - tool.Margin.Horizontal);
      }
      host.Arrange(showCaption ? link.Caption : null, editorWidth);
      tool.Size = host.Size;
    }

    // The focused editor becomes the manager's active one; it gets the item's current list first.
    void Activate(BarItemLink link, BaseEdit editor)
    {
      RepositoryItemComboBox source = edit as RepositoryItemComboBox;
      RepositoryItemComboBox target = editor.Properties as RepositoryItemComboBox;
      if (source != null && target != null && source != target)
      {
        syncing = true;
        try
        {
          target.Items.Assign(source.Items);
        }
        finally
        {
          syncing = false;
        }
      }
      if (Manager != null)
      {
        Manager.ActiveEditor = editor;
        Manager.ActiveEditItemLink = link;
      }
    }

    internal void FocusEditor(BarItemLink link)
    {
      BaseEdit editor = ((link.Tool as ToolStripControlHost)?.Control as Host)?.Editor;
      editor?.Focus();
    }

    void SetEditorValue(BarItemLink link, object value)
    {
      BaseEdit editor = ((link.Tool as ToolStripControlHost)?.Control as Host)?.Editor;
      if (editor == null || Equals(editor.EditValue, value))
        return;
      syncing = true;
      try
      {
        editor.EditValue = value;
      }
      finally
      {
        syncing = false;
      }
    }

    // A caption label and the editor side by side.
    sealed class Host : Panel
    {
      readonly Label label = new Label { AutoSize = true, TextAlign = ContentAlignment.MiddleLeft };

      public Host()
      {
        Controls.Add(label);
        Size = new Size(100, 22);
      }

      public BaseEdit Editor { get; private set; }

      public void SetEditor(BaseEdit editor)
      {
        Editor = editor;
        Controls.Add(editor);
      }

      public void Arrange(string caption, int editorWidth)
      {
        label.Visible = !string.IsNullOrEmpty(caption);
        label.Text = caption?.Replace("&", "") ?? "";
        int x = label.Visible ? label.PreferredWidth + 4 : 0;
        int height = Editor != null ? Math.Max(Editor.Height, 20) : 20;
        label.SetBounds(0, 0, x, height);
        Editor?.SetBounds(x, 0, editorWidth, height);
        Size = new Size(x + editorWidth, height);
      }
    }
  }
}
