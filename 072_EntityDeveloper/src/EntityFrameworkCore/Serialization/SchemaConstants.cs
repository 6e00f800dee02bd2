/*
 * Defines the element and attribute names of the entity model's serialized schema as string
 * constants, so that every reader and writer spells each name the same way. EntitySchemaTag holds
 * element names and EntitySchemaAttribute holds attribute names. Several spellings, such as
 * "class", "column" and "property", occur in both classes; they do not clash because elements and
 * attributes are looked up separately. C# copies const values into the code that uses them at
 * compile time. Changing a value therefore changes the names every caller reads and writes, and
 * callers in other assemblies keep the old value until they are rebuilt.
 */
namespace EntityDeveloper.EntityFrameworkCore.Serialization
{
	/// <summary>
	/// Element names. Most are lower-case and hyphenated, such as "composite-id" and
	/// "raw-sql-query".
	/// </summary>
	public class EntitySchemaTag
	{
		public const string EfCore = "efcore";
		public const string Class = "class";
		public const string Column = "column";
		public const string Component = "component";
		public const string CompositeId = "composite-id";
		public const string Discriminator = "discriminator";
		public const string Generator = "generator";
		public const string Id = "id";
		public const string Join = "join";
		public const string JoinedSubclass = "joined-subclass";
		public const string Key = "key";
		public const string KeyProperty = "key-property";
		public const string Associations = "associations";
		public const string Association = "association";
		public const string End1 = "end1";
		public const string End2 = "end2";
		public const string Param = "param";
		public const string Properties = "properties";
		public const string Property = "property";
		public const string Parameter = "parameter";
		public const string Return = "return";
		public const string ReturnScalar = "return-scalar";
		public const string Subclass = "subclass";
		public const string UnionSubclass = "union-subclass";
		public const string Method = "method";
		public const string RawSQLQuery = "raw-sql-query";
		public const string ReturnProperty = "return-property";
		public const string ReturnColumn = "return-column";
		public const string Concurrency = "concurrency";
		public const string Triggers = "triggers";
		public const string Trigger = "trigger";
	}

	/// <summary>
	/// Attribute names. Several constant identifiers differ from their string, so match on the
	/// value when searching saved data.
	/// </summary>
	public class EntitySchemaAttribute
	{
		public const string Alias = "alias";
		public const string Class = "class";
		public const string RelationClass = "relation-class";
		public const string Multiplicity = "multiplicity";
		public const string Column = "column";
		public const string Constrained = "constrained";
		public const string Lazy = "lazy";
		public const string Default = "default";
		public const string DiscriminatorValue = "discriminator-value";
		public const string EntityName = "entity-name";
		/// <summary>
		/// The constant name is IsManaged, but the value is "managed".
		/// </summary>
		public const string IsManaged = "managed";
		public const string OnDelete = "on-delete";
		public const string Length = "length";
		public const string Name = "name";
		public const string Cardinality = "cardinality";
		public const string EntitySet = "entity-set";
		public const string Namespace = "namespace";
		public const string NotNull = "not-null";
		public const string ConcurrencyMode = "concurrency-mode";
		public const string CacheStrategy = "cache-strategy";
		public const string OrderBy = "order-by";
		public const string Precision = "precision";
		public const string Scale = "scale";
		public const string Schema = "schema";
		public const string SqlType = "sql-type";
		public const string Table = "table";
		public const string Type = "type";
		public const string Unique = "unique";
		public const string UniqueKey = "unique-key";
		public const string QueryType = "query-type";
		public const string ContextNamespace = "context-namespace";
		public const string Modifier = "modifier";
		public const string InheritanceModifier = "inheritance-modifier";
		public const string GetterModifier = "getter-modifier";
		public const string SetterModifier = "setter-modifier";
		public const string Nullable = "nullable";
		public const string Unicode = "unicode";
		public const string FixedLength = "fixed-length";
		public const string Prefix = "prefix";
		public const string AlternateKey = "alternate-key";
		public const string AlternateKeyName = "alternate-key-name";
		/// <summary>
		/// Unlike the other hyphenated values, this one uses an underscore, and its text does not
		/// follow the constant's name.
		/// </summary>
		public const string OneToOneSeparateFK = "one_to_one";
		public const string Generate = "generate";
		public const string Procedure = "procedure";
		public const string Source = "source";
		/// <summary>
		/// The constant name is DbType, but the value is "server-type".
		/// </summary>
		public const string DbType = "server-type";
		public const string Property = "property";
		public const string Shadow = "shadow";
		public const string PrimaryKeyIndex = "primary-key-index";
		public const string ConstructorParameter = "constructor-parameter";
		public const string ValueGenerated = "value-generated";
		public const string ParameterDirection = "parameter-direction";
		public const string TableValuedFunction = "table-valued-function";
		public const string Temporal = "temporal";
		public const string TemporalPeriodStart = "temporal-period-start";
		public const string TemporalPeriodEnd = "temporal-period-end";
		public const string TemporalHistoryTable = "temporal-history-table";
	}
}
