namespace EntityDeveloper.NHibernate
{
	using EntityDeveloper.Common;
	using EntityDeveloper.ModelServices;
	using EntityDeveloper.Hibernate;

	/// <summary>Provides services for executing the query in a model for Hibernate.</summary>
	public class HibernateModelExecutorService : ModelQueryExecutorService
	{
		/// <summary>Initializes a new instance of the HibernateModelExecutorService class.</summary>
		public HibernateModelExecutorService()
			: base()
		{
		}
		/// <summary>Creates a new instance of the context-dependent <b>ModelQueryExecutor</b>.</summary>
		/// <returns>The ModelQueryExecutor instance.</returns>
		public override ModelQueryExecutor CreateExecutor()
		{
			// A new executor is created on each call, bound to the service's current model.
			return new HibernateModelExecutor(this.Model);
		}
	}
}
