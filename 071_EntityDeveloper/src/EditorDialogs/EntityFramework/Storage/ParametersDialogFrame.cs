/*
 * Hosts an editor for a list of storage parameters, showing their names in a list view beside data
 * type, direction and value controls for the selected one. LoadParameters binds the frame to a
 * caller-supplied collection, and every add, remove, rename, move and type or direction change
 * writes straight into that collection. List rows and collection entries are kept in the same
 * order, so a row index doubles as a collection index. The Loading flag mutes change handlers
 * while controls are filled in code, and Dirty records structural edits for IsDirty.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage
{
  [System.Reflection.DefaultMember("Item")]
  internal class ParametersDialogFrame : Devart.Shell.ServiceManager.Controls.BaseDialogFrame
  {
    private System.Windows.Forms.Button btMoveDown;
    private System.Windows.Forms.Button btMoveUp;
    public System.Windows.Forms.ListView ParameterList;
    private System.Windows.Forms.ColumnHeader nameColumn;
    protected System.Windows.Forms.Button removeButton;
    protected System.Windows.Forms.Button addButton;
    protected System.Windows.Forms.Label parameterNameLabel;
    protected System.Windows.Forms.GroupBox topGroupBox;
    protected System.Windows.Forms.CheckBox nullCheckBox;
    protected System.Windows.Forms.Label valueLabel;
    private System.Windows.Forms.Label dataTypeLabel;
    protected System.Windows.Forms.Label directionLabel;
    protected System.Windows.Forms.TextBox ValueTextBox;
    protected System.Windows.Forms.ComboBox DirectionComboBox;
    private System.Windows.Forms.ComboBox cbDataType;
    private System.Windows.Forms.ContextMenu contextMenu;
    private System.Windows.Forms.MenuItem miAdd;
    private System.Windows.Forms.MenuItem miEdit;
    private System.Windows.Forms.MenuItem miRemove;
    private System.Windows.Forms.MenuItem miSeparator1;
    private System.Windows.Forms.MenuItem miMoveUp;
    private System.Windows.Forms.MenuItem miMoveDown;
    private System.ComponentModel.IContainer components;

    private const string DefaultParameterName = "Parameter";
    private const string ParameterAlreadyExists = "Parameter with name '{0}' already exists.";

    /// <summary>
    /// Set while controls are filled in code so their change handlers return early instead of
    /// writing back into the parameter.
    /// </summary>
    protected bool Loading = false;
    /// <summary>
    /// Set by add, remove, move, rename, type and direction changes; value edits do not touch it.
    /// </summary>
    protected bool Dirty = false;
    private System.Windows.Forms.ImageList images;
    /// <summary>
    /// The caller's collection, not a copy; row i of ParameterList maps to parameters[i].
    /// </summary>
    private Collection<StorageParameter> parameters;
    private GroupBox pnValue;
    protected Label noteTextLabel;
    protected Label noteLabel;

    public ParametersDialogFrame()
    {
      InitializeComponent();

      Dirty = false;
    }

    /// <summary>
    /// Call this before any other member that uses parameters, since they read the field it sets.
    /// </summary>
    public void LoadParameters(Collection<StorageParameter> parameters)
    {
      this.parameters = parameters;

      try
      {
        Loading = true;
        Dirty = false;

        foreach (StorageParameter parameter in parameters)
        {
          // Parameters that lack a resolved type get one from Type, Precision and Scale, so the
          // data type combo can later find it by IndexOf.
          if (parameter.StoragePrimitiveType == null && ((EntityContextModel)Model).ManifestProvider != null)
            parameter.StoragePrimitiveType = ((EntityContextModel)Model).ManifestProvider.GetEdmPrimitiveType(parameter.Type, parameter.Precision, parameter.Scale);
        }

        // The Count checks fill the direction and type combos only once, so reloading the frame
        // does not duplicate their items.
        if (DirectionComboBox.Items.Count == 0)
        {
          foreach (string name in ParameterDirectionConverter.Strings)
          {
            DirectionComboBox.Items.Add(name);
          }
        }

        if (((EntityContextModel)Model).ManifestProvider != null && cbDataType.Items.Count == 0)
        {
          foreach (var entry in ((EntityContextModel)Model).ManifestProvider.EdmPrimitiveTypes.OrderBy(t => t.Name))
          {
            cbDataType.Items.Add(entry);
          }
        }

        ParameterList.Items.Clear();

        foreach (StorageParameter parameter in parameters)
        {
          var item = ParameterList.Items.Add(parameter.Name);
          item.Tag = parameter;
        }

        // Cleared before selecting the first row so the selection handler loads that parameter's
        // details.
        Loading = false;

        if (ParameterList.Items.Count > 0)
          this.SetSelectedIndex(0);
      }
      finally
      {
        // Runs even if loading throws, so the detail controls always match whether any parameter
        // exists.
        if (parameters.Count == 0)
          DisableParameterDetails();
        else
          EnableParameterDetails();
      }
    }

    internal void SetDirty(bool dirty)
    {
      this.Dirty = dirty;
    }

    public int SelectedIndex
    {
      get
      {
        if (this.ParameterList.SelectedIndices.Count > 0)
          return this.ParameterList.SelectedIndices[0];
        return -1;
      }
    }

    /// <summary>
    /// Passing -1 only clears the selection; any other value must be a valid row index.
    /// </summary>
    public void SetSelectedIndex(int value)
    {
      this.ParameterList.SelectedItems.Clear();
      if (value != -1)
      {
        this.ParameterList.Items[value].Selected = true;
        this.ParameterList.Items[value].Focused = true;
      }
    }

    protected virtual void LoadParameterDetails(int itemIndex)
    {
      StorageParameter parameter = GetParameter(itemIndex);

      // The previous flag is restored rather than cleared, so a call made during LoadParameters
      // stays in loading mode.
      bool wasLoading = Loading;
      Loading = true;
      // IndexOf yields -1 when the type is absent from the combo, which leaves it with no
      // selection.
      cbDataType.SelectedIndex = cbDataType.Items.IndexOf(parameter.StoragePrimitiveType);
      DirectionComboBox.SelectedIndex = DirectionComboBox.Items.IndexOf(ParameterDirectionConverter.ToString(parameter.Direction));
      Loading = wasLoading;

      // Runs after the flag is restored, so it refreshes the value editor only when the caller was
      // not loading.
      UpdateValueEditor(parameter);

      EnableParameterDetails(true);
    }

    /// <summary>
    /// Only the value controls change here; the parameterless overload below also covers the combos
    /// and the remove button.
    /// </summary>
    private void EnableParameterDetails(bool enable)
    {
      ValueTextBox.Enabled = enable;
      valueLabel.Enabled = enable;
      nullCheckBox.Enabled = enable;
    }

    /// <summary>
    /// Indexes the collection directly, so index must fall within it; returns null only before
    /// LoadParameters.
    /// </summary>
    public StorageParameter GetParameter(int index)
    {
      if (parameters != null)
        return parameters[index];
      else return null;
    }

    protected void UpdateValueEditor(StorageParameter parameter)
    {
      if (Loading)
        return;

      object value = parameter.Value;
      EntityDataType dataType = parameter.StoragePrimitiveType.EntityDataType;

      // Text is shown only for a non-null value whose type is not the enum default; every other
      // case shows an empty box.
      if (value == null)
        this.ValueTextBox.Text = string.Empty;
      else if (dataType != default(EntityDataType))
        this.ValueTextBox.Text = parameter.Value;
      else
        this.ValueTextBox.Text = string.Empty;

      if (value == null)
        nullCheckBox.Checked = true;
      else
        nullCheckBox.Checked = false;
    }

    /// <summary>
    /// Picks the lowest free numbered default name: with Parameter1 and Parameter3 present it
    /// returns Parameter2.
    /// </summary>
    private string GetNewParameterName()
    {
      int i = 1;
      while (this.parameters.Any(parameter => parameter.Name == DefaultParameterName + i))
      {
        i++;
      }
      return DefaultParameterName + i;
    }

    public StorageParameter SelectedParameter
    {
      get
      {
        if (this.ParameterList.SelectedIndices.Count > 0)
          return GetParameter(ParameterList.SelectedIndices[0]);
        return null;
      }
    }

    /// <summary>
    /// Turns the displayed direction string back into an enum value by finding the
    /// ParameterDirection whose converter string matches it.
    /// </summary>
    private void cbDirection_SelectedIndexChanged(object sender, System.EventArgs args)
    {
      if (Loading)
        return;

      if (this.SelectedParameter == null || this.DirectionComboBox.SelectedIndex < 0)
        return;

      string directionName = (string)DirectionComboBox.Items[this.DirectionComboBox.SelectedIndex];
      this.SelectedParameter.Direction = Enum.GetValues(typeof(ParameterDirection)).Cast<ParameterDirection>().First(d => ParameterDirectionConverter.ToString(d) == directionName);
      Dirty = true;
    }

    private void btAdd_Click(object sender, System.EventArgs args)
    {
      // Stops when the model has no vendor, before a new parameter is created.
      if (Services.GetVendor(Model) == null)
      {
        Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, "No connection or connection invalid.");
        return;
      }

      var parameter = new StorageParameter();
      parameter.Name = GetNewParameterName();

      // New parameters start as the provider's String type, with Type copied from that type's
      // name.
      parameter.StoragePrimitiveType = ((EntityContextModel)Model).ManifestProvider.GetEdmPrimitiveType(EntityDataType.String);
      parameter.Type = parameter.StoragePrimitiveType.Name;

      parameters.Add(parameter);

      var item = ParameterList.Items.Add(parameter.Name);
      item.Tag = parameter;

      this.SetSelectedIndex(this.parameters.Count - 1);

      Dirty = true;

      EnableParameterDetails();
    }

    /// <summary>
    /// Removes the selected parameter from the collection and list, then selects the row above, or
    /// the new first row when the top row went, or disables the details when none are left.
    /// </summary>
    private void btRemove_Click(object sender, System.EventArgs args)
    {
      if (this.parameters.Count > 0)
      {
        EnableParameterDetails();

        // The index is read after the collection removal but before the row removal, so it still
        // names the deleted row.
        this.parameters.Remove(this.SelectedParameter);
        int InitSelectedIndex = this.SelectedIndex;

        if (InitSelectedIndex >= 0)
        {
          this.ParameterList.Items.RemoveAt(InitSelectedIndex);

          if (InitSelectedIndex > 0)
            this.SetSelectedIndex(InitSelectedIndex - 1);
          else if (this.parameters.Count > 0)
            this.SetSelectedIndex(InitSelectedIndex);
          else DisableParameterDetails();
        }

        Dirty = true;
      }
    }

    void DisableParameterDetails()
    {

      this.cbDataType.SelectedIndex = -1;
      this.DirectionComboBox.SelectedIndex = -1;
      this.ValueTextBox.Text = string.Empty;
      this.nullCheckBox.Checked = true;
      this.cbDataType.Enabled = false;
      this.DirectionComboBox.Enabled = false;
      this.ValueTextBox.Enabled = false;
      this.nullCheckBox.Enabled = false;
      this.removeButton.Enabled = false;
      this.btMoveDown.Enabled = false;
    }

    void EnableParameterDetails()
    {
      this.cbDataType.Enabled = true;
      this.DirectionComboBox.Enabled = true;
      this.ValueTextBox.Enabled = true;
      this.nullCheckBox.Enabled = true;
      this.removeButton.Enabled = true;
    }

    /// <summary>
    /// Example with index 2: the parameter moves to collection slot 1, a new row is inserted at 1,
    /// pushing the old row to 3, which is then removed.
    /// </summary>
    private void btMoveUp_Click(object sender, System.EventArgs args)
    {
      StorageParameter parameter = this.SelectedParameter;
      int index = this.SelectedIndex;

      this.parameters.Remove(parameter);
      this.parameters.Insert(index - 1, parameter);

      ParameterList.Items.Insert(index - 1, parameter.Name);
      ParameterList.Items.RemoveAt(index + 1);

      this.SetSelectedIndex(index - 1);

      Dirty = true;
    }

    /// <summary>
    /// Example with index 1: the new row goes in at 3, past the next row, because the old row still
    /// holds 1; removing 1 leaves the new row at 2.
    /// </summary>
    private void btMoveDown_Click(object sender, System.EventArgs args)
    {
      StorageParameter parameter = this.SelectedParameter;
      int index = this.SelectedIndex;

      this.parameters.Remove(parameter);
      this.parameters.Insert(index + 1, parameter);

      ParameterList.Items.Insert(index + 2, parameter.Name);
      ParameterList.Items.RemoveAt(index);

      this.SetSelectedIndex(index + 1);

      Dirty = true;
    }

    /// <summary>
    /// Handles mouse-up on both the frame and the list; a click inside the list's bounds that hits
    /// no row selects the last row.
    /// </summary>
    private void ColumnsFrame_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if (e.Y < ParameterList.Height + ParameterList.Top && e.Y > ParameterList.Top &&
          e.X < ParameterList.Width + ParameterList.Left && e.X > ParameterList.Left &&
          this.ParameterList.Items.Count > 0)
      {
        Point mousePoint = ParameterList.PointToClient(System.Windows.Forms.Cursor.Position);
        ListViewItem item = ParameterList.GetItemAt(mousePoint.X, mousePoint.Y);
        if (item == null)
          this.SetSelectedIndex(ParameterList.Items.Count - 1);
      }
    }

    /// <summary>
    /// A null or empty label cancels the edit; a name already held by any parameter, compared
    /// case-sensitively, is rejected with a warning.
    /// </summary>
    private void lvParameters_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs args)
    {
      if (string.IsNullOrEmpty(args.Label))
      {
        args.CancelEdit = true;
        return;
      }

      bool fParameterAlreadyExists = false;
      foreach (StorageParameter parameter in this.parameters)
      {
        if (parameter.Name == args.Label)
        {
          fParameterAlreadyExists = true;
          break;
        }
      }

      if (fParameterAlreadyExists)
      {
        Devart.Shell.ServiceManager.Messages.ShowWarning(Devart.Shell.ServiceManager.Windows.DialogOwner, string.Format(ParameterAlreadyExists, args.Label));
        args.CancelEdit = true;
      }
      else
      {
        ((ModelObjectBase)this.parameters[args.Item]).Name = args.Label;
        Dirty = true;
      }
    }

    /// <summary>
    /// F2 starts renaming, Delete and Insert trigger the remove and add buttons, each only when
    /// that action is enabled.
    /// </summary>
    private void lvParameters_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (e.KeyCode == Keys.F2 && this.SelectedIndex >= 0 && ParameterList.LabelEdit)
      {
        this.ParameterList.Items[this.SelectedIndex].BeginEdit();
        e.Handled = true;
      }
      else if (e.KeyCode == Keys.Delete && this.removeButton.Enabled == true)
      {
        this.removeButton.PerformClick();
        e.Handled = true;
      }
      else if (e.KeyCode == Keys.Insert && this.addButton.Enabled == true)
      {
        this.addButton.PerformClick();
        e.Handled = true;
      }
    }

    /// <summary>
    /// Menu items mirror the current selection and move button states each time the menu opens.
    /// </summary>
    private void contextMenu_Popup(object sender, System.EventArgs e)
    {
      miEdit.Enabled = this.SelectedIndex >= 0;
      this.miRemove.Enabled = miEdit.Enabled;
      miMoveUp.Enabled = this.btMoveUp.Enabled;
      miMoveDown.Enabled = this.btMoveDown.Enabled;
    }

    /// <summary>
    /// Typing any text clears the Null check box so the value is no longer treated as null.
    /// </summary>
    private void edValue_TextChanged(object sender, System.EventArgs e)
    {
      if (Loading)
        return;

      if (this.nullCheckBox.Checked && this.ValueTextBox.Text != String.Empty)
        this.nullCheckBox.Checked = false;
    }

    /// <summary>
    /// Wired to the text box's Leave event, so a typed value is stored only when focus leaves;
    /// empty text is stored as null.
    /// </summary>
    private void OnParameterValueChanged(object sender, EventArgs e)
    {
      if (this.SelectedParameter == null)
        return;

      if (this.ValueTextBox.Text == "")
        this.SelectedParameter.Value = null;
      else
        this.SelectedParameter.Value = ValueTextBox.Text;
    }

    /// <summary>
    /// Checking Null clears both the stored value and the text box; unchecking just re-enables the
    /// text box.
    /// </summary>
    private void cbNull_Click(object sender, System.EventArgs e)
    {
      if (this.nullCheckBox.Checked)
      {
        if (this.SelectedParameter != null)
          this.SelectedParameter.Value = null;

        this.ValueTextBox.Text = String.Empty;
      }
      else
        this.ValueTextBox.Enabled = true;
    }
    private void miEdit_Click(object sender, System.EventArgs e)
    {
      this.ParameterList.Items[this.SelectedIndex].BeginEdit();
    }

    /// <summary>
    /// ListView raises this once on deselect and again on the new selection, so the empty-selection
    /// pass is skipped while rows exist, avoiding a flicker of button states.
    /// </summary>
    private void lvParameters_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (this.SelectedIndex == -1 && ParameterList.Items.Count > 0)
        return;

      if (this.SelectedIndex != -1)
        this.LoadParameterDetails(this.SelectedIndex);

      this.btMoveUp.Enabled = (this.SelectedIndex > 0);
      // Move Down needs a row below the selection: with 3 rows it is enabled for index 0 or 1
      // only.
      this.btMoveDown.Enabled = (this.SelectedIndex >= 0) && (this.SelectedIndex < this.ParameterList.Items.Count - 1);
      this.removeButton.Enabled = (this.SelectedIndex >= 0);
    }

    private void cbDataType_SelectedIndexChanged(object sender, System.EventArgs args)
    {
      if (Loading)
        return;

      if (this.SelectedParameter == null)
        return;

      if (this.cbDataType.SelectedIndex < 0)
        return;

      StorageParameter parameter = this.SelectedParameter;
      // Type is kept as the chosen type's name so it matches StoragePrimitiveType.
      parameter.StoragePrimitiveType = (StoragePrimitiveType)this.cbDataType.Items[this.cbDataType.SelectedIndex];
      parameter.Type = parameter.StoragePrimitiveType.Name;

      Dirty = true;
    }

    /// <summary>
    /// Gets whether the parameter list has been modified.
    /// </summary>
    public bool IsDirty
    {
      get { return Dirty; }
    }

    /// <summary>
    /// Releases the designer components container, which owns the image list.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParametersDialogFrame));
      this.btMoveDown = new System.Windows.Forms.Button();
      this.images = new System.Windows.Forms.ImageList(this.components);
      this.btMoveUp = new System.Windows.Forms.Button();
      this.ParameterList = new System.Windows.Forms.ListView();
      this.nameColumn = new System.Windows.Forms.ColumnHeader();
      this.removeButton = new System.Windows.Forms.Button();
      this.addButton = new System.Windows.Forms.Button();
      this.parameterNameLabel = new System.Windows.Forms.Label();
      this.topGroupBox = new System.Windows.Forms.GroupBox();
      this.DirectionComboBox = new System.Windows.Forms.ComboBox();
      this.cbDataType = new System.Windows.Forms.ComboBox();
      this.dataTypeLabel = new System.Windows.Forms.Label();
      this.directionLabel = new System.Windows.Forms.Label();
      this.nullCheckBox = new System.Windows.Forms.CheckBox();
      this.ValueTextBox = new System.Windows.Forms.TextBox();
      this.valueLabel = new System.Windows.Forms.Label();
      this.contextMenu = new System.Windows.Forms.ContextMenu();
      this.miAdd = new System.Windows.Forms.MenuItem();
      this.miEdit = new System.Windows.Forms.MenuItem();
      this.miRemove = new System.Windows.Forms.MenuItem();
      this.miSeparator1 = new System.Windows.Forms.MenuItem();
      this.miMoveUp = new System.Windows.Forms.MenuItem();
      this.miMoveDown = new System.Windows.Forms.MenuItem();
      this.pnValue = new System.Windows.Forms.GroupBox();
      this.noteTextLabel = new System.Windows.Forms.Label();
      this.noteLabel = new System.Windows.Forms.Label();
      this.topGroupBox.SuspendLayout();
      this.pnValue.SuspendLayout();
      this.SuspendLayout();
      // 
      // btMoveDown
      // 
      this.btMoveDown.Enabled = false;
      this.btMoveDown.ImageIndex = 1;
      this.btMoveDown.ImageList = this.images;
      this.btMoveDown.Location = new System.Drawing.Point(166, 52);
      this.btMoveDown.Name = "btMoveDown";
      this.btMoveDown.Size = new System.Drawing.Size(23, 23);
      this.btMoveDown.TabIndex = 3;
      this.btMoveDown.TabStop = false;
      this.btMoveDown.Click += new System.EventHandler(this.btMoveDown_Click);
      // 
      // images
      // 
      this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
      this.images.TransparentColor = System.Drawing.Color.Magenta;
      this.images.Images.SetKeyName(0, "");
      this.images.Images.SetKeyName(1, "");
      // 
      // btMoveUp
      // 
      this.btMoveUp.Enabled = false;
      this.btMoveUp.ImageIndex = 0;
      this.btMoveUp.ImageList = this.images;
      this.btMoveUp.Location = new System.Drawing.Point(166, 24);
      this.btMoveUp.Name = "btMoveUp";
      this.btMoveUp.Size = new System.Drawing.Size(23, 23);
      this.btMoveUp.TabIndex = 2;
      this.btMoveUp.TabStop = false;
      this.btMoveUp.Click += new System.EventHandler(this.btMoveUp_Click);
      // 
      // ParameterList
      // 
      this.ParameterList.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)));
      this.ParameterList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.nameColumn});
      this.ParameterList.FullRowSelect = true;
      this.ParameterList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.ParameterList.HideSelection = false;
      this.ParameterList.LabelEdit = true;
      this.ParameterList.Location = new System.Drawing.Point(8, 24);
      this.ParameterList.MultiSelect = false;
      this.ParameterList.Name = "lvParameters";
      this.ParameterList.Size = new System.Drawing.Size(152, 213);
      this.ParameterList.TabIndex = 1;
      this.ParameterList.UseCompatibleStateImageBehavior = false;
      this.ParameterList.View = System.Windows.Forms.View.Details;
      this.ParameterList.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvParameters_AfterLabelEdit);
      this.ParameterList.SelectedIndexChanged += new System.EventHandler(this.lvParameters_SelectedIndexChanged);
      this.ParameterList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ColumnsFrame_MouseUp);
      this.ParameterList.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lvParameters_KeyUp);
      // 
      // nameColumn
      // 
      this.nameColumn.Text = "Parameter Name";
      this.nameColumn.Width = 148;
      // 
      // removeButton
      // 
      this.removeButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.removeButton.BackColor = System.Drawing.SystemColors.Control;
      this.removeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.removeButton.Location = new System.Drawing.Point(87, 247);
      this.removeButton.Name = "btRemove";
      this.removeButton.Size = new System.Drawing.Size(73, 23);
      this.removeButton.TabIndex = 5;
      this.removeButton.Text = "&Remove";
      this.removeButton.UseVisualStyleBackColor = false;
      this.removeButton.Click += new System.EventHandler(this.btRemove_Click);
      // 
      // addButton
      // 
      this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.addButton.BackColor = System.Drawing.SystemColors.Control;
      this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.addButton.Location = new System.Drawing.Point(8, 247);
      this.addButton.Name = "btAdd";
      this.addButton.Size = new System.Drawing.Size(73, 23);
      this.addButton.TabIndex = 4;
      this.addButton.Text = "&Add";
      this.addButton.UseVisualStyleBackColor = false;
      this.addButton.Click += new System.EventHandler(this.btAdd_Click);
      // 
      // parameterNameLabel
      // 
      this.parameterNameLabel.AutoSize = true;
      this.parameterNameLabel.Location = new System.Drawing.Point(8, 8);
      this.parameterNameLabel.Name = "lbParameterName";
      this.parameterNameLabel.Size = new System.Drawing.Size(87, 13);
      this.parameterNameLabel.TabIndex = 0;
      this.parameterNameLabel.Text = "&Parameter Name";
      // 
      // topGroupBox
      // 
      this.topGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.topGroupBox.Controls.Add(this.DirectionComboBox);
      this.topGroupBox.Controls.Add(this.cbDataType);
      this.topGroupBox.Controls.Add(this.dataTypeLabel);
      this.topGroupBox.Controls.Add(this.directionLabel);
      this.topGroupBox.Location = new System.Drawing.Point(196, 18);
      this.topGroupBox.Name = "pnTop";
      this.topGroupBox.Size = new System.Drawing.Size(429, 116);
      this.topGroupBox.TabIndex = 6;
      this.topGroupBox.TabStop = false;
      // 
      // DirectionComboBox
      // 
      this.DirectionComboBox.AutoSize = true;
      this.DirectionComboBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.DirectionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.DirectionComboBox.DropDownWidth = 72;
      this.DirectionComboBox.Location = new System.Drawing.Point(9, 80);
      this.DirectionComboBox.Name = "cbDirection";
      this.DirectionComboBox.Size = new System.Drawing.Size(183, 21);
      this.DirectionComboBox.TabIndex = 4;
      this.DirectionComboBox.SelectedIndexChanged += new System.EventHandler(this.cbDirection_SelectedIndexChanged);
      // 
      // cbDataType
      // 
      this.cbDataType.AutoSize = true;
      this.cbDataType.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.cbDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbDataType.DropDownWidth = 182;
      this.cbDataType.Location = new System.Drawing.Point(8, 31);
      this.cbDataType.Name = "cbDataType";
      this.cbDataType.Size = new System.Drawing.Size(184, 21);
      this.cbDataType.TabIndex = 2;
      this.cbDataType.SelectedIndexChanged += new System.EventHandler(this.cbDataType_SelectedIndexChanged);
      // 
      // dataTypeLabel
      // 
      this.dataTypeLabel.AutoSize = true;
      this.dataTypeLabel.Location = new System.Drawing.Point(5, 15);
      this.dataTypeLabel.Name = "lbDataType";
      this.dataTypeLabel.Size = new System.Drawing.Size(57, 13);
      this.dataTypeLabel.TabIndex = 1;
      this.dataTypeLabel.Text = "Data &Type";
      // 
      // directionLabel
      // 
      this.directionLabel.AutoSize = true;
      this.directionLabel.Location = new System.Drawing.Point(5, 64);
      this.directionLabel.Name = "lbDirection";
      this.directionLabel.Size = new System.Drawing.Size(49, 13);
      this.directionLabel.TabIndex = 3;
      this.directionLabel.Text = "&Direction";
      // 
      // nullCheckBox
      // 
      this.nullCheckBox.Location = new System.Drawing.Point(10, 67);
      this.nullCheckBox.Name = "cbNull";
      this.nullCheckBox.Size = new System.Drawing.Size(96, 23);
      this.nullCheckBox.TabIndex = 8;
      this.nullCheckBox.Text = "&Null Value";
      this.nullCheckBox.Click += new System.EventHandler(this.cbNull_Click);
      // 
      // ValueTextBox
      // 
      this.ValueTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.ValueTextBox.Location = new System.Drawing.Point(9, 36);
      this.ValueTextBox.Name = "edValue";
      this.ValueTextBox.Size = new System.Drawing.Size(414, 21);
      this.ValueTextBox.TabIndex = 6;
      this.ValueTextBox.TextChanged += new System.EventHandler(this.edValue_TextChanged);
      this.ValueTextBox.Leave += new System.EventHandler(this.OnParameterValueChanged);
      // 
      // valueLabel
      // 
      this.valueLabel.AutoSize = true;
      this.valueLabel.Location = new System.Drawing.Point(6, 20);
      this.valueLabel.Name = "lbValue";
      this.valueLabel.Size = new System.Drawing.Size(33, 13);
      this.valueLabel.TabIndex = 5;
      this.valueLabel.Text = "&Value";
      // 
      // contextMenu
      // 
      this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miAdd,
            this.miEdit,
            this.miRemove,
            this.miSeparator1,
            this.miMoveUp,
            this.miMoveDown});
      this.contextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
      // 
      // miAdd
      // 
      this.miAdd.Index = 0;
      this.miAdd.Text = "Add";
      this.miAdd.Click += new System.EventHandler(this.btAdd_Click);
      // 
      // miEdit
      // 
      this.miEdit.Index = 1;
      this.miEdit.Text = "Edit...";
      this.miEdit.Click += new System.EventHandler(this.miEdit_Click);
      // 
      // miRemove
      // 
      this.miRemove.Index = 2;
      this.miRemove.Text = "Remove";
      this.miRemove.Click += new System.EventHandler(this.btRemove_Click);
      // 
      // miSeparator1
      // 
      this.miSeparator1.Index = 3;
      this.miSeparator1.Text = "-";
      // 
      // miMoveUp
      // 
      this.miMoveUp.Index = 4;
      this.miMoveUp.Text = "Move Up";
      this.miMoveUp.Click += new System.EventHandler(this.btMoveUp_Click);
      // 
      // miMoveDown
      // 
      this.miMoveDown.Index = 5;
      this.miMoveDown.Text = "Move Down";
      this.miMoveDown.Click += new System.EventHandler(this.btMoveDown_Click);
      // 
      // pnValue
      // 
      this.pnValue.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.pnValue.Controls.Add(this.noteTextLabel);
      this.pnValue.Controls.Add(this.noteLabel);
      this.pnValue.Controls.Add(this.nullCheckBox);
      this.pnValue.Controls.Add(this.ValueTextBox);
      this.pnValue.Controls.Add(this.valueLabel);
      this.pnValue.Location = new System.Drawing.Point(196, 141);
      this.pnValue.Name = "pnValue";
      this.pnValue.Size = new System.Drawing.Size(429, 129);
      this.pnValue.TabIndex = 7;
      this.pnValue.TabStop = false;
      // 
      // noteTextLabel
      // 
      this.noteTextLabel.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.noteTextLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.noteTextLabel.Location = new System.Drawing.Point(40, 94);
      this.noteTextLabel.Name = "lbNoteText";
      this.noteTextLabel.Size = new System.Drawing.Size(381, 27);
      this.noteTextLabel.TabIndex = 10;
      this.noteTextLabel.Text = "You can assign a value to the parameter in order to execute the SQL statement. Thi" +
    "s value will not be saved in the model.";
      // 
      // noteLabel
      // 
      this.noteLabel.AutoSize = true;
      this.noteLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.noteLabel.Location = new System.Drawing.Point(7, 94);
      this.noteLabel.Name = "lbNote";
      this.noteLabel.Size = new System.Drawing.Size(36, 13);
      this.noteLabel.TabIndex = 9;
      this.noteLabel.Text = "Note:";
      // 
      // ParametersDialogFrame
      // 
      this.Controls.Add(this.btMoveDown);
      this.Controls.Add(this.btMoveUp);
      this.Controls.Add(this.ParameterList);
      this.Controls.Add(this.removeButton);
      this.Controls.Add(this.addButton);
      this.Controls.Add(this.topGroupBox);
      this.Controls.Add(this.parameterNameLabel);
      this.Controls.Add(this.pnValue);
      this.Name = "ParametersFrame";
      this.Size = new System.Drawing.Size(634, 282);
      this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ColumnsFrame_MouseUp);
      this.topGroupBox.ResumeLayout(false);
      this.topGroupBox.PerformLayout();
      this.pnValue.ResumeLayout(false);
      this.pnValue.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
