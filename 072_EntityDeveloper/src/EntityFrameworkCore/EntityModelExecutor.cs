/*
 * Runs LINQ queries for an entity context model. It builds the list of assembly references,
 * captures console output to recover executed SQL, and applies added and deleted objects to the
 * context through reflection. The constructor and PrepareReferences may attach
 * AssemblyResolveHandler to the current AppDomain, and Dispose detaches it. The handler either
 * redirects registered full names to assemblies already loaded or loads files from the configured
 * folder. PrepareNamespace adds ModelQueryExecutor.ExecutionCount as a suffix to the model's
 * namespaces and name and keeps the originals for UnPrepareNamespace, and ValidateError strips
 * that suffix from error text. CreateQueryInvokerCoder must run before GetExecutesSQL, because it
 * creates the writer that GetExecutesSQL reads.
 */
using System;
using System.Xml.Serialization;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Reflection;
using Microsoft.CSharp;
using System.Diagnostics;
using Devart.Shell;
using EntityDeveloper.EntityFrameworkCore;

namespace EntityDeveloper.EntityFrameworkCore
{
	/// <summary>
	/// Class EntityModelExecutor
	/// </summary>
	public class EntityModelExecutor : ModelQueryExecutor
	{
		/// <summary>
		/// Empty until PrepareReferences reads the configured folder on its non-solution path.
		/// AssemblyResolveHandler also searches it, so a resolve that happens earlier checks paths
		/// relative to the current directory.
		/// </summary>
		private string coreReferencesFolder;

