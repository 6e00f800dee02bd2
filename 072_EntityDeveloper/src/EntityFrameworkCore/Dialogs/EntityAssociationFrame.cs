/*
 * A WinForms frame for editing one entity association: the relation class, name, modifier,
 * Generate and Constrained flags of each of its two ends, plus its cardinality and on-delete
 * action. InitControlsValues loads the controls from ModifiedAssociation, and the name and check
 * boxes stay bound to it through bsAssociation. Changing the cardinality rewrites the multiplicity
 * of both ends and switches between the foreign-key property grid of the base frame and an
 * embedded many-to-many map frame. AcceptChanges validates the end names, writes the combo
 * selections back, and then calls the base frame and CheckAssociation. Several combos map
 * SelectedIndex directly to enum values, so their item order must follow the enum values.
 */
namespace EntityDeveloper.EntityFrameworkCore.Dialogs {
    using EntityDeveloper.EditorDialogs;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using static Devart.Shell.ServiceManager;

    /// <summary>
    /// Entity-specific association editor built on the shared AssociationFrame. It adds the
    /// on-delete choice, the Constrained flags and the many-to-many map frame.
    /// </summary>
    public class EntityAssociationFrame : EntityDeveloper.EditorDialogs.AssociationFrame {
        private IContainer components;
        /// <summary>
        /// Its DataSource is replaced with ModifiedAssociation in InitControlsValues. The bindings
        /// created in InitializeComponent use the paths Parent.Name, Child.Name, Parent.Generate,
        /// Child.Generate, Parent.Constrained and Child.Constrained.
        /// </summary>
        private BindingSource bsAssociation;
        protected GroupBox gbParent;
        private CheckBox checkGenerate1;
        private ComboBox cbInheritance1;
        protected GroupBox gbChild;
        private CheckBox checkGenerate2;
        private ComboBox cbInheritance2;
        private ComboBox cbClass1;
        protected ComboBox cbCardinality;
        private Label lbCardinality;
        private TextBox tbName2;
        private ComboBox cbClass2;
        private TextBox tbName1;
        /// <summary>
        /// Shown in place of the property grid only for ZeroOrManyToZeroOrMany. It is given tbName1
        /// and tbName2, so both views edit the same end names.
        /// </summary>
        private EntityManyToManyAssociationMapFrame entityManyToManyAssociationFrame;
        /// <summary>
        /// Both Constrained boxes are visible only for ZeroOrOneToZeroOrOne. onCheckedChanged keeps
        /// at most one of them checked.
        /// </summary>
        private CheckBox chbConstrained1;
        private CheckBox chbConstrained2;
        private Label lbOnDelete;
        private ComboBox cbOnDelete;

        /// <summary>
        /// The name text boxes are handed to the map frame right after the controls exist. Every
        /// combo list is filled here once, and the frame later reads each selection back as an
        /// index.
        /// </summary>
        public EntityAssociationFrame() {
            this.InitializeComponent();
            this.entityManyToManyAssociationFrame.SetProperty1NameTextBox(this.tbName1);
            this.entityManyToManyAssociationFrame.SetProperty2NameTextBox(this.tbName2);

            // Later code casts SelectedIndex straight to MemberInheritanceModifier and
            // EntityDeleteBehavior. That only works while these enums run 0, 1, 2… in the order
            // GetNames returns.
            this.cbInheritance1.Items.AddRange(System.Enum.GetNames(typeof(MemberInheritanceModifier)));
            this.cbInheritance2.Items.AddRange(System.Enum.GetNames(typeof(MemberInheritanceModifier)));
            this.cbOnDelete.Items.AddRange(System.Enum.GetNames(typeof(EntityDeleteBehavior)));
            // InitControlsValues sets this combo's index to the numeric Cardinality value. The
            // list order below must therefore match the numeric values of these three members.
            this.cbCardinality.Items.AddRange(this.GetSupportedCardinality());
        }

        /// <summary>
        /// Only these three cardinalities can be chosen. onCardinalityChanged turns the selected
        /// text back into a Cardinality with Enum.Parse.
        /// </summary>
        public string[] GetSupportedCardinality() {
            return new string[]{
                              Cardinality.ZeroOrOneToZeroOrMany.ToString(),
                              Cardinality.ZeroOrOneToZeroOrOne.ToString(),
                              Cardinality.ZeroOrManyToZeroOrMany.ToString()
                          };
        }

