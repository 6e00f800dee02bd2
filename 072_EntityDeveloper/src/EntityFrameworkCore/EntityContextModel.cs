/*
 * Defines the Entity Framework Core model that Entity Developer edits and generates code from,
 * built on ContextModel. Adding classes and methods can be refused with an exception, while
 * complex types are dropped silently when the model descriptor does not support them. Options
 * shown in the property grid either live in fields here, with change notifications, or are passed
 * through to the typed Settings object. Factory overrides create the Entity* variants of each
 * model element, and most of them bind the new element to this model before returning it.
 * Capability flags scan the whole model for property, return and parameter types that need extra
 * support.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Xml.Serialization;
using Devart.Common;
using Devart.Common.Design;
using EntityDeveloper.Common.Utils;
using EntityDeveloper.EntityFrameworkCore.Editors;
using EntityDeveloper.EntityFrameworkCore.UI;
using Devart.Common.Collections;
using Devart.Common.Description;
namespace EntityDeveloper.EntityFrameworkCore
{
    public class EntityContextModel : ContextModel
    {
        private string defaultSchema;
        private string defaultNamespace;
        /// <summary>
        /// Starts as an empty string rather than null, matching the DefaultValue("") that the
        /// property grid treats as unchanged; the other two string fields start as null.
        /// </summary>
        private string contextNamespace = string.Empty;
        private ClassInheritanceModifier classInheritanceModifier;

        public EntityContextModel() 
        {
            // Each model gets its own model validator bound to this instance.
            this.Validator = new EntityModelValidator(this);
        }

        /// <summary>
        /// Unlike AddClass and AddMethod, an unsupported complex type is ignored without an error,
        /// so callers cannot tell from this call whether it was added.
        /// </summary>
        public override void AddComplexType(ComplexType complexType)
        {
            if (!Services.GetModelDescriptor(this).IsComplexTypeSupported)
                return;
            base.AddComplexType(complexType);
        }

        /// <summary>
        /// The check runs before the base add, so a refused class leaves the model unchanged and
        /// the caller gets an EDApplicationException.
        /// </summary>
        public override void AddClass(Class cls)
        {
            if (!Services.ExpressConditionValid(this))
                throw new EDApplicationException(EntityDeveloperConstants.CantAddClassExpress);
            base.AddClass(cls);
        }

        public override void AddMethod(Method method)
        {
            if (!Services.ExpressConditionValid(this))
                throw new EDApplicationException(EntityDeveloperConstants.CantAddMethodExpress);
            base.AddMethod(method);
        }

        #region DB Context Options

        [RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
        [DisplayName("Inheritance Modifier")]
        [Description("The inheritance modifier of the DbContext class.")]
        [Browsable(true)]
        [Category("Code Generation")]
        [DefaultValue(ClassInheritanceModifier.None)]
        public ClassInheritanceModifier InheritanceModifier
        {
            get { return this.classInheritanceModifier; }
            set
            {
                // Notifications fire only on a real change, and Changing is raised before the
                // assignment so listeners still see the old value.
                if (this.classInheritanceModifier != value)
                {
                    this.SendPropertyChanging("InheritanceModifier");
                    this.classInheritanceModifier = value;
                    this.SendPropertyChanged("InheritanceModifier");
                }
            }
        }

        [Description("Specifies the namespace of the generated DbContext class."), DisplayName("Context Namespace"), Category("Code Generation"), Browsable(true), RefreshProperties(RefreshProperties.Repaint), DefaultValue("")]
        public string ContextNamespace
        {
            get { return this.contextNamespace; }
            set
            {
                // Assigning the current value returns early, so it never throws even if that value
                // would now fail validation.
                if (this.contextNamespace != value)
                {
                    // Accepts null, an empty string, or a valid identifier of at most 140
                    // characters. A valid 141-character name is rejected, and null passes because
                    // the length test is skipped for it.
                    if (((NamesValidator.IsValidIdentifier(value, true) || string.IsNullOrEmpty(value))) == false || (value != null && value.Length > 140))
                        throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "ContextNamespace"));
                    SendPropertyChanging("ContextNamespace");
                    contextNamespace = value;
                    SendPropertyChanged("ContextNamespace");
                }
            }
        }
        #endregion

        #region Extended Properties

        [Category("Defaults"), Description("Default schema for database tables."), DisplayName("Default Schema")]
        public string DefaultSchema
        {
            get { return this.defaultSchema; }
            set
            {
                // No validation here, so any string, including null, is stored as the schema.
                if (value != this.defaultSchema)
                {
                    this.SendPropertyChanging("DefaultSchema");
                    this.defaultSchema = value;
                    this.SendPropertyChanged("DefaultSchema");
                }
            }
        }

        [DisplayName("Default Namespace"), Description("Default namespace for classes."), Category("Defaults"), Browsable(true)]
        public string DefaultNamespace
        {
            get { return this.defaultNamespace; }
            set
            {
                if (value != this.defaultNamespace)
                {
                    /// Its validation must work like a namespace validation and empty namespace is allowed
                    if (((NamesValidator.IsValidIdentifier(value, true) || string.IsNullOrEmpty(value))) == false)
                        throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "DefaultNamespace"));
                    SendPropertyChanging("DefaultNamespace");
                    defaultNamespace = value;
                    SendPropertyChanged("DefaultNamespace");
                }
            }
        }
        /// <summary>
        /// Kept in Settings rather than a field, so replacing the Settings object changes this
        /// value, and setting it raises no change notification from this class.
        /// </summary>
        [Category("Defaults"), Description("Default length for generated string and binary database columns (Model First)."), DisplayName("Default Length"), DefaultValue(null)]
        public int? DefaultLength
        {
            get { return Settings.DefaultLength; }
            set { Settings.DefaultLength = value; }
        }
        #endregion Extended Properties

        #region Default Unicode
        [Category("Defaults"), Description("Default unicode for generated string database columns (Model First)."), DisplayName("Default Unicode"), DefaultValue(false)]
        public bool DefaultUnicode
        {
            get { return Settings.DefaultUnicode; }
            set { Settings.DefaultUnicode = value; }
        }
        #endregion Default Unicode

        #region Default Precision

        [Category("Defaults"), Description("Default precision for generated decimal database columns (Model First)."), DisplayName("Default Precision"), DefaultValue(null)]
        public int? DefaultPrecision
        {
            get { return Settings.DefaultPrecision; }
            set { Settings.DefaultPrecision = value; }
        }
        #endregion Default Precision

        #region Default Scale

        [Category("Defaults"), Description("Default scale for generated decimal database columns (Model First)."), DisplayName("Default Scale"), DefaultValue(null)]
        public int? DefaultScale
        {
            get { return Settings.DefaultScale; }
            set { Settings.DefaultScale = value; }
        }
        #endregion Default Scale

        #region Use Lazy-Loading Proxies

        [Category("Defaults"), Description("Enable lazy-loading through proxies for any navigation properties in the model."), DisplayName("Use Lazy-Loading Proxies"), DefaultValue(false)]
        public bool UseLazyLoadingProxies
        {
            get { return Settings.UseLazyLoadingProxies; }
            set { Settings.UseLazyLoadingProxies = value; }
        }
        #endregion Use Lazy-Loading Proxies

        #region Name
        [Description("Name of the model.")]
        public override string Name
        {
            get
            {
                // An empty stored name is replaced by one derived from Database. A database named
                // "Sales" gives GetValidIdentifier("Sales") followed by "Model", while "Data"
                // gives just "Model". The derived value is never written back.
                if (string.IsNullOrEmpty(base.Name))
                {
                    if (this.Database != "Data")
                        return NamesValidator.GetValidIdentifier(this.Database) + "Model";
                    else
                        return "Model";
                }
                else
                    return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        [Browsable(false)]
        public bool IsDefaultName
        {
            // Looks at base.Name, so it stays true while the getter above is returning a derived
            // name.
            get { return string.IsNullOrEmpty(base.Name); }
        }
        #endregion Name

        #region Access
        /// <summary>
        /// Shows base.Access in the grid under the name Modifier. Access itself is hidden below, so
        /// both read and write the same value.
        /// </summary>
        [Description("Specifies the visibility level of the class.")]
        [DefaultValue(ClassAccess.Public)]
        [DisplayName("Modifier")]
        [Category("Code Generation")]
        public ClassAccess Modifier
        {
            get { return base.Access; }
            set { base.Access = value; }
        }

        public override bool UseMapableProperties
        {
            get
            {
                // Always true for this model type, with no setter.
                return true;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ClassAccess Access
        {
            get { return base.Access; }
            set { base.Access = value; }
        }
        #endregion Access

        public override string FormatConnectionString(ModelLanguage language)
        {
            // The language argument is not used. The result is the saved user connection string
            // passed through GetQuotedString.
            return ModelUtils.GetQuotedString(this.Connection.GetSavedUsersConnectionString());
        }

        /// <summary>
        /// IntitializeModel binds the new class to this model. EntityProperty, EntityParameter and
        /// the relation property below are returned without that binding.
        /// </summary>
        public override Class CreateNewClass()
        {
            EntityClass entityClass = new EntityClass();
            entityClass.IntitializeModel(this);
            return entityClass;
        }

        public override Property CreateNewProperty()
        {
            return new EntityProperty();
        }

        public override Association CreateNewAssociation()
        {
            EntityAssociation entityAssociation = new EntityAssociation();
            entityAssociation.IntitializeModel(this);
            return entityAssociation;
        }

        public EntityRelationProperty CreateNewRelationProperty()
        {
            // Created with a null argument and preset to a constrained one-to-many multiplicity.
            return new EntityRelationProperty(null) { Multiplicity = Multiplicity.OneToMany, Constrained = true };
        }

        public override Inheritance CreateNewInheritance()
        {
            EntityInheritance entityInheritance = new EntityInheritance();
            entityInheritance.IntitializeModel(this);
            return entityInheritance;
        }

        public override Method CreateNewMethod()
        {
            EntityMethod entityMethod = new EntityMethod();
            entityMethod.IntitializeModel(this);
            return entityMethod;
        }

        public override MethodParameter CreateNewMethodParameter()
        {
            return new EntityParameter();
        }

        public override ComplexType CreateNewComplexType()
        {
            EntityComplexType entityComplexType = new EntityComplexType();
            entityComplexType.IntitializeModel(this);
            return entityComplexType;
        }

        public override EnumType CreateNewEnumType()
        {
            EntityEnumType entityEnumType = new EntityEnumType();
            entityEnumType.IntitializeModel(this);
            return entityEnumType;
        }

        public override ModelSettings CreateModelSettings()
        {
            return new EntityModelSettings();
        }

        public override bool RemoveInheritance(Inheritance inheritance)
        {
            // The inheritance's columns are cleared only after the base reports a removal, so a
            // failed removal leaves them in place.
            bool removed = base.RemoveInheritance(inheritance);
            if (removed)
            {
                (inheritance as EntityInheritance).ClearColumns();
            }
            return removed;
        }

        public override string GetDefaultNamespace()
        {
            // Falls back to Name, which may itself be derived. With no namespace, no stored name
            // and Database "Data", the result is "Model".
            if (!string.IsNullOrEmpty(DefaultNamespace))
                return DefaultNamespace;
            else
                return Name;
        }

        public override void SetDefaultNamespace(string newNamespace)
        {
            // Goes through the property setter, so validation applies, an invalid value throws,
            // and change notifications fire.
            DefaultNamespace = newNamespace;
        }

        public override void SetContextNamespace(string newNamespace)
        {
            ContextNamespace = newNamespace;
        }

        /// <summary>
        /// Casts base.Settings to EntityModelSettings, the type CreateModelSettings returns. The
        /// setter accepts only that type.
        /// </summary>
        [Browsable(false)]
        public new EntityModelSettings Settings
        {
            get { return (EntityModelSettings)base.Settings; }
            set { base.Settings = value; }
        }

        #region Capabilities
        [Browsable(false)]
        public bool HasSpatials
        {
            get { return HasAnyPropertyOfType(EntityDataTypeUtils.IsSpatial); }
        }

        [Browsable(false)]
        public bool HasHierarchyId
        {
            // The type check comes before the cast, so property types that are not EntityDataType,
            // including null, count as no match.
            get { return HasAnyPropertyOfType(type => type is EntityDataType && (EntityDataType)type == EntityDataType.HierarchyId); }
        }

        [Browsable(false)]
        public bool HasMicrosoftJson
        {
            get { return HasAnyPropertyOfType(type => type is EntityDataType && ((EntityDataType)type).IsMicrosoftJson()); }
        }

        [Browsable(false)]
        public bool HasNewtonsoftJson
        {
            get { return HasAnyPropertyOfType(type => type is EntityDataType && ((EntityDataType)type).IsNewtonsoftJson()); }
        }

        /// <summary>
        /// Short-circuits on the first match. It checks the AllProperties of each class, then the
        /// Properties of each complex type, then each method's return type and parameter types. An
        /// empty model gives false.
        /// </summary>
        private bool HasAnyPropertyOfType(Func<object, bool> TypeVerifier)
        {
            return Classes.Any(it => it.AllProperties.Any(it2 => TypeVerifier(it2.Type)))
                || ComplexTypes.Any(it => it.Properties.Any(it2 => TypeVerifier(it2.Type)))
                || Methods.Any(it => TypeVerifier(it.ReturnType) || it.Parameters.Any(it2 => TypeVerifier(it2.Type)));
        }
        #endregion
    }
}
