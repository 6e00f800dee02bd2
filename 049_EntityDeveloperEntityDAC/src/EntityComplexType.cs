/*
 * Extends the base complex type for this model. It validates with EntityDacValidator, and when a
 * property is removed it also strips that property from the insert, update and delete method
 * mappings of each class in the model that has a method set. Access, Namespace and Attributes are
 * re-declared with Browsable(false), which hides them from the property grid while still
 * forwarding to the base.
 */
#region Using Directives

using System.ComponentModel;

using System.Runtime.Serialization;

#endregion

namespace EntityDeveloper.EntityDAC {

  [DataContract(IsReference = true)]
  public class EntityComplexType : ComplexType {

    public EntityComplexType() { }

    protected override EntityDeveloper.Validator CreateValidator() {
      return new EntityDacValidator(this);
    }

    /// <summary>
    /// Base removal runs first. If it reports failure, no mapping is touched and false is returned.
    /// </summary>
    public override bool RemoveProperty(Property property) {
      if (!base.RemoveProperty(property))
        return false;
      if (Model != null) {
        foreach (EntityClass cla in Model.Classes) {
          if (cla.InsertMethodMapping.Method != null)
            cla.InsertMethodMapping.RemoveProperty((EntityProperty)property);
          if (cla.UpdateMethodMapping.Method != null)
            cla.UpdateMethodMapping.RemoveProperty((EntityProperty)property);
          if (cla.DeleteMethodMapping.Method != null)
            cla.DeleteMethodMapping.RemoveProperty((EntityProperty)property);
        }
      }
      return true;
    }

    [Browsable(false)]
    public new ClassAccess Access {
      get { return base.Access; }
      set { base.Access = value; }
    }

    [Browsable(false)]
    public new string Namespace {
      get { return base.Namespace; }
      set { base.Namespace = value; }
    }

    [Browsable(false)]
    public new System.Collections.ObjectModel.Collection<EntityDeveloper.AttributeValue> Attributes {
      get { return base.Attributes; }
    }

  }

}
