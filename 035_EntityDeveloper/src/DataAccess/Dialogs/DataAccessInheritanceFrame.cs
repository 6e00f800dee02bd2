/*
 * Provides two editor frames over a data model. The first edits one inheritance link: setting
 * ModifiedInheritance fills a name-sorted base-class list, builds the derived-class list from
 * classes that can legally derive from the chosen base, and attaches a key-column grid bound to
 * the inheritance. The combo-box handlers write the base and derived class straight into that
 * inheritance object. Type, discriminator values, column name and column type are written only in
 * AcceptChanges. The second frame is a wizard page that loads a model-properties frame from the
 * model on activation and commits it on deactivation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using Devart.Shell.Interfaces;
using Devart.Shell.Utils.ED;

using EntityDeveloper.Common;
using EntityDeveloper.Editors;
using EntityDeveloper.Orm.Common;

using EntityDeveloper.Orm;
using EntityDeveloper.Orm.Dialogs;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.EditorDialogs.DataAccess;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors;


namespace EntityDeveloper.DataAccess.Dialogs {
	/// <summary>
	/// Works on the inheritance object given to ModifiedInheritance itself. Base and derived class
	/// choices reach that object as soon as they are picked, not only when AcceptChanges runs.
	/// </summary>
	public class DataAccessInheritanceFrame : EntityDeveloper.EditorDialogs.BaseDialogFrame {
		public DataAccessInheritance ModifiedInheritance {
			get { return modifiedInheritance; }
			set {
				modifiedInheritance = value;
				// The frame stays empty until this property is set, because all class lists and
				// the key grid are built here.
				InitModifiedInheritance();
			}
		}

		/// <summary>
		/// Create inheritance editor dialog frame for creating an inheritance in the model.
		/// </summary>
		public DataAccessInheritanceFrame() : base("Inheritance Editor") {
			InitializeComponent();

			// Later code casts cbType.SelectedIndex to InheritanceType and back, so the order of
			// these descriptions must match the enum values.
			cbType.Items.AddRange(Inheritance.TypeDescriptions);

			foreach (DataAccessType type in DataAccessTypeConverter2.SupportedTypes) {
				cbDiscriminatorType.Items.Add(type);
			}			

			// The designer's plain text box only reserves space. A button edit takes over its
			// location, size, anchor and tab index, and the text box is then hidden.
			tbColumn = new AdvancedButtonEdit();
			tbColumn.LookAndFeel.UseDefaultLookAndFeel = false;
			tbColumn.LookAndFeel.Style = LookAndFeelStyle.Style3D;
			tbColumn.Location = this.tbColumnPlaceholder.Location;
			tbColumn.Size = this.tbColumnPlaceholder.Size;
			tbColumn.Anchor = this.tbColumnPlaceholder.Anchor;
			tbColumn.TabIndex = this.tbColumnPlaceholder.TabIndex;


			// The same Alt+E key is also caught in ProcessCmdKey, so it works wherever focus is in
			// the frame.
			tbColumn.Properties.Buttons[0].Shortcut = new KeyShortcut(Keys.Alt | Keys.E);
			tbColumn.Properties.Buttons[0].ToolTip = "Column Editor  Alt+E";
			tbColumn.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(tbColumn_ButtonClick);
			tbColumn.Enter += new EventHandler(tbColumn_Enter);
			tbColumn.Leave += new EventHandler(tbColumn_Leave);
			this.tbColumnPlaceholder.Visible = false;

			this.gbDiscriminator.Controls.Add(tbColumn);
			// The key-column group is placed over both discriminator groups. Only one of them is
			// shown at a time, so they share the space. With the designer values it starts at
			// y=130, and 302-130 gives it a height of 172.
			gbKey.Location = gbDiscriminatorValue.Location;
			gbKey.Height = gbDiscriminator.Bottom - gbKey.Top;
			// gbKey is anchored top and bottom, so shrinking the frame to 302+9=311 would also
			// shrink it; its height is saved here and restored afterwards.
			int keyH = gbKey.Height;
			base.Height = gbDiscriminator.Bottom + 9;
			gbKey.Height = keyH;
		}

		private DataAccessInheritance modifiedInheritance;
		private DataAccessColumnMappingGrid columnGrid;
		private AdvancedButtonEdit tbColumn;

		private void InitModifiedInheritance() {
			// A new inheritance without a base class defaults to the first class in the model, so
			// the derived list has something to filter against.
			if (modifiedInheritance.BaseClass == null && modifiedInheritance.Model.Classes.Count > 0)
				modifiedInheritance.BaseClass = modifiedInheritance.Model.Classes[0];

			List<Class> classList = modifiedInheritance.Model.Classes.ToList(); // copy list of classes
			classList.Sort(delegate(Class class1, Class class2) { return string.Compare(class1.Name, class2.Name); });
			cbBaseClass.Items.AddRange(classList.ToArray());
			// Must run after the base class is settled, because the derived candidates depend on
			// it.
			LoadDerivdedClasses();

			// The base-class handler returns at once here, because the selected item already
			// equals BaseClass.
			cbBaseClass.SelectedItem = modifiedInheritance.BaseClass;
			cbDerivedClass.SelectedItem = modifiedInheritance.DerivedClass;
			// This raises cbType_SelectedIndexChanged, which sets visibility and loads the
			// discriminator. columnGrid does not exist yet, so LoadMapping does nothing on this
			// first call.
			cbType.SelectedIndex = (int)modifiedInheritance.Type;

			columnGrid = new DataAccessColumnMappingGrid();
			columnGrid.Dock = DockStyle.Fill;
			columnGrid.DataSource = ModifiedInheritance;
			fixedPanel2.Controls.Add(columnGrid);
		}

		/// <summary>
		/// Rejects a missing end with an EDApplicationException before anything is written.
		/// </summary>
		public override void AcceptChanges() {
			if (modifiedInheritance.BaseClass == null) {
				throw new EDApplicationException("Base class cannot be empty.");
			}

			if (modifiedInheritance.DerivedClass == null) {
				throw new EDApplicationException("Derived class cannot be empty.");
			}

			modifiedInheritance.Type = (InheritanceType)cbType.SelectedIndex;
			if (modifiedInheritance.Type == InheritanceType.TablePerHierarchy) {
				string baseValue = tbBaseDiscrValue.Text.Trim();
				string derivedValue = tbDerivDiscrValue.Text.Trim();
				// Values are compared after trimming, and two empty values are allowed. For
				// example, " A" and "A " both become "A" and are rejected.
				if (baseValue != "" && baseValue == derivedValue)
					throw new EDApplicationException("Discriminator values for base and derived classes should not be the same.");

				// store discriminator
				DataAccessClass dClass = (DataAccessClass)modifiedInheritance.BaseClass;
				dClass.DiscriminatorValue = baseValue;
				// Column name and type are stored only while the discriminator group is visible,
				// which UpdateDiscriminatorVisibility allows only when the base class has no base
				// inheritance of its own.
				if (gbDiscriminator.Visible) {
					// When the box shows the gray default, an empty name is stored.
					dClass.Discriminator.Column.Name = XmlSafe(); // actual name
					dClass.Discriminator.Type = (DataAccessType)cbDiscriminatorType.SelectedItem;
				}

				// set derived value
				dClass = (DataAccessClass)modifiedInheritance.DerivedClass;
				dClass.DiscriminatorValue = derivedValue;
			}
		}

		/// <summary>
		/// Rebuilds the derived-class choices. A class qualifies if it is not the base, has no base
		/// inheritance or already inherits from this base, and is not an ancestor of the base,
		/// since that would close a loop.
		/// </summary>
		private void LoadDerivdedClasses() {
			cbDerivedClass.Items.Clear();
			List<DataAccessClass> possibleClasses = new List<DataAccessClass>();
			DataAccessClass baseClass = (DataAccessClass)ModifiedInheritance.BaseClass;
			// With no base class, the list is left cleared and empty.
			if (baseClass == null)return;
			foreach (DataAccessClass cl in modifiedInheritance.Model.Classes) {
				if (cl == baseClass) continue;
				Inheritance inhToBase = cl.BaseInheritance;
				if (inhToBase == null || inhToBase.BaseClass == (Class)baseClass) {	// for classes which included in inheritance delete mapping to base class
					bool baseClassIsDescendantOfClass = false;
					Inheritance bIh = baseClass.BaseInheritance;
					// The ancestor walk starts from the base class's own parent link. For chain
					// C→B→A with base B, the walk meets A, so A is excluded, then stops at A's
					// null link.
					if (bIh != modifiedInheritance) {	// for new inheritance don't check depth
						while (bIh != null) {
							if (bIh.BaseClass == (Class)cl) {
								baseClassIsDescendantOfClass = true;
								break;
							}
							bIh = bIh.BaseClass.BaseInheritance;
						}							
					}
					if (!baseClassIsDescendantOfClass) {
						possibleClasses.Add(cl);
					}
				}
			}
			possibleClasses.Sort(delegate(DataAccessClass class1, DataAccessClass class2) { return string.Compare(class1.Name, class2.Name); }); // sort
			cbDerivedClass.Items.AddRange(possibleClasses.ToArray());
			// The current derived class stays selected if it is still a candidate; otherwise the
			// first candidate is chosen.
			cbDerivedClass.SelectedItem = modifiedInheritance.DerivedClass;
			if (cbDerivedClass.SelectedItem == null && cbDerivedClass.Items.Count > 0)
				cbDerivedClass.SelectedIndex = 0;
		}

		/// <summary>
		/// The flags choose which side to reload, so a change of one class does not overwrite the
		/// other class's discriminator text box.
		/// </summary>
		private void LoadDiscriminator(bool forBaseClass, bool forDerivedClass) {
			DataAccessClass dClass;
			if (forBaseClass && (dClass = (DataAccessClass)modifiedInheritance.BaseClass) != null) {
				tbBaseDiscrValue.Text = dClass.DiscriminatorValue;
				if (gbDiscriminator.Visible) {
					// An empty stored name shows the computed default in gray italics instead.
					FillColumnName(dClass.Discriminator.Column.Name);
					cbDiscriminatorType.Text = dClass.Discriminator.Type.ToString();
				}
			}

			if (forDerivedClass && (dClass = (DataAccessClass)modifiedInheritance.DerivedClass) != null) {
				tbDerivDiscrValue.Text = dClass.DiscriminatorValue;
			}
		}

		private void LoadMapping() {
			if ((DataAccessClass)modifiedInheritance.BaseClass == null)return;

			// The grid reads its columns from the inheritance object, so a refresh is enough after
			// the base class changes.
			if (columnGrid != null) {
				columnGrid.RefreshDataSource();
			}
		}

		private void cbBaseClass_SelectedIndexChanged(object sender, EventArgs e) {
			DataAccessClass selected = (DataAccessClass)cbBaseClass.SelectedItem;
			// Setting the same item again, as InitModifiedInheritance does, causes no reload.
			if (selected == null || selected == modifiedInheritance.BaseClass) return;
			
			// set new base class
			modifiedInheritance.BaseClass = selected;
			LoadDerivdedClasses();

			// Visibility must be updated before LoadDiscriminator, which checks
			// gbDiscriminator.Visible to decide whether to load the column fields.
			UpdateDiscriminatorVisibility();
			if (cbType.SelectedIndex < 0) return;

			switch ((InheritanceType)cbType.SelectedIndex) {
				case InheritanceType.TablePerHierarchy:
					LoadDiscriminator(true, false);
					break;
				case InheritanceType.TablePerType:
					LoadMapping();
					break;
			}
		}		

		private void cbDerivedClass_SelectedIndexChanged(object sender, EventArgs e) {
			DataAccessClass selected = (DataAccessClass)cbDerivedClass.SelectedItem;
			if (selected == null || selected == modifiedInheritance.DerivedClass) return;
			
			// set new derived class
			modifiedInheritance.DerivedClass = selected;
			
			if (cbType.SelectedIndex < 0) return;

			if (cbType.SelectedIndex == 0)
				LoadDiscriminator(false, true);
		}

		private void cbType_SelectedIndexChanged(object sender, EventArgs e) {
			UpdateDiscriminatorVisibility();

			switch ((InheritanceType)cbType.SelectedIndex) {
				case InheritanceType.TablePerHierarchy:
					LoadDiscriminator(true, true);
					break;
				case InheritanceType.TablePerType:
					LoadMapping();
					break;
			}
		}

		/// <summary>
		/// If the base class already derives from another class, the type is forced to that
		/// inheritance's type and locked. The discriminator column group is then hidden, leaving
		/// only the values editable.
		/// </summary>
		private void UpdateDiscriminatorVisibility() {
			InheritanceType newInheritanceType = (InheritanceType)cbType.SelectedIndex;
			DataAccessClass baseClass = (DataAccessClass)cbBaseClass.SelectedItem;

			// Inheritance selecter for base class
			Inheritance disableTypeInheritance = baseClass == null ? null : baseClass.BaseInheritance;

			cbType.Enabled = disableTypeInheritance == null; // disable selceted type if need
			if (disableTypeInheritance != null) {
				// Setting a different index raises cbType_SelectedIndexChanged, which calls this
				// method again. In that nested call the index already matches, so no further event
				// follows.
				cbType.SelectedIndex = (int)disableTypeInheritance.Type; // selc disabled type
				newInheritanceType = (InheritanceType)cbType.SelectedIndex;
			}

			gbDiscriminatorValue.Visible = newInheritanceType == InheritanceType.TablePerHierarchy;
			gbDiscriminator.Visible = gbDiscriminatorValue.Visible && baseClass != null && disableTypeInheritance == null;
			gbKey.Visible = newInheritanceType == InheritanceType.TablePerType;
		}

		private void tbColumn_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e) {
			DataAccessClass baseClass = (DataAccessClass)cbBaseClass.SelectedItem;
            // The typed name is saved to the column first, so the column editor opens with it.
            if (baseClass == null) return;

            // save name
            baseClass.Discriminator.Column.Name = XmlSafe();

            DataAccessColumnFrame colFrame = new DataAccessColumnFrame();
			colFrame.Model = modifiedInheritance.Model;
			colFrame.Column = baseClass.Discriminator.Column;
			ModelDialogProvider dProvider = Services.GetDialogProvider(this.Model);
			if (dProvider.ShowDialog(colFrame, "Column edit", true)) {
				// The edited name, or the default when it is empty, is shown back in the box.
				FillColumnName(colFrame.Column.Name);
            }
		}

		/// <summary>
		/// The italic font is the only marker that the box shows the default name rather than a
		/// user value; in that case an empty string is returned.
		/// </summary>
		private string XmlSafe() {
			if (tbColumn.Font.Italic)
				return "";
			else
				return tbColumn.Text;
		}

		private void FillColumnName(string ColumnName) {
			if (string.IsNullOrEmpty(ColumnName)) {
				InitFillColumnName(true);
			} else {
				InitFillColumnName(false);
				tbColumn.Text = ColumnName;
			}
		}

		/// <summary>
		/// True shows the base class's computed default column name in gray italics. False clears
		/// the text only when it is that default, so user-typed text survives.
		/// </summary>
		private void InitFillColumnName(bool switchToDefaultText) {
			if (switchToDefaultText) {
				tbColumn.Font = new Font(tbColumn.Font, FontStyle.Italic);
				tbColumn.ForeColor = Color.Gray;

				DataAccessClass baseClass = (DataAccessClass)cbBaseClass.SelectedItem;
				if (baseClass != null) {
					tbColumn.Text = baseClass.GetDiscriminatorColumnName();
				} else {
					tbColumn.Text = "";
				}
			} else {
				if (tbColumn.Font.Italic) {
					tbColumn.Font = new Font(tbColumn.Font, FontStyle.Regular);
					tbColumn.ForeColor = SystemColors.WindowText;
					tbColumn.Text = "";
				}
			}
		}

		private void tbColumn_Enter(object sender, EventArgs e) {
			InitFillColumnName(false);
		}

		private void tbColumn_Leave(object sender, EventArgs e) {
			// Leaving the box empty puts the gray default name back.
			if (tbColumn.Text == "") {
				InitFillColumnName(true);
			}
		}

		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData) {
			if (keyData == (Keys.Alt | Keys.E)) {
				// Returning true stops further processing of Alt+E.
				tbColumn.ClickDefaultButton();
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		bool editableInheritanceEnds = true;

		public bool EditableInheritanceEnds {
			get {
				return editableInheritanceEnds;
			}
			set {
				// The controls are touched only when the value changes, and the default true
				// leaves them enabled.
				if (editableInheritanceEnds != value) {
					editableInheritanceEnds = value;
					this.SetEditableInheritanceEnds(value);
				}
			}
		}

		private void SetEditableInheritanceEnds(bool value) {
			lbBaseClass.Enabled = value;
			cbBaseClass.Enabled = value;
			lbDerivedClass.Enabled = value;
			cbDerivedClass.Enabled = value;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer

		private void InitializeComponent() {
			this.cbBaseClass = new System.Windows.Forms.ComboBox();
			this.cbDerivedClass = new System.Windows.Forms.ComboBox();
			this.lbDerivedClass = new System.Windows.Forms.Label();
			this.lbBaseClass = new System.Windows.Forms.Label();
			this.cbType = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.tbColumnPlaceholder = new System.Windows.Forms.TextBox();
			this.gbDiscriminator = new System.Windows.Forms.GroupBox();
			this.lbDiscriminatorColumn = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.cbDiscriminatorType = new System.Windows.Forms.ComboBox();
			this.tbDerivDiscrValue = new System.Windows.Forms.TextBox();
			this.tbBaseDiscrValue = new System.Windows.Forms.TextBox();
			this.lbDerivDiscrValue = new System.Windows.Forms.Label();
			this.lbBaseDiscrValue = new System.Windows.Forms.Label();
			this.gbDiscriminatorValue = new System.Windows.Forms.GroupBox();
			this.gbGeneral = new System.Windows.Forms.GroupBox();
			this.gbKey = new System.Windows.Forms.GroupBox();
			this.fixedPanel2 = new EntityDeveloper.FixedPanel();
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
			this.cbBaseClass.SelectedIndexChanged += new System.EventHandler(this.cbBaseClass_SelectedIndexChanged);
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
			this.cbDerivedClass.SelectedIndexChanged += new System.EventHandler(this.cbDerivedClass_SelectedIndexChanged);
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
			this.cbType.SelectedIndexChanged += new System.EventHandler(this.cbType_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 77);
			this.label2.Name = "lbType";
			this.label2.Size = new System.Drawing.Size(35, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "&Type:";
			// 
			// tbColumnPlaceholder
			// 
			this.tbColumnPlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tbColumnPlaceholder.Location = new System.Drawing.Point(107, 20);
			this.tbColumnPlaceholder.Name = "tbColumn";
			this.tbColumnPlaceholder.Size = new System.Drawing.Size(213, 21);
			this.tbColumnPlaceholder.TabIndex = 2;
			this.tbColumnPlaceholder.Enter += new System.EventHandler(this.tbColumn_Enter);
			this.tbColumnPlaceholder.Leave += new System.EventHandler(this.tbColumn_Leave);
			// 
			// gbDiscriminator
			// 
			this.gbDiscriminator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gbDiscriminator.Controls.Add(this.lbDiscriminatorColumn);
			this.gbDiscriminator.Controls.Add(this.label6);
			this.gbDiscriminator.Controls.Add(this.cbDiscriminatorType);
			this.gbDiscriminator.Controls.Add(this.tbColumnPlaceholder);
			this.gbDiscriminator.Location = new System.Drawing.Point(9, 221);
			this.gbDiscriminator.Name = "gbDiscriminator";
			this.gbDiscriminator.Size = new System.Drawing.Size(332, 81);
			this.gbDiscriminator.TabIndex = 2;
			this.gbDiscriminator.TabStop = false;
			this.gbDiscriminator.Text = "Discriminator";
			// 
			// lbDiscriminatorColumn
			// 
			this.lbDiscriminatorColumn.AutoSize = true;
			this.lbDiscriminatorColumn.Location = new System.Drawing.Point(6, 23);
			this.lbDiscriminatorColumn.Name = "lbDiscriminatorColumn";
			this.lbDiscriminatorColumn.Size = new System.Drawing.Size(46, 13);
			this.lbDiscriminatorColumn.TabIndex = 1;
			this.lbDiscriminatorColumn.Text = "&Column:";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(6, 50);
			this.label6.Name = "label2";
			this.label6.Size = new System.Drawing.Size(35, 13);
			this.label6.TabIndex = 3;
			this.label6.Text = "T&ype:";
			// 
			// cbDiscriminatorType
			// 
			this.cbDiscriminatorType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cbDiscriminatorType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDiscriminatorType.FormattingEnabled = true;
			this.cbDiscriminatorType.Location = new System.Drawing.Point(107, 47);
			this.cbDiscriminatorType.Name = "cbDiscriminatorType";
			this.cbDiscriminatorType.Size = new System.Drawing.Size(213, 21);
			this.cbDiscriminatorType.TabIndex = 4;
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
			this.gbDiscriminatorValue.Location = new System.Drawing.Point(9, 130);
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
			this.gbGeneral.Controls.Add(this.label2);
			this.gbGeneral.Location = new System.Drawing.Point(9, 12);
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
			this.gbKey.Controls.Add(this.fixedPanel2);
			this.gbKey.Location = new System.Drawing.Point(9, 308);
			this.gbKey.Name = "gbKey";
			this.gbKey.Size = new System.Drawing.Size(332, 133);
			this.gbKey.TabIndex = 3;
			this.gbKey.TabStop = false;
			this.gbKey.Text = "Key Columns";
			// 
			// fixedPanel2
			// 
			this.fixedPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.fixedPanel2.Location = new System.Drawing.Point(9, 20);
			this.fixedPanel2.Name = "pnKeyColumns";
			this.fixedPanel2.Size = new System.Drawing.Size(311, 101);
			this.fixedPanel2.TabIndex = 0;
			// 
			// DataAccessInheritanceFrame
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.gbKey);
			this.Controls.Add(this.gbGeneral);
			this.Controls.Add(this.gbDiscriminatorValue);
			this.Controls.Add(this.gbDiscriminator);
			this.HelpKeyword = EntityDeveloper.HelpKeywords.DataAccessInheritanceFrame;
			this.Name = "DataAccessInheritanceFrame";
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

		private System.ComponentModel.IContainer components;

		protected System.Windows.Forms.ComboBox cbBaseClass;
		protected System.Windows.Forms.ComboBox cbDerivedClass;
		protected System.Windows.Forms.Label lbDerivedClass;
		protected System.Windows.Forms.Label lbBaseClass;
		
		private System.Windows.Forms.ComboBox cbType;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tbColumnPlaceholder;
		private System.Windows.Forms.GroupBox gbDiscriminator;
		private System.Windows.Forms.Label lbDiscriminatorColumn;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox cbDiscriminatorType;
		private System.Windows.Forms.TextBox tbDerivDiscrValue;
		private System.Windows.Forms.TextBox tbBaseDiscrValue;
		private System.Windows.Forms.Label lbDerivDiscrValue;
		private System.Windows.Forms.Label lbBaseDiscrValue;
		private System.Windows.Forms.GroupBox gbDiscriminatorValue;
		private System.Windows.Forms.GroupBox gbGeneral;
		private System.Windows.Forms.GroupBox gbKey;
		private EntityDeveloper.FixedPanel fixedPanel2;




		#endregion
	}
	
	/// <summary>
	/// A wizard page that wraps a model-properties frame and moves its data to and from Model as
	/// the page is entered and left.
	/// </summary>
	public class REWizDataAccessModelPropertiesFrame : EntityDeveloper.REWizBaseFrame {

		public REWizDataAccessModelPropertiesFrame() : base() {
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.dataAccessModelProperties = new EntityDeveloper.EditorDialogs.DataAccess.DataAccessModelPropertiesFrame();
			this.SuspendLayout();
			// 
			// dataAccessModelProperties
			// 
			this.dataAccessModelProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataAccessModelProperties.DialogText = null;
			this.dataAccessModelProperties.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.dataAccessModelProperties.Location = new System.Drawing.Point(10, 10);
			this.dataAccessModelProperties.MinimumSize = new System.Drawing.Size(550, 391);
			this.dataAccessModelProperties.DataAccessModel = null;
			this.dataAccessModelProperties.LoadFromModel(null);
			this.dataAccessModelProperties.Name = "DataAccessModelPropertiesFrame";
			this.dataAccessModelProperties.Size = new System.Drawing.Size(550, 391);
			this.dataAccessModelProperties.TabIndex = 0;
			// 
			// REWizDataAccessModelPropertiesFrame
			// 
			this.Controls.Add(this.dataAccessModelProperties);
			this.HelpKeyword = EntityDeveloper.HelpKeywords.DataAccessModelPropertiesFrame;
			this.Name = "REWizDataAccessModelPropertiesFrame";
			this.Size = new System.Drawing.Size(570, 411);
			this.ResumeLayout(false);
		}
		#endregion

		#region Methods

		public override bool OnActivate() {
			// When a vendor is found and its server is SQLite, PreserveSchemaName is switched off
			// before the properties are loaded.
			if (dataModelPropEnabled = (Services.GetVendor(Model) != null && Services.GetVendor(Model).ServerInfo.ServerType == ServerType.SQLite)) {
				Model.Settings.PreserveSchemaName = false;
				dataModelPropEnabled = false;
            }
			if (this.Model != null) {
				// The model is loaded only when one is set, and it must be a
				// DataAccessContextModel for the cast to succeed.
				this.dataAccessModelProperties.LoadFromModel((DataAccessContextModel)this.Model);
			}
			return base.OnActivate();
		}

		public override bool OnDeactivate() {
			// Leaving the page commits the frame's edits to the model.
			this.dataAccessModelProperties.AcceptChanges();
			return base.OnDeactivate();
		}

		#endregion Methods

		#region Fields
		private System.ComponentModel.IContainer components;

		private EntityDeveloper.EditorDialogs.DataAccess.DataAccessModelPropertiesFrame dataAccessModelProperties;

		bool dataModelPropEnabled = true;
		#endregion

	}
}
