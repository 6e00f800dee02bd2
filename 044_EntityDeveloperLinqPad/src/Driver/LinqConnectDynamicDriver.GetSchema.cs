/*
 * Builds a LINQPad schema for a connection by filling an empty LinqConnect model from the live
 * database, generating C# for it from a template, and compiling that code into the assembly
 * LINQPad asks for. It reads the options that ShowConnectionDialog stored in the connection info:
 * provider, connection string, schema/view/routine flags and serialized database-first settings.
 * The database is diffed against an empty data source, and schemas outside the current one are
 * ignored. The resulting update actions are applied to the model, and invalid parts are then
 * pruned. A compile failure becomes an exception; on success, explorer items are built from the
 * same model and flags.
 */
using EntityDeveloper.Linq;
using EntityDeveloper.UpdatingServices;
using LINQPad;
using LINQPad.Extensibility.DataContext;
using System;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using EntityDeveloper.Linq.Serialization;
using EntityDeveloper.TemplateEngine;
using System.Runtime.Serialization;

namespace EntityDeveloper.LinqPad.Driver
{
	public partial class LinqConnectDynamicDriver : DynamicDataContextDriver
	{
		/// <summary>
		/// Both ref parameters are set from the model so LINQPad can find the generated context
		/// type inside the compiled assembly.
		/// </summary>
		public override List<ExplorerItem> GetSchemaAndBuildAssembly(IConnectionInfo cxInfo, AssemblyName assemblyToBuild, ref string nameSpace, ref string typeName)
		{
			try
			{
				DriverSetup.Initialize();
				LinqConnectContextModel contextModel = new LinqConnectModelDescriptor().CreateContextModel() as LinqConnectContextModel;
				contextModel.Connection.ProviderName = cxInfo.DatabaseInfo.Provider;
				contextModel.Connection.ConnectionString = cxInfo.DatabaseInfo.CustomCxString;
				bool includeRoutines = !cxInfo.DynamicSchemaOptions.ExcludeRoutines;
				// The flags are stored as "True"/"False" text, and "False" is used when absent;
				// bool.Parse throws on any other value.
				bool includeAllSchemas = bool.Parse(DriverSetup.GetDriverDataValueOrDefault(cxInfo, "IncludeAllSchemas", "False"));
				bool includeViews = bool.Parse(DriverSetup.GetDriverDataValueOrDefault(cxInfo, "IncludeViews", "False"));
				// This is the XML written by ShowConnectionDialog through DataContractSerializer;
				// when empty, the model keeps its default database-first settings.
				string strDbFirstSettings = DriverSetup.GetDriverDataValue(cxInfo, "DatabaseFirstSettings");
				if (!string.IsNullOrEmpty(strDbFirstSettings))
				{
					using (var stream = new MemoryStream())
					{
						Byte[] info = new UTF8Encoding().GetBytes(strDbFirstSettings);
						stream.Write(info, 0, info.Length);
						stream.Seek(0, SeekOrigin.Begin);
						var reader = new XmlTextReader(stream);
						// With no resolver, the reader does not fetch external resources
						// referenced by the stored XML.
						reader.XmlResolver = null;
						DataContractSerializer ser = new DataContractSerializer(typeof(DatabaseFirstSettings));
						contextModel.Settings.DatabaseFirstSettings = ((DatabaseFirstSettings)ser.ReadObject(reader));
					}
				}
				contextModel.Settings.DetectTPTInheritance = false;
				Vendor vendor = Services.GetVendor(contextModel);
				vendor.Open();
				DbDataSource dataSourceOld = new LazyDbDataSource(vendor, includeRoutines);
				DbDataSource dataSourceNew = new DbDataSource();
				var compareOptions = new ComparisonOptions(vendor.ServerInfo.CaseSensitive)
				{
					CompareViews = includeViews
				};
				// The database side is compared with an empty DbDataSource, and the difference is
				// later turned into update actions that populate the still-empty model.
				var difference = DbDatabaseDifference.GetDifference(dataSourceOld, dataSourceNew, compareOptions);
				var ignores = new List<object>();
				// Unless all schemas are requested, every schema other than the current one is
				// ignored. The name comparison ignores case when the server is case-insensitive,
				// so with current schema "dbo", "DBO" is kept and "sales" is skipped.
				if (vendor.ServerInfo.IsSchemasSupported && !includeAllSchemas)
				{
					string currentSchema = vendor.CurrentSchema;
					bool b_caseSensitive = vendor.ServerInfo.CaseSensitive;
					foreach (var item in dataSourceOld.Schemas.Where(p => string.Compare(p.Name, currentSchema, !b_caseSensitive) != 0))
						ignores.Add(item);
				}
				var diffVisitor = new DifferenciesVisitorWithIgnoreList(ignores);
				var actions = new List<UpdateAction>();
				var diffAction = new DifferenceToActionConverter(actions);
				diffVisitor.Visit(difference, diffAction);
				var updateService = new ModelUpdateService(Services.GetModelBuilder(contextModel), actions);
				updateService.Execute();
				typeName = contextModel.Name;
				// An empty ContextNamespace falls back to the model name, so the namespace is
				// never empty when the model has a name.
				nameSpace = !string.IsNullOrEmpty(contextModel.ContextNamespace) ? contextModel.ContextNamespace : contextModel.Name;
				try
				{
					// The error list is switched off only for this validation; the finally block
					// restores it even if validation throws.
					contextModel.Validator.UseErrorList = false;
					contextModel.Validator.Validate();
					contextModel.Validator.WaitResult();
				}
				finally
				{
					contextModel.Validator.UseErrorList = true;
				}
				// Each loop iterates a ToList snapshot, because removing items from the live
				// collection while enumerating it would break the enumeration.
				foreach (var assoc in contextModel.Associations.ToList())
				{
					if (!assoc.IsValid)
						contextModel.RemoveAssociation(assoc);
				}
				foreach (var inheritance in contextModel.Inheritances.ToList())
				{
					if (!inheritance.IsValid)
						contextModel.RemoveInheritance(inheritance);
				}
				foreach (var item in contextModel.Classes.ToList())
				{
					// A class is dropped when it, or any one of its properties, failed validation.
					if (!item.IsValid || item.Properties.Any(p => !p.IsValid))
						contextModel.RemoveClass(item);
				}
				string template_name = null;
				if (contextModel.Settings.TargetFramework == TargetFramework.WindowsPhone71)
				{
					template_name = Services.GetModelDescriptor(contextModel).GetWindowsPhoneTemplateName(ModelLanguage.CSharp);
				}
				else
					template_name = Services.GetModelDescriptor(contextModel).GetDefaultTemplateName(ModelLanguage.CSharp);
				// A template is added only when the descriptor names one and a predefined template
				// with exactly that name exists; otherwise nothing is added here.
				if (!string.IsNullOrEmpty(template_name))
				{
					PredefinedTemplateDescriptor tmpl = contextModel.PredefinedModelGeneratedTemplates.FirstOrDefault(p => p.Name == template_name);
					if (tmpl != null)
						contextModel.Settings.AddTemplate(new ModelTemplate(tmpl.DisplayName, tmpl.Name, contextModel) { Description = tmpl.Description });
				}
 
				// Output goes straight to the path LINQPad supplied, and the third argument turns
				// on debug information.
				var compilerParameters = new CompilerParameters(DriverSetup.GetReferencedAssemblies(cxInfo).ToArray(), assemblyToBuild.CodeBase, true);
				var path = string.Empty;
				CompilerResults compileResults;
				try
				{
					if (contextModel.Settings.MappingMode == LinqModelMappingMode.XmlMappingFile)
					{
						// In XML mapping mode, the mapping text is written next to the output
						// assembly and embedded as a resource; the finally block deletes this
						// temporary file.
						path = Path.Combine(Path.GetDirectoryName(assemblyToBuild.CodeBase), "DataContext.xml");
						File.WriteAllText(path, ((LinqModelSerializer)Services.GetModelSerializer(contextModel)).GetXmlMappingText(), Encoding.UTF8);
						compilerParameters.EmbeddedResources.Add(path);
					}
					compilerParameters.TreatWarningsAsErrors = false;
					compilerParameters.GenerateExecutable = false;
					compilerParameters.IncludeDebugInformation = true;
					CodeDomProvider codeDomProvider = new CSharpCodeProvider(new Dictionary<string, string>() { { "CompilerVersion", "v4.0" } } );
					contextModel.Settings.ConnectionStringInAppConfig = false;
					var outputFiles = Services.GetActionProvider(contextModel).TranslateTemplates();
					var types = new List<string>();
					foreach (OutputFile file in outputFiles)
					{
						// A generated file is compiled when marked Compile, or when it has no
						// build action and its name ends in ".cs" in any letter case.
						if (file.BuildAction == BuildAction.Compile || (file.BuildAction == null && !string.IsNullOrEmpty(file.FileName) && file.FileName.EndsWith(".cs", StringComparison.InvariantCultureIgnoreCase)))
						{
							types.Add(file.Source.ToString());
							foreach (string reference in file.References)
							{
								string name = null;
								// An existing file path is referenced directly; otherwise the name
								// is loaded and its location used. A reference that resolves to
								// neither is skipped, and duplicates are caught by full path or by
								// bare file name.
								if (Path.HasExtension(reference) && File.Exists(reference))
									name = reference;
								else
								{
									Assembly loaded = StartupInfo.TryLoadAssembly(reference);
									if (loaded != null)
										name = loaded.Location;
								}
								if (!string.IsNullOrEmpty(name) && !compilerParameters.ReferencedAssemblies.Contains(name) && !compilerParameters.ReferencedAssemblies.Contains(Path.GetFileName(name)))
									compilerParameters.ReferencedAssemblies.Add(name);
							}
						}
					}
					compileResults = codeDomProvider.CompileAssemblyFromSource(compilerParameters, types.ToArray());
				}
				finally
				{
					if (!string.IsNullOrEmpty(path) && File.Exists(path))
						File.Delete(path);
				}

				// Only real errors are listed, numbered from 1, for example "error1 : ...";
				// warnings are left out.
				if (compileResults.Errors.HasErrors)
				{
					StringBuilder sb = new StringBuilder("Error List:\r\n");
					int iCnt = 0;
					foreach (CompilerError ce in compileResults.Errors)
					{
						if (!ce.IsWarning)
						{
							iCnt++;
							sb.AppendLine(string.Format("error{0} : ", iCnt.ToString()) + ce.ErrorText);
						}
					}
					throw new EDApplicationException(string.Format("The result of model generation or query syntax is not valid.\r\nFailed to compile and load the working library with the model.\r\n{0}", sb.ToString()));
				}

				return ExplorerItemBuilder.BuildExplorerItems(contextModel, vendor, includeAllSchemas, includeViews, includeRoutines);
			}
			catch (FileNotFoundException)
			{
				throw new ApplicationException("Devart LinqConnect driver is not installed or is installed incorrectly.");
			}
		}

		public override ICustomMemberProvider GetCustomDisplayMemberProvider(object objectToWrite)
		{
			// Null and any IEnumerable, strings included, get no custom provider and keep
			// LINQPad's default display; every other object is wrapped.
			if (objectToWrite == null)
				return null;
			if (objectToWrite is IEnumerable)
				return null;
			return new ObjectMemberProvider(objectToWrite);
		}
	}
}
