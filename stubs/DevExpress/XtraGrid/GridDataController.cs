// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
  // Rows of one view: the bound list, filtered, sorted and grouped. Data rows have handles 0..n-1
  // in display order, group rows -1, -2, ... in the order they appear.
  public class GridDataController
  {
    public class VisibleListSourceRowCollection
    {
      internal List<int> Rows = new List<int>();
      public int Count { get { return Rows.Count; } }
      public int GetRow(int index) { return Rows[index]; }
    }

    public class SelectionController
    {
      internal readonly List<int> Rows = new List<int>();
      public int Count { get { return Rows.Count; } }
      public int[] GetSelectedRows() { return Rows.ToArray(); }
    }

    private readonly ColumnView view;
    private object dataSource;
    private IList list;
    private PropertyDescriptorCollection props = new PropertyDescriptorCollection(null);
    private readonly List<DataColumnInfo> columns = new List<DataColumnInfo>();
    private VisibleListSourceRowCollection visibleRows = new VisibleListSourceRowCollection();
    private readonly List<GroupRowInfo> groups = new List<GroupRowInfo>();
    private readonly List<int> displayRows = new List<int>();
    private bool dirty;
    private int lockUpdate;

    public GridDataController(ColumnView view) { this.view = view; }

    public event EventHandler VisibleRowCountChanged;
    public event ListChangedEventHandler ListChanged;

    public readonly SelectionController Selection = new SelectionController();
    public bool IsReady { get { return list != null; } }
    public int LockUpdate { get { return lockUpdate; } }
    public IComparer ValueComparer { get { return Comparer.Default; } }
    public ColumnView SortClient { get { return view; } }
    public GridDataController FilterHelper { get { return this; } }
    public GridDataController Helper { get { return this; } }
    public VisibleListSourceRowCollection VisibleListSourceRows { get { return visibleRows; } }
    public List<DataColumnInfo> Columns { get { return columns; } }
    public List<GroupRowInfo> GroupInfo { get { return groups; } }
    public IList ListSource { get { return list; } }
    public object DataSource { get { return dataSource; } }
    public int ListSourceRowCount { get { return list == null ? 0 : list.Count; } }
    public int VisibleListSourceRowCount { get { return visibleRows.Count; } }
    public int VisibleCount { get { return displayRows.Count; } }
    public int GroupCount { get; private set; }

    public int GetVisibleListSourceRowCount(VisibleListSourceRowCollection rows) { return rows.Count; }
    public bool IsColumnValid(int columnHandle) { return columnHandle >= 0 && columnHandle < columns.Count; }

    public void SetDataSource(object source)
    {
      IBindingList old = list as IBindingList;
      if (old != null) old.ListChanged -= OnListChanged;
      dataSource = source;
      object src = source;
      if (src is DataSet && ((DataSet)src).Tables.Count > 0) src = ((DataSet)src).Tables[0];
      if (src is IListSource) src = ((IListSource)src).GetList();
      list = src as IList;
      IBindingList bl = list as IBindingList;
      if (bl != null) bl.ListChanged += OnListChanged;
      props = list is ITypedList ? ((ITypedList)list).GetItemProperties(null)
        : list != null && list.Count > 0 && list[0] != null ? TypeDescriptor.GetProperties(list[0])
        : new PropertyDescriptorCollection(null);
      if (props.Count == 0 && list != null)
      {
        Type t = ListItemType(list.GetType());
        if (t != null && t != typeof(object)) props = TypeDescriptor.GetProperties(t);
      }
      columns.Clear();
      foreach (PropertyDescriptor pd in props)
        columns.Add(new DataColumnInfo(pd, columns.Count));
      Selection.Rows.Clear();
      Refresh();
    }

    private static Type ListItemType(Type t)
    {
      foreach (Type i in t.GetInterfaces())
        if (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>)) return i.GetGenericArguments()[0];
      return null;
    }

    private void OnListChanged(object sender, ListChangedEventArgs e)
    {
      if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded || e.ListChangedType == ListChangedType.PropertyDescriptorDeleted
        || e.ListChangedType == ListChangedType.PropertyDescriptorChanged)
      {
        SetDataSource(dataSource);
        return;
      }
      Refresh();
      if (ListChanged != null) ListChanged(this, e);
    }

    public int GetColumnHandle(string fieldName)
    {
      if (string.IsNullOrEmpty(fieldName)) return -1;
      for (int i = 0; i < columns.Count; i++)
        if (string.Equals(columns[i].Name, fieldName, StringComparison.OrdinalIgnoreCase)) return i;
      return -1;
    }

    public object GetRowValue(int listSourceRow, int columnHandle)
    {
      if (list == null || listSourceRow < 0 || listSourceRow >= list.Count || !IsColumnValid(columnHandle)) return null;
      return columns[columnHandle].PropertyDescriptor.GetValue(list[listSourceRow]);
    }

    public object GetListSourceRowValue(int listSourceRow, int columnHandle) { return GetRowValue(listSourceRow, columnHandle); }

    public void SetRowValue(int listSourceRow, int columnHandle, object value)
    {
      if (list == null || listSourceRow < 0 || listSourceRow >= list.Count || !IsColumnValid(columnHandle)) return;
      object row = list[listSourceRow];
      DataRowView drv = row as DataRowView;
      if (drv != null)
      {
        DataColumn dc = drv.Row.Table.Columns[columns[columnHandle].Name];
        if (dc != null) { drv.Row[dc] = value == null ? DBNull.Value : value; return; }
      }
      PropertyDescriptor pd = columns[columnHandle].PropertyDescriptor;
      if (value != null && !pd.PropertyType.IsInstanceOfType(value))
      {
        Type t = Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType;
        try { value = Convert.ChangeType(value, t); } catch (Exception) { }
      }
      pd.SetValue(row, value);
      IEditableObject eo = row as IEditableObject;
      if (eo != null) eo.EndEdit();
      if (!(list is IBindingList)) Refresh();
    }

    public object GetListSourceRow(int listSourceRow)
    {
      return list == null || listSourceRow < 0 || listSourceRow >= list.Count ? null : list[listSourceRow];
    }

    public void BeginUpdate() { lockUpdate++; }
    public void EndUpdate() { if (lockUpdate > 0 && --lockUpdate == 0) Refresh(); }
    public void CancelUpdate() { if (lockUpdate > 0) lockUpdate--; }

    // Rebuilds filter, sort and groups; while locked the work waits for EndUpdate.
    public void Refresh()
    {
      if (lockUpdate > 0) { dirty = true; return; }
      dirty = false;
      int oldCount = displayRows.Count;
      Dictionary<string, bool> expanded = new Dictionary<string, bool>();
      foreach (GroupRowInfo g in groups) expanded[g.Key] = g.Expanded;
      VisibleListSourceRowCollection rows = new VisibleListSourceRowCollection();
      if (list != null)
      {
        bool[] pass = Filter(view.GetFilterExpression());
        for (int i = 0; i < list.Count; i++)
          if (pass == null || pass[i]) rows.Rows.Add(i);
      }
      List<GridColumn> groupCols = view.GetGroupedColumns();
      List<GridColumn> sortCols = new List<GridColumn>(groupCols);
      foreach (GridColumn c in view.GetSortedColumns())
        if (!sortCols.Contains(c)) sortCols.Add(c);
      if (sortCols.Count > 0)
      {
        List<int> r = rows.Rows;
        int[] order = new int[r.Count];
        for (int i = 0; i < order.Length; i++) order[i] = i;
        Comparison<int> cmp = (a, b) =>
        {
          foreach (GridColumn c in sortCols)
          {
            int res = view.CompareRows(c, r[a], r[b]);
            if (res != 0) return c.SortOrder == ColumnSortOrder.Descending ? -res : res;
          }
          return a.CompareTo(b);
        };
        Array.Sort(order, cmp);
        List<int> sorted = new List<int>(order.Length);
        foreach (int i in order) sorted.Add(r[i]);
        rows.Rows = sorted;
      }
      visibleRows = rows;
      BuildGroups(groupCols, expanded);
      int[] sel = Selection.Rows.ToArray();
      Selection.Rows.Clear();
      foreach (int h in sel) if (IsValidRowHandle(h)) Selection.Rows.Add(h);
      view.OnDataRefreshed();
      if (oldCount != displayRows.Count && VisibleRowCountChanged != null) VisibleRowCountChanged(this, EventArgs.Empty);
    }

    public bool IsDirty { get { return dirty; } }

    /// <summary>
    /// This stub runs the filter text through DataTable.Select, whose expression syntax is not the
    /// DevExpress criteria syntax. Any text Select rejects leaves every row shown. Columns of types
    /// other than the listed simple ones are compared as their ToString text.
    /// </summary>
    private bool[] Filter(string filter)
    {
      if (string.IsNullOrEmpty(filter) || list == null) return null;
      DataTable table = new DataTable();
      foreach (DataColumnInfo ci in columns)
      {
        Type t = Nullable.GetUnderlyingType(ci.Type) ?? ci.Type;
        if (!(t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(DateTime) || t == typeof(decimal) || t == typeof(Guid) || t == typeof(TimeSpan)))
          t = typeof(string);
        if (t.IsEnum) t = typeof(int);
        table.Columns.Add(ci.Name, t);
      }
      table.Columns.Add("\u0001idx", typeof(int));
      for (int i = 0; i < list.Count; i++)
      {
        object[] values = new object[columns.Count + 1];
        for (int c = 0; c < columns.Count; c++)
        {
          object v = GetRowValue(i, c);
          Type t = table.Columns[c].DataType;
          if (v == null || v is DBNull) v = DBNull.Value;
          else if (t == typeof(string) && !(v is string)) v = v.ToString();
          else if (v is Enum) v = Convert.ToInt32(v);
          values[c] = v;
        }
        values[columns.Count] = i;
        table.Rows.Add(values);
      }
      bool[] pass = new bool[list.Count];
      try
      {
        foreach (DataRow r in table.Select(filter)) pass[(int)r[columns.Count]] = true;
      }
      catch (Exception) { return null; }
      return pass;
    }

    private void BuildGroups(List<GridColumn> groupCols, Dictionary<string, bool> expanded)
    {
      groups.Clear();
      displayRows.Clear();
      GroupCount = groupCols.Count;
      if (groupCols.Count == 0)
      {
        for (int i = 0; i < visibleRows.Count; i++) displayRows.Add(i);
        return;
      }
      GroupRowInfo[] open = new GroupRowInfo[groupCols.Count];
      for (int i = 0; i < visibleRows.Count; i++)
      {
        int level = 0;
        for (; level < groupCols.Count; level++)
        {
          GroupRowInfo g = open[level];
          if (g == null || view.CompareRows(groupCols[level], visibleRows.Rows[g.ChildControllerRow], visibleRows.Rows[i]) != 0) break;
        }
        for (int l = level; l < groupCols.Count; l++)
        {
          GroupRowInfo g = new GroupRowInfo();
          g.Handle = -(groups.Count + 1);
          g.Level = l;
          g.Column = groupCols[l];
          g.GroupValue = view.GetListSourceRowCellValue(visibleRows.Rows[i], groupCols[l]);
          g.ParentGroup = l > 0 ? open[l - 1] : null;
          g.ChildControllerRow = i;
          g.Key = (g.ParentGroup != null ? g.ParentGroup.Key : "") + "\u0001" + Convert.ToString(g.GroupValue);
          bool exp;
          g.Expanded = expanded.TryGetValue(g.Key, out exp) && exp;
          if (g.ParentGroup != null) g.ParentGroup.ChildGroups.Add(g);
          groups.Add(g);
          open[l] = g;
        }
        for (int l = 0; l < groupCols.Count; l++) open[l].ChildControllerRowCount++;
      }
      foreach (GroupRowInfo g in groups)
        if (g.ParentGroup == null) AddDisplay(g);
    }

    private void AddDisplay(GroupRowInfo g)
    {
      displayRows.Add(g.Handle);
      if (!g.Expanded) return;
      if (g.ChildGroups.Count > 0)
        foreach (GroupRowInfo c in g.ChildGroups) AddDisplay(c);
      else
        for (int i = 0; i < g.ChildControllerRowCount; i++) displayRows.Add(g.ChildControllerRow + i);
    }

    public void RebuildDisplay()
    {
      int oldCount = displayRows.Count;
      displayRows.Clear();
      if (groups.Count == 0) for (int i = 0; i < visibleRows.Count; i++) displayRows.Add(i);
      else foreach (GroupRowInfo g in groups) if (g.ParentGroup == null) AddDisplay(g);
      view.OnDataRefreshed();
      if (oldCount != displayRows.Count && VisibleRowCountChanged != null) VisibleRowCountChanged(this, EventArgs.Empty);
    }

    public GroupRowInfo GetGroup(int rowHandle)
    {
      int i = -rowHandle - 1;
      return rowHandle < 0 && i < groups.Count ? groups[i] : null;
    }

    public bool IsGroupRowHandle(int rowHandle) { return GetGroup(rowHandle) != null; }
    public bool IsValidRowHandle(int rowHandle) { return (rowHandle >= 0 && rowHandle < visibleRows.Count) || GetGroup(rowHandle) != null; }
    public int GetVisibleRowHandle(int visibleIndex) { return visibleIndex >= 0 && visibleIndex < displayRows.Count ? displayRows[visibleIndex] : GridControl.InvalidRowHandle; }
    public int GetVisibleIndex(int rowHandle) { return displayRows.IndexOf(rowHandle); }

    public int GetListSourceRowIndex(int rowHandle)
    {
      return rowHandle >= 0 && rowHandle < visibleRows.Count ? visibleRows.Rows[rowHandle] : -1;
    }

    public int GetControllerRow(int listSourceRow) { return visibleRows.Rows.IndexOf(listSourceRow); }

    public int GetChildRowCount(int groupHandle)
    {
      GroupRowInfo g = GetGroup(groupHandle);
      if (g == null) return 0;
      return g.ChildGroups.Count > 0 ? g.ChildGroups.Count : g.ChildControllerRowCount;
    }

    public int GetChildRowHandle(int groupHandle, int index)
    {
      GroupRowInfo g = GetGroup(groupHandle);
      if (g == null || index < 0 || index >= GetChildRowCount(groupHandle)) return GridControl.InvalidRowHandle;
      return g.ChildGroups.Count > 0 ? g.ChildGroups[index].Handle : g.ChildControllerRow + index;
    }

    public int GetRowLevel(int rowHandle)
    {
      GroupRowInfo g = GetGroup(rowHandle);
      return g != null ? g.Level : GroupCount;
    }

    public int GetParentRowHandle(int rowHandle)
    {
      GroupRowInfo g = GetGroup(rowHandle);
      if (g != null) return g.ParentGroup != null ? g.ParentGroup.Handle : GridControl.InvalidRowHandle;
      GroupRowInfo best = null;
      foreach (GroupRowInfo x in groups)
        if (rowHandle >= x.ChildControllerRow && rowHandle < x.ChildControllerRow + x.ChildControllerRowCount && (best == null || x.Level > best.Level))
          best = x;
      return best != null ? best.Handle : GridControl.InvalidRowHandle;
    }
  }
}
