/*
 * Gives the schema used to sort model classes: a Hibernate class's Schema, unquoted by the model's
 * vendor when one exists, or an empty string when unset.
 */
namespace EntityDeveloper.NHibernate
{
	public class HibernateModelClassesSorter : ModelClassesSorter
	{
		public HibernateModelClassesSorter(ContextModel model)
			: base(model)
		{
		}

		protected override string GetClassSchema(Class cls)
		{
			string schema = string.Empty;
			HibernateClass clsX = (HibernateClass)cls;
			if(!string.IsNullOrEmpty(clsX.Schema))
			{
				if(Services.GetVendor(Model) != null)
				{
					schema = Services.GetVendor(Model).ServerInfo.UnQuoteName(clsX.Schema);
				}
				else
				{
					schema = clsX.Schema;
				}
			}
			return schema;
		}
	}
}