        /// <summary>
        /// Takes the property the base frame creates for pkProperty and overrides its settings. The
        /// mapped column loses its name, default, uniqueness and NOT NULL flag, and the property
        /// gets no value generation, id generator, default, join table or prefix, plus public
        /// accessors.
        /// </summary>
        protected override Property CreateFKProperty(Property pkProperty) {
            EntityProperty fkProperty = (EntityProperty)base.CreateFKProperty(pkProperty);
            // The mapped source must be an EntityColumn; the casts on the next lines throw
            // InvalidCastException otherwise.
            fkProperty.PropertyMapping.Source.Name = "";
            ((EntityColumn)fkProperty.PropertyMapping.Source).Default = null;
            ((EntityColumn)fkProperty.PropertyMapping.Source).NotNull = false;
            ((EntityColumn)fkProperty.PropertyMapping.Source).UniqueKey = null;
            ((EntityColumn)fkProperty.PropertyMapping.Source).Unique = false;
            fkProperty.ValueGenerated = EntityValueGenerated.Never;
            fkProperty.IdGenerator = null;
            fkProperty.DefaultValue = null;
            fkProperty.GetterModifier = MemberAccess.Public;
            fkProperty.SetterModifier = MemberAccess.Public;
            fkProperty.JoinTable = null;
            fkProperty.Prefix = null;
            // Model.Settings must be EntityModelSettings for this cast. The model-wide setting
            // decides whether new foreign keys are shadow properties.
            fkProperty.Shadow = ((EntityModelSettings)this.Model.Settings).ShadowForeignKeyProperties;

            return fkProperty;
        }

        /// <summary>
        /// Hides the base property with the entity type. The getter returns null when the base
        /// association is not an EntityAssociation, and almost every method here then fails on
        /// dereference.
        /// </summary>
        public new EntityAssociation ModifiedAssociation {
            get {
                return base.ModifiedAssociation as EntityAssociation;
            }
            set {
                base.ModifiedAssociation = value;
            }
        }

        /// <summary>
        /// The order matters. Combo values are set before the cardinality handler is attached, so
        /// loading does not count as a user change. The class combos are filled before their
        /// selection is set.
        /// </summary>
        protected override void InitControlsValues() {
            this.bsAssociation.DataSource = this.ModifiedAssociation;

            this.cbInheritance1.SelectedIndex = (int)this.ModifiedAssociation.Parent.InheritanceModifier;
            this.cbInheritance2.SelectedIndex = (int)this.ModifiedAssociation.Child.InheritanceModifier;

            Cardinality cardinality = this.ModifiedAssociation.GetCardinality();
            this.cbCardinality.SelectedIndex = (int)cardinality;

            // A many-to-many association has no on-delete action, and both navigation ends are
            // forced on: the Generate boxes are checked and locked.
            if (cardinality == Cardinality.ZeroOrManyToZeroOrMany) {
                this.lbOnDelete.Visible = false;
                this.cbOnDelete.Visible = false;

                this.checkGenerate1.Enabled = false;
                this.checkGenerate2.Enabled = false;
                this.checkGenerate1.Checked = true;
                this.checkGenerate2.Checked = true;
            }
            else {
                this.lbOnDelete.Visible = true;
                this.cbOnDelete.Visible = true;
                this.cbOnDelete.SelectedIndex = (int)this.ModifiedAssociation.OnDelete;

                this.checkGenerate1.Enabled = true;
                this.checkGenerate2.Enabled = true;
                this.checkGenerate1.Checked = this.ModifiedAssociation.Parent.Generate;
                this.checkGenerate2.Checked = this.ModifiedAssociation.Child.Generate;
            }

            // Display other controls depending on the cardinality
            this.chbConstrained1.Visible = (cardinality == Cardinality.ZeroOrOneToZeroOrOne);
            this.chbConstrained2.Visible = (cardinality == Cardinality.ZeroOrOneToZeroOrOne);

            // Without a model, the class lists keep whatever items they already hold.
            if (this.ModifiedAssociation.Model != null) {
                this.cbClass1.Items.Clear();
                this.cbClass2.Items.Clear();

                foreach (EntityClass entityClass1 in this.ModifiedAssociation.Model.Classes) {
                    this.cbClass1.Items.Add(entityClass1);
                    this.cbClass2.Items.Add(entityClass1);
                }
            }

            // Setting the selection fires onParentRelationClassChanged. That handler returns at
            // once when the class is unchanged. A null RelationClass makes the first item of the
            // sorted list the parent class.
            if (this.ModifiedAssociation.Parent.RelationClass != null)
                this.cbClass1.SelectedItem = this.ModifiedAssociation.Parent.RelationClass;
            else
                this.cbClass1.SelectedIndex = 0;

            // With no class set, the child defaults to the second sorted class so the two ends
            // differ. Example: classes A and B give parent A and child B; a single class gives
            // both ends index 0. The list must hold at least one class.
            if (this.ModifiedAssociation.Child.RelationClass != null)
                this.cbClass2.SelectedItem = this.ModifiedAssociation.Child.RelationClass;
            else
                this.cbClass2.SelectedIndex = (this.cbClass2.Items.Count > 1 ? 1 : 0);

            // An unnamed association stops here, so the base initialisation, the cardinality
            // handler and the map frame hookup are all skipped.
            if (this.ModifiedAssociation.Name == string.Empty)
                return;

            base.InitControlsValues();

            this.cbCardinality.SelectedIndexChanged += new EventHandler(this.onCardinalityChanged);

            this.entityManyToManyAssociationFrame.ModifiedAssociation = this.ModifiedAssociation;
        }

