/*
 * Plugs the data-access model kind into the generic ModelDescriptor framework. Each Create*
 * override returns the data-access implementation of one service, such as the context model,
 * serializer, mapper, builder or synchronizer. The Is*Supported and Get*Supported members give
 * constant answers about which features this model kind allows. GetPredefinedTemplates extends the
 * base template list with C# and Visual Basic data-access templates and a repository template,
 * linking subsidiaries so that adding one template also brings in the templates it depends on.
 * Type-name and value formatting map DataAccessType values to .NET types before handing off to the
 * code provider or the base class.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using EntityDeveloper.Drawing;
using EntityDeveloper.TemplateEngine;
using EntityDeveloper.ModelServices;
using EntityDeveloper.DataAccess.UpdatingServices;
using EntityDeveloper.UpdatingServices;
using EntityDeveloper.Design;
using EntityDeveloper.Drawing.Action;
using EntityDeveloper.Xml;
using EntityDeveloper.IO;
using EntityDeveloper.Common;
using EntityDeveloper.Json;
using EntityDeveloper.Utils;
using EntityDeveloper.DataAccess.Dialogs;
using EntityDeveloper.DataAccess.Serialization;
using EntityDeveloper.Serialization;
using System.Linq;

namespace EntityDeveloper.DataAccess
{
	public class DataAccessModelDescriptor : ModelDescriptor
	{
		public DataAccessModelDescriptor()
		{
			NativeInterop.InvokeGuidMethod();
		}
		
		protected override ContextModel CreateContextModelInstance()
		{
			// DataAccessClass.NamespaceUsed casts its Model to this type, so classes of this model
			// kind depend on this choice.
			return new DataAccessContextModel();
		}
		
		protected override ModelActionProvider CreateActionProvider()
		{
			return new DataAccessActionProvider();
		}

		protected override ModelDialogProvider CreateDialogProvider()
		{
			return new DataAccessDialogProvider();
		}

		protected override ModelQueryExecutorService CreateQueryExecutorService()
		{
			return new DataAccessModelExecutorService();
		}

		protected override ISearchService CreateSearchService()
		{
			return new DataAccessSearchService();
		}
		
		protected override ModelSerializer CreateModelSerializer()
		{
			return new DataAccessModelSerializer();
		}
		
		protected override SchemaModelServices CreateModelServices(ContextModel contextModel)
		{
			return new EntityModelServices(contextModel);
		}
		
		protected override EntityDeveloper.UpdatingServices.ModelBuilder CreateModelBuilder(ContextModel contextModel)
		{
			return new DataAccessModelBuilder(contextModel);
		}
		
		public override ModelMapper CreateModelMapper(ContextModel contextModel)
		{
			return new DataAccessModelMapper(contextModel);
		}
		
		public override ModelToDbObjectConverterBase CreateModelToDbObjectConverter(ContextModel model)
		{
			return new DataAccessModelToDbObjectConverter(model);
		}

		public override DifferenciesRejector CreateDifferenciesRejector()
		{
			return new DataAccessDifferenciesRejector();
		}

		public override ModelClassesSorter CreateModelClassesSorter(ContextModel model)
		{
			return new DataAccessModelClassesSorter(model);
		}
		
		public override ModelSynchronizator CreateModelSynchronizator(ContextModel contextModel)
		{
			return new DataAccessModelSynchronizator(contextModel);
		}
		
		public override string GetDefaultTemplateName(ModelLanguage language)
		{
			// Any language other than VB gets the C# template; both returned strings equal Name
			// values registered in GetPredefinedTemplates.
			if (language == ModelLanguage.VB)
			{
				return "Telerik Data Access Visual Basic";
			}
			else
			{
				return "Telerik Data Access C#";
			}
		}
		
		public override List<PredefinedTemplateDescriptor> GetPredefinedTemplates()
		{
			List<PredefinedTemplateDescriptor> templates = base.GetPredefinedTemplates();

            // Scans the base list for the C# MVC controller template; if several share that name,
            // the last one wins, and the variable stays null when none is present.
            PredefinedTemplateDescriptor mvcController = null;
            foreach (var template in templates)
            {
                if (template.Name == "MVC Controller C#")
                {
                    mvcController = template;
                }
            }

			// The template text is loaded from embedded resources of the assembly that defines
			// DataAccessContextModel.
			PredefinedTemplateDescriptor dataAccessCs = new PredefinedTemplateDescriptor(
				this.GetAssemblyResourceText(typeof(DataAccessContextModel).Assembly, "EntityDeveloper.Templates.CS.DataAccess.tmpl"));
			dataAccessCs.Name = "Telerik Data Access C#";
			dataAccessCs.DisplayName = "Data Access";
			dataAccessCs.Description = "Use this template to generate classes for a Telerik Data Access model.";
			dataAccessCs.DefaultAction = TemplateDescriptorAction.Add;
			dataAccessCs.Category = "Data Access Layer";
			templates.Add(dataAccessCs);

            //CRUD
			PredefinedTemplateDescriptor crudCs = new PredefinedTemplateDescriptor(
				this.GetAssemblyResourceText(typeof(DataAccessContextModel).Assembly, "EntityDeveloper.Templates.CS.RepositoryAndUnitOfWork.tmpl"));
            crudCs.Name = "Repository And Unit of Work C#";
            crudCs.DisplayName = "Repository And Unit of Work";
            crudCs.Description = "Use this template to generate Repositories and a Unit of Work for an Data Access model.";
            crudCs.DefaultAction = TemplateDescriptorAction.Add;
			// Listing the C# data-access template as a subsidiary means that adding the repository
			// template also adds it, as the description on the next line states.
			crudCs.SubsidiaryTemlates.Add(dataAccessCs);
			crudCs.SubsidiaryTemlatesDescription = "When adding this template to the model, the predefined Data Access template will be added automatically, because the Repository And Unit of Work template is only an addition template. Code of the entity classes is still generated by the Data Access template.";
            crudCs.Category = "Data Access Layer";
            templates.Add(crudCs);

            //MVC Controller
            if (mvcController != null)
            {
                // Chains the MVC controller to the repository template, which in turn pulls in the
                // C# data-access template; this is skipped when the base list had no such
                // controller.
                mvcController.SubsidiaryTemlates.Add(crudCs);
            }

			// The VB template is added standalone; no template here lists it as a subsidiary.
			PredefinedTemplateDescriptor dataAccessVb = new PredefinedTemplateDescriptor(
				this.GetAssemblyResourceText(typeof(DataAccessContextModel).Assembly, "EntityDeveloper.Templates.VB.DataAccess.tmpl"));
			dataAccessVb.Name = "Telerik Data Access Visual Basic";
			dataAccessVb.DisplayName = "Data Access";
			dataAccessVb.Description = "Use this template to generate classes for a Telerik Data Access model.";
			dataAccessVb.DefaultAction = TemplateDescriptorAction.Add;
			dataAccessVb.Category = "Data Access Layer";
			templates.Add(dataAccessVb);

			return templates;
		}
		
		public override string GetNullableType(bool nullable, object targetType, TypeNameBehavior behavior,
				ModelCodeProvider modelCodeProvider)
		{
			String typeName;
			// A DataAccessType is converted to its .NET type first, so the code provider receives
			// a .NET type name.
			if (targetType is DataAccessType)
			{
				typeName = DataAccessTypeUtils.ToNetType((DataAccessType)targetType).ToString();
			}
			else
			{
				typeName = targetType.ToString();

				// remove provider-specific information
				int index = typeName.IndexOf(',');
				// Other types keep only the text before the first comma. Example: "Ns.MyType,
				// SomeAssembly" becomes "Ns.MyType"; a name without a comma is used unchanged.
				if (index >= 0)
				{
					typeName = typeName.Substring(0, index).TrimEnd();
				}
			}
			return modelCodeProvider.GetNullableType(nullable, typeName);
		}

		public override string FormatPropertyValue(object targetType, object value, ModelCodeProvider modelCodeProvider, DefaultValueBehavior behavior)
		{
			if (targetType is DataAccessType)
			{
				// Applies the same DataAccessType-to-.NET mapping as GetNullableType, so the base
				// formatter sees a .NET type instead.
				return base.FormatPropertyValue(DataAccessTypeUtils.ToNetType((DataAccessType)targetType), value, modelCodeProvider, behavior);
			}
			return base.FormatPropertyValue(targetType, value, modelCodeProvider, behavior);
		}
		
		public override Boolean IsStorageModelSupported
		{
			get { return false; }
		}
		
		public override Boolean IsComplexTypeSupported
		{
			get { return true; }
		}
		
		public override Boolean IsComplexTypeKeySupported
		{
			get { return true; }
		}
		
		public override Boolean GetEnumSupported(ContextModel model)
		{
			return true;
		}
		
		public override Boolean IsClassEntitySetSupported
		{
			get { return true; }
		}
		
		public override Boolean IsDerivedClassHasOwnEntitySet
		{
			get { return true; }
		}
		
		public override Boolean IsTpcDifferentColumnMappingsSupported
		{
			get { return false; }
		}
		
		public override Boolean IsQueryExecutionSupported
		{
			get { return true; }
		}
		
		public override Boolean IsTextQuerySupported
		{
			get { return false; }
		}
		
		public override Boolean IsMethodSupported
		{
			get { return true; }
		}
		
		public override Boolean IsCRUDSupported
		{
			get { return false; }
		}
		
		public override Boolean IsPropertyFacetsSupported
		{
			get { return false; }
		}
		
		public override Boolean IsForeignKeyColumnNamingSupported
		{
			get { return false; }
		}

		#region ModelDescriptor service methods implementation

		public override string[] FileExtensions
		{
			// Two accepted extensions; FileFilters has one filter entry for each, in the same
			// order.
			get { return new string[] { ".daml", ".rlinq" }; }
		}

		public override string[] FileFilters
		{
			get { return new string[] { "Telerik Data Access (*.daml)|*.daml", "Telerik Data Access (*.rlinq)|*.rlinq" }; }
		}

		public override string OrmDescription
		{
			get { return "Telerik Data Access"; }
		}

        public override bool SupportOutProviders
		{
			get { return true; }
		}

		public override bool IsSynchronizationMappingSupported
		{
			get { return false; }
		}

		public sealed override IOrmUsageInfo OrmEvalInfo
		{
			// Sealed, so derived descriptors cannot replace the shared
			// OrmUsageInfoHolder.Instance.
			get {return OrmUsageInfoHolder.Instance;}
		}
		
        public override List<string> GetDatabaseProviders()
		{
			// Starts from every provider that ProvidersManager lists, then drops those its
			// IsDevartProvider check flags and two more excluded by invariant name; a new list is
			// returned on each call.
			return ProvidersManager.GetAllProviders()
				.Where(x=>!ProvidersManager.IsDevartProvider(x) && x != "IBM.Data.DB2" && x != "System.Data.OracleClient")
				.ToList();
		}

		#endregion
	}
}
