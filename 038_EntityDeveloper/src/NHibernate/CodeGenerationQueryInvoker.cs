/*
 * Generates the source text of a small query program, in C# or VB, that NHibernate can run against
 * the entity types of mapNamespace. Each variant embeds the inherited configuration XML and the
 * user's Query expression into a GettingContext class. Its GetResult builds a session factory,
 * opens a session, evaluates the query and copies every row into an ArrayList. A public
 * QueryInvoker class wraps GettingContext and exposes the session through Context. The mapping
 * mode decides, for C# only, how mappings reach the factory, and a non-empty driver makes each
 * generator pass the finished buffer to a driver code hook.
 */
#region Using Directives

using System;
using System.Text;

#endregion

namespace EntityDeveloper.NHibernate {

  #region CodeGenerationQueryInvoker

  /// <summary>
  /// Adds the namespace of the mapped entities to the base invoker's inputs; configuration,
  /// mapping, mode, driver and query all come from HibernateQueryInvoker.
  /// </summary>
  class CodeGenerationQueryInvoker : HibernateQueryInvoker {
    #region Fields

    /// <summary>
    /// Emitted verbatim as a using or Imports directive so the query can name entity types without
    /// qualification; it must be a valid namespace or the generated code will not compile.
    /// </summary>
    private string mapNamespace = null;

    #endregion

    public CodeGenerationQueryInvoker(string hibernateConfig, string hibernateMapping, string queryGetContextType,
      MappingMode mappingMode, string driver, string query, string mapNamespace)
      : base(hibernateConfig, hibernateMapping, queryGetContextType, mappingMode, driver, query) {
      this.mapNamespace = mapNamespace;
    }

    /// <summary>
    /// Builds the C# program. The mapping statements are chosen first and spliced in right after
    /// the XmlReader over the configuration is created, since every variant calls
    /// Configure(reader).
    /// </summary>
    protected override string CreateCsCode()
    {
      string mappingCode;

      // Loquacious: ModelMapper collects by-code mappings from the types exported by the assembly
      // that contains GettingContext, which is the compiled query assembly itself, so mapping
      // classes must be compiled alongside it. Fluent: the same assembly is scanned for fluent
      // mappings. Otherwise the XML mapping is embedded as a verbatim string and added with
      // AddXml; doubling each quote keeps it a valid @ literal, e.g. name="Order" becomes
      // name=""Order"".
      if (mappingMode == MappingMode.Loquacious)
        mappingCode = "\r\n\r\n" +
                      "      Configuration cfg = new Configuration();\r\n" +
                      "      cfg.Configure(reader);\r\n" +
                      "      var mapper = new NHibernate.Mapping.ByCode.ModelMapper();\r\n" +
                      "      mapper.AddMappings(typeof(GettingContext).Assembly.GetExportedTypes());\r\n" +
                      "      NHibernate.Cfg.MappingSchema.HbmMapping domainMapping =  mapper.CompileMappingForAllExplicitlyAddedEntities();\r\n" +
                      "      cfg.AddMapping(domainMapping);\r\n" +
                      "      ISessionFactory sessionFactory = cfg.BuildSessionFactory();";
     else if (mappingMode == MappingMode.Fluent)
        mappingCode = "\r\n\r\n" +
                      "      ISessionFactory sessionFactory = FluentNHibernate.Cfg.Fluently.Configure(new Configuration().Configure(reader)).Mappings(m => m.FluentMappings.AddFromAssemblyOf<GettingContext>()).BuildSessionFactory();";
      else
        mappingCode = "\r\n\r\n      string mapping = @\"" + mapping.Replace("\"", "\"\"") + "\";\r\n" +
                      "      ISessionFactory sessionFactory = new Configuration().Configure(reader)\r\n" +
                      "        .AddXml(mapping)\r\n" +
                      "        .BuildSessionFactory();";

        // The query text is wrapped in parentheses and assigned to IQueryable, so it must be a
        // single expression; inside it, Query<T>() returns session.Query<T>() for the session
        // opened just before. Configuration XML is embedded the same way as the XML mapping.
        StringBuilder buffer = new StringBuilder("\r\n" +
"using System;\r\n" +
"using System.Collections;\r\n" +
"using System.Collections.Generic;\r\n" +
"using System.ComponentModel;\r\n" +
"using System.Data;\r\n" +
"using System.IO;\r\n" +
"using System.Linq;\r\n" +
"using System.Reflection;\r\n" +
"using System.Text;\r\n" +
"using System.Xml;\r\n" +
"using NHibernate;\r\n" +
"using NHibernate.Cfg;\r\n" +
"using NHibernate.Linq;\r\n" +
"using " + mapNamespace + ";\r\n" +
"\r\n" +
"namespace QueryInvoker {\r\n" +
"\r\n" +
"  internal class GettingContext {\r\n" +
"\r\n" +
"    private ISession session;\r\n" +
"\r\n" +
"    public IList GetResult() {\r\n" +
"\r\n" +
"      TextReader textReader = new StringReader(@\"" + configuration.Replace("\"", "\"\"") + "\");\r\n" +
"      XmlReader reader = new XmlTextReader(textReader);" + mappingCode + "\r\n" +
"\r\n" +
"      session = sessionFactory.OpenSession();\r\n" +
"        \r\n" +
"      IQueryable query = (" + Query + ");\r\n" +
"      \r\n" +
"      IList result = new ArrayList();\r\n" +
"      foreach (object value in query)\r\n" +
"        result.Add(value);\r\n" +
"        \r\n" +
"      return result;\r\n" +
"    }\r\n" +
"\r\n" +
"    private IQueryable<T> Query<T>() {\r\n" +
"\r\n" +
"      return session.Query<T>();\r\n" +
"    }\r\n" +
"\r\n" +
"    public object Context {\r\n" +
"      get {\r\n" +
"        return session;\r\n" +
"      }\r\n" +
"    }\r\n" +
"  }\r\n" +
"\r\n" +
"  public class QueryInvoker {\r\n" +
"\r\n" +
"    private GettingContext context;\r\n" +
"   \r\n" +
"    public QueryInvoker() {\r\n" +
"      context = new GettingContext();\r\n" +
"    }\r\n" +
"\r\n" +
"    public IList Execute() {\r\n" +
"\r\n" +
"      return context.GetResult();\r\n" +
"    }\r\n" +
"\r\n" +
"    public object Context {\r\n" +
"      get {\r\n" +
"        return context.Context;\r\n" +
"      }\r\n" +
"    }\r\n" +
"  }\r\n" +
"}");

      // The driver hook receives the whole program text after it is built; an empty driver string
      // skips it.
      if (driver != "")
        CreateDriverCsCode(buffer);
      return buffer.ToString();
    }

