/*
 * Supplies Entity Framework with a provider's store schema files and type mapping.
 * GetDbInformation serves the SSDL and MSL from resources embedded in this assembly. Before an
 * SSDL is returned it is loaded into an XmlDocument, its ProviderManifestToken attribute is set
 * from the ManifestVersion passed to the constructor, and it is re-serialized into a fresh reader.
 * Store type resolution reduces a TypeUsage to its primitive kind, lets the subclass build the
 * store TypeUsage through BuildStoreType, and FormatStoreTypeName turns that into SQL type text
 * with length or precision and scale. The nested ManifestFilter removes type and function entries
 * from a manifest document.
 */
using System;
using System.Xml;
using System.Data.Entity;
using System.IO;
using System.Collections.ObjectModel;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Common;
using System.Text;
using System.Globalization;

namespace Devart.Common.Entity
{
	internal abstract class XmlProviderManifest: DbXmlEnabledProviderManifest
	{
		private const string StoreSchemaDefinitionVersion3 = "StoreSchemaDefinitionVersion3";
		private const string StoreSchemaMappingVersion3 = "StoreSchemaMappingVersion3";
		private const string ConceptualSchemaDefinitionVersion3 = "ConceptualSchemaDefinitionVersion3";
		private ManifestVersion fTokenBuilder;

		internal abstract TypeUsage BuildStoreType(TypeUsage edmTypeUsage, PrimitiveTypeKind primitiveTypeKind, string storeTypeName);

		public XmlProviderManifest(ManifestVersion tokenBuilder, XmlReader reader)
			: base(reader)
		{
			Guard.ThrowIfNull(tokenBuilder, "storage");
			SetStorage(tokenBuilder);
		}

		protected static XmlReader OpenManifestResource(string resourceName)
		{
			return System.Xml.XmlReader.Create(typeof(XmlProviderManifest).Assembly.GetManifestResourceStream(resourceName));
		}

		/// <summary>
		/// The version 3 names map to the version 3 resources, and the base class names
		/// StoreSchemaDefinition and StoreSchemaMapping map to version 1. No conceptual schema is
		/// provided, so both conceptual requests return null, and any other name throws
		/// ArgumentException.
		/// </summary>
		protected override System.Xml.XmlReader GetDbInformation(string informationType)
		{
			if (informationType == StoreSchemaDefinitionVersion3)
				return GetReader(3);
			else if (informationType == StoreSchemaMappingVersion3)
				return GetStoreSchemaMapping(3);
			else if (informationType == ConceptualSchemaDefinitionVersion3)
				return null;
			else if (informationType == StoreSchemaDefinition)
				return GetReader(1);
			else if (informationType == StoreSchemaMapping)
				return GetStoreSchemaMapping(1);
			else if (informationType == ConceptualSchemaDefinition)
				return null;
			else
				throw new ArgumentException(string.Format("Unexpected InformationType '{0}'.", informationType));
		}

		/// <summary>
		/// Only the SSDL passes through AddTokenAttrbutes; the mapping reader is returned exactly
		/// as read from the resource.
		/// </summary>
		private XmlReader GetReader(int version)
		{
			XmlReader reader = GetStoreSchemaDefinition(version);
			reader = AddTokenAttrbutes(reader);
			return reader;
		}

		/// <summary>
		/// Resource names are built from NamespaceName and GetManifestName. With NamespaceName "Ns"
		/// and the default manifest name, version 3 opens
		/// "Ns.Entity.ProviderManifest.StoreSchemaDefinitionVersion3.ssdl". Only versions 1 and 3
		/// exist.
		/// </summary>
		protected virtual XmlReader GetStoreSchemaDefinition(int version)
		{
			switch(version)
			{
				case 1:
					return OpenManifestResource(NamespaceName + ".Entity." + GetManifestName() + ".StoreSchemaDefinition.ssdl");
				case 3:
					return OpenManifestResource(NamespaceName + ".Entity." + GetManifestName() + ".StoreSchemaDefinitionVersion3.ssdl");
				default:
					throw new InvalidOperationException(string.Format("Unexpected version '{0}' of StoreSchemaDefinition.", version));
			}
		}

		private XmlReader AddTokenAttrbutes(XmlReader reader)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(reader);
			SetManifestToken(doc);

			// The stream must be rewound after Save, or the new reader would start at the end and
			// read nothing. 65536 is only the initial capacity; the stream grows as needed.
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(65536);
			doc.Save(memoryStream);
			memoryStream.Seek(0, System.IO.SeekOrigin.Begin);

			reader = System.Xml.XmlReader.Create(memoryStream);
			return reader;
		}

