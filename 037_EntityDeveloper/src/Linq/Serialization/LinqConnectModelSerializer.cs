/*
 * Overrides LinqModelSerializer hooks to write and read the provider-specific parts of the mapping
 * XML. These parts are the provider attribute, table-per-type join columns, complex types,
 * many-to-many link tables, and id generators, including the custom IsDbGenerated flag. Writers
 * branch on serializeMode. Model output carries designer data such as namespace, access,
 * documentation and extended attributes, while XmlMapping output uses namespace-qualified type
 * names. Readers that walk child elements return when they reach their matching end tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntityDeveloper.Linq;
using System.Xml;
using EntityDeveloper.Serialization;
using EntityDeveloper;

namespace EntityDeveloper.Linq.Serialization
{
	public class LinqConnectModelSerializer : LinqModelSerializer
	{
		public LinqConnectModelSerializer() : base()
		{ 
		}
		
		/// <summary>
		/// Writes the Provider attribute as "ClassName, Assembly" only when the model has a vendor.
		/// Extended is written only in Model mode.
		/// </summary>
		protected override void WriteDatabaseExtras(XmlTextWriter writer)
		{
			if (Services.GetVendor(base.Model) != null)
			{
				writer.WriteAttributeString("Provider", string.Format("{0}, {1}", Services.GetVendor(base.Model).LinqConnectClassName, Services.GetVendor(base.Model).LinqConnectClassAssembly));
			}
			if (this.serializeMode == LinqModelSerializerMode.Model)
			{
				writer.WriteAttributeString("Extended", "true");
			}
		}
		
		protected override string DefaultBaseClass
		{
			get
			{
				return "Devart.Data.Linq.DataContext";
			}
		}
			
		/// <summary>
		/// Namespace and XmlMappingNamespace return the same URI, so model and mapping output share
		/// one namespace.
		/// </summary>
		protected override string Namespace
		{
			get
			{
				return "http://schemas.devart.com/linqconnect/mapping";
			}
		}
		
		protected override string XmlMappingNamespace
		{
			get
			{
				return "http://schemas.devart.com/linqconnect/mapping";
			}
		}
		
		/// <summary>
		/// Requires cls.BaseInheritance to be a LinqConnectInheritance. Writes one
		/// InheritanceColumn child per mapping, in list order.
		/// </summary>
		protected override void SaveDerivedTypeAttrebuteTPT(XmlTextWriter writer, EntityDeveloper.Linq.LinqClass cls)
		{
			writer.WriteAttributeString("TableName", cls.Source);

			LinqConnectInheritance inheritance = cls.BaseInheritance as LinqConnectInheritance;
			for (int i = 0; i < inheritance.TPTColumnMappings.Count; i++)
			{
				this.SaveInheritanceColumn(writer, inheritance.TPTColumnMappings[i]);
			}
		}
		
		/// <summary>
		/// BaseName holds the Source of the mapped base property. LoadInheritanceColumn uses it to
		/// find that property again.
		/// </summary>
		protected virtual void SaveInheritanceColumn(XmlTextWriter writer, InheritanceColumnMapping inheritanceColumnMapping)
		{
			writer.WriteStartElement("InheritanceColumn");
			writer.WriteAttributeString("ThisName", inheritanceColumnMapping.ThisJoinColumn);
			writer.WriteAttributeString("BaseName", inheritanceColumnMapping.BaseJoinProperty.Source);
			writer.WriteEndElement();
		}
		
		protected override void SaveComplexType(XmlTextWriter writer, EntityDeveloper.Linq.LinqComplexType typeObj)
		{
			writer.WriteStartElement("Type");
			// XmlMapping needs the full name. Model keeps the short name and writes the namespace
			// as a separate attribute.
			if (this.serializeMode == LinqModelSerializerMode.XmlMapping)
			{
				writer.WriteAttributeString("Name", EntityDeveloper.BaseClass.GetFullName(typeObj.Name, typeObj.NamespaceUsed, ""));
			}
			else
			{
				writer.WriteAttributeString("Name", typeObj.Name);
			}
			if (this.serializeMode == LinqModelSerializerMode.Model)
			{
				if (!string.IsNullOrEmpty(typeObj.Namespace))
				{
					writer.WriteAttributeString("Namespace", "http://devart.com/schemas/EntityDeveloper/1.0", typeObj.Namespace);
				}
				// Public access is left unwritten; any other access is written as Internal.
				if (typeObj.Access != ClassAccess.Public)
				{
					writer.WriteAttributeString("AccessModifier", "Internal");
				}
				this.WriteExtendedAttributes(writer, typeObj);	
				this.WriteDocumentationIfNeeded(writer, typeObj.Documentation);
				base.SaveModelObjectAttributes(writer, typeObj);
			}
			// Properties are written in both modes.
			foreach (LinqProperty property in typeObj.Properties)
			{
				this.SaveProperty(writer, property, null);
			}

			writer.WriteEndElement();
		}
		
		protected override void SaveComplexTypeReturnTypeMethod(XmlTextWriter writer, EntityDeveloper.Linq.LinqComplexType complexType)
		{
			writer.WriteStartElement("ElementType");
			if (this.serializeMode == LinqModelSerializerMode.XmlMapping)
			{
				writer.WriteAttributeString("Type", EntityDeveloper.BaseClass.GetFullName(complexType.Name, complexType.NamespaceUsed, ""));
			}
			else
			{
				writer.WriteAttributeString("Type", complexType.ToString());
			}
			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Joins each side's link columns with commas, so columns A and B give "A,B".
		/// LoadManyToManyAssociationAttribute splits them back on ','. Both relation properties and
		/// the association must be LinqConnect types.
		/// </summary>
		protected override void WriteManyToManyAssociationAttributes(XmlTextWriter writer, EntityDeveloper.Linq.LinqRelationProperty relationProperty)
		{
			EntityDeveloper.Linq.LinqConnectRelationProperty linqConnectRelationProperty = relationProperty as EntityDeveloper.Linq.LinqConnectRelationProperty;
			writer.WriteAttributeString("LinkTableName", (relationProperty.Association as EntityDeveloper.Linq.LinqConnectAssociation).JoinTable);
			
			string linkThisKey = string.Empty;
			int i;
			for (i = 0; i < linqConnectRelationProperty.LinkColumns.Count; i++)
			{
				if (i > 0)
				{
					linkThisKey += ",";
				}
				linkThisKey += linqConnectRelationProperty.LinkColumns[i];
			}
			
			writer.WriteAttributeString("LinkThisKey", linkThisKey);
			
			string linkOtherKey = string.Empty;
			for (i = 0; i < (linqConnectRelationProperty.OppositeRelationProperty as EntityDeveloper.Linq.LinqConnectRelationProperty).LinkColumns.Count; i++)
			{
				if (i > 0)
				{
					linkOtherKey += ",";
				}
				linkOtherKey += (linqConnectRelationProperty.OppositeRelationProperty as EntityDeveloper.Linq.LinqConnectRelationProperty).LinkColumns[i];
			}
			
			writer.WriteAttributeString("LinkOtherKey", linkOtherKey);
		}
		
		protected override void SaveCutomIdGeneratorAttributes(XmlWriter writer, IdGenerator generator)
		{
			base.SaveCutomIdGeneratorAttributes(writer, generator);
			// bool.ToString writes "True" or "False", which bool.Parse accepts on load.
			writer.WriteAttributeString("IsDbGenerated", (generator as EntityDeveloper.Linq.LinqConnectCustomGenerator).IsDbGenerated.ToString());
		}
		
		/// <summary>
		/// Returns null without reading further unless the reader is on a Generator element. An
		/// unknown Name, including a missing one, produces a custom generator that takes its type
		/// from Class.
		/// </summary>
		protected override IdGenerator LoadIdGenerator(XmlReader rdr)
		{
			if (rdr.Name == "Generator")
			{
				string name = rdr.GetAttribute("Name");
				string className = rdr.GetAttribute("Class");
				IdGenerator generator;
				switch (name)
				{
					case "Identity":
						generator = new IdentityGenerator();
						break;
					case "Sequence":
						generator = new EntityDeveloper.Linq.LinqConnectSequenceGenerator();
						break;
					case "TableHiLo":
						generator = new EntityDeveloper.Linq.LinqConnectTableHiLoGenerator();
						break;
					case "SequenceHiLo":
						generator = new SequenceHiLoGenerator();
						break;
					case "Guid":
						generator = new GuidGenerator();
						break;
					default:
						generator = new EntityDeveloper.Linq.LinqConnectCustomGenerator();
						(generator as CustomGenerator).Class = className;
						string isDbGenerated = rdr.GetAttribute("IsDbGenerated");
						// An absent or empty IsDbGenerated attribute leaves the generator's
						// default of false.
						if (!string.IsNullOrEmpty(isDbGenerated))
						{
							(generator as EntityDeveloper.Linq.LinqConnectCustomGenerator).IsDbGenerated = bool.Parse(isDbGenerated);
						}
						break;
				}
				// A self-closing element has no children; reading on would consume the elements
				// that follow it.
				if (rdr.IsEmptyElement)
				{
					return generator;
				}
				// Each named GeneratorParameter child is assigned through the Parameters indexer,
				// replacing constructor defaults such as the sequence generator's "True". The
				// method returns at the closing Generator tag.
				while (rdr.Read())
				{
					if (rdr.NodeType == XmlNodeType.Element)
					{
						if (rdr.Name == "GeneratorParameter")
						{
							string paramName = rdr.GetAttribute("Name");
							string paramValue = rdr.GetAttribute("Value");
							if (!string.IsNullOrEmpty(paramName))
							{
								generator.Parameters[paramName] = paramValue;
							}
						}
					}
					else if (rdr.NodeType == XmlNodeType.EndElement)
					{
						if (rdr.Name == "Generator")
						{
							return generator;
						}
					}
				}
			}
			// Also reached if the input ends before the closing Generator tag, in which case the
			// partly built generator is dropped.
			return null;
		}

		protected override EntityDeveloper.Linq.LinqComplexType LoadComplexType(XmlTextReader rdr, List<KeyValuePair<string, LinqProperty>> complexTypePropertyFixUp, List<KeyValuePair<string, LinqProperty>> enumTypePropertyFixUp)
		{
			var complexType = new EntityDeveloper.Linq.LinqComplexType();
			complexType.IntitializeModel(Model);

			this.ReadAttributes(rdr, delegate
			{
				switch (rdr.Name)
				{
					case "Name":
						complexType.Name = rdr.Value;
						break;
					case "Member":
						// Member fills the name only while it is still empty, so a non-empty Name
						// wins over Member in either order.
						if (string.IsNullOrEmpty(complexType.Name))
						{
							complexType.Name = rdr.Value;
						}
						break;
					case "AccessModifier":
						// Enum.Parse throws on text that is not a ClassAccess member.
						complexType.Access = (ClassAccess)Enum.Parse(typeof(ClassAccess), rdr.Value);
						break;
					default:
						// Namespace counts only in the designer namespace; any other unrecognized
						// attribute goes to ReadExtendedAttribute.
						if (rdr.LocalName == "Namespace" && rdr.NamespaceURI == "http://devart.com/schemas/EntityDeveloper/1.0")
						{
							if (!string.IsNullOrEmpty(rdr.Value))
							{
								complexType.Namespace = rdr.Value;
							}
						}
						else
						{
							this.ReadExtendedAttribute(rdr, complexType);
						}
						break;
				}
			});

			if (rdr.IsEmptyElement)
			{
				return complexType;
			}
			while (rdr.Read())
			{
				switch (rdr.NodeType)
				{
					case XmlNodeType.Element:
						if (rdr.Name == "Documentation")
						{
							this.ReadDocumentation(rdr, complexType.Documentation);
						}
						
						if (rdr.LocalName == "Attribute" && rdr.NamespaceURI.Equals("http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
						{
							this.LoadModelObjectAttribute(rdr, complexType);
						}                        

						if (rdr.Name == "Column")
						{
							LinqProperty prop = null;
							// Each Column child becomes a property of the complex type, loaded
							// with a fresh, empty list of specific mappings.
							this.LoadProperty(rdr, complexType, complexTypePropertyFixUp, enumTypePropertyFixUp, new List<LinqPropertyDeserializerSpecificMapping>(), ref prop);
						}
						break;
					case XmlNodeType.EndElement:
						if (rdr.Name == "Type")
						{
							return complexType;
						}
						break;
				}
			}
			return complexType;
		}
		
		/// <summary>
		/// Returning true tells the caller the attribute was consumed. LinkOtherKey writes into the
		/// opposite relation property, which must already be set. Splitting an empty value gives a
		/// list with one empty entry.
		/// </summary>
		protected override bool LoadManyToManyAssociationAttribute(XmlTextReader rdr, LinqRelationProperty relationProperty)
		{
			switch (rdr.Name)
			{
				case "LinkTableName":
					(relationProperty.Association as LinqConnectAssociation).JoinTable = rdr.Value;
					return true;
				case "LinkThisKey":
					(relationProperty as LinqConnectRelationProperty).LinkColumns = new List<string>(rdr.Value.Split(new char[] { ',' }));
					return true;
				case "LinkOtherKey":
					(relationProperty.OppositeRelationProperty as LinqConnectRelationProperty).LinkColumns = new List<string>(rdr.Value.Split(new char[] { ',' }));
					return true;
			}
			return false;
		}

		protected override bool IsTPTInheritance(XmlTextReader rdr)
		{
			// Table-per-type is detected by the presence of a TableName attribute, even if it is
			// empty.
			if (rdr.GetAttribute("TableName") != null)
			{
				return true;
			}
			return false;
		}

		protected override void ProcessTPTInheritanceTags(XmlTextReader rdr, LinqInheritance inheritance, List<LinqInheritance> inheritances)
		{
			if (rdr.Name == "InheritanceColumn")
			{
				LoadInheritanceColumn(rdr, inheritance as LinqConnectInheritance, inheritances);
			}
		}

		/// <summary>
		/// The base class is that of the first entry in inheritances when the list has any,
		/// otherwise the inheritance's own BaseClass. The match is the first LinqConnectProperty
		/// whose Source equals BaseName. With no match, or an empty BaseName, the column is
		/// dropped. A missing ThisName becomes empty.
		/// </summary>
		private void LoadInheritanceColumn(XmlTextReader rdr, LinqConnectInheritance inheritance, List<LinqInheritance> inheritances)
		{
			string thisName = rdr.GetAttribute("ThisName");
			string baseName = rdr.GetAttribute("BaseName");

			LinqConnectProperty baseProperty = null;
			Class baseClass = inheritances.Count > 0 ? inheritances[0].BaseClass : inheritance.BaseClass;
			if (!string.IsNullOrEmpty(baseName) && baseClass != null)
			{
				baseProperty = baseClass.Properties.OfType<LinqConnectProperty>().FirstOrDefault(p => p.Source == baseName);
			}

			if (baseProperty != null)
			{
				inheritance.TPTColumnMappings.Add(new InheritanceColumnMapping(baseProperty, (thisName != null) ? thisName : string.Empty));
			}
		}
		
		/// <summary>
		/// Provider and Extended are accepted and ignored on load; returning true marks them as
		/// handled.
		/// </summary>
		protected override bool ReadDatabaseExtraAttribute(XmlTextReader rdr)
		{
			if (rdr.LocalName == "Provider")
			{
				return true;
			}
		
			if (rdr.LocalName == "Extended")
			{
				return true;
			}
		
			return false;
		}
	}
}
