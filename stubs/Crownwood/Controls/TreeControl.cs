// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
  // Painted, scrollable tree with expand boxes, optional check boxes and images. Ctrl+click and
  // Shift+click select several nodes (SelectedNodes); with LabelEdit a node's text can be edited
  // in place (Node.BeginEdit); pressing the left button on a node and moving raises NodeDrag.
  [ToolboxItem(false)]
  public class TreeControl : ScrollableControl
  {
    private const int Indent = 16;
    private readonly NodeCollection nodes;
    private readonly List<Node> rows = new List<Node>();
    private readonly List<int> depths = new List<int>();
    private Node selectedNode;
    private TreeBorderStyle borderStyle = TreeBorderStyle.Solid;
    private ImageList imageList;

    private readonly List<Node> selectedNodes = new List<Node>();
    private TextBox editBox;
    private Node editNode;
    private Node dragNode;
    private Rectangle dragBox = Rectangle.Empty;

    public event NodeEventHandler AfterSelect;
    public event NodeEventHandler AfterCheck;
    public event CancelNodeEventHandler BeforeExpand;
    public event CancelNodeEventHandler BeforeCollapse;
    public event NodeEventHandler AfterExpand;
    public event NodeEventHandler AfterCollapse;
    public event LabelEditEventHandler BeforeLabelEdit;
    public event LabelEditEventHandler AfterLabelEdit;
    public event EventHandler AfterSelectionChanged;
    public event StartDragEventHandler NodeDrag;

    public TreeControl()
    {
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
      nodes = new NodeCollection(null, this);
      BackColor = SystemColors.Window;
      AutoScroll = true;
      TabStop = true;
      DoubleClickExpand = ClickExpandAction.Toggle;
      ImageIndex = SelectedImageIndex = -1;
    }

    public NodeCollection Nodes { get { return nodes; } }

    // Setting it makes the node the only selected one.
    public Node SelectedNode
    {
      get { return selectedNode; }
      set
      {
        bool selectionChanged = selectedNodes.Count != (value == null ? 0 : 1) || (value != null && !selectedNodes.Contains(value));
        selectedNodes.Clear();
        if (value != null)
          selectedNodes.Add(value);
        if (selectedNode != value)
        {
          selectedNode = value;
          Invalidate();
          if (value != null)
            OnAfterSelect(value);
        }
        if (selectionChanged)
          OnAfterSelectionChanged();
      }
    }

    // The selected nodes, the last clicked one (SelectedNode) included.
    public IList<Node> SelectedNodes { get { return selectedNodes.AsReadOnly(); } }

    private void OnAfterSelectionChanged()
    {
      Invalidate();
      if (AfterSelectionChanged != null)
        AfterSelectionChanged(this, EventArgs.Empty);
    }

    // Ctrl adds or removes the node, Shift selects the shown rows from the current node to it.
    private void SelectWithModifiers(Node node, Keys modifiers)
    {
      if ((modifiers & Keys.Control) != 0)
      {
        if (selectedNodes.Remove(node))
        {
          if (selectedNode == node)
            selectedNode = selectedNodes.Count > 0 ? selectedNodes[selectedNodes.Count - 1] : null;
        }
        else
        {
          selectedNodes.Add(node);
          selectedNode = node;
          OnAfterSelect(node);
        }
        OnAfterSelectionChanged();
      }
      else if ((modifiers & Keys.Shift) != 0 && selectedNode != null)
      {
        int a = rows.IndexOf(selectedNode), b = rows.IndexOf(node);
        selectedNodes.Clear();
        for (int i = Math.Min(a, b); i <= Math.Max(a, b); i++)
          if (i >= 0)
            selectedNodes.Add(rows[i]);
        OnAfterSelectionChanged();
      }
      else
        SelectedNode = node;
    }

    internal bool OnBeforeExpandCollapse(Node node, bool expanding)
    {
      CancelNodeEventArgs e = new CancelNodeEventArgs(node);
      CancelNodeEventHandler handler = expanding ? BeforeExpand : BeforeCollapse;
      if (handler != null)
        handler(this, e);
      return !e.Cancel;
    }

    internal void OnAfterExpandCollapse(Node node)
    {
      NodeEventHandler handler = node.Expanded ? AfterExpand : AfterCollapse;
      if (handler != null)
        handler(this, new NodeEventArgs(node));
    }

    #region label editing
    internal void BeginEdit(Node node)
    {
      if (!LabelEdit || editBox != null)
        return;
      LabelEditEventArgs before = new LabelEditEventArgs(node, node.Text);
      if (BeforeLabelEdit != null)
        BeforeLabelEdit(this, before);
      if (before.Cancel)
        return;
      EnsureDisplayed(node);
      int row = rows.IndexOf(node);
      if (row < 0)
        return;
      editNode = node;
      editBox = new TextBox();
      editBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      editBox.Font = Font;
      editBox.Text = node.Text;
      int x = AutoScrollPosition.X + TextOffset(node, depths[row]);
      editBox.Bounds = new Rectangle(x, AutoScrollPosition.Y + row * RowHeight, Math.Max(60, ClientSize.Width - x - 2), RowHeight);
      editBox.KeyDown += EditBox_KeyDown;
      editBox.LostFocus += delegate { EndEdit(false); };
      Controls.Add(editBox);
      editBox.Focus();
      editBox.SelectAll();
    }

    private void EditBox_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
      {
        e.Handled = e.SuppressKeyPress = true;
        EndEdit(e.KeyCode == Keys.Escape);
      }
    }

    // Ends the edit: the typed text (or null when abandoned) goes to AfterLabelEdit; the node
    // takes it unless a handler cancelled or set the node's text itself.
    private void EndEdit(bool abandon)
    {
      TextBox box = editBox;
      Node node = editNode;
      if (box == null)
        return;
      editBox = null;
      editNode = null;
      string text = node.Text;
      LabelEditEventArgs after = new LabelEditEventArgs(node, abandon ? null : box.Text);
      Controls.Remove(box);
      box.Dispose();
      if (AfterLabelEdit != null)
        AfterLabelEdit(this, after);
      if (!after.Cancel && after.Label != null && node.Text == text)
        node.Text = after.Label;
      Focus();
    }
    #endregion

    public TreeBorderStyle BorderStyle
    {
      get { return borderStyle; }
      set { borderStyle = value; Invalidate(); }
    }

    public SelectMode SelectMode { get; set; }
    /// <summary>
    /// LineVisibility is only stored in this stub, which never draws connecting lines, while
    /// DotNetMagic's TreeControl draws them where this setting allows.
    /// </summary>
    public LineBoxVisibility LineVisibility { get; set; }
    public LineBoxVisibility BoxVisibility { get; set; } = LineBoxVisibility.Everywhere;
    public Indents BorderIndent { get; } = new Indents();

    public ImageList ImageList
    {
      get { return imageList; }
      set { imageList = value; NodesChanged(); }
    }

    public ClickExpandAction DoubleClickExpand { get; set; }
    public bool AutoEdit { get; set; }
    public bool LabelEdit { get; set; }
    public bool IgnoreEnsureDisplayedH { get; set; }
    public int ImageIndex { get; set; }
    public int SelectedImageIndex { get; set; }
    public Node FocusNode { get; set; }
    /// <summary>
    /// The hot colours are only stored in this stub, so a node under the mouse paints like any
    /// other, while DotNetMagic paints it in these colours.
    /// </summary>
    public Color HotBackColor { get; set; }
    public Color HotForeColor { get; set; }
    public Color SelectedNoFocusBackColor { get; set; }

    private int RowHeight
    {
      get { return Math.Max(Font.Height, imageList != null ? imageList.ImageSize.Height : 16) + 3; }
    }

    public virtual void OnAfterSelect(Node node)
    {
      if (AfterSelect != null)
        AfterSelect(this, new NodeEventArgs(node));
    }

    public virtual void OnAfterCheck(Node node)
    {
      if (AfterCheck != null)
        AfterCheck(this, new NodeEventArgs(node));
    }

    public void ExpandAll()
    {
      SetExpanded(nodes, true);
    }

    public void CollapseAll()
    {
      SetExpanded(nodes, false);
    }

    private static void SetExpanded(NodeCollection collection, bool expanded)
    {
      foreach (Node node in collection)
      {
        node.Expanded = expanded;
        SetExpanded(node.Nodes, expanded);
      }
    }

    public Node GetNodeAt(Point point)
    {
      return GetNodeAt(point.X, point.Y);
    }

    public Node GetNodeAt(int x, int y)
    {
      int row = (y - AutoScrollPosition.Y) / RowHeight;
      return y >= 0 && row >= 0 && row < rows.Count ? rows[row] : null;
    }

    // Expands the ancestors of the node and scrolls it into view.
    public void EnsureDisplayed(Node node)
    {
      for (Node parent = node.Parent; parent != null; parent = parent.Parent)
        parent.Expanded = true;
      int row = rows.IndexOf(node);
      if (row < 0)
        return;
      int top = row * RowHeight, scroll = -AutoScrollPosition.Y;
      if (top < scroll)
        scroll = top;
      else if (top + RowHeight > scroll + ClientSize.Height)
        scroll = top + RowHeight - ClientSize.Height;
      AutoScrollPosition = new Point(IgnoreEnsureDisplayedH ? -AutoScrollPosition.X : 0, Math.Max(0, scroll));
      Invalidate();
    }

    private int updateCount;

    // Between BeginUpdate and EndUpdate node changes are not laid out or painted.
    public void BeginUpdate()
    {
      updateCount++;
    }

    public void EndUpdate()
    {
      if (updateCount > 0 && --updateCount == 0)
        NodesChanged();
    }

    internal void NodesChanged()
    {
      if (updateCount > 0)
        return;
      rows.Clear();
      depths.Clear();
      AddRows(nodes, 0);
      int width = 0;
      for (int i = 0; i < rows.Count; i++)
        width = Math.Max(width, TextOffset(rows[i], depths[i]) + TextRenderer.MeasureText(rows[i].Text, Font).Width + 4);
      AutoScrollMinSize = new Size(width, rows.Count * RowHeight);
      Invalidate();
    }

    internal void NodeRemoved(Node node)
    {
      for (Node n = selectedNode; n != null; n = n.Parent)
        if (n == node)
        {
          selectedNode = null;
          break;
        }
      selectedNodes.RemoveAll(delegate(Node selected)
      {
        for (Node n = selected; n != null; n = n.Parent)
          if (n == node)
            return true;
        return false;
      });
    }

    private void AddRows(NodeCollection collection, int depth)
    {
      foreach (Node node in collection)
        if (node.Visible)
        {
          rows.Add(node);
          depths.Add(depth);
          if (node.Expanded)
            AddRows(node.Nodes, depth + 1);
        }
    }

    private static bool HasVisibleChildren(Node node)
    {
      foreach (Node child in node.Nodes)
        if (child.Visible)
          return true;
      return false;
    }

    private bool HasCheckBox(Node node)
    {
      return node.CheckStates != NodeCheckStates.None;
    }

    private int TextOffset(Node node, int depth)
    {
      int x = 4 + depth * Indent + Indent;
      if (HasCheckBox(node))
        x += 16;
      if (NodeImage(node) != null)
        x += 18;
      return x;
    }

    private Image NodeImage(Node node)
    {
      int index = node == selectedNode && node.SelectedImageIndex >= 0 ? node.SelectedImageIndex : node.ImageIndex;
      if (index < 0)
        index = node == selectedNode && SelectedImageIndex >= 0 ? SelectedImageIndex : ImageIndex;
      return imageList != null && index >= 0 && index < imageList.Images.Count ? imageList.Images[index] : null;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      Graphics g = e.Graphics;
      int h = RowHeight;
      Point offset = AutoScrollPosition;
      for (int i = 0; i < rows.Count; i++)
      {
        int y = offset.Y + i * h;
        if (y + h < 0 || y > ClientSize.Height)
          continue;
        Node node = rows[i];
        int x = offset.X + 4 + depths[i] * Indent;
        if (HasVisibleChildren(node) && BoxVisibility != LineBoxVisibility.Nowhere)
        {
          Rectangle box = new Rectangle(x + 3, y + (h - 9) / 2, 8, 8);
          g.DrawRectangle(SystemPens.ControlDark, box);
          g.DrawLine(SystemPens.ControlText, box.Left + 2, box.Top + 4, box.Right - 2, box.Top + 4);
          if (!node.Expanded)
            g.DrawLine(SystemPens.ControlText, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
        }
        x += Indent;
        if (HasCheckBox(node))
        {
          System.Windows.Forms.CheckState state = node.CheckState == CheckState.Checked ? System.Windows.Forms.CheckState.Checked
            : node.CheckState == CheckState.Mixed ? System.Windows.Forms.CheckState.Indeterminate : System.Windows.Forms.CheckState.Unchecked;
          ControlPaint.DrawCheckBox(g, new Rectangle(x, y + (h - 13) / 2, 13, 13), state == System.Windows.Forms.CheckState.Checked ? ButtonState.Checked : state == System.Windows.Forms.CheckState.Indeterminate ? ButtonState.Checked | ButtonState.Inactive : ButtonState.Normal);
          x += 16;
        }
        Image image = NodeImage(node);
        if (image != null)
        {
          g.DrawImage(image, new Rectangle(x, y + (h - 16) / 2, 16, 16));
          x += 18;
        }
        Size textSize = TextRenderer.MeasureText(node.Text, Font);
        Rectangle textRect = SelectMode == SelectMode.CompleteRow
          ? new Rectangle(0, y, Math.Max(ClientSize.Width, x + textSize.Width + 2), h)
          : new Rectangle(x, y, textSize.Width + 2, h);
        Color fore = ForeColor;
        if (selectedNodes.Contains(node))
        {
          Color back = Focused ? SystemColors.Highlight : (SelectedNoFocusBackColor.IsEmpty ? SystemColors.Control : SelectedNoFocusBackColor);
          using (Brush brush = new SolidBrush(back))
            g.FillRectangle(brush, textRect);
          if (Focused)
            fore = SystemColors.HighlightText;
        }
        TextRenderer.DrawText(g, node.Text, Font, new Rectangle(x, y, textSize.Width + 2, h), fore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPrefix);
      }
      if (borderStyle != TreeBorderStyle.None)
        ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (!Focused)
        Focus();
      int row = (e.Y - AutoScrollPosition.Y) / RowHeight;
      if (row >= 0 && row < rows.Count && e.Y >= 0)
      {
        Node node = rows[row];
        int x = e.X - AutoScrollPosition.X - 4 - depths[row] * Indent;
        if (x >= 0 && x < Indent && HasVisibleChildren(node))
          node.Toggle();
        else if (x >= Indent && x < Indent + 16 && HasCheckBox(node) && e.Button == MouseButtons.Left)
          node.Checked = !node.Checked;
        else
        {
          if (e.Button == MouseButtons.Left)
            SelectWithModifiers(node, ModifierKeys);
          else if (!selectedNodes.Contains(node))
            SelectedNode = node;
          if (e.Button == MouseButtons.Left)
          {
            dragNode = node;
            Size drag = SystemInformation.DragSize;
            dragBox = new Rectangle(e.X - drag.Width / 2, e.Y - drag.Height / 2, drag.Width, drag.Height);
          }
        }
      }
      base.OnMouseDown(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      if (dragNode != null && (e.Button & MouseButtons.Left) != 0 && !dragBox.Contains(e.Location))
      {
        Node node = dragNode;
        dragNode = null;
        if (NodeDrag != null)
          NodeDrag(this, new StartDragEventArgs(node));
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      dragNode = null;
    }

    protected override void OnDoubleClick(EventArgs e)
    {
      base.OnDoubleClick(e);
      Node node = GetNodeAt(PointToClient(MousePosition));
      if (node == null)
        return;
      if (DoubleClickExpand == ClickExpandAction.Toggle)
        node.Toggle();
      else if (DoubleClickExpand == ClickExpandAction.Expand)
        node.Expand();
    }

    protected override bool IsInputKey(Keys keyData)
    {
      switch (keyData & Keys.KeyCode)
      {
        case Keys.Up:
        case Keys.Down:
        case Keys.Left:
        case Keys.Right:
          return true;
      }
      return base.IsInputKey(keyData);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      if (e.Handled || rows.Count == 0)
        return;
      int row = selectedNode == null ? -1 : rows.IndexOf(selectedNode);
      Node node = row >= 0 ? rows[row] : null;
      switch (e.KeyCode)
      {
        case Keys.Up:
          SelectRow(row <= 0 ? 0 : row - 1);
          break;
        case Keys.Down:
          SelectRow(row + 1 >= rows.Count ? rows.Count - 1 : row + 1);
          break;
        case Keys.Left:
          if (node != null && node.Expanded && HasVisibleChildren(node))
            node.Collapse();
          else if (node != null && node.Parent != null)
            SelectRow(rows.IndexOf(node.Parent));
          break;
        case Keys.Right:
          if (node != null && !node.Expanded && HasVisibleChildren(node))
            node.Expand();
          break;
        default:
          return;
      }
      e.Handled = true;
    }

    private void SelectRow(int row)
    {
      if (row < 0 || row >= rows.Count)
        return;
      SelectedNode = rows[row];
      EnsureDisplayed(rows[row]);
    }

    protected override void OnGotFocus(EventArgs e)
    {
      base.OnGotFocus(e);
      Invalidate();
    }

    protected override void OnLostFocus(EventArgs e)
    {
      base.OnLostFocus(e);
      Invalidate();
    }

    protected override void OnFontChanged(EventArgs e)
    {
      base.OnFontChanged(e);
      NodesChanged();
    }
  }
}
