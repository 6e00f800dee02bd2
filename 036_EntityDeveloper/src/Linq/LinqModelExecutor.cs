/*
 * Prepares and runs LINQ queries against a model by code execution. For object queries it builds a
 * LinqQueryInvoker. When the model uses an XML mapping file, it writes that mapping to a temporary
 * file, embeds the file in the compiled assembly and deletes it afterwards. PrepareAssembly sets
 * tmpMappingFilePath and UnPrepare deletes the file and clears the field, so each run should pair
 * the two calls.
 */
namespace EntityDeveloper.Linq
{
  using System;
  using System.CodeDom.Compiler;
  using System.IO;

  using Devart.Common;
  using EntityDeveloper.Linq.Serialization;
  using System.Text;

  public abstract class LinqModelExecutor : ModelQueryExecutor
  {
    public LinqModelExecutor(ContextModel contextModel)
      : base(contextModel)
    {
    }

    public new LinqContextModel Model
    {
      get
      {
        return (LinqContextModel)base.Model;
      }
    }

    protected override QueryInvoker CreateQueryInvokerCoder(string query, QueryType queryType, ModelExecutionBehaviour executionBehavior)
    {
      // Only code execution is supported, and any other behaviour throws before the query type is
      // examined.
      if (executionBehavior != ModelExecutionBehaviour.CodeExecution)
        throw new InvalidOperationException("Unexpected ModelExecutionBehaviour.");
      switch (queryType)
      {
        case QueryType.ObjectQuery:
          // Falls back to the model name when no context namespace is set.
          string @namespace = string.IsNullOrEmpty(Model.ContextNamespace) ? Model.Name : Model.ContextNamespace;
          string constructorParameter = this.GetBaseConstrictorParameter();
          // The same constructor parameter string is passed for both constructor arguments.
          return new LinqQueryInvoker(query, executionBehavior, @namespace, Model.Name, constructorParameter, constructorParameter);
        case QueryType.ESqlQuery:
          throw new EDApplicationException("LINQ model is not support ESQL query.");
        default:
          return null;
      }
    }

    protected abstract string GetBaseConstrictorParameter();
    private string tmpMappingFilePath;

    protected override void PrepareAssembly(CompilerParameters options, QueryType queryType)
    {
      if (Model.Settings.MappingMode == LinqModelMappingMode.XmlMappingFile)
      {
        // The path is fixed, so each run overwrites the previous file.
        tmpMappingFilePath = Path.Combine(Path.GetTempPath(), "DataContext.xml");
        var mappingText = ((LinqModelSerializer)Services.GetModelSerializer(Model)).GetXmlMappingText();
        File.WriteAllText(tmpMappingFilePath, mappingText, Encoding.UTF8);
        options.EmbeddedResources.Add(tmpMappingFilePath);
      }
    }

    protected override void UnPrepare(string query, QueryType queryType)
    {
      if (!string.IsNullOrEmpty(tmpMappingFilePath) && File.Exists(tmpMappingFilePath))
        File.Delete(tmpMappingFilePath);
      tmpMappingFilePath = null;
    }

    protected override string GetExecutesSQL(object queryObject)
    {
      return queryObject.ToString();
    }
  }
}
