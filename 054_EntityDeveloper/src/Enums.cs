using System;
using System.ComponentModel;

namespace EntityDeveloper
{
    public enum RelationPropertyAccess
    {
        Public,
        Internal
    }

    public enum ClassAccess
    {
        Public,
        Internal
    }

    /// <summary>
    /// The converter shows the Description text in place of the member name, so "Protected
    /// Internal" appears with a space in the property grid.
    /// </summary>
    [TypeConverter(typeof(CustomMemberNameEnumConverter<MemberAccess>))]
    public enum MemberAccess
    {
        Public,
        [Description("Protected Internal")]
        ProtectedInternal,
        Internal,
        Protected,
        Private,
        Never,
        // The EntityDAC plug-in's spellings: accessor access that follows the property's, and VB's name for Internal.
        Inherit,
        Default = Inherit,
        Friend = Internal
    }

    public enum ClassInheritanceModifier
    {
        None,
        Abstract,
        Sealed,
        NoneAndFinal
    }

    /// <summary>
    /// Uses the same converter as MemberAccess, so members with a Description show that text.
    /// </summary>
    [TypeConverter(typeof(CustomMemberNameEnumConverter<MemberInheritanceModifier>))]
    public enum MemberInheritanceModifier
    {
        None,
        New,
        [Description("New Virtual")]
        NewVirtual,
        Override,
        Virtual,
        [Description("Sealed Override")]
        SealedOverride,
        Abstract,
        Unchanged,
        // The EntityDAC plug-in's spellings of no modifier.
        Default = None,
        Normal = None,
        // The NHibernate plug-in's spelling for an association end that keeps its default (override).
        Inherited = Override
    }

    /// <summary>
    /// Its own converter decides how these values show; each member carries a readable Description.
    /// </summary>
    [TypeConverter(typeof(MetadataArtifactProcessingConverter))]
    public enum MetadataArtifactProcessing
    {
        [Description("Do Not Generate Mapping Files")] DoNotGenerateMappingFiles,
        [Description("Embed In Output Assembly")] EmbedInOutputAssembly,
        [Description("Copy To Output Directory")] CopyToOutputDirectory
    }

    public enum ClassMethodMappingBehavior
    {
        Insert,
        Update,
        Delete
    }

    public enum InheritanceType
    {
        TPH,
        TPT,
        TPC,
        // Spellings the EF Core plug-in uses for the same three kinds.
        TablePerHierarchy = TPH,
        TablePerType = TPT,
        TablePerConcreteType = TPC,
        // Spellings the LINQ plug-ins use; ChildTableAndBaseTableView maps the derived class to a view over the child and base tables.
        SingleTable = TPH,
        TablePerClass = TPC,
        ChildTableAndBaseTableView,
        TablePerClassHierarchy = TPH,
        // TPH whose base class is left out of the context's entity sets.
        TablePerHierarchyContextWithoutEntity,
        Tpt = TPT,
        // Spellings the NHibernate plug-in uses: subclass with a discriminator (TPH), joined-subclass (TPT), union-subclass (TPC).
        Standard = TPH,
        Descriminator = TPH,
        Discriminator = TPH,
        SeparateTables = TPT,
        JoinedSubclass = TPT,
        TablePerConcreteClass = TPC
    }

    public enum MethodType
    {
        Procedure,
        ScalarResult,
        EntityResult,
        ValueTypeResult,
        MultipleResult,
        // Spellings the ORM plug-ins use: the same kinds under their names, and kinds of their own.
        Void = Procedure,
        NoResult = Procedure,
        Execute = Procedure,
        Scalar = ScalarResult,
        ExecuteScalar = ScalarResult,
        EntityType = EntityResult,
        PrimitiveType = ValueTypeResult,
        MultiEntityType = MultipleResult,
        MultipleResults = MultipleResult,
        // The LINQ plug-ins' spellings of these kinds.
        ReturnNonQuery = Procedure,
        ReturnClass = EntityResult,
        ReturnComplexType = ComplexType,
        ReturnMultipleClass = MultipleResult,
        NonQuery = Procedure,
        SprocWrapper = EntityResult,
        FunctionWrapper = Function,
        MultipleSprocWrapper = MultipleResult,
        SPA = ScalarResult,
        SPRS = EntityResult,
        TVFRS = Function,
        TableValuedFunction = Function,
        SPMRS = MultipleResult,
        ExecuteMultiStoreQuery = MultipleResult,
        ComplexType,
        Function,
        Collection,
        ExecuteReader,
        ExecuteStoreQuery,
        // The EntityDAC plug-in's spellings (no result, one entity or complex type, a list of result types) and its query methods.
        None = Procedure,
        SingleResult = EntityResult,
        StoreFunction = EntityResult,
        ComplexResult = ComplexType,
        UserDefinedTableFunction = ComplexType,
        StoredProcedure = Collection,
        Query,
        // Kinds of the LINQ plug-ins: a user-defined method, a pipelined table, one result set (Values, ArraySwitch) or a list of them.
        User = 20,
        ReturnPirelinedTable = 21,
        Values = 22,
        ArraySwitch = 23,
        List = 24
    }

