namespace EntityDeveloper.NHibernate
{
  // The NHibernate mapping types a property can have (the "type" attribute of a mapping); names parse case-insensitively from mapping files.
  public enum HibernateType
  {
    AnsiChar,
    AnsiString,
    Binary,
    BinaryBlob,
    Boolean,
    Byte,
    Char,
    CultureInfo,
    Currency,
    Date,
    DateTime,
    DateTime2,
    DateTimeOffset,
    DbTimestamp,
    Decimal,
    Double,
    Guid,
    Int16,
    Int32,
    Int64,
    LocalDateTime,
    Object,
    SByte,
    Serializable,
    Single,
    String,
    StringClob,
    Ticks,
    Time,
    TimeAsTimeSpan,
    TimeSpan,
    Timestamp,
    TrueFalse,
    Type,
    UInt16,
    UInt32,
    UInt64,
    UtcDateTime,
    YesNo
  }

  // The "access" strategy of a property (the text before the first dot of the attribute); a mapping
  // that names none uses Property, NHibernate's own default.
  public enum HibernateAccessMode
  {
    Property,
    Default,
    Field,
    Backfield,
    Nosetter,
    None
  }

  // The collection element of a one-to-many or many-to-many end.
  public enum HibernateCollectionType
  {
    Set,
    Bag,
    List,
    Map,
    Array,
    Idbag
  }

  // What a property of a class is in its mapping.
  public enum HibernatePropertyKind
  {
    Property,
    Id,
    KeyProperty,
    CompositeId,
    Version,
    Component,
    Enum
  }

  // The "cascade" attribute of an association end (written dashed: save-update, all-delete-orphan).
  public enum HibernateRelationCascade
  {
    None,
    SaveUpdate,
    Delete,
    DeleteOrphan,
    All,
    AllDeleteOrphan
  }

  public enum HibernateRelationFetch
  {
    Select,
    Join,
    Subselect
  }

  public enum HibernateRelationLazy
  {
    True,
    False,
    Extra
  }

  public enum HibernateRelationNotFound
  {
    Exception,
    Ignore
  }

  // How an enum typed property is stored: by its number or by its name.
  public enum HibernateEnumStorageMode
  {
    Integer,
    String
  }

  // The "generated" attribute of a property.
  public enum HibernatePropertyGenerated
  {
    Never,
    Insert,
    Always
  }

  // What a column of a class mapping holds.
  public enum HibernateColumnUsage
  {
    Property,
    Discriminator,
    CollectionId,
    CollectionIndex
  }

  public enum HibernatePolymorphism
  {
    Implicit,
    Explicit
  }

  // The "optimistic-lock" attribute of a class.
  public enum HibernateLockMode
  {
    None,
    Version,
    Dirty,
    All
  }

  public enum HibernateFlushMode
  {
    Never,
    Commit,
    Auto,
    Always
  }

  public enum HibernateEntityMode
  {
    Poco,
    Map
  }

  // The "usage" attribute of a class or collection cache.
  public enum HibernateCacheUsage
  {
    ReadOnly,
    ReadWrite,
    NonstrictReadWrite,
    Transactional
  }

  public enum HibernateCacheMode
  {
    Ignore,
    Put,
    Get,
    Normal,
    Refresh
  }

  // What a serializer reads or writes: the model file, an hbm.xml mapping or a cfg.xml configuration.
  public enum HibernateSerializerMode
  {
    Model,
    XmlMapping,
    XmlConfig
  }

  // The proxy factory the generated configuration names.
  public enum HibernateConfigurationProxyFactory
  {
    DynamicProxy,
    LinFu,
    Spring
  }

  // How the generated code maps the model: hbm.xml files, fluent mapping classes or mapping-by-code.
  public enum MappingMode
  {
    Xml,
    Fluent,
    Loquacious
  }
}
