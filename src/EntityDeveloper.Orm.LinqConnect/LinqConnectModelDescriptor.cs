using EntityDeveloper.Linq.Serialization;
using EntityDeveloper.Linq.UpdatingServices;
using EntityDeveloper.ModelServices;
using EntityDeveloper.UpdatingServices;

namespace EntityDeveloper.Linq
{
  // The LinqConnect ORM (.lqml): the LINQ base with the LinqConnect model, its serializer,
  // dialogs, database-first builder, model-first mapper and converter (TPT, many-to-many link
  // tables) and query execution.
  public class LinqConnectModelDescriptor : LinqModelDescriptor
  {
    public override string OrmDescription
    {
      get { return "Devart LinqConnect"; }
    }

    public override IOrmUsageInfo OrmEvalInfo
    {
      get { return LinqConnectProvider.Instance; }
    }

    protected override ContextModel CreateContextModelInstance()
    {
      return new LinqConnectContextModel();
    }

    protected override ModelDialogProvider CreateDialogProvider()
    {
      return new DialogProvider();
    }

    protected override EntityDeveloper.Serialization.ModelSerializer CreateModelSerializer()
    {
      return new LinqConnectModelSerializer();
    }

    protected override ModelBuilder CreateModelBuilder(ContextModel contextModel)
    {
      return new LinqConnectModelBuilder(contextModel);
    }

    protected override SchemaModelServices CreateModelServices(ContextModel contextModel)
    {
      return new LinqConnectModelServices(contextModel);
    }

    protected override ModelQueryExecutorService CreateQueryExecutorService()
    {
      return new LinqModelQueryExecutorService();
    }

    public override ModelMapper CreateModelMapper(ContextModel contextModel)
    {
      return new LinqConnectModelMapper((LinqConnectContextModel)contextModel);
    }

    public override ModelToDbObjectConverterBase CreateModelToDbObjectConverter(ContextModel model)
    {
      return new LinqConnectModelToDbObjectConverter(model);
    }

    public override bool IsTptSupported(ContextModel model)
    {
      return true;
    }
  }
}
