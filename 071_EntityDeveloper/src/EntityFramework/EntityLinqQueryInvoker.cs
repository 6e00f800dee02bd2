/*
 * Generates C# or VB source that runs a LINQ query against an Entity Framework context and returns
 * its rows, its SQL trace text and its Code First EDMX metadata. EntityLinqQueryInvoker overrides
 * the base class's writer hooks, and each hook appends one fragment to the shared StringBuilder.
 * GetNamespaces picks the ObjectQuery namespaces from the EF version, and the SQL fragment needs
 * them. When EF6 provider names are supplied, the helper emits two pieces that work together. A
 * loader, placed in the context-constructor code, swaps EF's configuration manager by reflection
 * and installs MyConfiguration. The MyConfiguration class itself registers each provider's
 * services.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;

using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace EntityDeveloper.EntityFramework
{
    /// <summary>
    /// Each Cs override has a Vb twin that emits the same logic, so a change to one should be
    /// mirrored in the other.
    /// </summary>
    public class EntityLinqQueryInvoker : LinqQueryInvoker
    {

        /// <summary>
        /// Chooses between the pre-EF6 and EF6 ObjectQuery namespaces in GetNamespaces.
        /// </summary>
        private EntityFrameworkVersion _efVersion;
        /// <summary>
        /// EF6 provider invariant names. An empty list suppresses all configuration code, and a
        /// null list throws when the helper reads Count.
        /// </summary>
        private List<string> _ef6Providers;

        /// <summary>
        /// The base receives the context constructor argument twice, once with an '@' prefix and
        /// once as given.
        /// </summary>
        public EntityLinqQueryInvoker(string query, ModelExecutionBehaviour executionBehavior, string contextNamespace, string contextClassName, string baseConstructorParameter, EntityFrameworkVersion efVersion, List<string> ef6Providers)
            : base(query, executionBehavior, contextNamespace, contextClassName, "@" + baseConstructorParameter, baseConstructorParameter)
        {
            _efVersion = efVersion;
            _ef6Providers = ef6Providers;
        }

        protected override void WriteCsGetResultFunction(StringBuilder sb)
        {
            // Query is wrapped in parentheses so ToList applies to the whole expression. For 'from
            // c in context.Customers select c' the output is 'return (from c in context.Customers
            // select c).ToList();', whereas without them ToList would bind to c.
            sb.AppendLine(string.Format("return ({0}).ToList();", Query));
        }

        protected override void WriteCsGetSqlFunction(StringBuilder sb)
        {
            // No newline is appended here; the verbatim literal below begins with one, so the
            // return statement starts on its own line.
            sb.AppendFormat("var query = ({0});", Query);
            // ObjectQuery results give their SQL through ToTraceString, and anything else falls
            // back to ToString. The name ObjectQuery resolves through the namespace that
            // GetNamespaces adds for the EF version.
            sb.Append(@"
        return (query is ObjectQuery) ? ((ObjectQuery)query).ToTraceString() : query.ToString();
");
        }

        protected override void WriteCsGetCodeFirstMetadata(StringBuilder sb)
        {
            // The generated code expects a variable named context in scope. The stream is rewound
            // to 0 so whoever reads it gets the EDMX from its start.
            sb.Append(@"
        var memoryStream = new System.IO.MemoryStream();
        var writer = System.Xml.XmlWriter.Create(memoryStream);
        System.Data.Entity.Infrastructure.EdmxWriter.WriteEdmx(context, writer);
        memoryStream.Position = 0;
        return memoryStream;
");
        }

        protected override void WriteCsCodeInGettingContextConstructor(StringBuilder sb)
        {
            
            // Emits nothing when no EF6 providers are listed.
            EntityLinqQueryInvokerHelper.WriteCsConfigurationLoader(sb, _ef6Providers);
        }

        protected override void WriteCsAdditionalCode(StringBuilder sb)
        {
            // Declares the MyConfiguration class that the loader instantiates. It is gated by the
            // same provider check, so the loader never references a class that was not emitted.
            EntityLinqQueryInvokerHelper.WriteCsConfigurationClass(sb, _ef6Providers);
        }

        protected override void WriteVbGetResultFunction(StringBuilder sb)
        {
            // VB twin of the C# result line, with the same parenthesizing of the query.
            sb.AppendLine(string.Format("Return ({0}).ToList()", Query));
        }

        protected override void WriteVbGetSqlFunction(StringBuilder sb)
        {
            sb.AppendFormat("Dim query = ({0})", Query);
            // Same ObjectQuery test as the C# version, written with TypeOf and DirectCast.
            sb.Append(@"
          If (TypeOf query Is ObjectQuery) Then 
            Return DirectCast(query, ObjectQuery).ToTraceString
          Else
            Return query.ToString
          End If
");
        }

        protected override void WriteVbGetCodeFirstMetadata(StringBuilder sb)
        {
            // Same EDMX-to-stream steps as the C# version, including the rewind to position 0.
            sb.Append(@"
        Dim memoryStream = New System.IO.MemoryStream()
        Dim writer = System.Xml.XmlWriter.Create(memoryStream)
        System.Data.Entity.Infrastructure.EdmxWriter.WriteEdmx(context, writer)
        memoryStream.Position = 0
        Return memoryStream
");
        }

        protected override void WriteVbCodeInGettingContextConstructor(StringBuilder sb)
        {
            EntityLinqQueryInvokerHelper.WriteVbConfigurationLoader(sb, _ef6Providers);
        }

        protected override void WriteVbAdditionalCode(StringBuilder sb)
        {
            EntityLinqQueryInvokerHelper.WriteVbConfigurationClass(sb, _ef6Providers);
        }

        protected override List<string> GetNamespaces()
        {
            // Extends the base list rather than replacing it. The comparison relies on the
            // ordering of EntityFrameworkVersion: every value below Version6 gets the
            // System.Data.Objects namespaces, and the rest get the EF6 Core ones.
            var namespaces = base.GetNamespaces();

            if (_efVersion < EntityFrameworkVersion.Version6)
            {
                namespaces.Add("System.Data.Objects");
                namespaces.Add("System.Data.Objects.DataClasses");
            }
            else
            {
                namespaces.Add("System.Data.Entity.Core.Objects");
                namespaces.Add("System.Data.Entity.Core.Objects.DataClasses");
            }

            return namespaces;
        }

        protected override string ResultTypeName
        {
            get
            {
                // Matches the ToList call that the result writers emit.
                return "IList";
            }
        }

        protected override bool SqlRetrievingSupported
        {
            get
            {
                // True because both SQL writers emit a body that returns SQL text.
                return true;
            }
        }

    }

    /// <summary>
    /// Static emitters shared by the C# and VB paths. Each public method first checks
    /// NeedsSpecificCode and writes nothing for an empty provider list.
    /// </summary>
    internal static class EntityLinqQueryInvokerHelper
    {
        public static void WriteCsConfigurationLoader(StringBuilder sb, List<string> providers)
        {
            if (!NeedsSpecificCode(providers))
                return;

            // The generated loader looks up EF's internal DbConfigurationManager,
            // DbConfigurationLoader and DbConfigurationFinder types by name in the EntityFramework
            // assembly. It throws InvalidOperationException if any of them, or the private static
            // _configManager field, is missing. It then builds a fresh manager from a new loader
            // and finder and stores it in that field. Only after that does it call
            // DbConfiguration.SetConfiguration, so the call lands on the new manager. The text
            // uses ConstructorInfo, FieldInfo and BindingFlags, so System.Reflection must be in
            // scope.
            sb.AppendLine(@"
      Type managerType = typeof(System.Data.Entity.DbContext).Assembly.GetType(""System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationManager"", false);
      Type dbConfigurationLoaderType = typeof(System.Data.Entity.DbContext).Assembly.GetType(""System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationLoader"", false);
      Type dbConfigurationFinderType = typeof(System.Data.Entity.DbContext).Assembly.GetType(""System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationFinder"", false);

      if (managerType == null)
        throw new InvalidOperationException(""Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationManager implementation."");
      if (dbConfigurationLoaderType == null)
        throw new InvalidOperationException(""Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationLoader implementation."");
      if (dbConfigurationFinderType == null)
        throw new InvalidOperationException(""Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationFinder implementation."");

      ConstructorInfo managerConstructor = managerType.GetConstructor(new Type[] { dbConfigurationLoaderType, dbConfigurationFinderType });
      ConstructorInfo dbConfigurationLoaderConstructor = dbConfigurationLoaderType.GetConstructor(new Type[] { });
      ConstructorInfo dbConfigurationFinderConstructor = dbConfigurationFinderType.GetConstructor(new Type[] { });

      object arg1 = dbConfigurationLoaderConstructor.Invoke(new object[] {});
      object arg2 = dbConfigurationFinderConstructor.Invoke(new object[] {});
      object managerInstance = managerConstructor.Invoke(new object[] { arg1, arg2 });

      FieldInfo configManagerField = managerType.GetField(""_configManager"", BindingFlags.Static | BindingFlags.NonPublic);
      if (configManagerField == null)
        throw new InvalidOperationException(""Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationManager implementation."");

      configManagerField.SetValue(null, managerInstance);

      var config = new MyConfiguration();
      System.Data.Entity.DbConfiguration.SetConfiguration(new MyConfiguration());
");            
        }

        public static void WriteCsConfigurationClass(StringBuilder sb, List<string> providers)
        {
            if (!NeedsSpecificCode(providers))
                return;

            // Opens the class and its constructor; the text appended after the loop closes both.
            sb.Append(@"
  public class MyConfiguration : System.Data.Entity.DbConfiguration {

    public MyConfiguration() {
");

            // Counts only providers that take the generic branch, so each gets a distinct local
            // (config1, config2 and so on), even if a name repeats.
            var providerNumber = 0;
            foreach (var provider in providers)
            {
                sb.AppendLine();
                // These four invariant names get their service objects constructed directly. The
                // SQLite one obtains its DbProviderServices through the EF6 provider factory's
                // GetService.
                if (provider == "FirebirdSql.Data.FirebirdClient")
                {
                    sb.AppendLine("SetProviderServices(\"" + provider + "\", new EntityFramework.Firebird.FbProviderServices());");
                }
                else if (provider == "MySql.Data.MySqlClient")
                {
                    sb.AppendLine("SetProviderServices(\"" + provider + "\", new MySql.Data.MySqlClient.MySqlProviderServices());");
                }
                else if (provider == "Npgsql")
                {
                    sb.AppendLine("SetProviderServices(\"" + provider + "\", new Npgsql.NpgsqlServices());");
                }
				else if (provider == "System.Data.SQLite")
                {
                	sb.AppendLine($"SetProviderServices(\"{provider}\", (System.Data.Entity.Core.Common.DbProviderServices)System.Data.SQLite.EF6.SQLiteProviderFactory.Instance.GetService(typeof(System.Data.Entity.Core.Common.DbProviderServices)));");
                }
                else
                {
                    // Example: with providers Npgsql, then the Oracle entry of
                    // FormatConfigurationTypeName, Npgsql is handled above. The Oracle entry
                    // becomes config1, built from
                    // '<provider>.Entity.OracleEntityProviderServicesConfiguration'. Unknown names
                    // throw while the source is being generated, not when it runs.
                    ++providerNumber;
                    var configName = "config" + providerNumber.ToString();
                    var configTypeName = FormatConfigurationTypeName(provider);
                    sb.AppendLine($"var {configName} = new {configTypeName}();");
                    sb.AppendLine($"SetProviderServices({configName}.InvariantName, {configName}.CreateProviderServices());");

                    // The migration SQL generator is registered only when the configuration object
                    // reports IsMigrationSupported when the generated code runs.
                    sb.AppendLine($"if ({configName}.IsMigrationSupported)");
                    sb.AppendLine($"  SetMigrationSqlGenerator({configName}.InvariantName, new Func<System.Data.Entity.Migrations.Sql.MigrationSqlGenerator>({configName}.CreateMigrationSqlGenerator));");
                }
            }

            sb.Append(@"
    }
  }
");
        }

        public static void WriteVbConfigurationLoader(StringBuilder sb, List<string> providers)
        {
            if (!NeedsSpecificCode(providers))
                return;

            // VB form of the same reflection loader. New Type(-1) {} and New Object(-1) {} are
            // empty arrays, matching the parameterless constructors being looked up.
            sb.AppendLine(@"
            Dim managerType As Type = GetType(System.Data.Entity.DbContext).Assembly.GetType(""System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationManager"", False)
            Dim dbConfigurationLoaderType As Type = GetType(System.Data.Entity.DbContext).Assembly.GetType(""System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationLoader"", False)
            Dim dbConfigurationFinderType As Type = GetType(System.Data.Entity.DbContext).Assembly.GetType(""System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationFinder"", False)

            If (managerType Is Nothing) Then
                Throw New InvalidOperationException(""Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationManager implementation."")
            End If
            If (dbConfigurationLoaderType Is Nothing) Then
                Throw New InvalidOperationException(""Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationLoader implementation."")
            End If
            If (dbConfigurationFinderType Is Nothing) Then
                Throw New InvalidOperationException(""Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationFinder implementation."")
            End If

            Dim managerConstructor As ConstructorInfo = managerType.GetConstructor(New Type() {dbConfigurationLoaderType, dbConfigurationFinderType})
            Dim dbConfigurationLoaderConstructor As ConstructorInfo = dbConfigurationLoaderType.GetConstructor(New Type(-1) {})
            Dim dbConfigurationFinderConstructor As ConstructorInfo = dbConfigurationFinderType.GetConstructor(New Type(-1) {})

            Dim arg1 = dbConfigurationLoaderConstructor.Invoke(New Object(-1) {})
            Dim arg2 = dbConfigurationFinderConstructor.Invoke(New Object(-1) {})
            Dim managerInstance = managerConstructor.Invoke(New Object() {arg1, arg2})

            Dim configManagerField As FieldInfo = managerType.GetField(""_configManager"", BindingFlags.Static Or BindingFlags.NonPublic)
            If (configManagerField Is Nothing) Then
                Throw New InvalidOperationException(""Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationManager implementation."")
            End If

            configManagerField.SetValue(Nothing, managerInstance)

            Dim config = New MyConfiguration()
            System.Data.Entity.DbConfiguration.SetConfiguration(config)
");
        }

        public static void WriteVbConfigurationClass(StringBuilder sb, List<string> providers)
        {
            if (!NeedsSpecificCode(providers))
                return;

            sb.Append(@"
  Public Class MyConfiguration 
         Inherits System.Data.Entity.DbConfiguration

    Public Sub New()
");

            // Same numbering and provider branches as the C# class writer; the two lists of
            // special-cased providers need to stay identical.
            var providerNumber = 0;
            foreach (var provider in providers)
            {
                sb.AppendLine();
                if (provider == "FirebirdSql.Data.FirebirdClient")
                {
                    sb.AppendLine("SetProviderServices(\"" + provider + "\", New EntityFramework.Firebird.FbProviderServices())");
                }
                else if (provider == "MySql.Data.MySqlClient")
                {
                    sb.AppendLine("SetProviderServices(\"" + provider + "\", New MySql.Data.MySqlClient.MySqlProviderServices())");
                }
                else if (provider == "Npgsql")
                {
                    sb.AppendLine("SetProviderServices(\"" + provider + "\", New Npgsql.NpgsqlServices())");
                }
                else if (provider == "System.Data.SQLite")
                {
                    sb.AppendLine("SetProviderServices(\"" + provider + "\", DirectCast(System.Data.SQLite.EF6.SQLiteProviderFactory.Instance.GetService(GetType(System.Data.Entity.Core.Common.DbProviderServices)), System.Data.Entity.Core.Common.DbProviderServices))");
                }
                else
                {
                    ++providerNumber;
                    var configName = "config" + providerNumber.ToString();
                    var configTypeName = FormatConfigurationTypeName(provider);
                    sb.AppendLine($"Dim {configName} = New {configTypeName}()");
                    sb.AppendLine($"SetProviderServices({configName}.InvariantName, {configName}.CreateProviderServices())");

                    // VB needs the explicit End If emitted below to close this block.
                    sb.AppendLine($"If ({configName}.IsMigrationSupported) Then");
                    sb.AppendLine($"  SetMigrationSqlGenerator({configName}.InvariantName, New Func(Of System.Data.Entity.Migrations.Sql.MigrationSqlGenerator)(AddressOf {configName}.CreateMigrationSqlGenerator))");
                    sb.AppendLine("End If");
                }
            }

            sb.Append(@"
    End Sub
  End Class
");
        }

        private static bool NeedsSpecificCode(List<string> providers)
        {
            // Throws NullReferenceException if providers is null.
            return providers.Count > 0;
        }

        private static string FormatConfigurationTypeName(string provider)
        {
            // Maps a known provider invariant name to its configuration type, fully qualified as
            // provider + '.Entity.' + suffix. For example, the PostgreSql entry gives
            // '<provider>.Entity.PgSqlEntityProviderServicesConfiguration'.
            string configurationName;
            switch (provider)
            {
                case "Devart.Data.Oracle":
                    configurationName = "OracleEntityProviderServicesConfiguration";
                    break;
                case "Devart.Data.MySql":
                    configurationName = "MySqlEntityProviderServicesConfiguration";
                    break;
                case "Devart.Data.PostgreSql":
                    configurationName = "PgSqlEntityProviderServicesConfiguration";
                    break;
                case "Devart.Data.SQLite":
                    configurationName = "SQLiteEntityProviderServicesConfiguration";
                    break;
                case "Devart.Data.DB2":
                    configurationName = "DB2EntityProviderServicesConfiguration";
                    break;
                case "Devart.Data.Salesforce":
                    configurationName = "SalesforceEntityProviderServicesConfiguration";
                    break;
                case "Devart.Data.Zoho":
                    configurationName = "ZohoEntityProviderServicesConfiguration";
                    break;
                case "Devart.Data.Sugar":
                    configurationName = "SugarEntityProviderServicesConfiguration";
                    break;
                case "Devart.Data.Dynamics":
                    configurationName = "DynamicsEntityProviderServicesConfiguration";
                    break;
                case "Devart.Data.MailChimp":
                    configurationName = "MailChimpEntityProviderServicesConfiguration";
                    break;
                case "Devart.Data.Magento":
                    configurationName = "MagentoEntityProviderServicesConfiguration";
                    break;
                case "Devart.Data.ExactTarget":
                    configurationName = "ExactTargetEntityProviderServicesConfiguration";
                    break;
                case "Devart.Data.FreshBooks":
                    configurationName = "FreshBooksEntityProviderServicesConfiguration";
                    break;
                case "Devart.Data.QuickBooks":
                    configurationName = "QuickBooksEntityProviderServicesConfiguration";
                    break;
                case "Devart.Data.Bigcommerce":
                    configurationName = "BigcommerceEntityProviderServicesConfiguration";
                    break;
                case "Devart.Data.BigQuery":
                    configurationName = "BigQueryEntityProviderServicesConfiguration";
                    break;
                default:
                    // Any name outside this list aborts code generation. Supporting a new provider
                    // means adding a case here or a direct branch in both class writers.
                    throw new InvalidOperationException($"Unexpected EF6 provider '{provider}' for configuration registration.");
            }
            return provider + ".Entity." + configurationName;
        }
    }
}
