/*
 * Writes the source of a small C# program that runs one HQL query. The generated Execute method
 * reads the embedded configuration XML, builds a session factory in the way that mappingMode
 * selects, opens a session, runs the query and returns its List(). Context exposes the open
 * session. When a driver name is set, the program also gets a ReflectionBasedDriver subclass whose
 * assembly and type names come from the driver and the class prefix.
 */
using System.IO;
using System.Linq;
using System.Text;

namespace EntityDeveloper.NHibernate {

  /// <summary>
  /// QueryInvoker is used to test HQL queries
  /// </summary>
  public partial class HibernateQueryInvoker : QueryInvoker {
    protected string configuration;
    protected string mapping;
    protected string driver;
    protected string providerSpecificClassPrefix;
    protected MappingMode mappingMode;

    public HibernateQueryInvoker(string query, string configuration, string mapping, MappingMode mappingMode,
                                 string driver, string providerSpecificClassPrefix)
      : base(query) {
      this.configuration = configuration;
      this.mapping = mapping;
      this.mappingMode = mappingMode;
      this.driver = driver;
      this.providerSpecificClassPrefix = providerSpecificClassPrefix;
    }


    protected override string CreateCsCode() {
      var sb = new StringBuilder();

      // The configuration, the mapping and the query are placed inside verbatim string literals,
      // so each double quote in them is doubled; a single quote would otherwise end the literal
      // early.
      sb.Append(@"using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using NHibernate;
using NHibernate.Cfg;

namespace QueryInvoker {

  public class QueryInvoker {

    private ISession session;

    public IList Execute() {

      TextReader textReader = new StringReader(@""" + configuration.Replace(@"""", @"""""") + @""");
      XmlReader reader = new XmlTextReader(textReader);");

      switch (mappingMode) {
      // Loquacious mode compiles by-code mappings from the types that the generated assembly
      // exports, and Fluent mode loads fluent mappings from that same assembly; only the default
      // mode uses the mapping XML string.
      case MappingMode.Loquacious:
        sb.Append(@"

      Configuration cfg = new Configuration();
      cfg.Configure(reader);
      var mapper = new NHibernate.Mapping.ByCode.ModelMapper();
      mapper.AddMappings(typeof(QueryInvoker).Assembly.GetExportedTypes());
      NHibernate.Cfg.MappingSchema.HbmMapping domainMapping =  mapper.CompileMappingForAllExplicitlyAddedEntities();
      cfg.AddMapping(domainMapping);
      ISessionFactory sessionFactory = cfg.BuildSessionFactory();");
        break;
      case MappingMode.Fluent:
        sb.Append(@"

      ISessionFactory sessionFactory = FluentNHibernate.Cfg.Fluently.Configure(new Configuration().Configure(reader)).Mappings(m => m.FluentMappings.AddFromAssemblyOf<QueryInvoker>()).BuildSessionFactory();");
        break;
      default:
        sb.Append(@"

      string mapping = @""" + this.mapping.Replace(@"""", @"""""") + @""";
      ISessionFactory sessionFactory = new Configuration().Configure(reader)
        .AddXml(mapping)
        .BuildSessionFactory();");
        break;
      }

      sb.Append(@"
      session = sessionFactory.OpenSession();
        
      IQuery query = session.CreateQuery(@""" + base.Query.Replace(@"""", @"""""") + @""");
      return query.List();
    }

    public object Context {
      get {
        return session;
      }
    }
  }
}
");


      if (driver != "") {
        CreateDriverCsCode(sb);
      }

      return sb.ToString();
    }

    protected void CreateDriverCsCode(StringBuilder sb) {
      sb.Append(@"
namespace NHibernate.Driver {

  public class DevartDriver : ReflectionBasedDriver {

    public DevartDriver() : base(");

      // {0} is the driver name and {1} is the provider class prefix; for example, driver Foo and
      // prefix Bar give the connection type name ending in Foo.NHibernate.NHibernateBarConnection.
      sb.AppendFormat(@"
      ""Devart.Data.{0}_"",
      ""Devart.Data.{0}.NHibernate.NHibernate{1}Connection"",
      ""Devart.Data.{0}.NHibernate.NHibernate{1}Command"")", driver, providerSpecificClassPrefix);

      // The generated driver uses @ as its named prefix in both SQL and parameters.
      sb.Append(@"
    {
    }

    public override bool UseNamedPrefixInSql {
      get { return true; }
    }

    public override bool UseNamedPrefixInParameter {
      get { return true; }
    }

    public override string NamedPrefix {
      get { return ""@""; }
    }
  }
}");

    }
  }
}
