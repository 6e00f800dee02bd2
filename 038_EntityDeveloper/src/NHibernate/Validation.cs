/*
 * Marker attributes placed on relation-property members to control when the property grid shows
 * them. MultiplicityAttribute and its ManyEnd and OneEnd shorthands tie a member to one end
 * multiplicity. CardinalityAttribute and its OneToOne and ManyToMany shorthands tie it to a
 * cardinality, with Visible choosing whether a match shows the member or hides it. The two empty
 * Hide attributes work only by being present. Equals and GetHashCode compare the stored values, so
 * two instances with the same settings are equal.
 */
using System;
using Devart.Common;

namespace EntityDeveloper.NHibernate
{
    public class MultiplicityAttribute : Attribute
    {
        private Multiplicity multiplicity;

        public MultiplicityAttribute(Multiplicity multiplicity)
        {
            this.multiplicity = multiplicity;
        }

        public Multiplicity Multiplicity
        {
            get { return multiplicity; }
        }

        /// <summary>
        /// Equality looks only at Multiplicity and accepts subclasses, so a ManyEndAttribute equals
        /// a MultiplicityAttribute built with ZeroOrMore.
        /// </summary>
        public override bool Equals(object obj)
        {
            MultiplicityAttribute attr = obj as MultiplicityAttribute;
            return attr != null && attr.Multiplicity == Multiplicity;
        }

        public override int GetHashCode()
        {
            // Hashes the same value that Equals compares, so equal attributes get equal hashes.
            return multiplicity.GetHashCode();
        }
    }

    public class ManyEndAttribute : MultiplicityAttribute
    {
        public ManyEndAttribute()
            : base(Multiplicity.ZeroOrMore)
        {
        }
    }

    public class OneEndAttribute : MultiplicityAttribute
    {
        public OneEndAttribute()
            : base(Multiplicity.One)
        {
        }
    }

    public class HideComplexTypeReferenceAttribute : Attribute
    {
    }

    public class HideComponentCollectionParentAttribute : Attribute
    {
    }

    public class CardinalityAttribute : Attribute
    {
        private Cardinality cardinality;
        private bool visible;

        /// <summary>
        /// Visible defaults to true, so the member shows only when the cardinality matches.
        /// </summary>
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
            get { return cardinality; }
        }

        public bool Visible
        {
            get { return visible; }
        }

        public override bool Equals(object obj)
        {
            CardinalityAttribute attr = obj as CardinalityAttribute;
            // Both Cardinality and Visible must match, so an attribute that shows on OneToOne is
            // not equal to one that hides on it.
            return attr != null && attr.Cardinality == Cardinality && attr.Visible == Visible;
        }

        public override int GetHashCode()
        {
            // XOR of the two field hashes; both fields take part in Equals, so equal attributes
            // hash alike.
            return cardinality.GetHashCode() ^ visible.GetHashCode();
        }
    }

    public class OneToOneAttribute : CardinalityAttribute
    {
        public OneToOneAttribute()
            : this(true)
        {
        }

        public OneToOneAttribute(bool visible)
            : base(Cardinality.OneToOne, visible)
        {
        }
    }

    public class ManyToManyAttribute : CardinalityAttribute
    {
        public ManyToManyAttribute()
            : this(true)
        {
        }

        public ManyToManyAttribute(bool visible)
            : base(Cardinality.ManyToMany, visible)
        {
        }
    }
}