		/// <summary>
		/// Together with the next two fields, these are the model's names saved by PrepareNamespace
		/// before it adds the suffix, and written back by UnPrepareNamespace.
		/// </summary>
		private string defaultNamespace;
		private string className;
		private string contextNamespace;
		/// <summary>
		/// Null until CreateQueryInvokerCoder creates it. GetExecutesSQL reads everything written
		/// to Console since then.
		/// </summary>
		private TextWriter consoleOuput;
		/// <summary>
		/// Maps a requested assembly full name to the full name of an already loaded assembly that
		/// should be returned instead. It is created lazily, and its presence switches
		/// AssemblyResolveHandler to redirect mode inside the IDE.
		/// </summary>
		private Dictionary<string, string> customAppDomainAssebliesNames;
		/// <summary>
		/// Keeps the handler from being attached twice, and lets Dispose detach it only when it was
		/// attached.
		/// </summary>
		private bool appDomainhandlerAdded;
		/// <summary>
		/// Default initializer
		/// </summary>
		public EntityModelExecutor(ContextModel contextModel)
			: base(contextModel)
		{
			this.coreReferencesFolder = string.Empty;
			// Outside the IDE, or for a .NET Core project, the handler is attached at once so that
			// dependencies the runtime cannot find are looked up in coreReferencesFolder.
			if (!StartupInfo.IsUnderVs || ServiceManager.GetService<ISolutionStructureProvider>().IsNetCoreProject())
				AddAppDomainHandler();
		}
		public override void Dispose()
		{
			if (appDomainhandlerAdded)
			{
				// Removing a newly created delegate works because delegate removal compares target
				// and method, not identity. Without this step, the AppDomain would keep this
				// executor reachable and its handler active after disposal.
				AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(AssemblyResolveHandler);
				appDomainhandlerAdded = false;
			}
			base.Dispose();
		}
		private void AddAppDomainHandler()
		{
			if (!appDomainhandlerAdded)
			{
				AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolveHandler);
				appDomainhandlerAdded = true;
			}
		}
		/// <summary>
		/// Compile query
		/// </summary>
		/// <param name="query">Query</param>
		/// <param name="queryType">Type of query</param>
		/// <param name="executionBehavior">Execution type</param>
		/// <returns>Query result</returns>
		protected override QueryInvoker CreateQueryInvokerCoder(string query, QueryType queryType, ModelExecutionBehaviour executionBehavior)
		{
			#region Compile
			// Only the EntityFrameworkCore behaviour is handled; any other value is rejected
			// before Console is redirected.
			if (executionBehavior != ModelExecutionBehaviour.EntityFrameworkCore)
				throw new InvalidOperationException("Unexpected ModelExecutionBehaviour.");

			// A new StringWriter is created for each query, and Console output goes to it from
			// this point on. GetExecutesSQL later searches this text for the command log.
			consoleOuput = new StringWriter();
			Console.SetOut(consoleOuput);

			switch (queryType)
			{
				case QueryType.Linq:					
					// Uses the context namespace when it is set and falls back to the model's
					// default namespace otherwise. For example, an empty ContextNamespace gives
					// GetDefaultNamespace(). This local variable hides the field of the same name.
					String defaultNamespace = String.IsNullOrEmpty(Model.ContextNamespace) ? Model.GetDefaultNamespace() : Model.ContextNamespace;									
					return new EntityLinqQueryInvoker(query, executionBehavior, defaultNamespace, Model.Name, null, null);
				case QueryType.EntitySql:
					// ESQL is refused with an application error. Any other query type yields a
					// null invoker.
					throw new EDApplicationException("Model is not support ESQL query.");
				default:
					return null;
			}
			#endregion
		}
		/// <summary>
		/// Get all executers sql
		/// </summary>
		/// <param name="queryObject">Query invoker</param>
		/// <returns>SQL script</returns>
		protected override string GetExecutesSQL(object queryObject)
		{
			var sql = consoleOuput.ToString();
			// Drops everything before the first Executed DbCommand. For example, "info...Executed
			// DbCommand (3ms)..." becomes "Executed DbCommand (3ms)...". When the marker is absent
			// (-1) or already at position 0, the text is returned whole.
			var index = sql.IndexOf("Executed DbCommand");
			if (index > 0)
				sql = sql.Substring(index);

			return sql;
		}
		/// <summary>
		/// Prepares the references.
		/// </summary>
		/// <returns></returns>
		protected override List<string> PrepareReferences()
		{
			// Adds to the base list. The names in efReferencesName are simple assembly names. They
			// are resolved through the solution when running in the IDE for a non-.NET Core
			// project, and as .dll files in coreReferencesFolder otherwise.
			var references = base.PrepareReferences();
			List<string> efReferencesName = new List<string>();
			efReferencesName.Add("Microsoft.EntityFrameworkCore");
			efReferencesName.Add("Microsoft.EntityFrameworkCore.Relational");
			efReferencesName.Add("Microsoft.Extensions.Primitives");
			efReferencesName.Add("Microsoft.Extensions.Options");
			efReferencesName.Add("Microsoft.Extensions.DependencyInjection");
			efReferencesName.Add("Microsoft.Extensions.DependencyInjection.Abstractions");
			efReferencesName.Add("Microsoft.Extensions.Logging");
			efReferencesName.Add("Microsoft.Extensions.Logging.Abstractions");
			efReferencesName.Add("Microsoft.Extensions.Caching.Abstractions");
			efReferencesName.Add("Microsoft.Extensions.Caching.Memory");
			efReferencesName.Add("System.Diagnostics.DiagnosticSource");
			efReferencesName.Add("System.Collections.Immutable");
			efReferencesName.Add("System.Interactive.Async");
			efReferencesName.Add("Remotion.Linq");
			efReferencesName.Add("Microsoft.Extensions.Logging");


			ISolutionStructureProvider solStructureProvider = ServiceManager.GetService<ISolutionStructureProvider>();
			// Solution path: every reference is an assembly resolved through the solution
			// provider, and its Location is added.
			if (StartupInfo.IsUnderVs && !solStructureProvider.IsNetCoreProject())
			{
				string connProviderName = this.Model.Connection.ProviderName;
				//entity assemblies
				if (connProviderName == "System.Data.SqlClient")
					efReferencesName.Add("System.Data.SqlClient");
				foreach (string refName in efReferencesName)
				{
					// ResolveAssembly throws when the solution cannot supply the assembly, so
					// every name in the list is mandatory here.
					Assembly assembly = ResolveAssembly(refName, solStructureProvider);
					references.Add(assembly.Location);
					if (refName == "Microsoft.EntityFrameworkCore")
					{
						AssemblyName asmName = assembly.GetName();

						// Major version 2 or higher adds the netstandard assembly and two more
						// references. A minor version of 1 or higher also registers the name
						// redirect. For example, 2.0 and 3.0 skip the redirect, while 2.1 and 3.1
						// register it.
						if (asmName.Version.Major >= 2)
						{
							references.Add(Assembly.Load("netstandard, Version=2.0.0.0").Location);
							references.Add(ResolveAssembly("System.ComponentModel.Annotations", solStructureProvider).Location);
							references.Add(ResolveAssembly("Microsoft.Extensions.Configuration.Abstractions", solStructureProvider).Location);
							if (asmName.Version.Minor >= 1)
							{
								if (customAppDomainAssebliesNames == null)
									customAppDomainAssebliesNames = new Dictionary<string, string>(1);
								// Registers the redirect and attaches the handler. The handler
								// returns an assembly only if one with the target full name is
								// already loaded.
								customAppDomainAssebliesNames.Add("System.ComponentModel.Annotations, Version=4.2.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.ComponentModel.Annotations, Version=4.2.1.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
								AddAppDomainHandler();
							}
						}
					}
				}
				//provider assemblies
				//devart provider assemblies
				if (ProvidersManager.IsDevartProvider(connProviderName))
				{
					references.Add(ResolveAssembly("Devart.Data", solStructureProvider).Location);
					references.Add(ResolveAssembly(connProviderName, solStructureProvider).Location);
					references.Add(ResolveAssembly(connProviderName + ".Entity.EFCore", solStructureProvider).Location);
				}
				//other assemblies
				else
				{
					// Other providers take their names from PrepareProviderNames. An unlisted
					// provider yields an empty list and adds nothing.
					foreach (string refName in PrepareProviderNames(connProviderName))
						references.Add(ResolveAssembly(refName, solStructureProvider).Location);
				}
				if (solStructureProvider != null)
				{
					// These two references are optional. Each is added only when the solution
					// resolves it, and a null result is skipped.
					var types_assembly = solStructureProvider.ResolveReferencedAssembly("Microsoft.SqlServer.Types");
					if (types_assembly != null)
					{
						references.Add(types_assembly.Location);
					}
					var abstraction_asseblmy = solStructureProvider.ResolveReferencedAssembly("Microsoft.EntityFrameworkCore.Abstractions");
					if (abstraction_asseblmy != null)
					{
						references.Add(abstraction_asseblmy.Location);
					}
				}
			}
			else
			{
				// {0} receives the full path that was tried, so the message names the exact
				// missing file.
				string notFoundMessage = "Could not find the assembly '{0}'. Specify the paths to the required assemblies in the EntityDeveloper.exe.config file. For more information please see the documentation.";
				var eF8Ssection = ProductInfo.OpenConfiguration().GetSection("entityDeveloper/EFCore") as Configuration.EntityConfigurationSection;
				// If the section is absent, coreReferencesFolder keeps its earlier value, which is
				// empty from the constructor.
				if (eF8Ssection != null)
					coreReferencesFolder = eF8Ssection.AssembliesPath == null ? "" : eF8Ssection.AssembliesPath;
				// These two are added as bare file names, without coreReferencesFolder.
				references.Add("System.Threading.Tasks.dll");
				references.Add("System.Collections.dll");
				string fileName;
				efReferencesName.Add("Microsoft.Extensions.Configuration.Abstractions");
				//inspect model object
				if ((StartupInfo.IsUnderVs && solStructureProvider.IsNetCoreProject()) || Model.Settings.TargetFramework.IsNetCore())
				{
					if (this.Model.Settings.ConnectionStringInAppConfig &&
						!String.IsNullOrEmpty(Model.Settings.AppConnectionStringName))
					{
						efReferencesName.Add("Microsoft.Extensions.Configuration.Json");
					}
				}
				foreach (string refName in efReferencesName)
				{
					// Every listed name must exist as folder\name.dll. The first missing file
					// stops preparation with an error that names its path.
					fileName = Path.Combine(coreReferencesFolder, refName + ".dll");
					if (File.Exists(fileName))
						references.Add(fileName);
					else
						throw new EDApplicationException(string.Format(notFoundMessage, fileName));

					if (refName == "Microsoft.EntityFrameworkCore")
					{
						// Assembly.LoadFile loads the file into the current process to read its
						// version. Major 2 or higher needs the same extra references as the
						// solution path, taken from the folder, but no redirect is registered.
						AssemblyName asmName = Assembly.LoadFile(fileName).GetName();
						if (asmName.Version.Major >= 2)
						{
							references.Add(Assembly.Load("netstandard, Version=2.0.0.0").Location);
							foreach (string refName1 in new string[] { "System.ComponentModel.Annotations", "Microsoft.Extensions.Configuration.Abstractions" })
							{
								var filePath = Path.Combine(coreReferencesFolder, refName1 + ".dll");
								if (File.Exists(filePath))
									references.Add(filePath);
								else
									throw new EDApplicationException(string.Format(notFoundMessage, filePath));
							}
						}
					}
				}
				// These files are optional: each one is added when it exists, and a missing one is
				// skipped without error.
				List<string> optionalAssemblyList = new List<string> { "Microsoft.EntityFrameworkCore.Abstractions.dll", "Microsoft.Extensions.Configuration.EnvironmentVariables.dll", "Microsoft.Extensions.Configuration.FileExtensions.dll" };
				foreach (var dllFileName in optionalAssemblyList)
				{
					fileName = Path.Combine(coreReferencesFolder, dllFileName);
					if (File.Exists(fileName))
						references.Add(fileName);
				}
				string connProviderName = this.Model.Connection.ProviderName;

				//devart providers
				if (ProvidersManager.IsDevartProvider(connProviderName))
				{
					string devartFolder = ProvidersManager.GetDevartProviderFolder(connProviderName);

					// When ProvidersManager gives no folder for the provider, the core folder is
					// used instead.
					if (String.IsNullOrEmpty(devartFolder))
						devartFolder = coreReferencesFolder;

					string efcoreProvider = Path.Combine(coreReferencesFolder, connProviderName + ".Entity.EFCore.dll");

					// The provider's EF Core assembly is first looked for in the core folder. If
					// it is not there, a subfolder of devartFolder is chosen by
					// EntityFrameworkCoreVersion: Version1 uses Entity\EFCore, Version2 uses
					// Entity\EFCore2, and any other value uses Entity\EFCore3. For example,
					// provider X with Version2 gives
					// devartFolder\Entity\EFCore2\X.Entity.EFCore.dll.
					if (!File.Exists(efcoreProvider))
					{
						if (Model.Settings.EntityFrameworkCoreVersion == EntityFrameworkCoreVersion.Version1)
							efcoreProvider = Path.Combine(Path.Combine(devartFolder, "Entity\\EFCore"), (connProviderName + ".Entity.EFCore.dll"));
						else if (Model.Settings.EntityFrameworkCoreVersion == EntityFrameworkCoreVersion.Version2)
							efcoreProvider = Path.Combine(Path.Combine(devartFolder, "Entity\\EFCore2"), (connProviderName + ".Entity.EFCore.dll"));
						else
							efcoreProvider = Path.Combine(Path.Combine(devartFolder, "Entity\\EFCore3"), (connProviderName + ".Entity.EFCore.dll"));
					}

					// All three files are required and are checked in order. The error names the
					// first one that is missing.
					var devartRequaredReferences = new string[] { Path.Combine(devartFolder, "Devart.Data.dll"), Path.Combine(devartFolder, connProviderName + ".dll"), efcoreProvider };
					foreach (string fileReference in devartRequaredReferences)
					{
						if (File.Exists(fileReference))
						{
							references.Add(fileReference);
						}
						else
						{
							throw new EDApplicationException(string.Format(notFoundMessage, fileReference));
						}
					}
				}
				//other providers
				else
				{
					//provider assesmbles
					List<string> providerAssesmbliesNames = PrepareProviderNames(connProviderName);
					// Every name from PrepareProviderNames must exist in the core folder. An
					// unlisted provider gives an empty list, so nothing is checked.
					foreach (string refName in providerAssesmbliesNames)
					{
						fileName = Path.Combine(coreReferencesFolder, refName + ".dll");
						if (File.Exists(fileName))
							references.Add(fileName);
						else
							throw new EDApplicationException(string.Format(notFoundMessage, fileName));
					}
				}
			}

			return references;
		}

		protected override bool ExcludeReference(string location)
		{
			// Matches on the end of the location string, so the name with or without .dll counts
			// as excluded.
			return location.EndsWith(@"System.ComponentModel.DataAnnotations") || location.EndsWith(@"System.ComponentModel.DataAnnotations.dll");
		}

		private List<string> PrepareProviderNames(string connProviderName)
		{
			var references = new List<string>();

			// Maps a provider name to the simple names of its EF Core provider assembly and its
			// dependencies. Both SQLite provider names share the same six entries. Any other name
			// returns an empty list.
			switch (connProviderName)
			{
				case "System.Data.SqlClient":
					references.Add("Microsoft.EntityFrameworkCore.SqlServer");
					break;
				case "System.Data.SqlServerCe.3.5":
					references.Add("EntityFrameworkCore.SqlServerCompact35");
					break;
				case "System.Data.SqlServerCe.4.0":
					references.Add("EntityFrameworkCore.SqlServerCompact40");
					break;
				case "Npgsql":
					references.Add("NpgSql.EntityFrameworkCore.PostgreSQL");
					references.Add("Npgsql");
					break;
				case "IBM.Data.DB2":
					references.Add("EntityFramework.IBMDataServer");
					break;
				case "MySql.Data.MySqlClient":
					references.Add("MySql.Data.EntityFrameworkCore");
					references.Add("MySql.Data");
					break;
				case "Microsoft.Data.SQLite":
				case "System.Data.SQLite":
					references.Add("Microsoft.EntityFrameworkCore.Sqlite");
					references.Add("Microsoft.Data.Sqlite");
					references.Add("SQLitePCLRaw.core");
					references.Add("SQLitePCLRaw.batteries_green");
					references.Add("SQLitePCLRaw.batteries_v2");
					references.Add("SQLitePCLRaw.provider.e_sqlite3");
					break;
			}

			return references;
		}

		private static Assembly ResolveAssembly(string assemblyName, ISolutionStructureProvider solStructureProvider)
		{
			Assembly assembly = null;
			// A null provider and an unresolved name both lead to the exception, so callers never
			// get null back.
			if (solStructureProvider != null)
				assembly = solStructureProvider.ResolveReferencedAssembly(assemblyName);
			if (assembly == null)
			{
				throw new EDApplicationException(string.Format("Could not load file or assembly '{0}' or one of its dependencies. The system cannot find the file specified.", assemblyName));
			}

			return assembly;
		}

		/// <summary>
		/// Assemly.ResolveEventHandler
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="args">args</param>
		/// <returns>Assembly</returns>
		private Assembly AssemblyResolveHandler(object sender, ResolveEventArgs args)
		{
			// Inside the IDE, when name pairs are registered in PrepareReferences, only those are
			// redirected, and only to an assembly that is already loaded; otherwise null lets
			// normal binding fail. Without registered pairs, assemblies are loaded from the folder.
			if (StartupInfo.IsUnderVs && customAppDomainAssebliesNames != null)
			{
				string assemblyFullName;
				if (customAppDomainAssebliesNames.TryGetValue(args.Name, out assemblyFullName))
				{
					// FirstOrDefault yields null when no loaded assembly has the target full name,
					// so binding then fails normally.
					return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(assembly => assembly.FullName == assemblyFullName);
				}
			}
			else
			{
				string asemblyFileName = args.Name;
				int commaIndex = asemblyFileName.IndexOf(',');
				if (commaIndex >= 0)
					asemblyFileName = asemblyFileName.Substring(0, commaIndex);
				if (File.Exists(Path.Combine(coreReferencesFolder, asemblyFileName + ".dll")))
				{
					return Assembly.LoadFrom(Path.Combine(coreReferencesFolder, asemblyFileName + ".dll"));
				}
			}

			return null;
		}
		/// <summary>
		/// Entity save changes
		/// </summary>
		public override void SaveChanges(IList<object> addedObjects, IList<object> deletedObjects)
		{
			try
			{
				// With a null context nothing is saved. Deletions are removed and saved first,
				// then additions are added and saved together. With pending deletions, SaveChanges
				// therefore runs twice. The context is reached only through reflection, by method
				// name and parameter types.
				if (context != null)
				{
					if (deletedObjects.Count > 0)
					{
						foreach (var deleteObj in deletedObjects)
						{
							context.GetType().GetMethod("Remove", new Type[] { typeof(object) }).Invoke(context, new object[] { deleteObj });
						}
						context.GetType().GetMethod("SaveChanges", Type.EmptyTypes).Invoke(context, null);
					}

					if (addedObjects.Count > 0)
					{
						foreach (var addObj in addedObjects)
						{
							// Add is looked up by the signature (object, GraphBehavior), with the
							// GraphBehavior type taken from the assembly of the context's
							// grandparent base type. Null is passed for that argument.
							context.GetType().GetMethod("Add", new Type[] { typeof(object), context.GetType().BaseType.BaseType.Assembly.GetType("Microsoft.EntityFrameworkCore.GraphBehavior") }).Invoke(context, new object[] { addObj, null });
						}
					}

					context.GetType().GetMethod("SaveChanges", Type.EmptyTypes).Invoke(context, null);
				}
			}
			catch (Exception e)
			{
				// Uses the inner exception's message when there is one, because MethodInfo.Invoke
				// wraps exceptions from the target in TargetInvocationException. ValidateError
				// then removes the execution-count suffixes.
				string errorMessage = e.InnerException != null ? e.InnerException.Message : e.Message;
				throw new EDApplicationException(ValidateError(errorMessage));
			}
		}
		/// <summary>
		/// Get flag that shows if the context was modified.
		/// </summary>
		public override bool IsModifiedContext
		{
			get
			{
				// Reads the public HasChanges property by reflection and unboxes it to bool, so
				// context must already be set.
				return (bool)context.GetType().GetProperty("HasChanges", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty).GetValue(context, null);
			}
		}

		protected override void PrepareNamespace(ContextModel model)
		{
			// Saves the current names first, so that UnPrepareNamespace can restore them after
			// compilation. An empty context namespace is saved and restored as empty.
			defaultNamespace = this.Model.DefaultNamespace;
			contextNamespace = this.Model.ContextNamespace;
			className = this.Model.Name;

			//Namespaces
			string defNamespace = this.Model.GetDefaultNamespace();
			// Adds the execution count as a suffix so that each run compiles under new names. For
			// example, with count 3, namespace Model becomes Model3 and name Ctx becomes Ctx3. An
			// unset context namespace becomes the default namespace plus the count.
			this.Model.SetDefaultNamespace(defNamespace + ModelQueryExecutor.ExecutionCount);
			if (!String.IsNullOrEmpty(this.Model.ContextNamespace))
			{
				this.Model.SetContextNamespace(this.Model.ContextNamespace + ModelQueryExecutor.ExecutionCount);
			}
			else
			{
				this.Model.SetContextNamespace(defNamespace + ModelQueryExecutor.ExecutionCount);
			}
			this.Model.SetInternalName(this.Model.Name + ModelQueryExecutor.ExecutionCount);
		}
		protected override void UnPrepareNamespace(ContextModel model)
		{
			this.Model.SetDefaultNamespace(defaultNamespace);
			this.Model.SetContextNamespace(contextNamespace);
			this.Model.SetInternalName(className);
		}
		protected override string ValidateError(string error)
		{
			// Reverses the renaming in error text so that messages show the model's own names. For
			// example, with count 3, Model3 becomes Model and Ctx3 becomes Ctx. The context
			// namespace is replaced only when it is set.
			string message = error.Replace(this.Model.GetDefaultNamespace() + ModelQueryExecutor.ExecutionCount, this.Model.DefaultNamespace)
				.Replace(this.Model.Name + ModelQueryExecutor.ExecutionCount, this.Model.Name);
			if (!string.IsNullOrEmpty(this.Model.ContextNamespace))
			{
				message = message.Replace(this.Model.ContextNamespace + ModelQueryExecutor.ExecutionCount, this.Model.ContextNamespace);
			}
			return message;
		}
		/// <summary>
		/// model.
		/// </summary>
		public EntityContextModel Model
		{
			get
			{
				// The base model must be an EntityContextModel; any other ContextModel makes this
				// cast throw.
				return (EntityContextModel)base.Model;
			}
		}
	}
}
