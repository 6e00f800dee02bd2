/*
 * A wizard page for the model and context class names and six import flags, kept in step with the
 * current model's settings. On showing, it suggests names from the vendor's current database name,
 * falling back to fixed defaults. On leaving, it checks both names with NamesValidator and blocks
 * navigation with an error message if either fails. When Model is null, both methods skip all work
 * and return true. Name, ContextName and the two nullable-type flags go through a cast to
 * EntityContextModel, so Model must be of that type.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Devart.Data.Linq.Design;

namespace EntityDeveloper.EntityDAC.EditorDialogs
{
  /// <summary>
  /// Wizard page that asks for the model and context class names and sets the import options.
  /// OnActivate fills the controls from the model and OnDeactivate writes them back.
  /// </summary>
  public class REWizEntityDacModelPropertiesFrame : REWizBaseFrame
  {
    public REWizEntityDacModelPropertiesFrame()
    {
      InitializeComponent();
    }


    /// <summary>
    /// Returning false keeps the wizard on this page. Both names are checked before anything is
    /// written, so a rejected page leaves the model unchanged.
    /// </summary>
    public override bool OnDeactivate()
    {
      // Without a model, nothing is checked or saved and leaving is always allowed.
      if (Model != null)
      {
        // validate model name
        if (!NamesValidator.IsValidIdentifier(tbModelName.Text))
        {
          Devart.Shell.ServiceManager.Messages.ShowError(
            Devart.Shell.ServiceManager.Windows.DialogOwner,
            "The name of model is not valid.");
          // Returning here comes before any assignment, so a bad model name never reaches the
          // model.
          return false;
        }

        // validate context class name
        if (!NamesValidator.IsValidIdentifier(edDataContextName.Text))
        {
          Devart.Shell.ServiceManager.Messages.ShowError(
            Devart.Shell.ServiceManager.Windows.DialogOwner,
            "The name of context class is not valid.");
          // The model name has already passed at this point, but it is still not saved, because
          // the save only starts below.
          return false;
        }

        // save names and settings
        ((EntityContextModel)Model).Name = tbModelName.Text;
        ((EntityContextModel)Model).ContextName = edDataContextName.Text;
        // These four flags go through Model.Settings directly. The two nullable-type flags below
        // need the EntityContextModel cast.
        Model.Settings.PreserveSchemaName = chbPreserveSchemaName.Checked;
        Model.Settings.UseDatabaseСomments = chbUseDatabaseComments.Checked;
        Model.Settings.DetectManyToManyAssociations = chbDetectManyToMany.Checked;
        Model.Settings.DetectTPTInheritance = chbDetectTPTInheritance.Checked;
        ((EntityContextModel)Model).Settings.AllowNullableStringTypes = chbAllowNullableStringTypes.Checked;
        ((EntityContextModel)Model).Settings.AllowNullableBytesTypes = chbAllowNullableBytesTypes.Checked;
      }
      // Also reached when Model is null.
      return true;
    }

    /// <summary>
    /// Names are suggested again each time the page is shown, which replaces anything typed on an
    /// earlier visit.
    /// </summary>
    public override bool OnActivate()
    {
      if (Model != null)
      {
        // Starting empty means a failed or missing vendor lookup falls into the default-name
        // branch below.
        string name = "";

        // If the vendor lookup or the database query throws, the error is dropped and the name
        // stays empty, so the default names are used.
        try
        {
          // A null vendor gives an empty name without calling GetCurrentDatabase.
          name = Services.GetVendor(Model) != null ? Services.GetVendor(Model).GetCurrentDatabase() : "";
        }
        catch
        {

        }

        // Null and empty are treated alike, and both give "DataModel" and "DataContext".
        if (String.IsNullOrEmpty(name))
        {
          tbModelName.Text = "DataModel";
          edDataContextName.Text = "DataContext";
        }
        else
        {
          // The suggested name is derived with the database-first entity rules. If GetValidName
          // yields "Sales", the fields become "SalesDataModel" and "SalesDataContext".
          string modelName = NamesValidator.GetValidName(name, Model.Settings.DatabaseFirstSettings.EntityRules);
          tbModelName.Text = modelName + "DataModel";
          edDataContextName.Text = modelName + "DataContext";
        }

        // Check boxes show the model's current settings, not fixed defaults.
        chbPreserveSchemaName.Checked = Model.Settings.PreserveSchemaName;
        chbUseDatabaseComments.Checked = Model.Settings.UseDatabaseСomments;
        chbDetectManyToMany.Checked = Model.Settings.DetectManyToManyAssociations;
        chbDetectTPTInheritance.Checked = Model.Settings.DetectTPTInheritance;
        chbAllowNullableStringTypes.Checked = ((EntityContextModel)Model).Settings.AllowNullableStringTypes;
        chbAllowNullableBytesTypes.Checked = ((EntityContextModel)Model).Settings.AllowNullableBytesTypes;
      }
      // Activation never refuses, even when Model is null and the controls keep their previous
      // contents.
      return true;
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Only on explicit disposal is the component container released; base disposal runs in both
      // cases.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(REWizEntityDacModelPropertiesFrame));
      this.edDataContextName = new System.Windows.Forms.TextBox();
      this.lbDataContextClassName = new System.Windows.Forms.Label();
      this.chbPreserveSchemaName = new System.Windows.Forms.CheckBox();
      this.chbUseDatabaseComments = new System.Windows.Forms.CheckBox();
      this.chbDetectManyToMany = new System.Windows.Forms.CheckBox();
      this.chbDetectTPTInheritance = new System.Windows.Forms.CheckBox();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.chbAllowNullableBytesTypes = new System.Windows.Forms.CheckBox();
      this.chbAllowNullableStringTypes = new System.Windows.Forms.CheckBox();
      this.tbModelName = new System.Windows.Forms.TextBox();
      this.lbModelName = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // edDataContextName
      // 
      this.edDataContextName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.edDataContextName.Location = new System.Drawing.Point(36, 84);
      this.edDataContextName.Name = "edDataContextName";
      this.edDataContextName.Size = new System.Drawing.Size(254, 20);
      this.edDataContextName.TabIndex = 3;
      // 
      // lbDataContextClassName
      // 
      this.lbDataContextClassName.AutoSize = true;
      this.lbDataContextClassName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.lbDataContextClassName.Location = new System.Drawing.Point(36, 66);
      this.lbDataContextClassName.Name = "lbDataContextClassName";
      this.lbDataContextClassName.Size = new System.Drawing.Size(168, 13);
      this.lbDataContextClassName.TabIndex = 2;
      this.lbDataContextClassName.Text = "Enter name of Context class:";
      // 
      // chbPreserveSchemaName
      // 
      this.chbPreserveSchemaName.AutoSize = true;
      this.chbPreserveSchemaName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.chbPreserveSchemaName.Location = new System.Drawing.Point(36, 115);
      this.chbPreserveSchemaName.Name = "chbPreserveSchemaName";
      this.chbPreserveSchemaName.Size = new System.Drawing.Size(219, 17);
      this.chbPreserveSchemaName.TabIndex = 4;
      this.chbPreserveSchemaName.Text = "&Preserve schema name in storage";
      this.toolTip1.SetToolTip(this.chbPreserveSchemaName, "Determines if database schema name should be preserved in the storage.");
      this.chbPreserveSchemaName.UseVisualStyleBackColor = true;
      // 
      // chbUseDatabaseComments
      // 
      this.chbUseDatabaseComments.AutoSize = true;
      this.chbUseDatabaseComments.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.chbUseDatabaseComments.Location = new System.Drawing.Point(36, 145);
      this.chbUseDatabaseComments.Name = "chbUseDatabaseComments";
      this.chbUseDatabaseComments.Size = new System.Drawing.Size(166, 17);
      this.chbUseDatabaseComments.TabIndex = 5;
      this.chbUseDatabaseComments.Text = "&Use database comments";
      this.toolTip1.SetToolTip(this.chbUseDatabaseComments, resources.GetString("chbUseDatabaseComments.ToolTip"));
      this.chbUseDatabaseComments.UseVisualStyleBackColor = true;
      // 
      // chbDetectManyToMany
      // 
      this.chbDetectManyToMany.AutoSize = true;
      this.chbDetectManyToMany.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.chbDetectManyToMany.Location = new System.Drawing.Point(36, 175);
      this.chbDetectManyToMany.Name = "chbDetectManyToMany";
      this.chbDetectManyToMany.Size = new System.Drawing.Size(224, 17);
      this.chbDetectManyToMany.TabIndex = 6;
      this.chbDetectManyToMany.Text = "&Detect Many-to-Many associations";
      this.toolTip1.SetToolTip(this.chbDetectManyToMany, "Determines if Many-to-Many associations should be detected in the model automatic" +
              "ally.");
      this.chbDetectManyToMany.UseVisualStyleBackColor = true;
      // 
      // chbDetectTPTInheritance
      // 
      this.chbDetectTPTInheritance.AutoSize = true;
      this.chbDetectTPTInheritance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.chbDetectTPTInheritance.Location = new System.Drawing.Point(36, 205);
      this.chbDetectTPTInheritance.Name = "chbDetectTPTInheritance";
      this.chbDetectTPTInheritance.Size = new System.Drawing.Size(224, 17);
      this.chbDetectTPTInheritance.TabIndex = 7;
      this.chbDetectTPTInheritance.Text = "Detect &Table Per Type inheritances";
      this.toolTip1.SetToolTip(this.chbDetectTPTInheritance, "Determines if Table Per Type inheritances should be detected in the model automat" +
              "ically.");
      this.chbDetectTPTInheritance.UseVisualStyleBackColor = true;
      // 
      // chbAllowNullableBytesTypes
      // 
      this.chbAllowNullableBytesTypes.AutoSize = true;
      this.chbAllowNullableBytesTypes.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.chbAllowNullableBytesTypes.Location = new System.Drawing.Point(36, 265);
      this.chbAllowNullableBytesTypes.Name = "chbAllowNullableBytesTypes";
      this.chbAllowNullableBytesTypes.Size = new System.Drawing.Size(173, 17);
      this.chbAllowNullableBytesTypes.TabIndex = 9;
      this.chbAllowNullableBytesTypes.Text = "A&llow nullable Bytes types";
      this.chbAllowNullableBytesTypes.UseVisualStyleBackColor = true;
      // 
      // chbAllowNullableStringTypes
      // 
      this.chbAllowNullableStringTypes.AutoSize = true;
      this.chbAllowNullableStringTypes.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.chbAllowNullableStringTypes.Location = new System.Drawing.Point(36, 235);
      this.chbAllowNullableStringTypes.Name = "chbAllowNullableStringTypes";
      this.chbAllowNullableStringTypes.Size = new System.Drawing.Size(175, 17);
      this.chbAllowNullableStringTypes.TabIndex = 8;
      this.chbAllowNullableStringTypes.Text = "&Allow nullable String types";
      this.chbAllowNullableStringTypes.UseVisualStyleBackColor = true;
      // 
      // tbModelName
      // 
      this.tbModelName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbModelName.Location = new System.Drawing.Point(36, 34);
      this.tbModelName.Name = "tbModelName";
      this.tbModelName.Size = new System.Drawing.Size(254, 20);
      this.tbModelName.TabIndex = 1;
      // 
      // lbModelName
      // 
      this.lbModelName.AutoSize = true;
      this.lbModelName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.lbModelName.Location = new System.Drawing.Point(36, 16);
      this.lbModelName.Name = "lbModelName";
      this.lbModelName.Size = new System.Drawing.Size(162, 13);
      this.lbModelName.TabIndex = 0;
      this.lbModelName.Text = "Enter name of Entity Model:";
      // 
      // REWizEntityDacModelPropertiesFrame
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Controls.Add(this.tbModelName);
      this.Controls.Add(this.lbModelName);
      this.Controls.Add(this.chbAllowNullableBytesTypes);
      this.Controls.Add(this.chbAllowNullableStringTypes);
      this.Controls.Add(this.chbDetectTPTInheritance);
      this.Controls.Add(this.chbDetectManyToMany);
      this.Controls.Add(this.chbUseDatabaseComments);
      this.Controls.Add(this.chbPreserveSchemaName);
      this.Controls.Add(this.edDataContextName);
      this.Controls.Add(this.lbDataContextClassName);
      this.Name = "REWizEntityDacModelPropertiesFrame";
      this.Size = new System.Drawing.Size(317, 300);
      this.HelpKeyword = HelpKeywords.MSLinqCreateWizardModelProperties;
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    /// <summary>
    /// Owns toolTip1, which is created with this container, and is released in Dispose.
    /// </summary>
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Holds the context class name that OnDeactivate validates and writes to ContextName.
    /// </summary>
    private System.Windows.Forms.TextBox edDataContextName;
    private System.Windows.Forms.Label lbDataContextClassName;
    private System.Windows.Forms.CheckBox chbPreserveSchemaName;
    private System.Windows.Forms.CheckBox chbUseDatabaseComments;
    private System.Windows.Forms.CheckBox chbDetectManyToMany;
    private System.Windows.Forms.CheckBox chbDetectTPTInheritance;
    private ToolTip toolTip1;
    private System.Windows.Forms.CheckBox chbAllowNullableBytesTypes;
    private System.Windows.Forms.CheckBox chbAllowNullableStringTypes;
    /// <summary>
    /// Holds the model name that OnDeactivate validates and writes to Name.
    /// </summary>
    private System.Windows.Forms.TextBox tbModelName;
    private System.Windows.Forms.Label lbModelName;
  }
}
