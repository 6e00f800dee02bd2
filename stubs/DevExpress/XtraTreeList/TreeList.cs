// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
  // A grid whose rows form a tree. Its DataSource is an IVirtualTreeListData object: the rows are
  // that object's children (and theirs, shown indented under an expand box), and each cell is
  // read from and written to its row's object. Cells open their column's editor for editing.
  // Without a data source the nodes are appended one by one (AppendNode, unbound mode); with
  // OptionsView.ShowCheckBoxes each node has a check box before it.
  public class TreeList : Control, ISupportInitialize
  {
    // A data object of a virtual tree: it gives its child objects and its cell values, and takes edits.
    public interface IVirtualTreeListData
    {
      void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info);
      void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info);
      void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info);
    }

    const int Indent = 16, ImageWidth = 18, CheckWidth = 16;
    readonly TreeListNodes nodes = new TreeListNodes();
    readonly List<TreeListNode> rows = new List<TreeListNode>();
    readonly VScrollBar vScroll = new VScrollBar { Dock = DockStyle.Right, Visible = false };
    object dataSource;
    TreeListNode focusedNode, editNode;
    TreeListColumn focusedColumn, editColumn;
    BaseEdit editor;
    BorderStyles borderStyle;
    bool rowsValid, posting;
    int initCount, updateCount, unboundLoadCount;
    readonly List<TreeListNode> selection = new List<TreeListNode>();
    string incrementalText = string.Empty;
    DateTime incrementalTime;

    public TreeList()
    {
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
      BackColor = SystemColors.Window;
      Columns = new TreeListColumnCollection(this);
      vScroll.ValueChanged += (s, e) => { HideEditor(); Invalidate(); };
      Controls.Add(vScroll);
    }

    public TreeListColumnCollection Columns { get; private set; }
    public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
    public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();
    public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
    public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
    public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
    public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
    public object StateImageList { get; set; }
    public TreeListNodes Nodes { get { return nodes; } }
    public BorderStyles BorderStyle { get { return borderStyle; } set { borderStyle = value; Invalidate(); } }

    public event GetStateImageEventHandler GetStateImage;
    public event ValidateNodeEventHandler ValidateNode;
    public event GetCustomNodeCellEditEventHandler CustomNodeCellEdit;
    public event CustomDrawNodeCellEventHandler CustomDrawNodeCell;
    public event NodeEventHandler AfterFocusNode;
    public event BeforeExpandEventHandler BeforeExpand;
    // Raised after the user changed a node's check box.
    public event NodeEventHandler AfterCheckNode;

    internal bool RaiseBeforeExpand(TreeListNode node)
    {
      BeforeExpandEventArgs e = new BeforeExpandEventArgs(node);
      BeforeExpand?.Invoke(this, e);
      return e.CanExpand;
    }

    #region unbound mode
    // Appends a node under parentNode (null: at the top); nodeData is the first column's value,
    // or an object[] of the values of the columns in order.
    public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
    {
      TreeListNode node = new TreeListNode(this, parentNode, nodeData, true);
      object[] cells = nodeData as object[];
      if (cells != null)
        for (int i = 0; i < cells.Length && i < Columns.Count; i++)
          node.SetValue(Columns[i], cells[i]);
      else if (Columns.Count > 0)
        node.SetValue(Columns[0], nodeData);
      (parentNode == null ? nodes : parentNode.Nodes).Add(node);
      if (unboundLoadCount == 0)
        OnNodesChanged();
      return node;
    }

    public void BeginUnboundLoad() { unboundLoadCount++; }
    public void EndUnboundLoad() { if (--unboundLoadCount == 0) OnNodesChanged(); }

    public void ClearNodes()
    {
      HideEditor();
      nodes.Clear();
      selection.Clear();
      focusedNode = null;
      OnNodesChanged();
    }
    #endregion

    public void BeginUpdate() { updateCount++; }
    public void EndUpdate() { if (--updateCount == 0) { OnNodesChanged(); } }

    public TreeListColumn FocusedColumn
    {
      get { return focusedColumn; }
      set { if (value != focusedColumn && CloseEditor()) { focusedColumn = value; Invalidate(); } }
    }

    public TreeListColumn GetColumnByVisibleIndex(int visibleIndex)
    {
      List<TreeListColumn> visible = VisibleColumns;
      return visibleIndex >= 0 && visibleIndex < visible.Count ? visible[visibleIndex] : null;
    }

    // Sets each column's width (but FixedWidth ones) to what its widest shown cell needs.
    public void BestFitColumns()
    {
      using (Graphics g = CreateGraphics())
        foreach (TreeListColumn column in VisibleColumns)
        {
          if (column.OptionsColumn.FixedWidth)
            continue;
          int width = TextRenderer.MeasureText(g, column.Caption, Font).Width + 8;
          foreach (TreeListNode node in Rows)
          {
            object value = node.GetValue(column);
            string text = GetEditItem(node, column, value).GetDisplayText(value);
            width = Math.Max(width, TextIndent(node, column) + TextRenderer.MeasureText(g, text, Font).Width + 8);
          }
          column.Width = Math.Max(column.MinWidth, width);
        }
    }

    #region selection
    internal bool IsNodeSelected(TreeListNode node)
    {
      return OptionsSelection.MultiSelect ? selection.Contains(node) : node != null && node == focusedNode;
    }

    // Moving the focus by keys makes the focused node the selection.
    void SelectFocused()
    {
      if (!OptionsSelection.MultiSelect || focusedNode == null)
        return;
      selection.Clear();
      selection.Add(focusedNode);
      Invalidate();
    }

    // A click selects the node (Ctrl adds or removes it, Shift selects the rows from the focused one).
    void SelectOnClick(TreeListNode node, Keys modifiers)
    {
      if (!OptionsSelection.MultiSelect)
        return;
      if ((modifiers & Keys.Control) != 0)
      {
        if (!selection.Remove(node))
          selection.Add(node);
      }
      else if ((modifiers & Keys.Shift) != 0 && focusedNode != null)
      {
        List<TreeListNode> all = Rows;
        int a = all.IndexOf(focusedNode), b = all.IndexOf(node);
        selection.Clear();
        for (int i = Math.Min(a, b); i <= Math.Max(a, b); i++)
          if (i >= 0) selection.Add(all[i]);
      }
      else
      {
        selection.Clear();
        selection.Add(node);
      }
      Invalidate();
    }
    #endregion

    // The user's click on a node's check box: Unchecked becomes Checked, Checked Unchecked, and
    // Indeterminate stays so with AllowIndeterminateCheckState (else it becomes Checked).
    void ToggleCheck(TreeListNode node)
    {
      switch (node.CheckState)
      {
        case CheckState.Unchecked: node.CheckState = CheckState.Checked; break;
        case CheckState.Checked: node.CheckState = CheckState.Unchecked; break;
        default: node.CheckState = OptionsBehavior.AllowIndeterminateCheckState ? CheckState.Indeterminate : CheckState.Checked; break;
      }
      AfterCheckNode?.Invoke(this, new NodeEventArgs(node));
    }

    public object DataSource
    {
      get { return dataSource; }
      set { dataSource = value; RefreshDataSource(); }
    }

    internal static IEnumerable GetChildren(IVirtualTreeListData source)
    {
      VirtualTreeGetChildNodesInfo info = new VirtualTreeGetChildNodesInfo(source);
      source.VirtualTreeGetChildNodes(info);
      return (IEnumerable)info.Children ?? new object[0];
    }

    // Asks the data source for all rows again; expanded rows stay expanded, the focus stays on the same row number.
    public virtual void RefreshDataSource()
    {
      if (!posting)
        HideEditor();
      int focusedRow = Rows.IndexOf(focusedNode);
      List<string> expanded = new List<string>();
      CollectExpanded(nodes, "", expanded);
      nodes.Clear();
      IVirtualTreeListData root = dataSource as IVirtualTreeListData;
      if (root != null)
        foreach (object child in GetChildren(root))
          nodes.Add(new TreeListNode(this, null, child));
      RestoreExpanded(nodes, "", expanded);
      OnNodesChanged();
      focusedNode = null;
      List<TreeListNode> all = Rows;
      SetFocusedNode(all.Count == 0 ? null : all[Math.Max(0, Math.Min(focusedRow, all.Count - 1))]);
    }

    static void CollectExpanded(TreeListNodes list, string path, List<string> result)
    {
      for (int i = 0; i < list.Count; i++)
        if (list[i].Expanded)
        {
          result.Add(path + i);
          CollectExpanded(list[i].Nodes, path + i + "/", result);
        }
    }

    static void RestoreExpanded(TreeListNodes list, string path, List<string> expanded)
    {
      for (int i = 0; i < list.Count; i++)
        if (expanded.Contains(path + i))
        {
          list[i].Expanded = true;
          RestoreExpanded(list[i].Nodes, path + i + "/", expanded);
        }
    }

    public void ExpandAll()
    {
      Stack<TreeListNode> stack = new Stack<TreeListNode>(nodes);
      while (stack.Count > 0)
      {
        TreeListNode node = stack.Pop();
        node.Expanded = true;
        foreach (TreeListNode child in node.Nodes)
          stack.Push(child);
      }
    }

    public TreeListNode FocusedNode { get { return focusedNode; } set { SetFocusedNode(value); } }

    public void SetFocusedNode(TreeListNode node)
    {
      if (node == focusedNode || !CloseEditor())
        return;
      for (TreeListNode parent = node == null ? null : node.ParentNode; parent != null; parent = parent.ParentNode)
        parent.Expanded = true;
      focusedNode = node;
      int row = Rows.IndexOf(node);
      if (row >= 0 && row < vScroll.Value)
        vScroll.Value = row;
      else if (row >= vScroll.Value + VisibleRowCount)
        vScroll.Value = Math.Min(Math.Max(0, row - VisibleRowCount + 1), Math.Max(0, vScroll.Maximum));
      Invalidate();
      AfterFocusNode?.Invoke(this, new NodeEventArgs(node));
    }

    internal void OnNodesChanged()
    {
      rowsValid = false;
      if (updateCount > 0 || unboundLoadCount > 0)
        return;
      UpdateScrollBar();
      Invalidate();
    }

    internal void OnColumnsChanged()
    {
      if (initCount == 0)
        Invalidate();
    }

    public void BeginInit() { initCount++; }
    public void EndInit() { if (--initCount == 0) Invalidate(); }

    // The rows shown: every node whose parents are all expanded, in tree order.
    List<TreeListNode> Rows
    {
      get
      {
        if (!rowsValid)
        {
          rows.Clear();
          AddRows(nodes);
          rowsValid = true;
        }
        return rows;
      }
    }

    void AddRows(TreeListNodes list)
    {
      foreach (TreeListNode node in list)
      {
        rows.Add(node);
        if (node.Expanded)
          AddRows(node.Nodes);
      }
    }

    #region layout
    int RowHeight { get { return Font.Height + 6; } }
    int HeaderHeight { get { return OptionsView.ShowColumns ? RowHeight + 2 : 0; } }
    int VisibleRowCount { get { return Math.Max(1, (ClientSize.Height - HeaderHeight) / RowHeight); } }

    List<TreeListColumn> VisibleColumns
    {
      get
      {
        List<TreeListColumn> result = new List<TreeListColumn>();
        foreach (TreeListColumn c in Columns)
          if (c.Visible)
            result.Add(c);
        result.Sort((a, b) => a.VisibleIndex != b.VisibleIndex ? a.VisibleIndex.CompareTo(b.VisibleIndex) : Columns.IndexOf(a).CompareTo(Columns.IndexOf(b)));
        return result;
      }
    }

    // The columns share the width of the control in proportion to their Width.
    List<KeyValuePair<TreeListColumn, Rectangle>> ColumnBounds()
    {
      // The columns always share the full width here, so there is never a horizontal scroll;
      // DevExpress does this only while OptionsView.AutoWidth is on, which is its default.
      List<TreeListColumn> visible = VisibleColumns;
      List<KeyValuePair<TreeListColumn, Rectangle>> result = new List<KeyValuePair<TreeListColumn, Rectangle>>();
      int total = 0, x = 0, available = ClientSize.Width - (vScroll.Visible ? vScroll.Width : 0);
      foreach (TreeListColumn c in visible)
        total += Math.Max(1, c.Width);
      for (int i = 0; i < visible.Count; i++)
      {
        int w = i == visible.Count - 1 ? available - x : Math.Max(visible[i].MinWidth, Math.Max(1, visible[i].Width) * available / Math.Max(1, total));
        result.Add(new KeyValuePair<TreeListColumn, Rectangle>(visible[i], new Rectangle(x, 0, Math.Max(0, w), RowHeight)));
        x += w;
      }
      return result;
    }

    void UpdateScrollBar()
    {
      int count = Rows.Count, page = VisibleRowCount;
      vScroll.Visible = count > page;
      vScroll.LargeChange = page;
      vScroll.Maximum = Math.Max(0, count - 1);
      if (vScroll.Value > Math.Max(0, count - page))
        vScroll.Value = Math.Max(0, count - page);
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      HideEditor();
      UpdateScrollBar();
    }

    Rectangle CellBounds(TreeListNode node, TreeListColumn column)
    {
      int row = Rows.IndexOf(node) - vScroll.Value;
      if (row < 0 || row >= VisibleRowCount + 1)
        return Rectangle.Empty;
      foreach (KeyValuePair<TreeListColumn, Rectangle> cb in ColumnBounds())
        if (cb.Key == column)
        {
          Rectangle r = cb.Value;
          r.Y = HeaderHeight + row * RowHeight;
          int indent = TextIndent(node, column);
          r.X += indent;
          r.Width -= indent;
          return r;
        }
      return Rectangle.Empty;
    }

    bool IsFirstColumn(TreeListColumn column)
    {
      List<TreeListColumn> visible = VisibleColumns;
      return visible.Count > 0 && visible[0] == column;
    }

    // Room left of a cell's text: in the first column the indentation, expand box and state image.
    int TextIndent(TreeListNode node, TreeListColumn column)
    {
      return IsFirstColumn(column) ? (node.Level + 1) * Indent + (OptionsView.ShowCheckBoxes ? CheckWidth : 0) + (StateImageIndex(node) >= 0 ? ImageWidth : 0) : 0;
    }

    int StateImageIndex(TreeListNode node)
    {
      // Only an ImageList is drawn in this stub; DevExpress also accepts its own image collections
      // as StateImageList, and those give no state image here.
      ImageList images = StateImageList as ImageList;
      if (images == null || !Appearance.Row.Options.UseImage)
        return -1;
      GetStateImageEventArgs e = new GetStateImageEventArgs(node, node.StateImageIndex);
      GetStateImage?.Invoke(this, e);
      return e.NodeImageIndex < images.Images.Count ? e.NodeImageIndex : -1;
    }
    #endregion

    #region painting
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (updateCount > 0)
        return;
      Graphics g = e.Graphics;
      List<KeyValuePair<TreeListColumn, Rectangle>> columns = ColumnBounds();
      List<TreeListNode> all = Rows;
      using (Pen grid = new Pen(SystemColors.ControlLight))
      {
        for (int i = vScroll.Value, y = HeaderHeight; i < all.Count && y < ClientSize.Height; i++, y += RowHeight)
        {
          TreeListNode node = all[i];
          bool rowFocused = OptionsSelection.MultiSelect ? node.Selected : node == focusedNode;
          foreach (KeyValuePair<TreeListColumn, Rectangle> cb in columns)
          {
            bool focused = rowFocused && (!OptionsSelection.InvertSelection || cb.Key == focusedColumn);
            TreeListAppearanceObject look = focused ? Appearance.FocusedRow : Appearance.Row;
            Color back = focused ? (look.Options.UseBackColor ? look.BackColor : (Focused ? SystemColors.Highlight : SystemColors.Control)) : BackColor;
            Color fore = focused && Focused && !look.Options.UseForeColor ? SystemColors.HighlightText : (look.Options.UseForeColor ? look.ForeColor : ForeColor);
            Rectangle cell = new Rectangle(cb.Value.X, y, cb.Value.Width, RowHeight);
            int indent = 0;
            if (IsFirstColumn(cb.Key))
            {
              indent = (node.Level + 1) * Indent;
              if (node.HasChildren)
                DrawExpandBox(g, new Rectangle(cell.X + node.Level * Indent + 3, y + (RowHeight - 9) / 2, 9, 9), node.Expanded);
              if (OptionsView.ShowCheckBoxes)
              {
                ButtonState bs = ButtonState.Flat | (node.CheckState == CheckState.Unchecked ? ButtonState.Normal : ButtonState.Checked);
                if (node.CheckState == CheckState.Indeterminate)
                  bs |= ButtonState.Inactive;
                ControlPaint.DrawCheckBox(g, new Rectangle(cell.X + indent + 1, y + (RowHeight - 13) / 2, 13, 13), bs);
                indent += CheckWidth;
              }
              int image = StateImageIndex(node);
              if (image >= 0)
              {
                g.DrawImage(((ImageList)StateImageList).Images[image], cell.X + indent, y + (RowHeight - 16) / 2, 16, 16);
                indent += ImageWidth;
              }
            }
            Rectangle content = new Rectangle(cell.X + indent, y, Math.Max(0, cell.Width - indent), RowHeight - 1);
            using (Brush b = new SolidBrush(back))
              g.FillRectangle(b, content);
            DrawCell(g, content, node, cb.Key, focused, look, fore);
            if (OptionsView.ShowVertLines)
              g.DrawLine(grid, cell.Right - 1, y, cell.Right - 1, y + RowHeight - 1);
          }
          if (OptionsView.ShowHorzLines)
            g.DrawLine(grid, 0, y + RowHeight - 1, ClientSize.Width, y + RowHeight - 1);
        }
      }
      foreach (KeyValuePair<TreeListColumn, Rectangle> cb in columns)
      {
        if (HeaderHeight == 0)
          break;
        Rectangle h = new Rectangle(cb.Value.X, 0, cb.Value.Width, HeaderHeight);
        g.FillRectangle(SystemBrushes.Control, h);
        ControlPaint.DrawBorder3D(g, h, Border3DStyle.Etched, Border3DSide.Right | Border3DSide.Bottom);
        TextRenderer.DrawText(g, cb.Key.Caption, Font, Rectangle.Inflate(h, -4, 0), SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
      }
      if (borderStyle != BorderStyles.NoBorder)
        ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
    }

    static void DrawExpandBox(Graphics g, Rectangle r, bool expanded)
    {
      g.FillRectangle(SystemBrushes.Window, r);
      g.DrawRectangle(SystemPens.ControlDark, r);
      int mid = r.Y + r.Height / 2, center = r.X + r.Width / 2;
      g.DrawLine(SystemPens.ControlText, r.X + 2, mid, r.Right - 2, mid);
      if (!expanded)
        g.DrawLine(SystemPens.ControlText, center, r.Y + 2, center, r.Bottom - 2);
    }

    void DrawCell(Graphics g, Rectangle r, TreeListNode node, TreeListColumn column, bool focused, TreeListAppearanceObject look, Color fore)
    {
      object value = node.GetValue(column);
      RepositoryItem item = GetEditItem(node, column, value);
      string text = item is RepositoryItemCheckEdit ? string.Empty : item.GetDisplayText(value);
      CustomDrawNodeCellEventArgs e = new CustomDrawNodeCellEventArgs(g, r, node, column, value, text, look, focused);
      CustomDrawNodeCell?.Invoke(this, e);
      if (e.Handled)
        return;
      RepositoryItemCheckEdit check = item as RepositoryItemCheckEdit;
      if (check != null)
      {
        // In this stub an Indeterminate value is drawn as an unchecked box, while the DevExpress
        // check editor shows that state with its own grayed look.
        CheckState state = check.GetStateByValue(value);
        ControlPaint.DrawCheckBox(g, new Rectangle(r.X + (r.Width - 13) / 2, r.Y + (r.Height - 13) / 2, 13, 13),
          ButtonState.Flat | (state == CheckState.Checked ? ButtonState.Checked : ButtonState.Normal));
      }
      else
        TextRenderer.DrawText(g, e.CellText, look.Options.UseFont ? look.Font : Font, Rectangle.Inflate(r, -3, 0), fore,
          TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
    }
    #endregion

    #region editing
    RepositoryItem GetEditItem(TreeListNode node, TreeListColumn column, object value)
    {
      RepositoryItem item = column.ColumnEdit ?? (value is bool || column.UnboundType == DevExpress.XtraTreeList.Data.UnboundColumnType.Boolean ? (RepositoryItem)new RepositoryItemCheckEdit() : new RepositoryItemTextEdit());
      GetCustomNodeCellEditEventArgs e = new GetCustomNodeCellEditEventArgs(node, column, item);
      CustomNodeCellEdit?.Invoke(this, e);
      return e.RepositoryItem ?? item;
    }

    bool CanEdit(TreeListNode node, TreeListColumn column)
    {
      return node != null && column != null && OptionsBehavior.Editable && column.OptionsColumn.AllowEdit;
    }

    internal void SetNodeValue(TreeListNode node, TreeListColumn column, object value)
    {
      IVirtualTreeListData source = node.Data as IVirtualTreeListData;
      if (source == null)
        return;
      object old = node.GetValue(column);
      if (Equals(old, value))
        return;
      source.VirtualTreeSetCellValue(new VirtualTreeSetCellValueInfo(node.Data, column, old, value));
      // In this stub ValidateNode is raised after every cell write and only shows ErrorText. In
      // DevExpress it is raised when the focus leaves a changed node, and Valid set to false keeps
      // the focus on that node.
      ValidateNodeEventArgs e = new ValidateNodeEventArgs(node);
      ValidateNode?.Invoke(this, e);
      if (!e.Valid && !string.IsNullOrEmpty(e.ErrorText))
        MessageBox.Show(this, e.ErrorText, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
      Invalidate();
    }

    // Opens the editor of the focused cell.
    public void ShowEditor()
    {
      if (editor != null || !CanEdit(focusedNode, focusedColumn))
        return;
      Rectangle bounds = CellBounds(focusedNode, focusedColumn);
      if (bounds.IsEmpty)
        return;
      object value = focusedNode.GetValue(focusedColumn);
      RepositoryItem item = GetEditItem(focusedNode, focusedColumn, value);
      if (item is RepositoryItemCheckEdit)
      {
        RepositoryItemCheckEdit check = (RepositoryItemCheckEdit)item;
        TrySetValue(focusedNode, focusedColumn, check.GetValueByState(check.GetStateByValue(value) == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked));
        return;
      }
      editor = item.CreateEditor();
      editor.EditValue = value;
      if (focusedColumn.OptionsColumn.ReadOnly)
        editor.Properties.ReadOnly = true;
      editor.Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
      editNode = focusedNode;
      editColumn = focusedColumn;
      editor.KeyDown += Editor_KeyDown;
      editor.Leave += Editor_Leave;
      Controls.Add(editor);
      editor.Focus();
    }

    void Editor_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Escape) { HideEditor(); Focus(); e.Handled = true; }
      else if (e.KeyCode == Keys.Enter) { if (CloseEditor()) Focus(); e.Handled = true; }
    }

    void Editor_Leave(object sender, EventArgs e)
    {
      if (editor == sender && IsHandleCreated)
        BeginInvoke(new MethodInvoker(() => { if (editor == sender && !editor.ContainsFocus) CloseEditor(); }));
    }

    bool TrySetValue(TreeListNode node, TreeListColumn column, object value)
    {
      try
      {
        posting = true;
        SetNodeValue(node, column, value);
        return true;
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return false;
      }
      finally
      {
        posting = false;
      }
    }

    // Writes the open editor's value into its cell; false when the value was rejected.
    public bool PostEditor()
    {
      return editor == null || TrySetValue(editNode, editColumn, editor.EditValue);
    }

    bool CloseEditor()
    {
      if (!PostEditor())
        return false;
      HideEditor();
      return true;
    }

    void HideEditor()
    {
      BaseEdit e = editor;
      if (e == null)
        return;
      editor = null;
      editNode = null;
      editColumn = null;
      e.KeyDown -= Editor_KeyDown;
      e.Leave -= Editor_Leave;
      Controls.Remove(e);
      e.Dispose();
      Invalidate();
    }
    #endregion

    #region input
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      Focus();
      int row = e.Y < HeaderHeight ? -1 : (e.Y - HeaderHeight) / RowHeight + vScroll.Value;
      if (row < 0 || row >= Rows.Count)
        return;
      TreeListNode node = Rows[row];
      foreach (KeyValuePair<TreeListColumn, Rectangle> cb in ColumnBounds())
      {
        if (e.X < cb.Value.Left || e.X >= cb.Value.Right)
          continue;
        if (IsFirstColumn(cb.Key) && e.X < cb.Value.Left + (node.Level + 1) * Indent)
        {
          if (node.HasChildren && CloseEditor())
            node.Expanded = !node.Expanded;
          return;
        }
        if (IsFirstColumn(cb.Key) && OptionsView.ShowCheckBoxes && e.X < cb.Value.Left + (node.Level + 1) * Indent + CheckWidth)
        {
          if (e.Button == MouseButtons.Left && CloseEditor())
            ToggleCheck(node);
          return;
        }
        SelectOnClick(node, ModifierKeys);
        bool again = node == focusedNode && cb.Key == focusedColumn;
        SetFocusedNode(node);
        if (focusedNode != node)
          return;
        focusedColumn = cb.Key;
        if (e.Button == MouseButtons.Left && (again || GetEditItem(node, cb.Key, node.GetValue(cb.Key)) is RepositoryItemCheckEdit))
          ShowEditor();
        return;
      }
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
      base.OnMouseWheel(e);
      if (vScroll.Visible)
        vScroll.Value = Math.Max(0, Math.Min(vScroll.Maximum - vScroll.LargeChange + 1, vScroll.Value - Math.Sign(e.Delta) * 3));
    }

    protected override bool IsInputKey(Keys keyData)
    {
      switch (keyData & Keys.KeyCode)
      {
        case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right: return true;
      }
      return base.IsInputKey(keyData);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      if (e.Handled)
        return;
      List<TreeListNode> all = Rows;
      int row = all.IndexOf(focusedNode);
      if (focusedColumn == null && VisibleColumns.Count > 0)
        focusedColumn = VisibleColumns[0];
      switch (e.KeyCode)
      {
        case Keys.Up: if (row > 0) { SetFocusedNode(all[row - 1]); SelectFocused(); } break;
        case Keys.Down: if (row + 1 < all.Count) { SetFocusedNode(all[row + 1]); SelectFocused(); } break;
        case Keys.Left: if (focusedNode != null) { if (focusedNode.Expanded) focusedNode.Expanded = false; else if (focusedNode.ParentNode != null) SetFocusedNode(focusedNode.ParentNode); } break;
        case Keys.Right: if (focusedNode != null && focusedNode.HasChildren) focusedNode.Expanded = true; break;
        case Keys.Space:
          if (OptionsView.ShowCheckBoxes && focusedNode != null) ToggleCheck(focusedNode);
          else ShowEditor();
          break;
        case Keys.F2: case Keys.Enter: ShowEditor(); break;
        default: return;
      }
      e.Handled = true;
    }

    // With AllowIncrementalSearch typed letters find the next shown node whose text starts with them.
    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      base.OnKeyPress(e);
      if (e.Handled || !OptionsBehavior.AllowIncrementalSearch || char.IsControl(e.KeyChar) || editor != null)
        return;
      TreeListColumn column = focusedColumn ?? GetColumnByVisibleIndex(0);
      if (column == null)
        return;
      if ((DateTime.Now - incrementalTime).TotalSeconds > 1)
        incrementalText = string.Empty;
      incrementalTime = DateTime.Now;
      incrementalText += e.KeyChar;
      List<TreeListNode> all = Rows;
      int start = Math.Max(0, all.IndexOf(focusedNode));
      for (int k = 0; k < all.Count; k++)
      {
        TreeListNode node = all[(start + k) % all.Count];
        object value = node.GetValue(column);
        string text = GetEditItem(node, column, value).GetDisplayText(value);
        if (text.StartsWith(incrementalText, StringComparison.CurrentCultureIgnoreCase))
        {
          SetFocusedNode(node);
          if (OptionsSelection.MultiSelect) { selection.Clear(); selection.Add(node); }
          break;
        }
      }
      e.Handled = true;
    }

    protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
    protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
    #endregion
  }
}
