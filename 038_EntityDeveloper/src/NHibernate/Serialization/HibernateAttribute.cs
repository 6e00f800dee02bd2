/*
 * Gathers the attribute names used in Hibernate mapping XML as string constants, so code that
 * reads or writes mappings refers to one spelling instead of repeating literals. Each value is the
 * literal attribute name in lowercase, usually hyphenated, and each constant name is its
 * PascalCase form. The class holds no state and no methods. Its members are C# compile-time
 * constants, which are copied into every caller at build time, so a changed value only takes
 * effect in assemblies that are rebuilt against it.
 */
namespace EntityDeveloper.NHibernate.Serialization {
    /// <summary>
    /// Provides class that contains all attributes in Hibernate 2.0
    /// </summary>
    public class HibernateAttribute {
        public const string Abstract = "abstract";
        public const string Access = "access";
        public const string Alias = "alias";
        public const string Assembly = "assembly";
        public const string Attribute = "attribute";
        /// <summary>
        /// Multi-word names map from hyphenated values to PascalCase constants: auto-import becomes
        /// AutoImport, and the same pattern holds for most of the entries below.
        /// </summary>
        public const string AutoImport = "auto-import";
        public const string BatchSize = "batch-size";
        public const string Cacheable = "cacheable";
        public const string CacheMode = "cache-mode";
        public const string CacheRegion = "cache-region";
        public const string Callable = "callable";
        public const string Cascade = "cascade";
        public const string Catalog = "catalog";
        public const string Check = "check";
        /// <summary>
        /// The same string is also defined as HibernateTag.Class, so one value can name either an
        /// element or an attribute, and code comparing strings must know which context it is
        /// reading.
        /// </summary>
        public const string Class = "class";
        public const string CollectionType = "collection-type";
        public const string Column = "column";
        public const string Comment = "comment";
        public const string Condition = "condition";
        public const string Constrained = "constrained";
        /// <summary>
        /// This value has no hyphen, so it cannot be rebuilt from the constant name by inserting
        /// hyphens between the PascalCase words.
        /// </summary>
        public const string DataType = "datatype";
        public const string Default = "default";
        public const string DefaultAccess = "default-access";
        public const string DefaultCascade = "default-cascade";
        public const string DefaultLazy = "default-lazy";
        public const string DiscriminatorValue = "discriminator-value";
        public const string DynamicInsert = "dynamic-insert";
        public const string DynamicUpdate = "dynamic-update";
        public const string ElementClass = "element-class";
        public const string EmbedXml = "embed-xml";
        public const string EntityMode = "entity-mode";
        public const string EntityName = "entity-name";
        public const string Extends = "extends";
        public const string Fetch = "fetch";
        public const string FetchSize = "fetch-size";
        public const string FlushMode = "flush-mode";
        public const string Force = "force";
        public const string ForeignKey = "foreign-key";
        public const string Formula = "formula";
        public const string Generated = "generated";
        public const string Generic = "generic";
        public const string IdType = "id-type";
        public const string Include = "include";
        public const string Index = "index";
        public const string Inherit = "inherit";
        public const string Insert = "insert";
        public const string Inverse = "inverse";
        public const string Lazy = "lazy";
        public const string Length = "length";
        public const string LockMode = "lock-mode";
        public const string Mapped = "mapped";
        public const string MetaType = "meta-type";
        public const string Mutable = "mutable";
        /// <summary>
        /// Referenced by name like every other member here; code that writes it must emit this
        /// exact lowercase spelling.
        /// </summary>
        public const string Name = "name";
        public const string Namespace = "namespace";
        public const string Node = "node";
        public const string NotFound = "not-found";
        public const string NotNull = "not-null";
        public const string OnDelete = "on-delete";
        public const string OptimisticLock = "optimistic-lock";
        public const string Optional = "optional";
        public const string OrderBy = "order-by";
        public const string OuterJoin = "outer-join";
        public const string Persister = "persister";
        public const string Polymorphism = "polymorphism";
        public const string Precision = "precision";
        /// <summary>
        /// The same value is defined as HibernateCustomAttribute.Property and as
        /// HibernateTag.Property, so the string alone does not show which class a name came from.
        /// </summary>
        public const string Property = "property";
        public const string PropertyRef = "property-ref";
        public const string Proxy = "proxy";
        public const string QueryRef = "query-ref";
        public const string ReadOnly = "read-only";
        public const string Region = "region";
        public const string Rename = "rename";
        public const string ResultsetRef = "resultset-ref";
        public const string Role = "role";
        public const string Rowid = "rowid";
        public const string Scale = "scale";
        public const string Schema = "schema";
        public const string SchemaAction = "schema-action";
        public const string SelectBeforeUpdate = "select-before-update";
        public const string Sort = "sort";
        /// <summary>
        /// HibernateCustomAttribute.Source holds the same value, so the two constants are
        /// interchangeable in string comparisons.
        /// </summary>
        public const string Source = "source";
        public const string SqlType = "sql-type";
        public const string Subselect = "subselect";
        public const string Table = "table";
        /// <summary>
        /// HibernateTag.Type has the same value; the string is used both as an attribute name and
        /// as an element name.
        /// </summary>
        public const string Type = "type";
        /// <summary>
        /// This entry sits after Type rather than in name order. Its position has no effect,
        /// because const members are only reached through their names.
        /// </summary>
        public const string Timeout = "timeout";
        public const string Unique = "unique";
        public const string UniqueKey = "unique-key";
        public const string UnsavedValue = "unsaved-value";
        public const string Update = "update";
        public const string Usage = "usage";
        public const string Value = "value";
        public const string Where = "where";
    }
}
