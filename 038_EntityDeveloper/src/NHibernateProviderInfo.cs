namespace EntityDeveloper
{
	using System;

	/// <summary>
	/// Construction is private, so Instance is the only object of this type.
	/// </summary>
	internal class NHibernateProviderInfo : ProviderDescriptor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NHibernateProviderInfo"/> class.
		/// </summary>
		private NHibernateProviderInfo()
			: base()
		{
		}

		/// <summary>
		/// Gets the provider id.
		/// </summary>
		/// <value>The provider id.</value>
		public override System.Guid ProviderGuid
		{
			get
			{
				// A new Guid is built on each read; callers comparing providers should compare by
				// value, since every call returns the same identifier but a distinct struct copy.
				return new Guid("62DB751E-0554-4D5A-852B-CDB12EEE26CE");
			}
		}

		/// <summary>
		/// Gets the UI name.
		/// </summary>
		/// <value>The UI name.</value>
		public override System.String DisplayName
		{
			get
			{
				return "NHibernate";
			}
		}

		/// <summary>
		/// Gets the name of the id const.
		/// </summary>
		/// <value>The name of the id const.</value>
		public override System.String ProviderKey
		{
			get
			{
				return "NHibProviderID";
			}
		}

		/// <summary>
		/// Instance of object
		/// </summary>
		public static readonly NHibernateProviderInfo Instance = new NHibernateProviderInfo();
	}
}
