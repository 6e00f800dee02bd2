/*
 * Edits one inheritance link between two entity classes of a model: its base class, derived class
 * and mapping type. A table-per-hierarchy and a table-per-type subframe sit at the same spot, and
 * only the one matching the chosen type is shown. Assigning ModifiedInheritance fills the base
 * list. Each base selection refills the derived list with classes that cannot form a cycle, and
 * both selections are forwarded to the two subframes. AcceptChanges clears the settings of the
 * type not chosen and writes the ends and type back to the shared inheritance object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Linq;
using EntityDeveloper.EditorDialogs;

namespace EntityDeveloper.EntityDAC.EditorDialogs
{
    public partial class EntityDacInheritanceFrame : BaseDialogFrame
    {
        /// <summary>
        /// The inheritance being edited. The same object is handed to both subframes, so their
        /// AcceptChanges calls write into it too.
        /// </summary>
        private EntityInheritance modifiedInheritance;

        public EntityDacInheritanceFrame()
          : base("Inheritance Editor")
        {
            InitializeComponent();
            this.HelpKeyword = HelpKeywords.EntityDacInheritanceDialog;
            cbInheritenceType.Items.AddRange(new object[] {
                Inheritance.TypeDescriptions[(int)InheritanceType.TablePerHierarchy],
                Inheritance.TypeDescriptions[(int)InheritanceType.TablePerType] });
        }

        public virtual EntityInheritance ModifiedInheritance
        {
            get { return modifiedInheritance; }
            set
            {
                // A null assignment is ignored and leaves the frame showing the previous
                // inheritance.
                if (value == null) return;
                this.modifiedInheritance = value;
                // Set before the base combo is filled and selected below, because selecting a base
                // raises cbBaseClass_SelectedIndexChanged, which passes the new ends to this
                // subframe.
                TPHInheritanceFrame.ModifiedInheritance = modifiedInheritance;
                cbBaseClass.Items.Clear();

                List<EntityClass> classes = new System.Collections.Generic.List<EntityClass>();
                foreach (EntityClass cls in modifiedInheritance.Model.Classes)
                  classes.Add(cls);
                classes.Sort(delegate(EntityClass p1, EntityClass p2) {
                    return p1.Name.CompareTo(p2.Name);
                });

                cbBaseClass.Items.AddRange(classes.ToArray());

                if (modifiedInheritance.BaseClass == null)
                {
                    // With no stored base, the first class in name order is preselected, and the
                    // selection event also fills the derived list; an empty model leaves both
                    // lists empty.
                    if (modifiedInheritance.Model.Classes.Count > 0) { cbBaseClass.SelectedIndex = 0; }
                }
                else
                {
                    // Selecting the base already refills the derived list and preselects the
                    // stored derived class; the next line sets it again explicitly.
                    cbBaseClass.SelectedItem = modifiedInheritance.BaseClass;
                    cbDerivedClass.SelectedItem = modifiedInheritance.DerivedClass;
                }

                this.TPHInheritanceFrame.InitFrame();
                this.TPTInheritanceFrame.ModifiedInheritance = value;
                if (this.ModifiedInheritance.BaseClass != null)
                {
                    this.TPTInheritanceFrame.InitFrame();
                }
                // Selecting the description of the stored type raises
                // cbInheritenceType_SelectedIndexChanged, which makes the matching subframe
                // visible.
                this.cbInheritenceType.SelectedItem = Inheritance.TypeDescriptions[(int)value.Type];
            }
        }

        #region Inheritance Type

        private void cbInheritenceType_SelectedIndexChanged(object sender, EventArgs e)
        {
          // A null or empty selection changes nothing, so whichever subframe was visible stays
          // visible.
          if ((cbInheritenceType.SelectedItem as string) != null && (cbInheritenceType.SelectedItem as string) != string.Empty)
            switch (GetInheritanceType(cbInheritenceType.SelectedItem as string))
            {
              case InheritanceType.TablePerHierarchy :
                this.TPHInheritanceFrame.Visible = true;
                this.TPTInheritanceFrame.Visible = false;
                break;
              case InheritanceType.TablePerType :
                this.TPHInheritanceFrame.Visible = false;
                this.TPTInheritanceFrame.Visible = true;
                break;
              default :
                break;
            }
        }

        private InheritanceType GetInheritanceType(String description)
        {
          if ( description == Inheritance.TypeDescriptions[(int)InheritanceType.TablePerHierarchy])
            return InheritanceType.TablePerHierarchy;
          if (description == Inheritance.TypeDescriptions[(int)InheritanceType.TablePerType])
            return InheritanceType.TablePerType;
          // Text matching neither description, as with no selection, throws instead of falling
          // back to a default type.
          throw new System.NotSupportedException("InheritanceType");
        }

        #endregion

        #region Ok/Cancel

        public override void AcceptChanges()
        {
            // Both ends are checked by combo text before anything is written, so a failed check
            // leaves the inheritance unchanged.
            if (string.IsNullOrEmpty(cbBaseClass.Text))
            {
                throw new EDApplicationException("Base class cannot be empty.");
            }
            if (string.IsNullOrEmpty(cbDerivedClass.Text))
            {
                throw new EDApplicationException("Derived class cannot be empty.");
            }
            // Classes are looked up by name, so with duplicate names the first match in model
            // order wins; a match that is not an EntityClass yields null.
            this.modifiedInheritance.BaseClass = 
              this.modifiedInheritance.Model.Classes.Where<Class>(c => c.Name == cbBaseClass.Text).FirstOrDefault() as EntityClass;
            
            this.modifiedInheritance.DerivedClass =
              this.modifiedInheritance.Model.Classes.Where<Class>(c => c.Name == cbDerivedClass.Text).FirstOrDefault() as EntityClass;

            // The ends are written first, so the shared inheritance already holds them when the
            // subframe accepts; the type is stored only after that.
            AcceptFrameChanges();
            ModifiedInheritance.Type = GetInheritanceType((String)cbInheritenceType.SelectedItem);
        }

        private void AcceptFrameChanges()
        {
            // Settings of the type not chosen are reset before the chosen subframe accepts: TPH
            // drops the TPT column mappings, and TPT drops the default and all discriminator
            // settings.
            switch (GetInheritanceType((String)cbInheritenceType.SelectedItem))
            {
                case InheritanceType.TablePerHierarchy:
                    ModifiedInheritance.TPTColumnMappings.Clear();
                    this.TPHInheritanceFrame.AcceptChanges();
                    break;
                case InheritanceType.TablePerType:
                    this.ModifiedInheritance.InheritanceDefault = null;
                    this.ModifiedInheritance.DiscriminatorProperty = null;
                    this.ModifiedInheritance.BaseClassDiscriminatorValue = null;
                    this.ModifiedInheritance.DerivedClassDiscriminatorValue = null;
                    this.TPTInheritanceFrame.AcceptChanges();
                    break;
                default:
                    throw new System.NotSupportedException("InheritanceType");
            }
        }
        #endregion

        #region Event handlers

        private void cbBaseClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Returns when nothing is selected, so an empty or cleared list neither refills the
            // derived list nor notifies the subframes.
            if (cbBaseClass.SelectedIndex == -1) return;

            FillValidDerivedList();
            this.RefreshFrameWhenBaseClassChanged(cbBaseClass.SelectedItem as EntityClass);
        }

        private void cbDerivedClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.RefreshFrameWhenDerivedClassChanged(cbDerivedClass.SelectedItem as EntityClass);
        }
        #endregion

        #region TPH/TPT Utilities
        /// <summary>
        /// Both subframes are kept in step, whichever one is visible.
        /// </summary>
        protected virtual void RefreshFrameWhenBaseClassChanged(EntityClass cls)
        {
            this.TPHInheritanceFrame.BaseClassChanged(cls);
            this.TPTInheritanceFrame.BaseClassChanged(cls);
        }
        protected virtual void RefreshFrameWhenDerivedClassChanged(EntityClass cls)
        {
            this.TPHInheritanceFrame.DerivedClassChanged(cls);
            this.TPTInheritanceFrame.DerivedClassChanged(cls);
        } 
        #endregion
        private void EntityDacInheritanceFrame_ParentChanged(object sender, EventArgs e)
        {
            // Whenever the frame is placed into a form, that form is given a fixed dialog border.
            Form form = this.Parent?.FindForm();
            if (form != null) { form.FormBorderStyle = FormBorderStyle.FixedDialog; }
        }
        /// <summary>
        /// Rebuilds the derived list for the selected base. A class qualifies when it is not the
        /// base, is not already the derived class of any inheritance in the model, and is not an
        /// ancestor of the base. Example: with B deriving from A, C from B and a standalone D,
        /// choosing C as base offers only D, since B and C are already derived and A is an ancestor
        /// of C.
        /// </summary>
        private void FillValidDerivedList()
        {
            cbDerivedClass.Items.Clear();
            List<EntityClass> lst = new List<EntityClass>();
            EntityClass baseClass = cbBaseClass.SelectedItem as EntityClass;

            if (baseClass == null) return;

            bool added = false;
            foreach (EntityClass cls in modifiedInheritance.Model.Classes)
            {
                if (cls != baseClass)
                {
                    added = false;
                    foreach (EntityInheritance inh in modifiedInheritance.Model.Inheritances)
                    {
                        if (inh.DerivedClass == cls) { added = true; break; }
                    }
                    if (!added)
                    {
                        added = false;
                        EntityInheritance baseInheritance = baseClass.BaseInheritance;
                        // If the base's own parent link is the inheritance being edited, the
                        // ancestor walk is skipped, so the current base of that link stays on
                        // offer.
                        if (baseInheritance != modifiedInheritance)
                        {
                            while (baseInheritance != null)
                            {
                                if (baseInheritance.BaseClass == cls) { added = true; break; }
                                // Climbs one level per pass; the walk ends when a class has no
                                // parent inheritance or the cast to EntityInheritance yields null.
                                baseInheritance = baseInheritance.BaseClass.BaseInheritance as EntityInheritance;
                            }
                        }
                        if (!added) { lst.Add(cls); }
                    }
                }
            }
            // The current derived class is added back if the checks above dropped it, unless it is
            // now the base itself.
            if (modifiedInheritance.DerivedClass != null && modifiedInheritance.DerivedClass != baseClass && !lst.Contains((EntityClass)modifiedInheritance.DerivedClass))
            {
                lst.Add((EntityClass)modifiedInheritance.DerivedClass);
            }

            lst.Sort(delegate(EntityClass p1, EntityClass p2) {
                return p1.Name.CompareTo(p2.Name);
            });
            cbDerivedClass.Items.AddRange(lst.ToArray());

            // The stored derived class is reselected unless it equals the new base; if that leaves
            // nothing selected, the first class in name order is taken, and that selection
            // notifies the subframes.
            cbDerivedClass.SelectedItem = modifiedInheritance.DerivedClass != baseClass ? modifiedInheritance.DerivedClass : null;

            if (cbDerivedClass.SelectedItem == null && cbDerivedClass.Items.Count > 0) { cbDerivedClass.SelectedIndex = 0; }
        }

        /// <summary>
        /// Enables or disables the base and derived controls together; the controls are touched
        /// only when the value actually changes, and the value starts as true.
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

        private void SetEditableInheritanceEnds(bool enabled)
        {
            lbBaseClass.Enabled = enabled;
            cbBaseClass.Enabled = enabled;
            lbDerivedClass.Enabled = enabled;
            cbDerivedClass.Enabled = enabled;
        }

        private bool editableInheritanceEnds = true;

    }
}
