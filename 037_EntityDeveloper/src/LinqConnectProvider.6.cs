/*
 * Describes the LinqConnect provider through ProviderInfo overrides that return fixed values, with
 * one shared Instance built by the static constructor.
 */
using System;

namespace EntityDeveloper
{
	internal class LinqConnectProvider : ProviderInfo
	{
		public static readonly LinqConnectProvider Instance;

		/// <summary>
		/// Private, so only this class can create instances.
		/// </summary>
		private LinqConnectProvider()
		{
		}

		static LinqConnectProvider()
		{
			Instance = new LinqConnectProvider();
		}

		public override System.Guid ProviderId()
		{
			// A new Guid is parsed on each call, but it always holds the same value.
			return new System.Guid("0FD3F353-FB27-43f7-8419-CAF078672973");
		}

		public override string ProviderName()
		{
			return "LinqConnect";
		}

		public override string ProviderKey()
		{
			return "LCProviderID";
		}
	}
}
