/*
 * Describes the Entity Framework model kind to the designer. Its factory overrides hand out the
 * EF-specific context model, serializer, builder, mapper and other services. Its flags and version
 * checks tell callers which features a given model supports, and it maps EntityDataType values to
 * CLR type names for generated code. GetPredefinedTemplates extends the base template list with
 * code templates loaded from embedded resources and attaches some of them to others as
 * subsidiaries. The remaining types describe storage-side primitive types: StoragePrimitiveType
 * bundles a name, an EntityDataType and five optional facets. Each facet is built either from XML
 * or from an immutable FacetDescription.
 */
namespace EntityDeveloper.EntityFramework
{
	using EntityDeveloper.ModelServices;
	using EntityDeveloper.Serialization;
	using System;
	using EntityDeveloper.UpdatingServices;
	using System.IO;
	using System.Reflection;
	using EntityDeveloper.TemplateEngine;
	using System.Collections.Generic;

	/// <summary>
	/// Every Create* override returns a new instance on each call and caches nothing, so each
	/// caller owns the service it receives.
	/// </summary>
	public class EntityFrameworkModelDescriptor : ModelDescriptor
	{
		/// <summary>
		/// Three-state cache for IsFramework5Installed: null means not computed yet, and it stays
		/// null for as long as EntityAssemblyLoader.DesignAssembly is null.
		/// </summary>
		private static bool? _framework5Installed;


		/// <summary>
		/// Constructor
		/// </summary>
		public EntityFrameworkModelDescriptor()
		{
			UnsafeNativeMethods.InitializeTrialProtection();
		}

		public override System.Collections.Generic.List<string> GetDatabaseProviders()
		{
			// The inherited ConfigurationSectionName selects which configuration section supplies
			// the provider list.
			return EdGenericConfiguration.Instance.GetDatabaseProviders(ConfigurationSectionName);
		}

		/// <summary>
		/// Gets a value indicating whether [support out providers].
		/// </summary>
		/// <value><c>true</c> if [support out providers]; otherwise, <c>false</c>.</value>
		public override bool SupportOutProviders
		{
			get 
			{ 
				return true; 
			}
		}


		protected override ContextModel CreateContextModelInstance()
		{
			return new EntityContextModel();
		}

		/// <summary>
		/// Creates the action provider.
		/// </summary>
		/// <returns></returns>
		protected override ModelActionProvider CreateActionProvider()
		{
			return new EntityFrameworkActionProvider();
		}

		/// <summary>
		/// Creates the dialog provider.
		/// </summary>
		/// <returns></returns>
		protected override ModelDialogProvider CreateDialogProvider()
		{
			return new EntityFrameworkDialogProvider();
		}

		/// <summary>
		/// Creates the query executor service.
		/// </summary>
		/// <returns></returns>
		protected override EntityDeveloper.ModelServices.ModelQueryExecutorService CreateQueryExecutorService()
		{
			return new EntityDeveloper.ModelServices.EntityQueryExecutorService();
		}

		/// <summary>
		/// Creates the search service.
		/// </summary>
		/// <returns></returns>
		protected override ISearchService CreateSearchService()
		{
			return new EntityDeveloper.ModelServices.EntitySearchService();
		}

		/// <summary>
		/// Creates the model serializer.
		/// </summary>
		/// <returns></returns>
		protected override EntityDeveloper.Serialization.ModelSerializer CreateModelSerializer()
		{
			return new EntityDeveloper.EntityFramework.Serialization.EntityModelSerializer();
		}

		/// <summary>
		/// Creates the model builder.
		/// </summary>
		/// <returns></returns>
		protected override EntityDeveloper.UpdatingServices.ModelBuilder CreateModelBuilder(ContextModel contextModel)
		{
			return new EntityDeveloper.EntityFramework.UpdatingServices.EntityModelBuilder(contextModel, null);
		}

		/// <summary>
		/// Creates the model services.
		/// </summary>
		/// <returns></returns>
		protected override SchemaModelServices CreateModelServices(ContextModel contextModel)
		{
			return new EntityModelServices(contextModel);
		}

		/// <summary>
		/// Creates the model mapper.
		/// </summary>
		/// <returns></returns>
		public override ModelMapper CreateModelMapper(ContextModel contextModel)
		{
			// The cast assumes contextModel is an EntityContextModel, the type
			// CreateContextModelInstance produces; passing any other ContextModel subclass throws
			// InvalidCastException here.
			return new EntityModelMapper((EntityContextModel)contextModel);
		}