        /// <summary>
        /// Non-many-to-many associations use the base grid of key properties. Many-to-many turns
        /// the grid state off and shows the map frame in its place.
        /// </summary>
        protected override void InitReleationPropertiesGrid() {
            if (this.ModifiedAssociation.GetCardinality() != Cardinality.ZeroOrManyToZeroOrMany) {
                base.InitReleationPropertiesGrid();
                this.dgViewProperties.Visible = true;
                return;
            }
            base.InitReleationPropertiesGridState(false);
            this.entityManyToManyAssociationFrame.Visible = true;
            this.dgViewProperties.Visible = false;
        }

        private void onResize(object sender, EventArgs e) {
            this.AssociationFrameResize();
        }

        /// <summary>
        /// Splits the width between the two end groups. Example: Width 555 gives gbParent 277-16 =
        /// 261, gbChild 260 at X = 277+4 = 281.
        /// </summary>
        protected void AssociationFrameResize() {
            this.gbParent.Width = this.Width / 2 - 10 - 5 - 1;
            this.gbChild.Width = this.gbParent.Width - 1;
            this.gbChild.Location = new Point(this.Width / 2 + 5 - 1, this.gbChild.Top);

            // The cardinality combo spans the class combo plus a 33-pixel allowance; a 145-wide
            // cbClass1 gives 178.
            this.cbCardinality.Width = this.cbClass1.Width + 10 + 23;

            this.lbOnDelete.Location = new Point(this.gbChild.Location.X, this.lbOnDelete.Location.Y);
            // The on-delete combo lines up with the combos inside the child group. Example: 281 +
            // 102 = 383, and its width reaches the child group's right edge: 281 + 260 - 383 =
            // 158.
            this.cbOnDelete.Location = new Point(this.gbChild.Location.X + this.cbInheritance2.Location.X, this.cbOnDelete.Location.Y);
            this.cbOnDelete.Width = this.gbChild.Location.X + this.gbChild.Width - this.cbOnDelete.Location.X;

            // Passes the same measurements to the map frame so its columns line up with the end
            // groups above.
            this.entityManyToManyAssociationFrame.SetLinqTableTextboxWidth(this.cbCardinality.Width);
            this.entityManyToManyAssociationFrame.SetViewParentWidth(this.gbParent.Width);
            this.entityManyToManyAssociationFrame.SetViewChildWidth(this.gbChild.Width);
            this.entityManyToManyAssociationFrame.SetViewChildXLocation(this.gbChild.Location.X);
        }

        /// <summary>
        /// The equality check makes programmatic selections of the current class a no-op. A real
        /// change stores the class, refreshes names and refills parent properties in both the grid
        /// and the map frame.
        /// </summary>
        private void onParentRelationClassChanged(object sender, EventArgs e) {
            if (this.ModifiedAssociation.Parent.RelationClass == (EntityClass)this.cbClass1.SelectedItem)
                return;

            this.ModifiedAssociation.Parent.RelationClass = this.cbClass1.SelectedItem as EntityClass;
            this.onRelationClassChanged();
            base.FillParentProperties();

            this.entityManyToManyAssociationFrame.FillParentProperties();
        }

