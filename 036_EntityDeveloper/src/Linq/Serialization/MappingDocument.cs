/*
 * Declares as compile-time string constants the element and attribute names used in LINQ XML
 * mapping documents. FunctionXmlNames holds names for function, argument, return, type and column
 * elements. MappingXmlNames holds attribute names, from member and storage details through
 * association links, provider and namespace. Because the values are const, each one is copied into
 * callers at compile time, so changing one requires rebuilding its users.
 */
using System;

namespace EntityDeveloper.Linq.Serialization
{
    internal struct FunctionXmlNames
	{
		public const string
			ArgumentName			= "Argument",
			ColumnName				= "Column",
			DeleteFunctionName		= "DeleteFunction",
			InsertFunctionName		= "InsertFunction",
			ReturnName				= "Return",
			TypeName				= "Type",
			TypeMappingName			= "TypeMapping",
			UpdateFunctionName		= "UpdateFunction",
			InheritanceColumnName	= "InheritanceColumn";
	}

	internal struct MappingXmlNames
	{
		public const string
			NameAttribute			= "Name",
			FunctionIdAttribute		= "FunctionId",
			MemberAttribute			= "Member",
			StorageAttribute		= "Storage",
			ParameterAttribute		= "Parameter",
			TypeAttribute			= "Type",
			DbTypeAttribute			= "DbType",
			IsValueTypeAttribute	= "IsValueType",
			IsDbGeneratedAttribute	= "IsDbGenerated",
			VersionAttribute		= "Version",
			CardinalityAttribute	= "Cardinality";
		public const string
			LinkTableNameAttribute	= "LinkTableName",
			LinkOtherKeyAttribute	= "LinkOtherKey",
			LinkThisKeyAttribute	= "LinkThisKey",
			TableNameAttribute		= "TableName",
			ThisNameAttribute		= "ThisName",
			BaseNameAttribute		= "BaseName",
			ProviderAttribute		= "Provider",
			XmlnsAttribute			= "xmlns",
			NamespaceAttribute		= "Namespace",
			AssociationExtendedAttributesName = "AssociationExtendedAttributes";
	}
}
