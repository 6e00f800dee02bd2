/*
 * Property-grid support for relation properties: which settings show, which values their
 * drop-downs offer, and how a referenced property is picked. HibernateRelationPropertyConverter
 * works out a cardinality from the multiplicities of both ends. It then hides each descriptor
 * whose multiplicity, cardinality or hide attributes do not fit this end, and also drops
 * CollectionId and JoinTable when they don't apply. The value converters shorten enum lists by
 * end: Idbag is dropped when the opposite end is One, lazy gets only True and False on a single
 * end, and the orphan-deleting cascades appear only on a many end. PropertyRefEditor picks a
 * property of the related class, and PropertyRefConverter shows the result, with "(None)" for
 * null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Devart.Common;

namespace EntityDeveloper.NHibernate
{
    public class HibernateRelationPropertyConverter : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            HibernateRelationProperty st = (HibernateRelationProperty)value;
            HibernateRelationProperty opposite = (HibernateRelationProperty)st.OppositeRelationProperty;

            // Cardinality from this end's view: One against One is OneToOne, a non-One end against
            // a ZeroOrMore opposite is ManyToMany, and any other pair or a missing opposite stays
            // None.
            Cardinality cardinality = Cardinality.None;
            if (st.Multiplicity == Multiplicity.One)
            {
                if (opposite != null && opposite.Multiplicity == Multiplicity.One)
                {
                    cardinality = Cardinality.OneToOne;
                }
            }
            else if (opposite != null && opposite.Multiplicity == Multiplicity.ZeroOrMore)
            {
                cardinality = Cardinality.ManyToMany;
            }
            
            var props = base.GetProperties(context, value, attributes);
            var displayProps = new List<PropertyDescriptor>();
            
            foreach (PropertyDescriptor prop in props)
            {
                bool hide = false;
                foreach (var item in prop.Attributes)
                {
                    // Once any attribute sets hide, later attributes never clear it.
                    if (item is HideComplexTypeReferenceAttribute)
                    {
                        if (st.RelationClass is ComplexType)
                        {
                            hide = true;
                        }
                    }
                    else if (item is HideComponentCollectionParentAttribute)
                    {
                        // Hidden when this One end lies in a complex type, points at a Class, and
                        // the opposite end is ZeroOrMore.
                        if (st.Multiplicity == Multiplicity.One && st.RelationClass is Class &&
                            st.ParentClass is ComplexType &&
                            st.OppositeRelationProperty.Multiplicity == Multiplicity.ZeroOrMore)
                        {
                            hide = true;
                        }
                    }
                    else if (item is MultiplicityAttribute)
                    {
                        // Shown only on ends whose multiplicity equals the attribute's.
                        if (((MultiplicityAttribute)item).Multiplicity != st.Multiplicity)
                        {
                            hide = true;
                        }
                    }
                    else if (item is CardinalityAttribute)
                    {
                        // With Visible true the row stays only when the cardinality matches, and
                        // with Visible false only when it doesn't. For example, a ManyToMany
                        // attribute with Visible false on a OneToOne end gives a match of false,
                        // false != false is false, so the row stays.
                        if ((((CardinalityAttribute)item).Cardinality == cardinality) != ((CardinalityAttribute)item).Visible)
                        {
                            hide = true;
                        }
                    }
                }
                
                // CollectionId is shown only for Idbag collections.
                if (!hide && prop.Name == "CollectionId" && st.CollectionType != HibernateCollectionType.Idbag)
                {
                    hide = true;
                }

                if (!hide && prop.Name == "JoinTable")
                {
                    var parent = st.ParentClass as HibernateClass;
                    if (parent == null || !parent.AllowsJoin())
                    {
                        hide = true;
                    }
                }

                if (!hide)
                {
                    displayProps.Add(prop);
                }
            }
            return new PropertyDescriptorCollection(displayProps.ToArray());
        }
    }
    
    public class HibernateMultiplicityConverter : MultiplicityConverter
    {
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Only One and ZeroOrMore are offered, whatever the context.
            return new StandardValuesCollection(new List<object>
            {
                Multiplicity.One,
                Multiplicity.ZeroOrMore
            });
        }
    }
        
    public class HibernateCollectionTypeConverter : EnumConverter
    {
        public HibernateCollectionTypeConverter()
            : base(typeof(HibernateCollectionType))
        {
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance is HibernateRelationProperty)
            {
                var property = (HibernateRelationProperty)context.Instance;
                var list = new List<object>();
                foreach (var item in Enum.GetValues(typeof(HibernateCollectionType)))
                {
                    // Idbag is left out when the opposite end is One, and every other value is
                    // kept; outside a relation-property context all values are listed.
                    if (
                        !object.Equals(item, HibernateCollectionType.Idbag) ||
                        property.OppositeRelationProperty.Multiplicity != Multiplicity.One)
                        list.Add(item);
                }
                return new StandardValuesCollection(list);
            }
            return new StandardValuesCollection(Enum.GetValues(typeof(HibernateCollectionType)));
        }
    }

    public class PropertyRefConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // A null reference shows as "(None)", the same text PropertyRefEditor uses for its
                // empty choice.
                if (value == null)
                    return "(None)";
                else
                    return value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    public class PropertyRefEditor : System.ComponentModel.Design.ObjectSelectorEditor
    {
        /// <summary>
        /// Lists "(None)" and then each non-key, non-version property of the related class, and
        /// selects the node that is the same object as the current PropertyRef; if PropertyRef
        /// matches none of them, this code selects no node.
        /// </summary>
        protected override void FillTreeWithData(Selector selector, ITypeDescriptorContext context, IServiceProvider provider)
        {
            base.FillTreeWithData(selector, context, provider);
            if (context != null)
            {
                var editorObject = (HibernateRelationProperty)context.Instance;
                var node = selector.AddNode("(None)", null, null);
                if (editorObject.PropertyRef == null)
                    selector.SelectedNode = node;

                if (editorObject.RelationClass != null)
                {
                    HibernateClass relationClass = (HibernateClass)editorObject.RelationClass;
                    var props = relationClass != null ? relationClass.AllProperties : relationClass.Properties.ToList();
                    foreach (HibernateProperty prop in props)
                    {
                        if (!prop.PrimaryKey && !prop.Version)
                        {
                            node = selector.AddNode(prop.Name, prop, null);
                            if (prop == editorObject.PropertyRef)
                                selector.SelectedNode = node;
                        }
                    }
                }
            }
        }
    }

    class RelationLazyConverter : DefaultableEnumConverter
    {
        public RelationLazyConverter()
            : base(typeof(HibernateRelationLazy))
        { }

        /// <summary>
        /// A single-valued end gets only True and False; a many end gets the base converter's list.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var prop = context.Instance as HibernateRelationProperty;
            if (prop != null && prop.Multiplicity == Multiplicity.One)
            {
                return new StandardValuesCollection(new object[] {
                    HibernateRelationLazy.True,
                    HibernateRelationLazy.False
                });
            }

            return base.GetStandardValues(context);
        }

        /// <summary>
        /// Gives the base converter the model's DefaultLazy.
        /// </summary>
        protected override object GetDefaultDescription(HibernateContextModel contextModel)
        {
            return contextModel.DefaultLazy;
        }
    }
    
    class RelationCascadeConverter : DefaultableEnumConverter
    { 
        public RelationCascadeConverter()
            : base(typeof(HibernateRelationCascade))
        { }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The leading null entry is in both lists; the two orphan-deleting options are added
            // only for a ZeroOrMore end.
            var mainValues = new HibernateRelationCascade?[]
            {
                null,
                HibernateRelationCascade.None,
                HibernateRelationCascade.All,
                HibernateRelationCascade.SaveUpdate,
                HibernateRelationCascade.Delete
            };

            // The instance has to be a single HibernateRelationProperty here.
            if (context != null && ((HibernateRelationProperty)context.Instance).Multiplicity == Multiplicity.ZeroOrMore)
            {
                return new StandardValuesCollection(new List<HibernateRelationCascade?>(mainValues)
                {
                    HibernateRelationCascade.DeleteOrphan,
                    HibernateRelationCascade.AllDeleteOrphan
                });
            }

            return new StandardValuesCollection(mainValues);
        }

        protected override object GetDefaultDescription(HibernateContextModel contextModel)
        {
            return contextModel.DefaultCascade;
        }
    }

    /// <summary>
    /// Provides a type converter to convert user CollectionSort objects to and from string values.
    /// </summary>
    /// <include file="HibernateReferenceDoc.xml" path="HibernateReferenceDoc/StandardValuesConverters/SortConverter/*"/>
    public class SortConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Only "unsorted" and "natural" are suggested; StringConverter keeps the list
            // non-exclusive by default, so other text can still be entered.
            return new StandardValuesCollection(
                new string[] { "unsorted", "natural" });
        }
    }

    /// <summary>
    /// Provides a type converter to convert CollectionFetch objects to and from string values.
    /// </summary>
    /// <include file="HibernateReferenceDoc.xml" path="HibernateReferenceDoc/StandardValuesConverters/FetchConverter/*"/>
    public class FetchConverter : EnumConverter
    {
        public FetchConverter()
            : base(typeof(HibernateRelationFetch))
        { }

        /// <include file="DesignTimeDoc.xml" path="DesignTimeDoc/EnumConverter/GetStandardValues/*"/>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Only Select and Join are offered, regardless of context.
            return new StandardValuesCollection(
                new HibernateRelationFetch[] { HibernateRelationFetch.Select, HibernateRelationFetch.Join });
        }
    }
    
    public class CollectionIdGeneratorConverter : IdGeneratorConverter
    {
        /// <summary>
        /// Reads the generator of the CollectionId being edited, which context.Instance has to be;
        /// a null context gives null.
        /// </summary>
        protected override IdGenerator GetCurrentValue(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                var id = (CollectionId)context.Instance;
                return id.Generator;
            }

            return null;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }

    class NonArrayBooleanConverter : BooleanConverter
    {
        public NonArrayBooleanConverter()
        {
        }

        /// <summary>
        /// True for every collection type except Array.
        /// </summary>
        protected bool IsNotArrayCollection(HibernateRelationProperty property)
        {
            return property.CollectionType != HibernateCollectionType.Array;
        }

        private bool CanConvert(object value)
        {
            if (value is HibernateRelationProperty)
            {
                return IsNotArrayCollection((HibernateRelationProperty)value);
            }
            else if (value is System.Collections.IEnumerable)
            {
                // A multi-selection qualifies only if every element is a relation property that is
                // not an array; an empty one counts as true, and any other instance gives false.
                foreach (object element in (System.Collections.IEnumerable)value)
                {
                    if (!(element is HibernateRelationProperty) || !IsNotArrayCollection((HibernateRelationProperty)element))
                        return false;
                }
                return true;
            }
            return false;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Without a context, conversion from any source type is refused.
            return context != null && CanConvert(context.Instance);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Turns off the true/false list for array collections.
            return CanConvert(context.Instance);
        }
    }

}