		/// <summary>
		/// Expects the root element to be named Schema and to already carry a ProviderManifestToken
		/// attribute, whose value is overwritten. If either is absent the indexer returns null and
		/// this line throws.
		/// </summary>
		protected virtual void SetManifestToken(XmlDocument document)
		{
			document["Schema"].Attributes["ProviderManifestToken"].Value = GetManifestToken();
		}

		protected virtual XmlReader GetStoreSchemaMapping(int version)
		{
			switch(version)
			{
				case 1:
					return OpenManifestResource(NamespaceName + ".Entity." + GetManifestName() + ".StoreSchemaMapping.msl");
				case 3:
					return OpenManifestResource(NamespaceName + ".Entity." + GetManifestName() + ".StoreSchemaMappingVersion3.msl");
				default:
					throw new InvalidOperationException(string.Format("Unexpected version '{0}' of StoreSchemaMapping.", version));
			}
		}

		protected virtual string GetManifestName()
		{
			return "ProviderManifest";
		}

		#region DbProviderServices virtual methods

		public override global::System.Collections.ObjectModel.ReadOnlyCollection<global::System.Data.Entity.Core.Metadata.Edm.PrimitiveType> GetStoreTypes()
		{
			return base.GetStoreTypes();
		}

		public override global::System.Collections.ObjectModel.ReadOnlyCollection<global::System.Data.Entity.Core.Metadata.Edm.FacetDescription> GetFacetDescriptions(global::System.Data.Entity.Core.Metadata.Edm.EdmType type)
		{
			return base.GetFacetDescriptions(type);
		}

		public override global::System.Collections.ObjectModel.ReadOnlyCollection<global::System.Data.Entity.Core.Metadata.Edm.EdmFunction> GetStoreFunctions()
		{
			return base.GetStoreFunctions();
		}

		/// <summary>
		/// Same path as GetStoreTypeName, but without a requested store type name or formatting,
		/// returning the TypeUsage itself.
		/// </summary>
		public override global::System.Data.Entity.Core.Metadata.Edm.TypeUsage GetStoreType(global::System.Data.Entity.Core.Metadata.Edm.TypeUsage edmTypeUsage)
		{
			PrimitiveTypeKind primitiveTypeKind = GetPrimitiveTypeKind(edmTypeUsage);
			return BuildStoreType(edmTypeUsage, primitiveTypeKind, null);
		}

		internal string GetStoreTypeName(TypeUsage storeType, bool isPrimaryKey, string storeTypeName)
		{
			PrimitiveTypeKind primitiveTypeKind = GetPrimitiveTypeKind(storeType);
			TypeUsage typeUsage = BuildStoreType(storeType, primitiveTypeKind, storeTypeName);
			return FormatStoreTypeName(typeUsage, isPrimaryKey, storeTypeName);
		}

		/// <summary>
		/// Throws ArgumentNullException for null input and NotSupportedException for any
		/// non-primitive EdmType, such as an entity or complex type.
		/// </summary>
		private static PrimitiveTypeKind GetPrimitiveTypeKind(TypeUsage edmTypeUsage)
		{
			Guard.ThrowIfNull(edmTypeUsage, "edmTypeUsage");

			PrimitiveType type = edmTypeUsage.EdmType as PrimitiveType;

			if (type == null)
				throw CreateUnsupportedTypeException(edmTypeUsage.ToString());

			return type.PrimitiveTypeKind;
		}

		protected static NotSupportedException CreateNoStoreTypeException(TypeUsage edmTypeUsage, PrimitiveTypeKind primitiveTypeKind)
		{
			return new NotSupportedException(string.Format("There is no store type corresponding to the EDM type '{0}' of primitive type '{1}'.", edmTypeUsage, primitiveTypeKind));
		}

		#endregion

		#region Common overriden methods

		/// <summary>
		/// When the metadata service is enabled the text is returned unchanged. Otherwise each %, _
		/// and escape character gets the escape character in front, so with the default '/' the
		/// text 50%_a/b becomes 50/%/_a//b. Text with none of them is returned as is, without
		/// building a new string.
		/// </summary>
		public override string EscapeLikeArgument(string text)
		{
			if (ServiceLocator.GetMetadataService().IsEnabled)
				return text;
			if (!text.Contains(@"%") && !text.Contains(@"_") && !text.Contains(EscapeCharacter.ToString()))
				return text;

			// A capacity of twice the length covers the worst case, where every character is
			// escaped.
			StringBuilder builder = new StringBuilder(text.Length * 2);
			foreach (char c in text)
			{
				if (c == '%' || c == '_')
					builder.Append(EscapeCharacter);
				else if (c == EscapeCharacter)
					builder.Append(EscapeCharacter);

				builder.Append(c);
			}
			return builder.ToString();
		}

