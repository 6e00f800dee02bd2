/*
 * Models an ORM design context: it keeps model-wide code-generation settings and defaults, creates
 * the DataAccess-specific model elements, and maps the connected or targeted database provider to
 * a backend name. Namespaces, schema, load behavior and collection type live in fields, and their
 * setters send SendPropertyChanging before and SendPropertyChanged after each real change. The
 * column defaults and the identity generator pass straight through to the Settings object instead.
 * The class, association, inheritance, method, complex-type and enum-type factories bind each new
 * object to this model with IntitializeModel, while the property, parameter and relation-property
 * factories do not.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;

namespace EntityDeveloper.DataAccess
{
    /// <summary>
    /// Represents the default context model for the DataAccess ORM
    /// </summary>
    public class DataAccessContextModel : ContextModel
    {
        /// <summary>
        /// The constructor leaves this null, so a model has no default schema until one is
        /// assigned.
        /// </summary>
        private string defaultSchema;
        private string defaultNamespace;
        private DataAccessLoadBehavior defaultLoadBehavior;
        private DataAccessCollectionType defaultCollectionType;
        private string contextNamespace;
        private ClassInheritanceModifier inheritanceModifier;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataAccessContextModel"/> class.
        /// </summary>
        public DataAccessContextModel()
        {
            // Load behavior and collection type start at the values their DefaultValue attributes
            // declare, so the property grid shows a fresh model's values as unchanged. The context
            // namespace starts empty rather than null, while defaultNamespace and defaultSchema
            // stay null.
            contextNamespace = String.Empty;
            defaultLoadBehavior = DataAccessLoadBehavior.DefaultBehavior;
            defaultCollectionType = DataAccessCollectionType.List;
            Validator = new DataAccessModelValidator(this);
        }

        /// <summary>
        /// Adds a specified class to the <see cref="P:ContextModel.Classes" /> of the <see cref="ContextModel" />.
        /// </summary>
        /// <param name="cls">The <see cref="Class" /> to be added to the <see cref="P:ContextModel.Classes" /> of the <see cref="ContextModel" />.</param>
        public override void AddClass(Class cls)
        {
            // The guard runs before base.AddClass, so a refused class is never added, and the
            // exception carries the CantAddClassExpress message.
            if (!Services.ExpressConditionValid(this))
            {
                throw new EDApplicationException(EntityDeveloperConstants.CantAddClassExpress);
            }
            base.AddClass(cls);
        }

        /// <summary>
        /// Adds the method.
        /// </summary>
        /// <param name="method">The method.</param>
        public override void AddMethod(Method method)
        {
            // Same guard as AddClass, applied to methods with its own message.
            if (!Services.ExpressConditionValid(this))
            {
                throw new EDApplicationException(EntityDeveloperConstants.CantAddMethodExpress);
            }
            base.AddMethod(method);
        }

        [Description("The inheritance modifier of the OpenAccessContext class.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(true)]
        [DefaultValue(default(ClassInheritanceModifier))]
        [DisplayName("Inheritance Modifier")]
        [Category("Code Generation")]
        public ClassInheritanceModifier InheritanceModifier
        {
            get { return inheritanceModifier; }
            set
            {
                // Assigning the current value returns without either notification. The
                // Changing/Changed pair brackets the field write, so a Changing handler still
                // reads the old value.
                if (inheritanceModifier != value)
                {
                    SendPropertyChanging("InheritanceModifier");
                    inheritanceModifier = value;
                    SendPropertyChanged("InheritanceModifier");
                }
            }
        }

        [Description("Specifies the namespace of the generated OpenAccessContext class.")]
        [DisplayName("Context Namespace")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(true)]
        [Category("Code Generation")]
        public string ContextNamespace
        {
            get { return contextNamespace; }
            set
            {
                // Validation runs only when the value differs, so reassigning the current value
                // never throws.
                if (contextNamespace != value)
                {
                    // A null or empty value passes and clears the namespace. Any other value must
                    // pass NamesValidator.IsValidIdentifier with its second argument true and be
                    // at most 140 characters, so a 141-character valid identifier is still
                    // refused. The throw comes before SendPropertyChanging, which leaves the field
                    // and listeners untouched.
                    if ((!NamesValidator.IsValidIdentifier(value, true) && !String.IsNullOrEmpty(value))
                        || (value != null && value.Length > 140))
                    {
                        throw new EDApplicationException(
                            String.Format("The value for the property '{0}' is not valid.", "ContextNamespace"));
                    }

                    SendPropertyChanging("ContextNamespace");
                    contextNamespace = value;
                    SendPropertyChanged("ContextNamespace");
                }
            }
        }

        [Category("Defaults")]
        [Description("Default schema for database tables.")]
        [DisplayName("Default Schema")]
        public string DefaultSchema
        {
            get { return defaultSchema; }
            set
            {
                // Unlike the namespaces, the schema is stored with no validation, so null and
                // empty are both accepted.
                if (value != defaultSchema)
                {
                    SendPropertyChanging("DefaultSchema");
                    defaultSchema = value;
                    SendPropertyChanged("DefaultSchema");
                }
            }
        }

        [DisplayName("Default Namespace")]
        [Browsable(true)]
        [Description("Default namespace to assume for class names.")]
        [Category("Defaults")]
        public string DefaultNamespace
        {
            get { return defaultNamespace; }
            set
            {
                if (value != defaultNamespace)
                {
                    // Same identifier rule as ContextNamespace but without the 140-character
                    // limit; null or empty passes.
                    if (!NamesValidator.IsValidIdentifier(value, true) && !String.IsNullOrEmpty(value))
                    {
                        throw new EDApplicationException(String.Format("The value for the property '{0}' is not valid.", "DefaultNamespace"));
                    }

                    SendPropertyChanging("DefaultNamespace");
                    defaultNamespace = value;
                    SendPropertyChanged("DefaultNamespace");
                }
            }
        }

        [Category("Defaults")]
        [Description("Defines the default load behavior of a property.")]
        [DefaultValue(DataAccessLoadBehavior.DefaultBehavior)]
        [TypeConverter(typeof(LoadBehaviorConverter))]
        [DisplayName("Default Load Behavior")]
        public DataAccessLoadBehavior DefaultLoadBehavior
        {
            get { return defaultLoadBehavior; }
            set
            {
                if (value != defaultLoadBehavior)
                {
                    SendPropertyChanging("DefaultLoadBehavior");
                    defaultLoadBehavior = value;
                    SendPropertyChanged("DefaultLoadBehavior");
                }
            }
        }

        [DisplayName("Default Identity Generator")]
        [Description("The identity generation method to be used for identity properties that do not specify their own generator.")]
        [TypeConverter(typeof(IdGeneratorListConverter))]
        [Category("Defaults")]
        public IdGenerator DefaultIdentityGenerator
        {
            // No field backs this value: reads and writes go to Settings, and no change
            // notification is sent from here.
            get { return Settings.DefaultIdentityGenerator; }
            set { Settings.DefaultIdentityGenerator = value; }
        }

        /// <summary>
        /// Uses the ShouldSerialize naming pattern that System.ComponentModel designers look for.
        /// The value counts as changed, so it is serialized and shown as non-default, only when the
        /// generator is not a DefaultGenerator. A DefaultValue attribute cannot express this type
        /// test.
        /// </summary>
        public bool ShouldSerializeDefaultIdentityGenerator()
        {
            return !(Settings.DefaultIdentityGenerator is DefaultGenerator);
        }

        [DefaultValue(DataAccessCollectionType.List)]
        [Description("Default collection type used for the Many end of associations.")]
        [Category("Defaults")]
        [DisplayName("Default Collection Type")]
        public DataAccessCollectionType DefaultCollectionType
        {
            get { return defaultCollectionType; }
            set
            {
                if (value != defaultCollectionType)
                {
                    SendPropertyChanging("DefaultCollectionType");
                    defaultCollectionType = value;
                    SendPropertyChanged("DefaultCollectionType");
                }
            }
        }

        [Category("Defaults")]
        [DefaultValue(null)]
        [Description("Default length for generated string and binary database columns (Model First).")]
        [DisplayName("Default Length")]
        public int? DefaultLength
        {
            // Like the identity generator, the length, unicode, precision and scale defaults live
            // in Settings. A null length, precision or scale matches its DefaultValue(null).
            get { return Settings.DefaultLength; }
            set { Settings.DefaultLength = value; }
        }

        [DefaultValue(false)]
        [DisplayName("Default Unicode")]
        [Category("Defaults")]
        [Description("Default unicode for generated string database columns (Model First).")]
        public bool DefaultUnicode
        {
            get { return Settings.DefaultUnicode; }
            set { Settings.DefaultUnicode = value; }
        }

        [DisplayName("Default Precision")]
        [Description("Default precision for generated decimal database columns (Model First).")]
        [Category("Defaults")]
        [DefaultValue(null)]
        public int? DefaultPrecision
        {
            get { return Settings.DefaultPrecision; }
            set { Settings.DefaultPrecision = value; }
        }

        /// <summary>
        /// Hidden from the grid by Browsable(false), but the accessors still read and write
        /// Settings like the other column defaults.
        /// </summary>
        [Category("Defaults")]
        [DisplayName("Default Scale")]
        [Browsable(false)]
        [DefaultValue(null)]
        [Description("Default scale for generated decimal database columns (Model First).")]
        public int? DefaultScale
        {
            get { return Settings.DefaultScale; }
            set { Settings.DefaultScale = value; }
        }

        [Description("Name of the model.")]
        public override string Name
        {
            get
            {
                // A null or empty stored name is never returned; a name is derived from Database
                // instead. For example, with Database "Northwind" and GetValidIdentifier leaving
                // it unchanged, the result is "NorthwindDataAccessModel".
                if (String.IsNullOrEmpty(base.Name))
                {
                    // The literal "Data" is special-cased to return "DataAccessModel" rather than
                    // "DataDataAccessModel".
                    if (Database != "Data")
                    {
                        return NamesValidator.GetValidIdentifier(Database) + "DataAccessModel";
                    }
                    return "DataAccessModel";
                }
                return base.Name;
            }
            set { base.Name = value; }
        }

        [Browsable(false)]
        public bool IsDefaultName
        {
            // Tests base.Name rather than Name, because Name is never empty even while nothing is
            // stored.
            get { return String.IsNullOrEmpty(base.Name); }
        }

        [Description("Specifies the visibility level of the class.")]
        [DefaultValue(ClassAccess.Public)]
        [DisplayName("Modifier")]
        [Category("Code Generation")]
        public ClassAccess Modifier
        {
            // Modifier and Access read and write the same base.Access value. Access is hidden from
            // the grid and from the editor, so Modifier is the one users see.
            get { return Access; }
            set { Access = value; }
        }

        public override bool UseMapableProperties
        {
            get { return true; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public ClassAccess Access
        {
            // Access is redeclared only to attach the hiding attributes; both accessors pass
            // through to base.Access.
            get { return base.Access; }
            set { base.Access = value; }
        }

        public string GetBackend()
        {
            string providerInvariantName;
            // A live vendor supplies the provider name first. Only without one do the Model First
            // settings apply, and then only when both a target server and a non-empty target
            // provider name are set. With neither, the empty string is returned instead of an
            // exception.
            if (Services.GetVendor(this) != null)
            {
                providerInvariantName = Services.GetVendor(this).InvariantName;
            }
            else if (Settings.ModelFirstSettings.TargetServerInfo != null && !string.IsNullOrEmpty(Settings.ModelFirstSettings.TargetProviderName))
            {
                providerInvariantName = Settings.ModelFirstSettings.TargetProviderName;
            }
            else
            {
                return "";
            }
            // The provider name must match one of the cases below exactly. Any other name, from
            // either source, falls through to the NotSupportedException at the end.
            switch (providerInvariantName)
            {
                case "System.Data.SqlClient":
                    // For SQL Server the server version decides between "Azure" and "MsSql". Any
                    // exception while opening, reading the version or testing it is swallowed, and
                    // "MsSql" is returned.
                    try
                    {
                        Version version;
                        Vendor vendor = Services.GetVendor(this);
                        if (vendor != null)
                        {
                            // The connection state is recorded before Open so the finally block
                            // closes only a connection this method opened. A connection that was
                            // already open stays open for its owner.
                            bool wasOpened = vendor.Connection.State == ConnectionState.Open;
                            try
                            {
                                vendor.Open();
                                version = vendor.ServerVersion;
                            }
                            finally
                            {
                                if (!wasOpened)
                                {
                                    vendor.Close();
                                }
                            }
                        }
                        else
                        {
                            // No vendor here means the provider name came from the Model First
                            // settings. That branch required a non-null TargetServerInfo, so the
                            // version comes from its target server and target version.
                            version = Settings.ModelFirstSettings.TargetServerInfo.TargetServer.GetVersion(Settings.ModelFirstSettings.TargetServerInfo.TargetVersion);
                        }
                        if (SqlServerInfoUtils.IsAzure(version))
                        {
                            return "Azure";
                        }
                    }
                    catch
                    {
                    }
                    return "MsSql";
                // Both SQL Server Compact names map to "SqlCe", and below both Oracle client names
                // map to "Oracle".
                case "System.Data.SqlServerCe.3.5":
                case "System.Data.SqlServerCe.4.0":
                    return "SqlCe";
                case "Oracle.DataAccess.Client":
                case "Oracle.ManagedDataAccess.Client":
                    return "Oracle";
                case "MySql.Data.MySqlClient":
                    return "MySql";
                case "System.Data.SQLite":
                    return "SQLite";
                case "FirebirdSql.Data.FirebirdClient":
                    return "Firebird";
                case "Npgsql":
                    return "PostgreSql";
            }
            throw new NotSupportedException("InvariantName: " + providerInvariantName);
        }

        public override string FormatConnectionString(ModelLanguage language)
        {
            // The language argument is not used. The saved connection string is wrapped by
            // ModelUtils.GetQuotedString.
            return ModelUtils.GetQuotedString(Connection.GetSavedUsersConnectionString());
        }

        public override Class CreateNewClass()
        {
            DataAccessClass cls = new DataAccessClass();
            // The new class is bound to this model before it is handed to the caller.
            cls.IntitializeModel(this);
            return cls;
        }

        public override Property CreateNewProperty()
        {
            // Properties and method parameters are returned without IntitializeModel.
            return new DataAccessProperty();
        }

        #region Associaton

        public override Association CreateNewAssociation()
        {
            DataAccessAssociation result = new DataAccessAssociation();
            result.IntitializeModel(this);
            return result;
        }

        public DataAccessRelationProperty CreateNewRelationProperty()
        {
            // A fresh relation property is built with a null constructor argument, ZeroOrOne
            // multiplicity and Constrained set to true.
            return new DataAccessRelationProperty(null) { Multiplicity = Multiplicity.ZeroOrOne, Constrained = true };
        }

        #endregion

        #region Inheritance

        public override Inheritance CreateNewInheritance()
        {
            DataAccessInheritance result = new DataAccessInheritance();
            result.IntitializeModel(this);
            return result;
        }

        #endregion

        #region Method

        public override Method CreateNewMethod()
        {
            DataAccessMethod result = new DataAccessMethod();
            result.IntitializeModel(this);
            return result;
        }

        public override MethodParameter CreateNewMethodParameter()
        {
            return new DataAccessParameter();
        }

        #endregion

        #region ComplexType

        public override ComplexType CreateNewComplexType()
        {
            DataAccessComplexType complexType = new DataAccessComplexType();
            complexType.IntitializeModel(this);
            return complexType;
        }

        public override EnumType CreateNewEnumType()
        {
            DataAccessEnumType enumType = new DataAccessEnumType();
            enumType.IntitializeModel(this);
            return enumType;
        }

        #endregion

        public override ModelSettings CreateModelSettings()
        {
            return new DataAccessModelSettings();
        }

        public override bool RemoveInheritance(Inheritance inheritance)
        {
            // Columns are cleared only when the base removal reports success, so a failed removal
            // leaves the inheritance's columns intact. The cast expects a DataAccessInheritance,
            // the type CreateNewInheritance produces.
            bool removed = base.RemoveInheritance(inheritance);
            if (removed)
            {
                ((DataAccessInheritance)inheritance).ClearColumns();
            }
            return removed;
        }

        public override string GetDefaultNamespace()
        {
            // Falls back to Name, which itself falls back to a name derived from Database. A model
            // with neither value set therefore still yields a namespace such as "DataAccessModel".
            if (!String.IsNullOrEmpty(defaultNamespace))
            {
                return defaultNamespace;
            }
            return Name;
        }

        public override void SetDefaultNamespace(string newNamespace)
        {
            // Goes through the property setter, so the identifier check and change notifications
            // apply and an invalid namespace throws.
            DefaultNamespace = newNamespace;
        }

        public override void SetContextNamespace(string newNamespace)
        {
            // Likewise runs the ContextNamespace setter, including its 140-character limit.
            ContextNamespace = newNamespace;
        }

        [Browsable(false)]
        public DataAccessModelSettings Settings
        {
            // The base settings object is cast to DataAccessModelSettings, the type
            // CreateModelSettings returns. A settings object of any other type makes this getter
            // throw InvalidCastException.
            get { return (DataAccessModelSettings)base.Settings; }
            set { base.Settings = value; }
        }
    }
}