		/// <summary>
		/// Creates the model to DB object converter.
		/// </summary>
		/// <returns></returns>
		public override EntityDeveloper.UpdatingServices.ModelToDbObjectConverterBase CreateModelToDbObjectConverter(ContextModel model)
		{
			return new EntityDeveloper.EntityFramework.UpdatingServices.ModelToDbConverter(model);
		}

		/// <summary>
		/// Creates the differencies rejector.
		/// </summary>
		/// <returns></returns>
		public override EntityDeveloper.UpdatingServices.DifferenciesRejector CreateDifferenciesRejector()
		{
			return new EntityDeveloper.EntityFramework.UpdatingServices.EntityDifferenciesRejector();
		}

		/// <summary>
		/// Creates the model classes sorter.
		/// </summary>
		/// <returns></returns>
		public override ModelClassesSorter CreateModelClassesSorter(ContextModel model)
		{
			return new EntityModelClassesSorter(model);
		}
		
		public override Type ContextType
		{
			get
			{
				return typeof(EntityContextModel);
			}
		}

		public override string[] FileExtensions
		{
			get
			{
				// The order matches FileFilters, with .edml first and .edmx second. Each get
				// allocates a new array, so a caller may change the result without affecting later
				// calls.
				return new string[] { ".edml", ".edmx" };
			}
		}

		/// <summary>
		/// Gets the file filters.
		/// </summary>
		/// <value>The file filters.</value>
		public override string[] FileFilters
		{
			get
			{
				return new string[] { "Devart Entity Framework (*.edml)|*.edml", "Microsoft Entity Framework (*.edmx)|*.edmx" };
			}
		}

		/// <summary>
		/// Gets the name of the storage provider.
		/// </summary>
        /// <param name="stream">The stream.</param>
		/// <returns></returns>
		public override string GetProviderFromStream(Stream stream)
		{
			// The stream goes straight to the static EntityModelSerializer.GetProviderName; this
			// descriptor neither seeks nor disposes it.
			return EntityDeveloper.EntityFramework.Serialization.EntityModelSerializer.GetProviderName(stream);
		}

		public override string OrmDescription
		{
			get
			{
				return "Entity Framework";
			}
		}

		/// <summary>
		/// Gets the type of the nullable.
		/// </summary>
        /// <param name="nullable">if set to <c>true</c> [nullable].</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="behavior">The behavior.</param>
        /// <param name="modelCodeProvider">The model code provider.</param>
        /// <returns></returns>
		public override string GetNullableType(bool nullable, object targetType, TypeNameBehavior behavior, ModelCodeProvider modelCodeProvider)
		{
			// Enum types bypass the EntityDataType switch and ignore the behavior argument. A
			// non-nullable enum yields its TypeName unchanged, and a nullable one is wrapped by
			// modelCodeProvider.FormatNullable.
			if (targetType is EntityEnumType)
			{
                if (!nullable)
                    return ((EntityEnumType)targetType).TypeName;
                else 
				    return modelCodeProvider.FormatNullable(((EntityEnumType)targetType).TypeName);
			}

			string typeName;
			// A targetType of any other reference type, for example a string, fails this unboxing
			// cast with InvalidCastException.
			EntityDataType dataType = (EntityDataType)targetType;
			switch (dataType)
			{
				// Binary needs its own case because the default rule would produce
				// "System.Binary"; here it maps to a byte array type name.
				case EntityDataType.Binary:
					typeName = "System.Byte[]";
					break;
				case EntityDataType.Geography:
				case EntityDataType.GeographyCollection:
				case EntityDataType.GeographyLineString:
				case EntityDataType.GeographyMultiLineString:
				case EntityDataType.GeographyMultiPoint:
				case EntityDataType.GeographyMultiPolygon:
				case EntityDataType.GeographyPoint:
				case EntityDataType.GeographyPolygon:
                    // All geography members collapse to one DbGeography name, and its namespace
                    // depends on the model's EntityFrameworkVersion read as an int. A value of 5
                    // gives System.Data.Spatial and a value of 6 gives System.Data.Entity.Spatial.
                    // The cast requires modelCodeProvider.Model to be an EntityContextModel.
                    if ((int)((EntityContextModel)modelCodeProvider.Model).Settings.EntityFrameworkVersion < 6)
                        typeName = "System.Data.Spatial.DbGeography";
                    else // EF 6 and higher
                        typeName = "System.Data.Entity.Spatial.DbGeography";
					break;
				case EntityDataType.Geometry:
				case EntityDataType.GeometryCollection:
				case EntityDataType.GeometryLineString:
				case EntityDataType.GeometryMultiLineString:
				case EntityDataType.GeometryMultiPoint:
				case EntityDataType.GeometryMultiPolygon:
				case EntityDataType.GeometryPoint:
				case EntityDataType.GeometryPolygon:
                    // This uses the same version split as the geography group and produces
                    // DbGeometry in the matching namespace.
                    if ((int)((EntityContextModel)modelCodeProvider.Model).Settings.EntityFrameworkVersion < 6) 
                        typeName = "System.Data.Spatial.DbGeometry";
                    else // EF 6 and higher
                        typeName = "System.Data.Entity.Spatial.DbGeometry";
					break;
				// Without this case the default rule would yield "System.Time", which is not the
				// TimeSpan type the property needs.
				case EntityDataType.Time:
					typeName = "System.TimeSpan";
					break;
				default:
					// Every other member is mapped by its name alone, so a member named Int32
					// becomes "System.Int32". A member whose name is not also a System type name
					// would produce a type name that does not resolve unless it gets its own case
					// above.
					typeName = "System." + dataType.ToString();
					break;
			}

		    // Default is replaced with UseGlobalAlias only on this data-type path, so the code
		    // provider never receives Default for an EntityDataType.
		    if (behavior == TypeNameBehavior.Default)
		        behavior = TypeNameBehavior.UseGlobalAlias;

			return modelCodeProvider.GetNullableType(nullable, typeName, behavior);
		}

