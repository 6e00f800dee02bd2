/*
 * Shows the parameters of an IDbCommand as a list of names and edits the selected one's data type,
 * direction, size, value and null flag, writing each change straight into the command's parameter
 * objects. FillControls rebuilds the list from Command, which must be set first. Selecting an item
 * runs SelectedParameterChanged, which fills the editors while loadingParam is set so that the
 * change handlers do not write back. Edits reach the parameter through combo selection changes,
 * the Leave events of the value and size boxes, and the null check box. The "..." button opens
 * ParameterValueEditorForm, which stores the text typed there on OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace EntityDeveloper
{
    /// <summary>
    /// Hosts the list on the left and the property editors in the group box; the read-only flag is
    /// tested by each enabling helper and overrides the direction-based enabling.
    /// </summary>
    public class ParametersFrame : FixedUserControl
    {
        public ListView lvParamName;
        private ColumnHeader colParemeters;

        protected Label lbParameterName;
        protected GroupBox panel1;
        protected Label lbSize;
        protected TextBox edSize;
        protected CheckBox cbNull;
        protected Label lbValue;
        private Label lbDataType;
        protected Label lbDirection;

        protected TextBox edValue;

        protected ComboBox cbDirection;
        private ComboBox cbDataType;
        private IContainer components;

        public ParametersFrame()
        {
            InitializeComponent();
            InitParameterDBTypes();
        }

        /// <summary>
        /// Supplies the items of the data type combo; the default lists every DbType member.
        /// Because the combo is sorted, items appear in ToString order, and IndexOf still finds
        /// them by value.
        /// </summary>
        protected virtual Array GetDbTypeValues()
        {
            return Enum.GetValues(typeof(DbType));
        }

        protected virtual Array GetWebDbTypeValues()
        {
            return Enum.GetValues(typeof(TypeCode));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Leaves ReturnValue out of the direction choices, to match FillControls, which never
        /// lists ReturnValue parameters. The size editor is hidden from the start.
        /// </summary>
        private void InitParameterDBTypes()
        {
            Array valuess = GetDbTypeValues();

            for (int i = 0; i < valuess.Length; i++)
            {
                cbDataType.Items.Add(valuess.GetValue(i));
            }

            foreach (System.Data.ParameterDirection e in Enum.GetValues(typeof(System.Data.ParameterDirection)))
            {
                if (e == System.Data.ParameterDirection.ReturnValue)
                    continue;

                cbDirection.Items.Add(e);
            }

            lbSize.Visible = false;
            edSize.Visible = false;
        }

        #region private fields

        private const string DefaultParameterBaseName = "Param";
        private const string paramWithNameExists = "Parameter with name '{0}' already exists.";
        private const string errorLabel = "Error";

        private IDbCommand FCommand;
        private ImageList images;
        protected Button btValue;
        /// <summary>
        /// Set while controls are being filled from code, so that the data type, direction and
        /// value-text handlers return without writing to the parameter.
        /// </summary>
        protected bool loadingParam;
        private bool disabled; //Полный запрет редактирования
        /// <summary>
        /// List position of the parameter last loaded into the editors, or -1; it lets
        /// EnabledEditing still answer while the list has no selection.
        /// </summary>
        private int lastSelectedParamIndex = -1;
        #endregion

        #region public properties
        public IDbCommand Command
        {
            get { return FCommand; }
            set { FCommand = value; }
        }

        public IDbDataParameter this[int index]
        {
            get
            {
                if (FCommand != null)
                    return (IDbDataParameter)FCommand.Parameters[lvParamName.Items[index].Text];
                else
                    return null;
            }
        }

        public IDbDataParameter SelectedParameter
        {
            get
            {
                if (lvParamName.SelectedIndices.Count > 0)
                {
                    return this[lvParamName.SelectedIndices[0]];
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// The bounds check covers a list that was rebuilt shorter since the index was stored.
        /// </summary>
        public IDbDataParameter LastSelectedParameter
        {
            get
            {
                if (FCommand != null && lastSelectedParamIndex < lvParamName.Items.Count && lastSelectedParamIndex > -1)
                    return this[lastSelectedParamIndex];
                else
                    return null;
            }
        }

        public int SelectedParamIndex
        {
            get
            {
                if (lvParamName.SelectedIndices.Count > 0)
                    return lvParamName.SelectedIndices[0];
                else
                    return -1;
            }
            // Clearing first keeps at most one item selected; -1 leaves nothing selected, and any
            // other value must be a valid list index.
            set
            {
                lvParamName.SelectedItems.Clear();
                if (value != -1)
                {
                    lvParamName.Items[value].Selected = true;
                    lvParamName.Items[value].Focused = true;
                }
            }
        }

        /// <summary>
        /// Enum-typed so a subclass can map its own type list; the default reads and writes DbType.
        /// </summary>
        protected virtual Enum GetDbType(int paramIndex)
        {
            return this[paramIndex].DbType;
        }

        protected virtual void SetDbType(int paramIndex, Enum dbType)
        {
            this[paramIndex].DbType = (DbType)dbType;
        }

        bool editableCollection = true;

        public bool EditableCollection
        {
            get { return editableCollection; }
            // Label editing follows the value unless the frame is read-only, which always keeps it
            // off.
            set
            {
                editableCollection = value;
                lvParamName.LabelEdit = value;

                if (disabled)
                    lvParamName.LabelEdit = false;
            }
        }

        #endregion

        #region private procedures

        /// <summary>
        /// Rebuilds the list and tries to keep the same position selected: with item 3 selected and
        /// only two items after the rebuild, item 0 is selected instead.
        /// </summary>
        public void FillControls() 
        {
            int lastSelIndex = SelectedParamIndex;
            lvParamName.Items.Clear();
            bool haveParams = FCommand.Parameters.Count > 0;
            EnableControls(haveParams);
            if (haveParams)
            {
                for (int i = 0; i < FCommand.Parameters.Count; i++)
                {
                    if (((IDbDataParameter)FCommand.Parameters[i]).Direction == System.Data.ParameterDirection.ReturnValue)
                        continue;
                    
                    lvParamName.Items.Add(((IDbDataParameter)FCommand.Parameters[i]).ParameterName);
                }

                if (lastSelIndex >= 0 && lastSelIndex < lvParamName.Items.Count)
                    SelectedParamIndex = lastSelIndex;
                else if (lvParamName.Items.Count > 0)
                    SelectedParamIndex = 0;
            }
            else
            {
                // Resetting the combos raises their SelectedIndexChanged; the flag makes those
                // handlers return before they read a selected item.
                loadingParam = true;
                try
                {
                    ClearParameterControls();
                }
                finally
                {
                    loadingParam = false;
                }
            }
        }

        protected virtual void ClearParameterControls()
        {
            cbDataType.SelectedIndex = -1;
            cbDirection.SelectedIndex = -1;
            edValue.Text = "";
            edSize.Text = "";
            cbNull.Checked = false;
        }

        /// <summary>
        /// DbType.Object disables the value, "..." button and null box; the size controls are
        /// always disabled here, and read-only mode switches off everything.
        /// </summary>
        protected virtual void ParameterDbTypeChanged(Enum dbType)
        {
            EnabledValueControls(EnabledEditing);

            // for dbType which does not support a value to not display any value in the control
            edValue.Enabled = !((DbType)dbType == DbType.Object);
            btValue.Enabled = edValue.Enabled;
            lbValue.Enabled = edValue.Enabled;
            cbNull.Enabled = edValue.Enabled;

            lbSize.Enabled = false;
            edSize.Enabled = false;

            if (disabled)
            {
                edValue.Enabled = false;

                btValue.Enabled = false;
                lbValue.Enabled = false;
                cbNull.Enabled = false;

                lbSize.Enabled = false;
                edSize.Enabled = false;
            }
        }

        /// <summary>
        /// Read-only mode forces enable to false before any control is touched.
        /// </summary>
        protected virtual void EnableControls(bool enable)
        {
            if (disabled)
                enable = false;

            EnabledValueControls(EnabledEditing && enable);
            cbDataType.Enabled = enable;
            lbDataType.Enabled = enable;
            cbDirection.Enabled = enable;
            lbDirection.Enabled = enable;
            edSize.Enabled = enable;
            lbSize.Enabled = enable;
        }

        /// <summary>
        /// Loads the type first, so ParameterDbTypeChanged sets enabling before the null box is
        /// read. A size of 0 is shown blank. The null box is checked only when the value is a real
        /// null, so DBNull leaves it clear. The closing call sets the value controls from direction
        /// and read-only state alone.
        /// </summary>
        protected virtual void SelectedParameterChanged(int index)
        {
            loadingParam = true;
            lastSelectedParamIndex = index;
            try
            {
                cbDataType.SelectedIndex = cbDataType.Items.IndexOf(GetDbType(index));
                ParameterDbTypeChanged(GetDbType(index));

                cbDirection.SelectedIndex = cbDirection.Items.IndexOf(this[index].Direction);

                DisplayValue(this[index]);

                if (this[index].Size == 0)
                    edSize.Text = "";
                else
                    edSize.Text = this[index].Size.ToString();

                if (cbNull.Enabled || disabled)
                    cbNull.Checked = this[index].Value == null;
                else
                    cbNull.Checked = false;

                EnabledValueControls(EnabledEditing);
            }
            finally
            {
                loadingParam = false;
            }
        }

        #endregion

        #region delsign

        #region И так сойдет
        /// <summary>
        /// btValue_Click casts the result to ParameterValueEditorForm, so an override must return
        /// that type or a subclass.
        /// </summary>
        protected virtual Form CreateParamValueEditor()
        {
            return new ParameterValueEditorForm(this);
        }

        protected virtual string GetParameterBaseName()
        {
            return DefaultParameterBaseName;
        }        

        #endregion

        #endregion

        /// <summary>
        /// Each array element is followed by "; ", so {1, null} shows as "1; (null); ". Other
        /// values use ToString.
        /// </summary>
        protected virtual void DisplayValue(IDbDataParameter parameter)
        {
            object value = parameter.Value;
            if (value == null)
            {
                edValue.Text = String.Empty;
                return;
            }
            if (value.GetType().IsArray)
            {
                StringBuilder arrayText = new StringBuilder(256);

                foreach (object element in (Array)value)
                {
                    if (element == null)
                        arrayText.Append("(null)");
                    else
                        arrayText.Append(element.ToString());
                    
                    arrayText.Append("; ");
                }

                edValue.Text = arrayText.ToString();
            }
            else
                edValue.Text = value.ToString(); ;
        }

        /// <summary>
        /// The list and the frame itself share the MouseUp handler; edSize starts disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParametersFrame));
            this.images = new System.Windows.Forms.ImageList(this.components);
            this.lvParamName = new System.Windows.Forms.ListView();
            this.colParemeters = new System.Windows.Forms.ColumnHeader();
            this.lbParameterName = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.GroupBox();
            this.btValue = new System.Windows.Forms.Button();
            this.edSize = new System.Windows.Forms.TextBox();
            this.cbNull = new System.Windows.Forms.CheckBox();
            this.edValue = new System.Windows.Forms.TextBox();
            this.cbDirection = new System.Windows.Forms.ComboBox();
            this.cbDataType = new System.Windows.Forms.ComboBox();
            this.lbDataType = new System.Windows.Forms.Label();
            this.lbDirection = new System.Windows.Forms.Label();
            this.lbValue = new System.Windows.Forms.Label();
            this.lbSize = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // images
            // 
            this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
            this.images.TransparentColor = System.Drawing.Color.Magenta;
            this.images.Images.SetKeyName(0, "");
            this.images.Images.SetKeyName(1, "");
            // 
            // lvParamName
            // 
            this.lvParamName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lvParamName.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colParemeters});
            this.lvParamName.FullRowSelect = true;
            this.lvParamName.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvParamName.HideSelection = false;
            this.lvParamName.Location = new System.Drawing.Point(8, 24);
            this.lvParamName.MultiSelect = false;
            this.lvParamName.Name = "lvParamName";
            this.lvParamName.Size = new System.Drawing.Size(152, 260);
            this.lvParamName.TabIndex = 11;
            this.lvParamName.UseCompatibleStateImageBehavior = false;
            this.lvParamName.View = System.Windows.Forms.View.Details;
            this.lvParamName.SelectedIndexChanged += new System.EventHandler(this.lvParamName_SelectedIndexChanged);
            this.lvParamName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lvParamName_KeyUp);
            this.lvParamName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lvParamName_MouseDown);
            this.lvParamName.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ContainerList_MouseUp);
            // 
            // colParemeters
            // 
            this.colParemeters.Text = "Parameter Name";
            this.colParemeters.Width = 148;
            // 
            // lbParameterName
            // 
            this.lbParameterName.AutoSize = true;
            this.lbParameterName.Location = new System.Drawing.Point(8, 8);
            this.lbParameterName.Name = "lbParameterName";
            this.lbParameterName.Size = new System.Drawing.Size(86, 13);
            this.lbParameterName.TabIndex = 15;
            this.lbParameterName.Text = "Parameter Name";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.btValue);
            this.panel1.Controls.Add(this.edSize);
            this.panel1.Controls.Add(this.cbNull);
            this.panel1.Controls.Add(this.edValue);
            this.panel1.Controls.Add(this.cbDirection);
            this.panel1.Controls.Add(this.cbDataType);
            this.panel1.Controls.Add(this.lbDataType);
            this.panel1.Controls.Add(this.lbDirection);
            this.panel1.Controls.Add(this.lbValue);
            this.panel1.Controls.Add(this.lbSize);
            this.panel1.Location = new System.Drawing.Point(197, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(272, 277);
            this.panel1.TabIndex = 14;
            this.panel1.TabStop = false;
            // 
            // btValue
            // 
            this.btValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btValue.BackColor = System.Drawing.SystemColors.Control;
            this.btValue.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btValue.Location = new System.Drawing.Point(235, 79);
            this.btValue.Name = "btValue";
            this.btValue.Size = new System.Drawing.Size(27, 21);
            this.btValue.TabIndex = 7;
            this.btValue.Text = "...";
            this.btValue.UseVisualStyleBackColor = false;
            this.btValue.Click += new System.EventHandler(this.btValue_Click);
            // 
            // edSize
            // 
            this.edSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.edSize.Enabled = false;
            this.edSize.Location = new System.Drawing.Point(8, 148);
            this.edSize.Name = "edSize";
            this.edSize.Size = new System.Drawing.Size(110, 20);
            this.edSize.TabIndex = 11;
            this.edSize.TextChanged += new System.EventHandler(this.edSize_TextChanged);
            this.edSize.Leave += new System.EventHandler(this.edSize_Leave);
            // 
            // cbNull
            // 
            this.cbNull.Location = new System.Drawing.Point(8, 109);
            this.cbNull.Name = "cbNull";
            this.cbNull.Size = new System.Drawing.Size(96, 23);
            this.cbNull.TabIndex = 8;
            this.cbNull.Text = "Null Value";
            this.cbNull.Click += new System.EventHandler(this.cbNull_Click);
            // 
            // edValue
            // 
            this.edValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.edValue.Location = new System.Drawing.Point(8, 79);
            this.edValue.Name = "edValue";
            this.edValue.Size = new System.Drawing.Size(222, 20);
            this.edValue.TabIndex = 6;
            this.edValue.TextChanged += new System.EventHandler(this.edValue_TextChanged);
            this.edValue.Leave += new System.EventHandler(this.edValue_Leave);
            // 
            // cbDirection
            // 
            this.cbDirection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDirection.DropDownWidth = 72;
            this.cbDirection.Location = new System.Drawing.Point(152, 31);
            this.cbDirection.Name = "cbDirection";
            this.cbDirection.Size = new System.Drawing.Size(110, 21);
            this.cbDirection.TabIndex = 4;
            this.cbDirection.SelectedIndexChanged += new System.EventHandler(this.cbDirection_SelectedIndexChanged);
            // 
            // cbDataType
            // 
            this.cbDataType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDataType.DropDownWidth = 182;
            this.cbDataType.Location = new System.Drawing.Point(8, 31);
            this.cbDataType.Name = "cbDataType";
            this.cbDataType.Size = new System.Drawing.Size(136, 21);
            this.cbDataType.Sorted = true;
            this.cbDataType.TabIndex = 2;
            this.cbDataType.SelectedIndexChanged += new System.EventHandler(this.cbDataType_SelectedIndexChanged);
            // 
            // lbDataType
            // 
            this.lbDataType.AutoSize = true;
            this.lbDataType.Location = new System.Drawing.Point(8, 14);
            this.lbDataType.Name = "lbDataType";
            this.lbDataType.Size = new System.Drawing.Size(57, 13);
            this.lbDataType.TabIndex = 1;
            this.lbDataType.Text = "Data Type";
            // 
            // lbDirection
            // 
            this.lbDirection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbDirection.AutoSize = true;
            this.lbDirection.Location = new System.Drawing.Point(152, 15);
            this.lbDirection.Name = "lbDirection";
            this.lbDirection.Size = new System.Drawing.Size(49, 13);
            this.lbDirection.TabIndex = 3;
            this.lbDirection.Text = "Direction";
            // 
            // lbValue
            // 
            this.lbValue.AutoSize = true;
            this.lbValue.Location = new System.Drawing.Point(8, 62);
            this.lbValue.Name = "lbValue";
            this.lbValue.Size = new System.Drawing.Size(34, 13);
            this.lbValue.TabIndex = 5;
            this.lbValue.Text = "Value";
            // 
            // lbSize
            // 
            this.lbSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbSize.AutoSize = true;
            this.lbSize.Location = new System.Drawing.Point(8, 133);
            this.lbSize.Name = "lbSize";
            this.lbSize.Size = new System.Drawing.Size(27, 13);
            this.lbSize.TabIndex = 10;
            this.lbSize.Text = "Size";
            // 
            // ParametersFrame
            // 
            this.Controls.Add(this.lvParamName);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lbParameterName);
            this.MinimumSize = new System.Drawing.Size(480, 190);
            this.Name = "ParametersFrame";
            this.Size = new System.Drawing.Size(480, 300);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ContainerList_MouseUp);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// ListView raises this event once when the old item is deselected and again when the new
        /// one is selected; the early return skips the empty moment between them so the editors are
        /// not reloaded for it.
        /// </summary>
        private void lvParamName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (SelectedParamIndex == -1 && lvParamName.Items.Count > 0)
                return;
            
            if (SelectedParamIndex != -1)
                SelectedParameterChanged(SelectedParamIndex);

            if (disabled)
            {
                edSize.Enabled = false;
                lbSize.Enabled = false;
            }
        }

        /// <summary>
        /// Writes the new type, then reassigns the current text so the parameter can take it under
        /// that type. If the assignment throws, the value and text are cleared. Empty text stores
        /// null. A parameter must be selected.
        /// </summary>
        private void cbDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (loadingParam)
                return;
            else
            {
                IDataParameter selectedParam = SelectedParameter;
                Enum dbType = (Enum)cbDataType.Items[cbDataType.SelectedIndex];
                SetDbType(SelectedParamIndex, dbType);

                try
                {
                    if (edValue.Text == "")
                        selectedParam.Value = null;
                    else
                        if (edValue.Enabled)
                            selectedParam.Value = edValue.Text;
                }
                catch
                {
                    selectedParam.Value = null;
                    edValue.Text = "";
                }

                ParameterDbTypeChanged(dbType);
                cbNull.Checked = selectedParam.Value == null;
            }
        }

        /// <summary>
        /// True only for Input and InputOutput. With no selection it falls back to the last loaded
        /// parameter, and it is true when none was ever loaded.
        /// </summary>
        private bool EnabledEditing
        {
            get
            {
                if (SelectedParameter != null)
                    return (SelectedParameter.Direction == System.Data.ParameterDirection.Input ||
                        SelectedParameter.Direction == System.Data.ParameterDirection.InputOutput);
                else
                    return LastSelectedParameter == null || (LastSelectedParameter.Direction == System.Data.ParameterDirection.Input || LastSelectedParameter.Direction == System.Data.ParameterDirection.InputOutput);
            }
        }

        /// <summary>
        /// Combines the request with the direction rule again, so callers cannot enable the value
        /// for an output parameter; read-only mode wins over both.
        /// </summary>
        private void EnabledValueControls(bool enable)
        {
            bool value = enable && EnabledEditing;

            if (disabled)
                value = false;

            edValue.Enabled = value;
            lbValue.Enabled = value;
            btValue.Enabled = value;
            cbNull.Enabled = value;
        }

        #region Events

        /// <summary>
        /// The new direction is written at once, then the value controls are re-enabled or disabled
        /// to match it.
        /// </summary>
        private void cbDirection_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (loadingParam)
                return;

            SelectedParameter.Direction = (System.Data.ParameterDirection)(cbDirection.Items[cbDirection.SelectedIndex]);

            EnabledValueControls(EnabledEditing);
        }

        /// <summary>
        /// Typing a non-empty value clears the null box; the value itself is stored only on Leave.
        /// </summary>
        private void edValue_TextChanged(object sender, EventArgs e)
        {
            if (loadingParam)
                return;

            if (cbNull.Checked && edValue.Text != "")
                cbNull.Checked = false;
        }

        /// <summary>
        /// Stores the text as a string with no type conversion; an empty box stores null.
        /// </summary>
        private void edValue_Leave(object sender, EventArgs e)
        {
            if (edValue.Text == "")
                SelectedParameter.Value = null;
            else
                SelectedParameter.Value = edValue.Text;
        }

        /// <summary>
        /// Checking sets the value to null and reloads the editors, which empties the text box;
        /// unchecking changes nothing until a value is typed and the box is left.
        /// </summary>
        private void cbNull_Click(object sender, EventArgs e)
        {
            if (cbNull.Checked)
            {
                SelectedParameter.Value = null;
                SelectedParameterChanged(SelectedParamIndex);
            }
        }

        private void edSize_TextChanged(object sender, EventArgs e)
        {
            if (loadingParam)
                return;
        }

        /// <summary>
        /// An empty box stores 0. A non-numeric entry restores the old size, shown as "0" rather
        /// than blank; other errors, such as an OverflowException for "99999999999", are shown in a
        /// message box and leave the size as it was.
        /// </summary>
        private void edSize_Leave(object sender, EventArgs e)
        {
            try
            {
                if (String.IsNullOrEmpty(edSize.Text))
                    SelectedParameter.Size = 0;
                else
                    SelectedParameter.Size = Convert.ToInt32(edSize.Text);
            }
            catch (FormatException )
            {
                edSize.Text = SelectedParameter.Size.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        #endregion

        /// <summary>
        /// A release inside the list area over empty space below the items selects the last item,
        /// so a parameter stays selected. The hit test uses the current cursor position converted
        /// to list coordinates.
        /// </summary>
        private void ContainerList_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Y < lvParamName.Height + lvParamName.Top && e.Y > lvParamName.Top &&
                e.X < lvParamName.Width + lvParamName.Left && e.X > lvParamName.Left)
            {
                if (lvParamName.Items.Count > 0)
                {
                    Point p = lvParamName.PointToClient(Cursor.Position);
                    if (lvParamName.GetItemAt(p.X, p.Y) == null)    // empty space
                    {
                        SelectedParamIndex = lvParamName.Items.Count - 1;
                    }
                }
            }
        }

        /// <summary>
        /// F2 starts renaming the selected item, but only while label editing is allowed.
        /// </summary>
        private void lvParamName_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2 && SelectedParamIndex >= 0)
            {
                if (lvParamName.LabelEdit)
                {
                    lvParamName.Items[SelectedParamIndex].BeginEdit();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Opens the editor modally on the selected parameter and shows the new value only when the
        /// dialog closes with OK.
        /// </summary>
        private void btValue_Click(object sender, EventArgs e)
        {
            ParameterValueEditorForm editor = (ParameterValueEditorForm) CreateParamValueEditor();
            editor.Parameter = SelectedParameter;
            if (editor.ShowDialog() == DialogResult.OK)
            {
                DisplayValue(SelectedParameter);
            }
        }

        /// <summary>
        /// Moving focus to the list raises Leave on a focused value or size box, which commits its
        /// text.
        /// </summary>
        private void lvParamName_MouseDown(object sender, MouseEventArgs e)
        {
            this.lvParamName.Select();
        }

        /// <summary>
        /// Setting true disables or locks every editor at once. Setting false unlocks only the text
        /// boxes and label editing, which is set to true without consulting EditableCollection; the
        /// combos and null box come back when an enabling helper next runs.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return disabled;
            }
            set
            {
                disabled = value;
                if (disabled)
                {
                    edSize.ReadOnly = true;
                    cbNull.Enabled = false;
                    edValue.ReadOnly = true;
                    cbDirection.Enabled = false;
                    cbDataType.Enabled = false;
                    lvParamName.LabelEdit = false;
                }
                else
                {
                    edSize.ReadOnly = false;
                    edValue.ReadOnly = false;
                    lvParamName.LabelEdit = true;
                }
            }
        }
    }

    /// <summary>
    /// Modal dialog that edits one parameter value as text; it has no editor control until
    /// Parameter is assigned, so that must happen before ShowDialog.
    /// </summary>
    public class ParameterValueEditorForm : Form
    {
        private Button btOK;
        private Button btCancel;
        private System.ComponentModel.Container components;
        private RichTextBox edRichText;
        protected IDataParameter parameter;
        private object caller;

        public ParameterValueEditorForm(object caller)
        {
            InitInterface();
            this.caller = caller;
            StartPosition = FormStartPosition.CenterParent;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each non-null assignment creates and adds another editor control, sized to fill the
        /// space above the buttons: placed at y 8 with OK at top 200, its height is 200 - 8 - 8 =
        /// 184.
        /// </summary>
        public IDataParameter Parameter
        {
            get { return parameter; }
            set 
            {
                parameter = value;
                if (parameter != null)
                {
                    Control editControl = CreateEditorControl();
                    editControl.TabIndex = 0;
                    editControl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left) | AnchorStyles.Right)));
                    editControl.Location = new Point(8, 8);
                    editControl.Width = this.Width - 24;
                    editControl.Height = (this.btOK.Top - editControl.Top) - 8;

                    this.Controls.Add(editControl);
                    this.ActiveControl = editControl;

                    LoadValue();
                }
            }
        }

        /// <summary>
        /// LoadValue and SaveValue read edRichText, so an override that returns a different control
        /// needs matching overrides of both.
        /// </summary>
        protected virtual Control CreateEditorControl()
        {
            edRichText = new RichTextBox();
            edRichText.Multiline = true;
            edRichText.WordWrap = false;
            edRichText.Text = "";

            return edRichText;
        }

        /// <summary>
        /// Null, DBNull and arrays all load as empty text; pressing OK then stores an empty string
        /// in their place.
        /// </summary>
        protected virtual void LoadValue()
        {
            if (parameter.Value == null || parameter.Value == DBNull.Value || parameter.Value.GetType().IsArray) 
            {
                edRichText.Text = "";
                return;
            }

            edRichText.Text = parameter.Value.ToString();
        }

        /// <summary>
        /// Always stores a string; any conversion to the parameter's type is left to the parameter.
        /// </summary>
        protected virtual void SaveValue()
        {
            parameter.Value = edRichText.Text;
        }

        /// <summary>
        /// OK has no DialogResult of its own; it is set in the click handler only after saving
        /// succeeds. Cancel closes through CancelButton.
        /// </summary>
        private void InitInterface()
        {
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();

            this.SuspendLayout();

            this.btOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(385, 200);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 25);
            this.btOK.TabIndex = 100;
            this.btOK.Text = "OK";
            this.btOK.Click += new EventHandler(btOK_Click);

            this.btCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(466, 200);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 25);
            this.btCancel.TabIndex = 101;
            this.btCancel.Text = "Cancel";

            this.AutoScaleMode = AutoScaleMode.None;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(556, 234);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.btOK, this.btCancel });
            this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(204)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(200, 100);
            this.Name = "ParameterValueEditorForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Show;
            this.Text = "Parameter Value Editor";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// A save that throws shows the message and leaves the dialog open, since DialogResult is
        /// not set.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (parameter != null) SaveValue();
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }
}
