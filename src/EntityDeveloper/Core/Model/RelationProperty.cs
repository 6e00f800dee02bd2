using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  // One end of an association: the class at that end, its multiplicity and the key properties; the
  // class at the other end holds it as its navigation property.
  [DataContract(IsReference = true)]
  public class RelationProperty : AttributedModelObject, IReferentialConstraintNode
  {
    [DataMember] private BaseClass relationClass;
    [DataMember] private Multiplicity multiplicity = Multiplicity.One;
    [DataMember] private Association association;
    [DataMember] private readonly Devart.ObjectModel.ObservableCollection<Property> properties = new Devart.ObjectModel.ObservableCollection<Property>();
    [DataMember] protected bool generate = true;
    [DataMember] protected MemberInheritanceModifier inheritanceModifier = MemberInheritanceModifier.None;
    [DataMember] private string displayName;

    public RelationProperty()
    {
    }

    public RelationProperty(Association association)
    {
      this.association = association;
    }

    [Category("Code Generation")]
    [DisplayName("Inheritance Modifier")]
    public virtual MemberInheritanceModifier InheritanceModifier
    {
      get { return inheritanceModifier; }
      set
      {
        if (inheritanceModifier != value)
        {
          SendPropertyChanging("InheritanceModifier");
          inheritanceModifier = value;
          SendPropertyChanged("InheritanceModifier");
        }
      }
    }

    // The text shown for this end instead of its name; empty when it has none.
    [Category("General")]
    [DisplayName("Display Name")]
    public virtual string DisplayName
    {
      get { return displayName; }
      set
      {
        if (displayName != value)
        {
          SendPropertyChanging("DisplayName");
          displayName = value;
          SendPropertyChanged("DisplayName");
        }
      }
    }

    // A name from name that no other member of the class holding this end has (this end's own
    // name counts as free).
    public string GetValidRelationPropertyName(string name)
    {
      string baseName = NamesValidator.GetValidIdentifier(name);
      string result = baseName;
      for (int i = 1; !string.Equals(result, Name) && (ParentClass != null && !NamesValidator.IsValidPropertyName(ParentClass, result)); i++)
        result = baseName + i;
      return result;
    }

    // The other end of the same association.
    [Browsable(false)]
    public RelationProperty OppositeRelationProperty
    {
      get
      {
        if (association == null)
          return null;
        return association.Parent == this ? association.Child : association.Parent;
      }
    }

    [Browsable(false)]
    public Association Association
    {
      get { return association; }
      set { association = value; }
    }

    [Browsable(false)]
    public override ContextModel Model
    {
      get { return association != null ? association.Model : base.Model; }
      set { base.Model = value; }
    }

    [Browsable(false)]
    public virtual BaseClass RelationClass
    {
      get { return relationClass; }
      set
      {
        if (relationClass != value)
        {
          SendPropertyChanging("RelationClass");
          relationClass = value;
          SendPropertyChanged("RelationClass");
        }
      }
    }

    // Sets the end's class without a change notice, as a serializer does while it reads the model.
    [Browsable(false)]
    public BaseClass InternalRelationClass
    {
      get { return relationClass; }
      set { relationClass = value; }
    }

    // The class that holds this end as its navigation property: the class at the other end (see
    // BaseClass.RelationProperties).
    [Browsable(false)]
    public BaseClass ParentClass
    {
      get { return OppositeRelationProperty != null ? OppositeRelationProperty.RelationClass : null; }
    }

    [Category("General")]
    [DefaultValue(Multiplicity.One)]
    public virtual Multiplicity Multiplicity
    {
      get { return multiplicity; }
      set
      {
        if (multiplicity != value)
        {
          SendPropertyChanging("Multiplicity");
          multiplicity = value;
          SendPropertyChanged("Multiplicity");
        }
      }
    }

    [Category("General")]
    [DefaultValue(true)]
    public virtual bool Generate
    {
      get { return generate; }
      set
      {
        if (generate != value)
        {
          SendPropertyChanging("Generate");
          generate = value;
          SendPropertyChanged("Generate");
        }
      }
    }

    [Browsable(false)]
    public Collection<Property> Properties
    {
      get { return properties; }
    }

    System.Collections.IEnumerable IReferentialConstraintNode.PropertyRefs
    {
      get { return properties; }
    }
  }
}
