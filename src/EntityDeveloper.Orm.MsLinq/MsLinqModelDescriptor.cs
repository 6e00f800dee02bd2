namespace EntityDeveloper.Linq
{
  // The LINQ to SQL ORM (.dbml, .lqml): the LINQ base with the LINQ to SQL model.
  public class MsLinqModelDescriptor : LinqModelDescriptor
  {
    public override string OrmDescription
    {
      get { return "LINQ to SQL"; }
    }

    public override IOrmUsageInfo OrmEvalInfo
    {
      get { return MsLinqProviderInfo.Instance; }
    }

    protected override ContextModel CreateContextModelInstance()
    {
      return new MsLinqContextModel();
    }
  }
}
