/*
 * Describes a database-backed method of the entity model, adding the database object name
 * (Source), a pipelined flag and an Id to the general method. It also re-exposes inherited
 * properties with property-grid metadata and custom editors. When a parameter is removed,
 * RemovedParameter asks the insert, update and delete method mappings of every class in the owning
 * context model to drop that parameter.
 */
using System.Drawing.Design;
using System.Resources;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Devart.Common;

namespace EntityDeveloper.EntityDAC
{
    public sealed class EntityMethod: Method
    {
        private bool pipelined;
        private string source;
        private string id;

        public EntityMethod():base()
        {
            pipelined = false;
            source = "";
            id = null;
        }

        protected override Validator CreateValidator()
        {
            return new EntityDacValidator(this);
        }

        /// <summary>
        /// Does nothing when the method has no context model. Every class's mappings are visited,
        /// not only those bound to this method; a mapping is touched only when it has some method
        /// set. The parameter must be an EntityMethodParameter, or the cast throws
        /// InvalidCastException.
        /// </summary>
        protected override void RemovedParameter(MethodParameter parameter)
        {
            if (contextModel != null)
            {
                foreach (EntityClass entityClass in contextModel.Classes)
                {
                    if (entityClass.InsertMethodMapping.Method != null)
                        entityClass.InsertMethodMapping.RemoveParameter((EntityMethodParameter)parameter);

                    if (entityClass.UpdateMethodMapping.Method != null)
                        entityClass.UpdateMethodMapping.RemoveParameter((EntityMethodParameter)parameter);

                    if (entityClass.DeleteMethodMapping.Method != null)
                        entityClass.DeleteMethodMapping.RemoveParameter((EntityMethodParameter)parameter);
                }
            }
        }

        /// <summary>
        /// The editor lists data types, classes, complex and enum types as return-type choices.
        /// </summary>
        [Editor(typeof(EntityMethodReturnTypeEditor), typeof(UITypeEditor))]
        public override object ReturnType
        {
            get { return base.ReturnType; }
            set { base.ReturnType = value; }
        }

        /// <summary>
        /// Redeclared with new to attach the entity-specific converter and grid metadata; the value
        /// is still stored by the base class.
        /// </summary>
        [Category("Code Generation")]
        [Description("Specifies the access level of the method.")]
        [TypeConverter(typeof(EntityDacMemberAccessConvertor))]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(MemberAccess.Public)]
        [DisplayName("Access")]
        public new MemberAccess Access
        {
            get
            {
                return base.Access;
            }
            set
            {
                base.Access = value;
            }
        }

        [Category("Code Generation")]
        [TypeConverter(typeof(EntityDacMemberInheritanceModifierConvertor))]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(MemberInheritanceModifier.None)]
        [DisplayName("Inheritance Modifier")]
        [Description("The item's inheritance modifier.")]
        public new MemberInheritanceModifier InheritanceModifier
        {
            get
            {
                return base.InheritanceModifier;
            }
            set
            {
                base.InheritanceModifier = value;
            }
        }

        /// <summary>
        /// Defaults to an empty string; notifications are raised only when the value actually
        /// changes.
        /// </summary>
        [Category("General")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue("")]
        [DisplayName("Source")]
        [Description("Name of the database object.")]
        public string Source
        {
            get
            {
                return source;
            }
            set
            {
                if (source != value)
                {
                    SendPropertyChanging("Source");
                    source = value;
                    SendPropertyChanged("Source");
                }
            }
        }

        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(false)]
        [DisplayName("Pipelined")]
        [Description("Specifies where database function is a pipelined function.")]
        [Category("General")]
        public bool Pipelined
        {
            get
            {
                return pipelined;
            }
            set
            {
                if (pipelined != value)
                {
                    SendPropertyChanging("Pipelined");
                    pipelined = value;
                    SendPropertyChanged("Pipelined");
                }
            }
        }

        /// <summary>
        /// A plain field with no change notification, hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        [Browsable(false)]
        public Collection<AttributeValue> Attributes
        {
            get
            {
                return base.Attributes;
            }
        }

        /// <summary>
        /// The getter returns null when the stored model is not an EntityContextModel.
        /// EntityMethodReturnTypeEditor reads the classes, complex types, enum types and methods it
        /// lists from here.
        /// </summary>
        [Browsable(false)]
        internal EntityContextModel ContextModel
        {
            get
            {
                return contextModel as EntityContextModel;
            }
            set
            {
                this.contextModel = value;
            }
        }
    }
}
