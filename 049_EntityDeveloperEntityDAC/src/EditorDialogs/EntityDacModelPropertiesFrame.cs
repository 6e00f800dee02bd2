/*
 * Shows an entity model's name, its context class name and six generation flags in a settings
 * frame, and writes them back on accept. Assigning ModifiedEntityContextModel fills every control
 * from the model. AcceptChanges then copies the controls back into that same model, so the setter
 * must run first. Both name boxes check their text with NamesValidator when they lose focus.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;

using EntityDeveloper.Common;
using EntityDeveloper.EditorDialogs;
using Devart.Shell.Settings;
using Devart.Shell.Utils;

using Property = EntityDeveloper.Property;

#endregion

namespace EntityDeveloper.EntityDAC.EditorDialogs
{
	public class EntityDacModelPropertiesFrame : BaseDialogFrame
	{
		public EntityDacModelPropertiesFrame()
		{
			InitializeComponent(); 
			
			// Only AutoScaleDimensions is set in InitializeComponent, so font-based scaling is
			// turned on here, after the controls exist.
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}

		/// <summary>
		/// Writes to the model held by srcModel, so it needs a model assigned through
		/// ModifiedEntityContextModel first. Each check box state maps to exactly one Settings
		/// flag, the reverse of the setter.
		/// </summary>
		public override void AcceptChanges()
		{
			CheckPropertyFromTextBox(ModifiedEntityContextModel, "Name", tbName);
			CheckPropertyFromTextBox(ModifiedEntityContextModel, "ContextName", tbContextName);
			ModifiedEntityContextModel.Settings.PreserveSchemaName = chbPreserveSchemaName.Checked;
			ModifiedEntityContextModel.Settings.UseDatabaseСomments = chbUseDatabaseComments.Checked;
			ModifiedEntityContextModel.Settings.DetectManyToManyAssociations = chbDetectManyToMany.Checked;
			ModifiedEntityContextModel.Settings.DetectTPTInheritance = chbDetectTPTInheritance.Checked;
			ModifiedEntityContextModel.Settings.AllowNullableStringTypes = chbAllowNullableStringTypes.Checked;
			ModifiedEntityContextModel.Settings.AllowNullableBytesTypes = chbAllowNullableBytesTypes.Checked;
		}

		/// <summary>
		/// Valid text returns at once. Otherwise the user gets the message with 'Name' filled into
		/// {0}, and e is left unchanged.
		/// </summary>
		private void tbName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (NamesValidator.IsValidIdentifier(tbName.Text))
				return;

			ShowWhenInvalid(tbName, "The value for the property '{0}' is not valid.", "Name");
		}

		private void tbContextName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (NamesValidator.IsValidIdentifier(tbContextName.Text))
				return;

			ShowWhenInvalid(tbContextName, "The value for the property '{0}' is not valid.", "ContextName");
		}

		/// <summary>
		/// Shared by both name boxes. A box that has been left once stops validating the control
		/// that focus leaves when it moves into that box, because WinForms reads CausesValidation
		/// on the control that receives focus.
		/// </summary>
		private void textBox_Leave(object sender, EventArgs e)
		{
			((TextBox)sender).CausesValidation = false;
		}
		
		/// <summary>
		/// The getter returns null until a model is assigned, because the designer sets DataSource
		/// to the type itself. The setter dereferences value right after binding it, so a null
		/// value throws.
		/// </summary>
		public virtual EntityContextModel ModifiedEntityContextModel {
			get { return srcModel.DataSource as EntityContextModel; }
			set
			{
				srcModel.DataSource = value;
				tbName.Text = value.Name;
				tbContextName.Text = value.ContextName;
				chbPreserveSchemaName.Checked = value.Settings.PreserveSchemaName;
				chbUseDatabaseComments.Checked = value.Settings.UseDatabaseСomments;
				chbDetectManyToMany.Checked = value.Settings.DetectManyToManyAssociations;
				chbDetectTPTInheritance.Checked = value.Settings.DetectTPTInheritance;
				chbAllowNullableStringTypes.Checked = value.Settings.AllowNullableStringTypes;
				chbAllowNullableBytesTypes.Checked = value.Settings.AllowNullableBytesTypes;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#region Component Designer generated code
		/// <summary>
		///  Required method for Designer support - do not modify
		///  the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntityDacModelPropertiesFrame));
            this.lbName = new System.Windows.Forms.Label();
            this.srcModel = new System.Windows.Forms.BindingSource(this.components);
            this.tbName = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chbPreserveSchemaName = new System.Windows.Forms.CheckBox();
            this.chbUseDatabaseComments = new System.Windows.Forms.CheckBox();
            this.chbDetectManyToMany = new System.Windows.Forms.CheckBox();
            this.chbDetectTPTInheritance = new System.Windows.Forms.CheckBox();
            this.lbContextName = new System.Windows.Forms.Label();
            this.chbAllowNullableBytesTypes = new System.Windows.Forms.CheckBox();
            this.chbAllowNullableStringTypes = new System.Windows.Forms.CheckBox();
            this.tbContextName = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.srcModel)).BeginInit();
            this.SuspendLayout();
            // 
            // lbName
            // 
            this.lbName.AutoSize = true;
            this.lbName.Location = new System.Drawing.Point(11, 22);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(69, 13);
            this.lbName.TabIndex = 1;
            this.lbName.Text = "&Model Name:";
            this.toolTip1.SetToolTip(this.lbName, "Name of the entity model.");
            // 
            // srcModel
            // 
            this.srcModel.DataSource = typeof(EntityContextModel);
            // 
            // tbName
            // 
            this.tbName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbName.Location = new System.Drawing.Point(109, 18);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(230, 21);
            this.tbName.TabIndex = 2;
            this.tbName.Leave += new System.EventHandler(this.textBox_Leave);
            this.tbName.Validating += new System.ComponentModel.CancelEventHandler(this.tbName_Validating);
            // 
            // chbPreserveSchemaName
            // 
            this.chbPreserveSchemaName.AutoSize = true;
            this.chbPreserveSchemaName.Location = new System.Drawing.Point(109, 80);
            this.chbPreserveSchemaName.Name = "chbPreserveSchemaName";
            this.chbPreserveSchemaName.Size = new System.Drawing.Size(188, 17);
            this.chbPreserveSchemaName.TabIndex = 5;
            this.chbPreserveSchemaName.Text = "&Preserve schema name in storage";
            this.toolTip1.SetToolTip(this.chbPreserveSchemaName, "Determines if database schema name should be preserved in the storage.");
            this.chbPreserveSchemaName.UseVisualStyleBackColor = true;
            // 
            // chbUseDatabaseComments
            // 
            this.chbUseDatabaseComments.AutoSize = true;
            this.chbUseDatabaseComments.Location = new System.Drawing.Point(109, 105);
            this.chbUseDatabaseComments.Name = "chbUseDatabaseComments";
            this.chbUseDatabaseComments.Size = new System.Drawing.Size(143, 17);
            this.chbUseDatabaseComments.TabIndex = 6;
            this.chbUseDatabaseComments.Text = "&Use database comments";
            this.toolTip1.SetToolTip(this.chbUseDatabaseComments, resources.GetString("chbUseDatabaseComments.ToolTip"));
            this.chbUseDatabaseComments.UseVisualStyleBackColor = true;
            // 
            // chbDetectManyToMany
            // 
            this.chbDetectManyToMany.AutoSize = true;
            this.chbDetectManyToMany.Location = new System.Drawing.Point(109, 128);
            this.chbDetectManyToMany.Name = "chbDetectManyToMany";
            this.chbDetectManyToMany.Size = new System.Drawing.Size(192, 17);
            this.chbDetectManyToMany.TabIndex = 7;
            this.chbDetectManyToMany.Text = "&Detect Many-to-Many associations";
            this.toolTip1.SetToolTip(this.chbDetectManyToMany, "Determines if Many-to-Many associations should be detected in the model automatically.");
            this.chbDetectManyToMany.UseVisualStyleBackColor = true;
            // 
            // chbDetectTPTInheritance
            // 
            this.chbDetectTPTInheritance.AutoSize = true;
            this.chbDetectTPTInheritance.Location = new System.Drawing.Point(109, 152);
            this.chbDetectTPTInheritance.Name = "chbDetectTPTInheritance";
            this.chbDetectTPTInheritance.Size = new System.Drawing.Size(194, 17);
            this.chbDetectTPTInheritance.TabIndex = 8;
            this.chbDetectTPTInheritance.Text = "Detect &Table Per Type inheritances";
            this.toolTip1.SetToolTip(this.chbDetectTPTInheritance, "Determines if Table Per Type inheritances should be detected in the model automatically.");
            this.chbDetectTPTInheritance.UseVisualStyleBackColor = true;
            // 
            // lbContextName
            // 
            this.lbContextName.AutoSize = true;
            this.lbContextName.Location = new System.Drawing.Point(11, 52);
            this.lbContextName.Name = "lbContextName";
            this.lbContextName.Size = new System.Drawing.Size(78, 13);
            this.lbContextName.TabIndex = 3;
            this.lbContextName.Text = "&Context Class:";
            this.toolTip1.SetToolTip(this.lbContextName, "Name of the context class.");
            // 
            // chbAllowNullableBytesTypes
            // 
            this.chbAllowNullableBytesTypes.AutoSize = true;
            this.chbAllowNullableBytesTypes.Location = new System.Drawing.Point(109, 200);
            this.chbAllowNullableBytesTypes.Name = "chbAllowNullableBytesTypes";
            this.chbAllowNullableBytesTypes.Size = new System.Drawing.Size(150, 17);
            this.chbAllowNullableBytesTypes.TabIndex = 10;
            this.chbAllowNullableBytesTypes.Text = "A&llow nullable Bytes types";
            this.chbAllowNullableBytesTypes.UseVisualStyleBackColor = true;
            // 
            // chbAllowNullableStringTypes
            // 
            this.chbAllowNullableStringTypes.AutoSize = true;
            this.chbAllowNullableStringTypes.Location = new System.Drawing.Point(109, 176);
            this.chbAllowNullableStringTypes.Name = "chbAllowNullableStringTypes";
            this.chbAllowNullableStringTypes.Size = new System.Drawing.Size(151, 17);
            this.chbAllowNullableStringTypes.TabIndex = 9;
            this.chbAllowNullableStringTypes.Text = "&Allow nullable String types";
            this.chbAllowNullableStringTypes.UseVisualStyleBackColor = true;
            // 
            // tbContextName
            // 
            this.tbContextName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbContextName.Location = new System.Drawing.Point(109, 48);
            this.tbContextName.Name = "tbContextName";
            this.tbContextName.Size = new System.Drawing.Size(230, 21);
            this.tbContextName.TabIndex = 4;
            this.tbContextName.Leave += new System.EventHandler(this.textBox_Leave);
            this.tbContextName.Validating += new System.ComponentModel.CancelEventHandler(this.tbContextName_Validating);
            // 
            // EntityDacModelPropertiesFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.lbContextName);
            this.Controls.Add(this.tbContextName);
            this.Controls.Add(this.chbAllowNullableBytesTypes);
            this.Controls.Add(this.chbAllowNullableStringTypes);
            this.Controls.Add(this.chbDetectTPTInheritance);
            this.Controls.Add(this.chbDetectManyToMany);
            this.Controls.Add(this.chbUseDatabaseComments);
            this.Controls.Add(this.chbPreserveSchemaName);
            this.Controls.Add(this.lbName);
            this.Controls.Add(this.tbName);
            this.HelpKeyword = HelpKeywords.EntityDacModelPropertiesFrame;
            this.Name = "EntityDacModelPropertiesFrame";
            this.Size = new System.Drawing.Size(370, 233);
            ((System.ComponentModel.ISupportInitialize)(this.srcModel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        private IContainer components;

        private TextBox tbName;
        /// <summary>
        /// Holds the edited model object; the controls are filled by hand in the setter rather than
        /// through data bindings.
        /// </summary>
        private BindingSource srcModel;
        private Label lbName;
        private ToolTip toolTip1;
        private CheckBox chbPreserveSchemaName;
        private CheckBox chbUseDatabaseComments;
        private CheckBox chbDetectManyToMany;
        private CheckBox chbDetectTPTInheritance;
        private CheckBox chbAllowNullableBytesTypes;
        private CheckBox chbAllowNullableStringTypes;
		private Label lbContextName;
		private TextBox tbContextName;
	}
}
