/*
 * Generates C# or Visual Basic source for a QueryInvoker class. The generated class opens an
 * ObjectContext with the given connection string, runs the stored query through CreateQuery, and
 * closes the connection in a finally block. The imported namespaces switch between the pre-6 and
 * version 6 Objects namespaces. BuildEntitySetQuery separately builds a default select query for a
 * class's entity set.
 */
using System.Collections.Generic;
using System.Data.Objects;
using System.Linq;
using System.Text;

namespace EntityDeveloper.EntityFramework
{
  class QueryInvokerCodeGenerator : QueryInvoker
  {
    private EntityContextModel model;

    private string connectionString;

    private List<string> skippedAssociations;

    public QueryInvokerCodeGenerator(string query, EntityContextModel model, string connectionString, List<string> skippedAssociations)
      : base(query)
    {
      this.model = model;
      this.connectionString = connectionString;
      this.skippedAssociations = skippedAssociations;
    }

    /// <summary>
    /// Doubles each double quote so the text can sit inside a C# verbatim string or a Visual Basic
    /// string literal. For example, a"b becomes a""b, and null stays null.
    /// </summary>
    private static string DoubleQuotes(string s)
    {
      return s == null ? null : s.Replace("\"", "\"\"");
    }

    protected override string CreateCsCode()
    {
      StringBuilder sb = new StringBuilder(1000);

      foreach (string ns in GetNamespaces())
        sb.Append(string.Format("\r\nusing {0};", ns));

      sb.Append(@"

namespace QueryInvoker {

 public class MyContext : ObjectContext {

   public MyContext(string connectionString)
     : base(connectionString) {
   }
 }

 public class QueryInvoker {

    private ObjectContext context;

    public QueryInvoker() {");

      // The configuration loader is written into the constructor body before the context is
      // created.
      EntityLinqQueryInvokerHelper.WriteCsConfigurationLoader(sb, skippedAssociations);

      sb.AppendLine(string.Format("context = new MyContext(@\"{0}\");", connectionString));
      sb.AppendLine(string.Format("context.DefaultContainerName = \"{0}\";", model.EntityContainerName));

      sb.Append(@"
     }

    public IQueryable Execute() {

      try {
        context.Connection.Open();
");

      // The query is embedded in a verbatim literal, so doubling the quotes is the only escaping
      // it needs.
      sb.AppendLine(string.Format("        return context.CreateQuery<object>(@\"{0}\");", DoubleQuotes(Query)));

      sb.Append(@"      }
      finally {
        context.Connection.Close();
      }
    }

    public object Context {
      get {
        return context;
      }
    }
  }
");
      EntityLinqQueryInvokerHelper.WriteCsConfigurationClass(sb, skippedAssociations);
      sb.Append(@"}
");
      return sb.ToString();
    }

    protected override string CreateVbCode()
    {
      StringBuilder sb = new StringBuilder(1000);

      foreach (string ns in GetNamespaces())
        sb.Append(string.Format("\r\nImports {0}", ns));

      sb.Append(@"

Namespace QueryInvoker
    Public Class QueryInvoker

        Private Dim _context As ObjectContext

        Public Sub New()

");
      EntityLinqQueryInvokerHelper.WriteVbConfigurationLoader(sb, skippedAssociations);

      // The Visual Basic code constructs ObjectContext directly rather than a MyContext subclass.
      sb.AppendLine(string.Format("_context = New ObjectContext(\"{0}\")", connectionString));
      sb.AppendLine(string.Format("_context.DefaultContainerName = \"{0}\"", model.EntityContainerName));

      sb.Append(@"
        End Sub

        Public Function Execute() As IQueryable
            Try
                _context.Connection.Open()
");
      sb.AppendLine(string.Format(@"Return _context.CreateQuery(Of Object)(""{0}"")", DoubleQuotes(Query)));

      sb.Append(@"Finally
                _context.Connection.Close()
            End Try
        End Function

        Public ReadOnly Property Context As Object
            Get
                Return Me._context
            End Get
        End Property
    End Class
");
      string provider = model.GetProviderName();

      EntityLinqQueryInvokerHelper.WriteVbConfigurationClass(sb, skippedAssociations);

      sb.Append(@"
End Namespace");

      return sb.ToString();
    }

    protected override List<string> GetNamespaces()
    {
      List<string> nss = base.GetNamespaces();

      // Version6 and later use the System.Data.Entity.Core namespaces, and earlier versions use
      // System.Data.Objects.
      if (model.Settings.EntityFrameworkVersion < EntityFrameworkVersion.Version6)
      {
        nss.Add("System.Data.Objects");
        nss.Add("System.Data.Objects.DataClasses");
      }
      else
      {
        nss.Add("System.Data.Entity.Core.Objects");
        nss.Add("System.Data.Entity.Core.Objects.DataClasses");
      }
      return nss;
    }

    /// <summary>
    /// Example: an entity set "Customers" gives "select value c from Customers as c". For a class
    /// with a base class "VipCustomer" in namespace NS, the source becomes OfType(Customers,
    /// NS.VipCustomer). An empty entity set gives an empty string.
    /// </summary>
    public static string BuildEntitySetQuery(Class cls)
    {
      string es = cls.EntitySet;
      if (string.IsNullOrEmpty(es))
        return string.Empty;

      int id = 0;
      char ch = es[id];
      // Finds the first letter for the alias. For "_1Order" the loop stops at 'O', giving alias
      // "o". For "_1", with no letter at all, the alias falls back to 'a'.
      while (!char.IsLetter(ch) && id < es.Length)
      {
        ch = es[id];
        id++;
      }
      if (!char.IsLetter(ch))
        ch = 'a';

      // Names that are not Latin are wrapped in brackets, both for the set and for the one-letter
      // alias.
      string expression = NamesValidator.IsLatinString(es) ? es : string.Format("[{0}]", es);
      string alias = expression;
      string aliasName = NamesValidator.IsLatinString(ch.ToString().ToLower()) ? ch.ToString().ToLower() : string.Format("[{0}]", ch.ToString().ToLower());

      if (cls.BaseClass != null)
      {
        alias = string.Format("OfType({0}, {1})", expression, ((EntityContextModel)cls.Model).NamespaceInternal + "." + cls.Name);
      }

      return string.Format("select value {1} from {0} as {1}", alias, aliasName);
    }
  }
}
