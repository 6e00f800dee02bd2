/*
 * Edits an EntityMethod inside the base MethodFrame dialog, choosing between a stored procedure
 * call and free SQL text. InitControlsValues copies the method into the radio buttons and text
 * boxes, and StoredProcedureChecked keeps the enabled state consistent with the selected mode. The
 * procedure name and table-valued flag are written straight into ModifiedMethod as they change, so
 * the disabled SQL box can show the call script the method generates. AcceptChanges writes the
 * final choice back. The extra parameter controls bind to whichever parameter is current in
 * methodParameterBindingSource.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using EntityDeveloper;
using EntityDeveloper.EntityFrameworkCore;

namespace EntityDeveloper.EditorDialogs.EntityFrameworkCore
{
  /// <summary>
  /// An editor dialog for the <see cref="EntityMethod"/> class.
  /// </summary>
  public class EntityMethodFrame : MethodFrame
  {
    /// <summary>
    /// Disposed in Dispose only when it is not null.
    /// </summary>
    private IContainer components = null;
    
    private Label lbSQLType;
    private TextBox tbSQLType;
    private NumericUpDown tbParameterSize;
    private Label lbParameterSize;
    private Label lbParameterPrecision;
    private NumericUpDown tbParameterPrecision;
    private Label lbParameterScale;
    private NumericUpDown tbParameterScale;
    private TextBox tbStoredProcedure;
    private CheckBox chbTableValuedFunction;
    private TextBox tbSQL;
    private RadioButton rbSQL;
    private RadioButton rbProcedure;

    /// <summary>
    /// Initializes a new instance of the <see cref="EntityMethodFrame"/> class.
    /// </summary>
    public EntityMethodFrame()
      : base()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Gets a scalar types list.
    /// </summary>
    /// <returns></returns>
    protected override List<object> GetScalarTypesList()
    {
      List<object> enumTypes = new List<object>();
      foreach (object type in Enum.GetValues(typeof(EntityDataType)))
      {
        enumTypes.Add(type);
      }
      // Only the built-in enum values are sorted by name; the model's enum types are added
      // afterwards, so they stay at the end in ContextModel order.
      enumTypes = enumTypes.OrderBy(type => type.ToString()).ToList();

      // Needs ModifiedMethod to be set, and its ContextModel must be an EntityContextModel,
      // because that property returns null otherwise.
      foreach (object type in ModifiedMethod.ContextModel.EnumTypes)
      {
        enumTypes.Add(type);
      }

      return enumTypes;
    }

    /// <summary>
    /// Gets complex types list.
    /// </summary>
    /// <returns></returns>
    protected override List<ComplexType> GetComplexTypesList()
    {
      List<ComplexType> complexTypes = new List<ComplexType>();

      ModelDescriptor modelDescriptor = Model.GetModelDescriptor();
      // With descriptor support the model's own complex types are used; otherwise they are
      // gathered from method return types, either a single ComplexType or a list that holds them,
      // and Contains keeps a type returned by several methods from being added twice.
      if (modelDescriptor.IsComplexTypeSupported)
      {
        foreach (ComplexType complexType in Model.ComplexTypes)
        {
          complexTypes.Add(complexType);
        }
      }
      else
      {
        foreach (Method item in Model.Methods)
        {
          if (item.ReturnType is ComplexType)
          {
            if (!complexTypes.Contains((ComplexType)item.ReturnType))
            {
              complexTypes.Add((ComplexType)item.ReturnType);
            }
          }
          else if (item.ReturnType is System.Collections.IList)
          {
            foreach (BaseClass innerItem in (System.Collections.IList)item.ReturnType)
            {
              if (innerItem is ComplexType && ! complexTypes.Contains(innerItem as ComplexType))
              {
                complexTypes.Add(innerItem as ComplexType);
              }
            }
          }
        }
      }

      // Both paths end sorted by Name.
      return complexTypes.OrderBy(type => type.Name).ToList();
    }

    /// <summary>
    /// Gets or sets the content method being edited.
    /// </summary>
    /// <value></value>
    new public EntityMethod ModifiedMethod
    {
      get
      {
        // Typed view over the base property; the cast throws if the base holds a method of another
        // type.
        return (EntityMethod)base.ModifiedMethod;
      }
      set
      {
        base.ModifiedMethod = value;
      }
    }

    /// <summary>
    /// Initializes the controls.
    /// </summary>
    protected override void InitControlsValues()
    {
      // Base values are loaded first, then this frame's source settings.
      base.InitControlsValues();

      // A non-empty Procedure selects procedure mode; otherwise SQL mode shows the stored text.
      // Setting Checked fires CheckedChanged, which can already write cleared values through to
      // ModifiedMethod.
      if (!string.IsNullOrEmpty(ModifiedMethod.Procedure))
      {
        rbProcedure.Checked = true;
        tbStoredProcedure.Text = ModifiedMethod.Procedure;
      }
      else
      {
        rbSQL.Checked = true;
        tbSQL.Text = ModifiedMethod.SQL;
      }
      chbTableValuedFunction.Checked = ModifiedMethod.TableValuedFunction;

      // Called explicitly because no CheckedChanged fires when the radio button already has the
      // requested state.
      StoredProcedureChecked();
    }

    /// <summary>
    /// Accepts the changes made in the control.
    /// </summary>
    public override void AcceptChanges()
    {
      base.AcceptChanges();

      // In SQL mode Procedure is cleared before the SQL is saved, so the SQL getter returns the
      // typed text again instead of a generated script.
      if (rbProcedure.Checked)
      {
        ModifiedMethod.Procedure = tbStoredProcedure.Text;
        ModifiedMethod.TableValuedFunction = chbTableValuedFunction.Checked;
      }
      else
      {
        ModifiedMethod.Procedure = "";
        ModifiedMethod.SQL = tbSQL.Text;
        ModifiedMethod.TableValuedFunction = false;
      }
    }

    /// <summary>
    /// Sets the data bindings to the particular controls.
    /// </summary>
    protected override void SetParameterControlsDataBindings()
    {
      base.SetParameterControlsDataBindings();
      // Each control binds to the parameter that is current when this runs, with formatting
      // enabled.
      tbSQLType.DataBindings.Add("Text", methodParameterBindingSource.Current, "ServerType", true);
      tbParameterSize.DataBindings.Add("Value", methodParameterBindingSource.Current, "MaxLength", true);
      tbParameterPrecision.DataBindings.Add("Value", methodParameterBindingSource.Current, "Precision", true);
      tbParameterScale.DataBindings.Add("Value", methodParameterBindingSource.Current, "Scale", true);
    }

    /// <summary>
    /// Handles the CheckedChanged event of the rbProcedure control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void rbProcedure_CheckedChanged(object sender, EventArgs e)
    {
      // Both radio buttons route here, so one mode switch runs this twice: once for the button
      // being unchecked and once for the button being checked.
      StoredProcedureChecked();
    }

    private void StoredProcedureChecked()
    {
      // Leaving procedure mode clears the name and the flag. Their change handlers push empty and
      // false into ModifiedMethod.
      tbStoredProcedure.Enabled = rbProcedure.Checked;
      chbTableValuedFunction.Enabled = rbProcedure.Checked;
      if (!rbProcedure.Checked)
      {
        tbStoredProcedure.Text = "";
        chbTableValuedFunction.Checked = false;
      }

      if (rbProcedure.Checked)
      {
        // In procedure mode the SQL box previews the script generated from the procedure name.
        tbSQL.Text = ModifiedMethod.SQL;
      }

      tbSQL.Enabled = rbSQL.Checked;
    }

    private void tbStoredProcedure_TextChanged(object sender, EventArgs e)
    {
      // Written immediately, not at AcceptChanges, so that ModifiedMethod.SQL regenerates the
      // preview.
      ModifiedMethod.Procedure = tbStoredProcedure.Text;

      if (rbProcedure.Checked)
      {
        tbSQL.Text = ModifiedMethod.SQL;
      }
    }

    private void chbTableValuedFunction_CheckedChanged(object sender, EventArgs e)
    {
      // The flag affects the function type used in the generated script, so the preview is
      // refreshed.
      ModifiedMethod.TableValuedFunction = chbTableValuedFunction.Checked;

      if (rbProcedure.Checked)
      {
        tbSQL.Text = ModifiedMethod.SQL;
      }
    }

    private void tbcMethod_Deselected(object sender, TabControlEventArgs e)
    {
      // Parameter names and directions feed the generated script, so the preview is refreshed
      // after the Parameters tab is left.
      if (e.TabPage == tpParameters && rbProcedure.Checked)
      {
        tbSQL.Text = ModifiedMethod.SQL;
      }
    }

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="T:System.ComponentModel.Component"/> and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Generated Code

    /// <summary>
    /// This method is required for the support of the Windows Form Designer.
    /// Do not modify the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.tbSQLType = new TextBox();
      this.lbSQLType = new Label();
      this.lbParameterSize = new Label();
      this.tbParameterSize = new NumericUpDown();
      this.lbParameterPrecision = new Label();
      this.tbParameterPrecision = new NumericUpDown();
      this.lbParameterScale = new Label();
      this.tbParameterScale = new NumericUpDown();
      this.tbStoredProcedure = new TextBox();
      this.chbTableValuedFunction = new CheckBox();
      this.tbSQL = new TextBox();
      this.rbSQL = new RadioButton();
      this.rbProcedure = new RadioButton();
      this.gbReturnType.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.srcMethod)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.methodParameterBindingSource)).BeginInit();
      this.tpGeneral.SuspendLayout();
      this.tbcMethod.SuspendLayout();
      this.tpParameters.SuspendLayout();
      this.gbParameterSettings.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tbParameterSize)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tbParameterScale)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tbParameterPrecision)).BeginInit();
      this.SuspendLayout();
      // 
      // tbName
      // 
      this.tbMethodName.Location = new System.Drawing.Point(99, 10);
      this.tbMethodName.Size = new System.Drawing.Size(216, 21);
      // 
      // lbAccess
      // 
      this.lbAccess.Location = new System.Drawing.Point(324, 13);
      this.lbAccess.TabIndex = 11;
      // 
      // cbAccess
      // 
      this.cbAccess.Location = new System.Drawing.Point(438, 10);
      this.cbAccess.Size = new System.Drawing.Size(142, 21);
      this.cbAccess.TabIndex = 12;
      // 
      // inheritanceModifierLabel
      // 
      this.inheritanceModifierLabel.Location = new System.Drawing.Point(324, 41);
      this.inheritanceModifierLabel.TabIndex = 13;
      // 
      // cbInheritanceModifier
      // 
      this.cbInheritanceModifier.Location = new System.Drawing.Point(438, 38);
      this.cbInheritanceModifier.Size = new System.Drawing.Size(142, 21);
      this.cbInheritanceModifier.TabIndex = 14;
      // 
      // btDocumentation
      // 
      this.btDocumentation.Location = new System.Drawing.Point(437, 73);
      this.btDocumentation.TabIndex = 15;
      // 
      // gbReturnType
      // 
      this.gbReturnType.Location = new System.Drawing.Point(13, 203);
      this.gbReturnType.Size = new System.Drawing.Size(567, 195);
      this.gbReturnType.TabIndex = 16;
      // 
      // methodParameterBindingSource
      // 
      this.methodParameterBindingSource.DataSource = typeof(EntityParameter);
      // 
      // lbParameters
      // 
      this.lsbParameters.Size = new System.Drawing.Size(153, 239);
      // 
      // tpGeneral
      // 
      this.tpGeneral.Controls.Add(this.tbStoredProcedure);
      this.tpGeneral.Controls.Add(this.chbTableValuedFunction);
      this.tpGeneral.Controls.Add(this.tbSQL);
      this.tpGeneral.Controls.Add(this.rbSQL);
      this.tpGeneral.Controls.Add(this.rbProcedure);
      this.tpGeneral.Size = new System.Drawing.Size(587, 404);
      this.tpGeneral.Controls.SetChildIndex(this.gbReturnType, 0);
      this.tpGeneral.Controls.SetChildIndex(this.cbAccess, 0);
      this.tpGeneral.Controls.SetChildIndex(this.tbMethodName, 0);
      this.tpGeneral.Controls.SetChildIndex(this.rbProcedure, 0);
      this.tpGeneral.Controls.SetChildIndex(this.tbStoredProcedure, 0);
      this.tpGeneral.Controls.SetChildIndex(this.chbTableValuedFunction, 0);
      this.tpGeneral.Controls.SetChildIndex(this.rbSQL, 0);
      this.tpGeneral.Controls.SetChildIndex(this.tbSQL, 0);
      this.tpGeneral.Controls.SetChildIndex(this.cbInheritanceModifier, 0);
      // 
      // tbcMethod
      // 
      this.tbcMethod.Size = new System.Drawing.Size(595, 430);
      // 
      // tpParameters
      // 
      this.tpParameters.Size = new System.Drawing.Size(537, 304);
      this.tpParameters.Controls.SetChildIndex(this.lsbParameters, 0);
      this.tpParameters.Controls.SetChildIndex(this.gbParameterSettings, 0);
      // 
      // gbParameterSettings
      // 
      this.gbParameterSettings.Controls.Add(this.lbSQLType);
      this.gbParameterSettings.Controls.Add(this.tbSQLType);
      this.gbParameterSettings.Controls.Add(this.lbParameterSize);
      this.gbParameterSettings.Controls.Add(this.tbParameterSize);
      this.gbParameterSettings.Controls.Add(this.lbParameterPrecision);
      this.gbParameterSettings.Controls.Add(this.tbParameterPrecision);
      this.gbParameterSettings.Controls.Add(this.lbParameterScale);
      this.gbParameterSettings.Controls.Add(this.tbParameterScale);
      this.gbParameterSettings.Size = new System.Drawing.Size(325, 246);
      this.gbParameterSettings.Controls.SetChildIndex(this.tbSQLType, 0);
      this.gbParameterSettings.Controls.SetChildIndex(this.lbSQLType, 0);
      this.gbParameterSettings.Controls.SetChildIndex(this.tbParameterSize, 0);
      this.gbParameterSettings.Controls.SetChildIndex(this.lbParameterSize, 0);
      this.gbParameterSettings.Controls.SetChildIndex(this.tbParameterPrecision, 0);
      this.gbParameterSettings.Controls.SetChildIndex(this.lbParameterPrecision, 0);
      this.gbParameterSettings.Controls.SetChildIndex(this.tbParameterScale, 0);
      this.gbParameterSettings.Controls.SetChildIndex(this.lbParameterScale, 0);
      // 
      // lbSQLType
      // 
      this.lbSQLType.AutoSize = true;
      this.lbSQLType.Location = new System.Drawing.Point(6, 98);
      this.lbSQLType.Name = "lbParameterSQLType";
      this.lbSQLType.Size = new System.Drawing.Size(57, 13);
      this.lbSQLType.TabIndex = 7;
      this.lbSQLType.Text = "SQL &Type:";
      // 
      // tbSQLType
      // 
      this.tbSQLType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbSQLType.Location = new System.Drawing.Point(73, 95);
      this.tbSQLType.Name = "tbSQLType";
      this.tbSQLType.Size = new System.Drawing.Size(242, 21);
      this.tbSQLType.TabIndex = 8;
      // 
      // lbParameterSize
      // 
      this.lbParameterSize.AutoSize = true;
      this.lbParameterSize.Location = new System.Drawing.Point(6, 125);
      this.lbParameterSize.Name = "lbParameterSize";
      this.lbParameterSize.Size = new System.Drawing.Size(30, 13);
      this.lbParameterSize.TabIndex = 9;
      this.lbParameterSize.Text = "&Size:";
      // 
      // tbParameterSize
      // 
      this.tbParameterSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbParameterSize.Maximum = new decimal(new int[] {
            int.MaxValue,
            0,
            0,
            0});
      this.tbParameterSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
      this.tbParameterSize.Location = new System.Drawing.Point(73, 122);
      this.tbParameterSize.Name = "tbParameterSize";
      this.tbParameterSize.Size = new System.Drawing.Size(242, 21);
      this.tbParameterSize.TabIndex = 10;
      // 
      // lbParameterPrecision
      // 
      this.lbParameterPrecision.AutoSize = true;
      this.lbParameterPrecision.Location = new System.Drawing.Point(6, 152);
      this.lbParameterPrecision.Name = "lbParameterPrecision";
      this.lbParameterPrecision.Size = new System.Drawing.Size(53, 13);
      this.lbParameterPrecision.TabIndex = 11;
      this.lbParameterPrecision.Text = "&Precision:";
      // 
      // tbParameterPrecision
      // 
      this.tbParameterPrecision.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbParameterPrecision.Location = new System.Drawing.Point(73, 149);
      this.tbParameterPrecision.Maximum = new decimal(new int[] {
        1000000000,
        0,
        0,
        0});
      this.tbParameterPrecision.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        -2147483648});
      this.tbParameterPrecision.Name = "tbParameterPrecision";
      this.tbParameterPrecision.Size = new System.Drawing.Size(242, 21);
      this.tbParameterPrecision.TabIndex = 12;
      // 
      // lbParameterScale
      // 
      this.lbParameterScale.AutoSize = true;
      this.lbParameterScale.Location = new System.Drawing.Point(6, 179);
      this.lbParameterScale.Name = "lbParameterScale";
      this.lbParameterScale.Size = new System.Drawing.Size(53, 13);
      this.lbParameterScale.TabIndex = 13;
      this.lbParameterScale.Text = "&Scale:";
      // 
      // tbParameterScale
      // 
      this.tbParameterScale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbParameterScale.Location = new System.Drawing.Point(73, 176);
      this.tbParameterScale.Maximum = new decimal(new int[] {
        1000000000,
        0,
        0,
        0});
      this.tbParameterScale.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        -2147483648});
      this.tbParameterScale.Name = "tbParameterScale";
      this.tbParameterScale.Size = new System.Drawing.Size(242, 21);
      this.tbParameterScale.TabIndex = 14;
      // 
      // tbStoredProcedure
      // 
      this.tbStoredProcedure.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbStoredProcedure.Location = new System.Drawing.Point(99, 38);
      this.tbStoredProcedure.Name = "tbStoredProcedure";
      this.tbStoredProcedure.Size = new System.Drawing.Size(216, 21);
      this.tbStoredProcedure.TabIndex = 7;
      this.tbStoredProcedure.TextChanged += new System.EventHandler(this.tbStoredProcedure_TextChanged);
      // 
      // chbTableValuedFunction
      // 
      this.chbTableValuedFunction.AutoSize = true;
      this.chbTableValuedFunction.Location = new System.Drawing.Point(99, 68);
      this.chbTableValuedFunction.Name = "chbTableValuedFunction";
      this.chbTableValuedFunction.Size = new System.Drawing.Size(132, 17);
      this.chbTableValuedFunction.TabIndex = 8;
      this.chbTableValuedFunction.Text = "Table-&Valued Function";
      this.chbTableValuedFunction.UseVisualStyleBackColor = true;
      this.chbTableValuedFunction.CheckedChanged += new System.EventHandler(this.chbTableValuedFunction_CheckedChanged);
      // 
      // tbSQL
      // 
      this.tbSQL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbSQL.Location = new System.Drawing.Point(99, 97);
      this.tbSQL.Multiline = true;
      this.tbSQL.Name = "tbSQL";
      this.tbSQL.Size = new System.Drawing.Size(216, 90);
      this.tbSQL.TabIndex = 10;
      // 
      // rbSQL
      // 
      this.rbSQL.AutoSize = true;
      this.rbSQL.Location = new System.Drawing.Point(11, 97);
      this.rbSQL.Name = "rbSql";
      this.rbSQL.Size = new System.Drawing.Size(48, 17);
      this.rbSQL.TabIndex = 9;
      this.rbSQL.TabStop = true;
      this.rbSQL.Text = "&SQL:";
      this.rbSQL.UseVisualStyleBackColor = true;
      this.rbSQL.CheckedChanged += new System.EventHandler(this.rbProcedure_CheckedChanged);
      // 
      // rbProcedure
      // 
      this.rbProcedure.AutoSize = true;
      this.rbProcedure.Location = new System.Drawing.Point(11, 38);
      this.rbProcedure.Name = "rbProcedure";
      this.rbProcedure.Size = new System.Drawing.Size(78, 17);
      this.rbProcedure.TabIndex = 6;
      this.rbProcedure.TabStop = true;
      this.rbProcedure.Text = "&Procedure:";
      this.rbProcedure.UseVisualStyleBackColor = true;
      this.rbProcedure.CheckedChanged += new System.EventHandler(this.rbProcedure_CheckedChanged);
      // 
      // EntityMethodFrame
      // 
      this.tbcMethod.Deselected += new TabControlEventHandler(this.tbcMethod_Deselected);
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.HelpKeyword = HelpKeywords.EntityMethodEditor;
      this.MinimumSize = new System.Drawing.Size(595, 436);
      this.Name = "EntityMethodFrame";
      this.Size = new System.Drawing.Size(595, 436);
      this.Controls.SetChildIndex(this.tbcMethod, 0);
      this.gbReturnType.ResumeLayout(false);
      this.gbReturnType.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.srcMethod)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.methodParameterBindingSource)).EndInit();
      this.tpGeneral.ResumeLayout(false);
      this.tpGeneral.PerformLayout();
      this.tbcMethod.ResumeLayout(false);
      this.tpParameters.ResumeLayout(false);
      this.tpParameters.PerformLayout();
      this.gbParameterSettings.ResumeLayout(false);
      this.gbParameterSettings.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tbParameterSize)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tbParameterScale)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tbParameterPrecision)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
