/*
 * Defines an enum type for DataAccess models and a converter that edits DataAccessType values in
 * property grids. DataAccessTypeConverter turns an empty string into null and null back into an
 * empty string. It also limits the drop-down to a fixed set of string-like types plus a blank
 * entry. DataAccessEnumType parses names that may carry a namespace and falls back to the model's
 * default namespace when it has none. It reports its underlying type, converted to DataAccessType,
 * as its ORM equivalent.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Runtime.Serialization;

namespace EntityDeveloper.DataAccess 
{
    #region DataAccessEnumType

    internal class DataAccessTypeConverter: EnumConverter
    {
        /// <summary>
        /// Only these character and large-text types are offered as standard values;
        /// GetStandardValues copies them into slots 1 onward.
        /// </summary>
        public static readonly DataAccessType[] SupportedTypes = 
            { 
                DataAccessType.Varchar
                , DataAccessType.LongVarchar  
                , DataAccessType.Character
                , DataAccessType.UnicodeCharacter
                , DataAccessType.StringFixedLength  
                , DataAccessType.StringVariableLength  
                , DataAccessType.StringInfiniteLength  
                , DataAccessType.UnicodeStringFixedLength  
                , DataAccessType.UnicodeStringVariableLength  
                , DataAccessType.UnicodeStringInfiniteLength 
                , DataAccessType.Clob 
            };

        public DataAccessTypeConverter() : base(typeof(DataAccessType))
        {
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // An empty string converts to null instead of reaching the enum parser.
            if (value is String && string.IsNullOrEmpty((String)value))
              return null;

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
          // This is the reverse of ConvertFrom: a null value shows as an empty string, so a
          // cleared value round-trips.
          if (destinationType == typeof(String) && value == null)
            return "";

          return base.ConvertTo(context, culture, value, destinationType);
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
          // There is one extra slot, and index 0 stays null, so the list opens with a blank choice
          // that ConvertTo shows as "". For the 11 supported types the array has 12 entries.
          Object[] AValues = new Object[SupportedTypes.Length + 1];
          for (int I = 0; I < SupportedTypes.Length; I++)
            AValues[I + 1] = SupportedTypes.GetValue(I);

          return new TypeConverter.StandardValuesCollection(AValues);
        }
    }

    [DataContract(IsReference=true)]
    public class DataAccessEnumType: EnumType
    {

        public DataAccessEnumType()
            : base()
        {
        }

        protected override Validator CreateValidator()
        {
            return new DataAccessEnumTypeValidator(this);
        }

        [Browsable(true)]
        public override string Name
        {
            get { return base.Name; }
            set
            {
                // Assigning the same name does nothing. Otherwise ParseClassName splits the value
                // and only the bare name is stored. A non-empty namespace part replaces Namespace,
                // and the extends part is dropped.
                if (value != Name)
                {
                    string definedName;
                    string definedNamespace;
                    string definedExtends;

                    BaseClass.ParseClassName(value, out definedName, out definedNamespace, out definedExtends);
                    base.Name = definedName;
                    if (!string.IsNullOrEmpty(definedNamespace))
                        Namespace = definedNamespace;
                }
            }
        }

        [DefaultValue(ClassAccess.Public)]
        [DisplayName("Modifier")]
        [Description("Specifies the visibility level of the enum type.")]
        [Category("Code Generation")]
        public new ClassAccess Access
        {
            get { return base.Access; }
            set { base.Access = value; }
        }

        [Browsable(false)]
        public override string NamespaceUsed
        {
            get
            {
                // An enum with no namespace of its own uses the model's DefaultNamespace; the
                // owning model must be a DataAccessContextModel for this cast to succeed.
                if (string.IsNullOrEmpty(Namespace) && Model != null)
                    return ((DataAccessContextModel)Model).DefaultNamespace;
                return Namespace;
            }
        }        
        
        [Browsable(false)]
        public override string FullName
        {
            get
            {
                // Built from NamespaceUsed rather than Namespace, so an enum without its own
                // namespace is qualified with the model default.
                return BaseClass.GetFullName(Name, NamespaceUsed, null);
            }
        }

        [Browsable(false)]
        public DataAccessType DataAccessUnderlyingDataType
        {
            get { return DataAccessTypeUtils.ToDataAccessType(UnderlyingType); }
        }

        public override object GetEquivalentOrmType()
        {
            return DataAccessUnderlyingDataType;
        }

    }

    internal class DataAccessEnumTypeValidator : Validator
    {
        public DataAccessEnumTypeValidator(IValidable model)
            : base(model)
        {
        }

        public override void Finish()
        {
        }
    }

    #endregion

}
