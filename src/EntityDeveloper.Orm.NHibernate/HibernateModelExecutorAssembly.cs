using System.Reflection;

namespace EntityDeveloper.NHibernate
{
  public partial class HibernateModelExecutor
  {
    // The query assembly just compiled from the model: NHibernate asks for it by name (the mappings name it) while the query runs.
    private Assembly compiledAssembly;

    // The mappings handed to NHibernate are written with the invoker's code, before the assembly is
    // compiled: they name the assembly this run compiles.
    protected override void PrepareNamespace(ContextModel model)
    {
      base.PrepareNamespace(model);
      serializer.ReplaceAssembly = compiledAssemblyName = CompiledAssemblyName;
    }

    protected override void PostBuildAssembly(string fileName)
    {
      base.PostBuildAssembly(fileName);
      compiledAssembly = Assembly.LoadFrom(fileName);
    }
  }

  // Complex types are checked by the model validator (HibernateModelValidator); the type itself keeps no own result.
  internal class HibernateComplexTypeValidator : Validator
  {
    public HibernateComplexTypeValidator(IValidable owner)
      : base(owner)
    {
    }

    public override void Finish()
    {
    }
  }
}
