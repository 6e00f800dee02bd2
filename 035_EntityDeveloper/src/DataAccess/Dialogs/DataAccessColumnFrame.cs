/*
 * Editor frame for one DataAccess column and, when a mapping value is given, the mapping mode of
 * its property. Setting MappingValue or Column sets up the mode combo and fills the controls from
 * the column; AcceptChanges writes them back. The name, length, precision and scale fields share
 * one rule: italic gray text is a displayed default that reads back as empty or null. Focusing the
 * field makes it editable, and leaving it blank restores the default. The three-state Unicode and
 * Not Null boxes map Indeterminate to null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.DataAccess.Dialogs
{
    public class DataAccessColumnFrame : BaseDialogFrame
    {
        /// <summary>
        /// Captions with &amp; mnemonics; SetUnicodeText and SetNotNullText append a default suffix
        /// to them when the box is indeterminate.
        /// </summary>
        private const string StrUnicode = "Unicod&e";
        private const string StrNotNull = "N&ot Null";

        public DataAccessColumnFrame() : base("Column Editor")
        {
            InitializeComponent();
        }

        private PropertyMappingValue fMappingValue;
        private DataAccessColumn fColumn;

        public PropertyMappingValue MappingValue
        {
            get { return fMappingValue; }
            set
            {
                // Reassigning the same instance skips the refresh, so the controls reload only on
                // a real change.
                if (fMappingValue != value)
                {
                    fMappingValue = value;
                    InitControlsValues();
                }
            }
        }

        public DataAccessColumn Column
        {
            get { return fColumn; }
            set
            {
                if (fColumn != value)
                {
                    fColumn = value;
                    InitControlsValues();
                }
            }
        }

        /// <summary>
        /// AllowNull is held as the Not Null box's Enabled state. Turning it off forces the box
        /// checked, and InitControls and AcceptChanges then leave the column's NotNull alone.
        /// </summary>
        public bool AllowNull
        {
            get
            {
                return chbNotNull.Enabled;
            }
            set
            {
                chbNotNull.Enabled = value;
                if (!value)
                    chbNotNull.Checked = true;
            }
        }

        /// <summary>
        /// Shown in the Not Null caption while the box is indeterminate; null means no default text
        /// is added.
        /// </summary>
        private bool? fDefaultNotNull = null;

        public bool? DefaultNotNull
        {
            get { return fDefaultNotNull; }
            set { fDefaultNotNull = value; }
        }

        protected void InitControlsValues()
        {
            // The mode combo is enabled only for a non-empty property path that either starts with
            // a DataAccessProperty and holds no DataAccessRelationProperty, or starts with a
            // DataAccessAssociation. Otherwise it is set to index 0 and disabled. Changing
            // SelectedIndex here raises cbMappingMode_SelectedIndexChanged, which may replace
            // fColumn before InitControls runs again.
            if (fMappingValue != null && fMappingValue.MappingKey.PropertyPath.Count > 0 &&
                ((fMappingValue.MappingKey.PropertyPath[0] is DataAccessProperty && !fMappingValue.MappingKey.PropertyPath.Any(p => p is DataAccessRelationProperty)) || 
                    fMappingValue.MappingKey.PropertyPath[0] is DataAccessAssociation))
            {
                cbMappingMode.SelectedIndex = (int)fMappingValue.MappingState;
                cbMappingMode.Enabled = true;
            }
            else
            {
                cbMappingMode.SelectedIndex = 0;
                cbMappingMode.Enabled = false;
            }

            InitControls();
        }

        private void InitControls()
        {
            if (fColumn != null)
            {
                SetColumnName(Column.Name);
                tbSQLType.Text = Column.SqlType;
                chbFixedLength.Checked = Column.FixedLength;
                // A column with no Unicode setting shows as indeterminate, which AcceptChanges
                // maps back to null.
                if (!Column.Unicode.HasValue)
                    chbUnicode.CheckState = CheckState.Indeterminate;
                else
                    chbUnicode.Checked = Column.Unicode.Value;
                    
                // When nulls are disallowed, the Not Null box keeps the checked state that
                // AllowNull forced.
                if( AllowNull )
                    if (!Column.NotNull.HasValue)
                        chbNotNull.CheckState = CheckState.Indeterminate;
                    else
                        chbNotNull.Checked = Column.NotNull.Value;

                chbUnique.Checked = Column.Unique;
                SetLength(Column.Length);
                SetPrecision(Column.Precision);
                SetScale(Column.Scale);
                tbDefault.Text = Column.Default;
                tbUniqueKey.Text = Column.UniqueKey;
            }
            else
            {
                // Without a column every field is blanked. The name uses
                // SetColumnNameDefault(false) because the italic default needs Column to compute
                // its text.
                tbColumnName.Text = "";
                SetColumnNameDefault(false);
                tbSQLType.Text = "";
                chbFixedLength.Checked = false;
                chbUnicode.Checked = false;
                chbNotNull.Checked = false;
                chbUnique.Checked = false;
                tbLength.Text = "";
                tbPrecision.Text = "";
                tbScale.Text = "";
                tbDefault.Text = "";
                tbUniqueKey.Text = "";
            }
        }

        public override void AcceptChanges()
        {
            // The mode is stored even when the column is not, since only index 0 (custom) writes
            // the column fields below.
            if (fMappingValue != null)
                fMappingValue.MappingState = (ColumnMappingState)cbMappingMode.SelectedIndex;

            if (fColumn != null && cbMappingMode.SelectedIndex == 0)
            {
                // An italic default name is saved as an empty string, not as the text on display.
                Column.Name = GetColumnName();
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
                {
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
                }

                // Precision and scale reuse GetLength, so italic defaults and blank fields both
                // become null.
                Column.Length = GetLength(tbLength);
                Column.Precision = GetLength(tbPrecision);
                Column.Scale = GetLength(tbScale);
                Column.Unique = chbUnique.Checked;
                Column.Default = tbDefault.Text;
                Column.UniqueKey = tbUniqueKey.Text;
            }
        }

        private void CloseDialog( object sender, System.EventArgs e )
        {
            // Runs on ParentChanged: once the frame is hosted in a form, that form gets a fixed
            // dialog border.
            Form topForm = this.Parent != null ? this.Parent.FindForm() : null;
            if (topForm != null)
                topForm.FormBorderStyle = FormBorderStyle.FixedDialog;
        }

        private string GetColumnName()
        {
            // Italic text is the computed default, not a name the user set for the column.
            if( tbColumnName.Font.Italic )
                return "";
            
            return tbColumnName.Text;
        }

        private void SetColumnName( string text )
        {
            if (string.IsNullOrEmpty(text))
                SetColumnNameDefault(true);
            else
            {
                SetColumnNameDefault(false);
                tbColumnName.Text = text;
            }
        }

        /// <summary>
        /// Switching to the default shows italic gray text from Column.GetKeyedColumnName for the
        /// current mapping key; switching back clears the text. Each branch acts only when the
        /// style actually changes, so repeated calls keep what the user typed.
        /// </summary>
        private void SetColumnNameDefault(bool value)
        {
            if (value)
            {
                if (!tbColumnName.Font.Italic)
                {
                    tbColumnName.Font = new Font(tbColumnName.Font, FontStyle.Italic);
                    tbColumnName.ForeColor = Color.Gray;
                    tbColumnName.Text = Column.GetKeyedColumnName(MappingValue != null ? MappingValue.MappingKey : null);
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

        private void tbColumnName_Enter(object sender, System.EventArgs e)
        {
            SetColumnNameDefault(false);
        }

        private void tbColumnName_Leave(object sender, System.EventArgs e)
        {
            // Leaving the field empty restores the default display; any typed text stays as an
            // explicit name.
            if (tbColumnName.Text == "")
                SetColumnNameDefault(true);
        }
		
		private int? GetLength(NumericUpDown tb)
		{
			// For example, an italic "10" shown from DefaultLength returns null, a regular "10"
			// returns 10, and a blank field returns null. The decimal Value is cast to int, which
			// drops any fraction.
			if( tb.Font.Italic )
				return null;
			else
				return string.IsNullOrEmpty(tb.Text) ? (int?)null : (int)tb.Value;
		}
		
        /// <summary>
        /// A null value shows the model default in italics. A real value first switches the field
        /// to regular style, which clears it, and then writes the number.
        /// </summary>
        private void SetPrecision(int? value)
        {
            if (!value.HasValue)
                SetPrecisionDefault(true);
            else
            {
                SetPrecisionDefault(false);
                tbPrecision.Text = value.ToString();
            }
        }

        private void SetPrecisionDefault(bool value)
        {
            if( value )
            {
                if( !tbPrecision.Font.Italic )
                {
                    tbPrecision.Font = new Font(tbPrecision.Font, FontStyle.Italic);
                    tbPrecision.ForeColor = Color.Gray;
                    // The default comes from the model's DefaultPrecision; with none set, the
                    // italic field is empty, and GetLength still reads it as null.
                    tbPrecision.Text = ((DataAccessContextModel)Model).DefaultPrecision.HasValue ? ((DataAccessContextModel)Model).DefaultPrecision.ToString() : "";
                }
            }
            else
            {
                if( tbPrecision.Font.Italic )
                {
                    tbPrecision.Font = new Font(tbPrecision.Font, FontStyle.Regular);
                    tbPrecision.ForeColor = SystemColors.WindowText;
                    tbPrecision.Text = "";
                }
            }
        }

        private void tbPrecision_Enter(object sender, System.EventArgs e)
        {
            SetPrecisionDefault(false);
        }

        private void tbPrecision_Leave(object sender, System.EventArgs e)
        {
            if (tbPrecision.Text == "")
                SetPrecisionDefault(true);
        }

        private void SetScale(int? value)
        {
            if (!value.HasValue)
                SetScaleDefault(true);
            else
            {
                SetScaleDefault(false);
                tbScale.Text = value.ToString();
            }
        }

        /// <summary>
        /// Same italic default pattern as precision, using the model's DefaultScale.
        /// </summary>
        private void SetScaleDefault(bool value)
        {
            if (value)
            {
                if (!tbScale.Font.Italic)
                {
                    tbScale.Font = new Font(tbScale.Font, FontStyle.Italic);
                    tbScale.ForeColor = Color.Gray;
                    tbScale.Text = ((DataAccessContextModel)Model).DefaultScale.HasValue ? ((DataAccessContextModel)Model).DefaultScale.ToString() : "";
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

        private void tbScale_Enter(object sender, System.EventArgs e)
        {
            SetScaleDefault(false);
        }

        private void tbScale_Leave(object sender, System.EventArgs e)
        {
            if (tbScale.Text == "")
                SetScaleDefault(true);
        }

        private void SetLength(int? value)
        {
            if (!value.HasValue)
                SetLengthDefault(true);
            else
            {
                SetLengthDefault(false);
                tbLength.Text = value.ToString();
            }
        }

        /// <summary>
        /// Same pattern again, using the model's DefaultLength.
        /// </summary>
        private void SetLengthDefault(bool value)
        {
            if (value)
            {
                if (!tbLength.Font.Italic)
                {
                    tbLength.Font = new Font(tbLength.Font, FontStyle.Italic);
                    tbLength.ForeColor = Color.Gray;
                    tbLength.Text = ((DataAccessContextModel)Model).DefaultLength.HasValue ? ((DataAccessContextModel)Model).DefaultLength.ToString() : "";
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

        private void tbLength_Enter(object sender, System.EventArgs e)
        {
            SetLengthDefault(false);
        }

        private void tbLength_Leave(object sender, System.EventArgs e)
        {
            if (tbLength.Text == "")
                SetLengthDefault(true);
        }

        /// <summary>
        /// Keeps the caption in step with the box state, including changes made by InitControls.
        /// </summary>
        private void chbUnicode_CheckStateChanged(object sender, System.EventArgs e)
        {
            SetUnicodeText();
        }

        private void chbNotNull_CheckStateChanged(object sender, System.EventArgs e)
        {
            SetNotNullText();
        }

        private void SetNotNullText()
        {
            if (chbNotNull.CheckState == CheckState.Indeterminate)
            {
                if (DefaultNotNull.HasValue)
                {
                    // For example, with DefaultNotNull true and the box indeterminate, the caption
                    // becomes "N&ot Null (Default: True)"; any other state restores the plain
                    // caption.
                    string s = DefaultNotNull.Value.ToString();
                    chbNotNull.Text = StrNotNull + string.Format(" (Default: {0})", s);
                }
                else
                    chbNotNull.Text = StrNotNull;
            }
            else
                chbNotNull.Text = StrNotNull;
        }

        private void SetUnicodeText()
        {
            if (chbUnicode.CheckState == CheckState.Indeterminate)
            {
                // Unlike Not Null, the Unicode default always comes from the model's
                // DefaultUnicode, formatted the same way.
                string s = ((DataAccessContextModel)Model).DefaultUnicode.ToString();
                chbUnicode.Text = StrUnicode + string.Format(" (Default: {0})", s);
            }
            else
                chbUnicode.Text = StrUnicode;
        }

        /// <summary>
        /// Combo indexes follow ColumnMappingState: custom (0) is Mapped, 1 Default, 2 none. Mode
        /// changes reach the mapping value only in AcceptChanges; here the edited column switches
        /// to the explicit column, the property mapping's source, or none.
        /// </summary>
        private void cbMappingMode_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ColumnMappingState index = (ColumnMappingState)cbMappingMode.SelectedIndex;
            // Column fields are editable only in custom mode.
            pnSource.Enabled = index == ColumnMappingState.Custom;
            
            if (fMappingValue != null)
            {
                switch (index)
                {
                    case ColumnMappingState.Custom:
                        // Custom edits the mapping value's own column and default shows the
                        // property mapping's source column. Any other mode leaves no column, so
                        // InitControls blanks the fields.
                        fColumn = (DataAccessColumn)fMappingValue.Column;
                        break;

                    case ColumnMappingState.Default:
                        fColumn = (DataAccessColumn)fMappingValue.Property.PropertyMapping.Source;
                        break;

                    default:
                        fColumn = null;
                        break;
                }
            }

            // Refreshes the controls directly, bypassing the Column setter and its
            // InitControlsValues call.
            InitControls();
        }

        private void textBoxSQLType_TextChanged(object sender, System.EventArgs e)
        {
            // Fixed Length is usable only while SQL Type is empty; typing a type clears and
            // disables it.
            chbFixedLength.Enabled = tbSQLType.Text == "";
            if (!chbFixedLength.Enabled)
                chbFixedLength.Checked = false;
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The number fields and the name box get Enter/Leave handlers for the
        /// default display, and the three-state boxes raise CheckStateChanged to update their
        /// captions. ParentChanged runs CloseDialog.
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
            this.tbUniqueKey = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.lbMappingMode = new System.Windows.Forms.Label();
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
            this.tbScale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbScale.Location = new System.Drawing.Point(91, 221);
            this.tbScale.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.tbScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.tbScale.Name = "tbScale";
            this.tbScale.Size = new System.Drawing.Size(197, 21);
            this.tbScale.TabIndex = 13;
            this.tbScale.Enter += new System.EventHandler(this.tbScale_Enter);
            this.tbScale.Leave += new System.EventHandler(this.tbScale_Leave);
            // 
            // tbPrecision
            // 
            this.tbPrecision.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPrecision.Location = new System.Drawing.Point(91, 194);
            this.tbPrecision.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.tbPrecision.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.tbPrecision.Name = "tbPrecision";
            this.tbPrecision.Size = new System.Drawing.Size(197, 21);
            this.tbPrecision.TabIndex = 11;
            this.tbPrecision.Enter += new System.EventHandler(this.tbPrecision_Enter);
            this.tbPrecision.Leave += new System.EventHandler(this.tbPrecision_Leave);
            // 
            // tbLength
            // 
            this.tbLength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbLength.Location = new System.Drawing.Point(91, 167);
            this.tbLength.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.tbLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.tbLength.Name = "tbLength";
            this.tbLength.Size = new System.Drawing.Size(197, 21);
            this.tbLength.TabIndex = 9;
            this.tbLength.Enter += new System.EventHandler(this.tbLength_Enter);
            this.tbLength.Leave += new System.EventHandler(this.tbLength_Leave);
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
            this.tbSQLType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSQLType.Location = new System.Drawing.Point(91, 84);
            this.tbSQLType.Name = "tbSQLType";
            this.tbSQLType.Size = new System.Drawing.Size(197, 21);
            this.tbSQLType.TabIndex = 5;
            this.tbSQLType.TextChanged += new System.EventHandler(this.textBoxSQLType_TextChanged);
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
            this.chbNotNull.TabIndex = 2;
            this.chbNotNull.Text = "N&ot Null";
            this.chbNotNull.ThreeState = true;
            this.chbNotNull.UseVisualStyleBackColor = true;
            this.chbNotNull.CheckStateChanged += new System.EventHandler(this.chbNotNull_CheckStateChanged);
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
            this.tbColumnName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbColumnName.Location = new System.Drawing.Point(91, 0);
            this.tbColumnName.Name = "tbColumnName";
            this.tbColumnName.Size = new System.Drawing.Size(197, 21);
            this.tbColumnName.TabIndex = 1;
            this.tbColumnName.Enter += new System.EventHandler(this.tbColumnName_Enter);
            this.tbColumnName.Leave += new System.EventHandler(this.tbColumnName_Leave);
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
            this.tbDefault.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDefault.Location = new System.Drawing.Point(91, 264);
            this.tbDefault.Name = "tbDefault";
            this.tbDefault.Size = new System.Drawing.Size(197, 21);
            this.tbDefault.TabIndex = 15;
            // 
            // tbUniqueKey
            // 
            this.tbUniqueKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbUniqueKey.Location = new System.Drawing.Point(91, 292);
            this.tbUniqueKey.Name = "tbUniqueKey";
            this.tbUniqueKey.Size = new System.Drawing.Size(197, 21);
            this.tbUniqueKey.TabIndex = 21;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 295);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 13);
            this.label4.TabIndex = 20;
            this.label4.Text = "Unique &Key:";
            // 
            // lbMappingMode
            // 
            this.lbMappingMode.AutoSize = true;
            this.lbMappingMode.Location = new System.Drawing.Point(9, 15);
            this.lbMappingMode.Name = "lbMappingMode";
            this.lbMappingMode.Size = new System.Drawing.Size(51, 13);
            this.lbMappingMode.TabIndex = 0;
            this.lbMappingMode.Text = "&Mapping:";
            // 
            // cbMappingMode
            // 
            this.cbMappingMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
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
            this.pnSource.Controls.Add(this.label6);
            this.pnSource.Controls.Add(this.label7);
            this.pnSource.Controls.Add(this.chbNotNull);
            this.pnSource.Controls.Add(this.chbUnique);
            this.pnSource.Controls.Add(this.tbLength);
            this.pnSource.Controls.Add(this.tbScale);
            this.pnSource.Controls.Add(this.tbDefault);
            this.pnSource.Controls.Add(this.tbPrecision);
            this.pnSource.Controls.Add(this.label10);
            this.pnSource.Controls.Add(this.label1);
            this.pnSource.Location = new System.Drawing.Point(0, 51);
            this.pnSource.Name = "pnSource";
            this.pnSource.Size = new System.Drawing.Size(300, 320);
            this.pnSource.TabIndex = 2;
            // 
            // chbUnicode
            // 
            this.chbUnicode.AutoSize = true;
            this.chbUnicode.Location = new System.Drawing.Point(91, 134);
            this.chbUnicode.Name = "chbUnicode";
            this.chbUnicode.Size = new System.Drawing.Size(64, 17);
            this.chbUnicode.TabIndex = 7;
            this.chbUnicode.Text = "Unicod&e";
            this.chbUnicode.ThreeState = true;
            this.chbUnicode.UseVisualStyleBackColor = true;
            this.chbUnicode.CheckStateChanged += new System.EventHandler(this.chbUnicode_CheckStateChanged);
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
            // DataAccessColumnFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.pnSource);
            this.Controls.Add(this.cbMappingMode);
            this.Controls.Add(this.lbMappingMode);
            base.HelpKeyword = HelpKeywords.DataAccess_Column_Editor;
            this.Name = "DataAccessColumnFrame";
            this.Size = new System.Drawing.Size(300, 374);
            this.ParentChanged += new System.EventHandler(this.CloseDialog);
            ((System.ComponentModel.ISupportInitialize)(this.tbScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbPrecision)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbLength)).EndInit();
            this.pnSource.ResumeLayout(false);
            this.pnSource.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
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
        private Label label4;
        private TextBox tbColumnName;
        private Label label1;
        private TextBox tbDefault;
        private TextBox tbUniqueKey;
        private System.Windows.Forms.Label lbMappingMode;
        private System.Windows.Forms.ComboBox cbMappingMode;
        private FixedPanel pnSource;
        private System.Windows.Forms.CheckBox chbUnicode;
        private System.Windows.Forms.CheckBox chbFixedLength;
    }
}