		public override bool SupportsEscapingLikeArgument(out char escapeCharacter)
		{
			escapeCharacter = EscapeCharacter;
			return true;
		}

		protected virtual char EscapeCharacter
		{
			get { return '/'; }
		}

		public override bool SupportsInExpression()
		{
			return true;
		}

		#endregion

		/// <summary>
		/// Builds SQL type text from a store TypeUsage. Null input or a null EdmType gives an empty
		/// string, and a non-primitive type gives its bare name. A non-empty storeTypeName replaces
		/// the EdmType name before any size suffix is added.
		/// </summary>
		protected virtual string FormatStoreTypeName(TypeUsage storeType, bool isPrimaryKey, string storeTypeName)
		{
			string typeName = string.Empty;

			if (storeType == null)
				return typeName;

			if (storeType.EdmType == null)
				return typeName;

			typeName = storeType.EdmType.Name;

			PrimitiveType type = storeType.EdmType as PrimitiveType;

			if (type == null)
				return typeName;

			PrimitiveTypeKind typeKind = type.PrimitiveTypeKind;
			
			if (!string.IsNullOrEmpty(storeTypeName))
				typeName = storeTypeName;

			switch (typeKind)
			{
				case PrimitiveTypeKind.Decimal:
					Facet precisionFacet = null;
					Facet scaleFacet = null;

					// Both Precision and Scale facets must be present, and a constant precision
					// facet keeps the bare name. Otherwise precision 18 and scale 2 on decimal
					// produce decimal(18,2).
					if (storeType.Facets.TryGetValue("Precision", false, out precisionFacet) &&
						storeType.Facets.TryGetValue("Scale", false, out scaleFacet) &&
						scaleFacet != null && precisionFacet != null)
					{
						if (precisionFacet.Description.IsConstant)
							break;

						StringBuilder builder = new System.Text.StringBuilder(typeName.Length + 8);

						builder.Append(typeName);
						builder.Append('(');
						builder.Append(precisionFacet.Value.ToString());
						builder.Append(',');
						builder.Append(scaleFacet.Value.ToString());
						builder.Append(')');

						return builder.ToString();
					}
					break;
				case PrimitiveTypeKind.Binary:
				case PrimitiveTypeKind.String:
					Facet maxLengthFacet = null;

					if (storeType.Facets.TryGetValue("MaxLength", false, out maxLengthFacet))
					{
						if ((maxLengthFacet != null) && !maxLengthFacet.Description.IsConstant)
						{
							string maxLengthValue;

							// A bounded length is written as is. An unbounded one falls back to
							// the facet description's MaxValue, then its DefaultValue, and with
							// neither the name is returned without a suffix. For example, an
							// unbounded varchar whose MaxLength description has MaxValue 4000
							// becomes varchar(4000).
							if (!maxLengthFacet.IsUnbounded)
								maxLengthValue = maxLengthFacet.Value.ToString();
							else
								if (maxLengthFacet.Description.MaxValue.HasValue)
									maxLengthValue = maxLengthFacet.Description.MaxValue.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
							else
								if (maxLengthFacet.Description.DefaultValue != null)
									maxLengthValue = maxLengthFacet.Description.DefaultValue.ToString();
							else
								return typeName;

							return typeName + "(" + maxLengthValue + ")";
						}
					}
					break;
			}
			return typeName;
		}

