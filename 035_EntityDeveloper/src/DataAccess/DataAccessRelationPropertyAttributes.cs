/*
 * Defines attributes that tag relation-property members with the multiplicity or cardinality they
 * apply to. A converter uses these tags to decide which members a property grid shows for a
 * DataAccessRelationProperty. It first derives the relation's cardinality from this end's
 * multiplicity and the opposite end's, then walks the base descriptors and drops those whose tags
 * do not fit. OneEnd, ManyEnd, OneToOne and ManyToMany are shorthand subclasses that fix the
 * constructor arguments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using EntityDeveloper.Common.Diagnostics;

namespace EntityDeveloper.DataAccess
{
    public class OneEndAttribute : MultiplicityAttribute
    {
        public OneEndAttribute() : base(Multiplicity.One)
        {

        }
    }

    public class ManyEndAttribute : MultiplicityAttribute
    {
        public ManyEndAttribute() : base(Multiplicity.Many)
        {

        }
    }

    public class DataAccessRelationPropertyConverter : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            DataAccessRelationProperty property = (DataAccessRelationProperty)value;
            // The opposite end may be null; the checks below then leave the cardinality at
            // OneToMany.
            DataAccessRelationProperty opponsite = (DataAccessRelationProperty)property.OppositeRelationProperty;

            // One/One gives OneToOne and Many/Many gives ManyToMany; any other pair, such as this
            // end Many with the opposite One, stays OneToMany.
            Cardinality cardinality = Cardinality.OneToMany;
            if (property.Multiplicity == Multiplicity.One)
            {
                if (opponsite != null && opponsite.Multiplicity == Multiplicity.One)
                {
                    cardinality = Cardinality.OneToOne;
                }
            }
            else
            {
                if (opponsite != null && opponsite.Multiplicity == Multiplicity.Many)
                {
                    cardinality = Cardinality.ManyToMany;
                }
            }

            PropertyDescriptorCollection properties = base.GetProperties(context, value, attributes);
            List<PropertyDescriptor> propertyList = new List<PropertyDescriptor>();

            foreach (PropertyDescriptor propertyDescriptor in properties)
            {
                bool skip = false;
                // Every attribute is checked and any mismatch skips the descriptor; a descriptor
                // with no multiplicity or cardinality tag is always kept.
                foreach (Attribute attribute in propertyDescriptor.Attributes)
                {
                    if (attribute is MultiplicityAttribute)
                    {
                        // A multiplicity tag keeps the member only on ends with that same
                        // multiplicity; for example, a ManyEnd member is hidden on a One end.
                        if (((MultiplicityAttribute)attribute).Multiplicity != property.Multiplicity)
                        {
                            skip = true;
                        }
                    }
                    else if (attribute is CardinalityAttribute)
                    {
                        // Visible reverses the test. A tag with Visible true shows the member only
                        // for that cardinality. Visible false hides it for that cardinality and
                        // shows it otherwise, so ManyToMany(false) hides a member on a
                        // many-to-many relation.
                        if (((CardinalityAttribute)attribute).Cardinality != cardinality)
                        {
                            if (((CardinalityAttribute)attribute).Visible)
                            {
                                skip = true;
                            }
                        }
                        else
                        {
                            if (!((CardinalityAttribute)attribute).Visible)
                            {
                                skip = true;
                            }
                        }
                    }
                }

                if (!skip)
                {
                    propertyList.Add(propertyDescriptor);
                }
            }

            return new PropertyDescriptorCollection(propertyList.ToArray());
        }
    }

    public class MultiplicityAttribute : Attribute
    {
        private Multiplicity multiplicity;
        public MultiplicityAttribute(Multiplicity multiplicity)
        {
            this.multiplicity = multiplicity;
        }

        public Multiplicity Multiplicity
        {
            get
            {
                return multiplicity;
            }
        }

        /// <summary>
        /// Compares by multiplicity alone and accepts subclasses, so OneEndAttribute equals a plain
        /// MultiplicityAttribute(One).
        /// </summary>
        public override bool Equals(object obj)
        {
            MultiplicityAttribute attribute = obj as MultiplicityAttribute;
            return (attribute != null && attribute.Multiplicity == Multiplicity);
        }

        public override int GetHashCode()
        {
            return multiplicity.GetHashCode();
        }
    }

    /// <summary>
    /// Pairs a cardinality with a Visible flag whose effect is defined by
    /// DataAccessRelationPropertyConverter; the one-argument constructor sets Visible to true.
    /// </summary>
    public class CardinalityAttribute : Attribute
    {
        private Cardinality cardinality;
        private bool visible;
        public CardinalityAttribute(Cardinality cardinality)
            : this(cardinality, true)
        {

        }

        public CardinalityAttribute(Cardinality cardinality, bool visible)
        {
            this.cardinality = cardinality;
            this.visible = visible;
        }

        public Cardinality Cardinality
        {
            get
            {
                return cardinality;
            }
        }

        public bool Visible
        {
            get
            {
                return visible;
            }
        }

        public override bool Equals(object obj)
        {
            CardinalityAttribute attribute = obj as CardinalityAttribute;
            // Both cardinality and Visible must match, so OneToOne(true) and OneToOne(false)
            // differ; the hash XORs both parts to agree with this.
            return (attribute != null &&
                attribute.Cardinality == Cardinality &&
                    attribute.Visible == Visible);
        }

        public override int GetHashCode()
        {
            return cardinality.GetHashCode() ^ visible.GetHashCode();
        }
    }

    /// <summary>
    /// The parameterless form is visible, so the tagged member appears only on one-to-one
    /// relations.
    /// </summary>
    public class OneToOneAttribute : CardinalityAttribute
    {
        public OneToOneAttribute() : this(true)
        {

        }

        public OneToOneAttribute(bool visible) : base(Cardinality.OneToOne, visible)
        {

        }
    }

    /// <summary>
    /// The parameterless form is visible, so the tagged member appears only on many-to-many
    /// relations.
    /// </summary>
    public class ManyToManyAttribute : CardinalityAttribute
    {
        public ManyToManyAttribute() : this(true)
        {

        }

        public ManyToManyAttribute(bool visible) : base(Cardinality.ManyToMany, visible)
        {

        }
    }
}
