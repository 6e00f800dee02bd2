using System.Collections.Generic;
using System.Linq;
using Devart.ObjectModel;

namespace EntityDeveloper
{
  // The object-model services of one model: its Oids, its delete action and its walker.
  public class SchemaModelServices : IDomainServices
  {
    private readonly IOidProvider oidProvider;
    private readonly IActionService actionService;

    public SchemaModelServices(ContextModel contextModel)
    {
      oidProvider = CreateOidProvider(contextModel);
      actionService = new SchemaModelActionService(contextModel);
    }

    public IOidProvider OidProvider
    {
      get { return oidProvider; }
    }

    public IActionService ActionService
    {
      get { return actionService; }
    }

    // A new walker each call, so event handlers attached by one caller do not reach another.
    public virtual IWalker CreateWalker()
    {
      return new SchemaModelWalker();
    }

    // An ORM gives its own provider, which names the ORM's element types.
    protected virtual SchemaModelOIDProvider CreateOidProvider(ContextModel contextModel)
    {
      return new SchemaModelOIDProvider(contextModel);
    }
  }

  // Oids of the elements of one model. An Oid keeps its element through a weak reference; once
  // that is gone (the element was deleted and restored by undo, or the Oid was read from a stored
  // diagram) the element is found again by its type name and Guid.
  public class SchemaModelOIDProvider : IOidProvider
  {
    private readonly ContextModel contextModel;

    public SchemaModelOIDProvider(ContextModel contextModel)
    {
      this.contextModel = contextModel;
    }

    public Oid GetOid(object o)
    {
      ModelObjectBase element = o as ModelObjectBase;
      return element != null ? new SchemaModelOID(element) : null;
    }

    public object GetObject(Oid oid)
    {
      if (oid == null)
        return null;
      if (oid.Target == null)
        oid.Target = Elements().FirstOrDefault(e => (e.GetType().ToString() == oid.TypeName || KindTypeName(e) == oid.TypeName) && e.Guid == oid.Path);
      return oid.Target;
    }

    // The type name of an element's kind (an Oid may name the kind instead of the element's own type).
    private string KindTypeName(ModelObjectBase e)
    {
      if (e is Class) return GetClassTypeName();
      if (e is ComplexType) return GetComplexTypeTypeName();
      if (e is EnumType) return GetEnumTypeTypeName();
      if (e is Property) return GetPropertyTypeName();
      if (e is RelationProperty) return GetRelationTypeName();
      if (e is Association) return GetAssociationTypeName();
      if (e is Inheritance) return GetInheritanceTypeName();
      return null;
    }

    protected virtual string GetClassTypeName() { return typeof(Class).ToString(); }
    protected virtual string GetComplexTypeTypeName() { return typeof(ComplexType).ToString(); }
    protected virtual string GetEnumTypeTypeName() { return typeof(EnumType).ToString(); }
    protected virtual string GetPropertyTypeName() { return typeof(Property).ToString(); }
    protected virtual string GetRelationTypeName() { return typeof(RelationProperty).ToString(); }
    protected virtual string GetAssociationTypeName() { return typeof(Association).ToString(); }
    protected virtual string GetInheritanceTypeName() { return typeof(Inheritance).ToString(); }

    private IEnumerable<ModelObjectBase> Elements()
    {
      yield return contextModel;
      foreach (BaseClass cls in contextModel.Classes.OfType<BaseClass>().Concat(contextModel.ComplexTypes))
      {
        yield return cls;
        foreach (Property property in cls.Properties)
          yield return property;
        foreach (RelationProperty relationProperty in cls.RelationProperties)
          yield return relationProperty;
      }
      foreach (EnumType enumType in contextModel.EnumTypes)
      {
        yield return enumType;
        foreach (EnumTypeMember member in enumType.Members)
          yield return member;
      }
      foreach (Association association in contextModel.Associations)
        yield return association;
      foreach (Inheritance inheritance in contextModel.Inheritances)
        yield return inheritance;
    }
  }
}
