using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace EntityDeveloper
{
  // Edits the attributes of model objects: the list starts as the first object's attributes; Add puts an attribute
  // made with a constructor of a model attribute type, the grid edits its parameter and property values. OK gives
  // every object a copy of the list.
  public class AttributesEditorForm : Form
  {
    private readonly ListBox lbAttributes = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
    private readonly ComboBox cbConstructors = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
    private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
    private readonly List<AttributeValue> values = new List<AttributeValue>();
    private List<AttributedModelObject> modelObjects = new List<AttributedModelObject>();

    public AttributesEditorForm()
    {
      Text = "Attributes";
      Size = new Size(640, 420);
      StartPosition = FormStartPosition.CenterParent;
      MinimizeBox = MaximizeBox = ShowInTaskbar = false;
      grid.Columns.Add("Name", "Name");
      grid.Columns.Add("Type", "Type");
      grid.Columns.Add("Value", "Value");
      grid.Columns[0].ReadOnly = grid.Columns[1].ReadOnly = true;
      grid.CellEndEdit += grid_CellEndEdit;

      Button bAdd = new Button { Text = "&Add", Dock = DockStyle.Right, Width = 75 };
      Button bRemove = new Button { Text = "&Remove", Dock = DockStyle.Bottom };
      bAdd.Click += (s, e) => AddAttribute();
      bRemove.Click += (s, e) => RemoveAttribute();
      Panel addPanel = new Panel { Dock = DockStyle.Top, Height = 24 };
      addPanel.Controls.Add(cbConstructors);
      addPanel.Controls.Add(bAdd);
      Panel left = new Panel { Dock = DockStyle.Left, Width = 220, Padding = new Padding(0, 0, 6, 0) };
      left.Controls.Add(lbAttributes);
      left.Controls.Add(bRemove);
      Button bOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Width = 75, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
      Button bCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Width = 75, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
      FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
      buttons.Controls.Add(bCancel);
      buttons.Controls.Add(bOk);
      Panel body = new Panel { Dock = DockStyle.Fill, Padding = new Padding(8) };
      // Docking lays out the last-added control first, so each fill control is added before its
      // docked neighbours and gets the space they leave.
      body.Controls.Add(grid);
      body.Controls.Add(left);
      body.Controls.Add(addPanel);
      Controls.Add(body);
      Controls.Add(buttons);
      AcceptButton = bOk;
      CancelButton = bCancel;
      lbAttributes.SelectedIndexChanged += (s, e) => FillGrid();
    }

    public List<AttributedModelObject> ModelObjects
    {
      get { return modelObjects; }
      set
      {
        // Null is taken as no objects. The editor works on copies of the first object's
        // attributes, so Cancel leaves every object as it was.
        modelObjects = value ?? new List<AttributedModelObject>();
        values.Clear();
        cbConstructors.Items.Clear();
        AttributedModelObject first = modelObjects.FirstOrDefault();
        if (first == null)
          return;
        values.AddRange(first.Attributes.Select(Copy));
        // The constructors offered come only from the first object's model.
        if (first.Model != null)
          foreach (AttributeAssembly assembly in first.Model.Settings.AttributeAssemblies)
            foreach (AttributeType type in assembly.Types)
              foreach (AttributeConstructor constructor in type.Constructors)
                cbConstructors.Items.Add(constructor);
        if (cbConstructors.Items.Count > 0)
          cbConstructors.SelectedIndex = 0;
        FillList(0);
      }
    }

    private static AttributeValue Copy(AttributeValue source)
    {
      AttributeValue copy = new AttributeValue(source.Constructor);
      // Constructor parameters are copied by position, up to the shorter list. Properties are
      // matched by name, and any missing from the source keep their defaults.
      for (int i = 0; i < copy.ConstructorParameters.Count && i < source.ConstructorParameters.Count; i++)
        copy.ConstructorParameters[i].Value = source.ConstructorParameters[i].Value;
      foreach (ObjectPropertyValue property in copy.Properties)
      {
        ObjectPropertyValue old = source.Properties.FirstOrDefault(p => p.Property.Name == property.Property.Name);
        if (old != null)
          property.Value = old.Value;
      }
      return copy;
    }

    private void FillList(int selected)
    {
      lbAttributes.Items.Clear();
      foreach (AttributeValue value in values)
        lbAttributes.Items.Add(value);
      // Example: after removing the last of 3 items, index 2 is clamped to 1. With no items it
      // becomes -1, which clears the selection.
      lbAttributes.SelectedIndex = Math.Min(selected, values.Count - 1);
      // Also called directly, because setting the same index again raises no SelectedIndexChanged.
      FillGrid();
    }

    private AttributeValue Current { get { return lbAttributes.SelectedItem as AttributeValue; } }

    private void FillGrid()
    {
      grid.Rows.Clear();
      if (Current == null)
        return;
      foreach (ObjectPropertyValue value in Current.ConstructorParameters.Concat(Current.Properties))
      {
        int row = grid.Rows.Add(value.Property.Name, value.Property.PropertyType == null ? string.Empty : value.Property.PropertyType.Name,
          value.Value == null ? string.Empty : Convert.ToString(value.Value, CultureInfo.InvariantCulture));
        // The tag ties each row to its value, so an edit writes back into the attribute.
        grid.Rows[row].Tag = value;
      }
    }

    private void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
      ObjectPropertyValue value = grid.Rows[e.RowIndex].Tag as ObjectPropertyValue;
      if (value == null)
        return;
      string text = Convert.ToString(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
      Type type = value.Property.PropertyType;
      try
      {
        // Empty text clears the value, and strings or untyped values are kept as typed. Other
        // types go through their converter with the invariant culture, matching how the grid shows
        // them.
        value.Value = text.Length == 0 ? null : type == null || type == typeof(string) ? text : TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
      }
      catch (Exception ex)
      {
        Devart.Shell.ServiceManager.Messages.ShowError(this, ex.Message);
        // When conversion fails the value is unchanged, and the cell shows it again.
        grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = value.Value == null ? string.Empty : Convert.ToString(value.Value, CultureInfo.InvariantCulture);
      }
    }

    private void AddAttribute()
    {
      AttributeConstructor constructor = cbConstructors.SelectedItem as AttributeConstructor;
      if (constructor == null)
        return;
      // The once-only rule is checked per attribute type, not per constructor.
      if (!constructor.AttributeType.AllowMultiple && values.Any(v => v.Constructor.AttributeType == constructor.AttributeType))
      {
        Devart.Shell.ServiceManager.Messages.ShowError(this, string.Format("Attribute '{0}' can be specified only once.", constructor.AttributeType.Name));
        return;
      }
      values.Add(new AttributeValue(constructor));
      FillList(values.Count - 1);
    }

    private void RemoveAttribute()
    {
      int index = lbAttributes.SelectedIndex;
      if (index < 0)
        return;
      values.RemoveAt(index);
      // The item that moves into the removed place is selected; if there is none, the new last
      // item is.
      FillList(index);
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      base.OnFormClosing(e);
      // The list is applied only on OK, and only if no handler cancelled the close.
      if (e.Cancel || DialogResult != DialogResult.OK)
        return;
      // Commits a cell still being edited, so its value is in the list before the list is applied.
      grid.EndEdit();
      foreach (AttributedModelObject modelObject in modelObjects)
      {
        modelObject.Attributes.Clear();
        foreach (AttributeValue value in values)
          modelObject.Attributes.Add(modelObjects.Count == 1 ? value : Copy(value));
      }
    }
  }
}
