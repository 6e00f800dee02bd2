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
        Never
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
        Unchanged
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
        TablePerClassHierarchy = TPH,
        // TPH whose base class is left out of the context's entity sets.
        TablePerHierarchyContextWithoutEntity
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
        ExecuteMultiStoreQuery = MultipleResult,
        ComplexType,
        Function,
        Collection,
        ExecuteReader,
        ExecuteStoreQuery
    }

    public enum Multiplicity
    {
        Many,
        ZeroOrOne,
        One,
        // One or many (1..*).
        OneToMany
    }

    public enum Cardinality
    {
        OneToMany,
        OneToOne,
        ManyToMany,
        // Other spellings of the same kinds in the ORM plug-ins (None and Unknown are one-to-many, their
        // default); the EF Core association editor lists the kinds by these values.
        ZeroOrOneToZeroOrOne = OneToOne,
        ZeroOrOneToZeroOrMany = OneToMany,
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
        None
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
        Add
    }

    public enum NameCase
    {
        Unchanged,
        Capitalized,
        FirstLetterUppercase,
        FirstLetterLowercase,
        Lower,
        Upper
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
        DotNet8 = Net8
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
        Linq = LINQ,
        Sql = Text,
        Regular = Text,
        EntitySql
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
        EntityFrameworkCore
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
