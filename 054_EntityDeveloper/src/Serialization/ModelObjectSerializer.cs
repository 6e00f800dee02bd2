/*
 * Holds string constants that name elements and attributes, grouped into model-object tags and
 * attributes, shared tags and attributes, model settings tags and attributes, and extended
 * attributes. Every value equals its member name except ModelSettingsTag.OldProjectSettings and
 * ModelSettingsTag.UpdateWizardExclude. Several groups repeat the same strings, such as
 * Attributes, Attribute, AttributeConstructor and Properties. Because these are const, each value
 * is compiled into the code that uses it, so changing one requires rebuilding every dependent
 * assembly, and any text already stored under the old value would no longer equal it.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.ComponentModel;
using System.CodeDom;
using EntityDeveloper.ModelServices;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using EntityDeveloper.Storage;
using System.Xml.Schema;
using System.Data.Common;
using Devart.Common;

namespace EntityDeveloper.Serialization
{
    /// <summary>
    /// A struct that only holds constants; it has no instance data, so creating one serves no
    /// purpose. Its Attributes, Attribute, AttributeConstructor and Properties values equal those
    /// in CommonSerializerTags, so a comparison against either set matches the same text.
    /// </summary>
    public struct ModelSerializerTag
    {
        public const string Generator = "Generator";
        public const string GeneratorParameter = "GeneratorParameter";
        public const string Attributes = "Attributes";
        public const string Attribute = "Attribute";
        public const string AttributeConstructor = "AttributeConstructor";
        public const string PropertyValue = "PropertyValue";
        public const string Properties = "Properties";
        public const string EnumType = "EnumType";
        public const string Member = "Member";
    }

    /// <summary>
    /// Holds attribute-name constants. Name and Class have the same text as
    /// CommonSerializerAttributes.Name and ModelSettingsTag.Class, and facet names such as
    /// MaxLength, Precision and Scale sit beside Access and Assembly.
    /// </summary>
    public struct ModelSerializerAttribute
    {
        public const string Access = "Access";
        public const string Assembly = "Assembly";
        public const string Name = "Name";
        public const string Class = "Class";
        public const string Value = "Value";
        public const string DefaultValue = "DefaultValue";
        public const string MaxLength = "MaxLength";
        public const string FixedLength = "FixedLength";
        public const string Unicode = "Unicode";
        public const string Precision = "Precision";
        public const string Scale = "Scale";
        public const string IsFlags = "IsFlags";
        public const string IsExternal = "IsExternal";
        public const string UnderlyingType = "UnderlyingType";
    }

    /// <summary>
    /// A static class, unlike the two structs above, so it cannot be instantiated; the values are
    /// the same whichever holder a caller uses.
    /// </summary>
    public static class CommonSerializerTags
    {
        public const string Attributes = "Attributes";
        public const string Attribute = "Attribute";
        public const string AttributeConstructor = "AttributeConstructor";
        public const string Documentation = "Documentation";
        public const string LongDescription = "LongDescription";
        public const string Properties = "Properties";
        public const string Property = "Property";
        public const string Summary = "Summary";
    }

    /// <summary>
    /// Holds only three shared attribute names, and Name and Type also appear with equal values in
    /// ModelSettingsAttribute.
    /// </summary>
    public static class CommonSerializerAttributes
    {
        public const string Name = "Name";
        public const string Default = "Default";
        public const string Type = "Type";
    }

    /// <summary>
    /// Holds tag names for model settings. Two values differ from their member names:
    /// OldProjectSettings has the value ProjectSettings and UpdateWizardExclude has the value
    /// Exclude.
    /// </summary>
    public static class ModelSettingsTag
    {
        public const string Connection = "Connection";
        public const string EntityDeveloper = "EntityDeveloper";
        public const string File = "File";
        public const string GeneratedFiles = "GeneratedFiles";
        public const string UpdateFromDatabaseExcludes = "UpdateFromDatabaseExcludes";
        public const string UpdateToDatabaseExcludes = "UpdateToDatabaseExcludes";
        /// <summary>
        /// Holds just Exclude, which is shorter than the two Update...Excludes values above, so a
        /// search for the member name will not find the text it stands for.
        /// </summary>
        public const string UpdateWizardExclude = "Exclude";
        public const string Generation = "Generation";
        public const string ModelSettings = "ModelSettings";
        public const string OldProjectSettings = "ProjectSettings";
        public const string DatabaseFirstNamingRules = "DatabaseFirstNamingRules";
        public const string Class = "Class";
        public const string Configuration = "Configuration";
        public const string Property = "Property";
        public const string EntitySet = "EntitySet";
        public const string ModelFirst = "ModelFirst";
        public const string TargetServer = "TargetServer";
        public const string ModelFirstNamingRules = "ModelFirstNamingRules";
        public const string Table = "Table";
        public const string Column = "Column";
        public const string Diagrams = "Diagrams";
        public const string Diagram = "Diagram";
        public const string Templates = "Templates";
        public const string Template = "Template";
        public const string AttributeAssemblies = "AttributeAssemblies";
        public const string AttributeAssembly = "AttributeAssembly";
        public const string AttributeType = "AttributeType";
        public const string AttributeConstructor = "AttributeConstructor";
        public const string ExtendedProperties = "ExtendedProperties";
        public const string NewClassProperties = "NewClassProperties";
        public const string Properties = "Properties";
    }

    /// <summary>
    /// Holds identifier names (Guid, AssociationGuid, InheritanceGuid), display names (ShapeColor,
    /// DisplayName) and seven validation names, each beginning with Validate. ShapeColor has the
    /// same text as the ShapeColor property of IDiagramShapeRepresentation.
    /// </summary>
    public static class ModelExtendedAttributes
    {
        public const string Guid = "Guid";
        public const string ShapeColor = "ShapeColor";
        public const string AssociationGuid = "AssociationGuid";
        public const string InheritanceGuid = "InheritanceGuid";
        public const string DisplayName = "DisplayName";
        public const string ValidateMaxValue = "ValidateMaxValue";
        public const string ValidateMinValue = "ValidateMinValue";
        public const string ValidateMaxLength = "ValidateMaxLength";
        public const string ValidateMinLength = "ValidateMinLength";
        public const string ValidateExpression = "ValidateExpression";
        public const string ValidateRequired = "ValidateRequired";
        public const string ValidateFormat = "ValidateFormat";
    }

    /// <summary>
    /// Holds attribute names for model settings, split by blank lines into groups: name affixes,
    /// connection string entries, general settings, detection and naming options, attribute-type
    /// details, overwrite mode, version, and column rules with their defaults.
    /// </summary>
    public static class ModelSettingsAttribute
    {
        public const string AddPrefix = "AddPrefix";
        public const string AddSuffix = "AddSuffix";

        /// <summary>
        /// These are the three connection string entries; ConnectionString itself is in the next
        /// group.
        /// </summary>
        public const string AppConnectionStringName = "AppConnectionStringName";
        public const string ConnectionStringInAppConfig = "ConnectionStringInAppConfig";
        public const string RegenareteConnectionStringInAppConfig = "RegenareteConnectionStringInAppConfig";

        /// <summary>
        /// Name, File, Table, Template and Type have the same text as tags or attributes above, so
        /// the string alone cannot tell which role is meant; only the holder class used in code
        /// does.
        /// </summary>
        public const string ZoomToFit = "ZoomToFit";
        public const string CodeCase = "CodeCase";
        public const string ConnectionString = "ConnectionString";
        public const string DestinationFolder = "DestinationFolder";
        public const string Name = "Name";
        public const string File = "File";
        public const string Project = "Project";
        public const string ProjectFolder = "ProjectFolder";
        public const string Description = "Description";
        public const string Enabled = "Enabled";
        public const string IsShared = "IsShared";
        public const string PredefinedTemplateName = "PredefinedTemplateName";
        public const string PluralizationName = "PluralizationName";
        public const string Provider = "Provider";
        public const string RemovePrefixes = "RemovePrefixes";
        public const string RemoveSuffixes = "RemoveSuffixes";
        public const string RemoveUnderscores = "RemoveUnderscores";
        public const string RemoveInvalidCharacters = "RemoveInvalidCharacters";
        public const string Template = "Template";
        public const string UseSchemaAsPrefix = "UseSchemaAsPrefix";
        public const string PluralizeCollectionNavigationPropertyName = "PluralizeCollectionNavigationPropertyName";
        public const string StorageSynchronizationEnabled = "StorageSynchronizationEnabled";
        public const string Table = "Table";
        public const string TargetSchema = "TargetSchema";
        public const string TargetProviderName = "TargetProviderName";
        public const string Server = "Server";
        public const string ServerVersion = "ServerVersion";
        public const string DefaultDiagram = "DefaultDiagram";
        public const string Type = "Type";
        public const string TargetFramework = "TargetFramework";

        public const string DetectManyToManyAssociations = "DetectManyToManyAssociations";
        public const string DetectTPTInheritance = "DetectTPTInheritance";
        public const string UseDatabaseСomments = "UseDatabaseСomments";
        public const string PreserveSchemaName = "PreserveSchemaName";

        public const string GACAssembly = "GACAssembly";
        public const string AttributeNamespace = "AttributeNamespace";
        public const string AttributeAllowMultiple = "AttributeAllowMultiple";

        public const string AttributeValidOn = "AttributeValidOn";

        public const string OverwriteMode = "OverwriteMode";

        public const string Version = "Version";

        /// <summary>
        /// Five column rules are followed by five defaults for length, Unicode, precision, scale
        /// and concurrency check. DefaultUnicode, DefaultPrecision and DefaultScale add a Default
        /// prefix to the Unicode, Precision and Scale names of ModelSerializerAttribute.
        /// </summary>
        public const string PrimaryKeyColumnRule = "PrimaryKeyColumnRule";
        public const string ForeignKeyColumnRule = "ForeignKeyColumnRule";
        public const string TPHDiscriminatorColumnRule = "TPHDiscriminatorColumnRule";
        public const string TPTPrimaryKeyColumnRule = "TPTPrimaryKeyColumnRule";
        public const string ComplexTypePropertyColumnRule = "ComplexTypePropertyColumnRule";
        public const string DefaultLength = "DefaultLength";
        public const string DefaultUnicode = "DefaultUnicode";
        public const string DefaultPrecision = "DefaultPrecision";
        public const string DefaultScale = "DefaultScale";
        public const string DefaultConcurrencyCheck = "DefaultConcurrencyCheck";
    }
}