        /// <summary>
        /// Mirror of the parent handler for End 2.
        /// </summary>
        private void onChildRelationClassChanged(object sender, EventArgs e) {
            if (this.ModifiedAssociation.Child.RelationClass == (EntityClass)this.cbClass2.SelectedItem)
                return;

            this.ModifiedAssociation.Child.RelationClass = this.cbClass2.SelectedItem as EntityClass;
            this.onRelationClassChanged();
            base.FillChildProperties();

            this.entityManyToManyAssociationFrame.FillChildProperties();
        }

        /// <summary>
        /// Copies the ends' current Name values into the text boxes, then asks the association to
        /// refresh its own name.
        /// </summary>
        private void onRelationClassChanged() {
            this.tbName1.Text = this.ModifiedAssociation.Parent.Name;
            this.tbName2.Text = this.ModifiedAssociation.Child.Name;

            this.ModifiedAssociation.RefreshNewName();
        }

        /// <summary>
        /// At least one end must stay generated. Re-checking the sender raises CheckedChanged
        /// again, but with that box now checked the condition is false, so there is no loop.
        /// </summary>
        private void onGenerateCheckedChanged(object sender, EventArgs e) {
            if (!this.checkGenerate1.Checked && !this.checkGenerate2.Checked) {
                Messages.ShowError(Windows.DialogOwner, "Cannot uncheck both Generate properties.");
                ((CheckBox)sender).Checked = true;
            }
        }

        /// <summary>
        /// Makes the two Constrained boxes mutually exclusive. Unchecking the other box re-enters
        /// this handler, which returns at once because that box is now unchecked.
        /// </summary>
        private void onCheckedChanged(object sender, EventArgs e) {
            if (!((CheckBox)sender).Checked)
                return;
            if (sender == this.chbConstrained1)
                this.chbConstrained2.Checked = false;
            else
                this.chbConstrained1.Checked = false;
        }

        /// <summary>
        /// Name validation runs first. If it throws, the error is shown, DialogResult is reset to
        /// None so the dialog stays open, and nothing else is written.
        /// </summary>
        public override void AcceptChanges() {
            try {
                base.CheckPropertyFromTextBox(this.ModifiedAssociation.Parent, "Name", this.tbName1, null);
                base.CheckPropertyFromTextBox(this.ModifiedAssociation.Child, "Name", this.tbName2, null);
            }
            catch (Exception ex) {
                Messages.ShowError(Windows.DialogOwner, ex);
                this.GetBaseDialog.DialogResult = DialogResult.None;
                return;
            }

            // The on-delete combo is hidden for many-to-many, so its selection is only stored for
            // the other cardinalities.
            if (this.ModifiedAssociation.GetCardinality() != Cardinality.ZeroOrManyToZeroOrMany)
                this.ModifiedAssociation.OnDelete = (EntityDeleteBehavior)this.cbOnDelete.SelectedIndex;

            this.ModifiedAssociation.Parent.InheritanceModifier = (MemberInheritanceModifier)this.cbInheritance1.SelectedIndex;
            this.ModifiedAssociation.Child.InheritanceModifier = (MemberInheritanceModifier)this.cbInheritance2.SelectedIndex;

            base.AcceptChanges();
            this.ModifiedAssociation.CheckAssociation(false, true);
        }

        /// <summary>
        /// Many-to-many mappings are saved by the map frame alone. Otherwise the end properties'
        /// mapping references and the join table are cleared before the base frame writes the
        /// grid's key properties.
        /// </summary>
        protected override void AcceptReleationPropertiesChanges() {
            if (this.ModifiedAssociation.GetCardinality() == Cardinality.ZeroOrManyToZeroOrMany) {
                this.entityManyToManyAssociationFrame.AcceptChanges();
                return;
            }
            foreach (EntityProperty property in ModifiedAssociation.Parent.Properties) {
                property.PropertyMapping.ClearRefs(this.ModifiedAssociation.Parent);
            }
            foreach (EntityProperty property in ModifiedAssociation.Child.Properties) {
                property.PropertyMapping.ClearRefs(this.ModifiedAssociation.Child);
            }
            this.ModifiedAssociation.JoinTable = null;
            this.ModifiedAssociation.JoinTableSchema = null;

            base.AcceptReleationPropertiesChanges();
        }

