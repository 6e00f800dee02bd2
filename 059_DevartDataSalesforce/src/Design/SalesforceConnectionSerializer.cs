/*
 * Tells the shared connection serializer that the type it handles is SalesforceConnection.
 */
namespace Devart.Data.Salesforce.Design
{
	using System;
	using Common;
	using Common.Design;

	public class SalesforceConnectionSerializer : DbConnectionSerializer
	{
		protected override Type GetSerializedType()
		{
			return typeof(SalesforceConnection);
		}
	}
}
