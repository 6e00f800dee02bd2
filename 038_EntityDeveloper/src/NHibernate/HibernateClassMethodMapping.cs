/*
 * Method mapping for NHibernate classes whose IsEmpty reports true whatever the base holds;
 * construction passes everything to the base.
 */
using EntityDeveloper.Common.UI.PropertyGridLibrary.Attributes;
using EntityDeveloper.Common;

namespace EntityDeveloper.NHibernate
{
    public class HibernateClassMethodMapping : ClassMethodMapping
    {
        public HibernateClassMethodMapping(Class parentClass, ClassMethodMappingBehavior behavior)
            : base(parentClass, behavior)
        {
        }

        public override bool IsEmpty
        {
            get
            {
                return true;
            }
        }
    }
}
