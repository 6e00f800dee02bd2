using System.Collections.Generic;

namespace EntityDeveloper.NetShell
{
  // The objects of a model that a search looks through: types with their members, associations
  // and methods with their parameters, parents before their children.
  public class SearchTargetProvider
  {
    private readonly ContextModel model;

    public SearchTargetProvider(ContextModel contextModel)
    {
      model = contextModel;
    }

    public ContextModel Model
    {
      get { return model; }
    }

    public ICollection<ModelObjectBase> SearchTargets
    {
      // A new list is built on every read, so it follows the current model, and changing the list
      // does not touch the model.
      get { return GetSearchTargets(model); }
    }

    /// <summary>
    /// The order is classes, complex types, enum types with their members, associations, then
    /// methods with their parameters; each parent comes directly before its children.
    /// </summary>
    protected virtual ICollection<ModelObjectBase> GetSearchTargets(ContextModel contextModel)
    {
      List<ModelObjectBase> targets = new List<ModelObjectBase>();
      foreach (Class cls in contextModel.Classes)
        AddType(targets, cls);
      foreach (ComplexType complexType in contextModel.ComplexTypes)
        AddType(targets, complexType);
      foreach (EnumType enumType in contextModel.EnumTypes)
      {
        targets.Add(enumType);
        foreach (EnumTypeMember member in enumType.Members)
          targets.Add(member);
      }
      foreach (Association association in contextModel.Associations)
        targets.Add(association);
      foreach (Method method in contextModel.Methods)
      {
        targets.Add(method);
        foreach (MethodParameter parameter in method.Parameters)
          targets.Add(parameter);
      }
      return targets;
    }

    private static void AddType(List<ModelObjectBase> targets, BaseClass cls)
    {
      // Properties come before relation properties.
      targets.Add(cls);
      foreach (Property property in cls.Properties)
        targets.Add(property);
      foreach (RelationProperty relationProperty in cls.RelationProperties)
        targets.Add(relationProperty);
    }
  }
}
