using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using EntityDeveloper.TemplateEngine;
using Microsoft.CSharp;

namespace EntityDeveloper
{
  // Runs a query against the model's database: the model's code is generated into a temporary
  // folder, compiled together with the query invoker into an assembly, and the invoker is run.
  public abstract class ModelQueryExecutor : IDisposable
  {
    private readonly ContextModel model;
    private string tempFolder;
    private static int executionCount;

    protected ModelQueryExecutor(ContextModel contextModel)
    {
      model = contextModel;
      // A data run: EF Core models have a behaviour of their own, named after the ORM (their
      // executor runs no other).
      ModelDescriptor descriptor = contextModel.GetModelDescriptor();
      ExecutionBehaviour = descriptor != null && descriptor.OrmDescription == "EF Core" ? ModelExecutionBehaviour.EntityFrameworkCore : ModelExecutionBehaviour.DataAndSql;
      // NHibernate runs the query on the model's metadata (its mappings compiled with the query).
      if (descriptor != null && descriptor.OrmDescription == "NHibernate")
        ExecutionBehaviour = ModelExecutionBehaviour.Metadata;
    }

    public ContextModel Model
    {
      get { return model; }
    }

    public string Query { get; set; }

    // Entity Framework runs a text (Entity SQL) query on the context's already open connection and gives its rows
    // as raw objects; its LINQ queries are data runs.
    public QueryType QueryType
    {
      get { return queryType; }
      set
      {
        queryType = value;
        ModelDescriptor descriptor = model.GetModelDescriptor();
        if (descriptor != null && descriptor.OrmDescription == "Entity Framework")
          ExecutionBehaviour = value == QueryType.Text ? ModelExecutionBehaviour.AlreadyOpenRawTypesOnly : ModelExecutionBehaviour.DataAndSql;
      }
    }

    private QueryType queryType;

    public ModelExecutionBehaviour ExecutionBehaviour { get; set; }

    public virtual bool IsModifiedContext
    {
      get { return false; }
    }

    // The context object of the last run: the compiled invoker, which derives from the model's
    // context class (saving changes goes through it); null when the invoker has no instance.
    protected object context;

    // The result object of the last run and the SQL it executed.
    public object Result { get; private set; }

    public static int ExecutionCount
    {
      get { return executionCount; }
    }

    public string ExecutedSql { get; private set; }

    // The name of the assembly the current run compiles: each run's has its own, so the type names
    // its code gives (NHibernate's mappings name "Class, assembly") find this run's types.
    protected string CompiledAssemblyName
    {
      get { return "EdQuery" + executionCount; }
    }

