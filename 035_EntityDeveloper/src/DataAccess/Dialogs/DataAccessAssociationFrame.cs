/*
 * Edits one association between two classes in a WinForms frame: two group boxes hold the settings
 * of each end, a combo box picks the cardinality, and either the inherited relation-properties
 * grid or an embedded many-to-many frame shows the mapping. The constructor fills the combo boxes
 * with enum names, and InitControlsValues then binds the association and turns its enum values
 * into combo indices. Event handlers write class, cardinality, Generate and Constrained changes
 * straight into ModifiedAssociation. AcceptChanges checks both end names, writes the access and
 * modifier indices back as enum values, and then hands over to the base class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using static Devart.Shell.ServiceManager;
using EntityDeveloper.EditorDialogs;
using Devart.Shell.Utils.UITools;
using Devart.Shell.Utils.UITools.Link;

namespace EntityDeveloper.DataAccess.Dialogs
{
    public class DataAccessAssociationFrame : AssociationFrame
    {
        #region Controls

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Its DataSource becomes the edited association in InitControlsValues; the designer binds
        /// the end names and the Generate and Constrained check boxes through it.
        /// </summary>
        private System.Windows.Forms.BindingSource bsAssociation;
        protected System.Windows.Forms.GroupBox gbParent;
        private System.Windows.Forms.ComboBox cbAccessParent;
        private System.Windows.Forms.CheckBox checkGenerateParent;
        private System.Windows.Forms.ComboBox cbInheritance1;
        protected System.Windows.Forms.GroupBox gbChild;
        private System.Windows.Forms.ComboBox cbAccessChild;
        private System.Windows.Forms.CheckBox checkGenerateChild;
        private System.Windows.Forms.ComboBox cbInheritance2;
        private System.Windows.Forms.ComboBox cbClassParent;
        protected System.Windows.Forms.ComboBox cbCardinality;
        private System.Windows.Forms.Label lbCardinality;
        private System.Windows.Forms.TextBox tbName2;
        private System.Windows.Forms.ComboBox cbClass2;
        private System.Windows.Forms.TextBox tbName1;
        /// <summary>
        /// Stays hidden until the cardinality is many-to-many; it is shown in place of
        /// dgViewProperties.
        /// </summary>
        private DataAccessManyToManyAssociationMapFrame manyToManyFrame;
        private CheckBox chbConstrained1;
        private CheckBox chbConstrained2;
        #endregion

        public DataAccessAssociationFrame()
        {
            InitializeComponent();

            // The many-to-many frame is given the same two name text boxes that the end groups
            // use.
            manyToManyFrame.SetProperty1NameTextBox(tbName1);
            manyToManyFrame.SetProperty2NameTextBox(tbName2);

            // Names are added in enum declaration order, because InitControlsValues and
            // AcceptChanges convert between SelectedIndex and the enum by a plain int cast, which
            // holds only while the enum values run 0, 1, 2 and so on.
            cbAccessParent.Items.AddRange( System.Enum.GetNames( typeof( DataAccessKind ) ) );
            cbAccessChild.Items.AddRange( System.Enum.GetNames( typeof( DataAccessKind ) ) );
            
            cbInheritance1.Items.AddRange( System.Enum.GetNames( typeof( MemberInheritanceModifier ) ) );
            cbInheritance2.Items.AddRange( System.Enum.GetNames( typeof( MemberInheritanceModifier ) ) );

            // The item position must equal the numeric Cardinality value, since InitControlsValues
            // sets SelectedIndex from (int)cardinality; the change handler parses the item text
            // instead and does not depend on the order.
            cbCardinality.Items.AddRange( GetSupportedCardinality() );
        }

        #region Cardinality

        /// <summary>
        /// Items come in the order OneToMany, OneToOne, ManyToMany, the order that the index cast
        /// in InitControlsValues relies on.
        /// </summary>
        public string[] GetSupportedCardinality()
        {
            return new string[] { Cardinality.OneToMany.ToString(), Cardinality.OneToOne.ToString(), Cardinality.ManyToMany.ToString() };
        }

        /// <summary>
        /// Takes the property built by the base from the primary-key property and resets the mapped
        /// column's name, default, not-null and unique settings, its access, generator, modifiers,
        /// load behavior, join table and prefix, so the foreign-key property keeps none of those
        /// values.
        /// </summary>
        protected override Property CreateFKProperty( Property pkProperty )
        {
            DataAccessProperty prop = (DataAccessProperty) base.CreateFKProperty( pkProperty );
            prop.PropertyMapping.Source.Name = "";

            ((DataAccessColumn) prop.PropertyMapping.Source).Default = null;
            ((DataAccessColumn) prop.PropertyMapping.Source).NotNull = false;
            ((DataAccessColumn) prop.PropertyMapping.Source).UniqueKey = null;
            ((DataAccessColumn) prop.PropertyMapping.Source).Unique = false;

            prop.Access = DataAccessKind.Default;
            prop.IdGenerator = null;

            prop.DefaultValue = null;
            prop.GetterModifier = MemberAccess.Public;
            prop.SetterModifier = MemberAccess.Public;
            prop.LoadBehavior = null;

            prop.JoinTable = null;

            prop.Prefix = null;

            return prop;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Hides the base property with an as-cast, so it yields null if the base holds an
        /// association of another type; every method here dereferences it without a check.
        /// </summary>
        public new DataAccessAssociation ModifiedAssociation
        {
            get { return base.ModifiedAssociation as DataAccessAssociation; }
            set { base.ModifiedAssociation = value; }
        }
        #endregion

        protected override void InitControlsValues()
        {
            // Set before any index or selection below, so the designer bindings read the current
            // association.
            bsAssociation.DataSource = this.ModifiedAssociation;

            cbAccessParent.SelectedIndex = (int)this.ModifiedAssociation.Parent.Access;
            cbAccessChild.SelectedIndex = (int)this.ModifiedAssociation.Child.Access;
            cbInheritance1.SelectedIndex = (int)this.ModifiedAssociation.Parent.InheritanceModifier;
            cbInheritance2.SelectedIndex = (int)this.ModifiedAssociation.Child.InheritanceModifier;

            // GetCardinality is derived from the two ends' multiplicities, which
            // cbCardinality_SelectedIndexChanged sets.
            Cardinality cardinality = this.ModifiedAssociation.GetCardinality();
            cbCardinality.SelectedIndex = (int) cardinality;

            // Constrained is hidden for many-to-many; End 1's box shows for both other
            // cardinalities, End 2's only for one-to-one.
            if (cardinality == Cardinality.ManyToMany)
            {
                chbConstrained1.Visible = false;
                chbConstrained2.Visible = false;
            }
            else
            {
                chbConstrained1.Visible = true;
                chbConstrained2.Visible = (cardinality == Cardinality.OneToOne);
            }

            // With no model, the class lists keep their items from earlier.
            if (this.ModifiedAssociation.Model != null)
            {
                cbClassParent.Items.Clear();
                cbClass2.Items.Clear();
                foreach (DataAccessClass dataAccessClass in this.ModifiedAssociation.Model.Classes)
                {
                    cbClassParent.Items.Add(dataAccessClass);
                    cbClass2.Items.Add(dataAccessClass);
                }
            }
            // Setting the selection raises cbClass1_SelectedIndexChanged, which returns early when
            // the class already matches.
            if (ModifiedAssociation.Parent.RelationClass != null)
                cbClassParent.SelectedItem = ModifiedAssociation.Parent.RelationClass;
            else
                cbClassParent.SelectedIndex = 0;
            // With no class set, End 2 defaults to the second class in the sorted list, if there
            // is one, so the two ends start on different classes.
            if (ModifiedAssociation.Child.RelationClass != null)
                cbClass2.SelectedItem = ModifiedAssociation.Child.RelationClass;
            else
                cbClass2.SelectedIndex = cbClass2.Items.Count > 1 ? 1 : 0;

            // A new, unnamed association stops here, which skips the base setup, the cardinality
            // handler hookup and the many-to-many frame.
            if (ModifiedAssociation.Name == string.Empty)
            {
                return;
            }

            base.InitControlsValues();
            cbCardinality.SelectedIndexChanged += new System.EventHandler(this.cbCardinality_SelectedIndexChanged);

            manyToManyFrame.ModifiedAssociation = this.ModifiedAssociation;
        }

        /// <summary>
        /// Many-to-many uses the embedded frame and puts the grid state in its false mode; the
        /// other cardinalities use the base grid.
        /// </summary>
        protected override void InitReleationPropertiesGrid()
        {
            if( this.ModifiedAssociation.GetCardinality() != Cardinality.ManyToMany )
            {
                base.InitReleationPropertiesGrid();
                dgViewProperties.Visible = true;
            }
            else
            {
                base.InitReleationPropertiesGridState( false );
                manyToManyFrame.Visible = true;
                dgViewProperties.Visible = false;
            }
        }

        /// <summary>
        /// Resizes controls relatively dialog size.
        /// </summary>
        private void DataAccessAssociationFrame_Resize(object sender, System.EventArgs e)
        {
            // Runs on every resize of the frame.
            AssociationFrameResize();
        }
        /// <summary>
        /// Resizes controls relatively dialog size.
        /// </summary>
        protected void AssociationFrameResize()
        {
            // Splits the width into two columns: at width 555, 555/2 = 277, so End 1 is 277 - 16 =
            // 261 wide, End 2 is 260 wide, and End 2 starts at x = 277 + 4 = 281.
            gbParent.Width = this.Width / 2 - 10 - 5 - 1;
            gbChild.Width = gbParent.Width - 1;
            gbChild.Location = new Point(this.Width / 2 + 5 - 1, gbChild.Top);
            // The class combo box width plus 33; at 145 this gives 178. The same width goes to the
            // many-to-many frame's table box.
            cbCardinality.Width = cbClassParent.Width + 10 + 23;
            manyToManyFrame.SetLinqTableTextboxWidth(cbCardinality.Width);
            manyToManyFrame.SetViewParentWidth(gbParent.Width);
            manyToManyFrame.SetViewChildWidth(gbChild.Width);
            manyToManyFrame.SetViewChildXLocation(gbChild.Location.X);
        }

        /// <summary>
        /// Also fires when InitControlsValues sets the selection; the reference check makes that a
        /// no-op when nothing changed.
        /// </summary>
        private void cbClass1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if ( ModifiedAssociation.Parent.RelationClass == (DataAccessClass) cbClassParent.SelectedItem)
            {
                return;
            }

            // A new class for End 1 refreshes the names and reloads the End 1 property lists in
            // both this frame and the many-to-many frame.
            ModifiedAssociation.Parent.RelationClass = cbClassParent.SelectedItem as DataAccessClass;
            CheckAssociationNameValue();
            FillParentProperties();
            manyToManyFrame.FillParentProperties();
        }

        private void cbClass2_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (ModifiedAssociation.Child.RelationClass == (DataAccessClass)cbClass2.SelectedItem)
            {
                return;
            }

            // Same steps as for End 1, applied to the Child end.
            ModifiedAssociation.Child.RelationClass = cbClass2.SelectedItem as DataAccessClass;
            CheckAssociationNameValue();
            FillChildProperties();
            manyToManyFrame.FillChildProperties();
        }

        private void CheckAssociationNameValue()
        {
            // Copies the end names into the text boxes before RefreshNewName runs on the
            // association.
            tbName1.Text = ModifiedAssociation.Parent.Name;
            tbName2.Text = ModifiedAssociation.Child.Name;
            ModifiedAssociation.RefreshNewName();
        }

        /// <summary>
        /// Enforces two rules on the Generate boxes: at least one end stays checked, and the One
        /// end of a one-to-many association stays checked.
        /// </summary>
        private void CheckGenerate_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!checkGenerateParent.Checked && !checkGenerateChild.Checked)
            {
                // Re-checking the sender raises CheckedChanged again; the box is then checked, so
                // that second pass reports nothing.
                Messages.ShowError(Windows.DialogOwner, "Cannot uncheck both Generate properties.");
                ((CheckBox)sender).Checked = true;
            }

            if (!((CheckBox)sender).Checked)
            {
                // Example: in one-to-many, Parent is One and Child is Many, so unchecking the End
                // 1 box is undone here, while the End 2 box may be unchecked.
                RelationProperty checkingRelProp = (sender == checkGenerateParent) ?
                    ModifiedAssociation.Parent : ModifiedAssociation.Child;
                // In a one-to-many association the One end's property cannot be turned off
                // while the opposite end is Many.
                if (checkingRelProp.OppositeRelationProperty != null &&
                    checkingRelProp.Multiplicity == Multiplicity.One &&
                    checkingRelProp.OppositeRelationProperty.Multiplicity == Multiplicity.Many)
                {
                    Messages.ShowError(Windows.DialogOwner, "Parent navigation property generation cannot be disabled for a one-to-many association.");
                    ((CheckBox)sender).Checked = true;
                }
            }

        }

        /// <summary>
        /// Keeps the two Constrained boxes mutually exclusive. Checking one clears the other, and
        /// the nested event for the cleared box changes nothing, since it is now unchecked.
        /// </summary>
        private void chbConstrained_CheckedChanged(object sender, EventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                if (sender == chbConstrained1)
                {
                    chbConstrained2.Checked = false;
                }
                else
                {
                    chbConstrained1.Checked = false;
                }
            }
        }

        /// <summary>
        /// Both names are checked before anything else is written back. A failure shows the error,
        /// sets DialogResult to None so the dialog stays open, and returns with the access and
        /// modifier values still unwritten.
        /// </summary>
        public override void AcceptChanges()
        {
            try
            {
                CheckPropertyFromTextBox(ModifiedAssociation.Parent, "Name", tbName1, null);
            }
            catch (Exception ex)
            {
                Messages.ShowError(Windows.DialogOwner, ex);
                GetBaseDialog.DialogResult = DialogResult.None;
                return;
            }
            try
            {
                CheckPropertyFromTextBox(ModifiedAssociation.Child, "Name", tbName2, null);
            }
            catch (Exception ex)
            {
                Messages.ShowError(Windows.DialogOwner, ex);
                GetBaseDialog.DialogResult = DialogResult.None;
                return;
            }

            // Reverses the index casts from InitControlsValues.
            ModifiedAssociation.Parent.Access = (DataAccessKind) cbAccessParent.SelectedIndex;
            ModifiedAssociation.Child.Access = (DataAccessKind) cbAccessChild.SelectedIndex;
            ModifiedAssociation.Parent.InheritanceModifier = (MemberInheritanceModifier) cbInheritance1.SelectedIndex;
            ModifiedAssociation.Child.InheritanceModifier = (MemberInheritanceModifier) cbInheritance2.SelectedIndex;

            // Runs last, after this frame's own values are in the association.
            base.AcceptChanges();
        }

        /// <summary>
        /// Many-to-many changes are committed by the embedded frame. For the other cardinalities
        /// the mapping refs and the join table are cleared before the base commits the grid; unlike
        /// ClearAssociationMapping, the property lists are kept.
        /// </summary>
        protected override void AcceptReleationPropertiesChanges()
        {
            if (this.ModifiedAssociation.GetCardinality() == Cardinality.ManyToMany)
            {
                manyToManyFrame.AcceptChanges();
            }
            else
            {
                foreach (DataAccessProperty prop in ModifiedAssociation.Parent.Properties)
                {
                    prop.PropertyMapping.ClearRefs(ModifiedAssociation.Parent);
                }
                foreach (DataAccessProperty prop in ModifiedAssociation.Child.Properties)
                {
                    prop.PropertyMapping.ClearRefs(ModifiedAssociation.Child);
                }
                this.ModifiedAssociation.JoinTable = null;
                this.ModifiedAssociation.JoinTableSchema = null;

                base.AcceptReleationPropertiesChanges();
            }
        }

        private void cbCardinality_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // -1 means the selection was cleared; there is nothing to apply.
            if (cbCardinality.SelectedIndex == -1)
                return;

            Cardinality oldCardinality = ModifiedAssociation.GetCardinality();
            // Parsed from the item text, so this lookup works whatever the item order.
            Cardinality newCardinality = (Cardinality) Enum.Parse(typeof(Cardinality), (string)cbCardinality.Items[cbCardinality.SelectedIndex]);
            if (oldCardinality != newCardinality)
            {
                // The mapping is dropped only when the change enters or leaves many-to-many;
                // switching between one-to-one and one-to-many keeps the properties.
                if ((oldCardinality == Cardinality.ManyToMany && newCardinality != Cardinality.ManyToMany) ||
                    (oldCardinality != Cardinality.ManyToMany && newCardinality == Cardinality.ManyToMany))
                {
                    ClearAssociationMapping();
                }

                switch (newCardinality)
                {
                    case Cardinality.OneToOne:
                        // Cardinality is stored only as the two ends' multiplicities: one-to-one
                        // is One on both, one-to-many is One/Many, many-to-many is
                        // Many on both.
                        ModifiedAssociation.Parent.Multiplicity = Multiplicity.One;
                        ModifiedAssociation.Child.Multiplicity = Multiplicity.One;
                        break;

                    case Cardinality.OneToMany:
                        ModifiedAssociation.Parent.Multiplicity = Multiplicity.One;
                        ModifiedAssociation.Child.Multiplicity = Multiplicity.Many;
                        break;

                    case Cardinality.ManyToMany:
                        ModifiedAssociation.Parent.Multiplicity = Multiplicity.Many;
                        ModifiedAssociation.Child.Multiplicity = Multiplicity.Many;
                        break;
                }

                // Passes the cardinality read back from the new multiplicities rather than the
                // parsed value.
                CardinalityChanged(oldCardinality, this.ModifiedAssociation.GetCardinality());
            }
        }
        /// <summary>
        /// Refs are cleared while the property lists are still filled, because the lists are
        /// emptied only afterwards; swapping the order would leave nothing to iterate.
        /// </summary>
        protected void ClearAssociationMapping()
        {
            foreach (DataAccessProperty prop in ModifiedAssociation.Parent.Properties)
            {
                prop.PropertyMapping.ClearRefs(ModifiedAssociation.Parent);
            }
            foreach (DataAccessProperty prop in ModifiedAssociation.Child.Properties)
            {
                prop.PropertyMapping.ClearRefs(ModifiedAssociation.Child);
            }

            this.ModifiedAssociation.JoinTable = null;
            this.ModifiedAssociation.JoinTableSchema = null;

            ModifiedAssociation.Parent.Properties.Clear();
            ModifiedAssociation.Child.Properties.Clear();
        }
        /// <summary>
        /// Switches the UI between grid and many-to-many frame to match the new cardinality, then
        /// sets the grid state from CheckAddForeignProperty.
        /// </summary>
        protected void CardinalityChanged( Cardinality oldCardinality, Cardinality newCardinality)
        {
            if( newCardinality == Cardinality.ManyToMany )
            {
                ClearReleationPropertiesGrid();
                base.InitReleationPropertiesGridState( false );

                manyToManyFrame.ShowFrame();
                dgViewProperties.Visible = false;

                chbConstrained1.Visible = false;
                chbConstrained2.Visible = false;
            }
            else
            {
                if (oldCardinality == Cardinality.ManyToMany)
                {
                    // Leaving many-to-many re-runs InitControlsValues to rebuild the controls,
                    // since the mapping was cleared in the change handler.
                    InitControlsValues();
                }
                
                manyToManyFrame.HideFrame();
                dgViewProperties.Visible = true;

                chbConstrained1.Visible = true;
                chbConstrained2.Visible = (newCardinality == Cardinality.OneToOne);
            }

            if( IsNewAssociation )
            {
                // For a new association, adding foreign properties is available only in
                // one-to-many.
                chkAddForeignProperties.Enabled = newCardinality == Cardinality.OneToMany;
            }

            // Passes false to the grid state when CheckAddForeignProperty returns true, and true
            // otherwise.
            if( CheckAddForeignProperty() )
            {
                base.InitReleationPropertiesGridState( false );
            }
            else
            {
                base.InitReleationPropertiesGridState( true );
            }
        }

        /// <summary>
        /// Once a name box has been left, it stops causing validation, so focus moving into it
        /// later does not validate the control being left.
        /// </summary>
        private void tbName_Leave(object sender, EventArgs e)
        {
            ((TextBox) sender).CausesValidation = false;
        }

        #region Component Designer generated code
        /// <summary>
        /// Frees the designer container's components, then the base frame.
        /// </summary>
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

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Label lbAccess1;
            System.Windows.Forms.Label lbInheritance1;
            System.Windows.Forms.Label lbClass1;
            System.Windows.Forms.Label lbAccess2;
            System.Windows.Forms.Label lbInheritance2;
            System.Windows.Forms.Label lbClass2;
            System.Windows.Forms.Label lbName2;
            System.Windows.Forms.Label lbName1;
            this.components = new System.ComponentModel.Container();
            this.gbParent = new System.Windows.Forms.GroupBox();
            this.chbConstrained1 = new System.Windows.Forms.CheckBox();
            this.tbName1 = new System.Windows.Forms.TextBox();
            this.bsAssociation = new System.Windows.Forms.BindingSource(this.components);
            this.cbClassParent = new System.Windows.Forms.ComboBox();
            this.cbAccessParent = new System.Windows.Forms.ComboBox();
            this.checkGenerateParent = new System.Windows.Forms.CheckBox();
            this.cbInheritance1 = new System.Windows.Forms.ComboBox();
            this.gbChild = new System.Windows.Forms.GroupBox();
            this.chbConstrained2 = new System.Windows.Forms.CheckBox();
            this.tbName2 = new System.Windows.Forms.TextBox();
            this.cbClass2 = new System.Windows.Forms.ComboBox();
            this.cbAccessChild = new System.Windows.Forms.ComboBox();
            this.checkGenerateChild = new System.Windows.Forms.CheckBox();
            this.cbInheritance2 = new System.Windows.Forms.ComboBox();
            this.cbCardinality = new System.Windows.Forms.ComboBox();
            this.lbCardinality = new System.Windows.Forms.Label();
            this.manyToManyFrame = new DataAccessManyToManyAssociationMapFrame();
            lbAccess1 = new System.Windows.Forms.Label();
            lbInheritance1 = new System.Windows.Forms.Label();
            lbClass1 = new System.Windows.Forms.Label();
            lbAccess2 = new System.Windows.Forms.Label();
            lbInheritance2 = new System.Windows.Forms.Label();
            lbClass2 = new System.Windows.Forms.Label();
            lbName2 = new System.Windows.Forms.Label();
            lbName1 = new System.Windows.Forms.Label();
            this.gbParent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bsAssociation)).BeginInit();
            this.gbChild.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkAddForeignProperties
            // 
            this.chkAddForeignProperties.Location = new System.Drawing.Point(10, 231);
            // 
            // dgViewProperties
            // 
            this.dgViewProperties.Size = new System.Drawing.Size(531, 134);
            // 
            // lbAccess1
            // 
            lbAccess1.AutoSize = true;
            lbAccess1.Location = new System.Drawing.Point(10, 48);
            lbAccess1.Name = "lbAccess1";
            lbAccess1.Size = new System.Drawing.Size(44, 13);
            lbAccess1.TabIndex = 2;
            lbAccess1.Text = "&Access:";
            // 
            // lbInheritance1
            // 
            lbInheritance1.AutoSize = true;
            lbInheritance1.Location = new System.Drawing.Point(10, 75);
            lbInheritance1.Name = "lbInheritance1";
            lbInheritance1.Size = new System.Drawing.Size(49, 13);
            lbInheritance1.TabIndex = 4;
            lbInheritance1.Text = "&Modifier:";
            // 
            // lbClass1
            // 
            lbClass1.AutoSize = true;
            lbClass1.Location = new System.Drawing.Point(10, 21);
            lbClass1.Name = "lbClass1";
            lbClass1.Size = new System.Drawing.Size(78, 13);
            lbClass1.TabIndex = 0;
            lbClass1.Text = "Relation &Class:";
            // 
            // lbAccess2
            // 
            lbAccess2.AutoSize = true;
            lbAccess2.Location = new System.Drawing.Point(10, 48);
            lbAccess2.Name = "lbAccess2";
            lbAccess2.Size = new System.Drawing.Size(44, 13);
            lbAccess2.TabIndex = 2;
            lbAccess2.Text = "&Access:";
            // 
            // lbInheritance2
            // 
            lbInheritance2.AutoSize = true;
            lbInheritance2.Location = new System.Drawing.Point(10, 75);
            lbInheritance2.Name = "lbInheritance2";
            lbInheritance2.Size = new System.Drawing.Size(49, 13);
            lbInheritance2.TabIndex = 4;
            lbInheritance2.Text = "&Modifier:";
            // 
            // lbClass2
            // 
            lbClass2.AutoSize = true;
            lbClass2.Location = new System.Drawing.Point(10, 21);
            lbClass2.Name = "lbClass2";
            lbClass2.Size = new System.Drawing.Size(78, 13);
            lbClass2.TabIndex = 0;
            lbClass2.Text = "Relation &Class:";
            // 
            // lbName2
            // 
            lbName2.AutoSize = true;
            lbName2.Location = new System.Drawing.Point(10, 102);
            lbName2.Name = "lbName2";
            lbName2.Size = new System.Drawing.Size(38, 13);
            lbName2.TabIndex = 6;
            lbName2.Text = "&Name:";
            // 
            // lbName1
            // 
            lbName1.AutoSize = true;
            lbName1.Location = new System.Drawing.Point(10, 102);
            lbName1.Name = "lbName1";
            lbName1.Size = new System.Drawing.Size(38, 13);
            lbName1.TabIndex = 6;
            lbName1.Text = "&Name:";
            // 
            // gbParent
            // 
            this.gbParent.Controls.Add(lbName1);
            this.gbParent.Controls.Add(this.tbName1);
            this.gbParent.Controls.Add(this.cbClassParent);
            this.gbParent.Controls.Add(lbAccess1);
            this.gbParent.Controls.Add(this.cbAccessParent);
            this.gbParent.Controls.Add(this.checkGenerateParent);
            this.gbParent.Controls.Add(lbInheritance1);
            this.gbParent.Controls.Add(this.cbInheritance1);
            this.gbParent.Controls.Add(lbClass1);
            this.gbParent.Controls.Add(this.chbConstrained1);
            this.gbParent.Location = new System.Drawing.Point(10, 41);
            this.gbParent.Name = "gbParent";
            this.gbParent.Size = new System.Drawing.Size(261, 174);
            this.gbParent.TabIndex = 4;
            this.gbParent.TabStop = false;
            this.gbParent.Text = "End &1";
            // 
            // chbConstrained1
            // 
            this.chbConstrained1.Location = new System.Drawing.Point(102, 152);
            this.chbConstrained1.Name = "chbConstrained1";
            this.chbConstrained1.DataBindings.Add(new System.Windows.Forms.Binding("Checked",
                    this.bsAssociation, "Parent.Constrained", true));
            this.chbConstrained1.Size = new System.Drawing.Size(145, 17);
            this.chbConstrained1.TabIndex = 9;
            this.chbConstrained1.Text = "C&onstrained";
            this.chbConstrained1.UseVisualStyleBackColor = true;
            this.chbConstrained1.CheckedChanged += new System.EventHandler(this.chbConstrained_CheckedChanged);
            // 
            // tbName1
            // 
            this.tbName1.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbName1.DataBindings.Add(new System.Windows.Forms.Binding("Text",
                    this.bsAssociation, "Parent.Name", true));
            this.tbName1.Location = new System.Drawing.Point(102, 99);
            this.tbName1.Name = "tbName1";
            this.tbName1.Size = new System.Drawing.Size(145, 21);
            this.tbName1.TabIndex = 7;
            this.tbName1.Leave += new EventHandler(this.tbName_Leave);
            // 
            // bsAssociation
            // 
            this.bsAssociation.DataSource = typeof(DataAccessAssociation);
            // 
            // cbClassParent
            // 
            this.cbClassParent.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbClassParent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbClassParent.Location = new System.Drawing.Point(102, 18);
            this.cbClassParent.Name = "cbClass1";
            this.cbClassParent.Size = new System.Drawing.Size(145, 21);
            this.cbClassParent.Sorted = true;
            this.cbClassParent.TabIndex = 1;
            this.cbClassParent.SelectedIndexChanged += new System.EventHandler(this.cbClass1_SelectedIndexChanged);
            // 
            // cbAccessParent
            // 
            this.cbAccessParent.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAccessParent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAccessParent.Location = new System.Drawing.Point(102, 45);
            this.cbAccessParent.Name = "cbAccess1";
            this.cbAccessParent.Size = new System.Drawing.Size(145, 21);
            this.cbAccessParent.TabIndex = 3;
            // 
            // checkGenerateParent
            // 
            this.checkGenerateParent.Checked = true;
            this.checkGenerateParent.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkGenerateParent.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsAssociation, "Parent.Generate", true));
            this.checkGenerateParent.Location = new System.Drawing.Point(102, 126);
            this.checkGenerateParent.Name = "checkGenerate1";
            this.checkGenerateParent.Size = new System.Drawing.Size(155, 24);
            this.checkGenerateParent.TabIndex = 8;
            this.checkGenerateParent.Text = "&Generate related property";
            this.checkGenerateParent.UseVisualStyleBackColor = true;
            this.checkGenerateParent.CheckedChanged += new System.EventHandler(this.CheckGenerate_CheckedChanged);
            // 
            // cbInheritance1
            // 
            this.cbInheritance1.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbInheritance1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbInheritance1.Location = new System.Drawing.Point(102, 72);
            this.cbInheritance1.Name = "cbInheritance1";
            this.cbInheritance1.Size = new System.Drawing.Size(145, 21);
            this.cbInheritance1.TabIndex = 5;
            // 
            // gbChild
            // 
            this.gbChild.Controls.Add(lbName2);
            this.gbChild.Controls.Add(this.tbName2);
            this.gbChild.Controls.Add(this.cbClass2);
            this.gbChild.Controls.Add(lbAccess2);
            this.gbChild.Controls.Add(this.cbAccessChild);
            this.gbChild.Controls.Add(this.checkGenerateChild);
            this.gbChild.Controls.Add(lbInheritance2);
            this.gbChild.Controls.Add(this.cbInheritance2);
            this.gbChild.Controls.Add(lbClass2);
            this.gbChild.Controls.Add(this.chbConstrained2);
            this.gbChild.Location = new System.Drawing.Point(281, 41);
            this.gbChild.Name = "gbChild";
            this.gbChild.Size = new System.Drawing.Size(261, 174);
            this.gbChild.TabIndex = 5;
            this.gbChild.TabStop = false;
            this.gbChild.Text = "End &2";
            // 
            // chbConstrained2
            // 
            this.chbConstrained2.Location = new System.Drawing.Point(102, 152);
            this.chbConstrained2.Name = "chbConstrained2";
            this.chbConstrained2.DataBindings.Add(new System.Windows.Forms.Binding("Checked",
                    this.bsAssociation, "Child.Constrained", true));
            this.chbConstrained2.Size = new System.Drawing.Size(145, 17);
            this.chbConstrained2.TabIndex = 9;
            this.chbConstrained2.Text = "C&onstrained";
            this.chbConstrained2.UseVisualStyleBackColor = true;
            this.chbConstrained2.CheckedChanged += new System.EventHandler(this.chbConstrained_CheckedChanged);
            // 
            // tbName2
            // 
            this.tbName2.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbName2.DataBindings.Add(new System.Windows.Forms.Binding("Text",
                    this.bsAssociation, "Child.Name", true));
            this.tbName2.Location = new System.Drawing.Point(102, 99);
            this.tbName2.Name = "tbName2";
            this.tbName2.Size = new System.Drawing.Size(145, 21);
            this.tbName2.TabIndex = 7;
            this.tbName2.Leave += new EventHandler(this.tbName_Leave);
            // 
            // cbClass2
            // 
            this.cbClass2.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbClass2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbClass2.Location = new System.Drawing.Point(102, 18);
            this.cbClass2.Name = "cbClass2";
            this.cbClass2.Size = new System.Drawing.Size(145, 21);
            this.cbClass2.Sorted = true;
            this.cbClass2.TabIndex = 1;
            this.cbClass2.SelectedIndexChanged += new System.EventHandler(this.cbClass2_SelectedIndexChanged);
            // 
            // cbAccessChild
            // 
            this.cbAccessChild.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAccessChild.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAccessChild.Location = new System.Drawing.Point(102, 45);
            this.cbAccessChild.Name = "cbAccess2";
            this.cbAccessChild.Size = new System.Drawing.Size(145, 21);
            this.cbAccessChild.TabIndex = 3;
            // 
            // checkGenerateChild
            // 
            this.checkGenerateChild.Checked = true;
            this.checkGenerateChild.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkGenerateChild.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsAssociation, "Child.Generate", true));
            this.checkGenerateChild.Location = new System.Drawing.Point(102, 126);
            this.checkGenerateChild.Name = "checkGenerate2";
            this.checkGenerateChild.Size = new System.Drawing.Size(155, 24);
            this.checkGenerateChild.TabIndex = 8;
            this.checkGenerateChild.Text = "&Generate related property";
            this.checkGenerateChild.UseVisualStyleBackColor = true;
            this.checkGenerateChild.CheckedChanged += new System.EventHandler(this.CheckGenerate_CheckedChanged);
            // 
            // cbInheritance2
            // 
            this.cbInheritance2.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbInheritance2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbInheritance2.Location = new System.Drawing.Point(102, 72);
            this.cbInheritance2.Name = "cbInheritance2";
            this.cbInheritance2.Size = new System.Drawing.Size(145, 21);
            this.cbInheritance2.TabIndex = 5;
            // 
            // cbCardinality
            // 
            this.cbCardinality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCardinality.FormattingEnabled = true;
            this.cbCardinality.Location = new System.Drawing.Point(92, 10);
            this.cbCardinality.Name = "cbCardinality";
            this.cbCardinality.Size = new System.Drawing.Size(179, 21);
            this.cbCardinality.TabIndex = 1;
            // 
            // lbCardinality
            // 
            this.lbCardinality.AutoSize = true;
            this.lbCardinality.Location = new System.Drawing.Point(10, 13);
            this.lbCardinality.Name = "lbCardinality";
            this.lbCardinality.Size = new System.Drawing.Size(62, 13);
            this.lbCardinality.TabIndex = 0;
            this.lbCardinality.Text = "Car&dinality:";
            // 
            // manyToManyFrame
            // 
            this.manyToManyFrame.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.manyToManyFrame.Location = new System.Drawing.Point(0, 231);
            this.manyToManyFrame.ModifiedAssociation = null;
            this.manyToManyFrame.Name = "manyToManyFrame";
            this.manyToManyFrame.Size = new System.Drawing.Size(551, 153);
            this.manyToManyFrame.TabIndex = 9;
            this.manyToManyFrame.Visible = false;
            // 
            // DataAccessAssociationFrame
            // 
            this.Controls.Add(this.lbCardinality);
            this.Controls.Add(this.cbCardinality);
            this.Controls.Add(this.gbChild);
            this.Controls.Add(this.gbParent);
            this.Controls.Add(this.manyToManyFrame);
            this.MinimumSize = new System.Drawing.Size(555, 376);
            this.Name = "DataAccessAssociationFrame";
            this.Size = new System.Drawing.Size(555, 399);
            this.Resize += new System.EventHandler(this.DataAccessAssociationFrame_Resize);
            this.Controls.SetChildIndex(this.gbParent, 0);
            this.Controls.SetChildIndex(this.gbChild, 0);
            this.Controls.SetChildIndex(this.cbCardinality, 0);
            this.Controls.SetChildIndex(this.lbCardinality, 0);
            this.Controls.SetChildIndex(this.manyToManyFrame, 0);
            this.gbParent.ResumeLayout(false);
            this.gbParent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bsAssociation)).EndInit();
            this.gbChild.ResumeLayout(false);
            this.gbChild.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
