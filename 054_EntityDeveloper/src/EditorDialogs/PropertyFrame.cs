/*
 * Edits one model Property: its name, type, inheritance modifier, nullability and entity-key flag.
 * Most controls are bound through a BindingSource, but the type drop-down is handled by hand.
 * Assigning ModifiedProperty fills the controls, so it must be set before the frame is used. The
 * type list mixes display strings from GetTypesList, which derived frames override, with the
 * model's complex and enum types added as objects. TypeChanged maps the selection back to a type,
 * writes it, informs the model and adjusts the key, nullable and validation flags, while
 * AcceptChanges checks the name and type rules and keeps the dialog open on failure.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using Devart.Shell;

namespace EntityDeveloper.EditorDialogs
{
	public class PropertyFrame : BaseDialogFrame
	{
		private Property modifiedProperty;
		/// <summary>
		/// Maps each built-in type object to the text shown in cbType; filled from GetTypesList
		/// when ModifiedProperty is set, and used to translate the selected text back to its key.
		/// </summary>
		private Dictionary<object, string> typeList;

		protected System.Windows.Forms.BindingSource srcProperty;
		protected System.Windows.Forms.ComboBox cbType;
		protected System.Windows.Forms.ComboBox cbInheritanceModifier;
		protected System.Windows.Forms.TextBox tbName;
		protected System.Windows.Forms.CheckBox checkNullable;
		protected System.Windows.Forms.CheckBox checkPrimaryKey;
		protected System.Windows.Forms.Label lbName;
		protected System.Windows.Forms.Label lbType;
		protected System.Windows.Forms.Label lbInheritanceModifier;
		private System.ComponentModel.IContainer components;

		public PropertyFrame()
			: base("Property Editor")
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			cbInheritanceModifier.Items.AddRange(EnumExtension.GetCustomEnumNames(typeof(MemberInheritanceModifier)));
		}

		public Property ModifiedProperty
		{
			set
			{
				this.modifiedProperty = value;
				// Setting the property refreshes every control from it, so the value must not be
				// null.
				this.InitControlsValues();
			}
			get { return modifiedProperty; }
		}

		protected virtual void InitControlsValues()
		{
			checkNullable.Enabled = this.modifiedProperty.NullableCanBeEdit;
			checkPrimaryKey.Enabled = this.modifiedProperty.PrimaryKeyCanBeEdit;
			checkPrimaryKey.Checked = this.modifiedProperty.PrimaryKey;

			srcProperty.DataSource = this.modifiedProperty;
			typeList = GetTypesList();
			cbType.Items.AddRange(typeList.Values.ToArray());
			List<ModelObjectBase> items = new List<ModelObjectBase>();
			if (this.Model != null)
			{
				foreach (ComplexType type in this.Model.ComplexTypes)
				{
					// The property's own parent complex type is left out, so a complex type can't
					// be chosen as the type of one of its own properties.
					if (this.modifiedProperty.ParentClass != type)
						items.Add(type);
				}
				foreach (EnumType type in this.Model.EnumTypes)
				{
					items.Add(type);
				}
			}

			// Built-in types stay first as strings; model types follow as objects, ordered by
			// Name.
			items.Sort(delegate(ModelObjectBase p1, ModelObjectBase p2) { return p1.Name.CompareTo(p2.Name); });
			foreach (var item in items)
			{
				cbType.Items.Add(item);
			}

			// A type found in typeList is selected by its display string; a complex or enum type
			// is selected as the object added above.
			cbType.SelectedItem = (typeList.ContainsKey(modifiedProperty.Type) ? typeList[modifiedProperty.Type] : modifiedProperty.Type);
		}

		public override void AcceptChanges()
		{
			string s;
			// Only a property not yet attached to a class is checked for a duplicate name among
			// the settings' new-class properties, skipping itself.
			if (this.ModifiedProperty.ParentClass == null && Model.Settings.NewClassProperties.Any(p => (p != this.ModifiedProperty && p.Name == this.ModifiedProperty.Name)))
			{
				s = string.Format("An item named '{0}' already exists. Please choose a different name.", this.ModifiedProperty.Name);
				ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, s);
				((Form)this.GetBaseDialog).DialogResult = DialogResult.None;
			}
			// Complex and enum types are rejected only when the property is not a complex parent,
			// can't be removed from its class and isn't marked as key. Each failed check shows a
			// message and sets the host form's DialogResult to None so the form stays open; the
			// checks don't return early, so several messages may appear and TypeChanged still
			// runs.
			if (cbType.SelectedItem is ComplexType && !this.modifiedProperty.IsComplexParent && !this.modifiedProperty.CanRemoveFromClass && !checkPrimaryKey.Checked)
			{
				s = string.Format("The property '{0}' cannot be of complex type.", this.modifiedProperty.Name);
				ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, s);
				((Form) this.GetBaseDialog).DialogResult = DialogResult.None;
			}
			if (cbType.SelectedItem is EnumType && !this.modifiedProperty.IsComplexParent && !this.modifiedProperty.CanRemoveFromClass && !checkPrimaryKey.Checked)
			{
				s = string.Format("The property '{0}' cannot be of enum type.", this.modifiedProperty.Name);
				ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, s);
				((Form)this.GetBaseDialog).DialogResult = DialogResult.None;
			}
			this.TypeChanged(modifiedProperty.Type);
		}

		private void checkNullable_CheckedChanged(object sender, EventArgs e)
		{
			this.NullableCheckedChanged();
		}

		protected virtual void NullableCheckedChanged()
		{
			this.modifiedProperty.Nullable = checkNullable.Checked;
		}

		protected virtual void TypeChanged(object newType)
		{
			// The type is taken from the drop-down selection: model objects are used as they are,
			// while strings are mapped back through typeList, and First throws if the text has no
			// entry.
			object type = cbType.SelectedItem is ModelObjectBase
			              	? cbType.SelectedItem
			              	: typeList.First(i => Equals(i.Value, cbType.SelectedItem)).Key;

			// Only a real change is written and reported to the model's SyncChangeType with the
			// old and the new type.
			if (modifiedProperty.Type != type)
			{
				object old = this.modifiedProperty.Type;
				this.modifiedProperty.Type = type;
				this.Model.SyncChangeType(modifiedProperty, old, type);
			}


			// A complex type can be neither key nor nullable; when the property isn't yet in its
			// parent class's Properties, ValidateRequired is switched on.
			if (this.modifiedProperty.Type is ComplexType)
			{
				this.modifiedProperty.PrimaryKey = false;
				this.modifiedProperty.Nullable = false;
				if (this.modifiedProperty.ParentClass == null || !this.modifiedProperty.ParentClass.Properties.Contains(this.ModifiedProperty))
					this.modifiedProperty.ValidateRequired = true;
			}
			else if (this.modifiedProperty.Type is EnumType)
			{
				// An enum type keeps the key flag only if CanBePrimaryKey allows it.
				if (!this.modifiedProperty.CanBePrimaryKey)
					this.modifiedProperty.PrimaryKey = false;
			}
			else if (this.modifiedProperty.PrimaryKey)
			{
				// A key property of any other type can't be nullable.
				this.modifiedProperty.Nullable = false;
				if (this.modifiedProperty.ParentClass == null || !this.modifiedProperty.ParentClass.Properties.Contains(this.ModifiedProperty))
					this.modifiedProperty.ValidateRequired = true;
			}

			// The enabled states are refreshed from the property after the changes above.
			checkNullable.Enabled = this.modifiedProperty.NullableCanBeEdit;
			checkPrimaryKey.Enabled = this.modifiedProperty.PrimaryKeyCanBeEdit;
		}

		private void PropertyFrame_ParentChanged(object sender, EventArgs e)
		{
			// Once the frame is hosted in a form it fixes the form's border, so
			// ComponentEditorForm then skips saving and restoring window state.
			Form form = this.Parent?.FindForm();
			if (form != null)
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
		}

		private void srcProperty_BindingComplete(object sender, BindingCompleteEventArgs e)
		{
			if (e.Exception != null)
			{
				// While Cancel has focus, a failed binding is left as it is so the user can cancel
				// without an error message; otherwise the error is shown and ReadValue puts the
				// property's current value back into the control.
				if (this.GetBaseDialog != null && this.GetBaseDialog.btCancel.Focused)
				{
					e.Cancel = false;
				}
				else
				{
					ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, e.Exception);
					e.Binding.ReadValue();
				}
			}
			else if (e.Binding.Control == this.tbName)
			{
				// After a successful push, name and key changes reach the virtual hooks, which do
				// nothing in this class.
				this.NameValueChanged();
			}
			else if (e.Binding.Control == this.checkPrimaryKey)
			{
				this.PrimaryKeyValueChanged();
			}
		}

		protected virtual void NameValueChanged()
		{
		}

		protected virtual void PrimaryKeyValueChanged()
		{
		}

		public override Documentation Documentation
		{
			get { return this.ModifiedProperty.Documentation; }
		}

		protected virtual Dictionary<object, string> GetTypesList()
		{
			// The base frame offers no built-in types; derived frames supply them.
			return new Dictionary<object, string>();
		}

		private void checkPrimaryKey_CheckedChanged(object sender, EventArgs e)
		{
			PrimaryKeyCheckedChanged(checkPrimaryKey.Checked);
		}

		protected virtual void PrimaryKeyCheckedChanged(bool checkedPK)
		{
			// Nullable is saved first so that unchecking the key can restore it; while the key is
			// on, Nullable is cleared and locked.
			bool nullable = this.modifiedProperty.Nullable;
			try
			{
				this.ModifiedProperty.PrimaryKey = checkPrimaryKey.Checked;
			}
			catch
			{
				// If the property rejects the key flag, the box is flipped back, which raises
				// CheckedChanged again, and the error is rethrown.
				checkPrimaryKey.Checked = !checkPrimaryKey.Checked;
				throw;
			}
			if (checkedPK)
			{
				checkNullable.Checked = false;
				checkNullable.Enabled = false;
				checkPrimaryKey.Checked = checkedPK;
			}
			else
			{
				checkNullable.Checked = nullable;
				checkNullable.Enabled = true;
			}
			PrimaryKeyValueChanged();
		}

		private void cbType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Same lookup as in TypeChanged: any string not in typeList makes First throw.
			TypeChanged(cbType.SelectedItem is ModelObjectBase ? cbType.SelectedItem : typeList.First(i => Equals(i.Value, cbType.SelectedItem)).Key);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designner support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.srcProperty = new System.Windows.Forms.BindingSource(this.components);
			this.cbInheritanceModifier = new System.Windows.Forms.ComboBox();
			this.tbName = new System.Windows.Forms.TextBox();
			this.cbType = new System.Windows.Forms.ComboBox();
			this.checkNullable = new System.Windows.Forms.CheckBox();
			this.checkPrimaryKey = new System.Windows.Forms.CheckBox();
			this.lbInheritanceModifier = new System.Windows.Forms.Label();
			this.lbName = new System.Windows.Forms.Label();
			this.lbType = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.srcProperty)).BeginInit();
			this.SuspendLayout();
			// 
			// lbInheritanceModifier
			// 
			this.lbInheritanceModifier.AutoSize = true;
			this.lbInheritanceModifier.Location = new System.Drawing.Point(10, 96);
			this.lbInheritanceModifier.Name = "lbInheritanceModifier";
			this.lbInheritanceModifier.Size = new System.Drawing.Size(107, 13);
			this.lbInheritanceModifier.TabIndex = 4;
			this.lbInheritanceModifier.Text = "Inheritance &Modifier:";
			// 
			// lbName
			// 
			this.lbName.AutoSize = true;
			this.lbName.Location = new System.Drawing.Point(10, 10);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(38, 13);
			this.lbName.TabIndex = 0;
			this.lbName.Text = "&Name:";
			// 
			// lbType
			// 
			this.lbType.AutoSize = true;
			this.lbType.Location = new System.Drawing.Point(10, 53);
			this.lbType.Name = "lbType";
			this.lbType.Size = new System.Drawing.Size(35, 13);
			this.lbType.TabIndex = 2;
			this.lbType.Text = "&Type:";
			// 
			// srcProperty
			// 
			this.srcProperty.DataSource = typeof(EntityDeveloper.Property);
			this.srcProperty.BindingComplete += new System.Windows.Forms.BindingCompleteEventHandler(this.srcProperty_BindingComplete);
			// 
			// cbInheritanceModifier
			// 
			this.cbInheritanceModifier.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcProperty, "InheritanceModifier", true));
			this.cbInheritanceModifier.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbInheritanceModifier.FormattingEnabled = true;
			this.cbInheritanceModifier.Location = new System.Drawing.Point(10, 112);
			this.cbInheritanceModifier.Name = "cbInheritanceModifier";
			this.cbInheritanceModifier.Size = new System.Drawing.Size(152, 21);
			this.cbInheritanceModifier.TabIndex = 5;
			// 
			// tbName
			// 
			this.tbName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcProperty, "Name", true));
			this.tbName.Location = new System.Drawing.Point(10, 26);
			this.tbName.Name = "tbName";
			this.tbName.Size = new System.Drawing.Size(152, 21);
			this.tbName.TabIndex = 1;
			// 
			// cbType
			// 
			this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbType.Location = new System.Drawing.Point(10, 69);
			this.cbType.Name = "cbType";
			this.cbType.Size = new System.Drawing.Size(152, 21);
			this.cbType.TabIndex = 3;
			this.cbType.SelectedIndexChanged += new System.EventHandler(this.cbType_SelectedIndexChanged);
			// 
			// checkNullable
			// 
			this.checkNullable.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.srcProperty, "Nullable", true));
			this.checkNullable.Location = new System.Drawing.Point(10, 142);
			this.checkNullable.Name = "checkNullable";
			this.checkNullable.Size = new System.Drawing.Size(100, 24);
			this.checkNullable.TabIndex = 6;
			this.checkNullable.Text = "N&ullable";
			this.checkNullable.UseVisualStyleBackColor = true;
			this.checkNullable.CheckedChanged += new System.EventHandler(this.checkNullable_CheckedChanged);
			// 
			// checkPrimaryKey
			// 
			this.checkPrimaryKey.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.srcProperty, "PrimaryKey", true));
			this.checkPrimaryKey.Location = new System.Drawing.Point(10, 172);
			this.checkPrimaryKey.Name = "checkPrimaryKey";
			this.checkPrimaryKey.Size = new System.Drawing.Size(100, 24);
			this.checkPrimaryKey.TabIndex = 7;
			this.checkPrimaryKey.Text = "Entity &Key";
			this.checkPrimaryKey.UseVisualStyleBackColor = true;
			this.checkPrimaryKey.CheckedChanged += new System.EventHandler(this.checkPrimaryKey_CheckedChanged);
			// 
			// PropertyFrame
			// 
			this.Controls.Add(this.checkNullable);
			this.Controls.Add(this.checkPrimaryKey);
			this.Controls.Add(this.cbType);
			this.Controls.Add(this.cbInheritanceModifier);
			this.Controls.Add(this.tbName);
			this.Controls.Add(this.lbName);
			this.Controls.Add(this.lbInheritanceModifier);
			this.Controls.Add(this.lbType);
			this.Name = "PropertyFrame";
			this.Size = new System.Drawing.Size(350, 206);
			this.ParentChanged += new System.EventHandler(this.PropertyFrame_ParentChanged);
			((System.ComponentModel.ISupportInitialize)(this.srcProperty)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
