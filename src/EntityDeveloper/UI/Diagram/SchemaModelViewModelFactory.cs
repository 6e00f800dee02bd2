using Devart.Diagram;
using Devart.ObjectModel;

namespace EntityDeveloper
{
  // Makes the view model that shows a model element on a diagram; null for elements a diagram does
  // not show.
  internal class SchemaModelViewModelFactory : IViewModelFactory
  {
    private static readonly SchemaModelViewModelFactory instance = new SchemaModelViewModelFactory();

    private SchemaModelViewModelFactory()
    {
    }

    public static SchemaModelViewModelFactory Instance
    {
      get { return instance; }
    }

    /// <summary>
    /// RelationProperty is tested before Property, so a RelationProperty that is also a Property
    /// still gets its own view model.
    /// </summary>
    public IModel CreateViewModel(object domainModel, Oid oid, DiagramSyncService syncService)
    {
      if (domainModel is ContextModel)
        return new ContextVwModel(oid);
      if (domainModel is Class)
        return new ClassVwModel(oid);
      if (domainModel is ComplexType)
        return new ComplexTypeVwModel(oid);
      if (domainModel is EnumType)
        return new EnumTypeVwModel(oid);
      if (domainModel is EnumTypeMember)
        return new EnumTypeMemberVwModel(oid);
      if (domainModel is RelationProperty)
        return new RelationPropertyVwModel(oid);
      if (domainModel is Property)
        return new PropertyVwModel(oid);
      Association association = domainModel as Association;
      if (association != null)
        return new AssociationVwModel(oid)
        {
          InModel = syncService.GetViewModel(association.Child.RelationClass),
          OutModel = syncService.GetViewModel(association.Parent.RelationClass)
        };
      Inheritance inheritance = domainModel as Inheritance;
      if (inheritance != null)
        return new InheritanceVwModel(oid)
        {
          InModel = syncService.GetViewModel(inheritance.BaseClass),
          OutModel = syncService.GetViewModel(inheritance.DerivedClass)
        };
      return null;
    }
  }

  // Reads the Oid a view model carries; notes and stamps carry none.
  internal class SchemaModelOidExtractor : IOidExtractor
  {
    private static readonly SchemaModelOidExtractor instance = new SchemaModelOidExtractor();

    private SchemaModelOidExtractor()
    {
    }

    public static SchemaModelOidExtractor Instance
    {
      get { return instance; }
    }

    public Oid ExtractOid(IModel viewModel)
    {
      IOidHolder holder = viewModel as IOidHolder;
      // A view model that is not an IOidHolder gives null.
      return holder != null ? holder.Oid : null;
    }
  }
}
