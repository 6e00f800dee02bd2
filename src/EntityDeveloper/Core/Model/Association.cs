using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  // A relation between two classes; Parent is the principal end, Child the dependent one.
  [DataContract(IsReference = true)]
  public abstract class Association : AttributedModelObject, IReferentialConstraint
  {
    [DataMember] protected RelationProperty parent;
    [DataMember] protected RelationProperty child;

    protected Association()
    {
      parent = CreateRelationProperty();
      parent.Association = this;
      child = CreateRelationProperty();
      child.Association = this;
    }

    protected virtual RelationProperty CreateRelationProperty()
    {
      return new RelationProperty();
    }

    [Browsable(false)]
    public RelationProperty Parent { get { return parent; } }

    [Browsable(false)]
    public RelationProperty Child { get { return child; } }

    IReferentialConstraintNode IReferentialConstraint.Parent { get { return parent; } }

    IReferentialConstraintNode IReferentialConstraint.Child { get { return child; } }

    [Browsable(false)]
    public virtual bool Enabled
    {
      get { return parent.Properties.Count > 0 && parent.Properties.Count == child.Properties.Count; }
    }

    // Problems that make the association invalid; validator is true when called from the model
    // validator, checkProperties when the key properties are to be checked too.
    public virtual List<string> CheckAssociation(bool validator, bool checkProperties)
    {
      List<string> result = new List<string>();
      if (parent.RelationClass == null || child.RelationClass == null)
        result.Add(string.Format("Association '{0}' must have both ends set.", Name));
      if (checkProperties && parent.Properties.Count != child.Properties.Count)
        result.Add(string.Format("Association '{0}' has different numbers of parent and child properties.", Name));
      return result;
    }

    public List<string> CheckAssociation(bool validator)
    {
      return CheckAssociation(validator, true);
    }

    public virtual List<string> GetWarnings()
    {
      return new List<string>();
    }

    // Called before the association leaves the model. Its ends are derived from the model's
    // associations and go with it; an ORM drops here what else refers to them (mappings).
    public virtual void RemoveRelationProperties()
    {
    }

    public virtual bool CanBeConvertedToInheritance()
    {
      return parent.Multiplicity == Multiplicity.One && child.Multiplicity == Multiplicity.ZeroOrOne
        && parent.RelationClass is Class && child.RelationClass is Class && parent.RelationClass != child.RelationClass;
    }
  }
}
