/*
 * Supplies schema services for an NHibernate context model: CreateWalker returns an
 * ElementChildrenWalker for traversing elements, and CreateOidProvider builds a
 * HibernateOidProvider bound to the given context model.
 */
namespace EntityDeveloper.NHibernate
{
	using Devart.ObjectModel;
	using EntityDeveloper.ModelServices;

	/// <inheritdoc/>
	internal class HibernateSchemaModelServices : SchemaModelServices
	{
		/// <inheritdoc/>
		public HibernateSchemaModelServices(ContextModel contextModel)
			: base(contextModel)
		{
		}

		/// <inheritdoc/>
		public override IWalker CreateWalker()
		{
			return new ElementChildrenWalker();
		}

		/// <inheritdoc/>
		protected override SchemaModelOIDProvider CreateOidProvider(ContextModel contextModel)
		{
			return new HibernateOidProvider(contextModel);
		}
	}
}