		/// <summary>
		/// Formats the property value.
		/// </summary>
        /// <param name="modelCodeProvider">The model code provider.</param>
        /// <param name="behavior">The behavior.</param>
		/// <returns></returns>
		public override string FormatPropertyValue(object targetType, object value, ModelCodeProvider modelCodeProvider, DefaultValueBehavior behavior)
		{
			// An EntityDataType is turned into the string "System.<member name>" before the base
			// call, so a member named Int32 reaches the base as "System.Int32". Unlike
			// GetNullableType, no member is special-cased here. Other target types reach the base
			// unchanged.
			if (targetType is EntityDataType)
			{
				string typeName = "System." + (targetType).ToString();
				return base.FormatPropertyValue(typeName, value, modelCodeProvider, behavior);
			}

			return base.FormatPropertyValue(targetType, value, modelCodeProvider, behavior);
		}

		public override bool IsTableSplittingSupported 
		{
			get { return true; }
		}

		public override bool IsTextQuerySupported 
		{
			get
			{
				return true;
			}
		}

		public override string QueryLanguageName 
		{
			get
			{
				return "Entity SQL";
			}
		}

		public override bool IsStorageModelSupported 
		{
			get 
			{
				return true; 
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is association mapping details supported.
		/// </summary>
		/// <value><c>true</c> if this instance is association mapping details supported; otherwise, <c>false</c>.</value>
		public override bool IsAssociationMappingDetailsSupported
		{
			get
			{
				return true;
			}
		}


		/// <summary>
		/// Gets a value indicating whether this instance is class mapping details supported.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is class mapping details supported; otherwise, <c>false</c>.
		/// </value>
		public override bool IsClassMappingDetailsSupported
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is method result type mapping details supported.
		/// </summary>
		/// <param name="model">The model.</param>
		/// <returns>
		/// 	<c>true</c> if this instance is method result type mapping details supported; otherwise, <c>false</c>.
		/// </returns>
		public override bool GetMethodResultTypeMappingDetailsSupported(ContextModel model)
		{
			// A null model and a Version1 model both report false, and every other version reports
			// true. The cast requires model.Settings to be an EntityModelSettings.
			if (model == null || ((EntityModelSettings)model.Settings).EntityFrameworkVersion == EntityFrameworkVersion.Version1)
				return false;
			return true;
		}

		public override bool CanGenerateDatabaseScript(ContextModel model)
		{
			// The result is true when the conceptual model has classes or the storage model has
			// entities, so a model with only storage entities still qualifies. A null model throws
			// NullReferenceException. Because of short-circuiting, a model that is not an
			// EntityContextModel throws on the cast only when Classes is empty.
			return model.Classes.Count > 0 || ((EntityContextModel)model).StorageModel.Entities.Count > 0;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is complex type supported.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is complex type supported; otherwise, <c>false</c>.
		/// </value>
		public override bool IsComplexTypeSupported
		{
			get
			{
				return true;
			}
		}

		public override bool IsNeedClassesForInheritance
		{
			get
			{
				return false;
			}
		}

		public static bool IsFramework5Installed
		{
			get
			{
				// The check runs once per process and then stays cached. Without DesignAssembly
				// nothing is cached and the answer is false.
				if (_framework5Installed == null && EntityAssemblyLoader.DesignAssembly != null)
				{
					// Both the assembly identity version and the file version on disk are read,
					// because the rule below accepts a match on either one.
					Version designAssemblyVersion = EntityAssemblyLoader.DesignAssembly.GetName().Version;
					// Version(string) throws if FileVersion is not in dotted numeric form. The
					// exception propagates and nothing is cached, so the next access tries again.
					Version fileVersion = new Version(System.Diagnostics.FileVersionInfo.GetVersionInfo(EntityAssemblyLoader.DesignAssembly.Location).FileVersion);
					_framework5Installed = (designAssemblyVersion >= new Version(4, 2) || (fileVersion.Major == 4 && fileVersion.Minor >= 6) ||
						(fileVersion.Major == 4 && fileVersion.Minor == 0 && fileVersion.Build == 30319 && fileVersion.Revision > 17379));
				}
				// When DesignAssembly was null this returns false without caching, so a later call
				// can still compute the answer once the assembly is available.
				return _framework5Installed ?? false;
			}
		}

		public static bool IsFramework6Installed
		{
			get
			{
				// Unlike IsFramework5Installed, nothing is cached here: each access repeats the
				// null check on Version6Assembly.
				return (EntityAssemblyLoader.Version6Assembly != null);
			}
		}

		public override bool GetEnumSupported(ContextModel model)
		{
			// Support depends on the int value of the version, so values of 3 and up count. A
			// model that is not an EntityContextModel throws on the cast.
			return (int)((EntityContextModel)model).Settings.EntityFrameworkVersion >= 3;
		}

		public override string GetDefaultTemplateName(ModelLanguage language)
		{
			// Any language other than VB, including unexpected values, gets the C# name. Both
			// strings equal Name values assigned in GetPredefinedTemplates.
			return (language == ModelLanguage.VB ? "Entity Visual Basic" : "Entity C#");
		}

		public override List<PredefinedTemplateDescriptor> GetPredefinedTemplates()
		{
			// New templates are appended after the base entries, and the list returned is this
			// same list object.
			List<PredefinedTemplateDescriptor> predefinedTemlates = base.GetPredefinedTemplates();

			PredefinedTemplateDescriptor mvcCS = null;
			PredefinedTemplateDescriptor mvcVB = null;
			// The base MVC controller templates are found by exact Name. If several share a name,
			// the last one wins. A missing one stays null, and the linking step below is then
			// skipped.
			foreach (PredefinedTemplateDescriptor item in predefinedTemlates)
			{
				if (item.Name == "MVC Controller C#")
					mvcCS = item;
				else if (item.Name == "MVC Controller VB")
					mvcVB = item;
			}

			// Entity .NET C#
			PredefinedTemplateDescriptor entityCS = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.CS.ObjectContext.tmpl"));
			entityCS.Name = "Entity C#";
			entityCS.DisplayName = "EntityObject";
			entityCS.Description = "Use this template to generate a strongly-typed ObjectContext class and persistence-aware classes.";
			entityCS.DefaultAction = TemplateDescriptorAction.Generate;
			entityCS.Category = "Data Access Layer";
			// The entityCS instance is also attached later as a subsidiary of the C# WCF RIA
			// template, so the list and that template share one object.
			predefinedTemlates.Add(entityCS);

			// Entity .NET VB
			PredefinedTemplateDescriptor entityVB = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.VB.ObjectContext.tmpl"));
			entityVB.Name = "Entity Visual Basic";
			entityVB.DisplayName = "EntityObject";
			entityVB.Description = "Use this template to generate a strongly-typed ObjectContext class and persistence-aware classes.";
			entityVB.DefaultAction = TemplateDescriptorAction.Generate;
			entityVB.Category = "Data Access Layer";
			// Likewise, entityVB is shared with the VB WCF RIA template below.
			predefinedTemlates.Add(entityVB);

			// Entity .NET POCO CS
			PredefinedTemplateDescriptor pocoEntityCS = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.CS.POCO.tmpl"));
			pocoEntityCS.Name = "Entity POCO C#";
			pocoEntityCS.DisplayName = "POCO Entity";
			pocoEntityCS.Description = "Use this template to generate a strongly-typed ObjectContext class and classes with persistence ignorance.";
			pocoEntityCS.DefaultAction = TemplateDescriptorAction.Generate;
			pocoEntityCS.Category = "Data Access Layer";
			predefinedTemlates.Add(pocoEntityCS);

			// Entity .NET POCO VB
			pocoEntityCS = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.VB.POCO.tmpl"));
			pocoEntityCS.Name = "Entity POCO Visual Basic";
			pocoEntityCS.DisplayName = "POCO Entity";
			pocoEntityCS.Description = "Use this template to generate a strongly-typed ObjectContext class and classes with persistence ignorance.";
			pocoEntityCS.DefaultAction = TemplateDescriptorAction.Generate;
			pocoEntityCS.Category = "Data Access Layer";
			predefinedTemlates.Add(pocoEntityCS);

			// Entity .NET SelfTracking CS
			pocoEntityCS = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.CS.SelfTracking.tmpl"));
			pocoEntityCS.Name = "Entity Self-Tracking C#";
			pocoEntityCS.DisplayName = "Self-Tracking Entity";
			pocoEntityCS.Description = "Use this template to generate a strongly-typed ObjectContext class and self-tracking entity classes.";
			pocoEntityCS.DefaultAction = TemplateDescriptorAction.Generate;
			pocoEntityCS.Category = "Data Access Layer";
			predefinedTemlates.Add(pocoEntityCS);

			// Entity .NET SelfTracking VB
			pocoEntityCS = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.VB.SelfTracking.tmpl"));
			pocoEntityCS.Name = "Entity Self-Tracking Visual Basic";
			pocoEntityCS.DisplayName = "Self-Tracking Entity";
			pocoEntityCS.Description = "Use this template to generate a strongly-typed ObjectContext class and self-tracking entity classes.";
			pocoEntityCS.DefaultAction = TemplateDescriptorAction.Generate;
			pocoEntityCS.Category = "Data Access Layer";
			predefinedTemlates.Add(pocoEntityCS);

			// Entity .NET Code First CS
			pocoEntityCS = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.CS.DbContext.tmpl"));
			pocoEntityCS.Name = "Entity DbContext C#";
			pocoEntityCS.DisplayName = "DbContext";
			pocoEntityCS.Description = "Use this template to generate a strongly-typed DbContext class and persistence ignorant entity classes.";
			pocoEntityCS.DefaultAction = TemplateDescriptorAction.Generate;
			pocoEntityCS.Category = "Data Access Layer";
			predefinedTemlates.Add(pocoEntityCS);

			// Entity .NET Code First VB
			pocoEntityCS = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.VB.DbContext.tmpl"));
			pocoEntityCS.Name = "Entity DbContext Visual Basic";
			pocoEntityCS.DisplayName = "DbContext";
			pocoEntityCS.Description = "Use this template to generate a strongly-typed DbContext class and persistence ignorant entity classes.";
			pocoEntityCS.DefaultAction = TemplateDescriptorAction.Generate;
			pocoEntityCS.Category = "Data Access Layer";
			predefinedTemlates.Add(pocoEntityCS);




			// Entity .NET Generic Repository And Unit of Work CS
			pocoEntityCS = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.CS.RepositoryAndUnitOfWork.tmpl"));
			pocoEntityCS.Name = "Repository And Unit of Work C#";
			pocoEntityCS.DisplayName = "Repository And Unit of Work";
			pocoEntityCS.Description = "Use this template to generate Repositories and a Unit of Work for Entity Framework model.";
			pocoEntityCS.DefaultAction = TemplateDescriptorAction.Generate;
			pocoEntityCS.Category = "Data Access Layer";
			predefinedTemlates.Add(pocoEntityCS);
			// At this point pocoEntityCS holds the C# repository descriptor. The link must happen
			// before the variable is reassigned, or the VB repository template would be attached
			// to the C# controller.
			if (mvcCS != null)
			{
				// Entity UOW Repository as subsidiary template of MVC Controller
				mvcCS.SubsidiaryTemlates.Add(pocoEntityCS);
			}


			// Entity .NET Generic Repository And Unit of Work VB
			pocoEntityCS = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.VB.RepositoryAndUnitOfWork.tmpl"));
			pocoEntityCS.Name = "Repository And Unit of Work Visual Basic";
			pocoEntityCS.DisplayName = "Repository And Unit of Work";
			pocoEntityCS.Description = "Use this template to generate Repositories and a Unit of Work for Entity Framework model.";
			pocoEntityCS.DefaultAction = TemplateDescriptorAction.Generate;
			pocoEntityCS.Category = "Data Access Layer";
			predefinedTemlates.Add(pocoEntityCS);
			// Here pocoEntityCS holds the VB repository descriptor, so the VB controller receives
			// the VB repository template.
			if (mvcVB != null)
			{
				// Entity UOW Repository as subsidiary template of MVC Controller
				mvcVB.SubsidiaryTemlates.Add(pocoEntityCS);
			}
			
			
			
			
			
			// Entity .NET WCF RIA Domain Service CS
			PredefinedTemplateDescriptor wcfRIADomainServiceCS = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.CS.WcfRiaDomainService.tmpl"));
			wcfRIADomainServiceCS.Name = "Entity WCF RIA Domain Service C#";
			wcfRIADomainServiceCS.DisplayName = "WCF RIA Domain Service";
			wcfRIADomainServiceCS.Description = "Use this template to generate a WCF RIA Services domain service class for а Entity Framework model.";
			wcfRIADomainServiceCS.DefaultAction = TemplateDescriptorAction.Generate;
			// The subsidiary is the C# EntityObject descriptor instance created above, not a copy.
			wcfRIADomainServiceCS.SubsidiaryTemlates.Add(entityCS);
			wcfRIADomainServiceCS.SubsidiaryTemlatesDescription =
				"When adding this template to the model, the predefined Entity Framework template will be added automatically, because the WCF RIA Domain Service template is only an addition template. Code of the entity classes is still generated by the Entity Framework template.";
			// The two WCF RIA templates are the only ones added here under "Domain Layer"; every
			// other added template uses "Data Access Layer".
			wcfRIADomainServiceCS.Category = "Domain Layer";
			predefinedTemlates.Add(wcfRIADomainServiceCS);

			// Entity .NET WCF RIA Domain Service VB
			wcfRIADomainServiceCS = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.VB.WcfRiaDomainService.tmpl"));
			wcfRIADomainServiceCS.Name = "Entity WCF RIA Domain Service Visual Basic";
			wcfRIADomainServiceCS.DisplayName = "WCF RIA Domain Service";
			wcfRIADomainServiceCS.Description = "Use this template to generate a WCF RIA Services domain service class for а Entity Framework model.";
			wcfRIADomainServiceCS.DefaultAction = TemplateDescriptorAction.Generate;
			// The VB variant uses the VB EntityObject descriptor as its subsidiary.
			wcfRIADomainServiceCS.SubsidiaryTemlates.Add(entityVB);
			wcfRIADomainServiceCS.SubsidiaryTemlatesDescription =
				"When adding this template to the model, the predefined Entity Framework template will be added automatically, because the WCF RIA Domain Service template is only an addition template. Code of the entity classes is still generated by the Entity Framework template.";
			wcfRIADomainServiceCS.Category = "Domain Layer";
			predefinedTemlates.Add(wcfRIADomainServiceCS);

			// The list now holds the base entries followed by twelve added templates.
			return predefinedTemlates;
		}

		public sealed override IOrmUsageInfo OrmEvalInfo
		{
			// Being sealed, this override cannot be replaced in a subclass of this descriptor; it
			// always returns the shared EntityFrameworkOrmProvider.Instance.
			get { return EntityFrameworkOrmProvider.Instance; }
		}
	}

	/// <summary>
	/// A storage-side primitive type with a fixed name and a mutable data type. The constructor
	/// sets only those two values, so all five facet references start null until they are assigned.
	/// ToString returns the name.
	/// </summary>
	public class StoragePrimitiveType : ICloneable
	{
		private string _name;
		private EntityDataType _dataType;
		private MaxLengthFacet _maxLength;
		private FixedLengthFacet _fixedLength;
		private PrecisionFacet _precision;
		private ScaleFacet _scale;
		private UnicodeFacet _unicode;

		/// <summary>
		/// Primary constructor
		/// </summary>
		public StoragePrimitiveType(string name, EntityDataType kind)
		{
			this._name = name;
			this._dataType = kind;
		}

		public string Name
		{
			get { return _name; }
		}

		public EntityDataType EntityDataType
		{
			get { return _dataType; }
			set { _dataType = value; }
		}

		public PrecisionFacet Precision
		{
			get { return _precision; }
			set { _precision = value; }
		}

		public ScaleFacet Scale
		{
			get { return _scale; }
			set { _scale = value; }
		}

		public MaxLengthFacet MaxLength
		{
			get { return _maxLength; }
			set { _maxLength = value; }
		}

		public FixedLengthFacet FixedLength
		{
			get { return _fixedLength; }
			set { _fixedLength = value; }
		}

		public UnicodeFacet Unicode
		{
			get { return _unicode; }
			set { _unicode = value; }
		}

		public override string ToString()
		{
			return Name;
		}

		public object Clone()
		{
			// A new object receives the name and data type, but the five facet objects are shared
			// by reference. A change to a facet's state through the clone is therefore seen by the
			// original, while replacing a facet on the clone is not.
			StoragePrimitiveType scalarType = new StoragePrimitiveType(_name, _dataType);
			scalarType.MaxLength = _maxLength;
			scalarType.FixedLength = _fixedLength;
			scalarType.Precision = _precision;
			scalarType.Scale = _scale;
			scalarType.Unicode = _unicode;
			return scalarType; 
		}
	}

	/// <summary>
	/// Precision facet
	/// </summary>
	public class PrecisionFacet : IntBasedFacet
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		protected PrecisionFacet()
		{
		}

		/// <summary>
		/// Primary constructor 
		/// </summary>
		public PrecisionFacet(Int32 minimum, Int32 maximum, Int32 defaultValue, bool isConstant)
			: base(minimum, maximum, defaultValue, isConstant)
		{
		}

		/// <summary>
		/// The protected parameterless constructor creates an empty facet, and the inherited
		/// ReadFacet fills it from the XML reader; no range or default is passed through a
		/// constructor on this path.
		/// </summary>
		public static PrecisionFacet Read(System.Xml.XmlTextReader reader)
		{
			PrecisionFacet result = new PrecisionFacet();
			result.ReadFacet(reader);
			return result;
		}

		/// <summary>
		/// Converts a FacetDescription in the same way, through the inherited ConvertFacet, instead
		/// of reading XML.
		/// </summary>
		public static PrecisionFacet Convert(FacetDescription facetDescription)
		{
			PrecisionFacet result = new PrecisionFacet();
			result.ConvertFacet(facetDescription);
			return result;
		}
	}

	/// <summary>
	/// Scale facet
	/// </summary>
	public class ScaleFacet : IntBasedFacet
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		protected ScaleFacet()
		{
		}

		/// <summary>
		/// Primary constructor 
		/// </summary>
		public ScaleFacet(Int32 minimum, Int32 maximum, Int32 defaultValue, bool isConstant)
			: base(minimum, maximum, defaultValue, isConstant)
		{
		}

		/// <summary>
		/// This follows the same two-factory pattern as PrecisionFacet: an empty instance first,
		/// then filled in by the inherited reader or converter.
		/// </summary>
		public static ScaleFacet Read(System.Xml.XmlTextReader reader)
		{
			ScaleFacet result = new ScaleFacet();
			result.ReadFacet(reader);
			return result;
		}

		public static ScaleFacet Convert(FacetDescription facetDescription)
		{
			ScaleFacet result = new ScaleFacet();
			result.ConvertFacet(facetDescription);
			return result;
		}
	}

