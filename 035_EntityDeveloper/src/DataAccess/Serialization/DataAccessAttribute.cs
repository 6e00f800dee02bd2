/*
 * Holds the XML attribute names of the DataAccess mapping format as public string constants, so
 * every reader and writer shares one spelling of each. The class has only constants and is used
 * through its type name. Several values, such as class, column and property, also appear as
 * element names in DataAccessTag, so the same string can name either an element or an attribute
 * depending on where it is read.
 */
using System;

namespace EntityDeveloper.DataAccess.Serialization
{
  /// <summary>
  /// Defines core DataAccess XML attributes
  /// </summary>
  public class DataAccessAttribute
  {
		public const string Access = "access";
		public const string Alias = "alias";
		public const string Class = "class";
		public const string RelationClass = "relation-class";
		public const string Multiplicity = "multiplicity";
		public const string Column = "column";
		public const string Constrained = "constrained";
		public const string Default = "default";
		public const string DefaultLoadBehavior = "default-load-behavior";
    public const string DefaultCollectionType = "default-collection-type";
    
		public const string DiscriminatorValue = "discriminator-value";
		public const string DeleteOrphans = "delete-orphans";
		public const string UpdateSchema = "update-schema";
		/// <summary>
		/// These three, together with AccessKind, CacheStrategy and ConcurrencyMode below, share
		/// their names with the DataAccessClass settings edited in DataAccessClassFrame.
		/// </summary>
		public const string CascadeDelete = "cascade-delete";
		public const string EntityName = "entity-name";
		public const string Extends = "extends";
		/// <summary>
		/// The C# names carry an Is prefix that the attribute values do not, here and for IsStruct.
		/// </summary>
		public const string IsManaged = "managed";
		public const string IsDependent = "dependent";
		public const string LoadBehavior = "load-behavior";
    public const string CollectionType = "collection-type";
    
		public const string Length = "length";
		public const string Name = "name";
		public const string Cardinality = "cardinality";
		public const string EntitySet = "entity-set";
		public const string Namespace = "namespace";
		public const string NotNull = "not-null";
    
		public const string ConcurrencyMode = "concurrency-mode";
		public const string CacheStrategy = "cache-strategy";
		
		public const string AccessKind = "access-kind";
		
		public const string OrderBy = "order-by";
		public const string Precision = "precision";
		public const string Scale = "scale";
		public const string Schema = "schema";
		public const string SqlType = "sql-type";
		public const string Table = "table";
		public const string Type = "type";
		
		public const string Unique = "unique";
		public const string UniqueKey = "unique-key";
    
		public const string ContextNamespace = "context-namespace";
		public const string Modifier = "modifier";
		public const string IsStruct = "struct";
		public const string InheritanceModifier = "inheritance-modifier";
		public const string GetterModifier = "getter-modifier";
		public const string SetterModifier = "setter-modifier";
    
		public const string Nullable = "nullable";
		public const string Unicode = "unicode";
		public const string FixedLength = "fixed-length";
		
		public const string Prefix = "prefix";
		/// <summary>
		/// Unlike the other values, this one uses an underscore and does not follow its member
		/// name, so it must be matched exactly as written.
		/// </summary>
		public const string OneToOneSeparateFK = "one_to_one";
    
		public const string Generate = "generate";
    
    public const string Procedure = "procedure";
    public const string Source = "source";
    /// <summary>
    /// The member is named DbType, but the attribute text it stands for is server-type.
    /// </summary>
    public const string DbType = "server-type";
    
    public const string Property = "property";
    public const string KeyGeneratorMember = "key-generator-member";
    public const string ParameterDirection = "parameter-direction";
    
    public const string TableValuedFunction = "table-valued-function";
  }
}
