/*
 * Extends the base property editor frame with controls for source column, server type, update
 * check, auto-sync, access levels, read-only and version flags. The constructor fills the
 * drop-down lists. InitControlsValues, TypeChanged and PrimaryKeyCheckedChanged then switch
 * controls on or off from the property's complex-type and primary-key state. AcceptChanges sets
 * ValidateRequired on a property that is not yet in its class, and keeps the dialog open if
 * anything throws.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using EntityDeveloper.Common;
using EntityDeveloper.EditorDialogs;
using Devart.Shell.Settings;

#endregion

namespace EntityDeveloper.EntityDAC.EditorDialogs
{
	internal class EntityDacPropertyFrame : PropertyFrame
	{
		public EntityDacPropertyFrame()
		{
			InitializeComponent();

			// Replaces whatever list the base frame put in, so only Normal, New and Override can
			// be picked.
			cbInheritanceModifier.Items.Clear();
			cbInheritanceModifier.Items.AddRange(new string[] { MemberInheritanceModifier.Normal.ToString(),
				MemberInheritanceModifier.New.ToString(), MemberInheritanceModifier.Override.ToString(), });
			
			// These combos are drop-down lists bound through Text, so a bound value shows only if
			// its string matches one of these enum names.
			cbAutoSync.Items.AddRange(Enum.GetNames(typeof(EntityPropertyAutoSync)));
			cbUpdateCheck.Items.AddRange(Enum.GetNames(typeof(EntityUpdateCheck)));
			
			cbAccess.Items.AddRange(new string[] { MemberAccess.Public.ToString(), MemberAccess.Internal.ToString(), 
				MemberAccess.Private.ToString(), });			
			cbGetterAccess.Items.AddRange(new string[] { MemberAccess.Public.ToString(), MemberAccess.Internal.ToString(), 
				MemberAccess.Private.ToString(), });			
			cbSetterAccess.Items.AddRange(new string[] { MemberAccess.Public.ToString(), MemberAccess.Internal.ToString(), 
				MemberAccess.Private.ToString(), });			
		}

		protected override void InitControlsValues()
		{
			base.InitControlsValues();

			// A complex parent shows the primary key box but locks it.
			if (ModifiedProperty.IsComplexParent) {
				checkPrimaryKey.Visible = true;
				checkPrimaryKey.Enabled = false;
			}
			
			// A complex-typed property has no column of its own, so the storage controls are
			// disabled. For a scalar, update check is disabled when the property is a primary key.
			if (ModifiedProperty.IsComplexType) {
				cbAutoSync.Enabled = false;
				cbUpdateCheck.Enabled = false;
				lbAutoSync.Enabled = false;
				lbUpdateCheck.Enabled = false;
				
				checkNullable.Enabled = false;
				checkPrimaryKey.Enabled = false;
				checkIsVersion.Enabled = false;
				checkReadOnly.Enabled = false;
				lbServerDataType.Enabled = false;
				lbSource.Enabled = false;
				tbServerDataType.Enabled = false;
				tbSource.Enabled = false;
			} else {
				lbUpdateCheck.Enabled = !ModifiedProperty.PrimaryKey;
				cbUpdateCheck.Enabled = !ModifiedProperty.PrimaryKey;
			}
		}

		/// <summary>
		/// Keeps update check in step with the primary key box: checked true disables it, false
		/// enables it.
		/// </summary>
		protected override void PrimaryKeyCheckedChanged(bool checkedPK)
		{
			base.PrimaryKeyCheckedChanged(checkedPK);
			
			lbUpdateCheck.Enabled = !checkedPK;
			cbUpdateCheck.Enabled = !checkedPK;
		}
		
		/// <summary>
		/// Unlike InitControlsValues, this leaves checkNullable and checkPrimaryKey alone. The
		/// scalar branch reads PrimaryKey from the property, not from the check box.
		/// </summary>
		protected override void TypeChanged(object newType)
		{
			base.TypeChanged(newType);

			if (newType is ComplexType) {
				cbAutoSync.Enabled = false;
				cbUpdateCheck.Enabled = false;
				lbAutoSync.Enabled = false;
				lbUpdateCheck.Enabled = false;
				
				checkIsVersion.Enabled = false;
				checkReadOnly.Enabled = false;
				lbServerDataType.Enabled = false;
				lbSource.Enabled = false;
				tbServerDataType.Enabled = false;
				tbSource.Enabled = false;
			}
			else {
				cbAutoSync.Enabled = true;
				lbAutoSync.Enabled = true;				
				lbUpdateCheck.Enabled = !ModifiedProperty.PrimaryKey;
				cbUpdateCheck.Enabled = !ModifiedProperty.PrimaryKey;
				
				checkIsVersion.Enabled = true;
				checkReadOnly.Enabled = true;
				lbServerDataType.Enabled = true;
				lbSource.Enabled = true;
				tbServerDataType.Enabled = true;
				tbSource.Enabled = true;
			}
		}
		
		public override void AcceptChanges()
		{
			try
			{
				base.AcceptChanges();

				// Applies only when the property has no parent class, or is not yet in its
				// parent's Properties. For example, Nullable false gives ValidateRequired true.
				if ((ModifiedProperty.ParentClass == null) || !ModifiedProperty.ParentClass.Properties.Contains(ModifiedProperty))
					ModifiedProperty.ValidateRequired = !ModifiedProperty.Nullable;
			}
			catch (Exception e)
			{
				Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, e);
				// DialogResult None on the owning dialog stops it from closing, so the user can
				// correct the values after seeing the error.
				GetBaseDialog.DialogResult = DialogResult.None;
			}
		}

		protected override Dictionary<object, string> GetTypesList()
		{
			Dictionary<object, string> types = new Dictionary<object, string>();
			// Keys are the enum values themselves and labels are their names, one entry per
			// declared member.
			foreach (EntityDataType type in Enum.GetValues(typeof (EntityDataType)))
				types.Add(type, type.ToString());

			return types;
		}
		
		/// <summary>
		/// The cast throws InvalidCastException if the base frame holds anything other than an
		/// EntityProperty.
		/// </summary>
		public new EntityProperty ModifiedProperty {
			get { return (EntityProperty)base.ModifiedProperty; }
			set { base.ModifiedProperty = value; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.lbServerDataType = new System.Windows.Forms.Label();
			this.lbSource = new System.Windows.Forms.Label();
			this.lbAutoSync = new System.Windows.Forms.Label();
			this.lbUpdateCheck = new System.Windows.Forms.Label();
			this.cbAutoSync = new System.Windows.Forms.ComboBox();
			this.checkIsVersion = new System.Windows.Forms.CheckBox();
			this.tbServerDataType = new System.Windows.Forms.TextBox();
			this.tbSource = new System.Windows.Forms.TextBox();
			this.cbUpdateCheck = new System.Windows.Forms.ComboBox();
			this.lbAccess = new System.Windows.Forms.Label();
			this.cbAccess = new System.Windows.Forms.ComboBox();
			this.lbGetterAccess = new System.Windows.Forms.Label();
			this.cbGetterAccess = new System.Windows.Forms.ComboBox();
			this.lbSetterAccess = new System.Windows.Forms.Label();
			this.cbSetterAccess = new System.Windows.Forms.ComboBox();
			this.checkReadOnly = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.srcProperty)).BeginInit();
			this.SuspendLayout();
			// 
			// srcProperty
			// 
			this.srcProperty.DataSource = typeof(EntityProperty);
			// 
			// lbServerDataType
			// 
			this.lbServerDataType.AutoSize = true;
			this.lbServerDataType.Location = new System.Drawing.Point(182, 53);
			this.lbServerDataType.Name = "lbServerDataType";
			this.lbServerDataType.Size = new System.Drawing.Size(96, 13);
			this.lbServerDataType.TabIndex = 14;
			this.lbServerDataType.Text = "Server &Data Type:";
			// 
			// lbSource
			// 
			this.lbSource.AutoSize = true;
			this.lbSource.Location = new System.Drawing.Point(182, 10);
			this.lbSource.Name = "lbSource";
			this.lbSource.Size = new System.Drawing.Size(44, 13);
			this.lbSource.TabIndex = 12;
			this.lbSource.Text = "&Source:";
			// 
			// checkNullable
			// 
			this.checkNullable.Location = new System.Drawing.Point(10, 145);
			// 
			// checkPrimaryKey
			// 
			this.checkPrimaryKey.Location = new System.Drawing.Point(10, 178);
			// 
			// checkReadOnly
			// 
			this.checkReadOnly.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.srcProperty, "ReadOnly", true));
			this.checkReadOnly.Location = new System.Drawing.Point(10, 211);
			this.checkReadOnly.Name = "checkReadOnly";
			this.checkReadOnly.Size = new System.Drawing.Size(100, 24);
			this.checkReadOnly.TabIndex = 8;
			this.checkReadOnly.Text = "&Read Only";
			this.checkReadOnly.UseVisualStyleBackColor = true;
			// 
			// checkIsVersion
			// 
			this.checkIsVersion.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.srcProperty, "IsVersion", true));
			this.checkIsVersion.Location = new System.Drawing.Point(10, 244);
			this.checkIsVersion.Name = "checkIsVersion";
			this.checkIsVersion.Size = new System.Drawing.Size(121, 24);
			this.checkIsVersion.TabIndex = 10;
			this.checkIsVersion.Text = "&Is Version";
			this.checkIsVersion.UseVisualStyleBackColor = true;
			// 
			// tbServerDataType
			// 
			this.tbServerDataType.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcProperty, "ServerDataType", true));
			this.tbServerDataType.Location = new System.Drawing.Point(182, 69);
			this.tbServerDataType.Name = "tbServerDataType";
			this.tbServerDataType.Size = new System.Drawing.Size(152, 21);
			this.tbServerDataType.TabIndex = 15;
			// 
			// tbSource
			// 
			this.tbSource.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcProperty, "Source", true));
			this.tbSource.Location = new System.Drawing.Point(182, 26);
			this.tbSource.Name = "tbSource";
			this.tbSource.Size = new System.Drawing.Size(152, 21);
			this.tbSource.TabIndex = 13;
			// 
			// lbUpdateCheck
			// 
			this.lbUpdateCheck.AutoSize = true;
			this.lbUpdateCheck.Location = new System.Drawing.Point(182, 96);
			this.lbUpdateCheck.Name = "lbUpdateCheck";
			this.lbUpdateCheck.Size = new System.Drawing.Size(78, 13);
			this.lbUpdateCheck.TabIndex = 16;
			this.lbUpdateCheck.Text = "Update &Check:";
			// 
			// cbUpdateCheck
			// 
			this.cbUpdateCheck.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcProperty, "UpdateCheck", true));
			this.cbUpdateCheck.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbUpdateCheck.FormattingEnabled = true;
			this.cbUpdateCheck.Location = new System.Drawing.Point(182, 112);
			this.cbUpdateCheck.Name = "cbUpdateCheck";
			this.cbUpdateCheck.Size = new System.Drawing.Size(152, 21);
			this.cbUpdateCheck.TabIndex = 17;
			// 
			// lbAutoSync
			// 
			this.lbAutoSync.AutoSize = true;
			this.lbAutoSync.Location = new System.Drawing.Point(182, 139);
			this.lbAutoSync.Name = "lbAutoSync";
			this.lbAutoSync.Size = new System.Drawing.Size(61, 13);
			this.lbAutoSync.TabIndex = 18;
			this.lbAutoSync.Text = "Aut&o-Sync:";
			// 
			// cbAutoSync
			// 
			this.cbAutoSync.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcProperty, "AutoSync", true));
			this.cbAutoSync.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAutoSync.FormattingEnabled = true;
			this.cbAutoSync.Location = new System.Drawing.Point(182, 155);
			this.cbAutoSync.Name = "cbAutoSync";
			this.cbAutoSync.Size = new System.Drawing.Size(152, 21);
			this.cbAutoSync.TabIndex = 19;
			// 
			// lbAccess
			// 
			this.lbAccess.AutoSize = true;
			this.lbAccess.Location = new System.Drawing.Point(182, 182);
			this.lbAccess.Name = "lbAccess";
			this.lbAccess.Size = new System.Drawing.Size(44, 13);
			this.lbAccess.TabIndex = 20;
			this.lbAccess.Text = "&Access:";
			// 
			// cbAccess
			// 
			this.cbAccess.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcProperty, "Access", true));
			this.cbAccess.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAccess.FormattingEnabled = true;
			this.cbAccess.Location = new System.Drawing.Point(182, 198);
			this.cbAccess.Name = "cbAccess";
			this.cbAccess.Size = new System.Drawing.Size(152, 21);
			this.cbAccess.TabIndex = 21;
			// 
			// lbGetterAccess
			// 
			this.lbGetterAccess.AutoSize = true;
			this.lbGetterAccess.Location = new System.Drawing.Point(182, 225);
			this.lbGetterAccess.Name = "lbGetterAccess";
			this.lbGetterAccess.Size = new System.Drawing.Size(44, 13);
			this.lbGetterAccess.TabIndex = 22;
			this.lbGetterAccess.Text = "&Getter Access:";
			// 
			// cbGetterAccess
			// 
			this.cbGetterAccess.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcProperty, "GetterAccess", true));
			this.cbGetterAccess.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbGetterAccess.FormattingEnabled = true;
			this.cbGetterAccess.Location = new System.Drawing.Point(182, 241);
			this.cbGetterAccess.Name = "cbGetterAccess";
			this.cbGetterAccess.Size = new System.Drawing.Size(152, 21);
			this.cbGetterAccess.TabIndex = 23;
			// 
			// lbSetterAccess
			// 
			this.lbSetterAccess.AutoSize = true;
			this.lbSetterAccess.Location = new System.Drawing.Point(182, 268);
			this.lbSetterAccess.Name = "lbSetterAccess";
			this.lbSetterAccess.Size = new System.Drawing.Size(44, 13);
			this.lbSetterAccess.TabIndex = 24;
			this.lbSetterAccess.Text = "&Setter Access:";
			// 
			// cbSetterAccess
			// 
			this.cbSetterAccess.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcProperty, "SetterAccess", true));
			this.cbSetterAccess.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSetterAccess.FormattingEnabled = true;
			this.cbSetterAccess.Location = new System.Drawing.Point(182, 284);
			this.cbSetterAccess.Name = "cbSetterAccess";
			this.cbSetterAccess.Size = new System.Drawing.Size(152, 21);
			this.cbSetterAccess.TabIndex = 25;
			// 
			// EntityDacPropertyFrame
			// 
			this.Controls.Add(this.cbSetterAccess);
			this.Controls.Add(this.cbGetterAccess);
			this.Controls.Add(this.cbAccess);
			this.Controls.Add(this.cbAutoSync);
			this.Controls.Add(this.cbUpdateCheck);
			this.Controls.Add(this.tbServerDataType);
			this.Controls.Add(this.tbSource);
			this.Controls.Add(this.checkIsVersion);
			this.Controls.Add(this.checkReadOnly);
			this.Controls.Add(this.lbSource);
			this.Controls.Add(this.lbServerDataType);
			this.Controls.Add(this.lbUpdateCheck);
			this.Controls.Add(this.lbAutoSync);
			this.Controls.Add(this.lbAccess);
			this.Controls.Add(this.lbGetterAccess);
			this.Controls.Add(this.lbSetterAccess);
			this.HelpKeyword = HelpKeywords.EntityDacPropertyFrame;
			this.Name = "EntityDacPropertyFrame";
			this.Size = new System.Drawing.Size(350, 318);
			this.Controls.SetChildIndex(this.lbSetterAccess, 0);
			this.Controls.SetChildIndex(this.lbGetterAccess, 0);
			this.Controls.SetChildIndex(this.lbAccess, 0);
			this.Controls.SetChildIndex(this.lbAutoSync, 0);
			this.Controls.SetChildIndex(this.lbUpdateCheck, 0);
			this.Controls.SetChildIndex(this.lbServerDataType, 0);
			this.Controls.SetChildIndex(this.lbSource, 0);
			this.Controls.SetChildIndex(this.checkReadOnly, 0);
			this.Controls.SetChildIndex(this.checkIsVersion, 0);
			this.Controls.SetChildIndex(this.checkPrimaryKey, 0);
			this.Controls.SetChildIndex(this.tbName, 0);
			this.Controls.SetChildIndex(this.cbInheritanceModifier, 0);
			this.Controls.SetChildIndex(this.cbType, 0);
			this.Controls.SetChildIndex(this.checkNullable, 0);
			this.Controls.SetChildIndex(this.tbSource, 0);
			this.Controls.SetChildIndex(this.tbServerDataType, 0);
			this.Controls.SetChildIndex(this.cbUpdateCheck, 0);
			this.Controls.SetChildIndex(this.cbAutoSync, 0);
			this.Controls.SetChildIndex(this.cbAccess, 0);
			this.Controls.SetChildIndex(this.cbGetterAccess, 0);
			this.Controls.SetChildIndex(this.cbSetterAccess, 0);
			((System.ComponentModel.ISupportInitialize)(this.srcProperty)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		
		private IContainer components;
		private ComboBox cbAutoSync;
		private CheckBox checkIsVersion;
		private TextBox tbServerDataType;
		private TextBox tbSource;
		private ComboBox cbUpdateCheck;
		private CheckBox checkReadOnly;
		private Label lbAutoSync;
		private Label lbUpdateCheck;
		private Label lbServerDataType;
		private Label lbSource;
		private Label lbAccess;
		private ComboBox cbAccess;
		private Label lbGetterAccess;
		private ComboBox cbGetterAccess;
		private Label lbSetterAccess;
		private ComboBox cbSetterAccess;
	}
}