	/// <summary>
	/// Length facet
	/// </summary>
	public class MaxLengthFacet : IntBasedFacet
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		protected MaxLengthFacet()
		{
		}

		/// <summary>
		/// Primary constructor 
		/// </summary>
		public MaxLengthFacet(Int32 minimum, Int32 maximum, Int32 defaultValue, bool isConstant)
			: base(minimum, maximum, defaultValue, isConstant)
		{
		}

		/// <summary>
		/// The same pattern applies to the maximum-length facet, which is also int-based and so has
		/// a range as well as a default.
		/// </summary>
		public static MaxLengthFacet Read(System.Xml.XmlTextReader reader)
		{
			MaxLengthFacet result = new MaxLengthFacet();
			result.ReadFacet(reader);
			return result;
		}

		public static MaxLengthFacet Convert(FacetDescription facetDescription)
		{
			MaxLengthFacet result = new MaxLengthFacet();
			result.ConvertFacet(facetDescription);
			return result;
		}
	}

	/// <summary>
	/// FixedLength facet
	/// </summary>
	public class FixedLengthFacet : BoolBasedFacet
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		protected FixedLengthFacet()
		{
		}

		/// <summary>
		/// Primary constructor 
		/// </summary>
		public FixedLengthFacet(bool defaultValue, bool isConstant)
			: base(defaultValue, isConstant)
		{
		}

