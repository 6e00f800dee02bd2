/*
 * Models one end of an entity association as an editable role member: its role name, multiplicity,
 * getter and setter access, and the inheritance modifier used when code is generated. The
 * constructor sets getter and setter access to Public and the modifier to New, matching the
 * DefaultValue attributes that property grids read. Each setter that raises notifications first
 * compares the new value with the current one, so SendPropertyChanging and SendPropertyChanged
 * fire only on a real change. FindStorageColumn resolves the storage column for a parent property
 * by choosing a class mapping and then walking up the relation class's base classes.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;

using Devart.ObjectModel;
using Devart.Common;

using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EntityFramework {
  [TypeConverter(typeof(ExpandableObjectConverter))]
  [DataContract(IsReference = true)]
  public class EntityRelationProperty : RelationProperty {
    /// <summary>
    /// These defaults match the DefaultValue attributes on Getter, Setter and InheritanceModifier,
    /// so a new role shows those values as unchanged and resettable in a property grid.
    /// </summary>
    public EntityRelationProperty(EntityAssociation association)
      : base(association) {
      getterValue = MemberAccess.Public;
      setterValue = MemberAccess.Public;
      inheritanceModifier = MemberInheritanceModifier.New;
    }

    /// <summary>
    /// The property is redeclared with new only to attach a DefaultValue of New; reads and writes
    /// go straight to the base property.
    /// </summary>
    [DefaultValue(MemberInheritanceModifier.New)]
    public new MemberInheritanceModifier InheritanceModifier {
      get { return base.InheritanceModifier; }
      set { base.InheritanceModifier = value; }
    }

    /// <summary>
    /// Backed by the base's generate field; notifications fire only when the value actually
    /// changes.
    /// </summary>
    public override bool Generate {
      get { return generate; }
      set {
        if (Generate != value) {
          SendPropertyChanging("Generate");
          generate = value;
          SendPropertyChanged("Generate");
        }
      }
    }

    [Browsable(false)]
    public new Class ParentClass {
      // This is a hard cast, so it throws if the base holds a parent that is not a Class.
      get { return (Class)base.ParentClass; }
    }

    [Browsable(false)]
    public new Class RelationClass {
      get { return (Class)base.RelationClass; }
      set { base.RelationClass = value; }
    }

    /// <summary>
    /// Repaint makes the property grid redraw the other rows after the multiplicity changes.
    /// </summary>
    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public override Multiplicity Multiplicity {
      get { return  base.Multiplicity; }
      set {  base.Multiplicity = value; }
    }

    [Category("General")]
    [DisplayName("Role")]
    [Description("Determines the entity role member for this end of the association.")]
    public override string Name {
      get { return base.Name; }
      set { base.Name = value; }
    }

    [RefreshProperties(RefreshProperties.Repaint)]
    [Category("Code Generation")]
    [Browsable(true)]
    [DisplayName("Getter")]
    [Description("Determines access for the property Getter.")]
    [DefaultValue(MemberAccess.Public)]
    public MemberAccess Getter {
      get { return getterValue; }
      set {
        if (getterValue != value) {
          SendPropertyChanging("Getter");
          getterValue = value;
          SendPropertyChanged("Getter");
        }
      }
    }

    [Description("Determines access for the property Setter.")]
    [Browsable(true)]
    [Category("Code Generation")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DisplayName("Setter")]
    [DefaultValue(MemberAccess.Public)]
    public MemberAccess Setter {
      get { return setterValue; }
      set {
        if (setterValue != value) {
          SendPropertyChanging("Setter");
          setterValue = value;
          SendPropertyChanged("Setter");
        }
      }
    }

    /// <summary>
    /// A name starting with an underscore is rejected here, so "_orders" throws while "Orders" goes
    /// on to the base check. A null name skips this test and is left to the base.
    /// </summary>
    public override void ValidateName(string name) {
      if (name != null && name.StartsWith("_")) {
        throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "Name"));
      }
      base.ValidateName(name);
    }

    public override string ToString() {
      // Produces the role name followed by the converter's multiplicity text in parentheses.
      return Name + " (" + MultiplicityConverter.ToString(Multiplicity) + ")";
    }

    /// <summary>
    /// Uses the parent class's own mapping when the parent inherits by table-per-type directly from
    /// the relation class. Otherwise it uses the relation class's mapping. If no column is found,
    /// it tries each base class of RelationClass from nearest to farthest. It returns the first
    /// hit, or null when none of them has one.
    /// </summary>
    internal EntityDeveloper.EntityFramework.Storage.StorageColumn FindStorageColumn(EntityProperty parentProperty) {
      EntityDeveloper.EntityFramework.Mapping.EntityClassMapping classMapping;
      if (ParentClass.BaseInheritance != null && ParentClass.BaseInheritance.Type == InheritanceType.TPT && ParentClass.BaseInheritance.BaseClass == RelationClass) {
        classMapping = ((EntityClass)ParentClass).ClassMapping;
      }
      else {
        classMapping = ((EntityClass)RelationClass).ClassMapping;
      }
      EntityDeveloper.EntityFramework.Storage.StorageColumn storageColumn = parentProperty.GetStorageColumn(classMapping);
      // The fallback walk always starts from RelationClass's base, even when the parent class's
      // mapping was the one tried first.
      if (storageColumn == null) {
        EntityClass baseClass = RelationClass.BaseClass as EntityClass;
        while (baseClass != null) {
          // Try to find storage column in parent classes which can be mapped when applying table per-type inheritance.
          storageColumn = parentProperty.GetStorageColumn(baseClass.ClassMapping);
          if (storageColumn != null) {
            return storageColumn;
          }
          baseClass = baseClass.BaseClass as EntityClass;
        }
      }
      return storageColumn;
    }

    /// <summary>
    /// Both access fields are DataMember, so they are serialized with the role. roleName has no
    /// DataMember and is not serialized.
    /// </summary>
    [DataMember]
    MemberAccess getterValue;
    [DataMember]
    MemberAccess setterValue;
    string roleName;

    [Browsable(false)]
    internal string RoleName {
      get { return roleName; }
      set { roleName = value; }
    }
  }
}
