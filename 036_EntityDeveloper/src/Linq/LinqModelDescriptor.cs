/*
 * Supplies the LINQ to SQL model descriptor. Each Create override gives the base framework a
 * LINQ-specific action, dialog, search, serializer, builder, services, mapper, converter, rejector
 * or sorter object, and several of these are bound to the given ContextModel. The remaining
 * members report capabilities: .lqml and .dbml files, no storage model, no
 * table-per-concrete-type, and enums always allowed. GetNullableType formats LinqEnumType names
 * itself and defers to the base for every other target type.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using EntityDeveloper;
using EntityDeveloper.NetShell;
using EntityDeveloper.ModelServices;
using EntityDeveloper.Serialization;
using EntityDeveloper.Linq.Serialization;
using EntityDeveloper.UpdatingServices;
using EntityDeveloper.TemplateEngine;

namespace EntityDeveloper.Linq
{
	/// <summary>
	/// Abstract, so concrete descriptors inherit every factory and capability answer below.
	/// </summary>
	public abstract class LinqModelDescriptor : ModelDescriptor
	{
		protected LinqModelDescriptor() { }

		#region serialization

		protected override ModelActionProvider CreateActionProvider()
		{
			return new LinqActionProvider();
		}

		protected override ModelDialogProvider CreateDialogProvider()
		{
			return new LinqDialogProvider();
		}

		protected override EntityDeveloper.ModelServices.ISearchService CreateSearchService()
		{
			return new EntityDeveloper.ModelServices.LinqSearchService();
		}

		protected override ModelSerializer CreateModelSerializer()
		{
			return new LinqModelSerializer();
		}

		protected override EntityDeveloper.UpdatingServices.ModelBuilder CreateModelBuilder(ContextModel contextModel)
		{
			return new EntityDeveloper.Linq.UpdatingServices.LinqModelBuilder(contextModel);
		}

		protected override SchemaModelServices CreateModelServices(ContextModel contextModel)
		{
			return new LinqSchemaModelServices(contextModel);
		}

		#endregion

		/// <summary>
		/// The explicit cast means a ContextModel of another type throws InvalidCastException here.
		/// </summary>
		public override ModelMapper CreateModelMapper(ContextModel contextModel)
		{
			return new LinqModelMapper((LinqContextModel)contextModel);
		}

		public override EntityDeveloper.UpdatingServices.ModelToDbObjectConverterBase CreateModelToDbObjectConverter(ContextModel model)
		{
			return new EntityDeveloper.Linq.UpdatingServices.LinqModelToDbObjectConverter(model);
		}

		public override DifferenciesRejector CreateDifferenciesRejector()
		{
			return new EntityDeveloper.Linq.UpdatingServices.LinqDifferenciesRejector();
		}

		public override ModelClassesSorter CreateModelClassesSorter(ContextModel model)
		{
			return new LinqModelClassesSorter(model);
		}

		/// <summary>
		/// A new array is built on each call, so callers can change it without affecting the
		/// descriptor. Its order, .lqml then .dbml, matches FileFilters.
		/// </summary>
		public override string[] FileExtensions
		{
			get { return new string[] { ".lqml", ".dbml" }; }
		}

		public override string[] FileFilters
		{
			// Each entry uses the description|pattern form of Windows Forms file dialog filters.
			get { return new string[] { "LINQ to SQL (*.lqml)|*.lqml", "Microsoft LINQ to SQL (*.dbml)|*.dbml" }; }
		}

		public override string GetProviderFromStream(Stream stream)
		{
			return LinqModelSerializer.GetProviderFromStream(stream);
		}

		public override bool IsStorageModelSupported
		{
			get { return false; }
		}

		/// <summary>
		/// Enums are allowed for any model; the argument is not inspected.
		/// </summary>
		public override bool GetEnumSupported(ContextModel model)
		{
			return true;
		}

		#region TPH

		public override bool IsTphDescriminatorAdvancedNamingSupported
		{
			get { return false; }
		}

		#endregion

		/// <summary>
		/// Always false, whatever model is passed.
		/// </summary>
		public override bool IsTpcSupported(ContextModel model)
		{
			return false;
		}

		public override bool IsTpcDifferentColumnMappingsSupported
		{
			get { return false; }
		}

		public override bool GetMethodColumnWithParameters
		{
			get { return true; }
		}

		/// <summary>
		/// For a LinqEnumType, the enum's FullName is returned unchanged when nullable is false,
		/// and wrapped by modelCodeProvider.FormatNullable when it is true. behavior is unused on
		/// this path. Any other targetType, including null, goes to the base implementation.
		/// </summary>
		public override string GetNullableType(bool nullable, object targetType, TypeNameBehavior behavior, EntityDeveloper.TemplateEngine.ModelCodeProvider modelCodeProvider)
		{
			LinqEnumType lit = targetType as LinqEnumType;

			if (lit != null)
			{
				if (!nullable)
					return lit.FullName;
				else
					return modelCodeProvider.FormatNullable(lit.FullName);
			}

			return base.GetNullableType(nullable, targetType, behavior, modelCodeProvider);
		}

		/// <summary>
		/// The list comes from the shared configuration, keyed by this descriptor's
		/// ConfigurationSectionName.
		/// </summary>
		public override List<string> GetDatabaseProviders()
		{
			return EdGenericConfiguration.Instance.GetDatabaseProviders(ConfigurationSectionName);
		}

	}
}