        /// <summary>
        /// -1 means no selection. The new value is parsed from the item text, and the handler acts
        /// only when it differs from the association's current cardinality.
        /// </summary>
        private void onCardinalityChanged(object sender, EventArgs e) {
            if (this.cbCardinality.SelectedIndex == -1)
                return;

            Cardinality oldCardinality = this.ModifiedAssociation.GetCardinality();
            Cardinality newCardinality = (Cardinality)System.Enum.Parse(typeof(Cardinality), (string)this.cbCardinality.Items[this.cbCardinality.SelectedIndex]);

            if (oldCardinality != newCardinality) {
                // Mappings are cleared only when crossing the many-to-many boundary. Example:
                // ZeroOrOneToZeroOrMany to ZeroOrOneToZeroOrOne just changes multiplicities, while
                // either of them to ZeroOrManyToZeroOrMany clears the mapping.
                if (oldCardinality == Cardinality.ZeroOrManyToZeroOrMany && newCardinality != Cardinality.ZeroOrManyToZeroOrMany ||
                        newCardinality == Cardinality.ZeroOrManyToZeroOrMany && oldCardinality != Cardinality.ZeroOrManyToZeroOrMany)
                    this.ClearAssociationMapping();

                switch (newCardinality) {
                    case Cardinality.ZeroOrOneToZeroOrOne:
                        this.ModifiedAssociation.Parent.Multiplicity = Multiplicity.One;
                        this.ModifiedAssociation.Child.Multiplicity = Multiplicity.One;
                        break;
                    case Cardinality.ZeroOrOneToZeroOrMany:
                        this.ModifiedAssociation.Parent.Multiplicity = Multiplicity.One;
                        this.ModifiedAssociation.Child.Multiplicity = Multiplicity.Many;
                        break;
                    case Cardinality.ZeroOrManyToZeroOrMany:
                        this.ModifiedAssociation.Parent.Multiplicity = Multiplicity.Many;
                        this.ModifiedAssociation.Child.Multiplicity = Multiplicity.Many;
                        break;
                }

                // The new cardinality is re-read from the association after the multiplicity
                // change, not taken from the combo.
                this.CardinalityChanged(oldCardinality, this.ModifiedAssociation.GetCardinality());
            }
        }

        /// <summary>
        /// References are cleared while the property lists still hold their items. After that, both
        /// lists are emptied and the join table settings are dropped.
        /// </summary>
        protected void ClearAssociationMapping() {
            foreach (EntityProperty property in ModifiedAssociation.Parent.Properties) {
                property.PropertyMapping.ClearRefs(this.ModifiedAssociation.Parent);
            }
            foreach (EntityProperty property in ModifiedAssociation.Child.Properties) {
                property.PropertyMapping.ClearRefs(this.ModifiedAssociation.Child);
            }
            this.ModifiedAssociation.JoinTable = null;
            this.ModifiedAssociation.JoinTableSchema = null;

            this.ModifiedAssociation.Parent.Properties.Clear();
            this.ModifiedAssociation.Child.Properties.Clear();
        }

        /// <summary>
        /// Switches the visible editors for the new cardinality. Leaving many-to-many first reloads
        /// all controls through InitControlsValues, so the grid and on-delete combo reflect the
        /// association again.
        /// </summary>
        protected void CardinalityChanged(Cardinality oldCardinality, Cardinality newCardinality) {
            if (newCardinality == Cardinality.ZeroOrManyToZeroOrMany) {
                this.ClearReleationPropertiesGrid();
                this.InitReleationPropertiesGridState(false);
                this.entityManyToManyAssociationFrame.ShowFrame();
                this.dgViewProperties.Visible = false;
                this.lbOnDelete.Visible = false;
                this.cbOnDelete.Visible = false;
                this.checkGenerate1.Enabled = false;
                this.checkGenerate2.Enabled = false;
                this.checkGenerate1.Checked = true;
                this.checkGenerate2.Checked = true;
            }
            else {
                if (oldCardinality == Cardinality.ZeroOrManyToZeroOrMany)
                    this.InitControlsValues();
                this.entityManyToManyAssociationFrame.HideFrame();
                this.dgViewProperties.Visible = true;
                this.lbOnDelete.Visible = true;
                this.cbOnDelete.Visible = true;
                this.checkGenerate1.Enabled = true;
                this.checkGenerate2.Enabled = true;
                this.checkGenerate1.Checked = this.ModifiedAssociation.Parent.Generate;
                this.checkGenerate2.Checked = this.ModifiedAssociation.Child.Generate;
            }

            this.chbConstrained1.Visible = (newCardinality == Cardinality.ZeroOrOneToZeroOrOne);
            this.chbConstrained2.Visible = (newCardinality == Cardinality.ZeroOrOneToZeroOrOne);

            // Adding foreign properties is offered only on a new association with
            // ZeroOrOneToZeroOrMany cardinality.
            if (this.IsNewAssociation)
                this.chkAddForeignProperties.Enabled = (newCardinality == Cardinality.ZeroOrOneToZeroOrMany);

            // The grid's state ends up false when CheckAddForeignProperty returns true, and true
            // otherwise.
            if (this.CheckAddForeignProperty())
                this.InitReleationPropertiesGridState(false);
            else
                this.InitReleationPropertiesGridState(true);
        }

