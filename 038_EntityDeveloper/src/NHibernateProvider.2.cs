/*
 * Describes an NHibernate provider with a fixed GUID, display name and invariant name, and creates
 * an instance of itself in its static constructor.
 */
namespace EntityDeveloper
{
	internal class NHibernateProvider : ProviderDescriptor
	{
		/// <summary>
		/// Private, so instances can only be created inside the class, as the static constructor
		/// does.
		/// </summary>
		private NHibernateProvider()
		{
		}
		public override System.Guid ProviderId
		{
			get
			{
				return new System.Guid("62DB751E-0554-4D5A-852B-CDB12EEE26CE");
			}
		}
		public override string DisplayName
		{
			get
			{
				return "NHibernate";
			}
		}
		public override string InvariantName
		{
			get
			{
				return "NHibProviderID";
			}
		}
		static NHibernateProvider()
		{
			kc = new NHibernateProvider();
		}
	}
}
