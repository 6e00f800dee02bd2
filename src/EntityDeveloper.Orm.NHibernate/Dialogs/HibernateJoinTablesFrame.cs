using System;
using System.Drawing;
using System.Windows.Forms;
using EntityDeveloper.EditorDialogs;

namespace EntityDeveloper.NHibernate
{
  // Edits the join tables of a class in place: the list of tables, Add and Remove, and the selected
  // table's settings in a property grid (the dialog's undo transaction takes the edits back on Cancel).
  internal class HibernateJoinTablesFrame : BaseDialogFrame
  {
    private readonly ListBox lbTables = new ListBox();
    private readonly PropertyGrid propertyGrid = new PropertyGrid();
    private readonly Button btAdd = new Button();
    private readonly Button btRemove = new Button();
    private HibernateClass hibernateClass;

    public HibernateJoinTablesFrame()
      : base("Join Tables")
    {
      lbTables.Location = new Point(8, 8);
      lbTables.Size = new Size(180, 240);
      lbTables.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
      // Remove is enabled only while a table is selected, and the grid always shows the selected
      // table or nothing.
      lbTables.SelectedIndexChanged += (s, e) => { propertyGrid.SelectedObject = lbTables.SelectedItem; btRemove.Enabled = lbTables.SelectedItem != null; };
      btAdd.Text = "Add";
      btAdd.Location = new Point(8, 256);
      btAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      btAdd.Click += (s, e) => AddTable();
      btRemove.Text = "Remove";
      btRemove.Location = new Point(92, 256);
      btRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      btRemove.Enabled = false;
      btRemove.Click += (s, e) => RemoveTable();
      propertyGrid.Location = new Point(196, 8);
      propertyGrid.Size = new Size(300, 272);
      propertyGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      // An edit in the grid may change how a table reads in the list, so the list is rebuilt,
      // keeping the selection.
      propertyGrid.PropertyValueChanged += (s, e) => RefreshList();
      Size = new Size(504, 288);
      Controls.AddRange(new Control[] { lbTables, btAdd, btRemove, propertyGrid });
    }

    public HibernateClass Class
    {
      get { return hibernateClass; }
      set
      {
        hibernateClass = value;
        // Setting Class rebuilds the list; a null class leaves it empty.
        RefreshList();
      }
    }

    private void AddTable()
    {
      // Assumes Class has been set; hibernateClass is used without a check.
      HibernateJoinTable table = new HibernateJoinTable(hibernateClass);
      hibernateClass.JoinTables.Add(table);
      RefreshList();
      // The new table is selected so its settings show in the grid at once.
      lbTables.SelectedItem = table;
    }

    private void RemoveTable()
    {
      HibernateJoinTable table = lbTables.SelectedItem as HibernateJoinTable;
      if (table == null)
        return;
      table.ClearColumns();
      hibernateClass.JoinTables.Remove(table);
      RefreshList();
    }

    private void RefreshList()
    {
      // Items.Clear drops the selection and raises SelectedIndexChanged, so the selection is saved
      // first and restored only if the item is still listed; a removed table leaves nothing
      // selected.
      object selected = lbTables.SelectedItem;
      lbTables.Items.Clear();
      if (hibernateClass != null)
        foreach (HibernateJoinTable table in hibernateClass.JoinTables)
          lbTables.Items.Add(table);
      if (selected != null && lbTables.Items.Contains(selected))
        lbTables.SelectedItem = selected;
    }
  }
}
