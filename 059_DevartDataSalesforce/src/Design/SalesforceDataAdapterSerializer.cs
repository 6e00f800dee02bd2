/*
 * Tells the shared data adapter serializer that the type it handles is SalesforceDataAdapter.
 */
namespace Devart.Data.Salesforce.Design
{
	using System;
	using Common;
	using Common.Design;
	
	public class SalesforceDataAdapterSerializer : DbDataAdapterSerializer
	{
		protected override Type GetSerializedType()
		{
			return (typeof(SalesforceDataAdapter));
		}
	}
}
