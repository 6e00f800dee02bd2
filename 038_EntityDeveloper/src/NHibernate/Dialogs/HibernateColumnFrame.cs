/*
 * A Windows Forms frame for viewing and editing one column mapping of a property. Assigning
 * MappingValue or Column refills the controls: InitControlsValues decides whether the mapping-mode
 * combo can be used, then ShowColumnProperties copies the column into the fields. An empty name,
 * length, precision or scale is shown as a gray italic placeholder holding the default, and the
 * italic font itself marks "no value" when reading back. Changing the mapping mode swaps _column
 * and enables the edit panel only for custom mapping. AcceptChanges stores the mode and, for
 * custom mapping, writes every field back, turning three-state boxes into true, false or null.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.Data.Linq.Mapping;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Mapping;
using System.Drawing;
using System.Linq;
using Devart.Common;

namespace EntityDeveloper.NHibernate.Dialogs
{
    public class HibernateColumnFrame : BaseDialogFrame
    {
        /// <summary>
        /// The mapping being edited; its key's property path decides whether the mode combo is
        /// enabled, and its columns supply _column when the mode changes.
        /// </summary>
        private PropertyMappingValue _mappingValue;
        /// <summary>
        /// Column whose values fill the panel; it is replaced by the mode handler, so it is not
        /// always the object that was assigned.
        /// </summary>
        private HibernateColumn _column;
        /// <summary>
        /// Base caption including its mnemonic marker; DisplayNotNullText appends a default suffix
        /// to it.
        /// </summary>
        private const string NOT_NULL = "N&ot Null";
        private const string UNICODE = "Unicod&e";
        /// <summary>
        /// Shown only as a label suffix while Not Null is indeterminate; it is never written to the
        /// column.
        /// </summary>
        private bool? _defaultNotNull;

        private IContainer components;
        private NumericUpDown tbScale;
        private NumericUpDown tbPrecision;
        private NumericUpDown tbLength;
        private Label label5;
        private Label label10;
        private CheckBox chbUnique;
        private TextBox tbSQLType;
        private Label label7;
        private Label label6;
        private CheckBox chbNotNull;
        private Label label8;
        private TextBox tbColumnName;
        private Label label1;
        private TextBox tbDefault;
        private TextBox tbCheck;
        private Label label2;
        private TextBox tbIndex;
        private Label label3;
        private TextBox tbUniqueKey;
        private Label label4;
        private Label label9;
        private ComboBox cbMappingMode;
        private FixedPanel pnSource;
        private CheckBox chbUnicode;
        private CheckBox chbFixedLength;

        public HibernateColumnFrame() : base("Column Editor")
        {
            InitializeComponent();
        }

        #region props

        /// <summary>
        /// Refreshes the controls only when a different value is assigned, so reassigning the same
        /// mapping does not discard edits.
        /// </summary>
        public PropertyMappingValue MappingValue
        {
            get => _mappingValue;
            set
            {
                if (_mappingValue != value)
                {
                    _mappingValue = value;
                    InitControlsValues();
                }
            }
        }

        /// <summary>
        /// Like MappingValue, a changed value triggers a full refresh; setting both properties
        /// refreshes twice.
        /// </summary>
        public HibernateColumn Column
        {
            get => _column;
            set
            {
                if (_column != value)
                {
                    _column = value;
                    InitControlsValues();
                }
            }
        }

        /// <summary>
        /// Backed by the Not Null box's Enabled flag. When false, the box is forced to checked, and
        /// neither ShowColumnProperties nor AcceptChanges touches the column's NotNull.
        /// </summary>
        public bool AllowNull
        {
            get => chbNotNull.Enabled;
            set
            {
                chbNotNull.Enabled = value;
                if (!value)
                    chbNotNull.Checked = true;
            }
        }

        public bool? DefaultNotNull
        {
            get => _defaultNotNull;
            set => _defaultNotNull = value;
        }
        #endregion

        #region methods

        /// <summary>
        /// The combo is usable when the path starts with a HibernateProperty and contains no
        /// HibernateRelationProperty, or starts with a HibernateAssociation, or starts with a
        /// HibernateRelationProperty whose RelationClass is a ComplexType. Otherwise it is pinned
        /// to index 0 and disabled. The cast relies on the combo items being in ColumnMappingState
        /// order: custom, default, none.
        /// </summary>
        protected void InitControlsValues()
        {
            if (_mappingValue != null && _mappingValue.MappingKey.PropertyPath.Count > 0 &&
                ((_mappingValue.MappingKey.PropertyPath[0] is HibernateProperty &&
                  !_mappingValue.MappingKey.PropertyPath.Any(o =>o is HibernateRelationProperty)) ||  
                 (_mappingValue.MappingKey.PropertyPath[0] is HibernateAssociation ||
                  (_mappingValue.MappingKey.PropertyPath[0] is HibernateRelationProperty &&
                   ((HibernateRelationProperty) _mappingValue.MappingKey.PropertyPath[0]).RelationClass is
                       ComplexType))))
            {
                // If this changes the index, SelectedIndexChanged runs first and may replace
                // _column with the mapping's own column before the refresh below.
                cbMappingMode.SelectedIndex = (int) _mappingValue.MappingState;
                cbMappingMode.Enabled = true;
            }
            else
            {
                cbMappingMode.SelectedIndex = 0;
                cbMappingMode.Enabled = false;
            }

            ShowColumnProperties();
        }

        private void ShowColumnProperties()
        {
            if (_column != null)
            {
                // Goes through SetTextBoxValue so that an empty name shows the generated
                // placeholder rather than a blank box.
                SetTextBoxValue(Column.Name);
                tbSQLType.Text = Column.SqlType;
                chbFixedLength.Checked = Column.FixedLength;

                // A null Unicode is shown as the indeterminate state, which AcceptChanges turns
                // back into null.
                if(!Column.Unicode.HasValue)
                    chbUnicode.CheckState = CheckState.Indeterminate;
                else
                    chbUnicode.Checked = Column.Unicode.Value;

                if (AllowNull)
                {
                    if (!Column.NotNull.HasValue)
                        chbNotNull.CheckState = CheckState.Indeterminate;
                    else
                        chbNotNull.Checked = Column.NotNull.Value;
                }

                chbUnique.Checked = Column.Unique;
                // A null length, precision or scale becomes an italic model default, so Model must
                // be a HibernateContextModel at this point.
                SetLengthNumericUpDown(Column.Length);
                SetPrecisionNumericUpDown(Column.Precision);
                SetScaleNumericUpDown(Column.Scale);
                tbDefault.Text = Column.Default;
                tbCheck.Text = Column.Check;
                tbIndex.Text = Column.Index;
                tbUniqueKey.Text = Column.UniqueKey;
            }
            else
            {
                // With no column, the fields are blanked; the name box is also returned to its
                // regular style so no stale placeholder remains.
                tbColumnName.Text = "";
                SetTextBoxColor(false);

                tbSQLType.Text = "";
                chbFixedLength.Checked = false;
                chbUnicode.Checked = false;
                chbNotNull.Checked = false;
                chbUnique.Checked = false;
                tbLength.Text = "";
                tbPrecision.Text = "";
                tbScale.Text = "";
                tbDefault.Text = "";
                tbCheck.Text = "";
                tbIndex.Text = "";
                tbUniqueKey.Text = "";
            }
        }
        #endregion

        /// <summary>
        /// The mapping state is saved even when no column fields are written.
        /// </summary>
        public override void AcceptChanges()
        {
            if (_mappingValue != null)
                _mappingValue.MappingState = (ColumnMappingState)cbMappingMode.SelectedIndex;

            // Fields are copied back only in custom mode, since in default mode _column is the
            // property's shared source column, shown read-only.
            if (_column != null && cbMappingMode.SelectedIndex == 0)
            {
                Column.Name = GetTextBoxValue();
                Column.SqlType = tbSQLType.Text;
                Column.FixedLength = chbFixedLength.Checked;
                switch (chbUnicode.CheckState)
                {
                    case CheckState.Checked:
                        Column.Unicode = true;
                        break;
                    case CheckState.Indeterminate:
                        Column.Unicode = null;
                        break;
                    case CheckState.Unchecked:
                        Column.Unicode = false;
                        break;
                }

                if (AllowNull)
                    switch (chbNotNull.CheckState)
                    {
                        case CheckState.Checked:
                            Column.NotNull = true;
                            break;
                        case CheckState.Indeterminate:
                            Column.NotNull = null;
                            break;
                        case CheckState.Unchecked:
                            Column.NotNull = false;
                            break;
                    }

                // An italic placeholder or an empty box gives null, so a displayed default is not
                // copied into the column as an explicit value.
                Column.Length = GetNumericUpDownValue(tbLength);
                Column.Precision = GetNumericUpDownValue(tbPrecision);
                Column.Scale = GetNumericUpDownValue(tbScale);
                Column.Unique = chbUnique.Checked;
                Column.Default = tbDefault.Text;
                Column.Check = tbCheck.Text;
                Column.Index = tbIndex.Text;
                Column.UniqueKey = tbUniqueKey.Text;
            }
        }
        
        /// <summary>
        /// Once the frame is hosted, its containing form is switched to a fixed dialog border; with
        /// no parent or form, nothing changes.
        /// </summary>
        private void ChildForm_ParentChanged(object sender, EventArgs e)
        {
            var form = Parent?.FindForm();
            if (form != null) form.FormBorderStyle = FormBorderStyle.FixedDialog;
        }

        /// <summary>
        /// Italic means the box shows the generated placeholder, so "" is returned to keep the name
        /// unset.
        /// </summary>
        private string GetTextBoxValue()
        {
            return tbColumnName.Font.Italic ? "" : tbColumnName.Text;
        }

        /// <summary>
        /// For an existing name, the placeholder style is cleared first, because that step empties
        /// the text, and then the real name is written.
        /// </summary>
        private void SetTextBoxValue(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                SetTextBoxColor(true);
            }
            else
            {
                SetTextBoxColor(false);
                tbColumnName.Text = value;
            }
        }

        /// <summary>
        /// Switches only when the current style differs, so repeated calls keep what the user
        /// typed. The italic text comes from Column.GetColumnName, using the mapping key or null
        /// when there is no mapping value.
        /// </summary>
        private void SetTextBoxColor(bool italic)
        {
            if(italic)
            {
                if (!tbColumnName.Font.Italic)
                {
                    tbColumnName.Font = new Font(tbColumnName.Font, FontStyle.Italic );
                    tbColumnName.ForeColor = Color.Gray;
                    tbColumnName.Text = Column.GetColumnName(_mappingValue != null ? _mappingValue.MappingKey : null);
                }
            }
            else
            {
                if (tbColumnName.Font.Italic)
                {
                    tbColumnName.Font = new Font(tbColumnName.Font, FontStyle.Regular);
                    tbColumnName.ForeColor = SystemColors.WindowText;
                    tbColumnName.Text = "";
                }
            }
        }

        /// <summary>
        /// Wired to Enter; removes the placeholder so the user starts typing in an empty, regular
        /// box.
        /// </summary>
        private void tbColumnName_GotFocus(object sender, EventArgs e)
        {
            SetTextBoxColor(false);
        }

        /// <summary>
        /// Wired to Leave; a box left empty falls back to the placeholder, which GetTextBoxValue
        /// later reads as "".
        /// </summary>
        private void tbColumnName_LostFocus(object sender, EventArgs e)
        {
            if (tbColumnName.Text == "")
            {
                SetTextBoxColor(true);
            }
        }

        /// <summary>
        /// Example: with Length italic and showing the model default, the result is null; after
        /// typing 40 in regular style, it is 40. The designer limits Value to -1 through
        /// 1000000000, so the cast to int cannot overflow.
        /// </summary>
        private int? GetNumericUpDownValue(NumericUpDown numericUpDown)
        {
            return numericUpDown.Font.Italic ? (int?)null : string.IsNullOrEmpty(numericUpDown.Text) ? (int?)null : (int)numericUpDown.Value;
        }

        /// <summary>
        /// null shows the model default in italic; a number is written in regular style after the
        /// placeholder is cleared.
        /// </summary>
        private void SetPrecisionNumericUpDown(int? value)
        {
            if(!value.HasValue)
            {
                SetPrecisionNumericUpDownColor(true);
            }
            else
            {
                SetPrecisionNumericUpDownColor(false);
                tbPrecision.Text = value.ToString();
            }
        }

        /// <summary>
        /// The placeholder is the model's DefaultPrecision, or empty text if it has none; the
        /// regular branch clears the text so the default is not taken as typed input.
        /// </summary>
        private void SetPrecisionNumericUpDownColor(bool italic)
        {
            if (italic)
            {
                if (!tbPrecision.Font.Italic)
                {
                    tbPrecision.Font = new Font(tbPrecision.Font, FontStyle.Italic);
                    tbPrecision.ForeColor = Color.Gray;
                    tbPrecision.Text = ((HibernateContextModel)Model).DefaultPrecision.HasValue ? ((HibernateContextModel)Model).DefaultPrecision.ToString() : "";
                }
            }
            else
            {
                if (tbPrecision.Font.Italic)
                {
                    tbPrecision.Font = new Font(tbPrecision.Font, FontStyle.Regular);
                    tbPrecision.ForeColor = SystemColors.WindowText;
                    tbPrecision.Text = "";
                }
            }
        }

        private void tbPrecision_GotFocus(object sender, EventArgs e)
        {
            SetPrecisionNumericUpDownColor(false);
        }

        private void tbPrecision_LostFocus(object sender, EventArgs e)
        {
            if (tbPrecision.Text == "")
            {
                SetPrecisionNumericUpDownColor(true);
            }
        }

        /// <summary>
        /// Same pattern as precision, using the model's DefaultScale.
        /// </summary>
        private void SetScaleNumericUpDown(int? value)
        {
            if (!value.HasValue)
            {
                SetScaleNumericUpDownColor(true);
            }
            else
            {
                SetScaleNumericUpDownColor(false);
                tbScale.Text = value.ToString();
            }
        }

        private void SetScaleNumericUpDownColor(bool italic)
        {
            if (italic)
            {
                if (!tbScale.Font.Italic)
                {
                    tbScale.Font = new Font(tbScale.Font, FontStyle.Italic);
                    tbScale.ForeColor = Color.Gray;
                    tbScale.Text = ((HibernateContextModel)Model).DefaultScale.HasValue ? ((HibernateContextModel)Model).DefaultScale.ToString() : "";
                }
            }
            else
            {
                if (tbScale.Font.Italic)
                {
                    tbScale.Font = new Font(tbScale.Font, FontStyle.Regular);
                    tbScale.ForeColor = SystemColors.WindowText;
                    tbScale.Text = "";
                }
            }
        }

        private void tbScale_GotFocus(object sender, EventArgs e)
        {
            SetScaleNumericUpDownColor(false);
        }

        private void tbScale_LostFocus(object sender, EventArgs e)
        {
            if (tbScale.Text == "")
            {
                SetScaleNumericUpDownColor(true);
            }
        }

        /// <summary>
        /// Leave handler for Length; an empty box reverts to the italic default.
        /// </summary>
        private void tbLength_Leave(object sender, EventArgs e)
        {
            if (tbLength.Text == "")
            {
                SetLengthNumericUpDownColor(true);
            }
        }

        private void SetLengthNumericUpDown(int? value)
        {
            if (!value.HasValue)
            {
                SetLengthNumericUpDownColor(true);
            }
            else
            {
                SetLengthNumericUpDownColor(false);
                tbLength.Text = value.ToString();
            }
        }

        /// <summary>
        /// Same toggle as precision, using DefaultLength; it is a no-op if the box is already in
        /// the requested style.
        /// </summary>
        private void SetLengthNumericUpDownColor(bool italic)
        {
            if (italic)
            {
                if (!tbLength.Font.Italic)
                {
                    tbLength.Font = new Font(tbLength.Font, FontStyle.Italic);
                    tbLength.ForeColor = Color.Gray;
                    tbLength.Text = ((HibernateContextModel)Model).DefaultLength.HasValue ? ((HibernateContextModel)Model).DefaultLength.ToString() : "";
                }
            }
            else
            {
                if (tbLength.Font.Italic)
                {
                    tbLength.Font = new Font(tbLength.Font, FontStyle.Regular);
                    tbLength.ForeColor = SystemColors.WindowText;
                    tbLength.Text = "";
                }
            }
        }

        private void tbLength_GotFocus(object sender, EventArgs e)
        {
            SetLengthNumericUpDownColor(false);
        }

        private void cbNotNull_CheckStateChanged(object sender, EventArgs e)
        {
            DisplayNotNullText();
        }

        /// <summary>
        /// Example: indeterminate with DefaultNotNull true gives "N&amp;ot Null (Default: True)";
        /// with DefaultNotNull unset, or with the box checked or unchecked, only the base caption
        /// is shown.
        /// </summary>
        private void DisplayNotNullText()
        {
            if (chbNotNull.CheckState == CheckState.Indeterminate && DefaultNotNull.HasValue)
                chbNotNull.Text = NOT_NULL + String.Format(" (Default: {0})", DefaultNotNull.Value.ToString());
            else
                chbNotNull.Text = NOT_NULL;
        }

        private void chicbUnicode_CheckStateChanged(object sender, EventArgs e)
        {
            DisplayUnicodeText();
        }

        /// <summary>
        /// The indeterminate caption shows the model's DefaultUnicode, taken from Model at the
        /// moment the state changes.
        /// </summary>
        private void DisplayUnicodeText()
        {
            if (chbUnicode.CheckState == CheckState.Indeterminate)
                chbUnicode.Text = UNICODE + String.Format(" (Default: {0})", ((HibernateContextModel)Model).DefaultUnicode.ToString());
            else
                chbUnicode.Text = UNICODE;
        }


        /// <summary>
        /// The edit panel is enabled only for custom mode. Default mode shows the property
        /// mapping's source column, while no mapping sets _column to null so the fields are
        /// blanked. Without a mapping value, _column is kept as it is.
        /// </summary>
        private void cbMappingMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            var mappingMode = (ColumnMappingState)cbMappingMode.SelectedIndex;
            pnSource.Enabled = mappingMode == ColumnMappingState.Custom;
            if (_mappingValue != null)
            {
                switch (mappingMode)
                {
                    case ColumnMappingState.Custom:
                        _column = (HibernateColumn)_mappingValue.Column;
                        break;
                    case ColumnMappingState.Default:
                        _column = (HibernateColumn)_mappingValue.Property.PropertyMapping.Source;
                        break;
                    default:
                        _column = null;
                        break;
                }
            }
            ShowColumnProperties();
        }

        /// <summary>
        /// Fixed Length is allowed only while the SQL type is empty. Typing any type, for example
        /// varchar(10), disables and unchecks it, so AcceptChanges then stores false.
        /// </summary>
        private void tbSQLType_TextChanged(object sender, EventArgs e)
        {
            chbFixedLength.Enabled = tbSQLType.Text == "";
            if (!chbFixedLength.Enabled)
                chbFixedLength.Checked = false;            
        }

        /// <summary>
        /// Releases designer components before the base frame disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer layout: it gives Not Null and Unicode three states and wires Enter and Leave on
        /// the name and numeric boxes to the placeholder handlers. The mapping-mode items must stay
        /// in ColumnMappingState order.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbScale = new System.Windows.Forms.NumericUpDown();
            this.tbPrecision = new System.Windows.Forms.NumericUpDown();
            this.tbLength = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.chbUnique = new System.Windows.Forms.CheckBox();
            this.tbSQLType = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.chbNotNull = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.tbColumnName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tbDefault = new System.Windows.Forms.TextBox();
            this.tbCheck = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbIndex = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbUniqueKey = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.cbMappingMode = new System.Windows.Forms.ComboBox();
            this.pnSource = new FixedPanel();
            this.chbUnicode = new System.Windows.Forms.CheckBox();
            this.chbFixedLength = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.tbScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbPrecision)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbLength)).BeginInit();
            this.pnSource.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbScale
            // 
            this.tbScale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbScale.Location = new System.Drawing.Point(91, 221);
            this.tbScale.Maximum = 1000000000;
            this.tbScale.Minimum = -1;
            this.tbScale.Name = "tbScale";
            this.tbScale.Size = new System.Drawing.Size(197, 21);
            this.tbScale.TabIndex = 13;
            this.tbScale.Leave += new System.EventHandler(this.tbScale_LostFocus);
            this.tbScale.Enter += new System.EventHandler(this.tbScale_GotFocus);
            // 
            // tbPrecision
            // 
            this.tbPrecision.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPrecision.Location = new System.Drawing.Point(91, 194);
            this.tbPrecision.Maximum = 1000000000;
            this.tbPrecision.Minimum = -1;
            this.tbPrecision.Name = "tbPrecision";
            this.tbPrecision.Size = new System.Drawing.Size(197, 21);
            this.tbPrecision.TabIndex = 11;
            this.tbPrecision.Leave += new System.EventHandler(this.tbPrecision_LostFocus);
            this.tbPrecision.Enter += new System.EventHandler(this.tbPrecision_GotFocus);
            // 
            // tbLength
            // 
            this.tbLength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbLength.Location = new System.Drawing.Point(91, 167);
            this.tbLength.Maximum = 1000000000;
            this.tbLength.Minimum = -1;
            this.tbLength.Name = "tbLength";
            this.tbLength.Size = new System.Drawing.Size(197, 21);
            this.tbLength.TabIndex = 9;
            this.tbLength.Leave += new System.EventHandler(this.tbLength_Leave);
            this.tbLength.Enter += new System.EventHandler(this.tbLength_GotFocus);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(9, 3);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(76, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "Column &Name:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(9, 223);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(36, 13);
            this.label10.TabIndex = 12;
            this.label10.Text = "&Scale:";
            // 
            // chbUnique
            // 
            this.chbUnique.AutoSize = true;
            this.chbUnique.Location = new System.Drawing.Point(91, 50);
            this.chbUnique.Name = "chbUnique";
            this.chbUnique.Size = new System.Drawing.Size(59, 17);
            this.chbUnique.TabIndex = 3;
            this.chbUnique.Text = "&Unique";
            this.chbUnique.UseVisualStyleBackColor = true;
            // 
            // tbSQLType
            // 
            this.tbSQLType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSQLType.Location = new System.Drawing.Point(91, 84);
            this.tbSQLType.Name = "tbSQLType";
            this.tbSQLType.Size = new System.Drawing.Size(197, 21);
            this.tbSQLType.TabIndex = 5;
            this.tbSQLType.TextChanged += new System.EventHandler(this.tbSQLType_TextChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(9, 170);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(44, 13);
            this.label7.TabIndex = 8;
            this.label7.Text = "&Length:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(9, 87);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(57, 13);
            this.label6.TabIndex = 4;
            this.label6.Text = "SQL &Type:";
            // 
            // chbNotNull
            // 
            this.chbNotNull.AutoSize = true;
            this.chbNotNull.Location = new System.Drawing.Point(91, 27);
            this.chbNotNull.Name = "chbNotNull";
            this.chbNotNull.Size = new System.Drawing.Size(63, 17);
            this.chbNotNull.ThreeState = true;
            this.chbNotNull.TabIndex = 2;
            this.chbNotNull.Text = "N&ot Null";
            this.chbNotNull.UseVisualStyleBackColor = true;
            this.chbNotNull.CheckStateChanged += new System.EventHandler(this.cbNotNull_CheckStateChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(9, 197);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(53, 13);
            this.label8.TabIndex = 10;
            this.label8.Text = "&Precision:";
            // 
            // tbColumnName
            // 
            this.tbColumnName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbColumnName.Location = new System.Drawing.Point(91, 0);
            this.tbColumnName.Name = "tbColumnName";
            this.tbColumnName.Size = new System.Drawing.Size(197, 21);
            this.tbColumnName.TabIndex = 1;
            this.tbColumnName.Leave += new System.EventHandler(this.tbColumnName_LostFocus);
            this.tbColumnName.Enter += new System.EventHandler(this.tbColumnName_GotFocus);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 267);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "&Default Value:";
            // 
            // tbDefault
            // 
            this.tbDefault.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDefault.Location = new System.Drawing.Point(91, 264);
            this.tbDefault.Name = "tbDefault";
            this.tbDefault.Size = new System.Drawing.Size(197, 21);
            this.tbDefault.TabIndex = 15;
            // 
            // tbCheck
            // 
            this.tbCheck.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbCheck.Location = new System.Drawing.Point(91, 291);
            this.tbCheck.Name = "tbCheck";
            this.tbCheck.Size = new System.Drawing.Size(197, 21);
            this.tbCheck.TabIndex = 17;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 294);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(40, 13);
            this.label2.TabIndex = 16;
            this.label2.Text = "&Check:";
            // 
            // tbIndex
            // 
            this.tbIndex.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbIndex.Location = new System.Drawing.Point(91, 318);
            this.tbIndex.Name = "tbIndex";
            this.tbIndex.Size = new System.Drawing.Size(197, 21);
            this.tbIndex.TabIndex = 19;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 321);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(69, 13);
            this.label3.TabIndex = 18;
            this.label3.Text = "&Index Name:";
            // 
            // tbUniqueKey
            // 
            this.tbUniqueKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbUniqueKey.Location = new System.Drawing.Point(91, 345);
            this.tbUniqueKey.Name = "tbUniqueKey";
            this.tbUniqueKey.Size = new System.Drawing.Size(197, 21);
            this.tbUniqueKey.TabIndex = 21;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 348);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 13);
            this.label4.TabIndex = 20;
            this.label4.Text = "Unique &Key:";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(9, 15);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(51, 13);
            this.label9.TabIndex = 0;
            this.label9.Text = "&Mapping:";
            // 
            // cbMappingMode
            // 
            this.cbMappingMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbMappingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMappingMode.FormattingEnabled = true;
            this.cbMappingMode.Items.AddRange(new object[] {
            "Custom mapping",
            "Default mapping",
            "No mapping"});
            this.cbMappingMode.Location = new System.Drawing.Point(91, 12);
            this.cbMappingMode.Name = "cbMappingMode";
            this.cbMappingMode.Size = new System.Drawing.Size(197, 21);
            this.cbMappingMode.TabIndex = 1;
            this.cbMappingMode.SelectedIndexChanged += new System.EventHandler(this.cbMappingMode_SelectedIndexChanged);
            // 
            // pnSource
            // 
            this.pnSource.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnSource.Controls.Add(this.chbUnicode);
            this.pnSource.Controls.Add(this.chbFixedLength);
            this.pnSource.Controls.Add(this.label8);
            this.pnSource.Controls.Add(this.label4);
            this.pnSource.Controls.Add(this.label5);
            this.pnSource.Controls.Add(this.tbColumnName);
            this.pnSource.Controls.Add(this.tbUniqueKey);
            this.pnSource.Controls.Add(this.tbSQLType);
            this.pnSource.Controls.Add(this.label3);
            this.pnSource.Controls.Add(this.label6);
            this.pnSource.Controls.Add(this.tbIndex);
            this.pnSource.Controls.Add(this.label7);
            this.pnSource.Controls.Add(this.label2);
            this.pnSource.Controls.Add(this.chbNotNull);
            this.pnSource.Controls.Add(this.chbUnique);
            this.pnSource.Controls.Add(this.tbLength);
            this.pnSource.Controls.Add(this.tbCheck);
            this.pnSource.Controls.Add(this.tbScale);
            this.pnSource.Controls.Add(this.tbDefault);
            this.pnSource.Controls.Add(this.tbPrecision);
            this.pnSource.Controls.Add(this.label10);
            this.pnSource.Controls.Add(this.label1);
            this.pnSource.Location = new System.Drawing.Point(0, 51);
            this.pnSource.Name = "pnSource";
            this.pnSource.Size = new System.Drawing.Size(300, 375);
            this.pnSource.TabIndex = 2;
            // 
            // chbUnicode
            // 
            this.chbUnicode.AutoSize = true;
            this.chbUnicode.Location = new System.Drawing.Point(91, 134);
            this.chbUnicode.Name = "chbUnicode";
            this.chbUnicode.Size = new System.Drawing.Size(64, 17);
            this.chbUnicode.ThreeState = true;
            this.chbUnicode.TabIndex = 7;
            this.chbUnicode.Text = "Unicod&e";
            this.chbUnicode.UseVisualStyleBackColor = true;
            this.chbUnicode.CheckStateChanged += new System.EventHandler(this.chicbUnicode_CheckStateChanged);
            // 
            // chbFixedLength
            // 
            this.chbFixedLength.AutoSize = true;
            this.chbFixedLength.Location = new System.Drawing.Point(91, 111);
            this.chbFixedLength.Name = "chbFixedLength";
            this.chbFixedLength.Size = new System.Drawing.Size(88, 17);
            this.chbFixedLength.TabIndex = 6;
            this.chbFixedLength.Text = "&Fixed Length";
            this.chbFixedLength.UseVisualStyleBackColor = true;
            // 
            // HibernateColumnFrame
            // 
            this.Controls.Add(this.pnSource);
            this.Controls.Add(this.cbMappingMode);
            this.Controls.Add(this.label9);
            this.Name = "HibernateColumnFrame";
            this.HelpKeyword = HelpKeywords.ColumnEditor;
            this.Size = new System.Drawing.Size(300, 429);
            this.ParentChanged += new System.EventHandler(this.ChildForm_ParentChanged);
            ((System.ComponentModel.ISupportInitialize)(this.tbScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbPrecision)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbLength)).EndInit();
            this.pnSource.ResumeLayout(false);
            this.pnSource.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
