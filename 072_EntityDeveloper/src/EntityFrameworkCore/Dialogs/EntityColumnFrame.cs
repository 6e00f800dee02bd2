/*
 * Edits one column's mapping mode and physical settings inside a dialog frame. Assigning
 * MappingValue or Column runs InitControlsValues, which decides whether the mapping combo is
 * usable and then fills the controls through InitColumnDetails. Picking another mapping mode swaps
 * the column being edited and refills the controls. AcceptChanges writes the mode back and, only
 * while the first ("Custom mapping") item is selected, copies the controls into the column. Column
 * name, length, precision and scale show italic gray placeholders for the resolved name or model
 * defaults; italic font is the marker that a box holds no entered value.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EntityFrameworkCore.Dialogs
{
	public class EntityColumnFrame : BaseDialogFrame
  {
    /// <summary>
    /// Base captions of the two three-state boxes; SuggestDefaultUnicode and SuggestDefaultNotNull
    /// append a default hint to them while the box is indeterminate.
    /// </summary>
    private const string UnicodeText = "Unicod&e";
    private const string NotNullText = "N&ot Null";
    /// <summary>
    /// Mapping whose state the combo shows and AcceptChanges writes; when null, the mode combo is
    /// disabled and mode changes keep the current column.
    /// </summary>
    private PropertyMappingValue mappingValue;
    /// <summary>
    /// Column being edited; replaced when the mapping mode changes, and null blanks every detail
    /// control.
    /// </summary>
    private EntityColumn column;	

    public EntityColumnFrame():
      base("Column Editor")
    {
      InitializeComponent();
    }

    public PropertyMappingValue MappingValue
    {
      get { return mappingValue; }
      set 
      {
        // Reinitialises only on a new reference, so assigning the same mapping again keeps unsaved
        // edits in the controls.
        if (mappingValue != value)
        {
          mappingValue = value;

          InitControlsValues();
        }
      }
    }

    public EntityColumn Column
    {
      get { return column; }
      set
      {
        // Same reference check as MappingValue; a new column refreshes the mode combo as well as
        // the details.
        if (column != value)
        {
          column = value;

          InitControlsValues();
        }
      }
    }

    /// <summary>
    /// Backed by the Not Null box's Enabled flag; when false the box is forced checked, and both
    /// InitColumnDetails and AcceptChanges skip the column's NotNull value.
    /// </summary>
    public bool AllowNull
    {
      get { return cbNotNull.Enabled; }
      set 
      {
        cbNotNull.Enabled = value;
        if (!value)
        {
          cbNotNull.Checked = true;
        }
      }
    }

    /// <summary>
    /// Default shown next to an indeterminate Not Null box; null shows no hint.
    /// </summary>
    private bool? defaultNotNull = null;
    public bool? DefaultNotNull
    {
      get { return defaultNotNull; }
      set { defaultNotNull = value; }
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, the combo is enabled for a non-empty path that
    /// starts with an EntityProperty and holds no EntityRelationProperty, or for one that starts
    /// with an EntityAssociation. For example, a path of [EntityProperty, EntityRelationProperty]
    /// disables it at index 0.
    /// </summary>
    protected void InitControlsValues()
    {
      if (mappingValue != null 
        && mappingValue.MappingKey.PropertyPath.Count > 0
        && (mappingValue.MappingKey.PropertyPath[0] is EntityProperty 
          && !mappingValue.MappingKey.PropertyPath.Any(x => x is EntityRelationProperty) ||
            mappingValue.MappingKey.PropertyPath[0] is EntityAssociation))
      {
        // The cast assumes the ColumnMappingState values follow the combo item order. A changed
        // index raises SelectedIndexChanged, which may replace column; the InitColumnDetails call
        // below still refreshes when the index stays the same.
        cbMappingMode.SelectedIndex = (int)mappingValue.MappingState;
        cbMappingMode.Enabled = true;
      }
      else
      {
        cbMappingMode.SelectedIndex = 0;
        cbMappingMode.Enabled = false;
      }
      
      InitColumnDetails();
    }

    /// <summary>
    /// A null Unicode or NotNull shows as Indeterminate, and a null length, precision or scale
    /// shows the model default as a placeholder.
    /// </summary>
    private void InitColumnDetails()
    {
      if (column != null)
      {        
        PlaceholderSet(Column.Name);
        tbSQLType.Text = Column.SqlType;
        chbFixedLength.Checked = Column.FixedLength;
        if (Column.Unicode == null)
        {
          chbUnicode.CheckState = CheckState.Indeterminate;
        } else
        {
          chbUnicode.Checked = Column.Unicode.Value;
        }
        // With AllowNull false, the box keeps its forced check instead of showing the column's
        // value.
        if (AllowNull)
        {
          if (Column.NotNull == null)
          {
            cbNotNull.CheckState = CheckState.Indeterminate;
          }
          else
          {
            cbNotNull.Checked = Column.NotNull.Value;
          }
        }
        chbUnique.Checked = Column.Unique;
      
        SetLength(Column.Length);
        SetPrecision(Column.Precision);
        SetScale(Column.Scale);

        tbDefault.Text = Column.Default;
        tbUniqueKey.Text = Column.UniqueKey;
      } else
      {
        tbColumnName.Text = "";
        // Placeholder mode is switched off rather than on, because turning it on calls
        // Column.ResolveColumnName and column is null here.
        TogglePlaceholder(false);
        tbSQLType.Text = "";
        chbFixedLength.Checked = false;
        chbUnicode.Checked = false;
        cbNotNull.Checked = false;
        chbUnique.Checked = false;
        tbLength.Text = "";
        tbPrecision.Text = "";
        tbScale.Text = "";
        tbDefault.Text = "";
        tbUniqueKey.Text = "";
      }
    }

    /// <summary>
    /// The mode is stored even when column is null; for the second and third items the column's own
    /// fields are left untouched.
    /// </summary>
    public override void AcceptChanges()
    {
      if (mappingValue != null)
      {
        mappingValue.MappingState = (ColumnMappingState)cbMappingMode.SelectedIndex;
      }

      if (column != null && cbMappingMode.SelectedIndex == 0)
      {
        // PlaceholderGet yields "" while the resolved name is only shown as a placeholder, so the
        // column keeps an empty name.
        Column.Name = PlaceholderGet();
        Column.SqlType = tbSQLType.Text;

        Column.FixedLength = chbFixedLength.Checked;
        // Maps the three check states to bool?: Checked gives true, Indeterminate gives null and
        // Unchecked gives false.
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
          switch (cbNotNull.CheckState)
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

        // GetValue gives null for placeholder or empty boxes, so these values stay unset rather
        // than copying the shown defaults.
        Column.Length = GetValue(tbLength);
        Column.Precision = GetValue(tbPrecision);
        Column.Scale = GetValue(tbScale);

        Column.Unique = chbUnique.Checked;

        Column.Default = tbDefault.Text;
        Column.UniqueKey = tbUniqueKey.Text;
      }
    }

    /// <summary>
    /// When the frame is placed in a form, that form gets a fixed dialog border; removal leaves
    /// Parent null and changes nothing.
    /// </summary>
    private void FrameOnParentChanged(object sender, EventArgs e)
    {
	  var parentForm = Parent != null ? Parent.FindForm() : null;
      if (parentForm != null)
      {
        parentForm.FormBorderStyle = FormBorderStyle.FixedDialog;
      }
    }

    #region ColumnName placeholder support

    /// <summary>
    /// Italic font means the box shows the resolved-name placeholder, so it counts as no name
    /// entered.
    /// </summary>
    private string PlaceholderGet()
    {
      return tbColumnName.Font.Italic ? "" : tbColumnName.Text;
    }

    private void PlaceholderSet(string name)
    {
      if (string.IsNullOrEmpty(name))
      {
        TogglePlaceholder(true);
      } else
      {
        TogglePlaceholder(false);
        tbColumnName.Text = name;
      }
    }

    /// <summary>
    /// Both branches check the current font first, so repeated calls neither overwrite typed text
    /// nor rebuild the font. Focus clears a placeholder, and leaving the box empty restores it.
    /// </summary>
    private void TogglePlaceholder(bool value)
    {
      if (value)
      {
        if (!tbColumnName.Font.Italic)
        {
          tbColumnName.Font = new Font(tbColumnName.Font, FontStyle.Italic);
          tbColumnName.ForeColor = Color.Gray;
          // The resolved name uses the mapping key when a mapping is set, or null otherwise.
          tbColumnName.Text = Column.ResolveColumnName(MappingValue != null ? MappingValue.MappingKey : null);                    
        }
      } else
      {
        if (tbColumnName.Font.Italic)
        {
          tbColumnName.Font = new Font(tbColumnName.Font, FontStyle.Regular);
          tbColumnName.ForeColor = SystemColors.WindowText;
          tbColumnName.Text = "";
        }
      }
    }

    private void TbColumnName_Enter(object sender, EventArgs e)
    {
      TogglePlaceholder(false);
    }

    private void TbColumnName_Leave(object sender, EventArgs e)
    {
      if (tbColumnName.Text == "")
        TogglePlaceholder(true);
    }

    #endregion

    #region Length value placeholder support

    /// <summary>
    /// Returns null for an italic placeholder or empty text, and otherwise Value cast to int, which
    /// drops any fraction.
    /// </summary>
    private int? GetValue(NumericUpDown numericControl)
    {
      if (!numericControl.Font.Italic)
      {
        return !string.IsNullOrEmpty(numericControl.Text) ? (int)numericControl.Value : (int?)null;
      }
      return null;
    }

    /// <summary>
    /// Placeholder support
    /// </summary>    
    private void SetPrecision(int? precision)
    {
      if (precision == null)
      {
        TogglePrecisionPlaceholder(true);
      } else
      {
        TogglePrecisionPlaceholder(false);
        tbPrecision.Text = precision.ToString();
      }
    }

    /// <summary>
    /// Model must be an EntityContextModel or the cast throws. With no model default the
    /// placeholder is empty, but the italic font still makes GetValue return null.
    /// </summary>
    private void TogglePrecisionPlaceholder(bool value)
    {
      if (value)
      {
        if (!tbPrecision.Font.Italic)
        {
          tbPrecision.Font = new Font(tbPrecision.Font, FontStyle.Italic);
          tbPrecision.ForeColor = Color.Gray;
          tbPrecision.Text = 
            ((EntityContextModel)Model).DefaultPrecision != null ?
            ((EntityContextModel)Model).DefaultPrecision.ToString() : "";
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

    /// <summary>
    /// Entering clears the placeholder so typing starts in a blank regular box; leaving it empty
    /// restores the default.
    /// </summary>
    private void TbPrecision_Enter(object sender, EventArgs e)
    {
      TogglePrecisionPlaceholder(false);
    }

    private void TbPrecision_Leave(object sender, EventArgs e)
    {
      if (tbPrecision.Text == "")
        TogglePrecisionPlaceholder(true);
    }

    /// <summary>
    /// Placeholder support
    /// </summary>
    private void SetScale(int? scale)
    {
      if (scale == null)
      {
        ToggleScalePlaceholder(true);
      }
      else
      {
        ToggleScalePlaceholder(false);
        tbScale.Text = scale.ToString();
      }
    }

    /// <summary>
    /// Mirrors the precision placeholder using the model's DefaultScale.
    /// </summary>
    private void ToggleScalePlaceholder(bool value)
    {
      if (value)
      {
        if (!tbScale.Font.Italic)
        {
          tbScale.Font = new Font(tbScale.Font, FontStyle.Italic);
          tbScale.ForeColor = Color.Gray;
          tbScale.Text = 
            ((EntityContextModel)Model).DefaultScale != null ? 
            ((EntityContextModel)Model).DefaultScale.ToString() : "";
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

    private void TbScale_Enter(object sender, EventArgs e)
    {
      ToggleScalePlaceholder(false);
    }

    private void TbScale_Leave(object sender, EventArgs e)
    {
      if (tbScale.Text == "")
        ToggleScalePlaceholder(true);
    }

    /// <summary>
    /// Placeholder support
    /// </summary>    
    private void SetLength(int? length)
    {
      if (length == null)
      {
        ToggleLengthPlaceholder(true);
      }
      else
      {
        ToggleLengthPlaceholder(false);
        tbLength.Text = length.ToString();
      }
    }

    /// <summary>
    /// Mirrors the precision placeholder using the model's DefaultLength.
    /// </summary>
    private void ToggleLengthPlaceholder(bool value)
    {
      if (value)
      {
        if (!tbLength.Font.Italic)
        {
          tbLength.Font = new Font(tbLength.Font, FontStyle.Italic);
          tbLength.ForeColor = Color.Gray;
          tbLength.Text =
            ((EntityContextModel)Model).DefaultLength  != null ?
            ((EntityContextModel)Model).DefaultLength.ToString() : "";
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

    private void TbLength_Enter(object sender, EventArgs e)
    {
      ToggleLengthPlaceholder(false);
    }

    private void TbLength_Leave(object sender, EventArgs e)
    {
      if (tbLength.Text == "")
        ToggleLengthPlaceholder(true);
    }

    #endregion Length value placeholder

    private void ChbNotNullCheckStateChanged(object sender, EventArgs e)
    {
      SuggestDefaultNotNull();
    }

    private void ChbUnicodeCheckStateChanged(object sender, EventArgs e)
    {
      SuggestDefaultUnicode();
    }

    #region Suggestions about defaults

    /// <summary>
    /// For example, Indeterminate with DefaultNotNull true gives "N&amp;ot Null (Default: True)";
    /// any other state, or a null default, restores the plain caption.
    /// </summary>
    private void SuggestDefaultNotNull()
    {
      if (cbNotNull.CheckState == CheckState.Indeterminate && DefaultNotNull != null)
      {
        cbNotNull.Text = NotNullText + String.Format(" (Default: {0})", DefaultNotNull.Value.ToString());
      }
      else
      {
        cbNotNull.Text = NotNullText;
      }
    }

    /// <summary>
    /// Unlike Not Null, the hint always comes from the model's DefaultUnicode, cast from Model.
    /// </summary>
    private void SuggestDefaultUnicode()
    {
      if (chbUnicode.CheckState == CheckState.Indeterminate)
      {
        chbUnicode.Text = UnicodeText + String.Format(" (Default: {0})", ((EntityContextModel)Model).DefaultUnicode.ToString());
      } 
      else
      {
        chbUnicode.Text = UnicodeText;
      }
    }

    #endregion

    /// <summary>
    /// Only the first item enables the detail panel. With a mapping, the first item edits the
    /// mapping's own column, the second edits the property mapping's source column, and any other
    /// item clears column so the controls blank.
    /// </summary>
    private void CbMappingModeSelectedIndexChanged(object sender, EventArgs e)
    {
      var mode = (ColumnMappingState)cbMappingMode.SelectedIndex;

      pnSource.Enabled = mode == ColumnMappingState.Custom;

      if (mappingValue != null)
      {
        switch (mode)
        {
          case ColumnMappingState.Custom:
            column = (EntityColumn)mappingValue.Column;
            break;
          case ColumnMappingState.Default:
            column = (EntityColumn) mappingValue.Property.PropertyMapping.Source;
            break;
          default:
            column = null;
            break;
        }
      }

      InitColumnDetails();
    }

    /// <summary>
    /// Fixed Length is usable only while SQL Type is empty; typing any explicit type unchecks and
    /// disables it.
    /// </summary>
    private void TbSQLTypeTextChanged(object sender, EventArgs e)
    {
      chbFixedLength.Enabled = tbSQLType.Text == "";
      if (!chbFixedLength.Enabled)
        chbFixedLength.Checked = false;
    }

    #region Windows Forms Designer generated code

    private IContainer components;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    
    /// <summary>
    /// Every column-detail control sits in pnSource, so the single Enabled toggle in the mode
    /// handler covers all of them. Not Null and Unicode are three-state, and the numeric boxes and
    /// name box get Enter/Leave handlers for their placeholders.
    /// </summary>
    private void InitializeComponent()
    {
      tbScale = new NumericUpDown();
      tbPrecision = new NumericUpDown();
      tbLength = new NumericUpDown();
      lbColumnName = new Label();
      lbScale = new Label();
      chbUnique = new CheckBox();
      tbSQLType = new TextBox();
      lbLength = new Label();
      lbSQLType = new Label();
      cbNotNull = new CheckBox();
      lbPrecision = new Label();
      tbColumnName = new TextBox();
      lbDefaultValue = new Label();
      tbDefault = new TextBox();
      tbUniqueKey = new TextBox();
      lbUniqueKey = new Label();
      lbMappingMode = new Label();
      cbMappingMode = new ComboBox();
      pnSource = new FixedPanel();
      chbUnicode = new CheckBox();
      chbFixedLength = new CheckBox();
      ((System.ComponentModel.ISupportInitialize)tbScale).BeginInit();
      ((System.ComponentModel.ISupportInitialize)tbPrecision).BeginInit();
      ((System.ComponentModel.ISupportInitialize)tbLength).BeginInit();
      pnSource.SuspendLayout();
      SuspendLayout();
      // 
      // tbScale
      // 
      tbScale.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      tbScale.Location = new Point(91,221);
      tbScale.Maximum = new decimal(new int[] {1000000000,0,0,0});
      tbScale.Minimum = new decimal(new int[] {1,0,0,-2147483648});
      tbScale.Name = "tbScale";
      tbScale.Size = new Size(197,21);
      tbScale.TabIndex = 13;
      tbScale.Enter += TbScale_Enter;
      tbScale.Leave += TbScale_Leave;
      // 
      // tbPrecision
      // 
      tbPrecision.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      tbPrecision.Location = new Point(91,194);
      tbPrecision.Maximum = new decimal(new int[] {1000000000,0,0,0});
      tbPrecision.Minimum = new decimal(new int[] {1,0,0,-2147483648});
      tbPrecision.Name = "tbPrecision";
      tbPrecision.Size = new Size(197,21);
      tbPrecision.TabIndex = 11;
      tbPrecision.Enter += TbPrecision_Enter;
      tbPrecision.Leave += TbPrecision_Leave;
      // 
      // tbLength
      // 
      tbLength.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      tbLength.Location = new Point(91,167);
      tbLength.Maximum = new decimal(new int[] {1000000000,0,0,0});
      tbLength.Minimum = new decimal(new int[] {1,0,0,-2147483648});
      tbLength.Name = "tbLength";
      tbLength.Size = new Size(197,21);
      tbLength.TabIndex = 9;
      tbLength.Enter += TbLength_Enter;
      tbLength.Leave += TbLength_Leave;
      // 
      // lbColumnName
      // 
      lbColumnName.AutoSize = true;
      lbColumnName.Location = new Point(9,3);
      lbColumnName.Name = "label5";
      lbColumnName.Size = new Size(76,13);
      lbColumnName.TabIndex = 0;
      lbColumnName.Text = "Column &Name:";
      // 
      // lbScale
      // 
      lbScale.AutoSize = true;
      lbScale.Location = new Point(9,223);
      lbScale.Name = "lbScale";
      lbScale.Size = new Size(36,13);
      lbScale.TabIndex = 12;
      lbScale.Text = "&Scale:";
      // 
      // chbUnique
      // 
      chbUnique.AutoSize = true;
      chbUnique.Location = new Point(91,50);
      chbUnique.Name = "chbUnique";
      chbUnique.Size = new Size(59,17);
      chbUnique.TabIndex = 3;
      chbUnique.Text = "&Unique";
      chbUnique.UseVisualStyleBackColor = true;
      // 
      // tbSQLType
      // 
      tbSQLType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      tbSQLType.Location = new Point(91,84);
      tbSQLType.Name = "tbSQLType";
      tbSQLType.Size = new Size(197,21);
      tbSQLType.TabIndex = 5;
      tbSQLType.TextChanged += TbSQLTypeTextChanged;
      // 
      // lbLength
      // 
      lbLength.AutoSize = true;
      lbLength.Location = new Point(9,170);
      lbLength.Name = "lbLength";
      lbLength.Size = new Size(44,13);
      lbLength.TabIndex = 8;
      lbLength.Text = "&Length:";
      // 
      // lbSQLType
      // 
      lbSQLType.AutoSize = true;
      lbSQLType.Location = new Point(9,87);
      lbSQLType.Name = "lbSQLType";
      lbSQLType.Size = new Size(57,13);
      lbSQLType.TabIndex = 4;
      lbSQLType.Text = "SQL &Type:";
      // 
      // cbNotNull
      // 
      cbNotNull.AutoSize = true;
      cbNotNull.Location = new Point(91,27);
      cbNotNull.Name = "chbNotNull";
      cbNotNull.Size = new Size(63,17);
      cbNotNull.TabIndex = 2;
      cbNotNull.Text = "N&ot Null";
      cbNotNull.ThreeState = true;
      cbNotNull.UseVisualStyleBackColor = true;
      cbNotNull.CheckStateChanged += ChbNotNullCheckStateChanged;
      // 
      // lbPrecision
      // 
      lbPrecision.AutoSize = true;
      lbPrecision.Location = new Point(9,197);
      lbPrecision.Name = "lbPrecision";
      lbPrecision.Size = new Size(53,13);
      lbPrecision.TabIndex = 10;
      lbPrecision.Text = "&Precision:";
      // 
      // tbColumnName
      // 
      tbColumnName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      tbColumnName.Location = new Point(91,0);
      tbColumnName.Name = "tbColumnName";
      tbColumnName.Size = new Size(197,21);
      tbColumnName.TabIndex = 1;
      tbColumnName.Enter += TbColumnName_Enter;
      tbColumnName.Leave += TbColumnName_Leave;
      // 
      // lbDefaultValue
      // 
      lbDefaultValue.AutoSize = true;
      lbDefaultValue.Location = new Point(9,267);
      lbDefaultValue.Name = "label1";
      lbDefaultValue.Size = new Size(75,13);
      lbDefaultValue.TabIndex = 14;
      lbDefaultValue.Text = "&Default Value:";
      // 
      // tbDefault
      // 
      tbDefault.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      tbDefault.Location = new Point(91,264);
      tbDefault.Name = "tbDefault";
      tbDefault.Size = new Size(197,21);
      tbDefault.TabIndex = 15;
      // 
      // tbUniqueKey
      // 
      tbUniqueKey.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      tbUniqueKey.Location = new Point(91,292);
      tbUniqueKey.Name = "tbUniqueKey";
      tbUniqueKey.Size = new Size(197,21);
      tbUniqueKey.TabIndex = 21;
      // 
      // lbUniqueKey
      // 
      lbUniqueKey.AutoSize = true;
      lbUniqueKey.Location = new Point(9,295);
      lbUniqueKey.Name = "label4";
      lbUniqueKey.Size = new Size(65,13);
      lbUniqueKey.TabIndex = 20;
      lbUniqueKey.Text = "Unique &Key:";
      // 
      // lbMappingMode
      // 
      lbMappingMode.AutoSize = true;
      lbMappingMode.Location = new Point(9,15);
      lbMappingMode.Name = "lbMappingMode";
      lbMappingMode.Size = new Size(51,13);
      lbMappingMode.TabIndex = 0;
      lbMappingMode.Text = "&Mapping:";
      // 
      // cbMappingMode
      // 
      cbMappingMode.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      cbMappingMode.DropDownStyle = ComboBoxStyle.DropDownList;
      cbMappingMode.FormattingEnabled = true;
      cbMappingMode.Items.AddRange(new object[] {
            "Custom mapping",
            "Default mapping",
            "No mapping"});
      cbMappingMode.Location = new Point(91,12);
      cbMappingMode.Name = "cbMappingMode";
      cbMappingMode.Size = new Size(197,21);
      cbMappingMode.TabIndex = 1;
      cbMappingMode.SelectedIndexChanged += CbMappingModeSelectedIndexChanged;
      // 
      // pnSource
      // 
      pnSource.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      pnSource.Controls.Add(chbUnicode);
      pnSource.Controls.Add(chbFixedLength);
      pnSource.Controls.Add(lbPrecision);
      pnSource.Controls.Add(lbUniqueKey);
      pnSource.Controls.Add(lbColumnName);
      pnSource.Controls.Add(tbColumnName);
      pnSource.Controls.Add(tbUniqueKey);
      pnSource.Controls.Add(tbSQLType);
      pnSource.Controls.Add(lbSQLType);
      pnSource.Controls.Add(lbLength);
      pnSource.Controls.Add(cbNotNull);
      pnSource.Controls.Add(chbUnique);
      pnSource.Controls.Add(tbLength);
      pnSource.Controls.Add(tbScale);
      pnSource.Controls.Add(tbDefault);
      pnSource.Controls.Add(tbPrecision);
      pnSource.Controls.Add(lbScale);
      pnSource.Controls.Add(lbDefaultValue);
      pnSource.Location = new Point(0,51);
      pnSource.Name = "pnSource";
      pnSource.Size = new Size(300,320);
      pnSource.TabIndex = 2;
      // 
      // chbUnicode
      // 
      chbUnicode.AutoSize = true;
      chbUnicode.Location = new Point(91,134);
      chbUnicode.Name = "chbUnicode";
      chbUnicode.Size = new Size(64,17);
      chbUnicode.TabIndex = 7;
      chbUnicode.Text = "Unicod&e";
      chbUnicode.ThreeState = true;
      chbUnicode.UseVisualStyleBackColor = true;
      chbUnicode.CheckStateChanged += ChbUnicodeCheckStateChanged;
      // 
      // chbFixedLength
      // 
      chbFixedLength.AutoSize = true;
      chbFixedLength.Location = new Point(91,111);
      chbFixedLength.Name = "chbFixedLength";
      chbFixedLength.Size = new Size(88,17);
      chbFixedLength.TabIndex = 6;
      chbFixedLength.Text = "&Fixed Length";
      chbFixedLength.UseVisualStyleBackColor = true;
      // 
      // EntityColumnFrame
      // 
      AutoScaleDimensions = new SizeF(6F,13F);
      Controls.Add(pnSource);
      Controls.Add(cbMappingMode);
      Controls.Add(lbMappingMode);
      HelpKeyword = HelpKeywords.HEntityColumnFrame;
      Name = "EntityColumnFrame";
      Size = new Size(300,374);
      ParentChanged += FrameOnParentChanged;
      ((System.ComponentModel.ISupportInitialize)tbScale).EndInit();
      ((System.ComponentModel.ISupportInitialize)tbPrecision).EndInit();
      ((System.ComponentModel.ISupportInitialize)tbLength).EndInit();
      pnSource.ResumeLayout(false);
      pnSource.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
    }

    #endregion

    private NumericUpDown tbScale;
    private NumericUpDown tbPrecision;
    private NumericUpDown tbLength;
    private Label lbColumnName;
    private Label lbScale;
    private CheckBox chbUnique;
    private TextBox tbSQLType;
    private Label lbLength;
    private Label lbSQLType;
    private CheckBox cbNotNull;
    private Label lbPrecision;
    private TextBox tbColumnName;
    private Label lbDefaultValue;
    private TextBox tbDefault;
    private TextBox tbUniqueKey;
    private Label lbUniqueKey;
    private Label lbMappingMode;
    private ComboBox cbMappingMode;
    private FixedPanel pnSource;
    private CheckBox chbUnicode;
    private CheckBox chbFixedLength;
  }
}