    public enum Multiplicity
    {
        Many,
        ZeroOrOne,
        One,
        // One or many (1..*).
        OneToMany,
        ZeroOrMany = Many,
        ZeroOrMore = Many,
        // The LINQ plug-ins' spelling of ZeroOrOne.
        Optional = ZeroOrOne,
        // Spellings the NHibernate plug-in uses: a collection end (0..*), an optional end (0..1).
        Zero = Many,
        Many2Many = Many,
        ZeroOne = ZeroOrOne,
        One2Many = OneToMany
    }

    public enum Cardinality
    {
        // Of the names one value has, the runtime prints the one its search over the names sorted by value
        // finds: in this order the kinds print as OneToMany, OneToOne and ManyToMany, the names the
        // association editors list (and parse back).
        ZeroOrOneToZeroOrMany = OneToMany,
        OneToMany = 0,
        OneToOne = 1,
        ManyToMany = 2,
        // Other spellings of the same kinds in the ORM plug-ins (None and Unknown are one-to-many, their
        // default); the EF Core association editor lists the kinds by these values.
        ZeroOrOneToZeroOrOne = OneToOne,
        ZeroOrManyToZeroOrMany = ManyToMany,
        OneOrOne = OneToOne,
        ManyOrMany = ManyToMany,
        None = OneToMany,
        Unknown = OneToMany
    }

    /// <summary>
    /// Flag values start at 1 &lt;&lt; 1, so bit 0 is never used; All combines the four actions and
    /// equals 30.
    /// </summary>
    [Flags]
    internal enum TransformAction
    {
        None =                      0,
        CreateTablePerType =    1 << 1,
        CreateTablePerConcreteType= 1 << 2,
        ExtractComplexType =     1 << 3,
        UseComplexType =         1 << 4,
        All = CreateTablePerType | CreateTablePerConcreteType | ExtractComplexType | UseComplexType
    }

    /// <summary>
    /// Starts at 1, so a default (zero) value names no mode.
    /// </summary>
    internal enum TransformWizardMode
    {
        TransformEntities = 1
    }

    /// <summary>
    /// Counting starts at 1, so zero is no action; the later members follow in order, giving
    /// TableSplitting the value 6.
    /// </summary>
    internal enum DropAction
    {
        AddNewComplexType = 1,
        UseExsistComplexType,
        AddNewDerivedClass,
        AddNewBaseClass,
        UseExsistBaseClass,
        TableSplitting
    }

    /// <summary>
    /// Values are set explicitly, so reordering the members does not change stored numbers.
    /// </summary>
    public enum Pluralization
    {
        Unchanged = 0,
        Singularize = 1,
        Pluralize = 2
    }

    public enum RowVersion
    {
        Current,
        Original,
        None,
        // The EntityDAC plug-in's spellings of no row version.
        Inherit = None,
        Default = None
    }

    public enum ValidationFormat
    {
        None,
        Email,
        IPAddress,
        Numeric
    }

    /// <summary>
    /// Not flags: OneEnd and ManyEnd do not combine into All, which is zero; None is 4, not 3.
    /// </summary>
    public enum WcfDataMemberGenerationBehavior
    {
        All = 0,
        OneEnd = 1,
        ManyEnd = 2,
        None = 4
    }

    public enum TemplateType
    {
        Predefined,
        Shared,
        User
    }
    
    public enum TemplateDescriptorAction
    {
        Link,
        Copy,
        Generate,
        Add,
        // The NHibernate plug-in's spelling of Add.
        Automatic = Add
    }

    public enum NameCase
    {
        Unchanged,
        Capitalized,
        FirstLetterUppercase,
        FirstLetterLowercase,
        Lower,
        Upper,
        // The EntityDAC plug-in's name for each word starting upper case, the rest kept.
        PascalCase = FirstLetterUppercase
    }
    
