/*
 * Component (complex) type for the NHibernate model, adding an optional assembly, a parent
 * back-reference and an external flag to the base complex type. An empty assembly or namespace
 * falls back to the model's defaults, and FullName is built from those resolved values. The type
 * counts as used when the base says so or when any association names it as its many-to-many
 * component, and that same link drives the dependent-association lookup. Property setters raise
 * changing and changed notifications only on a real change.
 */
using EntityDeveloper.Common;
using EntityDeveloper.Common.UI.PropertyGridLibrary.Attributes;
using EntityDeveloper.Common.Classes;
using Devart.ObjectModel.Design;
using System.ComponentModel;
using EntityDeveloper.Orm.Common;
using EntityDeveloper.Common.Utils;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;

namespace EntityDeveloper.NHibernate
{
    [DataContract(IsReference = true)]
    public class HibernateComplexType : ComplexType, IHibernateClass, ICodeElement
    {
        [DataMember]
        private string assembly;
        [DataMember]
        private HibernateParent parent;
        [DataMember]
        private bool isExternal;

        /// <summary>
        /// Starts as non-external with a fresh, empty parent reference, so Parent has a value right
        /// after construction.
        /// </summary>
        public HibernateComplexType()
            : base()
        {
            isExternal = false;
            parent = new HibernateParent();
        }

        [Browsable(false)]
        public Collection<Association> GetDependentManyToManyAssociations()
        {
            // Returns an empty collection when the model is unset. Each association is cast to
            // HibernateAssociation while iterating.
            Collection<Association> associations = new Devart.ObjectModel.ObservableCollection<Association>();
            if (Model != null)
                foreach (HibernateAssociation a in Model.Associations)
                {
                    // Only many-to-many associations whose ManyToManyComponent is this type are
                    // collected.
                    if (a.Parent.Multiplicity == Multiplicity.Many && a.Child.Multiplicity == Multiplicity.Many && a.ManyToManyComponent == this)
                        associations.Add(a);
                }
            return associations;
        }

        #region Properties
        [Category("Code Generation")]
        [DisplayName("Modifier")]
        [DefaultValue(ClassAccess.Public)]
        [Description("Specifies the visibility level of the type.")]
        public ClassAccess Modifier
        {
            get { return Access; }
            set { Access = value; }
        }

        [Description("Assembly that contains the type.")]
        [Category("General")]
        [DisplayName("Assembly")]
        public string Assembly
        {
            get { return assembly; }
            set
            {
                if (assembly != value)
                {
                    SendPropertyChanging("Assembly");
                    assembly = value;
                    SendPropertyChanged("Assembly");
                }
            }
        }
        
        [Category("General")]
        [DisplayName("Parent")]
        [Description("Property of the component class as a reference back to the containing entity.")]
        public HibernateParent Parent
        {
            get { return parent; }
        }

        [Category("General")]
        [DefaultValue(false)]
        [Description("Indicates that the complex type is a reference to an external type. If the value is set to 'True', code generation is disabled for this complex type.")]
        [DisplayName("Is External")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public bool IsExternal
        {
            get { return isExternal; }
            set
            {
                if (isExternal != value)
                {
                    SendPropertyChanging("IsExternal");
                    isExternal = value;
                    SendPropertyChanged("IsExternal");
                }
            }
        }

        /// <summary>
        /// Hidden from the grid; the same value is edited there through Modifier.
        /// </summary>
        [Browsable(false)]
        public new ClassAccess Access
        {
            get { return base.Access; }
            set { base.Access = value; }
        }

        [Browsable(false)]
        public string AssemblyUsed
        {
            get
            {
                // A null or empty assembly uses the model's DefaultAssembly; a null model leaves
                // the raw value.
                if (string.IsNullOrEmpty(assembly) && Model != null)
                    return ((HibernateContextModel)Model).DefaultAssembly;
                return assembly;
            }
        }

        public override bool IsUsed
        {
            get
            {
                if (base.IsUsed)
                    return true;
                if (Model != null)
                    foreach (HibernateAssociation a in Model.Associations)
                    {
                        // Any association using this type as its many-to-many component marks it
                        // used, even when the base check finds no use.
                        if (a.ManyToManyComponent == this)
                            return true;
                    }
                return false;
            }
        }

        [Browsable(false)]
        public override string NamespaceUsed
        {
            get
            {
                if (string.IsNullOrEmpty(Namespace) && Model != null)
                    return ((HibernateContextModel)Model).DefaultNamespace;
                return Namespace;
            }
        }

        [Browsable(false)]
        public override string FullName
        {
            get
            {
                // Uses the resolved namespace and assembly, so defaults set on the model appear in
                // the full name.
                return GetFullName(Name, NamespaceUsed, AssemblyUsed);
            }
        }

        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                if (value != Name)
                {
                    string ns, clr, asmn;
                    // The first part returned by ParseClassName becomes the name, the second the
                    // namespace and the third the assembly.
                    ParseClassName(value, out ns, out clr, out asmn);

                    base.Name = ns;

                    // Empty parts keep the existing namespace and assembly, so assigning a plain
                    // name leaves both unchanged.
                    if (!string.IsNullOrEmpty(clr))
                        this.Namespace = clr;
                    if (!string.IsNullOrEmpty(asmn))
                        Assembly = asmn;
                }
            }
        }
        #endregion

        /// <summary>
        /// Validation for this type is done by HibernateComplexTypeValidator.
        /// </summary>
        protected override Validator CreateValidator()
        {
            return new HibernateComplexTypeValidator(this);
        }
    }
}