		/// <summary>
		/// FixedLength and Unicode derive from BoolBasedFacet, so their public constructors take
		/// only a default and a constant flag, with no range. Read and Convert still follow the
		/// same empty-instance-then-fill pattern.
		/// </summary>
		public static FixedLengthFacet Read(System.Xml.XmlTextReader reader)
		{
			FixedLengthFacet result = new FixedLengthFacet();
			result.ReadFacet(reader);
			return result;
		}

		public static FixedLengthFacet Convert(FacetDescription facetDescription)
		{
			FixedLengthFacet result = new FixedLengthFacet();
			result.ConvertFacet(facetDescription);
			return result;
		}
	}

	/// <summary>
	/// Unicode facet
	/// </summary>
	public class UnicodeFacet : BoolBasedFacet
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		protected UnicodeFacet()
		{
		}

		/// <summary>
		/// Primary constructor 
		/// </summary>
		public UnicodeFacet(bool defaultValue, bool isConstant)
			: base(defaultValue, isConstant)
		{
		}

		/// <summary>
		/// This is the Unicode counterpart of FixedLengthFacet.Read.
		/// </summary>
		public static UnicodeFacet Read(System.Xml.XmlTextReader reader)
		{
			UnicodeFacet result = new UnicodeFacet();
			result.ReadFacet(reader);
			return result;
		}

		public static UnicodeFacet Convert(FacetDescription facetDescription)
		{
			UnicodeFacet result = new UnicodeFacet();
			result.ConvertFacet(facetDescription);
			return result;
		}
	}

	/// <summary>
	/// Immutable from outside: every setter is private, and the values are assigned once in the
	/// constructor. MinValue and MaxValue are nullable, so a facet without bounds can be described.
	/// </summary>
	public sealed class FacetDescription
	{
		private string _facetName;
		private bool _isConstant;
		private bool _isRequired;
		private Int32? _maxValue;
		private Int32? _minValue;
		private object _defaultValue;

		public string FacetName
		{
			get { return _facetName; }
			private set { _facetName = value; }
		}

		public bool IsConstant
		{
			get { return _isConstant; }
			private set { _isConstant = value; }
		}

		public bool IsRequired
		{
			get { return _isRequired; }
			private set { _isRequired = value; }
		}

		public Int32? MaxValue
		{
			get { return _maxValue; }
			private set { _maxValue = value; }
		}

		public Int32? MinValue
		{
			get { return _minValue; }
			private set { _minValue = value; }
		}

		public object DefaultValue
		{
			get { return _defaultValue; }
			private set { _defaultValue = value; }
		}

		/// <summary>
		/// In the parameter order, maxValue comes before minValue, so positional callers must pass
		/// the upper bound first; swapped values are not detected here.
		/// </summary>
		public FacetDescription(String facetName, bool isConstant, bool isRequired, Int32? maxValue, Int32? minValue, object defaultValue)
		{
			FacetName = facetName;
			IsConstant = isConstant;
			IsRequired = isRequired;
			MaxValue = maxValue;
			MinValue = minValue;
			DefaultValue = defaultValue;
		}
	}
}
