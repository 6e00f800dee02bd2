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
        Private
    }

    public enum ClassInheritanceModifier
    {
        None,
        Abstract,
        Sealed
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
        Abstract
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
        TPC
    }

    public enum MethodType
    {
        Procedure,
        ScalarResult,
        EntityResult,
        ValueTypeResult,
        MultipleResult
    }

    public enum Multiplicity
    {
        Many,
        ZeroOrOne,
        One
    }

    public enum Cardinality
    {
        OneToMany,
        OneToOne,
        ManyToMany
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
        Original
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
        Copy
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
    
    public enum TargetFramework
    {
        Net35,
        Net40,
        Net45,
        WinPhone,
        Silverlight,
        Metro,
    }

    public enum QueryType
    {
        LINQ,
        Text
    }

    /// <summary>
    /// Starts at 1, so CodeFirstMetadata is 2 and zero is not a named behaviour.
    /// </summary>
    public enum ModelExecutionBehaviour
    {
        DataAndSql = 1,
        CodeFirstMetadata,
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