        /// <summary>
        /// After focus first leaves a name box, its CausesValidation stays off for the rest of the
        /// frame's life.
        /// </summary>
        private void textbox_Leave(object sender, EventArgs e) {
            ((TextBox)sender).CausesValidation = false;
        }

        /// <summary>
        /// Disposes the designer container, which owns bsAssociation, before the base control is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The sizes and positions at the default width of 555 match what
        /// AssociationFrameResize computes, except the child group's width. Labels are created as
        /// locals because no other code reads them.
        /// </summary>
        private void InitializeComponent() {
            this.components = new Container();
            this.gbParent = new GroupBox();
            this.tbName1 = new TextBox();
            this.bsAssociation = new BindingSource(this.components);
            this.cbClass1 = new ComboBox();
            this.checkGenerate1 = new CheckBox();
            this.cbInheritance1 = new ComboBox();
            this.chbConstrained1 = new CheckBox();
            this.gbChild = new GroupBox();
            this.tbName2 = new TextBox();
            this.cbClass2 = new ComboBox();
            this.checkGenerate2 = new CheckBox();
            this.cbInheritance2 = new ComboBox();
            this.chbConstrained2 = new CheckBox();
            this.cbCardinality = new ComboBox();
            this.lbCardinality = new Label();
            this.entityManyToManyAssociationFrame = new EntityManyToManyAssociationMapFrame();
            this.lbOnDelete = new Label();
            this.cbOnDelete = new ComboBox();
            Label label1 = new Label();
            Label label2 = new Label();
            Label label7 = new Label();
            Label label5 = new Label();
            Label label4 = new Label();
            Label label3 = new Label();
            this.gbParent.SuspendLayout();
            ((ISupportInitialize)this.bsAssociation).BeginInit();
            this.gbChild.SuspendLayout();
            this.SuspendLayout();

            this.chkAddForeignProperties.Location = new Point(10, 231);

            label1.AutoSize = true;
            label1.Location = new Point(10, 50);
            label1.Name = "lbInheritance1";
            label1.Size = new Size(49, 13);
            label1.TabIndex = 4;
            label1.Text = "&Modifier:";

            label2.AutoSize = true;
            label2.Location = new Point(10, 21);
            label2.Name = "lbClass1";
            label2.Size = new Size(78, 13);
            label2.TabIndex = 0;
            label2.Text = "Relation &Class:";

            label7.AutoSize = true;
            label7.Location = new Point(10, 50);
            label7.Name = "lbInheritance2";
            label7.Size = new Size(49, 13);
            label7.TabIndex = 4;
            label7.Text = "&Modifier:";

            label5.AutoSize = true;
            label5.Location = new Point(10, 21);
            label5.Name = "lbClass2";
            label5.Size = new Size(78, 13);
            label5.TabIndex = 0;
            label5.Text = "Relation &Class:";

            label4.AutoSize = true;
            label4.Location = new Point(10, 81);
            label4.Name = "lbName2";
            label4.Size = new Size(38, 13);
            label4.TabIndex = 6;
            label4.Text = "&Name:";

            label3.AutoSize = true;
            label3.Location = new Point(10, 81);
            label3.Name = "lbName1";
            label3.Size = new Size(38, 13);
            label3.TabIndex = 6;
            label3.Text = "&Name:";

            this.gbParent.Controls.Add(label3);
            this.gbParent.Controls.Add(this.tbName1);
            this.gbParent.Controls.Add(this.cbClass1);
            this.gbParent.Controls.Add(this.checkGenerate1);
            this.gbParent.Controls.Add(label1);
            this.gbParent.Controls.Add(this.cbInheritance1);
            this.gbParent.Controls.Add(label2);
            this.gbParent.Controls.Add(this.chbConstrained1);
            this.gbParent.Location = new Point(10, 41);
            this.gbParent.Name = "gbParent";
            this.gbParent.Size = new Size(261, 174);
            this.gbParent.TabIndex = 4;
            this.gbParent.TabStop = false;
            this.gbParent.Text = "End &1";

            this.tbName1.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.tbName1.DataBindings.Add(new Binding("Text", this.bsAssociation, "Parent.Name", true));
            this.tbName1.Location = new Point(102, 78);
            this.tbName1.Name = "tbName1";
            this.tbName1.Size = new Size(145, 21);
            this.tbName1.TabIndex = 7;
            this.tbName1.Leave += new EventHandler(this.textbox_Leave);

            this.bsAssociation.DataSource = typeof(EntityAssociation);

            this.cbClass1.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.cbClass1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbClass1.Location = new Point(102, 18);
            this.cbClass1.Name = "cbClass1";
            this.cbClass1.Size = new Size(145, 21);
            this.cbClass1.Sorted = true;
            this.cbClass1.TabIndex = 1;
            this.cbClass1.SelectedIndexChanged += new EventHandler(this.onParentRelationClassChanged);

            this.checkGenerate1.Checked = true;
            this.checkGenerate1.CheckState = CheckState.Checked;
            this.checkGenerate1.DataBindings.Add(new Binding("Checked", this.bsAssociation, "Parent.Generate", true));
            this.checkGenerate1.Location = new Point(102, 108);
            this.checkGenerate1.Name = "checkGenerate1";
            this.checkGenerate1.Size = new Size(155, 24);
            this.checkGenerate1.TabIndex = 8;
            this.checkGenerate1.Text = "&Generate related property";
            this.checkGenerate1.UseVisualStyleBackColor = true;
            this.checkGenerate1.CheckedChanged += new EventHandler(this.onGenerateCheckedChanged);

            this.cbInheritance1.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.cbInheritance1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbInheritance1.Location = new Point(102, 47);
            this.cbInheritance1.Name = "cbInheritance1";
            this.cbInheritance1.Size = new Size(145, 21);
            this.cbInheritance1.TabIndex = 5;

            this.chbConstrained1.DataBindings.Add(new Binding("Checked", this.bsAssociation, "Parent.Constrained", true));
            this.chbConstrained1.Location = new Point(102, 136);
            this.chbConstrained1.Name = "chbConstrained1";
            this.chbConstrained1.Size = new Size(145, 17);
            this.chbConstrained1.TabIndex = 9;
            this.chbConstrained1.Text = "C&onstrained";
            this.chbConstrained1.UseVisualStyleBackColor = true;
            this.chbConstrained1.CheckedChanged += new EventHandler(this.onCheckedChanged);

            this.gbChild.Controls.Add(label4);
            this.gbChild.Controls.Add(this.tbName2);
            this.gbChild.Controls.Add(this.cbClass2);
            this.gbChild.Controls.Add(this.checkGenerate2);
            this.gbChild.Controls.Add(label7);
            this.gbChild.Controls.Add(this.cbInheritance2);
            this.gbChild.Controls.Add(label5);
            this.gbChild.Controls.Add(this.chbConstrained2);
            this.gbChild.Location = new Point(281, 41);
            this.gbChild.Name = "gbChild";
            this.gbChild.Size = new Size(261, 174);
            this.gbChild.TabIndex = 5;
            this.gbChild.TabStop = false;
            this.gbChild.Text = "End &2";

            this.tbName2.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.tbName2.DataBindings.Add(new Binding("Text", this.bsAssociation, "Child.Name", true));
            this.tbName2.Location = new Point(102, 78);
            this.tbName2.Name = "tbName2";
            this.tbName2.Size = new Size(145, 21);
            this.tbName2.TabIndex = 7;
            this.tbName2.Leave += new EventHandler(this.textbox_Leave);

            this.cbClass2.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.cbClass2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbClass2.Location = new Point(102, 18);
            this.cbClass2.Name = "cbClass2";
            this.cbClass2.Size = new Size(145, 21);
            this.cbClass2.Sorted = true;
            this.cbClass2.TabIndex = 1;
            this.cbClass2.SelectedIndexChanged += new EventHandler(this.onChildRelationClassChanged);

            this.checkGenerate2.Checked = true;
            this.checkGenerate2.CheckState = CheckState.Checked;
            this.checkGenerate2.DataBindings.Add(new Binding("Checked", this.bsAssociation, "Child.Generate", true));
            this.checkGenerate2.Location = new Point(102, 108);
            this.checkGenerate2.Name = "checkGenerate2";
            this.checkGenerate2.Size = new Size(155, 24);
            this.checkGenerate2.TabIndex = 8;
            this.checkGenerate2.Text = "&Generate related property";
            this.checkGenerate2.UseVisualStyleBackColor = true;
            this.checkGenerate2.CheckedChanged += new EventHandler(this.onGenerateCheckedChanged);

            this.cbInheritance2.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.cbInheritance2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbInheritance2.Location = new Point(102, 47);
            this.cbInheritance2.Name = "cbInheritance2";
            this.cbInheritance2.Size = new Size(145, 21);
            this.cbInheritance2.TabIndex = 5;

            this.chbConstrained2.DataBindings.Add(new Binding("Checked", this.bsAssociation, "Child.Constrained", true));
            this.chbConstrained2.Location = new Point(102, 136);
            this.chbConstrained2.Name = "chbConstrained2";
            this.chbConstrained2.Size = new Size(145, 17);
            this.chbConstrained2.TabIndex = 9;
            this.chbConstrained2.Text = "C&onstrained";
            this.chbConstrained2.UseVisualStyleBackColor = true;
            this.chbConstrained2.CheckedChanged += new EventHandler(this.onCheckedChanged);

            this.cbCardinality.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbCardinality.FormattingEnabled = true;
            this.cbCardinality.Location = new Point(92, 10);
            this.cbCardinality.Name = "cbCardinality";
            this.cbCardinality.Size = new Size(179, 21);
            this.cbCardinality.TabIndex = 1;

            this.lbCardinality.AutoSize = true;
            this.lbCardinality.Location = new Point(10, 13);
            this.lbCardinality.Name = "lbCardinality";
            this.lbCardinality.Size = new Size(62, 13);
            this.lbCardinality.TabIndex = 0;
            this.lbCardinality.Text = "Car&dinality:";

            this.entityManyToManyAssociationFrame.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            this.entityManyToManyAssociationFrame.Location = new Point(0, 231);
            this.entityManyToManyAssociationFrame.ModifiedAssociation = null;
            this.entityManyToManyAssociationFrame.Name = "manyToManyFrame";
            this.entityManyToManyAssociationFrame.Size = new Size(551, 153);
            this.entityManyToManyAssociationFrame.TabIndex = 9;
            this.entityManyToManyAssociationFrame.Visible = false;

            this.lbOnDelete.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.lbOnDelete.AutoSize = true;
            this.lbOnDelete.Location = new Point(281, 13);
            this.lbOnDelete.Name = "lbOnDelete";
            this.lbOnDelete.Size = new Size(92, 13);
            this.lbOnDelete.TabIndex = 3;
            this.lbOnDelete.Text = "On &Delete Action:";

            this.cbOnDelete.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.cbOnDelete.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbOnDelete.FormattingEnabled = true;
            this.cbOnDelete.Location = new Point(383, 10);
            this.cbOnDelete.Name = "cbOnDelete";
            this.cbOnDelete.Size = new Size(159, 21);
            this.cbOnDelete.TabIndex = 4;

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.Controls.Add(this.lbCardinality);
            this.Controls.Add(this.cbCardinality);
            this.Controls.Add(this.cbOnDelete);
            this.Controls.Add(this.lbOnDelete);
            this.Controls.Add(this.gbChild);
            this.Controls.Add(this.gbParent);
            this.Controls.Add(this.entityManyToManyAssociationFrame);
            this.MinimumSize = new Size(555, 350);
            this.Name = "EntityAssociationFrame";
            this.Size = new Size(555, 350);
            this.Resize += new EventHandler(this.onResize);
            this.Controls.SetChildIndex(this.gbParent, 0);
            this.Controls.SetChildIndex(this.gbChild, 0);
            this.Controls.SetChildIndex(this.cbCardinality, 0);
            this.Controls.SetChildIndex(this.lbCardinality, 0);
            this.Controls.SetChildIndex(this.entityManyToManyAssociationFrame, 0);
            this.Controls.SetChildIndex(this.lbOnDelete, 0);
            this.Controls.SetChildIndex(this.cbOnDelete, 0);
            this.gbParent.ResumeLayout(false);
            this.gbParent.PerformLayout();
            ((ISupportInitialize)this.bsAssociation).EndInit();
            this.gbChild.ResumeLayout(false);
            this.gbChild.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
