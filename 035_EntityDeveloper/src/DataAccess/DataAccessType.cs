using System;

namespace EntityDeveloper.DataAccess
{
    /// <summary>
    /// Specifies the data types that can be used to set column types.
    /// </summary>
    public enum DataAccessType
    {
        /// <summary>
        /// These hex literals exceed int.MaxValue, so they need an unchecked cast and end up
        /// negative; 0xFFFFFFFF becomes -1 and 0xFFFFFF6A becomes -150. Keep the values exact,
        /// because ordering or range checks on this enum see these members as less than Undefined.
        /// </summary>
        Variant = unchecked((int)0xFFFFFF6A),
        Guid = unchecked((int)0xFFFFFFF5),
        Cursor = unchecked((int)0xFFFFFFF6),
        Bit = unchecked((int)0xFFFFFFF9),
        Byte = unchecked((int)0xFFFFFFFA),
        Int64 = unchecked((int)0xFFFFFFFB),
        LongVarBinary = unchecked((int)0xFFFFFFFC),
        VarBinary = unchecked((int)0xFFFFFFFD),
        Binary = unchecked((int)0xFFFFFFFE),
        LongVarchar = unchecked((int)0xFFFFFFFF),
        /// <summary>
        /// Undefined is zero, so an unassigned DataAccessType field reads as Undefined.
        /// </summary>
        Undefined = 0x0,
        Character = 0x1,
        Numeric = 0x2,
        Decimal = 0x3,
        Int32 = 0x4,
        Int16 = 0x5,
        Float = 0x6,
        Real = 0x7,
        Double = 0x8,
        /// <summary>
        /// The values are not contiguous, so casting an arbitrary integer can give an unnamed
        /// value, and iterating over a numeric range will skip or invent members.
        /// </summary>
        Varchar = 12,
        Boolean = 16,
        Date = 91,
        Time = 92,
        DateTime = 93,
        StringFixedLength = 1001,
        StringVariableLength = 1002,
        StringInfiniteLength = 1003,
        UnicodeCharacter = 1004,
        UnicodeStringFixedLength = 1005,
        UnicodeStringVariableLength = 1006,
        UnicodeStringInfiniteLength = 1007,
        Other = 1111,
        Currency = 1500,
        Object = 2000,
        Blob = 2004,
        Clob = 2005,
        UInt64 = 2009,
        Filestream = 8888,
        Geography = 10000,
        Geometry = 10001,
        HierarchyId = 10002,
        UByte = 10003
    }

    public enum DataAccessCollectionType
    {
        List,
        ObservableCollection,
        TrackedList,
        TrackedBindingList
    }

    public enum DataAccessColumnUsage
    {
        Property,
        Discriminator
    }

    /// <summary>
    /// These values are not contiguous or ordered by meaning. Callers should compare them by name
    /// and not assume adjacent numbers.
    /// </summary>
    public enum DataAccessTransactionMode
    {
        OPTIMISTIC_NO_LOST_UPDATES = 4,
        PESSIMISTIC_EXPLICIT = 17,
        PESSIMISTIC_WRITE_LOCK_WHEN_FETCHED = 33,
        PESSIMISTIC_WRITE_LOCK_WHEN_FETCHED_FIRST = 65
    }

    /// <summary>
    /// Specifies the strategy that will be used while entity instances caching.
    /// </summary>
    public enum DataAccessCacheStrategy
    {
        /// <summary>
        /// Default is zero, so an unset field falls back to Default rather than to No or Yes.
        /// </summary>
        Default = 0,
        /// <summary>
        /// Store no data.
        /// </summary>
        No = 1,
        /// <summary>
        /// Store all data.
        /// </summary>
        Yes = 2,
        All = 3
    }

    /// <summary>
    /// Specifies the strategy that will be used for referencing entities in the cache.
    /// </summary>
    public enum DataAccessCacheReferenceType
    {
        /// <summary>
        /// Automatically try to determine the most appropriate reference type.
        /// </summary>
        Auto = 0, 
        /// <summary>
        /// Hold weak references to objects in the cache.
        /// </summary>
        Weak = 1,
        /// <summary>
        /// Hold strong references to objects in the cache.
        /// </summary>
        Strong = 2
    }

    /// <summary>
    /// Specifies the concurrency model with which the entities are loaded.
    /// </summary>
    public enum DataAccessConcurrencyMode
    {
        /// <summary>
        /// A zero Default lets an unassigned field mean "not specified" separately from None.
        /// </summary>
        Default = 0,
        None = 1,
        Version = 2,
        Timestamp = 3,
        Changed = 4,
        Backend = 5,
        All = 6
    }

    /// <summary>
    /// Specifies the behavior for a logging component.
    /// </summary>
    public enum DataAccessLoggingLevel
    {
        /// <summary>
        /// Errors is zero, not None, so an unassigned field logs errors. The numbers do not rise
        /// with verbosity either, because None comes after Errors.
        /// </summary>
        Errors = 0,
        None = 1,
        Normal = 2,
        Verbose = 3,
        All = 4
    }

    /// <summary>
    /// Each member is a distinct bit, so a property can combine kinds, such as Id | Version, which
    /// is 9. No member is zero, so a default value has no name and an empty combination has to be
    /// tested as 0.
    /// </summary>
    [Flags]
    public enum DataAccessPropertyKind
    {
        /// <summary>
        ///  Entity - entity identifier property.
        /// </summary>
        Id = 1,
        /// <summary>
        /// Entity - entity composite identifier property; container of the key properties.
        /// </summary>
        CompositeId = 1 << 1,
        /// <summary>
        /// Entity - non-identifier key property.
        /// </summary>
        KeyProperty = 1 << 2,
        /// <summary>
        /// Entity - version property. 
        /// </summary>
        Version = 1 << 3,
        /// <summary>
        /// Persistent or transient data items type property; any property that is not a component, enum or association.
        /// </summary>
        Property = 1 << 4,
        /// <summary>
        /// Value type property.
        /// </summary>
        Component = 1 << 5,
        /// <summary>
        /// Enum type property.
        /// </summary>
        Enum = 1 << 6,
    }

    /// <summary>
    /// Specifies how database objects are loaded.
    /// </summary>
    public enum DataAccessLoadBehavior
    {
        /// <summary>
        /// The trailing commas here and in DataAccessPropertyKind are allowed in C# and do not add
        /// a member.
        /// </summary>
        DefaultBehavior = 0,
        Lazy = 1,
        Eager = 2,
    }

    public enum DataAccessKind
    {
        /// <summary>
        /// Only Default is fixed at zero. The members after it take 1, 2 and 3 in declaration
        /// order, so inserting a member in the middle renumbers the later ones.
        /// </summary>
        Default = 0,
        ReadWrite,
        InsertOnly,
        ReadOnly
    }

    public enum DataAccessConnectionPoolType
    {
        Integrated = 0,
        ADOManaged = 1,
        ADO = 2
    }
}
