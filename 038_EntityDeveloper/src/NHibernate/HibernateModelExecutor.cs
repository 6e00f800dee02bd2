/*
 * Runs queries against an NHibernate model. It loads the NHibernate assemblies at construction,
 * resolves them on demand for compiled query code, and hands an invoker the serialized
 * configuration, mappings and vendor names. The constructor loads assemblies, initializes the
 * serializer with the model and hooks AppDomain assembly resolution, which Dispose unhooks.
 * PrepareAssembly records the compiled assembly's name, which both the serializer and the resolver
 * then use. CreateQueryInvokerCoder redirects Console output into a buffer that GetExecutesSQL
 * later reads, so it must run first. Saving and closing work through reflection on the context
 * object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using EntityDeveloper.Common.Messages;

using Devart.Common;
using System.Xml;
using EntityDeveloper.NHibernate.Serialization;
using EntityDeveloper.NHibernate.Dialogs;
using System.Collections;

using EntityDeveloper.NHibernate;
using Devart.ObjectModel;
using EntityDeveloper.Common;
using EntityDeveloper.Common.Templates;
using EntityDeveloper.Orm.Common;
using EntityDeveloper.OrmModel;
using Devart.Vendors;

namespace EntityDeveloper.NHibernate
{
    public partial class HibernateModelExecutor : ModelQueryExecutor 
    {
        /// <summary>
        /// Static, so assemblies loaded for one executor are shared by all instances in the
        /// AppDomain. Each constructor call runs LoadAssemblies again.
        /// </summary>
        private static Assembly nhibernateAssembly;
        private static Assembly fluentNHibernateAssembly;
        private static Assembly iesiCollectionsAssembly;

        private readonly HibernateContextModel contextModel;
        private HibernateModelSerializer serializer;
        /// <summary>
        /// Set in PrepareAssembly. The resolver returns the compiled assembly when asked for this
        /// simple name.
        /// </summary>
        private string compiledAssemblyName;
        /// <summary>
        /// Buffer for Console output, created by CreateQueryInvokerCoder. GetExecutesSQL reads it
        /// back as the executed SQL.
        /// </summary>
        private TextWriter consoleOutput;

        public HibernateModelExecutor(ContextModel contextModel)
            : base(contextModel)
        {
            LoadAssemblies();

            this.contextModel = (HibernateContextModel)contextModel;
            this.serializer = new HibernateModelSerializer();
            ((IModelContainer)this.serializer).Initialize(Model);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }

        public override void Dispose()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            base.Dispose();
        }

        /// <summary>
        /// Under Visual Studio it tries the solution's referenced assemblies first, then
        /// partial-name loads. Otherwise, or if NHibernate is still missing, it tries the
        /// configured path or the program folder. Any failure offers the user the options page.
        /// Declining, or running under Visual Studio after editing, cancels with
        /// OperationCanceledException.
        /// </summary>
        private static void LoadAssemblies()
        {
            if (StartupInfo.IsUnderVs)
            {
                ISolutionStructureProvider prov = Devart.Shell.ServiceManager.GetService<ISolutionStructureProvider>();
                
                if (prov != null)
                {
                    nhibernateAssembly = prov.ResolveReferencedAssembly("NHibernate");
                    fluentNHibernateAssembly = prov.ResolveReferencedAssembly("FluentNHibernate");
                    iesiCollectionsAssembly = prov.ResolveReferencedAssembly("Iesi.Collections");
                }

                // Falls back to a partial-name load only for what the solution provider did not
                // resolve. A null result falls through to the configured path below.
                if (nhibernateAssembly == null)
                    nhibernateAssembly = Assembly.LoadWithPartialName("NHibernate");
                if (fluentNHibernateAssembly == null)
                    fluentNHibernateAssembly = Assembly.LoadWithPartialName("FluentNHibernate");
                // Returning here skips the configured path entirely, so an NHibernate found
                // through the solution or by partial name wins over the options setting.
                if (nhibernateAssembly != null)
                    return;
            }

            string assembliesLocation = (string)Devart.Shell.ServiceManager.Options.GetValue("NHibernateOptions", "NHibernateAssembliesPath");
            try
            {
                if (!string.IsNullOrEmpty(assembliesLocation))
                {
                    nhibernateAssembly = Assembly.LoadFrom(Path.Combine(assembliesLocation, "NHibernate.dll"));
                }
                else
                {
                    try
                    {
                        // With no configured path this loads the one beside the program; a
                        // failure becomes null so the single message below is shown.
                        nhibernateAssembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NHibernate.dll"));
                    }
                    catch
                    {
                        nhibernateAssembly = null;
                    }
                }
                if (nhibernateAssembly == null)
                {
                    // Because this is inside the try, the catch below turns it into the same
                    // prompt as a load exception.
                    throw new EDApplicationException("Could not load file or assembly 'NHibernate.dll' or one of its dependencies. The system cannot find the file specified.");
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is used when present. Button index 0 is "Yes".
                if (Devart.Shell.ServiceManager.Messages.ShowCustomMessage(Devart.Shell.ServiceManager.Windows.DialogOwner, 
                    string.Format("{0}\r\nDo you want to specify path to the NHibernate assemblies?", (ex.InnerException != null) ? ex.InnerException.Message : ex.Message),
                    "Entity Developer", new string[] { "Yes", "No" },
                    0, 1, MessageBoxIcon.Error) == 0)
                {
                    Devart.Shell.ServiceManager.Options.EditOptions(@"Environment\NHibernate");

                    // Under Visual Studio the edited path is not retried here; the operation is
                    // cancelled instead.
                    if (StartupInfo.IsUnderVs)
                        throw new OperationCanceledException();

                    assembliesLocation = (string)Devart.Shell.ServiceManager.Options.GetValue("NHibernateOptions", "NHibernateAssembliesPath");
                    try
                    {
                        nhibernateAssembly = Assembly.LoadFrom(Path.Combine(assembliesLocation, "NHibernate.dll"));
                    }
                    catch (Exception ex2)
                    {
                        // A second failure is reported as an application error with no further
                        // prompt.
                        throw new EDApplicationException((ex2.InnerException != null) ? ex2.InnerException.Message : ex2.Message);
                    }
                }
                else
                {
                    throw new OperationCanceledException();
                }
            }
        }

        /// <summary>
        /// Matches on the simple name before the first comma, e.g. "NHibernate, Version=...,
        /// Culture=neutral" becomes "NHibernate". Companion assemblies load from the folder of the
        /// loaded NHibernate, or from the configured path when NHibernate is not loaded, and are
        /// cached in the static fields.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            string assemblyName = args.Name;
            string assemblyLocation = nhibernateAssembly != null 
                ? Path.GetDirectoryName(nhibernateAssembly.Location)
                : (string)Devart.Shell.ServiceManager.Options.GetValue("NHibernateOptions", "NHibernateAssembliesPath");

            int comma = assemblyName.IndexOf(',');

            if (comma >= 0)
                assemblyName = assemblyName.Substring(0, comma);

            switch (assemblyName)
            {
                case "NHibernate":
                    // May be null if loading failed, in which case resolution fails normally.
                    return nhibernateAssembly;
                case "FluentNHibernate":
                    if (fluentNHibernateAssembly != null)
                        return fluentNHibernateAssembly;
                    if (!string.IsNullOrEmpty(assemblyLocation))
                        fluentNHibernateAssembly = Assembly.LoadFrom(Path.Combine(assemblyLocation, "FluentNHibernate.dll"));
                    return fluentNHibernateAssembly;
                case "Iesi.Collections":
                    if (iesiCollectionsAssembly != null)
                        return iesiCollectionsAssembly;
                    if (!string.IsNullOrEmpty(assemblyLocation))
                        iesiCollectionsAssembly = Assembly.LoadFrom(Path.Combine(assemblyLocation, "Iesi.Collections.dll"));
                    return iesiCollectionsAssembly;

                case "NHibernate.ByteCode.LinFu":
                case "LinFu.DynamicProxy":
                    string location = assemblyLocation;
                    try
                    {
                        if (!string.IsNullOrEmpty(location))
                            return Assembly.LoadFrom(Path.Combine(location, assemblyName + ".dll"));
                    }
                    catch
                    {
                        if (!string.Equals(location, assemblyLocation))
                            return Assembly.LoadFrom(Path.Combine(assemblyLocation, assemblyName + ".dll"));
                        throw;
                    }
                    break;
                case "Devart.Data.MySql_":
                case "Devart.Data.Oracle_":
                case "Devart.Data.PostgreSql_":
                case "Devart.Data.SQLite_":
                case "Devart.Data.DB2_":
                    // Names ending in an underscore resolve to the name without it, e.g.
                    // "Devart.Data.Oracle_" loads "Devart.Data.Oracle" by partial name.
                    return Assembly.LoadWithPartialName(assemblyName.Substring(0, assemblyName.Length - 1));
            }

            // Returns the compiledAssembly field for the name PrepareAssembly recorded. Any other
            // name returns null, leaving it to other resolvers.
            if (assemblyName == compiledAssemblyName)
                return compiledAssembly;

            return null;
        }

        protected override void PrepareAssembly(CompilerParameters options, QueryType queryType)
        {
            base.PrepareAssembly(options, queryType);
            // Stores the output file name without its extension, e.g. "Query1.dll" gives "Query1".
            // The serializer uses it as ReplaceAssembly, and the resolver matches against it.
            serializer.ReplaceAssembly = compiledAssemblyName = Path.GetFileNameWithoutExtension(options.OutputAssembly);
        }

        protected override QueryInvoker CreateQueryInvokerCoder(string query, QueryType queryType, ModelExecutionBehaviour executionBehavior)
        {
            if (nhibernateAssembly == null)
                throw new EDApplicationException("Could not load file or assembly 'NHibernate.dll' or one of its dependencies. The system cannot find the file specified.");

            // Only metadata execution is supported; any other behaviour throws.
            if (executionBehavior != ModelExecutionBehaviour.Metadata)
                throw new InvalidOperationException("Unexpected ModelExecutionBehaviour.");

            Version ver = nhibernateAssembly.GetName().Version;
            // Versions from 2.1 up to but not including 3.2 select the nhibernate21 form of the
            // XML configuration, e.g. 3.1 gives true while 3.2 and 2.0 give false.
            bool nhibernate21 = ver >= new Version(2, 1) && ver < new Version(3, 2);

            string nhConfiguration = serializer.GetXmlConfigurationText(nhibernate21);
            string vendor = GetNHDriver();
            string sqlDriverName = GetSqlDriverName();
            string defaultNamespace = contextModel.GetDefaultNamespace();
            string nhMappings = "";
            MappingMode mode = MappingMode.Xml;

            // An enabled, valid Fluent template takes precedence over a Loquacious one. With
            // neither, XML mapping is used.
            if (contextModel.Settings.Templates.Any(c => c.Enabled && c.IsValid && (c.PredefinedTemplateName == "NHibernate FluentMapping C#" || c.Name.Contains("Fluent NHibernate"))))
                mode = MappingMode.Fluent;
            else if (contextModel.Settings.Templates.Any(c => c.Enabled && c.IsValid && (c.PredefinedTemplateName == "NHibernate Loquacious C#" || c.Name.Contains("Loquacious"))))
                mode = MappingMode.Loquacious;

            // XML mapping text is produced only in XML mode; the other modes pass an empty string.
            if (mode == MappingMode.Xml)
                nhMappings = serializer.GetXmlMappingText(true);

            consoleOutput = new StringWriter();
            // Redirects process-wide Console output so the logged SQL can be read back in
            // GetExecutesSQL.
            Console.SetOut(consoleOutput);

            switch (queryType)
            {
                // LinqPad queries also receive the default namespace. Any other query type yields
                // no invoker.
                case QueryType.LinqPad:
                    return new CodeGenerationQueryInvoker(query, nhConfiguration, nhMappings, mode, vendor, sqlDriverName, defaultNamespace);
                case QueryType.NormalQuery:
                    return new HibernateQueryInvoker(query, nhConfiguration, nhMappings, mode, vendor, sqlDriverName);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reference paths come from the loaded NHibernate's folder, or else from the configured
        /// path. With neither, bare file names are added. FluentNHibernate is referenced only when
        /// a Fluent template is enabled.
        /// </summary>
        protected override List<string> PrepareReferences()
        {
            string assembliesLocation = nhibernateAssembly != null 
                ? Path.GetDirectoryName(nhibernateAssembly.Location)
                : (string)Devart.Shell.ServiceManager.Options.GetValue("NHibernateOptions", "NHibernateAssembliesPath");

            var references = base.PrepareReferences();
            bool useFluentNH = contextModel.Settings.Templates.Any(c => c.Enabled && c.IsValid && (c.PredefinedTemplateName == "NHibernate FluentMapping C#" || c.Name.Contains("Fluent NHibernate")));
            if (!string.IsNullOrEmpty(assembliesLocation))
            {
                references.Add(Path.Combine(assembliesLocation, "NHibernate.dll"));
                // Prefers the actual location of an already loaded Iesi.Collections over the
                // folder guess.
                references.Add(iesiCollectionsAssembly != null ? iesiCollectionsAssembly.Location : Path.Combine(assembliesLocation, "Iesi.Collections.dll"));
                if (useFluentNH)
                    references.Add(fluentNHibernateAssembly != null ? fluentNHibernateAssembly.Location : Path.Combine(assembliesLocation, "FluentNHibernate.dll"));
            }
            else
            {
                references.Add("NHibernate.dll");
                references.Add("Iesi.Collections.dll");

                if (useFluentNH)
                    references.Add("FluentNHibernate.dll");
            }
            return references;
        }

        /// <summary>
        /// Maps the vendor's invariant name to the driver label passed to the invoker. An unknown
        /// or missing vendor gives an empty string.
        /// </summary>
        private string GetNHDriver()
        {
            Vendor vendor = Services.GetVendor(Model);
            if (vendor != null)
                switch (vendor.InvariantName)
                {
                    case "Devart.Data.MySql":
                        return "MySql";
                    case "Devart.Data.Oracle":
                        return "Oracle";
                    case "Devart.Data.PostgreSql":
                        return "PostgreSql";
                    case "Devart.Data.SQLite":
                        return "SQLite";
                    case "Devart.Data.DB2":
                        return "DB2";
                }
            return "";
        }

        private string GetSqlDriverName()
        {
            Vendor vendor = Services.GetVendor(Model);
            if (vendor != null)
                switch (vendor.InvariantName)
                {
                    case "Devart.Data.MySql":
                        return "MySql";
                    case "Devart.Data.Oracle":
                        return "Oracle";
                    case "Devart.Data.PostgreSql":
                        // This is the only case that differs from GetNHDriver: PostgreSQL becomes
                        // "PgSql" rather than "PostgreSql".
                        return "PgSql";
                    case "Devart.Data.SQLite":
                        return "SQLite";
                    case "Devart.Data.DB2":
                        return "DB2";
                }
            return "";
        }

        protected override string GetExecutesSQL(object queryObject)
        {
            string s = consoleOutput.ToString();
            // Only the single leading "NHibernate: " prefix is removed, e.g. "NHibernate: SELECT
            // ..." becomes "SELECT ...". Later lines keep theirs.
            if (s.StartsWith("NHibernate: "))
                s = s.Remove(0, "NHibernate: ".Length);

            return s;
        }

        /// <summary>
        /// Deletes first, then saves new objects, then flushes once, each through reflection on the
        /// context. Nothing happens when there is no context.
        /// </summary>
        public override void SaveChanges(IList<object> addedObjects, IList<object> deletedObjects)
        {
            if (context != null)
            {
                foreach (object deleted in deletedObjects)
                {
                    context.GetType().GetMethod("Delete", new Type[] { typeof(object) }).Invoke(context, new[] { deleted });
                }

                foreach (object added in addedObjects)
                {
                    context.GetType().GetMethod("Save", new Type[] { typeof(object) }).Invoke(context, new[] { added });
                }

                context.GetType().GetMethod("Flush", Type.EmptyTypes).Invoke(context, null);
            }
        }

        public override void Close()
        {
            if (context != null)
            {
                // Closes the context through reflection before the base close runs.
                context.GetType().GetMethod("Close", Type.EmptyTypes).Invoke(context, null);
            }
            base.Close();
        }

        public override bool IsModifiedContext
        {
            // Always reports the context as modified.
            get { return true; }
        }
    }
}