		/// <summary>
		/// typeName must be a key of StoreTypeNameToStorePrimitiveType, or the lookup throws
		/// KeyNotFoundException. Without maxLength the TypeUsage is created without a length
		/// argument.
		/// </summary>
		protected TypeUsage CreateStringType(string typeName, bool isUnicode, bool isFixedLength, int? maxLength, int maxSupportedLength)
		{
			if (maxLength.HasValue)
				return TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType[typeName], isUnicode, isFixedLength, maxLength.Value);
			else
				return TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType[typeName], isUnicode, isFixedLength);
		}

		protected TypeUsage CreateDateTimeType(string typeName, byte? precision, int maxSupportedPrecision)
		{
			return TypeUsage.CreateDateTimeTypeUsage(StoreTypeNameToStorePrimitiveType[typeName], precision);
		}

		protected TypeUsage CreateDateTimeOffsetType(string typeName, byte? precision, int maxSupportedPrecision)
		{
			return TypeUsage.CreateDateTimeOffsetTypeUsage(StoreTypeNameToStorePrimitiveType[typeName], precision);
		}

		protected TypeUsage CreateBinaryType(string typeName, bool isFixedLength, int? maxLength, int maxSupportedLength)
		{
            if (maxLength.HasValue)
                return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType[typeName], isFixedLength, maxLength.Value);
            else
                return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType[typeName], isFixedLength);
		}

		/// <summary>
		/// Precision without scale gives scale 0; with no precision the default decimal usage is
		/// built and any scale is ignored.
		/// </summary>
		protected TypeUsage CreateDecimalType(string typeName, byte? precision, byte? scale, int maxSupportedPrecision)
		{
			if (precision.HasValue)
			{
				if (scale.HasValue)
					return TypeUsage.CreateDecimalTypeUsage(StoreTypeNameToStorePrimitiveType[typeName], precision.Value, scale.Value);
				else
					return TypeUsage.CreateDecimalTypeUsage(StoreTypeNameToStorePrimitiveType[typeName], precision.Value, 0);
			}

			return TypeUsage.CreateDecimalTypeUsage(StoreTypeNameToStorePrimitiveType[typeName]);
		}

		internal virtual int GetTypeLength(string storeTypeName)
		{
			return 0;
		}

		/// <summary>
		/// Reports Binary as the type code and returns GetTypeLength, which is 0 unless a subclass
		/// overrides it.
		/// </summary>
		internal virtual int GetTypeLengthWithDefault(string typeName, out StoreTypeCode typeCode)
		{
			typeCode = StoreTypeCode.Binary;
			return GetTypeLength(typeName);
		}

		protected static NotSupportedException CreateUnsupportedTypeException(string typeName)
		{
			return new NotSupportedException(string.Format("The underlying provider does not support the type '{0}'.", typeName));
		}

		internal ManifestVersion GetStorage()
		{
			return fTokenBuilder;
		}

		private void SetStorage(ManifestVersion value)
		{
			fTokenBuilder = value;
		}

		internal string GetManifestToken()
		{
			return GetStorage().GetToken();
		}

		#region Supported Facet information class (protected)

		protected abstract class ManifestFilter
		{
			protected abstract void FilterTypeNode(XmlNode typesNode, XmlAttribute nameAttribute, ref bool remove);
			protected abstract void FilterFunctionNode(XmlAttribute nameAttribute, ref bool remove);

			protected ManifestFilter()
			{
			}

			/// <summary>
			/// Loads the whole manifest, which must have a ProviderManifest root with Types and
			/// Functions children. It asks the subclass about each element child, removes those it
			/// flags and returns a reader over the edited document.
			/// </summary>
			public XmlReader Filter(XmlReader reader)
			{
				if (reader == null)
					throw new ArgumentNullException("reader");

				XmlDocument document = new XmlDocument();
				document.Load(reader);

				XmlNode manifestNode = document["ProviderManifest"];
				XmlNode typesNode = manifestNode["Types"];
				// Walking backwards keeps the indexes of unvisited children valid when RemoveChild
				// shifts later nodes. Comments and other non-element nodes are skipped, and
				// nameAttribute is null for an element without a Name attribute.
				for (int i = typesNode.ChildNodes.Count - 1; i >= 0; i--)
				{
					XmlNode childNode = typesNode.ChildNodes[i];
					if (childNode.NodeType != XmlNodeType.Element)
						continue;
					XmlAttribute nameAttribute = childNode.Attributes["Name"];
					bool remove = false;
					FilterTypeNode(childNode, nameAttribute, ref remove);
					if (remove)
						typesNode.RemoveChild(childNode);
				}

				XmlNode functionNode = manifestNode["Functions"];
				for (int i = functionNode.ChildNodes.Count - 1; i >= 0; i--)
				{
					XmlNode childNode = functionNode.ChildNodes[i];
					if (childNode.NodeType != XmlNodeType.Element)
						continue;
					XmlAttribute nameAttribute = childNode.Attributes["Name"];
					bool remove = false;
					FilterFunctionNode(nameAttribute, ref remove);
					if (remove)
						functionNode.RemoveChild(childNode);
				}

				// GetBufferSize only sets the stream's initial capacity; the stream is rewound so
				// the returned reader starts at the beginning of the saved document.
				MemoryStream memoryStream = new MemoryStream(GetBufferSize());
				document.Save(memoryStream);
				memoryStream.Seek(0, SeekOrigin.Begin);

				reader = System.Xml.XmlReader.Create(memoryStream);
				return reader;
			}

			protected virtual int GetBufferSize()
			{
				return 160000;
			}
		}
		#endregion
	}
}
