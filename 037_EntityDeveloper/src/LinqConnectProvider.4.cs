/*
 * Supplies fixed identity values for the LinqConnect provider and exposes one instance, created by
 * the static constructor.
 */
using System;

namespace EntityDeveloper
{
	class LinqConnectProvider : ProviderDescriptor
	{
		/// <summary>
		/// Private, so the static constructor below is the only place that creates an instance.
		/// </summary>
		private LinqConnectProvider()
		{
		}
		public override Guid ProviderGuid
		{
			get
			{
				return new Guid("0FD3F353-FB27-43f7-8419-CAF078672973");
			}
		}
		public override string ProviderName
		{
			get
			{
				return "LinqConnect";
			}
		}
		public override string ProviderKey
		{
			get
			{
				return "LCProviderID";
			}
		}

		static LinqConnectProvider()
		{
            LinqConnectProvider.Instance = new LinqConnectProvider();
		}
	}
}
