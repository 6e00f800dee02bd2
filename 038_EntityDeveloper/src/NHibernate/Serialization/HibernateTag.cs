/*
 * Collects the element names of Hibernate mapping and configuration XML as string constants, one
 * per tag, each named in PascalCase after its lowercase, usually hyphenated value. They are
 * compile-time constants copied into callers at build time, so callers must be rebuilt for a
 * changed value to take effect. Several values, such as class, column, type, property and index,
 * also appear in HibernateAttribute, so a string alone does not show whether it came from an
 * element or an attribute.
 */
namespace EntityDeveloper.NHibernate.Serialization {
    /// <summary>
    /// Provides class that contains all tags in Hibernate 2.0
    /// </summary>
    public class HibernateTag {
        public const string Any = "any";
        public const string Array = "array";
        public const string Bag = "bag";
        public const string Cache = "cache";
        /// <summary>
        /// The same string is HibernateAttribute.Class; context decides whether it is read as an
        /// element name or an attribute name.
        /// </summary>
        public const string Class = "class";
        public const string CollectionId = "collection-id";
        public const string Column = "column";
        public const string Comment = "comment";
        public const string Component = "component";
        public const string CompositeElement = "composite-element";
        public const string CompositeId = "composite-id";
        public const string CompositeIndex = "composite-index";
        public const string CompositeMapKey = "composite-map-key";
        public const string Create = "create";
        public const string DatabaseObject = "database-object";
        public const string Definition = "definition";
        public const string DialectScope = "dialect-scope";
        public const string Discriminator = "discriminator";
        public const string Drop = "drop";
        public const string DynamicComponent = "dynamic-component";
        public const string Element = "element";
        public const string Filter = "filter";
        public const string FilterDef = "filter-def";
        public const string FilterParam = "filter-param";
        public const string Formula = "formula";
        public const string Generator = "generator";
        /// <summary>
        /// The root element name of a mapping document, as opposed to the configuration root
        /// defined below.
        /// </summary>
        public const string HibernateMapping = "hibernate-mapping";
        /// <summary>
        /// The root element name of a configuration document, distinct from the mapping root above.
        /// </summary>
        public const string HibernateConfiguration = "hibernate-configuration";
        public const string Id = "id";
        /// <summary>
        /// The constant is spelled Idbag, not IdBag, matching the unhyphenated value idbag.
        /// </summary>
        public const string Idbag = "idbag";
        public const string Import = "import";
        public const string Index = "index";
        public const string IndexManyToAny = "index-many-to-any";
        public const string IndexManyToMany = "index-many-to-many";
        public const string Join = "join";
        public const string JoinedSubclass = "joined-subclass";
        public const string Key = "key";
        public const string KeyManyToOne = "key-many-to-one";
        public const string KeyProperty = "key-property";
        public const string List = "list";
        /// <summary>
        /// The hyphenated value list-index maps to ListIndex, while the separate Index constant
        /// holds the plain value index.
        /// </summary>
        public const string ListIndex = "list-index";
        public const string LoadCollection = "load-collection";
        public const string Loader = "loader";
        public const string ManyToAny = "many-to-any";
        public const string ManyToMany = "many-to-many";
        public const string ManyToOne = "many-to-one";
        public const string Map = "map";
        public const string MapKey = "map-key";
        public const string MapKeyManyToMany = "map-key-many-to-many";
        public const string Meta = "meta";
        public const string MetaValue = "meta-value";
        public const string NaturalId = "natural-id";
        public const string NestedCompositeElement = "nested-composite-element";
        public const string OneToMany = "one-to-many";
        public const string OneToOne = "one-to-one";
        public const string Param = "param";
        public const string Parent = "parent";
        public const string PrimitiveArray = "primitive-array";
        public const string Properties = "properties";
        /// <summary>
        /// HibernateAttribute.Property and HibernateCustomAttribute.Property hold this same value.
        /// </summary>
        public const string Property = "property";
        public const string Query = "query";
        public const string QueryParam = "query-param";
        public const string Resultset = "resultset";
        public const string Return = "return";
        public const string ReturnColumn = "return-column";
        public const string ReturnDiscriminator = "return-discriminator";
        public const string ReturnJoin = "return-join";
        public const string ReturnProperty = "return-property";
        public const string ReturnScalar = "return-scalar";
        /// <summary>
        /// The session-factory element name; together with the configuration root above, it is one
        /// of the names here that belong to configuration rather than mapping XML.
        /// </summary>
        public const string SessionFactory = "session-factory";
        public const string Set = "set";
        public const string SqlDelete = "sql-delete";
        public const string SqlInsert = "sql-insert";
        public const string SqlUpdate = "sql-update";
        public const string SqlQuery = "sql-query";
        public const string Subclass = "subclass";
        public const string Subselect = "subselect";
        public const string Synchronize = "synchronize";
        public const string Timestamp = "timestamp";
        public const string Tuplizer = "tuplizer";
        /// <summary>
        /// HibernateAttribute.Type has the same value; Typedef below is a separate, unhyphenated
        /// name.
        /// </summary>
        public const string Type = "type";
        public const string Typedef = "typedef";
        public const string UnionSubclass = "union-subclass";
        /// <summary>
        /// The last entry in name order; new names can be added at any position, since members are
        /// only reached by name.
        /// </summary>
        public const string Version = "version";
    }
}
