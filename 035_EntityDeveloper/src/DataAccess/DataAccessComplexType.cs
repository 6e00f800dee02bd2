/*
 * Models a complex type for the data access model with two serialized flags, one choosing value
 * type or reference type and one marking an external type, and each raises change notifications
 * only when its value actually changes. Assigning Name splits the given text into a name and a
 * namespace part and keeps the current namespace when the namespace part is empty. NamespaceUsed
 * falls back to the owning model's default namespace, and FullName is built from it. Access is
 * hidden from the property grid and shown as Modifier instead.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper.DataAccess
{
    /// <summary>
    /// IsReference makes the DataContract serializer keep object identity, so a type shared by
    /// several references is written once and restored as one instance.
    /// </summary>
    [DataContract(IsReference = true)]
    public class DataAccessComplexType : ComplexType
    {
        [DataMember]
        private bool _isStruct;
        [DataMember]
        private bool _isExternal;

        /// <summary>
        /// These defaults match the DefaultValue attributes on IsStruct and IsExternal. A
        /// deserialized instance gets its values from the DataMember fields instead, because the
        /// DataContract serializer does not run constructors.
        /// </summary>
        public DataAccessComplexType()
        {
            _isExternal = false;
            _isStruct = true;
        }

        public override string Name
        {
            get { return base.Name; }
            set
            {
                // Assigning the current name again does nothing, so it is not parsed a second
                // time.
                if (value != Name)
                {
                    string name;
                    string ns;
                    string fullname;
                    // Only the parsed name part is stored in Name. The full name output is not
                    // used.
                    BaseClass.ParseClassName(value, out name, out ns, out fullname);
                    base.Name = name;
                    // An empty namespace part leaves the existing Namespace as it is rather than
                    // clearing it.
                    if (!string.IsNullOrEmpty(ns))
                    {
                        base.Namespace = ns;
                    }
                }
            }
        }

        /// <summary>
        /// Modifier is the property-grid face of Access. It reads and writes the same base value,
        /// so the two properties can never differ.
        /// </summary>
        [DefaultValue(ClassAccess.Public),
        Description("Specifies the visibility level of the type."),
        Category("Code Generation"), DisplayName("Modifier")]
        public new ClassAccess Modifier
        {
            get { return Access; }
            set { Access = value; }
        }

        /// <summary>
        /// Access is hidden so that the grid shows this value once, under the name Modifier.
        /// </summary>
        [Browsable(false)]
        public new ClassAccess Access
        {
            get { return base.Access; }
            set { base.Access = value; }
        }

        [DefaultValue(true), DisplayName("Is Struct"),
        Description("Determines whether this complex type will be defined as a value type or as a reference type in the generated code."),
        Category("Code Generation")]
        public bool IsStruct
        {
            get { return _isStruct; }
            set
            {
                // The Changing notification is sent before the field is written and the Changed
                // notification after it. Neither is sent when the value is unchanged.
                if (_isStruct != value)
                {
                    SendPropertyChanging("IsStruct");
                    _isStruct = value;
                    SendPropertyChanged("IsStruct");
                }
            }
        }

        /// <summary>
        /// RefreshProperties.Repaint makes the property grid repaint the other properties when this
        /// value changes.
        /// </summary>
        [DefaultValue(false), DisplayName("Is External"),
        Description("Indicates that the complex type is a reference to an external type. If the value is set to 'True', code generation is disabled for this complex type."),
        Category("General"), Browsable(true), RefreshProperties(RefreshProperties.Repaint)]
        public bool IsExternal
        {
            get { return _isExternal; }
            set
            {
                if (_isExternal != value)
                {
                    SendPropertyChanging("IsExternal");
                    _isExternal = value;
                    SendPropertyChanged("IsExternal");
                }
            }
        }


        [Browsable(false)]
        public override string NamespaceUsed
        {
            get
            {
                // The cast assumes the owning model is a DataAccessContextModel. When there is no
                // model, the result is Namespace itself, which may be empty or null.
                if (string.IsNullOrEmpty(Namespace) && Model != null)
                {
                    return ((DataAccessContextModel)Model).DefaultNamespace;
                }
                else
                {
                    return Namespace;
                }            
            }
        }

        [Browsable(false)]
        public override string FullName
        {
            // Because NamespaceUsed is used here, a type with no namespace of its own is qualified
            // with the model's default namespace.
            get { return BaseClass.GetFullName(Name, NamespaceUsed, null); }
        }

        protected override Validator CreateValidator()
        {
            return new DataAccessEnumTypeValidator(this);
        }
    }
}
