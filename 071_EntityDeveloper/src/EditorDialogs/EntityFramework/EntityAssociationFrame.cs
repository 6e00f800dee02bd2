/*
 * A WinForms frame that edits an Entity Framework association through two end panels (class,
 * multiplicity, navigation name, generate flag) and shared fields for the association name, set
 * name, cascade delete and documentation. InitControlsValues loads the association into the
 * controls, and the control event handlers then write each edit straight back to
 * ModifiedAssociation, so the controls and the model stay in step. AcceptChanges validates
 * multiplicity and names and then either keeps the dialog open or commits through the base class.
 * The foreign-key overrides adjust new key properties and give their storage columns a unique
 * name.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Helpers;
using EntityDeveloper.Dialogs;
using EntityDeveloper.EntityFramework;

namespace EntityDeveloper.EditorDialogs.EntityFramework {

    /// <summary>
    /// Members used here but not declared, such as dgViewProperties, chkAddForeignProperties, Model
    /// and the foreign-key helpers, are inherited from AssociationFrame.
    /// </summary>
    public class EntityAssociationFrame : AssociationFrame {
        #region Fields

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Controls whose names end in 1 edit the Parent end of the association, and those ending
        /// in 2 edit the Child end.
        /// </summary>
        private GroupBox gbParent;
        private ComboBox cbMultiplicity1;
        private CheckBox checkGenerate1;
        private GroupBox gbChild;
        private ComboBox cbMultiplicity2;
        private CheckBox checkGenerate2;
        private ComboBox cbName1;
        private ComboBox cbName2;
        private TextBox tbSet;
        private TextBox tbName;
        private Label lbNavigation1;
        private TextBox tbNavigation1;
        private TextBox tbNavigation2;
        private Label lbNavigation2;
        private Label lbSet;
        private Button btDocumentation;
        private CheckBox checkCascadeDelete;

        #endregion

        #region Constructor

        public EntityAssociationFrame() {
            InitializeComponent();

            // Items are added in enum value order, so a combo index is used as the Multiplicity
            // value. The casts elsewhere rely on the values running 0, 1, 2 in this order.
            foreach (Multiplicity value in Enum.GetValues(typeof(Multiplicity))) {
                cbMultiplicity1.Items.Add(MultiplicityConverter.Description(value));
                cbMultiplicity2.Items.Add(MultiplicityConverter.Description(value));
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Typed view of the base property; it yields null when the base association is not an
        /// EntityAssociation.
        /// </summary>
        public new EntityAssociation ModifiedAssociation {
            get { return base.ModifiedAssociation as EntityAssociation; }
            set { base.ModifiedAssociation = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Assigning the control values here fires their wired handlers. The class combos fire
        /// cbName1/cbName2_SelectedIndexChanged, which return early when the class is unchanged,
        /// and the Generate boxes fire a handler that writes the same value back.
        /// </summary>
        protected override void InitControlsValues() {
            tbNavigation1.Text = ModifiedAssociation.Parent.Name;
            tbNavigation2.Text = ModifiedAssociation.Child.Name;
            tbName.Text = ModifiedAssociation.Name;
            tbSet.Text = ModifiedAssociation.AssociationSet;
            cbName1.Items.Clear();
            cbName2.Items.Clear();
            foreach (EntityClass clsItem in ModifiedAssociation.Model.Classes) {
                cbName1.Items.Add(clsItem);
                cbName2.Items.Add(clsItem);
            }
            // The combos are Sorted, so index 0 is the alphabetically first class. With classes
            // Order and Customer and no relation classes set, the parent defaults to Customer and
            // the child to Order; with a single class, both ends get it.
            if (ModifiedAssociation.Parent.RelationClass != null) {
                cbName1.Text = ModifiedAssociation.Parent.RelationClass.Name;
            }
            else {
                cbName1.SelectedIndex = 0;
            }
            if (ModifiedAssociation.Child.RelationClass != null) {
                cbName2.Text = ModifiedAssociation.Child.RelationClass.Name;
            }
            else {
                cbName2.SelectedIndex = (cbName2.Items.Count > 1) ? 1 : 0;
            }
            // The child is set before the parent because the multiplicity handler checks both
            // indexes. If the parent were set to index 0 first, the child index would still be -1,
            // and the check would reject the change.
            cbMultiplicity2.SelectedIndex = (int)ModifiedAssociation.Child.Multiplicity;
            cbMultiplicity1.SelectedIndex = (int)ModifiedAssociation.Parent.Multiplicity;

            checkGenerate1.Checked = ModifiedAssociation.Parent.Generate;
            checkGenerate2.Checked = ModifiedAssociation.Child.Generate;

            base.InitControlsValues();

            // The foreign-property option is offered only for new associations outside Entity
            // Framework version 1, and it starts from the model-wide setting.
            if (!IsNewAssociation || ((EntityContextModel)ModifiedAssociation.Model).Settings.EntityFrameworkVersion == EntityFrameworkVersion.Version1) {
                chkAddForeignProperties.Visible = false;
            }
            else {
                chkAddForeignProperties.Checked = ((EntityContextModel)ModifiedAssociation.Model).Settings.IncludeForeignKeysInModel;
                chkAddForeignProperties.Enabled = CanAddForeignPropertiesChecked();
            }

            if (ModifiedAssociation.Parent.Multiplicity == Multiplicity.Many) {
                checkCascadeDelete.Enabled = false;
            }
            else {
                checkCascadeDelete.Checked = ModifiedAssociation.DeleteCascaded;
            }

            // Relation-property grid editing is turned off for a Many parent or when
            // CheckAddForeignProperty reports true.
            if (ModifiedAssociation.Parent.Multiplicity == Multiplicity.Many || CheckAddForeignProperty()) {
                InitReleationPropertiesGridState(false);
            }
            else {
                InitReleationPropertiesGridState(true);
            }
        }

        /// <summary>
        /// Handler shared by both Generate boxes. Turning off the last checked one shows an error
        /// and re-checks the sender. That re-check re-enters this handler, so both passes store
        /// true on the end.
        /// </summary>
        private void checkGenerateCheckedChanged(object sender, EventArgs e) {
            if (!checkGenerate1.Checked && !checkGenerate2.Checked) {
                Form dlgForm = null;
                if (Parent != null)
                    dlgForm = Parent.FindForm();

                if (dlgForm != null)
                    Text = dlgForm.Text;

                ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, "Cannot uncheck both Generate properties.");
                ((CheckBox) sender).Checked = true;
            }

            if (sender == checkGenerate1) {
                ModifiedAssociation.Parent.Generate = checkGenerate1.Checked;
            }
            else if (sender == checkGenerate2) {
                ModifiedAssociation.Child.Generate = checkGenerate2.Checked;
            }
        }

        private void btDocumentation_Click(object sender, EventArgs e) {
            DialogProvider.ShowDocumentationDialog(ModifiedAssociation.Documentation);
        }

        /// <summary>
        /// GetClass returns null for a name that matches no class. Derived names and the parent
        /// property list are rebuilt only on a real change of class.
        /// </summary>
        private void cbName1_SelectedIndexChanged(object sender, EventArgs e) {
            Class classItem = GetClass(ModifiedAssociation.Model, cbName1.Text);
            if (ModifiedAssociation.Parent.RelationClass == classItem) {
                return; 
            }
            ModifiedAssociation.Parent.RelationClass = classItem;
            InitNames();
            FillParentProperties();
        }

        private void cbName2_SelectedIndexChanged(object sender, EventArgs e) {
            Class classItem = GetClass(ModifiedAssociation.Model, cbName2.Text);
            if (ModifiedAssociation.Child.RelationClass == classItem) {
                return; 
            }
            ModifiedAssociation.Child.RelationClass = classItem;
            InitNames();
            FillChildProperties();
        }

        /// <summary>
        /// Setting tbName.Text fires tbName_TextChanged, which may overwrite tbSet. tbSet is
        /// assigned afterwards, so the model's AssociationSet wins.
        /// </summary>
        private void InitNames() {
            tbNavigation1.Text = ModifiedAssociation.Parent.Name;
            tbNavigation2.Text = ModifiedAssociation.Child.Name;
            ModifiedAssociation.RefreshNewName();
            tbName.Text = ModifiedAssociation.Name;
            tbSet.Text = ModifiedAssociation.AssociationSet;
        }

        /// <summary>
        /// A Many parent with a non-Many child is rejected, while Many/Many is allowed. The bare
        /// throw, like any exception from the name checks, lands in the catch. Setting DialogResult
        /// to None there keeps the dialog open, and nothing is committed.
        /// </summary>
        public override void AcceptChanges() {
            try {
                if (ModifiedAssociation.Parent.Multiplicity == Multiplicity.Many && ModifiedAssociation.Child.Multiplicity != Multiplicity.Many) {
                    ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, "Illegal Multiplicity for ends of association.\r\nMultiplicity of parent end of association can be Many only for ManyToMany association.");
                    throw new Exception();
                }
                CheckPropertyFromTextBox(ModifiedAssociation, "Name", tbName, "Association Name");
                CheckPropertyFromTextBox(ModifiedAssociation, "AssociationSet", tbSet, null);
                CheckPropertyFromTextBox(ModifiedAssociation.Parent, "Name", tbNavigation1, "Navigation Property Name");
                CheckPropertyFromTextBox(ModifiedAssociation.Child, "Name", tbNavigation2, "Navigation Property Name");
            }
            catch (Exception e) {
                ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, e);
                GetBaseDialog.DialogResult = DialogResult.None;
                return;
            }

            base.AcceptChanges();

            // Runs only after the base commit has succeeded.
            ModifiedAssociation.CheckAssociation(false);
        }

        /// <summary>
        /// New foreign-key properties get no concurrency mode, private getter and setter, and no
        /// uniqueness.
        /// </summary>
        protected override Property CreateFKProperty(Property pkProperty) {
            EntityProperty fkProp = (EntityProperty) base.CreateFKProperty(pkProperty);
            fkProp.ConcurrencyMode = EntityConcurrencyMode.None;
            fkProp.Getter = MemberAccess.Private;
            fkProp.Setter = MemberAccess.Private;
            fkProp.IsUnique = false;
            return fkProp;
        }

        /// <summary>
        /// Goes through the overridden CreateFKProperty, so the settings above apply. Store
        /// generation is cleared before the property is added to its owning class.
        /// </summary>
        protected override Property AddFKProperty(Property pkProperty) {
            EntityProperty fkProp = (EntityProperty)CreateFKProperty(pkProperty);
            fkProp.StoreGeneratedPattern = StoreGeneratedPattern.None;
            fkProp.ParentClass.AddProperty(fkProp);
            return fkProp;
        }

        /// <summary>
        /// Does nothing when the new property has no storage column. The generated name is built
        /// from the key property name, its column name (or "" when it has none) and both class
        /// names, then quoted if needed.
        /// </summary>
        protected override void InitForeignKeyColumnName(Property newProp, Property pkProperty) {
            EntityProperty fkProp = (EntityProperty)newProp;
            var storageColumn = fkProp.GetStorageColumn(((EntityClass) fkProp.ParentClass).ClassMapping);
            if (storageColumn != null) {
                var index = 1;
                var result = Services.GetModelMappingSyncService(Model).ModelMapper.ServerInfo.QuoteIfNeed(
                    Model.Settings.ModelFirstSettings.GetForeignKeyColumnName(pkProperty.Name, ((EntityProperty)pkProperty).GetStorageColumn(((EntityClass) pkProperty.ParentClass).ClassMapping) != null ? ((EntityProperty)pkProperty).GetStorageColumn(((EntityClass)pkProperty.ParentClass).ClassMapping).Name : "", pkProperty.ParentClass.Name, newProp.ParentClass.Name));
                var baseName = result;

                // Appends 1, 2, … to the base name until no other column in the same table has
                // that name. For example, if "CustomerId" is taken, the result is "CustomerId1";
                // if that is taken too, it becomes "CustomerId2".
                while (storageColumn.Parent.Columns.Any(column => (column != storageColumn) && (column.Name == result))) {
                    result = baseName + index;
                    index++;
                }

                storageColumn.Name = result;
            }
        }

        /// <summary>
        /// Linear, case-sensitive name search that returns the first match, or null.
        /// </summary>
        private Class GetClass(ContextModel model, string className) {
            foreach (Class classItem in model.Classes) {
                if (classItem.Name == className) {
                    return classItem;
                }
            }
            return null;
        }

        /// <summary>
        /// While the association's IsAuroGenerateAssociationSet flag is on, the set name follows
        /// the name. For example, "OrderCustomer" becomes "OrderCustomerSet".
        /// </summary>
        private void tbName_TextChanged(object sender, EventArgs e) {
            if (ModifiedAssociation.IsAuroGenerateAssociationSet) {
                tbSet.Text = (tbName.Text + "Set");
            }
        }

        private void cbMultiplicity1_SelectedIndexChanged(object sender, EventArgs e) {
            OnCbMultiplicitySelectedIndexChanged(sender, ModifiedAssociation.Parent);
        }

        private void cbMultiplicity2_SelectedIndexChanged(object sender, EventArgs e) {
            OnCbMultiplicitySelectedIndexChanged(sender, ModifiedAssociation.Child);
        }

        /// <summary>
        /// Index 0 on the parent with any other index on the child mirrors the Many rule in
        /// AcceptChanges. Reverting sender.SelectedIndex re-enters this handler with the old value,
        /// and then the reverted index is stored.
        /// </summary>
        private void OnCbMultiplicitySelectedIndexChanged(object sender, EntityRelationProperty property) {
            if (cbMultiplicity1.SelectedIndex == 0 && cbMultiplicity2.SelectedIndex != 0) {
                ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, "Illegal Multiplicity for ends of association.\r\nMultiplicity of parent end of association can be Many only for ManyToMany association.");
                ((ComboBox)sender).SelectedIndex = (int)property.Multiplicity;
            }
            property.Multiplicity = (Multiplicity)((ComboBox)sender).SelectedIndex;

            // A Many parent clears the relation-property rows and disables cascade delete.
            if (ModifiedAssociation.Parent.Multiplicity == Multiplicity.Many) {
                dgViewProperties.Rows.Clear();
                checkCascadeDelete.Enabled = false;
            }
            else {
                checkCascadeDelete.Enabled = true;
                checkCascadeDelete.Checked = ModifiedAssociation.DeleteCascaded;
            }

            if (chkAddForeignProperties.Visible) {
                chkAddForeignProperties.Enabled = CanAddForeignPropertiesChecked();
            }

            if (ModifiedAssociation.Parent.Multiplicity == Multiplicity.Many || CheckAddForeignProperty()) {
                InitReleationPropertiesGridState(false);
            }
            else {
                InitReleationPropertiesGridState(true);
            }

            // Navigation names are re-read from both ends after the multiplicity change.
            tbNavigation1.Text = ModifiedAssociation.Parent.Name;
            tbNavigation2.Text = ModifiedAssociation.Child.Name;
        }

        private void checkCascadeDelete_CheckedChanged(object sender, EventArgs e) {
            ModifiedAssociation.DeleteCascaded = checkCascadeDelete.Checked;
        }

        /// <summary>
        /// Splits the width between the two end panels. At the designer width of 555, gbParent
        /// becomes 277-16=261 and gbChild 260 at X=281. tbName becomes 261-92+14=183 wide, and
        /// tbSet sits at 281+97=378 with a width of 260-97=163.
        /// </summary>
        private void EntityAssociationFrame_Resize(object sender, EventArgs e) {
            Control ctrl = (Control)sender;

            gbParent.Width = ctrl.Width / 2 - 10 - 5 - 1;
            gbChild.Width = gbParent.Width - 1;
            gbChild.Location = new System.Drawing.Point(ctrl.Width / 2 + 5 - 1, gbChild.Top);
            lbSet.Location = new System.Drawing.Point(gbChild.Location.X + 4, lbSet.Location.Y);
            tbSet.Location = new System.Drawing.Point(gbChild.Location.X + cbName2.Location.X, tbSet.Location.Y);
            tbName.Width = gbParent.Width - tbName.Location.X + 10 + 4;
            tbSet.Width = gbChild.Width - (tbSet.Location.X - gbChild.Location.X);
        }
        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The handlers wired here are live before InitControlsValues runs. Both Generate boxes
        /// start checked, and both class combos are sorted drop-down lists.
        /// </summary>
        private void InitializeComponent() {
            this.gbParent = new GroupBox();
            this.tbNavigation1 = new TextBox();
            this.lbNavigation1 = new Label();
            this.cbName1 = new ComboBox();
            this.cbMultiplicity1 = new ComboBox();
            this.checkGenerate1 = new CheckBox();
            this.gbChild = new GroupBox();
            this.tbNavigation2 = new TextBox();
            this.lbNavigation2 = new Label();
            this.cbName2 = new ComboBox();
            this.cbMultiplicity2 = new ComboBox();
            this.checkGenerate2 = new CheckBox();
            this.tbSet = new TextBox();
            this.tbName = new TextBox();
            this.lbSet = new Label();
            this.btDocumentation = new Button();
            this.checkCascadeDelete = new CheckBox();
            Label lbMultiplicity1 = new Label();
            Label lbName1 = new Label();
            Label lbMultiplicity2 = new Label();
            Label lbName2 = new Label();
            Label lbName = new Label();
            this.gbParent.SuspendLayout();
            this.gbChild.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbMultiplicity1
            // 
            lbMultiplicity1.AutoSize = true;
            lbMultiplicity1.Location = new System.Drawing.Point(10, 48);
            lbMultiplicity1.Name = "lbMultiplicity1";
            lbMultiplicity1.Size = new System.Drawing.Size(60, 13);
            lbMultiplicity1.TabIndex = 2;
            lbMultiplicity1.Text = "&Multiplicity:";
            // 
            // lbName1
            // 
            lbName1.AutoSize = true;
            lbName1.Location = new System.Drawing.Point(10, 21);
            lbName1.Name = "lbName1";
            lbName1.Size = new System.Drawing.Size(71, 13);
            lbName1.TabIndex = 0;
            lbName1.Text = "Relation &Class:";
            // 
            // lbMultiplicity2
            // 
            lbMultiplicity2.AutoSize = true;
            lbMultiplicity2.Location = new System.Drawing.Point(10, 48);
            lbMultiplicity2.Name = "lbMultiplicity2";
            lbMultiplicity2.Size = new System.Drawing.Size(60, 13);
            lbMultiplicity2.TabIndex = 2;
            lbMultiplicity2.Text = "&Multiplicity:";
            // 
            // lbName2
            // 
            lbName2.AutoSize = true;
            lbName2.Location = new System.Drawing.Point(10, 21);
            lbName2.Name = "lbName2";
            lbName2.Size = new System.Drawing.Size(62, 13);
            lbName2.TabIndex = 0;
            lbName2.Text = "Relation &Class:";
            // 
            // lbName
            // 
            lbName.AutoSize = true;
            lbName.Location = new System.Drawing.Point(10, 13);
            lbName.Name = "lbName";
            lbName.Size = new System.Drawing.Size(65, 13);
            lbName.TabIndex = 0;
            lbName.Text = "&Association:";
            // 
            // gbParent
            // 
            this.gbParent.Controls.Add(this.tbNavigation1);
            this.gbParent.Controls.Add(this.lbNavigation1);
            this.gbParent.Controls.Add(this.cbName1);
            this.gbParent.Controls.Add(this.cbMultiplicity1);
            this.gbParent.Controls.Add(this.checkGenerate1);
            this.gbParent.Controls.Add(lbName1);
            this.gbParent.Controls.Add(lbMultiplicity1);
            this.gbParent.Location = new System.Drawing.Point(10, 65);
            this.gbParent.Name = "gbParent";
            this.gbParent.Size = new System.Drawing.Size(261, 130);
            this.gbParent.TabIndex = 4;
            this.gbParent.TabStop = false;
            this.gbParent.Text = "End &1";
            // 
            // tbNavigation1
            // 
            this.tbNavigation1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbNavigation1.Location = new System.Drawing.Point(97, 72);
            this.tbNavigation1.Name = "tbNavigation1";
            this.tbNavigation1.Size = new System.Drawing.Size(150, 21);
            this.tbNavigation1.TabIndex = 5;
            // 
            // lbNavigation1
            // 
            this.lbNavigation1.AutoSize = true;
            this.lbNavigation1.Location = new System.Drawing.Point(10, 75);
            this.lbNavigation1.Name = "lbNavigation1";
            this.lbNavigation1.Size = new System.Drawing.Size(38, 13);
            this.lbNavigation1.TabIndex = 4;
            this.lbNavigation1.Text = "&Name:";
            // 
            // cbName1
            // 
            this.cbName1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbName1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbName1.Location = new System.Drawing.Point(97, 18);
            this.cbName1.Name = "cbName1";
            this.cbName1.Size = new System.Drawing.Size(150, 21);
            this.cbName1.Sorted = true;
            this.cbName1.TabIndex = 1;
            this.cbName1.SelectedIndexChanged += new EventHandler(this.cbName1_SelectedIndexChanged);
            // 
            // cbMultiplicity1
            // 
            this.cbMultiplicity1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbMultiplicity1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbMultiplicity1.FormattingEnabled = true;
            this.cbMultiplicity1.Location = new System.Drawing.Point(97, 45);
            this.cbMultiplicity1.Name = "cbMultiplicity1";
            this.cbMultiplicity1.Size = new System.Drawing.Size(150, 21);
            this.cbMultiplicity1.TabIndex = 3;
            this.cbMultiplicity1.SelectedIndexChanged += new EventHandler(this.cbMultiplicity1_SelectedIndexChanged);
            // 
            // checkGenerate1
            // 
            this.checkGenerate1.Checked = true;
            this.checkGenerate1.CheckState = CheckState.Checked;
            this.checkGenerate1.Location = new System.Drawing.Point(97, 99);
            this.checkGenerate1.Name = "checkGenerate1";
            this.checkGenerate1.Size = new System.Drawing.Size(159, 24);
            this.checkGenerate1.TabIndex = 6;
            this.checkGenerate1.Text = "&Generate related property";
            this.checkGenerate1.UseVisualStyleBackColor = true;
            this.checkGenerate1.CheckedChanged += new EventHandler(this.checkGenerateCheckedChanged);
            // 
            // gbChild
            // 
            this.gbChild.Controls.Add(this.tbNavigation2);
            this.gbChild.Controls.Add(this.lbNavigation2);
            this.gbChild.Controls.Add(this.cbName2);
            this.gbChild.Controls.Add(this.cbMultiplicity2);
            this.gbChild.Controls.Add(this.checkGenerate2);
            this.gbChild.Controls.Add(lbName2);
            this.gbChild.Controls.Add(lbMultiplicity2);
            this.gbChild.Location = new System.Drawing.Point(281, 65);
            this.gbChild.Name = "gbChild";
            this.gbChild.Size = new System.Drawing.Size(261, 130);
            this.gbChild.TabIndex = 5;
            this.gbChild.TabStop = false;
            this.gbChild.Text = "End &2";
            // 
            // tbNavigation2
            // 
            this.tbNavigation2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbNavigation2.Location = new System.Drawing.Point(97, 72);
            this.tbNavigation2.Name = "tbNavigation2";
            this.tbNavigation2.Size = new System.Drawing.Size(150, 21);
            this.tbNavigation2.TabIndex = 5;
            // 
            // lbNavigation2
            // 
            this.lbNavigation2.AutoSize = true;
            this.lbNavigation2.Location = new System.Drawing.Point(10, 75);
            this.lbNavigation2.Name = "lbNavigation2";
            this.lbNavigation2.Size = new System.Drawing.Size(38, 13);
            this.lbNavigation2.TabIndex = 4;
            this.lbNavigation2.Text = "Name:";
            // 
            // cbName2
            // 
            this.cbName2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbName2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbName2.Location = new System.Drawing.Point(97, 18);
            this.cbName2.Name = "cbName2";
            this.cbName2.Size = new System.Drawing.Size(150, 21);
            this.cbName2.Sorted = true;
            this.cbName2.TabIndex = 1;
            this.cbName2.SelectedIndexChanged += new EventHandler(this.cbName2_SelectedIndexChanged);
            // 
            // cbMultiplicity2
            // 
            this.cbMultiplicity2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbMultiplicity2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbMultiplicity2.FormattingEnabled = true;
            this.cbMultiplicity2.Location = new System.Drawing.Point(97, 45);
            this.cbMultiplicity2.Name = "cbMultiplicity2";
            this.cbMultiplicity2.Size = new System.Drawing.Size(150, 21);
            this.cbMultiplicity2.TabIndex = 3;
            this.cbMultiplicity2.SelectedIndexChanged += new EventHandler(this.cbMultiplicity2_SelectedIndexChanged);
            // 
            // checkGenerate2
            // 
            this.checkGenerate2.Checked = true;
            this.checkGenerate2.CheckState = CheckState.Checked;
            this.checkGenerate2.Location = new System.Drawing.Point(97, 99);
            this.checkGenerate2.Name = "checkGenerate2";
            this.checkGenerate2.Size = new System.Drawing.Size(160, 24);
            this.checkGenerate2.TabIndex = 6;
            this.checkGenerate2.Text = "&Generate related property";
            this.checkGenerate2.UseVisualStyleBackColor = true;
            this.checkGenerate2.CheckedChanged += new EventHandler(this.checkGenerateCheckedChanged);
            // 
            // tbSet
            // 
            this.tbSet.Location = new System.Drawing.Point(363, 10);
            this.tbSet.Name = "tbSet";
            this.tbSet.Size = new System.Drawing.Size(179, 21);
            this.tbSet.TabIndex = 1;
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(92, 10);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(180, 21);
            this.tbName.TabIndex = 0;
            this.tbName.TextChanged += new EventHandler(this.tbName_TextChanged);
            // 
            // lbSet
            // 
            this.lbSet.AutoSize = true;
            this.lbSet.Location = new System.Drawing.Point(281, 13);
            this.lbSet.Name = "lbSet";
            this.lbSet.Size = new System.Drawing.Size(84, 13);
            this.lbSet.TabIndex = 1;
            this.lbSet.Text = "Association &Set:";
            // 
            // btDocumentation
            // 
            this.btDocumentation.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btDocumentation.Location = new System.Drawing.Point(438, 39);
            this.btDocumentation.Name = "btDocumentation";
            this.btDocumentation.Size = new System.Drawing.Size(106, 23);
            this.btDocumentation.TabIndex = 3;
            this.btDocumentation.Text = "D&ocumentation...";
            this.btDocumentation.UseVisualStyleBackColor = true;
            this.btDocumentation.Click += new EventHandler(this.btDocumentation_Click);
            // 
            // checkCascadeDelete
            // 
            this.checkCascadeDelete.AutoSize = true;
            this.checkCascadeDelete.Location = new System.Drawing.Point(92, 40);
            this.checkCascadeDelete.Name = "checkCascadeDelete";
            this.checkCascadeDelete.Size = new System.Drawing.Size(107, 17);
            this.checkCascadeDelete.TabIndex = 2;
            this.checkCascadeDelete.Text = "&Delete Cascaded";
            this.checkCascadeDelete.UseVisualStyleBackColor = true;
            this.checkCascadeDelete.CheckedChanged += new EventHandler(this.checkCascadeDelete_CheckedChanged);
            // 
            // EntityAssociationFrame
            // 
            this.Controls.Add(this.checkCascadeDelete);
            this.Controls.Add(this.btDocumentation);
            this.Controls.Add(this.tbSet);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.gbChild);
            this.Controls.Add(this.gbParent);
            this.Controls.Add(lbName);
            this.Controls.Add(this.lbSet);
            this.HelpKeyword = HelpKeywords.EntityAssociationEditor;
            this.MinimumSize = new System.Drawing.Size(555, 339);
            this.Name = "EntityAssociationFrame";
            this.Size = new System.Drawing.Size(555, 339);
            this.Resize += new EventHandler(this.EntityAssociationFrame_Resize);
            this.Controls.SetChildIndex(this.lbSet, 0);
            this.Controls.SetChildIndex(lbName, 0);
            this.Controls.SetChildIndex(this.gbParent, 0);
            this.Controls.SetChildIndex(this.gbChild, 0);
            this.Controls.SetChildIndex(this.tbName, 0);
            this.Controls.SetChildIndex(this.tbSet, 0);
            this.Controls.SetChildIndex(this.btDocumentation, 0);
            this.Controls.SetChildIndex(this.checkCascadeDelete, 0);
            this.gbParent.ResumeLayout(false);
            this.gbParent.PerformLayout();
            this.gbChild.ResumeLayout(false);
            this.gbChild.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
