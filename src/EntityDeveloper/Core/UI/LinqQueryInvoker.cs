using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EntityDeveloper
{
  // The code that runs a LINQ query against a model's context (data preview): a class QueryInvoker
  // derived from the context class (so the query names the entity sets directly; its field context
  // is the instance itself), made with the base constructor parameter given per language. Execute returns the query's result; GetSql its
  // SQL where the ORM can tell it; GetCodeFirstMetadata the model the context describes.
  // The ORMs write the bodies of these functions and what the context needs first.
  public class LinqQueryInvoker : QueryInvoker
  {
    private readonly ModelExecutionBehaviour executionBehavior;
    private readonly string contextNamespace;
    private readonly string contextClassName;
    private readonly string csBaseConstructorParameter;
    private readonly string vbBaseConstructorParameter;

    public LinqQueryInvoker(string query, ModelExecutionBehaviour executionBehavior, string contextNamespace, string contextClassName,
      string csBaseConstructorParameter, string vbBaseConstructorParameter)
      : base(query)
    {
      this.executionBehavior = executionBehavior;
      this.contextNamespace = contextNamespace;
      this.contextClassName = contextClassName;
      this.csBaseConstructorParameter = csBaseConstructorParameter;
      this.vbBaseConstructorParameter = vbBaseConstructorParameter;
    }

    public ModelExecutionBehaviour ExecutionBehavior { get { return executionBehavior; } }

    private string ContextTypeName
    {
      // "Ns.Context", or just "Context" when the namespace is null or empty.
      get { return string.IsNullOrEmpty(contextNamespace) ? contextClassName : contextNamespace + "." + contextClassName; }
    }

    /// <summary>
    /// Return type of the generated GetResult; derived invokers may name a narrower type.
    /// </summary>
    protected virtual string ResultTypeName { get { return "object"; } }

    /// <summary>
    /// When false, no GetSql method is generated and the GetSql writers are never called.
    /// </summary>
    protected virtual bool SqlRetrievingSupported { get { return false; } }

    /// <summary>
    /// The query is pasted into the code as it stands, so it must be an expression in the generated
    /// language.
    /// </summary>
    protected virtual void WriteCsGetResultFunction(StringBuilder sb) { sb.AppendLine("return " + Query + ";"); }
    protected virtual void WriteCsGetSqlFunction(StringBuilder sb) { sb.AppendLine("return null;"); }
    protected virtual void WriteCsGetCodeFirstMetadata(StringBuilder sb) { sb.AppendLine("return null;"); }
    protected virtual void WriteCsCodeInGettingContextConstructor(StringBuilder sb) { }
    protected virtual void WriteCsAdditionalCode(StringBuilder sb) { }
    protected virtual void WriteVbGetResultFunction(StringBuilder sb) { sb.AppendLine("Return " + Query); }
    protected virtual void WriteVbGetSqlFunction(StringBuilder sb) { sb.AppendLine("Return Nothing"); }
    protected virtual void WriteVbGetCodeFirstMetadata(StringBuilder sb) { sb.AppendLine("Return Nothing"); }
    protected virtual void WriteVbCodeInGettingContextConstructor(StringBuilder sb) { }
    protected virtual void WriteVbAdditionalCode(StringBuilder sb) { }
    protected virtual void WriteCsCodeInQueryInvokerFields(StringBuilder sb) { }
    protected virtual void WriteCsCodeInQueryInvokerConstructor(StringBuilder sb) { }
    protected virtual void WriteCsCodeInQueryInvokerGetSqlMethod(StringBuilder sb) { }
    protected virtual void WriteVbCodeInQueryInvokerFields(StringBuilder sb) { }
    protected virtual void WriteVbCodeInQueryInvokerConstructor(StringBuilder sb) { }
    protected virtual void WriteVbCodeInQueryInvokerGetSqlMethod(StringBuilder sb) { }

    protected override string CreateCsCode()
    {
      StringBuilder sb = new StringBuilder();
      // Distinct so that each namespace is imported once, even when several sources add it.
      foreach (string ns in GetNamespaces().Distinct())
        sb.AppendLine("using " + ns + ";");
      sb.AppendLine();
      sb.AppendLine("public class QueryInvoker : " + ContextTypeName + " {");
      // The field holds the instance itself (set in the constructor), so written code can use
      // "context" as the context object.
      sb.AppendLine("  private " + ContextTypeName + " context;");
      WriteCsCodeInQueryInvokerFields(sb);
      sb.AppendLine();
      // What readies the making of the context runs before the context is made (the base constructor).
      sb.AppendLine("  static QueryInvoker() {");
      WriteCsCodeInGettingContextConstructor(sb);
      sb.AppendLine("  }");
      sb.AppendLine();
      // The parameter is pasted in as text; an empty one calls the parameterless base constructor.
      sb.AppendLine("  public QueryInvoker() : base(" + csBaseConstructorParameter + ") {");
      sb.AppendLine("    context = this;");
      WriteCsCodeInQueryInvokerConstructor(sb);
      sb.AppendLine("  }");
      sb.AppendLine();
      sb.AppendLine("  public static object Execute() {");
      // Which of GetResult and GetCodeFirstMetadata runs is fixed when the code is generated.
      sb.AppendLine(executionBehavior == ModelExecutionBehaviour.CodeFirstMetadata
        ? "    return new QueryInvoker().GetCodeFirstMetadata();"
        : "    return new QueryInvoker().GetResult();");
      sb.AppendLine("  }");
      sb.AppendLine();
      sb.AppendLine("  public " + ResultTypeName + " GetResult() {");
      WriteCsGetResultFunction(sb);
      sb.AppendLine("  }");
      if (SqlRetrievingSupported)
      {
        sb.AppendLine();
        sb.AppendLine("  public string GetSql() {");
        WriteCsCodeInQueryInvokerGetSqlMethod(sb);
        WriteCsGetSqlFunction(sb);
        sb.AppendLine("  }");
      }
      sb.AppendLine();
      // Always generated. By default it returns null, so CodeFirstMetadata execution yields null
      // unless a body is written for it.
      sb.AppendLine("  public System.IO.Stream GetCodeFirstMetadata() {");
      WriteCsGetCodeFirstMetadata(sb);
      sb.AppendLine("  }");
      sb.AppendLine("}");
      // Written after the class's closing brace, so it lands at file level beside QueryInvoker.
      WriteCsAdditionalCode(sb);
      return sb.ToString();
    }

    protected override string CreateVbCode()
    {
      StringBuilder sb = new StringBuilder();
      foreach (string ns in GetNamespaces().Distinct())
        sb.AppendLine("Imports " + ns);
      sb.AppendLine();
      sb.AppendLine("Public Class QueryInvoker");
      sb.AppendLine("  Inherits " + ContextTypeName);
      sb.AppendLine("  Private context As " + ContextTypeName);
      WriteVbCodeInQueryInvokerFields(sb);
      sb.AppendLine();
      // Shared constructor: like the C# static one, it runs before MyBase.New makes the context.
      sb.AppendLine("  Shared Sub New()");
      WriteVbCodeInGettingContextConstructor(sb);
      sb.AppendLine("  End Sub");
      sb.AppendLine();
      sb.AppendLine("  Public Sub New()");
      // In VB, MyBase.New has to be the constructor's first statement, so context can only be set
      // after it.
      sb.AppendLine("    MyBase.New(" + vbBaseConstructorParameter + ")");
      sb.AppendLine("    context = Me");
      WriteVbCodeInQueryInvokerConstructor(sb);
      sb.AppendLine("  End Sub");
      sb.AppendLine();
      sb.AppendLine("  Public Shared Function Execute() As Object");
      sb.AppendLine(executionBehavior == ModelExecutionBehaviour.CodeFirstMetadata
        ? "    Return New QueryInvoker().GetCodeFirstMetadata()"
        : "    Return New QueryInvoker().GetResult()");
      sb.AppendLine("  End Function");
      sb.AppendLine();
      sb.AppendLine("  Public Function GetResult() As " + ResultTypeName);
      WriteVbGetResultFunction(sb);
      sb.AppendLine("  End Function");
      if (SqlRetrievingSupported)
      {
        sb.AppendLine();
        sb.AppendLine("  Public Function GetSql() As String");
        WriteVbCodeInQueryInvokerGetSqlMethod(sb);
        WriteVbGetSqlFunction(sb);
        sb.AppendLine("  End Function");
      }
      sb.AppendLine();
      sb.AppendLine("  Public Function GetCodeFirstMetadata() As System.IO.Stream");
      WriteVbGetCodeFirstMetadata(sb);
      sb.AppendLine("  End Function");
      sb.AppendLine("End Class");
      // As in the C# code, this lands outside the class.
      WriteVbAdditionalCode(sb);
      return sb.ToString();
    }

    // "Orders" of a derived class Customer gives "from o in Orders.OfType<Ns.Customer>() select o"; no entity set gives "".
    public static string GetSelectClass(Class cls)
    {
      string from = cls.EntitySet;
      if (string.IsNullOrEmpty(from))
        return string.Empty;
      // The range variable is the set's first letter in lower case: "Orders" gives o and "_Items"
      // gives i. It is 'a' if the name has no letter.
      char v = 'a';
      foreach (char c in from)
        if (char.IsLetter(c)) { v = char.ToLowerInvariant(c); break; }
      // For a derived class, OfType narrows the set to that class.
      if (cls.BaseClass != null)
        from = string.Format("{0}.OfType<{1}>()", from, cls.NamespaceUsed + "." + cls.Name);
      return string.Format("from {1} in {0} select {1}", from, v);
    }
  }
}
