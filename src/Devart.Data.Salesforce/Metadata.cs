// Own code: the metadata contracts of the Salesforce objects (an object, its fields, their relationships, the
// source the operations ask for objects), written from their callers and from ObjectInfoCache's report objects.
using System.Collections.Generic;
using System.Data;

namespace Devart.Data.Salesforce
{
	internal interface IObjectInfo
	{
		string Name { get; }
		string ApiName { get; }
		bool CanQuery { get; }
		ICollection<IFieldInfo> Fields { get; }
		DmlOperations Operations { get; }
		bool FieldExists(string name);
		IFieldInfo GetField(string name);
	}

	internal interface IFieldInfo
	{
		string Name { get; }
		string ApiName { get; }
		bool IsID { get; }
		DmlOperations Operations { get; }
		bool IsNullable { get; }
		bool IsComputed { get; }
		bool IsUnique { get; }
		SalesforceType SfType { get; }
		DbType DbType { get; }
		int Length { get; }
		int Precision { get; }
		int Scale { get; }
		bool HasDefault { get; }
		string DefaultValue { get; }
		FieldFlags Flags { get; }
		bool IsPolymorphic { get; }
		bool IsEnum { get; }
		bool IsPicklist { get; }
		bool IsMultiPicklist { get; }
		PicklistEntry[] PicklistEntries { get; }
		string UniqueKeyName { get; }
		IObjectInfo Parent { get; }
		IEnumerable<IRelationshipInfo> Relationships { get; }
	}

	internal interface IRelationshipInfo
	{
		string Name { get; }
		string ForeignKeyName { get; }
		IObjectInfo Object { get; }
		IFieldInfo Field { get; }
		IObjectInfo RelatedObject { get; }
		IFieldInfo RelatedField { get; }
		bool CascadeDelete { get; }
	}

	// The objects of one organization, looked up by name (the callers spell the lookup four ways).
	internal interface IMetadataSource
	{
		IObjectInfo GetObject(string name);
		IObjectInfo FindObjectByName(string name);
		IObjectInfo GetTable(string name);
		IObjectInfo GetObjectInfo(string name);
		IObjectInfo DescribeTable(string name);
		IObjectInfo Get(string name);
		IEnumerable<IObjectInfo> GetTables();
		bool IsSchemaTable(string name);
		Dictionary<string, string> GetSchemaTableMap();
		bool GetConnectedTableAlias(string leftAlias, string rightAlias, string leftColumnName, string rightColumnName, out string ownerAlias, out bool isOut);
		void RefreshMetadata(BulkApi service, CacheSession cacheController);
	}
}
