namespace EntityDeveloper
{
	using System;

	/// <summary>
	/// <span class="brief">class that describes the LinqConnect provider.</span>
	/// </summary>
	internal class LinqConnectProvider : ch
	{
		/// <summary>
		/// The constructor is private, so the only instance is the one the static constructor
		/// creates.
		/// </summary>
		private LinqConnectProvider()
		{
		}

		/// <summary>
		/// Gets the unique identifier of the provider.
		/// </summary>
		public override Guid ProviderGuid
		{
			get
			{
				// A new Guid is built on every read, but it always carries the same value.
				return new Guid("0FD3F353-FB27-43f7-8419-CAF078672973");
			}
		}

		/// <summary>
		/// Gets the provider name.
		/// </summary>
		public override string ProviderName
		{
			get
			{
				return "LinqConnect";
			}
		}

		/// <summary>
		/// Gets the provider key.
		/// </summary>
		public override string ProviderKey
		{
			get
			{
				return "LCProviderID";
			}
		}

		static LinqConnectProvider()
		{
			// The single shared instance is stored in the inherited field en.
			en = new LinqConnectProvider();
		}
	}
}
