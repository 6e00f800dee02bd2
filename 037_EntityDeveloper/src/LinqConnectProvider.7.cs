/*
 * Describes one provider as a single shared object whose ProviderBase overrides return fixed
 * values.
 */
using System;

namespace EntityDeveloper
{

	internal class LinqConnectProvider : ProviderBase
	{
		/// <summary>
		/// The constructor is private, so this field holds the only instance.
		/// </summary>
		internal static LinqConnectProvider Instance = new LinqConnectProvider();
		private LinqConnectProvider()
		{
		}

		#region ProviderBase Members

		public override Guid ProviderId
		{
			get
			{
				
				// Each read parses a new Guid, but it always has the same value.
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
		#endregion
	}
}
