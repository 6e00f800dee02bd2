/*
 * Supplies identity generator choices for a property editor. FillGenerators copies each name and
 * type pair from HibernateGenerators.Generators into the inherited generators collection.
 * GetNullText labels the empty choice.
 */
namespace EntityDeveloper.NHibernate
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    public class IdGeneratorConverter : PropertyIdGeneratorConverter
    {
        public IdGeneratorConverter() : base(true, true)
        {
        }

        protected override void FillGenerators()
        {
            foreach (KeyValuePair<string, Type> pair in HibernateGenerators.Generators)
            {
                this.generators.Add(pair.Key, pair.Value);
            }
        }

        protected override string GetNullText(ITypeDescriptorContext context)
        {
            string nullText = "Default";
            // When the edited object is a HibernateProperty, the label adds the name of the
            // model's default identity generator in parentheses. Otherwise it stays plain
            // "Default".
            if ((context != null) && (context.Instance is HibernateProperty))
            {
                nullText = string.Format("Default ({0})", ((HibernateContextModel) (context.Instance as HibernateProperty).Model).DefaultIdentityGenerator.Name);
            }
            return nullText;
        }
    }
}
