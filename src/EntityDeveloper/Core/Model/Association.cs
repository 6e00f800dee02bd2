using System;
using System.Linq;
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
    public virtual RelationProperty Parent { get { return parent; } }

    [Browsable(false)]
    public virtual RelationProperty Child { get { return child; } }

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

    // A name from name that no other association of the model has: name, else name1, name2...
    public string GetValidName(string name)
    {
      string baseName = NamesValidator.GetValidIdentifier(name);
      string result = baseName;
      for (int i = 1; Model != null && Model.Associations.Any(a => a != this && string.Equals(a.Name, result, StringComparison.OrdinalIgnoreCase)); i++)
        result = baseName + i;
      return result;
    }

    // A new association (one not yet in its model) takes its name from its classes, as
    // "Parent_Child", again whenever an end's class changes in the editor.
    public virtual void RefreshNewName()
    {
      if (Model != null && Model.Associations.Contains(this))
        return;
      if (parent.RelationClass == null || child.RelationClass == null)
        return;
      Name = GetValidName(parent.RelationClass.Name + "_" + child.RelationClass.Name);
    }

    public virtual bool CanBeConvertedToInheritance()
    {
      return parent.Multiplicity == Multiplicity.One && child.Multiplicity == Multiplicity.ZeroOrOne
        && parent.RelationClass is Class && child.RelationClass is Class && parent.RelationClass != child.RelationClass;
    }
  }
}