    public void Execute()
    {
      Assembly assembly = Prepare(Query, QueryType);
      try
      {
        Type type = assembly.GetTypes().FirstOrDefault(t => t.GetMethod("Execute", BindingFlags.Public | BindingFlags.Static) != null);
        // An invoker whose Execute is an instance method (NHibernate's) is made and run; the context
        // is what its Context property gives (the session it opened).
        if (type == null)
        {
          type = assembly.GetTypes().First(t => t.GetMethod("Execute", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null) != null && t.GetConstructor(Type.EmptyTypes) != null);
          object invoker = Activator.CreateInstance(type);
          Result = type.GetMethod("Execute", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(invoker, null);
          PropertyInfo contextProperty = type.GetProperty("Context");
          context = contextProperty != null ? contextProperty.GetValue(invoker, null) : invoker;
          ExecutedSql = GetExecutesSQL(Result);
          return;
        }
        // The invoker's static Execute makes an instance and asks it for the result; doing the same
        // here keeps the instance as the context.
        MethodInfo getResult = type.GetMethod(ExecutionBehaviour == ModelExecutionBehaviour.CodeFirstMetadata ? "GetCodeFirstMetadata" : "GetResult",
          BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
        if (getResult != null && type.GetConstructor(Type.EmptyTypes) != null)
        {
          context = Activator.CreateInstance(type);
          Result = getResult.Invoke(context, null);
        }
        else
          Result = type.GetMethod("Execute", BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
        // The SQL the invoker logged where it tells it (GetSql), else what the ORM's executor tells.
        MethodInfo getSql = type.GetMethod("GetSql", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
        ExecutedSql = getSql != null && context != null ? (string)getSql.Invoke(context, null) : GetExecutesSQL(Result);
      }
      finally
      {
        UnPrepare(Query, QueryType);
      }
    }

    // The model the compiled context describes (the EDMX its ORM writes from the code), or null
    // when the ORM's invoker tells none.
    public Stream RetrieveCodeFirstMetadata()
    {
      ExecutionBehaviour = ModelExecutionBehaviour.CodeFirstMetadata;
      Execute();
      return Result as Stream;
    }

    public virtual void SaveChanges(IList<object> addedObjects, IList<object> deletedObjects)
    {
      throw new NotSupportedException("The model doesn't support saving changes.");
    }

    public virtual void Close()
    {
      Result = null;
      IDisposable disposable = context as IDisposable;
      if (disposable != null)
        disposable.Dispose();
      context = null;
    }

    public virtual void Dispose()
    {
      Close();
      if (tempFolder != null && Directory.Exists(tempFolder))
      {
        try { Directory.Delete(tempFolder, true); } catch (IOException) { }
        tempFolder = null;
      }
    }

    // Generates the model code and compiles it with the invoker of the query.
    protected Assembly Prepare(string query, QueryType queryType)
    {
      PreloadRequiredAssemblies();
      System.Threading.Interlocked.Increment(ref executionCount);
      tempFolder = Path.Combine(Path.GetTempPath(), "EdQuery" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(tempFolder);
      CompilerParameters options = new CompilerParameters { GenerateInMemory = false, OutputAssembly = Path.Combine(tempFolder, CompiledAssemblyName + ".dll") };
      PrepareNamespace(model);
      List<OutputFile> files;
      string invokerCode;
      try
      {
        files = InternalPrepare(model);
        // What the ORM prepares for the assembly (the mapping files the invoker's connection names, the
        // references with the providers the invoker registers) comes first.
        PrepareAssembly(options, queryType);
        options.ReferencedAssemblies.AddRange(PrepareReferences().Where(r => !ExcludeReference(r)).ToArray());
        // The invoker names the context as the code of this run does.
        invokerCode = CreateQueryInvokerCoder(query, queryType, ExecutionBehaviour).CreateCode(ModelLanguage.CS);
      }
      finally
      {
        UnPrepareNamespace(model);
      }
      List<string> sources = new List<string>();
      // The template's own output (no file name, blank as the generation drops it) is not compiled.
      // Only code is compiled: the mapping files a template also writes (NHibernate's hbm.xml) are not.
      foreach (OutputFile file in files.Where(f => !string.IsNullOrEmpty(f.FileName) && Path.GetExtension(f.FileName) == ".cs"))
      {
        string path = Path.Combine(tempFolder, Path.GetFileName(file.FileName));
        File.WriteAllText(path, file.Source.ToString());
        sources.Add(path);
      }
      string invokerFile = Path.Combine(tempFolder, "QueryInvoker.cs");
      File.WriteAllText(invokerFile, invokerCode);
      sources.Add(invokerFile);

      // References named by file alone are looked up in the framework folder, and in its facades where the
      // runtime keeps those apart (System.Runtime, System.Collections, ... on Mono).
      string facades = Path.Combine(Path.GetDirectoryName(typeof(object).Assembly.Location), "Facades");
      if (Directory.Exists(facades))
        options.CompilerOptions = "/lib:\"" + facades + "\"";
      options.ReferencedAssemblies.AddRange(files.SelectMany(f => f.References).Distinct().Where(r => !options.ReferencedAssemblies.Contains(r)).ToArray());
      // As a build resolves them: the assemblies the references use, found beside them, are referenced too.
      for (int i = 0; i < options.ReferencedAssemblies.Count; i++)
      {
        string reference = options.ReferencedAssemblies[i];
        if (!Path.IsPathRooted(reference) || !File.Exists(reference))
          continue;
        foreach (AssemblyName used in Assembly.ReflectionOnlyLoadFrom(reference).GetReferencedAssemblies())
        {
          string file = Path.Combine(Path.GetDirectoryName(reference), used.Name + ".dll");
          if (File.Exists(file) && !options.ReferencedAssemblies.Contains(file))
            options.ReferencedAssemblies.Add(file);
        }
      }
      CompilerResults results;
      using (CSharpCodeProvider provider = new CSharpCodeProvider())
        results = provider.CompileAssemblyFromFile(options, sources.ToArray());
      List<string> errors = results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning).Select(e => ValidateError(e.ErrorText)).Where(e => !string.IsNullOrEmpty(e)).ToList();
      if (errors.Count > 0)
        throw new EDApplicationException(string.Join(Environment.NewLine, errors));
      PostBuildAssembly(options.OutputAssembly);
      return Assembly.LoadFrom(options.OutputAssembly);
    }

    protected abstract QueryInvoker CreateQueryInvokerCoder(string query, QueryType queryType, ModelExecutionBehaviour executionBehavior);

    protected abstract string GetExecutesSQL(object queryObject);

    // The files the model's templates in use generate: the code the query runs against.
    protected virtual List<OutputFile> InternalPrepare(ContextModel model)
    {
      ModelActionProvider actions = Services.GetActionProvider(model);
      return ModelActionProvider.TranslateTemplates(model, actions.ImplicitTemplateReferences, model.Settings.Templates.Where(t => t.IsUsed));
    }

    protected virtual List<string> PrepareReferences()
    {
      return new List<string> { "System.dll", "System.Core.dll", "System.Data.dll", "System.Xml.dll", "System.Xml.Linq.dll" };
    }

    protected virtual bool ExcludeReference(string location)
    {
      return string.IsNullOrEmpty(location);
    }

    protected virtual void PreloadRequiredAssemblies()
    {
    }

    protected virtual void PrepareNamespace(ContextModel model)
    {
    }

    protected virtual void UnPrepareNamespace(ContextModel model)
    {
    }

    protected virtual void PrepareAssembly(CompilerParameters options, QueryType queryType)
    {
    }

    protected virtual void PostBuildAssembly(string fileName)
    {
    }

    protected virtual void UnPrepare(string query, QueryType queryType)
    {
    }

    protected virtual string ValidateError(string error)
    {
      return error;
    }
  }
}