    /// <summary>
    /// Builds the VB program. Unlike the C# variant, it ignores mappingMode and always loads the
    /// XML mapping with AddXml.
    /// </summary>
    protected override string CreateVbCode() {
      // These locals shadow the inherited configuration and mapping fields. Quotes are doubled for
      // VB string literals and line breaks are removed, so each value sits on one line of the
      // generated source.
      StringBuilder configuration = new StringBuilder(this.configuration);
      configuration.Replace("\"", "\"\"");
      configuration.Replace("\n", "");
      configuration.Replace("\r", "");

      StringBuilder mapping = new StringBuilder(this.mapping);
      mapping.Replace("\"", "\"\"");
      mapping.Replace("\n", "");
      mapping.Replace("\r", "");

      StringBuilder buffer = new StringBuilder();

      // Here the query is wrapped in a separate GetQuery function returning IQueryable, and the
      // Query(Of T) helper gives it access to the session.
      buffer.Append("Imports System\r\n" +
"Imports System.Collections\r\n" +
"Imports System.Collections.Generic\r\n" +
"Imports System.IO\r\n" +
"Imports System.Linq\r\n" +
"Imports System.Text\r\n" +
"Imports System.Xml\r\n" +
"Imports NHibernate\r\n" +
"Imports NHibernate.Cfg\r\n" +
"Imports NHibernate.Linq\r\n" +
"Imports " + mapNamespace + "\r\n" +
"\r\n" +
"Namespace QueryInvoker\r\n" +
"    Class GettingContext\r\n" +
"        Private Session As ISession\r\n" +
"        Public Function GetResult() As IList\r\n" +
"            Dim TextReader As TextReader = New StringReader(\"" + configuration + "\")\r\n" +
"            Dim Reader As XmlReader = New XmlTextReader(TextReader)\r\n" +
"            Dim Mapping As String = \"" + mapping + "\"\r\n" +
"            Dim SessionFactory As ISessionFactory = New Configuration().Configure(Reader).AddXml(Mapping).BuildSessionFactory()\r\n" +
"            Session = SessionFactory.OpenSession()\r\n" +
"            Dim Query As IQueryable = GetQuery()\r\n" +
"            Dim Result = New ArrayList()\r\n" +
"            For Each Value As Object In Query\r\n" +
"                Result.Add(Value)\r\n" +
"            Next\r\n" +
"            Return Result\r\n" +
"        End Function\r\n" +
"        Private Function GetQuery() As IQueryable\r\n" +
"            Return (" + Query + ")\r\n" +
"        End Function\r\n" +
"        Private Function Query(Of T)() As IQueryable(Of T)\r\n" +
"            Return Session.Query(Of T)()\r\n" +
"        End Function\r\n" +
"\r\n" +
"        Public ReadOnly Property Context As Object\r\n" +
"            Get\r\n" +
"                Return Session\r\n" +
"            End Get\r\n" +
"        End Property\r\n" +
"    End Class\r\n" +
"\r\n" +
"    Public Class QueryInvoker\r\n" +
"        Private Dim _context As New GettingContext\r\n" +
"        Public Function Execute() As IList\r\n" +
"            Return _context.GetResult\r\n" +
"        End Function\r\n" +
"        Public ReadOnly Property Context As Object\r\n" +
"            Get\r\n" +
"                Return Me._context.Context\r\n" +
"            End Get\r\n" +
"        End Property\r\n" +
"    End Class\r\n" +
"End Namespace\r\n");
      // Same driver hook as the C# path, applied after the namespace has been closed.
      if (driver != "")
        CreateDriverVbCode(buffer);
      return buffer.ToString();
    }
  }
  #endregion
}