    /// <summary>
    /// Numbered so that later versions compare greater: the .NET Framework versions first, then the
    /// other platforms, then .NET Core and .NET.
    /// </summary>
    public enum TargetFramework
    {
        NetFx30 = 0,
        Net35 = 1,
        NetFx40Client = 2,
        Net40 = 3,
        Net45 = 4,
        NetFramework451 = 5,
        Framework4_6 = 6,
        NetFramework4_8 = 7,
        WinPhone = 20,
        // Platforms the LINQ plug-ins offer beside these.
        UnityTouch = 23,
        SQLite = 24,
        VistaDB = 25,
        Firebird = 26,
        WindowsPhone71 = 40,
        WindowsPhone8 = 41,
        WindowsPhoneSilverlight = 42,
        Silverlight4 = 43,
        Silverlight = 21,
        Metro = 22,
        NetCore10 = 30,
        NetCore20 = 31,
        NetCore21 = 32,
        NetCore30 = 33,
        Net5 = 34,
        Net6 = 35,
        Net7 = 36,
        Net8 = 37,
        WindowsPhone = WinPhone,
        WindowsPhone7 = WinPhone,
        Silverlight5 = Silverlight,
        NetCore3 = NetCore30,
        Default = NetFramework4_8,
        DotNet40 = Net40,
        NetFx35 = Net35,
        NetFramework4_0 = Net40,
        NetFramework4_5 = Net45,
        NetFramework45 = Net45,
        NetFx45 = Net45,
        DotNetFramework46 = Framework4_6,
        DotNetFramework451 = NetFramework451,
        DotNetDefault = NetFramework4_8,
        NetCore = NetCore30,
        Net5_0 = Net5,
        Net6_0 = Net6,
        Net7_0 = Net7,
        Net8_0 = Net8,
        DotNet5 = Net5,
        DotNet6 = Net6,
        DotNet7 = Net7,
        DotNet8 = Net8,
        NET_3_5 = Net35,
        NET_4_0 = Net40,
        NET_4_5 = Net45,
        WindowsStore = Metro,
        NET_Core_1 = NetCore10,
        NET_Core_App_2_0 = NetCore20,
        NETCOre_21 = NetCore21,
        NET_Core_App_2_1 = NetCore30,
        NetCore_3_0 = Net6,
        NetCore_3_1 = Net8
    }

    public static class TargetFrameworkExtensions
    {
        // .NET Core 1.0 up to .NET 8.
        public static bool IsNetCore(this TargetFramework targetFramework)
        {
            return targetFramework >= TargetFramework.NetCore10 && targetFramework <= TargetFramework.Net8;
        }

        // The full .NET Framework (not Silverlight, Windows Phone, Windows Store or .NET Core).
        public static bool IsDotNet(this TargetFramework targetFramework)
        {
            switch (targetFramework)
            {
                case TargetFramework.Net35:
                case TargetFramework.Net40:
                case TargetFramework.Net45:
                case TargetFramework.NetFx30:
                case TargetFramework.NetFx40Client:
                case TargetFramework.NetFramework451:
                case TargetFramework.Framework4_6:
                case TargetFramework.NetFramework4_8:
                    return true;
                default:
                    return false;
            }
        }
    }

    public enum QueryType
    {
        LINQ,
        Text,
        ObjectQuery = LINQ,
        ESqlQuery = EntitySql,
        Linq = LINQ,
        Sql = Text,
        Regular = Text,
        EntitySql,
        // The NHibernate plug-in's kinds: an HQL query, a stateless-session query, a query run as generated code; its
        // plain query (HQL text, as Retrieve Data runs it).
        HQL,
        Stateless,
        LinqPad,
        NormalQuery = Text
    }

    /// <summary>
    /// Starts at 1, so CodeFirstMetadata is 2 and zero is not a named behaviour.
    /// </summary>
    public enum ModelExecutionBehaviour
    {
        DataAndSql = 1,
        CodeFirstMetadata,
        ReturnResult,
        AlreadyOpenRawTypesOnly,
        EntityFrameworkCore,
        // Runs the query through compiled code (the LINQ plug-ins' execution).
        CodeExecution,
        // The NHibernate plug-in: the query runs on the model's metadata (mappings compiled with the query).
        Metadata
    }

    public enum ValidationErrorSerevity
    {
        Error,
        Warning
    }

    public enum ExtendedPropertiesOwner 
    {
        Association,
        Class,
        ComplexType,
        ContextModel,
        EnumType,
        EnumTypeMember,
        Method,
        Property,
        RelationProperty
    }
}
