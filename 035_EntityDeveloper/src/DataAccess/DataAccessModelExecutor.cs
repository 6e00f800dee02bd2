/*
 * Runs model queries for a Data Access model: it gathers the OpenAccess assemblies a compiled
 * query needs, locates enhancer.exe, runs it over each built assembly, and pushes edits back
 * through the runtime context by reflection. PrepareReferences must run first, since it sets
 * assemblyPath and enhancerPath, which PostBuildAssembly and the AssemblyResolve handler then
 * read. Inside Visual Studio, references come from the solution; otherwise they come from the
 * entityDeveloper/DataAccess configuration section. PrepareNamespace suffixes the model's
 * namespaces and name with ExecutionCount, UnPrepareNamespace restores them from saved fields, and
 * ValidateError strips the suffix from error text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;

using EntityDeveloper.TemplateEngine;
using Devart.Shell;

namespace EntityDeveloper.DataAccess
{
	public class DataAccessModelExecutor : ModelQueryExecutor
	{
		/// <summary>
		/// Folder holding the OpenAccess assemblies, set by PrepareReferences; it is empty until
		/// then, so the resolve handler and the enhancer arguments depend on that call.
		/// </summary>
		private string assemblyPath;
		/// <summary>
		/// Full path of enhancer.exe chosen by PrepareReferences; PostBuildAssembly refuses to run
		/// if it is empty or the file is missing.
		/// </summary>
		private string enhancerPath;
		/// <summary>
		/// The original default namespace, context namespace and name, saved by PrepareNamespace so
		/// that UnPrepareNamespace can put them back.
		/// </summary>
		private string defaultNamespace;
		private string modelName;
		private string contextNamespace;
		/// <summary>
		/// Collects every non-empty stdout line of enhancer.exe; any text here makes
		/// PostBuildAssembly fail, even with exit code zero.
		/// </summary>
		private string errors = "";

		public DataAccessModelExecutor(ContextModel contextModel)
			: base(contextModel)
		{
			this.assemblyPath = String.Empty;
			this.enhancerPath = String.Empty;

			// The resolve handler is hooked only outside Visual Studio, so the referenced
			// OpenAccess assemblies load from assemblyPath; Dispose unhooks it under the same
			// condition.
			if (!StartupInfo.IsUnderVs)
				AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnResolveAssembly);
		}

		public override void Dispose()
		{
			// A fresh delegate still removes the handler, because delegates compare equal by
			// target and method.
			if (!StartupInfo.IsUnderVs)
				AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(OnResolveAssembly);
			base.Dispose();
		}

		#region New Behaviour

		protected override QueryInvoker CreateQueryInvokerCoder(string query, QueryType queryType,
			ModelExecutionBehaviour executionBehavior)
		{
			// Only DataAndSql is supported; any other behaviour fails before the query type is
			// looked at.
			if (executionBehavior != ModelExecutionBehaviour.DataAndSql)
				throw new InvalidOperationException("Unexpected ModelExecutionBehaviour.");

			switch (queryType)
			{
				case QueryType.LINQ:
					// An empty ContextNamespace falls back to the model's computed default
					// namespace.
					string contextNamespace = String.IsNullOrEmpty(Model.ContextNamespace) ? Model.GetDefaultNamespace() : Model.ContextNamespace;
						
					// Passes the connection string twice, once as a C# verbatim literal (the @
					// prefix) and once as a VB literal, each followed by the model name, one for
					// each generated language.
					return new LinqQueryInvoker(query, executionBehavior,
						contextNamespace, Model.Name,
						String.Format("@\"{0}\", \"{1}\"", ModelUtils.GetQuotedString(Model.FormatConnectionString(ModelLanguage.CS)), Model.Name),
						String.Format("\"{0}\", \"{1}\"", ModelUtils.GetQuotedString(Model.FormatConnectionString(ModelLanguage.VB)), Model.Name));
				case QueryType.EntitySql:
					throw new EDApplicationException("Data Access model is not support ESQL query.");
				default:
					// Query types other than LINQ and Entity SQL yield no invoker.
					return null;
			}
		}

		protected override List<OutputFile> InternalPrepare(ContextModel model)
		{
			// Both flags are saved so that the forced values last only for the base preparation;
			// the finally block restores them even if preparation throws.
			bool enablesavetemplate = Model.Settings.ConfigurationSettings.EnableSaveConfiguration;
			bool generatexmlconfiguration = Model.Settings.ConfigurationSettings.GenerateXmlConfiguration;

			Model.Settings.ConfigurationSettings.EnableSaveConfiguration = true;
			Model.Settings.ConfigurationSettings.GenerateXmlConfiguration = false;
			try
			{
				return base.InternalPrepare(Model);
			}
			finally
			{
				Model.Settings.ConfigurationSettings.EnableSaveConfiguration = enablesavetemplate;
				Model.Settings.ConfigurationSettings.GenerateXmlConfiguration = generatexmlconfiguration;
			}
		}

		/// <summary>
		/// The SQL shown is whatever the query object's ToString returns.
		/// </summary>
		protected override string GetExecutesSQL(object queryObject)
		{
			return queryObject.ToString();
		}

		protected override List<string> PrepareReferences()
		{
			List<string> referencedAssemblies = base.PrepareReferences();

			// Inside Visual Studio, the solution's OpenAccess reference must exist on disk; its
			// folder becomes assemblyPath for the sibling lookups and for the enhancer arguments.
			if (StartupInfo.IsUnderVs)
			{
				ISolutionStructureProvider ssp = ServiceManager.GetService<ISolutionStructureProvider>();

				string orenetatorRef = ssp.GetReferencedAssemblyPath("Telerik.OpenAccess");
				if (String.IsNullOrEmpty(orenetatorRef) || !File.Exists(orenetatorRef))
					throw new EDApplicationException(String.Format("Could not load file or assembly '{0}' or one of its dependencies. The system cannot find the file specified.",
						"Telerik.OpenAccess"));
				this.assemblyPath = Path.GetDirectoryName(orenetatorRef);

				Assembly assembly;

				// ResolveAssembly throws rather than returning null, so each Add below gets a real
				// location.
				assembly = ResolveAssembly("Telerik.OpenAccess", ssp);
				referencedAssemblies.Add(assembly.Location);
				
				// Each companion assembly is taken from the folder of the main reference when
				// present, and otherwise is resolved through the solution, which throws if that
				// also fails.
				string assemblyPath = Path.Combine(this.assemblyPath, "Telerik.OpenAccess.Runtime.dll");
				if (File.Exists(assemblyPath))
					referencedAssemblies.Add(assemblyPath);
				else
				{
					assembly = ResolveAssembly("Telerik.OpenAccess.Runtime", ssp);
					referencedAssemblies.Add(assembly.Location);
				}

				assemblyPath = Path.Combine(this.assemblyPath, "Telerik.OpenAccess.35.Extensions.dll");
				if (File.Exists(assemblyPath))
					referencedAssemblies.Add(assemblyPath);
				else
				{
					assembly = ResolveAssembly("Telerik.OpenAccess.35.Extensions", ssp);
					referencedAssemblies.Add(assembly.Location);
				}

				assemblyPath = Path.Combine(this.assemblyPath, "Telerik.OpenAccess.40.Extensions.dll");
				if (File.Exists(assemblyPath))
					referencedAssemblies.Add(assemblyPath);
				else
				{
					assembly = ResolveAssembly("Telerik.OpenAccess.40.Extensions", ssp);
					referencedAssemblies.Add(assembly.Location);
				}

				if (ssp != null)
				{
					// Add Microsoft.SqlServer.Types.dll from vs extensions
					Assembly typesAssembly = ssp.ResolveReferencedAssembly("Microsoft.SqlServer.Types");
					if (typesAssembly != null)
						referencedAssemblies.Add(typesAssembly.Location);
				}
			}
			else
			{
				// Outside Visual Studio, both folders come from the config section; without that
				// section they stay empty, and Path.Combine then yields bare file names checked
				// against the current directory.
				string couldNotFindAssemblyErrorMessage = "Could not find the assembly '{0}'. Specify the paths to the required assemblies in the EntityDeveloper.exe.config file. For more information please see the documentation.";
				string programPath = String.Empty;

				EntityDeveloper.DataAccess.Configuration.DataAccessConfigurationSection configuration =
					ProductInfo.OpenConfiguration().GetSection("entityDeveloper/DataAccess") as EntityDeveloper.DataAccess.Configuration.DataAccessConfigurationSection;
				if(configuration != null)
				{
					this.assemblyPath = configuration.AssembliesPath != null ? configuration.AssembliesPath : "";
					programPath = configuration.EnhancerPath != null ? configuration.EnhancerPath : "";
				}

				// Each of the four assemblies must exist. The error names the full path that was
				// tried, e.g. C:\lib\Telerik.OpenAccess.dll for AssembliesPath C:\lib.
				string assemblyPath = Path.Combine(this.assemblyPath, "Telerik.OpenAccess.dll");
				if (File.Exists(assemblyPath))
					referencedAssemblies.Add(assemblyPath);
				else
					throw new EDApplicationException(String.Format(couldNotFindAssemblyErrorMessage, assemblyPath));

				assemblyPath = Path.Combine(this.assemblyPath, "Telerik.OpenAccess.Runtime.dll");
				if (File.Exists(assemblyPath))
					referencedAssemblies.Add(assemblyPath);
				else
					throw new EDApplicationException(String.Format(couldNotFindAssemblyErrorMessage, assemblyPath));

				assemblyPath = Path.Combine(this.assemblyPath, "Telerik.OpenAccess.35.Extensions.dll");
				if (File.Exists(assemblyPath))
					referencedAssemblies.Add(assemblyPath);
				else
					throw new EDApplicationException(String.Format(couldNotFindAssemblyErrorMessage, assemblyPath));

				assemblyPath = Path.Combine(this.assemblyPath, "Telerik.OpenAccess.40.Extensions.dll");
				if (File.Exists(assemblyPath))
					referencedAssemblies.Add(assemblyPath);
				else
					throw new EDApplicationException(String.Format(couldNotFindAssemblyErrorMessage, assemblyPath));

				// Microsoft.SqlServer.Types is referenced by file name only when some class
				// property or method parameter uses Geometry, Geography or HierarchyId.
				if(Model.Classes.Any(o => o.Properties.Any(property => property.Type is DataAccessType
					&& ((DataAccessType)property.Type == DataAccessType.Geometry
					|| (DataAccessType)property.Type == DataAccessType.Geography
					|| (DataAccessType)property.Type == DataAccessType.HierarchyId)))
					|| Model.Methods.Any(o => o.Parameters.Any(p => p.Type is DataAccessType
					&& ((DataAccessType)p.Type == DataAccessType.Geometry
					|| (DataAccessType)p.Type == DataAccessType.Geography
					|| (DataAccessType)p.Type == DataAccessType.HierarchyId))))

					referencedAssemblies.Add("Microsoft.SqlServer.Types.dll");

				// Search order is programPath, then its enhancer subfolder, then its
				// tools\enhancer subfolder, then the same three under assemblyPath; the first
				// existing file wins. With EnhancerPath C:\X, the first candidate is
				// C:\X\enhancer.exe.
				string[] paths = {
					Path.Combine(programPath, "enhancer.exe"),
					Path.Combine(Path.Combine(programPath, "enhancer"), "enhancer.exe"),
					Path.Combine(Path.Combine(Path.Combine(programPath, "tools"), "enhancer"), "enhancer.exe"),
					Path.Combine(this.assemblyPath, "enhancer.exe"),
					Path.Combine(Path.Combine(this.assemblyPath, "enhancer"), "enhancer.exe"),
					Path.Combine(Path.Combine(Path.Combine(this.assemblyPath, "tools"), "enhancer"), "enhancer.exe")
				};
				foreach (string path in paths)
				{
					if (File.Exists(path))
					{
						enhancerPath = path;
						break;
					}
				}
			}
			
			// Fluent api location
			if (String.IsNullOrEmpty(enhancerPath))
			{
				// Fallback for both branches when no enhancer was found; inside Visual Studio this
				// is the only place in the class that sets it. It goes three folders up from
				// assemblyPath and takes the first Telerik.DataAccess.Fluent* folder; for
				// C:\A\B\C\bin that parent is C:\A. The path is not checked here;
				// PostBuildAssembly checks it.
				DirectoryInfo diAssemblyPath = new DirectoryInfo(this.assemblyPath);
				if (diAssemblyPath.Parent != null && diAssemblyPath.Parent.Parent != null && diAssemblyPath.Parent.Parent.Parent != null &&
					diAssemblyPath.Parent.Parent.Parent.GetDirectories("Telerik.DataAccess.Fluent*").Length != 0) // folder for 2010.3
				{
					DirectoryInfo diFluent = diAssemblyPath.Parent.Parent.Parent.GetDirectories("Telerik.DataAccess.Fluent*").First();
					enhancerPath = Path.Combine(Path.Combine(Path.Combine(diFluent.FullName, "tools"), "enhancer"), "enhancer.exe");
				}
			}

			return referencedAssemblies;
		}

		/// <summary>
		/// Runs enhancer.exe on the built assembly with an -assembly argument and four -reference
		/// arguments pointing into assemblyPath, hidden and with stdout captured.
		/// </summary>
		protected override void PostBuildAssembly(string fileName)
		{
			if (String.IsNullOrEmpty(enhancerPath) || !File.Exists(enhancerPath))
				throw new EDApplicationException("Could not find the file 'enhancer.exe', which is required for Telerik Open Access runtime.");

			// Cleared on each run because the field outlives a single build.
			errors = "";
			Process process = new Process();
			process.StartInfo.FileName = enhancerPath;
			process.StartInfo.Arguments = "-assembly:\"" + fileName + "\"";
			process.StartInfo.Arguments += " -reference:\"" + Path.Combine(assemblyPath, "Telerik.OpenAccess.dll") + "\"";
			process.StartInfo.Arguments += " -reference:\"" + Path.Combine(assemblyPath, "Telerik.OpenAccess.Runtime.dll") + "\"";
			process.StartInfo.Arguments += " -reference:\"" + Path.Combine(assemblyPath, "Telerik.OpenAccess.35.Extensions.dll") + "\"";
			process.StartInfo.Arguments += " -reference:\"" + Path.Combine(assemblyPath, "Telerik.OpenAccess.40.Extensions.dll") + "\"";
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			process.StartInfo.CreateNoWindow = true;
			process.StartInfo.UseShellExecute = false;
			process.StartInfo.RedirectStandardOutput = true;
			process.OutputDataReceived += new DataReceivedEventHandler(OutputHandler);
			process.Start();
			// Asynchronous reading must start after Start for OutputHandler to receive any lines.
			process.BeginOutputReadLine();
			// The parameterless WaitForExit also waits for the redirected output to finish, so
			// errors is complete when it is tested below.
			process.WaitForExit();
			int exitCode = process.ExitCode;
			process.Close();
			// Any output at all, or a non-zero exit code, counts as failure; the collected lines
			// go into the message.
			if (!String.IsNullOrEmpty(errors) || exitCode != 0)
				throw new EDApplicationException("The operation cannot be performed. There were errors when running enhancer.exe. Errors:" + errors);
		}

		void OutputHandler(object sendingProcess, DataReceivedEventArgs outLine)
		{
			// Skips empty lines, including the null Data that marks the end of the stream.
			if (!String.IsNullOrEmpty(outLine.Data))
			{
				errors += outLine.Data + Environment.NewLine;
			}
		}

		#endregion

		/// <summary>
		/// A missing provider and an unresolved name both raise the same load error, so callers
		/// never receive null.
		/// </summary>
		private static Assembly ResolveAssembly(string assemblyName, ISolutionStructureProvider ssp)
		{
			Assembly result = null;
			if (ssp != null)
				result = ssp.ResolveReferencedAssembly(assemblyName);

			if (result == null)
				throw new EDApplicationException(String.Format("Could not load file or assembly '{0}' or one of its dependencies. The system cannot find the file specified.", assemblyName));

			return result;
		}

		#region EventHandler

		private Assembly OnResolveAssembly(object sender, ResolveEventArgs args)
		{
			string name = args.Name;

			// The display name is cut at its first comma, e.g. "Telerik.OpenAccess.Runtime,
			// Version=..." becomes "Telerik.OpenAccess.Runtime".
			int indexComa = name.IndexOf(',');
			if (indexComa >= 0)
				name = name.Substring(0, indexComa);

			// Only Telerik.* and Microsoft.SqlServer.Types names are loaded, as name plus .dll
			// from assemblyPath; other names return null, so the normal resolution failure
			// proceeds.
			if (name.StartsWith("Telerik.") || name.StartsWith("Microsoft.SqlServer.Types"))
			{
				return Assembly.LoadFrom(Path.Combine(assemblyPath, name + ".dll"));
			}
			return null;
		}

		#endregion

		#region Save Changes

		/// <summary>
		/// Applies edits by reflection: each deleted object goes to Delete(object) and is committed
		/// by SaveChanges before any Add(object) call. A final SaveChanges then runs even when both
		/// lists are empty. Nothing happens while context is null.
		/// </summary>
		public override void SaveChanges(IList<object> addedObjects, IList<object> deletedObjects)
		{
			try
			{
				if (context != null)
				{
					if (deletedObjects.Count > 0)
					{
						foreach(object deleted in deletedObjects)
						{
							context.GetType().GetMethod("Delete", new Type[] { typeof(object) }).Invoke(context, new object[] { deleted });
						}
						context.GetType().GetMethod("SaveChanges", Type.EmptyTypes).Invoke(context, null);
					}
					if (addedObjects.Count > 0)
					{
						foreach (object added in addedObjects )
						{
							context.GetType().GetMethod("Add", new Type[] { typeof(object) }).Invoke(context, new object[] { added });
						}
					}

					context.GetType().GetMethod("SaveChanges", Type.EmptyTypes).Invoke(context, null);
				}
			}
			catch (Exception e)
			{
				// Reflection Invoke wraps the context's exception in a TargetInvocationException,
				// so the inner message is the useful one; ValidateError then removes the execution
				// suffix.
				string msg = e.InnerException != null ? e.InnerException.Message : e.Message;
				throw new EDApplicationException(ValidateError(msg));
			}
		}

		public override bool IsModifiedContext
		{
			get
			{
				// Assumes the context exposes a public bool HasChanges property, read here by
				// reflection.
				return (bool)context.GetType().GetProperty("HasChanges", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty).GetValue(context, null);
			}
		}

		#endregion

		/// <summary>
		/// Saves the original names, then suffixes them with ExecutionCount. With default namespace
		/// Shop, no context namespace, name ShopModel and count 3, the results are default Shop3,
		/// context Shop3 and name ShopModel3.
		/// </summary>
		protected override void PrepareNamespace(ContextModel model)
		{
			// The raw DefaultNamespace is saved, while the suffix is built on the computed
			// GetDefaultNamespace.
			defaultNamespace = Model.DefaultNamespace;
			contextNamespace = Model.ContextNamespace;
			modelName = Model.Name;
			string curDefaultNamespace = Model.GetDefaultNamespace();
			Model.SetDefaultNamespace(curDefaultNamespace + ExecutionCount.ToString());
			if (!String.IsNullOrEmpty(Model.ContextNamespace))
				Model.SetContextNamespace(Model.ContextNamespace + ExecutionCount.ToString());
			else
				Model.SetContextNamespace(curDefaultNamespace + ExecutionCount.ToString());
			Model.SetInternalName(Model.Name + ExecutionCount.ToString());
		}

		protected override void UnPrepareNamespace(ContextModel model)
		{
			Model.SetDefaultNamespace(defaultNamespace);
			Model.SetContextNamespace(contextNamespace);
			Model.SetInternalName(modelName);
		}

		protected override string ValidateError(string error)
		{
			// Reverses the suffixing in message text, e.g. Shop3.Order becomes Shop.Order. It
			// builds the suffixed names from the model's current names, so it expects the original
			// names to be in place again.
			string result = error.Replace(Model.GetDefaultNamespace() + ExecutionCount.ToString(), Model.DefaultNamespace).Replace(Model.Name + ExecutionCount.ToString(), Model.Name);
			if (!String.IsNullOrEmpty(Model.ContextNamespace))
				result = result.Replace(Model.ContextNamespace + ExecutionCount.ToString(), Model.ContextNamespace);

			return result;
		}

		public new DataAccessContextModel Model
		{
			// Casts the base model, so a model of another type raises InvalidCastException.
			get { return (DataAccessContextModel)base.Model; }
		}

	}
}
