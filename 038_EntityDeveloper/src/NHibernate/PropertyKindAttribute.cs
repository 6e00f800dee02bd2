/*
 * Attribute that tags a member with a HibernatePropertyKind. Equals and GetHashCode both use only
 * that kind, so two instances with the same kind compare equal and hash alike.
 */
namespace EntityDeveloper.NHibernate
{
    using System;

    public class PropertyKindAttribute : Attribute
    {
        private HibernatePropertyKind kind;

        public PropertyKindAttribute(HibernatePropertyKind kind)
        {
            this.kind = kind;
        }

        /// <summary>
        /// Any object that is not a PropertyKindAttribute, including null, is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            PropertyKindAttribute attribute = obj as PropertyKindAttribute;
            return ((attribute != null) && (attribute.Kind == this.Kind));
        }

        public override int GetHashCode()
        {
            return this.kind.GetHashCode();
        }

        public HibernatePropertyKind Kind
        {
            get
            {
                return this.kind;
            }
        }
    }
}
