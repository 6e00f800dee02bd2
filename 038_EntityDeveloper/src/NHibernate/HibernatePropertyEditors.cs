/*
 * Property-grid converters and editors for scalar property settings and for the CollectionId
 * object of a relation. The value converters shorten their lists by context. A class's version
 * property gets fewer generation choices and its own unsaved values, while the three key
 * converters each accept a different subset of properties in CanConvert.
 * HibernatePropertyTypeEditor opens a drop-down type picker set up for the instance being edited
 * and returns the user's choice. HibernatePropertyConverter filters the grid rows of a
 * HibernateProperty by its kind, by whether the parent class allows joins, and by whether a
 * formula is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Devart.Common;
using EntityDeveloper.NHibernate.Dialogs.PropertyEditors;

namespace EntityDeveloper.NHibernate
{
    /// <summary>
    /// Provides the standard values for the generation of HibernateProperty values.
    /// A version property is offered only Never and Always.
    /// </summary>
    public class PropertyGeneratedConverter : EnumConverter
    {
        public PropertyGeneratedConverter()
            : base(typeof(HibernatePropertyGenerated))
        {
        }

        /// <summary>
        /// The version check compares by reference with the parent's VersionProperty; a property
        /// with no HibernateClass parent, or a multi-selection, falls through to every enum value
        /// from the base converter.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance is HibernateProperty)
            {
                HibernateProperty property = (HibernateProperty)context.Instance;
                var parentClass = property.ParentClass as HibernateClass;
                if (parentClass != null && parentClass.VersionProperty == property)
                {
                    return new StandardValuesCollection(new[] {
						HibernatePropertyGenerated.Never, HibernatePropertyGenerated.Always
					});
                }
            }
            return base.GetStandardValues(context);
        }
    }

    internal class EnumStorageModeConverter : DefaultableEnumConverter
    {
        public EnumStorageModeConverter() 
            : base(typeof(HibernateEnumStorageMode))
        {
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The list is fixed, a null entry followed by Integer and String, whatever the
            // context.
            return new StandardValuesCollection(
                new HibernateEnumStorageMode?[] { null, HibernateEnumStorageMode.Integer, HibernateEnumStorageMode.String });
        }

        /// <summary>
        /// Gives the base converter the context model's DefaultEnumStorageMode.
        /// </summary>
        protected override object GetDefaultDescription(HibernateContextModel contextModel)
        {
            return contextModel.DefaultEnumStorageMode;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // A drop-down is offered only when the edited instance is an enum-typed property, or a
            // multi-selection in which every member is one.
            return IsEnumValueAttribute(context.Instance);
        }

        private bool IsEnumValueAttribute(object value)
        {
            if (value is Property)
            {
                return IsEnumValueAttribute((Property)value);
            }
            else if (value is System.Collections.IEnumerable)
            {
                // In a multi-selection, one element that is not a Property or is not enum-typed
                // turns the list off; an empty collection counts as true.
                foreach (object element in (System.Collections.IEnumerable)value)
                {
                    if (!(element is Property) || !IsEnumValueAttribute((Property)element))
                        return false;
                }
                return true;
            }
            // Any other instance, null included, gets no standard values.
            return false;
        }

        private bool IsEnumValueAttribute(Property prop) 
        {
            return prop.IsEnumType;            
        }
    }

    internal class VersionFreeKeyConverter : PrimaryKeyConverter
    {
        public VersionFreeKeyConverter()
        { }

        /// <summary>
        /// The cast expects every property passed in to be a HibernateProperty.
        /// </summary>
        protected override bool CanConvert(Property property)
        {
            HibernateProperty element = (HibernateProperty)property;
            // Accepts properties that are not a complex parent, not the version and not part of
            // the natural id; primary keys pass.
            return !element.IsComplexParent && !element.Version && !element.NaturalId;
        }
    }

    internal class ScalarKeyConverter : PrimaryKeyConverter
    {
        public ScalarKeyConverter()
        { }

        protected override bool CanConvert(Property property)
        {
            HibernateProperty element = (HibernateProperty)property;
            // Unlike VersionFreeKeyConverter, this also rejects complex-type properties and
            // existing primary keys, but it lets the version property through.
            return !element.IsComplexParent && !element.IsComplexType && !element.PrimaryKey && !element.NaturalId;
        }
    }
    
    internal class NonPrimaryVersionConverter : PrimaryKeyConverter
    {
        public NonPrimaryVersionConverter()
        { }
        
        protected override bool CanConvert(Property property)
        {
            HibernateProperty element = (HibernateProperty)property;
            // Rejects complex parents, primary keys and the version property; natural-id members
            // pass.
            return !element.IsComplexParent && !element.PrimaryKey && !element.Version;
        }
    }
    
    public class UnsavedValueConverter : StringConverter
    {
        /// <summary>
        /// The id values are offered for every instance that is not a class's version property,
        /// including instances that are not HibernateProperty and a null context.
        /// </summary>
        public static readonly string[] IdUnsavedValues = new string[] { "any", "none", "null" };
        public static readonly string[] VersionUnsavedValues = new string[] { "null", "negative", "undefined" };

        /// <summary>
        /// StringConverter leaves the list non-exclusive by default, so free text can still be
        /// typed next to these suggestions.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance is HibernateProperty)
            {
                HibernateProperty property = (HibernateProperty)context.Instance;
                var parentClass = property.ParentClass as HibernateClass;
                if (parentClass != null && parentClass.VersionProperty == property)
                {
                    return new StandardValuesCollection(VersionUnsavedValues);
                }
            }
            return new StandardValuesCollection(IdUnsavedValues);
        }
    }
    
    /// <summary>
    /// Provides a type editor control for the editing HibernateProperty.Type property value.
    /// </summary>
    public class HibernatePropertyTypeEditor : System.Drawing.Design.UITypeEditor
    {
        /// <summary>
        /// Returns value unchanged when no editor service is available; otherwise it returns the
        /// control's SelectedType after the drop-down closes, and for an instance of none of the
        /// three types that is the control's own starting value.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Access to the editor services through the IServiceProvider interface:
            System.Windows.Forms.Design.IWindowsFormsEditorService service = (System.Windows.Forms.Design.IWindowsFormsEditorService)provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));
            if (service != null)
            {
                HibernateTypeControl control = new HibernateTypeControl(service);

                // The instance type sets up the control: a plain property edits Type, a relation
                // property edits IndexType with classes listed, and a collection id edits Type
                // with complex and enum types hidden; only the first two set Model.
                if (context.Instance is HibernateProperty)
                {
                    HibernateProperty property = (HibernateProperty)context.Instance;
                    control.Model = (HibernateContextModel)property.Model;
                    control.SelectedType = property.Type;
                }
                else if (context.Instance is HibernateRelationProperty)
                {
                    HibernateRelationProperty property = (HibernateRelationProperty)context.Instance;
                    control.Model = (HibernateContextModel)property.Model;
                    control.ShowClasses = true;
                    control.SelectedType = property.IndexType;
                }
                else if (context.Instance is CollectionId)
                {
                    CollectionId id = (CollectionId)context.Instance;
                    control.ShowComplexTypes = false;
                    control.ShowEnumTypes = false;
                    control.SelectedType = id.Type;
                }

                // DropDownControl blocks until the drop-down closes, so SelectedType is read after
                // the user has chosen.
                service.DropDownControl(control);
                return control.SelectedType;
            }
            return value;
        }

        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
        }
    }

    /// <summary>
    /// Represents a CollectionId for the HibernateRelationProperty class.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public partial class CollectionId : NotifiedPropertyObjectBase
    {
        /// <summary>
        /// Storage node for the Column property.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        private HibernateColumn column;
        /// <summary>
        /// Storage node for the Type property.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        private object type;
        /// <summary>
        /// Storage node for the Generator property.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        private IdGenerator generator;
        /// <summary>
        /// Creates an instance of CollectionId class.
        /// </summary>
        public CollectionId()
            : base()
        {
            // Column has no setter, so after construction only this field can change which column
            // object is used.
            column = new HibernateColumn(HibernateColumnUsage.CollectionId);
            type = HibernateType.Int32;
            generator = new IdentityGenerator();
        }
        /// <summary>
        /// Gets the database column corresponding this property.
        /// </summary>
        [DisplayName("Column")]
        [Description("The database column corresponding this property")]
        public HibernateColumn Column 
        {
            get { return column; }
        }

        /// <summary>
        /// Gets or sets the type of the value of the property.
        /// </summary>
        [DisplayName("Type")]
        [DefaultValue(HibernateType.String)]
        [Description("The type of the property.")]
        [Editor(typeof(HibernatePropertyTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(StringConverter))]
        public object Type
        {
            get { return type; }            
            set
            {
                HibernateType hibernateType;
                bool clrTypeNotFound;
                // A string that parses as a known type name is stored as the HibernateType value;
                // a string that does not parse, and any other object, is stored as given.
                if (value is string && HibernateTypes.TryParse((string)value, out hibernateType, out clrTypeNotFound))
                    value = hibernateType;

                if (value != type)
                {
                    // The changing notice goes out before the field is written and the changed
                    // notice after, so handlers of the first still read the old value.
                    SendPropertyChanging("Type");
                    type = value;
                    SendPropertyChanged("Type");
                }
            }
        }

        /// <summary>
        /// Generator is for generating unique ID for each instance of entity object (where entity is the class which maps to the database table) when an object is persisting.
        /// </summary>
        [DisplayName("Generator")]
        [DefaultValue(null)]
        [Description("ID generator is for generating unique value for each row of record.")]
        [TypeConverter(typeof(CollectionIdGeneratorConverter))]
        [RefreshProperties(RefreshProperties.Repaint)]
        public IdGenerator Generator
        {
            get { return generator; }
            set
            {
                if (value != generator)
                {
                    SendPropertyChanging("Generator");
                    generator = value;
                    SendPropertyChanged("Generator");
                }
            }
        }

        /// <summary>
        /// Provides a string representation of the CollectionId instance.
        /// </summary>
        public override string ToString()
        {
            // The grid row of the expandable object shows the column's text.
            return column.ToString();
        }
    }    
    
    public class HibernatePropertyConverter : ExpandableObjectConverter
    {        
        /// <summary>
        /// value must be a HibernateProperty. A descriptor is dropped when any
        /// PropertyKindAttribute on it shares no flag bit with the property's Kind: for example,
        /// attribute bits 01 against Kind bits 10 give 0, so the row is hidden.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            HibernateProperty prop = (HibernateProperty)value;
            HibernatePropertyKind kind = prop.Kind;
            var properties = base.GetProperties(context, value, attributes);
            var displayProperties = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor pd in properties)
            {
                bool hide = false;
                foreach (var att in pd.Attributes)
                {
                    var kindAtt = att as PropertyKindAttribute;
                    if (kindAtt != null && (kindAtt.Kind & kind) == 0) 
                    {
                        hide = true;
                        break;
                    }
                }
                // JoinTable shows only when the parent is a HibernateClass whose AllowsJoin is
                // true; a property of a complex type never shows it.
                if (!hide && pd.Name == "JoinTable")
                {
                    var parent = prop.ParentClass as HibernateClass;
                    if (parent == null || !parent.AllowsJoin())
                    {
                        hide = true;
                    }
                }
                // Column is hidden once Formula holds any text.
                if (!hide && pd.Name == "Column" && !string.IsNullOrEmpty(prop.Formula))
                {
                    hide = true;
                }
                if (!hide)
                {
                    displayProperties.Add(pd);
                }
            }
            return new PropertyDescriptorCollection(displayProperties.ToArray());
        }
    }
}
