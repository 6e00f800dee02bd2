namespace EntityDeveloper.NHibernate
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using EntityDeveloper;
	using EntityDeveloper.Common;
	using EntityDeveloper.Orm.Automation;
	using EntityDeveloper.Orm.NHibernate;
	using EntityDeveloper.Serialization.Mapping;
	using EntityDeveloper.Serialization;
	using EntityDeveloper.ModelServices;
	using EntityDeveloper.UpdatingServices;
	using EntityDeveloper.NHibernate.UpdatingServices;
	using EntityDeveloper.ModelDatabaseRelations;
	using EntityDeveloper.Hibernate;

	/// <summary>
	/// Provides specific services for a NHibernate model.
	/// </summary>
	public class HibernateModelDescriptor : ModelDescriptor
	{
		#region Constructors

		/// <exclude />
		public HibernateModelDescriptor()
		{
			// Runs when the descriptor is built, before any of the factory methods below can be
			// called; what the call does is not shown here, so keep it first in the constructor.
			NativeInterop.InvokeGuidMethod();
		}

		#endregion Constructors

		#region ModelDescriptor Members

		/// <summary>
		/// Creates a new instance of the ContextModel descendant.
		/// </summary>
		/// <returns>A context model.</returns>
		protected override ContextModel CreateContextModelInstance()
		{
			return new HibernateContextModel();
		}

		/// <summary>
		/// Creates a new instance of the ModelActionProvider descendant.
		/// </summary>
		/// <returns>An action provider.</returns>
		protected override ModelActionProvider CreateActionProvider()
		{
			return new HibernateActionProvider();
		}

		/// <summary>
		/// Creates a new instance of the ModelDialogProvider descendant.
		/// </summary>
		/// <returns>A dialog provider.</returns>
		protected override ModelDialogProvider CreateDialogProvider()
		{
			return new EntityDeveloper.NHibernate.Dialogs.HibernateDialogProvider();
		}


		/// <summary>
		/// Creates a new instance of the <see cref="ModelQueryExecutorService"/> descendant.
		/// </summary>
		/// <returns>A query executor service instance.</returns>
		protected override ModelQueryExecutorService CreateQueryExecutorService()
		{
			return new HibernateModelExecutorService();
		}

		/// <summary>
		/// Creates a new instance of the ISearchService descendant.
		/// </summary>
		/// <returns>A search service.</returns>
		protected override ISearchService CreateSearchService()
		{
			return new EntityDeveloper.Hibernate.HibernateSearchService();
		}

		/// <summary>
		/// Creates a new instance of the ModelSerializer descendant.
		/// </summary>
		/// <returns>A model serializer.</returns>
		protected override ModelSerializer CreateModelSerializer()
		{
			return new EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer();
		}

		/// <summary>
		/// Creates a new instance of the SchemaModelServices descendant.
		/// </summary>
		/// <returns>A schema service.</returns>
		protected override SchemaModelServices CreateModelServices(ContextModel contextModel)
		{
			return new HibernateSchemaModelServices(contextModel);
		}

		/// <summary>
		/// Creates a new instance of the <see cref="ModelBuilder"/> descendant.
		/// </summary>
		/// <param name="contextModel">The owner model.</param>
		/// <returns>A model builder.</returns>
		protected override ModelBuilder CreateModelBuilder(ContextModel contextModel)
		{
			return new NHibernateModelBuilder(contextModel);
		}

		/// <summary>
		/// Creates a new instance of the <see cref="ModelMapper"/> descendant.
		/// </summary>
		/// <param name="contextModel">The owner model.</param>
		/// <returns>A model mapper.</returns>
		public override ModelMapper CreateModelMapper(ContextModel contextModel)
		{
			return new HibernateModelMapper(contextModel);
		}

		/// <summary>
		/// Creates a new instance of the <see cref="ModelToDbObjectConverterBase"/> descendant.
		/// </summary>
		/// <param name="model">The owner model.</param>
		/// <returns>A model to db conveter.</returns>
		public override ModelToDbObjectConverterBase CreateModelToDbObjectConverter(ContextModel model)
		{
			return new HibernateModelToDbObjectConverter(model);
		}

		/// <summary>
		/// Creates a new instance of the <see cref="DifferenciesRejector"/> descendant.
		/// </summary>
		/// <returns>A differencies rejector.</returns>
		public override DifferenciesRejector CreateDifferenciesRejector()
		{
			return new HibernateDifferenciesRejector();
		}

		/// <summary>
		/// Creates a new instance of the <see cref="ModelClassesSorter"/> descendant.
		/// </summary>
		/// <param name="model">The owner model.</param>
		/// <returns>A model classes sorter.</returns>
		public override ModelClassesSorter CreateModelClassesSorter(ContextModel model)
		{
			return new HibernateModelClassesSorter(model);
		}

		/// <summary>
		/// Creates a new instance of the <see cref="ModelSynchronizator"/> descendant.
		/// </summary>
		/// <param name="contextModel">The owner model.</param>
		/// <returns>A model synchronizator.</returns>
		public override ModelSynchronizator CreateModelSynchronizator(ContextModel contextModel)
		{
			return new HibernateModelSynchronizator(contextModel);
		}

		/// <summary>Gets the default template name.</summary>
		/// <param name="language">The programming language.</param>
		/// <returns>The default template name.</returns>
		public override string GetDefaultTemplateName(ModelLanguage language)
		{
			// Only Visual Basic gets the VB template; every other language, including any added
			// later, falls back to the C# name. These strings must match the Name values set in
			// GetPredefinedTemplates.
			if (language == ModelLanguage.VisualBasic)
				return "NHibernate Visual Basic";
			return "NHibernate C#";
		}

		/// <summary>Gets the list of predefined templates.</summary>
		/// <returns>List of predefined templates.</returns>
		public override List<PredefinedTemplateDescriptor> GetPredefinedTemplates()
		{
			// The base list is extended in place, so the MVC controller templates found below are
			// the same objects the caller gets back, and any change to them shows up in the
			// result.
			var templates = base.GetPredefinedTemplates();

			PredefinedTemplateDescriptor mvcControllerCSTemplate = null;
			PredefinedTemplateDescriptor mvcControllerVBTemplate = null;

			// If the base list holds several templates with the same name, the last match wins; if
			// there is no match, the variable stays null and the link step further down is
			// skipped.
			foreach (var template in templates)
			{
				if (template.Name == "MVC Controller C#")
					mvcControllerCSTemplate = template;
				else if (template.Name == "MVC Controller VB")
					mvcControllerVBTemplate = template;
			}


			// Later templates list this object as a subsidiary, so it must be created and added
			// before them. Adding it pulls in the base NHibernate template that generates the
			// entity classes.
			var dataContextCS = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(HibernateContextModel).Assembly, "EntityDeveloper.Templates.CS.DataContext.tmpl"));
			dataContextCS.Name = "NHibernate C#";
			dataContextCS.DisplayName = "NHibernate";
			dataContextCS.Description = "Use this template to generate classes and xml mappings for an NHibernate model.";
			dataContextCS.DefaultAction = TemplateDescriptorAction.Automatic;
			dataContextCS.Category = "Data Access Layer";
			templates.Add(dataContextCS);


			var dataContextCSFluent = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(HibernateContextModel).Assembly, "EntityDeveloper.Templates.CS.FluentMapping.tmpl"));
			dataContextCSFluent.Name = "NHibernate FluentMapping C#";
			dataContextCSFluent.DisplayName = "Fluent NHibernate";
			dataContextCSFluent.Description = "Use this template to generate a Fluent NHibernate Mapping classes.";
			dataContextCSFluent.DefaultAction = TemplateDescriptorAction.Automatic;
			// The Fluent template generates mapping code only, so adding it to a model also adds
			// the base C# template to produce the entity classes.
			dataContextCSFluent.SubsidiaryTemlates.Add(dataContextCS);
			dataContextCSFluent.SubsidiaryTemlatesDescription = "When adding this template to the model, the predefined NHibernate template will be added automatically, because the Fluent NHibernate template is only an addition template and generates mapping code only. Code of the entity classes is still generated by the NHibernate template.";
			dataContextCSFluent.Category = "Data Access Layer";
			templates.Add(dataContextCSFluent);

			// The variable is reused for the Loquacious template. The Fluent descriptor was
			// already added to the list, so reassigning the variable does not affect it.
			dataContextCSFluent = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(HibernateContextModel).Assembly, "EntityDeveloper.Templates.CS.LoquaciousMapping.tmpl"));
			dataContextCSFluent.Name = "NHibernate Loquacious C#";
			dataContextCSFluent.DisplayName = "Loquacious Mapping";
			dataContextCSFluent.Description = "Use this template to generate a Loquacious NHibernate's Mapping by Code classes.";
			dataContextCSFluent.DefaultAction = TemplateDescriptorAction.Automatic;
			dataContextCSFluent.SubsidiaryTemlates.Add(dataContextCS);
			dataContextCSFluent.SubsidiaryTemlatesDescription = "When adding this template to the model, the predefined NHibernate template will be added automatically, because the Loquacious Mapping template is only an addition template and generates mapping code only. Code of the entity classes is still generated by the NHibernate template.";
			dataContextCSFluent.Category = "Data Access Layer";
			templates.Add(dataContextCSFluent);


			var solutionForRepositoryCS = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(HibernateContextModel).Assembly, "EntityDeveloper.Templates.CS.ActiveRecord.tmpl"));
			solutionForRepositoryCS.Name = "NHibernate ActiveRecord C#";
			solutionForRepositoryCS.DisplayName = "Castle ActiveRecord";
			solutionForRepositoryCS.Description = "Use this template to generate a Castle ActiveRecord classes.";
			solutionForRepositoryCS.DefaultAction = TemplateDescriptorAction.Automatic;
			solutionForRepositoryCS.Category = "Data Access Layer";
			templates.Add(solutionForRepositoryCS);


			var solutionForRepositoryCSRep = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(HibernateContextModel).Assembly, "EntityDeveloper.Templates.CS.RepositoryAndUnitOfWork.tmpl"));
			solutionForRepositoryCSRep.Name = "Repository And Unit of Work C#";
			solutionForRepositoryCSRep.DisplayName = "Repository And Unit of Work";
			solutionForRepositoryCSRep.Description = "Use this template to generate Repositories and a Unit of Work for an NHibernate model.";
			solutionForRepositoryCSRep.DefaultAction = TemplateDescriptorAction.Automatic;
			// Repository and Unit of Work builds on entity classes, so it also depends on the base
			// C# template.
			solutionForRepositoryCSRep.SubsidiaryTemlates.Add(dataContextCS);
			solutionForRepositoryCSRep.SubsidiaryTemlatesDescription = "When adding this template to the model, the predefined NHibernate template will be added automatically, because the Repository And Unit of Work template is only an addition template. Code of the entity classes is still generated by the NHibernate template.";
			solutionForRepositoryCSRep.Category = "Data Access Layer";
			templates.Add(solutionForRepositoryCSRep);

			// Links the MVC controller template to the C# repository template, so adding a
			// controller also adds repositories and, through them, the base template. This only
			// happens when the base list supplied the controller template.
			if (mvcControllerCSTemplate != null)
				mvcControllerCSTemplate.SubsidiaryTemlates.Add(solutionForRepositoryCSRep);


			var dataContextVB = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(HibernateContextModel).Assembly, "EntityDeveloper.Templates.VB.DataContext.tmpl"));
			dataContextVB.Name = "NHibernate Visual Basic";
			dataContextVB.DisplayName = "NHibernate";
			dataContextVB.Description = "Use this template to generate classes and xml mappings for an NHibernate model.";
			dataContextVB.DefaultAction = TemplateDescriptorAction.Automatic;
			dataContextVB.Category = "Data Access Layer";
			templates.Add(dataContextVB);

			var solutionForRepositoryVB = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(HibernateContextModel).Assembly, "EntityDeveloper.Templates.VB.RepositoryAndUnitOfWork.tmpl"));
			solutionForRepositoryVB.Name = "Repository And Unit of Work Visual Basic";
			solutionForRepositoryVB.DisplayName = "Repository And Unit of Work";
			solutionForRepositoryVB.Description = "Use this template to generate Repositories and a Unit of Work for an NHibernate model.";
			solutionForRepositoryVB.DefaultAction = TemplateDescriptorAction.Automatic;
			// The VB repository template depends on the VB base template, never the C# one, so the
			// generated languages do not mix.
			solutionForRepositoryVB.SubsidiaryTemlates.Add(dataContextVB);
			solutionForRepositoryVB.SubsidiaryTemlatesDescription = "When adding this template to the model, the predefined NHibernate template will be added automatically, because the Repository And Unit of Work template is only an addition template. Code of the entity classes is still generated by the NHibernate template.";
			solutionForRepositoryVB.Category = "Data Access Layer";
			templates.Add(solutionForRepositoryVB);


			if (mvcControllerVBTemplate != null)
				mvcControllerVBTemplate.SubsidiaryTemlates.Add(solutionForRepositoryVB);

			return templates;
		}

		/// <summary>Gets Null Type of the specified group of nullable and non-nullable types for specific ORM.</summary>
		/// <param name="nullable">Nullable/non-nullable flag.</param>
		/// <param name="targetType">Base type used in model.</param>
		/// <param name="behavior">The type name behavior.</param>
		/// <param name="modelCodeProvider">The model code provider for the generation.</param>
		/// <returns>The full name of the Nullable type for specified base type.</returns>
		public override string GetNullableType(bool nullable, object targetType, TypeNameBehavior behavior, TemplateEngine.ModelCodeProvider modelCodeProvider)
		{
			string netType;
			// Built-in Hibernate types map straight to a .NET type. Anything else is taken by name
			// and may refer to a custom type definition in the model.
			if (targetType is HibernateType)
			{
				var type = HibernateTypes.ToNetType((HibernateType)targetType);
				netType = type.ToString();
			}
			else
			{
				netType = targetType.ToString();
				// A type name that matches a TypeDef's Name is replaced by that TypeDef's
				// FullTypeName. When no model is attached, the name is used as it is.
				if (modelCodeProvider.Model != null)
				{
					// Looks up by exact, case-sensitive name and takes the first match; VerifyName
					// keeps names unique within the model.
					var typeDef = ((HibernateContextModel)modelCodeProvider.Model).TypeDefs.FirstOrDefault(_ => _.Name == netType);
					if (typeDef != null) netType = typeDef.FullTypeName;
				}

				// Keeps only the type name from an assembly-qualified name. For example,
				// "My.Money, MyLib, Version=1.0" becomes "My.Money"; trailing whitespace before
				// the comma is removed too.
				int idx = netType.IndexOf(',');
				if (idx >= 0)
					netType = netType.Substring(0, idx).TrimEnd(null);
			}
			return modelCodeProvider.GetNullableType(nullable, netType, behavior);
		}

		/// <summary>Gets the formatted default value of the property of target model type.</summary>
		/// <param name="targetType">Database type name.</param>
		/// <param name="value">Property default value.</param>
		/// <param name="modelCodeProvider">ModelCodeProvider descendant instance.</param>
		/// <param name="behavior">DefaultValueBehavior which controls how default value is returned.</param>
		/// <returns>The full name of the underlying type for specified database type.</returns>
		public override string FormatPropertyValue(object targetType, object value, TemplateEngine.ModelCodeProvider modelCodeProvider, DefaultValueBehavior behavior)
		{
			// Hibernate types are converted to their .NET type first, so the base class formats
			// the default value using .NET rules.
			if (targetType is HibernateType)
				return base.FormatPropertyValue(HibernateTypes.ToNetType((HibernateType)targetType), value, modelCodeProvider, behavior);
			return base.FormatPropertyValue(targetType, value, modelCodeProvider, behavior);
		}

		#endregion ModelDescriptor Members

		#region IDesignerModel Members

		/// <summary>Specifies whether Update Model From Database Wizard supports importing objects only.</summary>
		/// <returns>true, if supports; false otherwise.</returns>
		public override bool IsCreateWizardImportSupported
		{
			get { return true; }
		}

		/// <summary>Specifies if Storage Model is supported.</summary>
		/// <returns>true, if it is supported; otherwise, false.</returns>
		public override bool IsStorageModelSupported
		{
			get { return false; }
		}

		/// <summary>Specifies whether complex type is supported for the current provider.</summary>
		/// <returns>true, if it is supported; otherwise, false.</returns>
		public override bool IsComplexTypeSupported
		{
			get { return true; }
		}

		/// <summary>Specifies whether complex type key properties is supported for the current provider.</summary>
		/// <returns>true, if it is supported; otherwise, false.</returns>
		public override bool IsComplexTypeKeySupported
		{
			get { return true; }
		}

		/// <summary>Specifies whether complex type relation properties are supported for the current provider.</summary>
		/// <returns>true, if it is supported; otherwise, false.</returns>
		public override bool IsComplexTypeRelationPropertiesSupported
		{
			get { return true; }
		}

		/// <summary>Specifies whether enums are supported for the current model.</summary>
		/// <returns>true, if it is supported; otherwise, false.</returns>
		public override bool GetEnumSupported(ContextModel model)
		{
			return true;
		}

		/// <summary>Specifies whether ClassEntitySet is supported for the current provider or not.</summary>
		/// <returns>true, if it is supported; otherwise, false.</returns>
		public override bool IsClassEntitySetSupported
		{
			get { return false; }
		}

		/// <summary>Specifies whether mapping different columns is supported for different types of TPC inheritance.</summary>
		/// <returns>true, if it is supported; otherwise, false.</returns>
		public override bool IsTpcDifferentColumnMappingsSupported
		{
			get { return false; }
		}

		/// <summary>Gets the method result type mapping details supported flag.</summary>
		/// <param name="model">The model.</param>
		/// <returns>true, if it is supported; otherwise, false.</returns>
		public override bool GetMethodResultTypeMappingDetailsSupported(ContextModel model)
		{
			return true;
		}

		/// <summary>Gets the CRUD supported flag, returns <b>false</b>.</summary>
		public override bool IsCRUDSupported
		{
			get { return false; }
		}

		/// <summary>Gets the property facets supported flag.</summary>
		public override bool IsPropertyFacetsSupported
		{
			get { return false; }
		}

		/// <summary>Gets the external file extensions.</summary>
		public override string[] FileExtensions
		{
			get { return new string[] { ".hbml" }; }
		}

		/// <summary>Gets the external file filters.</summary>
		public override string[] FileFilters
		{
			get { return new string[] { "Devart NHibernate (*.hbml)|*.hbml" }; }
		}

		/// <summary>Gets the orm description.</summary>
		public override string OrmDescription
		{
			get { return "NHibernate"; }
		}

		/// <summary>Controls, if Out parameters are supported for the current provider. Defaults to false;</summary>
		public override bool SupportOutProviders
		{
			get { return true; }
		}

		/// <summary>Specifies whether Synchronization Mapping is supported.</summary>
		/// <returns>true, if it is supported; otherwise, false.</returns>
		public override bool IsSynchronizationMappingSupported
		{
			get { return false; }
		}

		/// <summary>Gets the Preview Data Query supported flag.</summary>
		public override bool IsTextQuerySupported
		{
			get { return true; }
		}

		/// <summary>Gets the query Laguage name.</summary>
		public override string QueryLanguageName
		{
			get { return "HQL"; }
		}

		/// <summary>Gets the value whether connection string placed in the app.config file or not.</summary>
		public override bool ConnectionStringInAppConfig
		{
			get { return false; }
		}

		#endregion IDesignerModel Members

		#region Properties

		/// <summary>Gets the OrmEvalInfo instance.</summary>
		public sealed override IOrmUsageInfo OrmEvalInfo
		{
			get { return NHibernateOrmProvider.Instance; }
		}

		#endregion

		#region Methods

		/// <summary>Gets an array list of database provider names.</summary>
		/// <returns>List of providers.</returns>
		public override List<string> GetDatabaseProviders()
		{
			// Excludes every cloud provider and the one named SQL Server provider from the list.
			// The comparison is exact and case-sensitive, so a differently cased name would pass
			// the filter.
			return ProvidersManager.GetAllProviders().Where(_ => ProvidersManager.IsCloudProvider(_) == false && _ != "Devart.Data.SqlServer").ToList();
		}
		#endregion
	}
}
