/*
 * Represents a constraint between two storage roles, called End 1 and End 2, inside an
 * EntityStorageModel. The constructor creates both roles with this relation as their owner, along
 * with a validator. The validator is not serialized, so it is rebuilt after deserialization.
 * DeleteAction is forced to None when both ends are Many. ConstraintSet follows Name until it is
 * set explicitly. The names of relations and constraint sets must be unique within the owning
 * storage model. The roles are also exposed through IReferentialConstraint.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Devart.Common;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Mapping;
using EntityDeveloper.Storage;
using Devart.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;

namespace EntityDeveloper.EntityFramework.Storage {
  [KnownType(typeof(StorageRole))]
  [DataContract(IsReference = true)]
  [KnownType(typeof(StorageRelationBase))]
  public class StorageRelation : StorageRelationBase, IValidable, IModelAccessor, IReferentialConstraint {

    /// <summary>
    /// A null constraintSetNameInternal means ConstraintSet mirrors Name.
    /// </summary>
    public StorageRelation() {
      constraintSetNameInternal = null;
      parentRole = new StorageRole(this);
      deleteAction = ChangeAction.None;
      childRole = new StorageRole(this);
      constraintValidator = new StorageRelationValidator(this);
    }

    [OnDeserialized]
    private void OnDeserializedHandler(StreamingContext context) {
      constraintValidator = new StorageRelationValidator(this);
    }

    [ReadOnly(true)]
    [DisplayName("End 1")]
    [Description("The End 1 role of the constraint.")]
    [Category("Ends")]
    public StorageRole Parent {
      get { return parentRole; }
    }

    [ReadOnly(true)]
    [DisplayName("End 2")]
    [Description("The End 2 role of the constraint.")]
    [Category("Ends")]
    public StorageRole Child {
      get { return childRole; }
    }

    [Category("General")]
    [Description("The name of the constraint.")]
    [DisplayName("Name")]
    public override string Name {
      get { return base.Name; }
      set { base.Name = value; }
    }

    [TypeConverter(typeof(DeleteActionConverter))]
    [DisplayName("Delete Action")]
    [Category("General")]
    [Description("Specifies an action to be taken when you delete an entity that has a relationship to another entity.")]
    [Editor(typeof(DeleteActionSelectorEditor), typeof(UITypeEditor))]
    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DefaultValue(ChangeAction.None)]
    public ChangeAction DeleteAction {
      // When both ends are Many, the getter reports None whatever value is stored in the field.
      get { return Parent.Multiplicity == Multiplicity.Many && Child.Multiplicity == Multiplicity.Many ? ChangeAction.None : deleteAction; }
      set {
        if (deleteAction != value) {
          // The comparison uses the raw field. On a many-to-many constraint only None may be set;
          // any other value throws before any notification.
          if (value != ChangeAction.None && Parent.Multiplicity == Multiplicity.Many && Child.Multiplicity == Multiplicity.Many) {
            throw new EDApplicationException("Cannot set Delete Action property for Many To Many constraint.");
          }
          SendPropertyChanging("DeleteAction");
          deleteAction = value;
          SendPropertyChanged("DeleteAction");
        }
      }
    }

    /// <summary>
    /// The name must be non-empty. The uniqueness check runs only once the relation belongs to a
    /// storage model.
    /// </summary>
    public override void ValidateName(string name) {
      if (string.IsNullOrEmpty(name)) {
        throw new EDApplicationException(string.Format("The value of the property '{0}' cannot be empty.", "Name"));
      }
      if (StorageModel != null && StorageNames.RelationNameExists(StorageModel, name)) {
        throw new EDApplicationException(string.Format("An item named '{0}' already exists. Please choose a different name.", name));
      }
    }

    [Browsable(false)]
    public new EntityStorageModel StorageModel {
      get { return (EntityStorageModel)base.StorageModel; }
      set { base.StorageModel = value; }
    }

    /// <summary>
    /// Does a linear scan over the effective ConstraintSet of each relation, and null or empty
    /// input returns false. Because ConstraintSet falls back to Name, a value equal to another
    /// relation's name counts as existing.
    /// </summary>
    internal static bool ConstraintSetExists(EntityStorageModel storageModel, string n) {
      if (!string.IsNullOrEmpty(n)) {
        foreach (StorageRelation storageRelation in storageModel.Relations) {
          if (n == storageRelation.ConstraintSet) {
            return true;
          }
        }
      }
      return false;
    }

    [MergableProperty(false)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Category("General")]
    [DisplayName("Constraint Set")]
    [Description("The name of the constraint set that contains the constraint.")]
    [Browsable(true)]
    public string ConstraintSet {
      // Only null falls back to Name; an empty string that has been set is returned as is.
      get { return constraintSetNameInternal == null ? Name : constraintSetNameInternal; }
      set {
        // The comparison is against the effective value. The scan includes this relation, but its
        // own value already differs, so it cannot match itself.
        if (ConstraintSet != value) {
          if (StorageModel != null && ConstraintSetExists(StorageModel, value)) {
            throw new EDApplicationException(string.Format("An item named '{0}' already exists. Please choose a different name.", value));
          }
          SendPropertyChanging("ConstraintSet");
          constraintSetNameInternal = value;
          SendPropertyChanged("ConstraintSet");
        }
      }
    }

    [Browsable(false)]
    ContextModel IModelAccessor.Model {
      // The relation must belong to a storage model, because StorageModel is dereferenced
      // directly.
      get { return StorageModel.EntityContextModel; }
    }

    Validator IValidable.Validator {
      get { return constraintValidator; }
    }

    [Browsable(false)]
    public bool ReferentialConstraintEnabled {
      get {
        // Enabled as soon as either role has at least one column.
        return Parent.Columns.Count > 0 || Child.Columns.Count > 0;
      }
    }

    bool IReferentialConstraint.Enabled {
      get { return ReferentialConstraintEnabled; }
    }

    IReferentialConstraintNode IReferentialConstraint.Child {
      get { return Child; }
    }

    IReferentialConstraintNode IReferentialConstraint.Parent {
      get { return Parent; }
    }

    [DataMember]
    private StorageRole parentRole;
    [DataMember]
    private StorageRole childRole;
    [DataMember]
    private ChangeAction deleteAction;
    [DataMember]
    private string constraintSetNameInternal;
    private Validator constraintValidator;
  }
}
