/*
 * Provides the editor panel for one NHibernate inheritance link between two model classes: it
 * picks the base and derived class and the inheritance type, then shows discriminator or
 * key-column settings to match. Assigning ModifiedInheritance fills the class lists and selects
 * the current values, and the combo-box events then keep the inheritance object and the visible
 * groups in step. Some choices, such as the base class, are written to the inheritance at once,
 * while discriminator text, formula and flags are only checked and copied onto the base and
 * derived classes in AcceptChanges. The discriminator column box shows a gray italic placeholder
 * when no column name is set, and GetDiscriminatorColumnName turns that placeholder back into an
 * empty name.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Controls;
using Devart.Data.Entity.Designer;
using EntityDeveloper.Editors;
using EntityDeveloper.Business.Configuration;
using EntityDeveloper.Business.Configuration.MappingDesigner;
using EntityDeveloper.Common.Styling;

namespace EntityDeveloper.NHibernate.Dialogs 
{
	/// <exclude/>
	public class HibernateInheritanceFrame : global::EntityDeveloper.EditorDialogs.BaseDialogFrame
	{
		protected System.Windows.Forms.ComboBox cbBaseClass;
		protected System.Windows.Forms.ComboBox cbDerivedClass;
		protected System.Windows.Forms.Label lbDerivedClass;
		protected System.Windows.Forms.Label lbBaseClass;
		private System.Windows.Forms.ComboBox cbType;
		private System.Windows.Forms.Label lbType;
		private System.Windows.Forms.TextBox tbColumn;
		private System.Windows.Forms.GroupBox gbDiscriminator;
		private System.Windows.Forms.RadioButton rbFormula;
		private System.Windows.Forms.RadioButton rbColumn;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cbDiscriminatorType;
		private System.Windows.Forms.CheckBox checkInsert;
		private System.Windows.Forms.CheckBox checkForce;
		private System.Windows.Forms.TextBox tbFormula;
		private System.Windows.Forms.TextBox tbDerivDiscrValue;
		private System.Windows.Forms.TextBox tbBaseDiscrValue;
		private System.Windows.Forms.Label lbDerivDiscrValue;
		private System.Windows.Forms.Label lbBaseDiscrValue;
		private System.Windows.Forms.GroupBox gbDiscriminatorValue;
		private System.Windows.Forms.GroupBox gbGeneral;
		private System.Windows.Forms.GroupBox gbKey;
		private FixedPanel pnKeyColumns;
		/// <summary>
		/// The inheritance being edited; null until ModifiedInheritance is assigned, so the event
		/// handlers that read it rely on that assignment coming first.
		/// </summary>
		private HibernateInheritance modifiedInheritance;
		/// <summary>
		/// Created in ModifiedInheritanceChanged only after the type combo is set, so code that
		/// refreshes it must allow for null.
		/// </summary>
		private HibernateColumnMappingGrid keyColumnsGrid;
		/// <summary>
		/// Takes the place of the designer's tbColumn, whose position, size, anchor and tab order
		/// it copies; tbColumn is then hidden.
		/// </summary>
		private AdvancedButtonEdit discrColumnEditor;
		private IContainer components = null;

		public HibernateInheritanceFrame() 
			: base("Inheritance Editor")
		{
			InitializeComponent();
			cbType.Items.AddRange(Inheritance.TypeDescriptions);

			foreach (HibernateType type in HibernateTypeConverter.SupportedTypes)
			{
				cbDiscriminatorType.Items.Add(type);
			}
			
			// Add discriminator column editor
			this.discrColumnEditor = new AdvancedButtonEdit();
			this.discrColumnEditor.LookAndFeel.UseDefaultLookAndFeel = false;
			this.discrColumnEditor.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.discrColumnEditor.Location = this.tbColumn.Location;
			this.discrColumnEditor.Size = this.tbColumn.Size;
			this.discrColumnEditor.Anchor = this.tbColumn.Anchor;
			this.discrColumnEditor.TabIndex = this.tbColumn.TabIndex;
			this.discrColumnEditor.Properties.Buttons[0].Shortcut = new KeyShortcut(Keys.Alt | Keys.E);
			this.discrColumnEditor.Properties.Buttons[0].ToolTip = "Column Editor  Alt+E"; 
			this.discrColumnEditor.ButtonClick += new ButtonPressedEventHandler(OnDiscriminatorColumnEditButtonClick);
			this.discrColumnEditor.Enter += new EventHandler(OnDiscriminatorColumnEditorEnter);
			this.discrColumnEditor.Leave += new EventHandler(OnDiscriminatorColumnEditorLeave);
			this.tbColumn.Visible = false;
			gbDiscriminator.Controls.Add(this.discrColumnEditor);

			// The key group is moved onto the discriminator groups' area, since only one of them
			// is shown for a given type. With the designer values its height becomes 340 - 124 =
			// 216 and the panel height becomes 349. gbKey is anchored top and bottom, so shrinking
			// the panel would also shrink it; its height is saved and set again afterwards.
			this.gbKey.Location = this.gbDiscriminatorValue.Location;
			this.gbKey.Height = this.gbDiscriminator.Bottom - this.gbKey.Top;
			int keyHeight = this.gbKey.Height;
			this.Height = this.gbDiscriminator.Bottom + 9;
			this.gbKey.Height = keyHeight;
		}

		public HibernateInheritance ModifiedInheritance
		{
			get
			{
				return modifiedInheritance; 
			}
			set
			{
				modifiedInheritance = value;
				ModifiedInheritanceChanged();			
			}
		}

		/// <summary>
		/// The default base class is the model's first class, and it is set before the derived list
		/// is built because that list depends on it. Setting cbBaseClass.SelectedItem fires
		/// OnBaseClassChanged, which returns at once because the class matches. Setting cbType
		/// fires OnTypeChanged, which shows the right groups.
		/// </summary>
		private void ModifiedInheritanceChanged()
		{
			if (modifiedInheritance.BaseClass == null && modifiedInheritance.Model.Classes.Count > 0)
			{
				modifiedInheritance.BaseClass = modifiedInheritance.Model.Classes[0];
			}

			List<Class> classes = modifiedInheritance.Model.Classes.ToList();
			classes.Sort((a, b) => string.Compare(a.Name, b.Name));
			cbBaseClass.Items.AddRange(classes.ToArray());
			UpdateDerivedClassList();

			cbBaseClass.SelectedItem = modifiedInheritance.BaseClass;
			cbDerivedClass.SelectedItem = modifiedInheritance.DerivedClass;
			cbType.SelectedIndex = (int)modifiedInheritance.Type;

			keyColumnsGrid = new HibernateColumnMappingGrid();
			keyColumnsGrid.Dock = DockStyle.Fill;
			keyColumnsGrid.DataSource = ModifiedInheritance;
			pnKeyColumns.Controls.Add(keyColumnsGrid);
		}

		/// <summary>
		/// Throws EDApplicationException to reject the edit; checks run before any write, except
		/// that the type is stored before the discriminator checks.
		/// </summary>
		public override void AcceptChanges()
		{
			if (modifiedInheritance.BaseClass == null)
			{
				throw new EDApplicationException("Base class cannot be empty.");
			}

			if (modifiedInheritance.DerivedClass == null)
			{
				throw new EDApplicationException("Derived class cannot be empty.");
			}

			modifiedInheritance.Type = (InheritanceType)cbType.SelectedIndex;
			
			if (modifiedInheritance.Type == InheritanceType.Descriminator)
			{
				string baseDiscriminatorValue = tbBaseDiscrValue.Text.Trim();
				string derivDiscrValue = tbDerivDiscrValue.Text.Trim();
				
				// Equal values are rejected only when non-empty: "A" and "A" throw, while two
				// blank values pass.
				if(baseDiscriminatorValue != "" && baseDiscriminatorValue == derivDiscrValue)
				{
					throw new EDApplicationException("Discriminator values for base and derived classes should not be the same.");
				}

				HibernateClass baseClass = (HibernateClass) modifiedInheritance.BaseClass;
				baseClass.DiscriminatorValue = baseDiscriminatorValue;

				// The discriminator definition group is hidden when the base class already has a
				// base of its own, and then only the two values are saved.
				if (gbDiscriminator.Visible)
				{
					if (rbColumn.Checked)
					{
                        baseClass.Discriminator.Column.Name = GetDiscriminatorColumnName();
                        baseClass.Discriminator.Formula = string.Empty;
					}
					else
					{
						if (tbFormula.Text.Trim() == "")
						{
							throw new EDApplicationException("Discriminator formula is not specified.");
						}
                        baseClass.Discriminator.Formula = tbFormula.Text;
					}

                    baseClass.Discriminator.Type = (HibernateType)cbDiscriminatorType.SelectedItem;
                    baseClass.Discriminator.Insert = checkInsert.Checked;
                    baseClass.Discriminator.Force = checkForce.Checked;
				}
				
				var derivedClass = (HibernateClass) modifiedInheritance.DerivedClass;
				derivedClass.DiscriminatorValue = derivDiscrValue;
			}
		}	

		/// <summary>
		/// Lists as derived candidates every other class that has no base yet or already derives
		/// from the chosen base, leaving out any class that is an ancestor of the base. For
		/// example, if B derives from A and the new base is B, then A is reached by walking up from
		/// B and is excluded. The ancestor walk is skipped when the base's own inheritance is the
		/// one being edited.
		/// </summary>
		private void UpdateDerivedClassList()
		{
			cbDerivedClass.Items.Clear();
			List<HibernateClass> derivClasses = new List<HibernateClass>();
			HibernateClass baseClass = (HibernateClass) ModifiedInheritance.BaseClass;

			if (baseClass == null)
				return;

			foreach (HibernateClass derivClass in modifiedInheritance.Model.Classes)
			{
				if (derivClass == baseClass)
					continue;
				
				Inheritance inh = derivClass.BaseInheritance;

				// Check for circular inheritance
				if (inh == null || inh.BaseClass == baseClass)
				{
					bool circularInheritance = false;
					Inheritance curInh = baseClass.BaseInheritance;
					if (curInh != modifiedInheritance)
					{
						while (curInh != null)
						{
							if (curInh.BaseClass == derivClass)
							{
								circularInheritance = true;
								break;
							}
					
							curInh = curInh.BaseClass.BaseInheritance;
						}
					}

					if (circularInheritance == false)
					{
						derivClasses.Add(derivClass);
					}
				}
			}

			derivClasses.Sort((a, b) => string.Compare(a.Name, b.Name));
			cbDerivedClass.Items.AddRange(derivClasses.ToArray());
			// Selecting an item fires OnDerivdClassChanged, which writes the class into the
			// inheritance. When the current derived class is not in the list, the alphabetically
			// first candidate is picked.
			cbDerivedClass.SelectedItem = modifiedInheritance.DerivedClass;
			
			if (cbDerivedClass.SelectedItem == null && cbDerivedClass.Items.Count > 0)
				cbDerivedClass.SelectedIndex = 0;
		}

		/// <summary>
		/// Copies model values into the controls, loading the base-class side, the derived-class
		/// side or both. A class with no formula is shown in column mode.
		/// </summary>
		private void UpdateDiscriminatorControls(bool updateBaseClass, bool updateDerivdClass)
		{
			if (updateBaseClass)
			{
				HibernateClass baseClass = (HibernateClass) ModifiedInheritance.BaseClass;
				
				if (baseClass != null)
				{
                    tbBaseDiscrValue.Text = baseClass.DiscriminatorValue;

					if (gbDiscriminator.Visible)
					{
                        if (string.IsNullOrEmpty(baseClass.Discriminator.Formula))
						{
							rbColumn.Checked = true;
                            SetDiscriminatorColumnName(baseClass.Discriminator.Column.Name);
						}
						else
						{
							rbFormula.Checked = true;
                            tbFormula.Text = baseClass.Discriminator.Formula;
						}

                        cbDiscriminatorType.Text = baseClass.Discriminator.Type.ToString();
                        checkInsert.Checked = baseClass.Discriminator.Insert;
                        checkForce.Checked = baseClass.Discriminator.Force;
					}
				}
			}

			if (updateDerivdClass)
			{
				HibernateClass derivClass = (HibernateClass) ModifiedInheritance.DerivedClass;
				
				if (derivClass != null)
				{
                    tbDerivDiscrValue.Text = derivClass.DiscriminatorValue;
				}
			}
		}

		private void UpdateDiscrColumnMapping()
		{
			HibernateClass baseClass = (HibernateClass) ModifiedInheritance.BaseClass;

			if (baseClass == null)
				return;
		
			// Null while ModifiedInheritanceChanged is still setting the type combo, before the
			// grid exists.
			if (keyColumnsGrid != null)
			{
				keyColumnsGrid.RefreshDataSource();
			}
		}
		
		#region Event Handling

		/// <summary>
		/// Ignores a cleared selection or a reselection of the current base, so setting
		/// SelectedItem from code does not rebuild the lists again.
		/// </summary>
		private void OnBaseClassChanged(object sender, System.EventArgs e)
		{
			HibernateClass selClass = (HibernateClass) cbBaseClass.SelectedItem;
			
			if (selClass == null)
				return;

			if (selClass == ModifiedInheritance.BaseClass)
				return;

			ModifiedInheritance.BaseClass = selClass;

			UpdateDerivedClassList();
			// Runs after the derived list is rebuilt, and before the discriminator fields are
			// reloaded for the new base.
			UpdateInheritanceTypeRelatedControls();
			
			if (cbType.SelectedIndex < 0)
				return;

			switch (cbType.SelectedIndex)
			{
				case (int) InheritanceType.Descriminator:
				{
					UpdateDiscriminatorControls(true, false);
					break;
				}

				case (int) InheritanceType.SeparateTables:
				{
					UpdateDiscrColumnMapping();
					break;
				}
			}
		}

		/// <summary>
		/// For the discriminator type, only the derived-class value field is reloaded; the
		/// base-side fields stay as they are.
		/// </summary>
		private void OnDerivdClassChanged(object sender, System.EventArgs e)
		{
			HibernateClass selClass = (HibernateClass) cbDerivedClass.SelectedItem;
			
			if (selClass == null)
				return;

			if (selClass == ModifiedInheritance.DerivedClass)
				return;

			ModifiedInheritance.DerivedClass = selClass;

			if (cbType.SelectedIndex < 0)
				return;

			if (cbType.SelectedIndex == (int) InheritanceType.Descriminator)
				UpdateDiscriminatorControls(false, true);
		}

		private void OnTypeChanged(object sender, System.EventArgs e)
		{
			UpdateInheritanceTypeRelatedControls();

			switch ((InheritanceType) cbType.SelectedIndex)
			{
				case InheritanceType.Descriminator:
				{
					UpdateDiscriminatorControls(true, true);
					break;
				}

				case InheritanceType.SeparateTables:
				{
					UpdateDiscrColumnMapping();
					break;
				}
			}
		}

		private void UpdateInheritanceTypeRelatedControls()
		{
			// Updated below when the combo is reset, so visibility follows the type that is
			// finally selected.
			InheritanceType selType = (InheritanceType) cbType.SelectedIndex;
			Class baseClass = (HibernateClass) cbBaseClass.SelectedItem;
			// A base class that already inherits from another class fixes the type to that
			// inheritance's type and locks the combo. Changing SelectedIndex here fires
			// OnTypeChanged again.
			Inheritance inh = (baseClass == null) ? null : baseClass.BaseInheritance;

			cbType.Enabled = inh == null;
			if (inh != null)
			{
				cbType.SelectedIndex = (int) inh.Type;
				selType = inh.Type;
			}

			gbDiscriminatorValue.Visible = selType == InheritanceType.Descriminator;
			// Column, formula and flag settings are shown only for a discriminator type whose base
			// class is the top of its hierarchy.
			gbDiscriminator.Visible = gbDiscriminatorValue.Visible && baseClass != null && inh == null;
			gbKey.Visible = selType == InheritanceType.SeparateTables;
		}

		private void OnDiscriminatorColumnEditButtonClick(object sender, ButtonPressedEventArgs e)
		{
			HibernateClass discrClass = (HibernateClass) cbBaseClass.SelectedItem;
			
			if (discrClass == null)
				return;

            // The current name, with the placeholder read as empty, is written to the model before
            // the column dialog opens, so the dialog edits the name as typed. This happens whether
            // or not the dialog is then confirmed.
            discrClass.Discriminator.Column.Name = GetDiscriminatorColumnName();

			HibernateColumnFrame frame = new HibernateColumnFrame();

            frame.Model = this.modifiedInheritance.Model;
            frame.Column = discrClass.Discriminator.Column;
			
			ModelDialogProvider dialogProvider = Services.GetDialogProvider(base.Model);
			
			if (dialogProvider.ShowDialog(frame, "Column edit", true))
			{
				SetDiscriminatorColumnName(frame.Column.Name);
			}
		}

		/// <summary>
		/// Handles both radio buttons, so that only one of the column editor and the formula box is
		/// enabled. The gray placeholder is shown in an empty editor when it is enabled and removed
		/// when it is disabled.
		/// </summary>
		private void OnColumnCheckChanged(object sender, System.EventArgs e)
		{
			bool columnChecked = rbColumn.Checked;

			discrColumnEditor.Enabled = columnChecked;
			tbFormula.Enabled = !columnChecked;
			
			if (discrColumnEditor.Enabled)
			{
				if (discrColumnEditor.Text == "")
				{
					SetDiscrColumnNameEmpty(true);
				}
			}
			else
			{
				if (discrColumnEditor.Font.Italic)
				{
					SetDiscrColumnNameEmpty(false);
				}
			}
		}
		/// <summary>
		/// Italic text is the placeholder, not a user-entered name, so it counts as empty.
		/// </summary>
		private string GetDiscriminatorColumnName()
		{
			if (discrColumnEditor.Font.Italic)
				return "";

			return discrColumnEditor.Text;
		}

		private void SetDiscriminatorColumnName(string columnName)
		{
			if (string.IsNullOrEmpty(columnName))
			{
				SetDiscrColumnNameEmpty(true);
			}
			else
			{
				SetDiscrColumnNameEmpty(false);
				discrColumnEditor.Text = columnName;
			}
		}

		/// <summary>
		/// The italic gray style marks placeholder text, which is the base class's own
		/// discriminator column name. Passing false does nothing unless the placeholder is shown;
		/// otherwise it restores the normal style and clears the text so the user starts typing
		/// into an empty box.
		/// </summary>
		private void SetDiscrColumnNameEmpty(bool empty)
		{
			if (empty)
			{
				discrColumnEditor.Font = new System.Drawing.Font(discrColumnEditor.Font, FontStyle.Italic);
				discrColumnEditor.ForeColor = Color.Gray;

				HibernateClass baseClass = (HibernateClass) this.cbBaseClass.SelectedItem;

				if (baseClass != null)
				{
					discrColumnEditor.Text = baseClass.GetDiscriminatorColumnName();
				}
				else
				{
					discrColumnEditor.Text = "";
				}
			}
			else if (discrColumnEditor.Font.Italic)
			{
				discrColumnEditor.Font = new System.Drawing.Font(discrColumnEditor.Font, FontStyle.Regular);
				discrColumnEditor.ForeColor = System.Drawing.SystemColors.WindowText;
				discrColumnEditor.Text = "";
			}
		}
		
		private void OnDiscriminatorColumnEditorEnter(Object sender, EventArgs e)
		{
			SetDiscrColumnNameEmpty(false);
		}

		private void OnDiscriminatorColumnEditorLeave(object sender, EventArgs e)
		{
			if (discrColumnEditor.Text == "")
			{
				SetDiscrColumnNameEmpty(true);
			}
		}

		#endregion

		#region Keyboard Navigation

		/// <summary>
		/// Alt+E opens the column dialog from anywhere in the panel, matching the shortcut set on
		/// the editor button.
		/// </summary>
		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
		{
			if (keyData == (Keys.Alt | Keys.E))
			{
				discrColumnEditor.ClickDefaultButton();
				return true;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		#endregion

		bool editableInheritanceEnds = true;
		/// <summary>
		/// Enables or disables the base and derived class selectors; the controls are changed only
		/// when the value actually changes.
		/// </summary>
		public bool EditableInheritanceEnds
		{
			get
			{
				return editableInheritanceEnds;
			}
			set
			{
				if (editableInheritanceEnds != value)
				{
					editableInheritanceEnds = value;
					SetEditableInheritanceEnds(value);
				}
			}
		}

		private void SetEditableInheritanceEnds(bool readonlyInheritanceEnds)
		{
			lbBaseClass.Enabled = readonlyInheritanceEnds;
			cbBaseClass.Enabled = readonlyInheritanceEnds;
			lbDerivedClass.Enabled = readonlyInheritanceEnds;
			cbDerivedClass.Enabled = readonlyInheritanceEnds;
		}

		#region Component Designer generated code
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#region Designer generated code
		private void InitializeComponent()
		{
			this.cbBaseClass = new System.Windows.Forms.ComboBox();
			this.cbDerivedClass = new System.Windows.Forms.ComboBox();
			this.lbDerivedClass = new System.Windows.Forms.Label();
			this.lbBaseClass = new System.Windows.Forms.Label();
			this.cbType = new System.Windows.Forms.ComboBox();
			this.lbType = new System.Windows.Forms.Label();
			this.tbColumn = new System.Windows.Forms.TextBox();
			this.gbDiscriminator = new System.Windows.Forms.GroupBox();
			this.checkInsert = new System.Windows.Forms.CheckBox();
			this.checkForce = new System.Windows.Forms.CheckBox();
			this.tbFormula = new System.Windows.Forms.TextBox();
			this.rbFormula = new System.Windows.Forms.RadioButton();
			this.rbColumn = new System.Windows.Forms.RadioButton();
			this.label2 = new System.Windows.Forms.Label();
			this.cbDiscriminatorType = new System.Windows.Forms.ComboBox();
			this.tbDerivDiscrValue = new System.Windows.Forms.TextBox();
			this.tbBaseDiscrValue = new System.Windows.Forms.TextBox();
			this.lbDerivDiscrValue = new System.Windows.Forms.Label();
			this.lbBaseDiscrValue = new System.Windows.Forms.Label();
			this.gbDiscriminatorValue = new System.Windows.Forms.GroupBox();
			this.gbGeneral = new System.Windows.Forms.GroupBox();
			this.gbKey = new System.Windows.Forms.GroupBox();
			this.pnKeyColumns = new FixedPanel();
			this.gbDiscriminator.SuspendLayout();
			this.gbDiscriminatorValue.SuspendLayout();
			this.gbGeneral.SuspendLayout();
			this.gbKey.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbBaseClass
			// 
			this.cbBaseClass.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cbBaseClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbBaseClass.Location = new System.Drawing.Point(107, 20);
			this.cbBaseClass.Name = "cbBaseClass";
			this.cbBaseClass.Size = new System.Drawing.Size(213, 21);
			this.cbBaseClass.TabIndex = 1;
			this.cbBaseClass.SelectedIndexChanged += new System.EventHandler(this.OnBaseClassChanged);
			// 
			// cbDerivedClass
			// 
			this.cbDerivedClass.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cbDerivedClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDerivedClass.Location = new System.Drawing.Point(107, 47);
			this.cbDerivedClass.Name = "cbDerivedClass";
			this.cbDerivedClass.Size = new System.Drawing.Size(213, 21);
			this.cbDerivedClass.TabIndex = 3;
			this.cbDerivedClass.SelectedIndexChanged += new System.EventHandler(this.OnDerivdClassChanged);
			// 
			// lbDerivedClass
			// 
			this.lbDerivedClass.AutoSize = true;
			this.lbDerivedClass.Location = new System.Drawing.Point(6, 50);
			this.lbDerivedClass.Name = "lbDerivedClass";
			this.lbDerivedClass.Size = new System.Drawing.Size(76, 13);
			this.lbDerivedClass.TabIndex = 2;
			this.lbDerivedClass.Text = "&Derived Class:";
			// 
			// lbBaseClass
			// 
			this.lbBaseClass.AutoSize = true;
			this.lbBaseClass.Location = new System.Drawing.Point(6, 23);
			this.lbBaseClass.Name = "lbBaseClass";
			this.lbBaseClass.Size = new System.Drawing.Size(62, 13);
			this.lbBaseClass.TabIndex = 0;
			this.lbBaseClass.Text = "&Base Class:";
			// 
			// cbType
			// 
			this.cbType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbType.Location = new System.Drawing.Point(107, 74);
			this.cbType.Name = "cbType";
			this.cbType.Size = new System.Drawing.Size(213, 21);
			this.cbType.TabIndex = 5;
			this.cbType.SelectedIndexChanged += new System.EventHandler(this.OnTypeChanged);
			// 
			// lbType
			// 
			this.lbType.AutoSize = true;
			this.lbType.Location = new System.Drawing.Point(6, 77);
			this.lbType.Name = "lbType";
			this.lbType.Size = new System.Drawing.Size(35, 13);
			this.lbType.TabIndex = 4;
			this.lbType.Text = "&Type:";
			// 
			// tbColumn
			// 
			this.tbColumn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tbColumn.Location = new System.Drawing.Point(107, 20);
			this.tbColumn.Name = "tbColumn";
			this.tbColumn.Size = new System.Drawing.Size(213, 21);
			this.tbColumn.TabIndex = 1;
			this.tbColumn.Enter += new System.EventHandler(this.OnDiscriminatorColumnEditorEnter);
			this.tbColumn.Leave += new System.EventHandler(this.OnDiscriminatorColumnEditorLeave);
			// 
			// gbDiscriminator
			// 
			this.gbDiscriminator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						 | System.Windows.Forms.AnchorStyles.Right)));
			this.gbDiscriminator.Controls.Add(this.checkInsert);
			this.gbDiscriminator.Controls.Add(this.checkForce);
			this.gbDiscriminator.Controls.Add(this.tbFormula);
			this.gbDiscriminator.Controls.Add(this.rbFormula);
			this.gbDiscriminator.Controls.Add(this.rbColumn);
			this.gbDiscriminator.Controls.Add(this.label2);
			this.gbDiscriminator.Controls.Add(this.cbDiscriminatorType);
			this.gbDiscriminator.Controls.Add(this.tbColumn);
			this.gbDiscriminator.Location = new System.Drawing.Point(9, 212);
			this.gbDiscriminator.Name = "gbDiscriminator";
			this.gbDiscriminator.Size = new System.Drawing.Size(332, 128);
			this.gbDiscriminator.TabIndex = 2;
			this.gbDiscriminator.TabStop = false;
			this.gbDiscriminator.Text = "Discriminator";
			// 
			// checkInsert
			// 
			this.checkInsert.AutoSize = true;
			this.checkInsert.Location = new System.Drawing.Point(107, 101);
			this.checkInsert.Name = "checkInsert";
			this.checkInsert.Size = new System.Drawing.Size(55, 17);
			this.checkInsert.TabIndex = 6;
			this.checkInsert.Text = "&Insert";
			this.checkInsert.UseVisualStyleBackColor = true;
			// 
			// checkForce
			// 
			this.checkForce.AutoSize = true;
			this.checkForce.Location = new System.Drawing.Point(175, 101);
			this.checkForce.Name = "checkForce";
			this.checkForce.Size = new System.Drawing.Size(53, 17);
			this.checkForce.TabIndex = 7;
			this.checkForce.Text = "&Force";
			this.checkForce.UseVisualStyleBackColor = true;
			// 
			// tbFormula
			// 
			this.tbFormula.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						 | System.Windows.Forms.AnchorStyles.Right)));
			this.tbFormula.Location = new System.Drawing.Point(107, 47);
			this.tbFormula.Name = "tbFormula";
			this.tbFormula.Size = new System.Drawing.Size(213, 21);
			this.tbFormula.TabIndex = 3;
			// 
			// rbFormula
			// 
			this.rbFormula.AutoSize = true;
			this.rbFormula.Location = new System.Drawing.Point(9, 48);
			this.rbFormula.Name = "rbFormula";
			this.rbFormula.Size = new System.Drawing.Size(67, 17);
			this.rbFormula.TabIndex = 2;
			this.rbFormula.TabStop = true;
			this.rbFormula.Text = "F&ormula:";
			this.rbFormula.UseVisualStyleBackColor = true;
			this.rbFormula.CheckedChanged += new System.EventHandler(this.OnColumnCheckChanged);
			// 
			// rbColumn
			// 
			this.rbColumn.AutoSize = true;
			this.rbColumn.Location = new System.Drawing.Point(9, 22);
			this.rbColumn.Name = "rbColumn";
			this.rbColumn.Size = new System.Drawing.Size(64, 17);
			this.rbColumn.TabIndex = 0;
			this.rbColumn.TabStop = true;
			this.rbColumn.Text = "&Column:";
			this.rbColumn.UseVisualStyleBackColor = true;
			this.rbColumn.CheckedChanged += new System.EventHandler(this.OnColumnCheckChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 77);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(35, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "T&ype:";
			// 
			// cbDiscriminatorType
			// 
			this.cbDiscriminatorType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						 | System.Windows.Forms.AnchorStyles.Right)));
			this.cbDiscriminatorType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDiscriminatorType.FormattingEnabled = true;
			this.cbDiscriminatorType.Location = new System.Drawing.Point(107, 74);
			this.cbDiscriminatorType.Name = "cbDiscriminatorType";
			this.cbDiscriminatorType.Size = new System.Drawing.Size(213, 21);
			this.cbDiscriminatorType.TabIndex = 5;
			// 
			// tbDerivDiscrValue
			// 
			this.tbDerivDiscrValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						 | System.Windows.Forms.AnchorStyles.Right)));
			this.tbDerivDiscrValue.Location = new System.Drawing.Point(107, 47);
			this.tbDerivDiscrValue.Name = "tbDerivDiscrValue";
			this.tbDerivDiscrValue.Size = new System.Drawing.Size(213, 21);
			this.tbDerivDiscrValue.TabIndex = 3;
			// 
			// tbBaseDiscrValue
			// 
			this.tbBaseDiscrValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tbBaseDiscrValue.Location = new System.Drawing.Point(107, 20);
			this.tbBaseDiscrValue.Name = "tbBaseDiscrValue";
			this.tbBaseDiscrValue.Size = new System.Drawing.Size(213, 21);
			this.tbBaseDiscrValue.TabIndex = 1;
			// 
			// lbDerivDiscrValue
			// 
			this.lbDerivDiscrValue.AutoSize = true;
			this.lbDerivDiscrValue.Location = new System.Drawing.Point(6, 50);
			this.lbDerivDiscrValue.Name = "lbDerivDiscrValue";
			this.lbDerivDiscrValue.Size = new System.Drawing.Size(95, 13);
			this.lbDerivDiscrValue.TabIndex = 2;
			this.lbDerivDiscrValue.Text = "For D&erived Class:";
			// 
			// lbBaseDiscrValue
			// 
			this.lbBaseDiscrValue.AutoSize = true;
			this.lbBaseDiscrValue.Location = new System.Drawing.Point(6, 23);
			this.lbBaseDiscrValue.Name = "lbBaseDiscrValue";
			this.lbBaseDiscrValue.Size = new System.Drawing.Size(81, 13);
			this.lbBaseDiscrValue.TabIndex = 0;
			this.lbBaseDiscrValue.Text = "For B&ase Class:";
			// 
			// gbDiscriminatorValue
			// 
			this.gbDiscriminatorValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						 | System.Windows.Forms.AnchorStyles.Right)));
			this.gbDiscriminatorValue.Controls.Add(this.lbBaseDiscrValue);
			this.gbDiscriminatorValue.Controls.Add(this.lbDerivDiscrValue);
			this.gbDiscriminatorValue.Controls.Add(this.tbDerivDiscrValue);
			this.gbDiscriminatorValue.Controls.Add(this.tbBaseDiscrValue);
			this.gbDiscriminatorValue.Location = new System.Drawing.Point(9, 124);
			this.gbDiscriminatorValue.Name = "gbDiscriminatorValue";
			this.gbDiscriminatorValue.Size = new System.Drawing.Size(332, 82);
			this.gbDiscriminatorValue.TabIndex = 1;
			this.gbDiscriminatorValue.TabStop = false;
			this.gbDiscriminatorValue.Text = "Discriminator Value";
			// 
			// gbGeneral
			// 
			this.gbGeneral.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						 | System.Windows.Forms.AnchorStyles.Right)));
			this.gbGeneral.Controls.Add(this.lbBaseClass);
			this.gbGeneral.Controls.Add(this.lbDerivedClass);
			this.gbGeneral.Controls.Add(this.cbDerivedClass);
			this.gbGeneral.Controls.Add(this.cbType);
			this.gbGeneral.Controls.Add(this.cbBaseClass);
			this.gbGeneral.Controls.Add(this.lbType);
			this.gbGeneral.Location = new System.Drawing.Point(9, 9);
			this.gbGeneral.Name = "gbGeneral";
			this.gbGeneral.Size = new System.Drawing.Size(332, 109);
			this.gbGeneral.TabIndex = 0;
			this.gbGeneral.TabStop = false;
			this.gbGeneral.Text = "General";
			// 
			// gbKey
			// 
			this.gbKey.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
						| System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gbKey.Controls.Add(this.pnKeyColumns);
			this.gbKey.Location = new System.Drawing.Point(9, 346);
			this.gbKey.Name = "gbKey";
			this.gbKey.Size = new System.Drawing.Size(332, 95);
			this.gbKey.TabIndex = 3;
			this.gbKey.TabStop = false;
			this.gbKey.Text = "Key Columns";
			// 
			// pnKeyColumns
			// 
			this.pnKeyColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
						| System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pnKeyColumns.Location = new System.Drawing.Point(9, 20);
			this.pnKeyColumns.Name = "pnKeyColumns";
			this.pnKeyColumns.Size = new System.Drawing.Size(311, 63);
			this.pnKeyColumns.TabIndex = 0;
			// 
			// HibernateInheritanceFrame
			// 
			this.Controls.Add(this.gbKey);
			this.Controls.Add(this.gbGeneral);
			this.Controls.Add(this.gbDiscriminatorValue);
			this.Controls.Add(this.gbDiscriminator);
			this.HelpKeyword = HelpKeywords.HibernateInheritanceRelationshipEditor;
			this.Name = "HibernateInheritanceFrame";
			this.Size = new System.Drawing.Size(350, 450);
			this.gbDiscriminator.ResumeLayout(false);
			this.gbDiscriminator.PerformLayout();
			this.gbDiscriminatorValue.ResumeLayout(false);
			this.gbDiscriminatorValue.PerformLayout();
			this.gbGeneral.ResumeLayout(false);
			this.gbGeneral.PerformLayout();
			this.gbKey.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
