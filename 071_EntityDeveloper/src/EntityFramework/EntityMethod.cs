/*
 * Describes an Entity Framework method that is either a function import backed by a storage
 * function or a model defined function with an Entity SQL body. MethodKind decides which of
 * StorageProcedure, DefiningExpression and CollectionResult take effect: their getters hide the
 * stored value for the other kind, but their setters store it anyway, so it comes back after
 * switching the kind back. Public setters raise changing and changed notifications only when the
 * value differs. Name validation and FindMethodParameter add Entity Framework rules on top of the
 * base Method behaviour.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using EntityDeveloper.Core.ComponentModel;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EntityFramework
{
    public class EntityMethod : Method
    {

        #region Fields

        /// <summary>
        /// Keeps the storage function whatever the kind; the public getter returns null unless the
        /// kind is FunctionImport, while StorageProcedureInternal reads this field directly.
        /// </summary>
        private StorageFunction _storageProcedure;
        private string _definingExpression = string.Empty;
        private EntityMethodKind _methodKind = EntityMethodKind.FunctionImport;
        /// <summary>
        /// Raw flag; the public getter reports true for function imports no matter what is stored
        /// here.
        /// </summary>
        private bool _collectionResult = true;

        #endregion

        #region Constructors
        /// <summary>
        /// Matches the DefaultValue attribute on the redeclared InheritanceModifier, so designers
        /// treat Abstract as the unchanged value.
        /// </summary>
        public EntityMethod()
        {
            // Entity methods are abstract by default.
            this.InheritanceModifier = MemberInheritanceModifier.Abstract;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Redeclared with new only to carry a different DefaultValue; the value itself still lives
        /// in the base property.
        /// </summary>
        [DefaultValue(MemberInheritanceModifier.Abstract)]
        public new MemberInheritanceModifier InheritanceModifier
        {
            get { return base.InheritanceModifier; }
            set { base.InheritanceModifier = value; }
        }

        /// <summary>
        /// Creates the validator specific for an Entity object.
        /// </summary>
        protected override Validator CreateValidator()
        {
            // Supplies a StreamValidationCache bound to this method in place of the base
            // validator.
            return new StreamValidationCache(this);
        }

        public override string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        /// <summary>
        /// Validate the name of Method.
        /// </summary>
        /// <param name="name"></param>
        public override void ValidateName(string name)
        {
            // A name such as "_Load" is rejected here before the base checks run; null skips this
            // check and goes straight to the base.
            if (name != null && name.StartsWith("_"))
            {
                throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "Name"));
            }
            base.ValidateName(name);
        }

        /// <summary>
        /// Finds method parameter by corresponding storage parameter.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "storageParameter", Justification = "Member of proper name in terms of Entity Framework.")]
        public EntityMethodParameter FindMethodParameter(StorageParameter storageParameter)
        {
            // Uses the field rather than the property, so the lookup works even when the kind is
            // ModelDefinedFunction; it returns null when no storage function is set or the
            // parameter is not one of its parameters.
            if (this._storageProcedure != null
                && this._storageProcedure.Parameters.Contains(storageParameter))
            {
                // For example "@CustomerId" becomes "CustomerId" before conversion. A match also
                // needs the same direction, so an input and an output parameter with the same name
                // are told apart.
                string parameterName = storageParameter.Name.TrimStart('@', '$', ':');
                parameterName = NamesValidator.ConvertParameterName(parameterName);
                // Only the first match is taken. The as cast yields null if that match is not an
                // EntityMethodParameter.
                return this.Parameters.FirstOrDefault(x => x.Name == parameterName && x.Direction == storageParameter.Direction) as EntityMethodParameter;
            }
            return null;
        }


        /// <summary>
        /// Gets or sets the result type of the function. Can be <see langword="null" />.
        /// </summary>
        [Editor(typeof(ReturnTypeSelectorEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public override object ReturnType
        {
            get
            {
                return base.ReturnType;
            }
            set
            {
                base.ReturnType = value;
            }
        }

        [Browsable(false)]
        internal new EntityContextModel Model
        {
            // Gives null when the shared context model is not an EntityContextModel.
            get { return this.contextModel as EntityContextModel; }
            set { this.contextModel = value; }
        }

        [DefaultValue((string)null)]
        [Category("General")]
        [Editor(typeof(StoredProcedureSelectorEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DisplayName("Stored Procedure")]
        [Description("Name of the storage function. This property is used only for methods, having the MethodKind property set to Function Import.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(true)]
        [TypeConverter(typeof(FunctionImportConverter))]
        public StorageFunction StorageProcedure
        {
            get
            {
                // Reading through this property hides the procedure for model defined functions,
                // even though the field keeps it.
                if (this.MethodKind != EntityMethodKind.FunctionImport)
                    return null;
                return this._storageProcedure;
            }
            set
            {
                // The changing and changed notifications wrap the assignment and fire only on a
                // real change.
                if (this._storageProcedure != value)
                {
                    this.SendPropertyChanging("StorageProcedure");
                    this._storageProcedure = value;
                    this.SendPropertyChanged("StorageProcedure");
                }
            }
        }

        [Description("Specifies the kind of the entity method: whether it corresponds to a function import or to a model defined function.")]
        [DefaultValue(EntityMethodKind.FunctionImport)]
        [Category("General")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DisplayName("Method Kind")]
        [Browsable(true)]
        public EntityMethodKind MethodKind
        {
            get { return this._methodKind; }
            set
            {
                if (this._methodKind != value)
                {
                    this.SendPropertyChanging("MethodKind");
                    this._methodKind = value;
                    this.SendPropertyChanged("MethodKind");
                }
            }
        }

        [DefaultValue("")]
        [MergableProperty(false)]
        [Description("The Entity SQL that will be executed when calling this method. This property is used only for methods, having the MethodKind property set to Model Defined Function.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DisplayName("Defining Expression")]
        [Browsable(true)]
        [Category("General")]
        [Editor(typeof(MethodBodyEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ModelFunctionStringConverter))]
        public string DefiningExpression
        {
            get
            {
                // Function imports see an empty string here, while the stored expression stays in
                // the field.
                if (this.MethodKind != EntityMethodKind.ModelDefinedFunction)
                    return string.Empty;
                return this._definingExpression;
            }
            set
            {
                // Null and whitespace-only input such as "   " are stored as an empty string, so
                // setting blanks over an empty value raises no notifications.
                if (value == null || value.Trim() == string.Empty)
                {
                    value = string.Empty;
                }
                // Compares against the raw field, not the kind-masked getter, so a change made
                // while the kind is FunctionImport still notifies.
                if (this._definingExpression != value)
                {
                    this.SendPropertyChanging("DefiningExpression");
                    this._definingExpression = value;
                    this.SendPropertyChanged("DefiningExpression");
                }
            }
        }

        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("Specifies that the method returns IQueryable, i. e. the result is some collection of objects of the type, specified in the ResultType property of the method. This property is used only for methods, having the MethodKind property set to Model Defined Function.")]
        [DisplayName("Collection Result")]
        [Browsable(true)]
        [TypeConverter(typeof(ModelFunctionBooleanConverter))]
        [Category("General")]
        public bool CollectionResult
        {
            get
            {
                if (this.MethodKind == EntityMethodKind.FunctionImport) // it's always true for function imports
                    return true;
                return this._collectionResult;
            }
            set
            {
                // The setter ignores the kind, so a value set on a function import takes effect
                // once the kind becomes ModelDefinedFunction.
                if (this._collectionResult != value)
                {
                    this.SendPropertyChanging("CollectionResult");
                    this._collectionResult = value;
                    this.SendPropertyChanged("CollectionResult");
                }
            }
        }

        [Browsable(false)]
        public override bool IsResultTypeMappingDetailsEnabled
        {
            get
            {
                // Mapping details are enabled only when the base allows them and the method is a
                // function import.
                return base.IsResultTypeMappingDetailsEnabled && this.MethodKind == EntityMethodKind.FunctionImport;
            }
        }

        #endregion

        #region Internal properties
        [Browsable(false)]
        internal StorageFunction StorageProcedureInternal
        {
            // Reads and writes the field directly, with no kind masking, no change check and no
            // notifications.
            get { return this._storageProcedure; }
            set { this._storageProcedure = value; }
        }

        #endregion
    }
}
