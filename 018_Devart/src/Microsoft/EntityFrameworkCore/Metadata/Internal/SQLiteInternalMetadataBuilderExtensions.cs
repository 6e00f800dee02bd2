/*
 * Gives each internal EF Core builder (model, entity type, property, key, index, relationship) a
 * SQLite() extension. Each one wraps the builder and the given configuration source in the
 * matching relational builder annotations object, so SQLite configuration goes through the general
 * relational annotations. A new wrapper is made on every call.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Microsoft.EntityFrameworkCore.Metadata.Internal
{
  internal static class SQLiteInternalMetadataBuilderExtensions
	{
		/// <summary>
		/// The configuration source is passed on unchanged; the relational annotations use it to
		/// decide whether a new setting may replace one made from a source of higher precedence.
		/// </summary>
		public static RelationalModelBuilderAnnotations SQLite(this InternalModelBuilder builder, ConfigurationSource configurationSource)
		{
			return new RelationalModelBuilderAnnotations(builder, configurationSource);
		}

		public static RelationalEntityTypeBuilderAnnotations SQLite(this InternalEntityTypeBuilder builder, ConfigurationSource configurationSource)
		{
			return new RelationalEntityTypeBuilderAnnotations(builder, configurationSource);
		}

		public static RelationalPropertyBuilderAnnotations SQLite(this InternalPropertyBuilder builder, ConfigurationSource configurationSource)
		{
			return new RelationalPropertyBuilderAnnotations(builder, configurationSource);
		}

		public static RelationalKeyBuilderAnnotations SQLite(this InternalKeyBuilder builder, ConfigurationSource configurationSource)
		{
			return new RelationalKeyBuilderAnnotations(builder, configurationSource);
		}

		public static RelationalIndexBuilderAnnotations SQLite(this InternalIndexBuilder builder, ConfigurationSource configurationSource)
		{
			return new RelationalIndexBuilderAnnotations(builder, configurationSource);
		}

		public static RelationalForeignKeyBuilderAnnotations SQLite(this InternalRelationshipBuilder builder, ConfigurationSource configurationSource)
		{
			return new RelationalForeignKeyBuilderAnnotations(builder, configurationSource);
		}
	}
}
