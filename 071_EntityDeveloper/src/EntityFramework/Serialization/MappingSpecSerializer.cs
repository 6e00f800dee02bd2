/*
 * Reads and writes the conceptual-to-storage mapping section of an Edmx model. On load, Parse
 * reads forward through an XmlTextReader, checks the Mapping and EntityContainerMapping headers
 * against the context model, and hands each EntitySetMapping, AssociationSetMapping and
 * FunctionImportMapping element to a sub-parser. Each sub-parser resolves names against the
 * conceptual classes, storage entities and storage functions already loaded, and attaches table,
 * column, condition and function mappings to those objects. All sub-parsers share the inherited
 * reader and read through their own closing tag, so Parse resumes at the next sibling. Save writes
 * the same structure back in a fixed order: entity sets, then association sets, then function
 * imports.
 */
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.EntityFramework.Mapping;
using EntityDeveloper.Storage;
using EntityDeveloper.Mapping;

using StorageParameter = EntityDeveloper.EntityFramework.Storage.StorageParameter;
using StorageFunction = EntityDeveloper.EntityFramework.Storage.StorageFunction;
using StorageEntity = EntityDeveloper.EntityFramework.Storage.StorageEntity;
using StorageColumn = EntityDeveloper.EntityFramework.Storage.StorageColumn;

namespace EntityDeveloper.EntityFramework.Serialization
{
	/// <summary>
	/// The reader, writer and edmx fields, the error template properties and the validation markers
	/// used below all come from EdmFile.
	/// </summary>
	public class MappingSpecSerializer : EdmFile
	{
		public const string Extension = ".msl";
		private const string XmlNsMsl = "MSL";
		private const string MslParsingFailedMessage = "MSL parsing failed";
		/// <summary>
		/// Used only by Parse to wrap failures that are not EdmException; {0} is the reader's
		/// current line and {1} is the inner exception's message.
		/// </summary>
		private const string MslParsingFailedTemplate = "MSL parsing failed at line #{0} with message: '{1}'";
		/// <summary>
		/// Parse rejects a Mapping element whose Space attribute has any other value, and Save
		/// writes this value back.
		/// </summary>
		private const string MappingSpace = "C-S";
		/// <summary>
		/// Raised by ParseConditionMapping when a Condition has neither attribute; the companion
		/// message covers the case where both are present, and each takes only the line number.
		/// </summary>
		private const string MslErrorIsNullAndValueError = "MSL parsing failed: There are not attributes 'IsNull' and 'Value' in the tag 'Condition' at line #{0}.";
		private const string MslErrorBothIsNullAndValueError = "MSL parsing failed: One valid attribute expected, but simultaneous usage of attributes 'IsNull' and 'Value' found at line #{0}.";

		/// <summary>
		/// Both fields are taken from edmx.Context in the constructor, so storageModel starts as
		/// the same object as model.StorageModel; lookups below use either one.
		/// </summary>
		private EntityStorageModel storageModel;
		private EntityContextModel model;

		/// <summary>
		/// Leaves every field unset; instances that parse or save are built through the Edmx
		/// constructor.
		/// </summary>
		private MappingSpecSerializer()
		{
		}

		/// <summary>
		/// Binds the serializer to one Edmx and caches its context, which every lookup in Parse and
		/// Save depends on. It also fills the inherited error templates with mapping-specific text.
		/// </summary>
		public MappingSpecSerializer(Edmx edmx)
		{
			this.edmx = edmx;
			model = edmx.Context;
			storageModel = edmx.Context.StorageModel;

			// Placeholder order matters to every string.Format call below. For example,
			// AttributeMissingError takes the attribute, then the tag, then the line, and
			// UnexpectedAttributeValueFoundError takes the attribute, tag, value and line.
			AttributeMissingError = "MSL parsing failed: The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.";
			UnwantedTagError = "MSL parsing failed: The unexpected tag '{0}' found at line #{1}.";
			UnexpectedTagFoundError = "MSL parsing failed: The tag '{0}' waiting, but tag '{1}' found at line #{2}.";
			ClosingTagWaitingError = "MSL parsing failed: The closing tag '{0}' waiting, but tag '{1}' found at line #{2}.";
			UnexpectedClosingTagFoundError = "MSL parsing failed: The tag '{0}' waiting, but closing tag '{1}' found at line #{2}.";
			UnexpectedAttributeValueFoundError = "MSL parsing failed: The attribute '{0}' of tag '{1}' has an unexpected value '{2}' at line #{3}.";
			WaitingButAttributeValueFoundError = "MSL parsing failed: Waiting for value '{0}' of attribute '{1}' but unexpected value '{2}' found at line #{3}.";
		}

		/// <summary>
		/// Expects the reader to be positioned on the element that wraps the mapping. It stops at
		/// the closing edmx:Mappings tag or at the end of input.
		/// </summary>
		protected override void Parse(XmlTextReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			// An empty wrapper element has no children and no end tag, so no mappings are read and
			// the reader is not stored.
			if (reader.IsEmptyElement)
			{
				return;
			}

			// Every sub-parser reads from this shared reader and consumes through its own end tag,
			// so this loop never sees their child elements.
			this.reader = reader;
			try
			{
				// Only Element and EndElement nodes are acted on. Text, whitespace and elements
				// this loop does not name are skipped rather than rejected.
				while (reader.Read())
				{
					string localName = reader.Name;

					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							if (localName == "Mapping")
							{
								string attr = reader.GetAttribute("Space");
								if (string.IsNullOrEmpty(attr))
									throw new EdmException(string.Format(AttributeMissingError, "Space", "Mapping", reader.LineNumber));
								// For example, Space="C-S" passes, while any other non-empty value
								// raises UnexpectedAttributeValueFoundError with that value and
								// the line.
								if (attr != MappingSpecSerializer.MappingSpace)
								{
									throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "Space", "Mapping", attr, reader.LineNumber));
								}
							}
							else if (localName == "EntityContainerMapping")
							{
								string attr = reader.GetAttribute("StorageEntityContainer");
								if (string.IsNullOrEmpty(attr))
									throw new EdmException(string.Format(AttributeMissingError, "StorageEntityContainer", "EntityContainerMapping", reader.LineNumber));
								// Both container names must equal those of the loaded models. The
								// message shows model.StorageModel.Name, or model.Name for the
								// conceptual side, as the expected value.
								if (attr != model.StorageModel.EntityContainer)
								{
									throw new EdmException(string.Format(WaitingButAttributeValueFoundError, model.StorageModel.Name, "StorageEntityContainer", attr, reader.LineNumber));
								}
								attr = reader.GetAttribute("CdmEntityContainer");
								if (string.IsNullOrEmpty(attr))
									throw new EdmException(string.Format(AttributeMissingError, "CdmEntityContainer", "EntityContainerMapping", reader.LineNumber));
								if (attr != model.EntityContainerName)
								{
									throw new EdmException(string.Format(WaitingButAttributeValueFoundError, model.Name, "CdmEntityContainer", attr, reader.LineNumber));
								}
							}
							else if (localName == "EntitySetMapping")
							{
								// ParseEntitySetMapping returns once the EntitySetMapping end tag
								// is consumed. FixDerivedClasses then removes column mappings that
								// TPH-derived classes repeat from their bases, undoing the base
								// columns that Save writes into derived fragments.
								Class entityClass = ParseEntitySetMapping();
								FixDerivedClasses((EntityClass)entityClass);
							}
							else if (localName == "AssociationSetMapping")
							{
								ParseAssociationSetMapping();
							}
							else if (localName == "FunctionImportMapping")
							{
								ParseFunctionImportMapping();
							}
							break;
						case XmlNodeType.EndElement:
							// NameMatches handles the prefixed end tag. Returning here leaves the
							// reader on the closing edmx:Mappings, so the caller continues after
							// it.
							if (EdmxNames.NameMatches(localName, "edmx:Mappings"))
								return;
							break;
					}
				}
			}
			catch (EdmException)
			{
				// EdmException passes through unchanged so that its message keeps the line where
				// the sub-parser failed.
				throw;
			}
			catch (Exception ex)
			{
				// Any other failure, such as an XmlException, a bool.Parse or Enum.Parse error, or
				// the InvalidOperationException thrown by First or by the stack check, is wrapped
				// with the current line and keeps the original as its inner exception.
				throw new EdmException(string.Format(MslParsingFailedTemplate, reader.LineNumber, ex.Message), ex);
			}
		}

		/// <summary>
		/// Recurses depth-first, so descendants are pruned before entityClass itself. Each
		/// descendant is therefore compared against its parent's list before that list is pruned.
		/// Example: TPH root A maps Id; B derives from A and maps Id and Name; after the call, B
		/// keeps only Name.
		/// </summary>
		private void FixDerivedClasses(EntityClass entityClass)
		{
			foreach (EntityClass subEntityClass in entityClass.DerivedClasses)
			{
				FixDerivedClasses(subEntityClass);
			}

			// Only classes whose direct base uses TPH are pruned, since only in TPH does a derived
			// class share its base's table columns.
			if ((entityClass.BaseClass != null) && (entityClass.BaseClass.InheritanceType == InheritanceType.TPH))
			{
				foreach (TableMapping tableMapping in entityClass.ClassMapping.TableMappings)
				{
					if (tableMapping.ColumnMappings.Count > 0)
					{
						// Walks backwards so that Remove does not shift items still to be visited.
						for (int i = tableMapping.ColumnMappings.Count - 1; i >= 0; --i)
						{
							ColumnMapping columnMapping = tableMapping.ColumnMappings[i];
							if (FoundPropertyInBaseClassMapping(entityClass, columnMapping.Property))
							{
								tableMapping.ColumnMappings.Remove(columnMapping);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Climbs BaseClass while each ancestor is TPH and returns true as soon as any ancestor's
		/// table mapping maps the same Property object, compared by reference. The climb stops at
		/// the first non-TPH ancestor, so mappings above a TPT or TPC level never count.
		/// </summary>
		private bool FoundPropertyInBaseClassMapping(EntityClass entityClass, Property parentProperty)
		{
			EntityClass baseClass = (EntityClass)entityClass.BaseClass;
			while ((baseClass != null) && (baseClass.InheritanceType == InheritanceType.TPH))
			{
				foreach (TableMapping tableMapping in baseClass.ClassMapping.TableMappings)
				{
					foreach (ColumnMapping columnMapping in tableMapping.ColumnMappings)
					{
						if (columnMapping.Property == parentProperty)
						{
							return true;
						}
					}
				}
				baseClass = (EntityClass)baseClass.BaseClass;
			}
			return false;
		}

		/// <summary>
		/// The reader is on an EntitySetMapping start tag. The set's class is resolved, then child
		/// elements are read until the matching end tag, which is where the class is returned.
		/// Local variables carry state across siblings: queryViewClass is the type of the open
		/// EntityTypeMapping, and mappingFragment and storageEntity describe the open
		/// MappingFragment.
		/// </summary>
		private EntityClass ParseEntitySetMapping()
		{
			string entitySet = reader.GetAttribute("Name");
			if (string.IsNullOrEmpty(entitySet))
				throw new EdmException(string.Format(AttributeMissingError, "Name", "EntitySetMapping", reader.LineNumber));

			// Matches on EntitySet first and falls back to the class Name. FirstOrDefault makes
			// the first match in model.Classes win when several classes share a set name.
			EntityClass entityClass = model.Classes.FirstOrDefault(item => (((EntityClass)item).EntitySet == entitySet)) as EntityClass;
			if (entityClass == null)
			{
				entityClass = model.Classes.FirstOrDefault(item => (((EntityClass)item).Name == entitySet)) as EntityClass;
			}
			if (entityClass == null)
				throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "Name", "EntitySetMapping", entitySet, reader.LineNumber));

			StorageEntity storageEntity = null;
			EntityClass queryViewClass = null;
			EntityClassMapping entityClassMapping = null;
			EntityTableMapping mappingFragment = null;

			// typeNameClasses is a stack whose top is the scope in which property names are
			// resolved: the EntityTypeMapping class, with one complex type pushed per open
			// ComplexProperty. complexProperties holds the matching ComplexProperty path, which
			// becomes each column mapping's ParentProperties.
			List<BaseClass> typeNameClasses = new List<BaseClass>();
			List<Property> complexProperties = new List<Property>();

			bool isQueryViewType = false;
			EntityClass queryViewType = null;

			// Caches class mappings by unwrapped type name. A second EntityTypeMapping for the
			// same type, as Save writes for modification functions, reuses the cached mapping and
			// does not push the class again.
			Dictionary<string, EntityClassMapping> typeNameMappings = new Dictionary<string, EntityClassMapping>();

			// Both flags change only when the first EntityTypeMapping of this set is read.
			bool firstEntityTypeMapping = true;
			bool firstMappingFragment = true;

			// EntitySetMapping may carry TypeName and StoreEntitySet itself in place of one
			// EntityTypeMapping and one MappingFragment. The type must be parsed first because
			// ParseMappingFragment needs queryViewClass, and both are read while the reader is
			// still on this element.
			if (!string.IsNullOrEmpty(reader.GetAttribute("TypeName")))
			{
				ParseEntityTypeMapping(ref firstEntityTypeMapping, ref firstMappingFragment, typeNameMappings, ref queryViewClass, ref entityClassMapping, typeNameClasses);
			}

			if (!string.IsNullOrEmpty(reader.GetAttribute("StoreEntitySet")))
			{
				ParseMappingFragment(queryViewClass, ref mappingFragment, ref storageEntity);
			}

			while (reader.Read())
			{
				string localName = reader.Name;

				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						// The text node that follows is stored as this type's QueryView. Without
						// TypeName the view belongs to the set's class; with TypeName, the
						// unwrapped name is matched against class names.
						if (localName == "QueryView")
						{
							isQueryViewType = true;
							string typeName = reader.GetAttribute("TypeName");
							if (string.IsNullOrEmpty(typeName))
							{
								queryViewType = entityClass;
							}
							else
							{
								string typeType = edmx.Csdl.Schema.UnwrapIsTypeOf(typeName);
								queryViewType = null;
								foreach (EntityClass item in model.Classes)
								{
									if (item.Name == typeType)
									{
										queryViewType = item;
										break;
									}
								}
								if (queryViewType == null)
									throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "TypeName", "QueryView", typeName, reader.LineNumber));
							}
						}
						else if (localName == "EntityTypeMapping")
						{
							ParseEntityTypeMapping(ref firstEntityTypeMapping, ref firstMappingFragment, typeNameMappings, ref queryViewClass, ref entityClassMapping, typeNameClasses);
						}
						else if (localName == "MappingFragment")
						{
							// Opens the fragment. If it targets a storage entity other than the
							// one GetDefaultStorageEntity gives for the set's class, and it
							// belongs to a different type, the set's class, its base and the
							// fragment type's base are switched to TPT. Example: Person maps to
							// People and an Employee fragment maps to Employees, giving TPT. TPC
							// classes are left unchanged.
							ParseMappingFragment(queryViewClass, ref mappingFragment, ref storageEntity);
							// Table Per Type inheritance detection
							if ((entityClass.InheritanceType != InheritanceType.TPC) && (entityClass != queryViewClass)
								&& storageEntity != null && entityClass.ClassMapping.GetDefaultStorageEntity() != null
								&& entityClass.ClassMapping.GetDefaultStorageEntity() != storageEntity)
							{
								entityClass.InheritanceType = InheritanceType.TPT;
								if (entityClass.BaseClass != null)
								{
									entityClass.BaseClass.InheritanceType = InheritanceType.TPT;
								}
								if (queryViewClass.BaseClass != null)
								{
									queryViewClass.BaseClass.InheritanceType = InheritanceType.TPT;
								}
							}
						}
						else if (localName == "ComplexProperty")
						{
							// ComplexProperty, ScalarProperty and Condition are valid only inside
							// an open fragment; storageEntity is null outside one because the
							// MappingFragment end tag resets it.
							if (storageEntity == null)
								throw new EdmException(string.Format(UnexpectedTagFoundError, "MappingFragment", "ComplexProperty", reader.LineNumber));
							ParseComplexProperty(typeNameClasses, complexProperties);
						}
						else if (localName == "ScalarProperty")
						{
							if (storageEntity == null)
								throw new EdmException(string.Format(UnexpectedTagFoundError, "MappingFragment", "ScalarProperty", reader.LineNumber));
							// The top of typeNameClasses is passed as the parent scope. When it is
							// a ComplexType, the name is resolved in that type and
							// complexProperties becomes the path; otherwise the name is resolved
							// in queryViewClass.
							ColumnMapping columnMapping = ParseScalarProperty(storageEntity, queryViewClass, firstMappingFragment, typeNameClasses.Count > 0 ? typeNameClasses[typeNameClasses.Count - 1] : null, complexProperties);
							if (columnMapping != null)
							{
								mappingFragment.ColumnMappings.Add(columnMapping);
							}
						}
						else if (localName == "Condition")
						{
							if (storageEntity == null)
								throw new EdmException(string.Format(UnexpectedTagFoundError, "MappingFragment", "Condition", reader.LineNumber));
							ConditionMapping condition = ParseConditionMapping(storageEntity, false);
							mappingFragment.Conditions.Add(condition);
						}
						else if (localName == "ModificationFunctionMapping")
						{
							ParseConceptualEntityMethodMapping(queryViewClass);
						}
						break;
					case XmlNodeType.Text:
						// Only the first text node after a QueryView start tag is taken, because
						// the flag and the target are cleared at once.
						if (isQueryViewType)
						{
							isQueryViewType = false;
							queryViewType.ClassMapping.QueryView = reader.Value;
							queryViewType = null;
						}
						break;
					case XmlNodeType.EndElement:
						if (localName == "QueryView")
						{
						}
						else if (localName == "EntityTypeMapping")
						{
							// The class being closed must be on top of the stack; an unclosed
							// ComplexProperty would sit above it. When the stack is empty, IndexOf
							// returns -1 and Count - 1 is also -1, so the check passes. A failure
							// throws InvalidOperationException, which Parse wraps with the line.
							if (typeNameClasses.IndexOf(queryViewClass) != typeNameClasses.Count - 1)
							{
								throw new System.InvalidOperationException();
							}
							typeNameClasses.Remove(queryViewClass);
							queryViewClass = null;
						}
						else if (localName == "ComplexProperty")
						{
							// Pops what ParseComplexProperty pushed. An empty <ComplexProperty/>
							// produces no EndElement node, which is why pushes happen only for
							// non-empty elements.
							typeNameClasses.RemoveAt(typeNameClasses.Count - 1);
							complexProperties.RemoveAt(complexProperties.Count - 1);
						}
						else if (localName == "MappingFragment")
						{
							// A fragment is added to its type's TableMappings only at its end tag,
							// after all its ScalarProperty and Condition children have been
							// collected.
							entityClassMapping.TableMappings.Add(mappingFragment);
							storageEntity = null;
						}
						else if (localName == "EntitySetMapping")
						{
							// A fragment given inline on EntitySetMapping has no closing
							// MappingFragment tag, so it is committed here.
							if (storageEntity != null)
							{
								// The inline fragment is added to entityClassMapping, which at
								// this point still holds the mapping chosen by the inline
								// TypeName.
								entityClassMapping.TableMappings.Add(mappingFragment);
								storageEntity = null;
							}
							return entityClass;
						}
						break;
				}
			}
			return entityClass;
		}

		/// <summary>
		/// Requires an active type. StoreEntitySet is matched against storage EntitySet first and
		/// then against Name. The new EntityTableMapping is returned through the ref parameter and
		/// is not yet added to any class mapping.
		/// </summary>
		private void ParseMappingFragment(EntityClass queryViewClass, ref EntityTableMapping mappingFragment, ref StorageEntity storageEntity)
		{
			if (queryViewClass == null)
				throw new EdmException(string.Format(UnexpectedTagFoundError, "EntityTypeMapping", "MappingFragment", reader.LineNumber));

			string entitySetName = reader.GetAttribute("StoreEntitySet");
			if (string.IsNullOrEmpty(entitySetName))
				throw new EdmException(string.Format(AttributeMissingError, "StoreEntitySet", "MappingFragment", reader.LineNumber));

			storageEntity = model.StorageModel.Entities.FirstOrDefault(item => (((StorageEntity)item).EntitySet == entitySetName)) as StorageEntity;
			if (storageEntity == null)
			{
				storageEntity = model.StorageModel.Entities.FirstOrDefault(item => (((StorageEntity)item).Name == entitySetName)) as StorageEntity;
			}
			if (storageEntity == null)
				throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "StoreEntitySet", "MappingFragment", entitySetName, reader.LineNumber));

			mappingFragment = new EntityTableMapping(queryViewClass, storageEntity);
		}

		/// <summary>
		/// TypeName may be written in IsTypeOf form. Lookups use the unwrapped name, while the
		/// wrapped form only matters for the first-fragment flag. Both queryViewClass and
		/// entityClassMapping are returned through ref parameters.
		/// </summary>
		private void ParseEntityTypeMapping(ref bool firstEntityTypeMapping, ref bool firstMappingFragment, Dictionary<string, EntityClassMapping> typeNameMappings, ref EntityClass queryViewClass, ref EntityClassMapping entityClassMapping, List<BaseClass> typeNameClasses)
		{
			string typeName = reader.GetAttribute("TypeName");
			if (string.IsNullOrEmpty(typeName))
				throw new EdmException(string.Format(AttributeMissingError, "TypeName", "EntityTypeMapping", reader.LineNumber));
			string typeNameType = edmx.Csdl.Schema.UnwrapIsTypeOf(typeName);

			if (firstEntityTypeMapping)
			{
				firstEntityTypeMapping = false;
				// The first EntityTypeMapping decides firstMappingFragment. When Schema.IsTypeOfWrapped is false
				// for the type name, the class's BaseType decides instead, so a derived class
				// counts as true.
				firstMappingFragment = edmx.Csdl.Schema.IsTypeOfWrapped(typeName);

				if (!firstMappingFragment)
				{
					foreach (EntityClass entityClass in model.Classes)
					{
						if (entityClass.Name == typeNameType)
						{
							firstMappingFragment = entityClass.BaseType != null;
							break;
						}
					}
				}
			}

			// On a repeat visit the cached mapping and its class become current, and the stack is
			// left as it is.
			if (typeNameMappings.ContainsKey(typeNameType))
			{
				entityClassMapping = typeNameMappings[typeNameType];
				queryViewClass = entityClassMapping.MappingClass;
				return;
			}
			else
			{
				queryViewClass = null;
				foreach (EntityClass item in model.Classes)
				{
					if (item.Name == typeNameType)
					{
						queryViewClass = item;
						break;
					}
				}
				if (queryViewClass == null)
					throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "TypeName", "EntityTypeMapping", typeName, reader.LineNumber));
				// The class's own ClassMapping is filled in place. Fragments are appended to
				// whatever TableMappings it already holds.
				entityClassMapping = queryViewClass.ClassMapping;
				typeNameMappings.Add(typeNameType, entityClassMapping);
				typeNameClasses.Add(queryViewClass);
			}
		}

		/// <summary>
		/// Searches the class's own Properties, then BaseProperties, and returns the first name
		/// match, or null when neither list has one.
		/// </summary>
		private EntityProperty FindProperty(EntityClass entityClass, string name)
		{
			foreach (EntityProperty item in entityClass.Properties)
			{
				if (item.Name == name)
				{
					return item;
				}
			}
			foreach (EntityProperty item in entityClass.BaseProperties)
			{
				if (item.Name == name)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Shared by entity fragments and modification function mappings, whose callers pass their
		/// own scope stack and path. Name is resolved in the top scope's Properties, then, if the
		/// top is a Class, in AllProperties. The complex type comes from TypeName, unqualified and
		/// matched against model.ComplexTypes, or else from the property's own Type.
		/// </summary>
		private void ParseComplexProperty(List<BaseClass> typeNameClasses, List<Property> complexProperties)
		{
			string propertyName = reader.GetAttribute("Name");
			if (string.IsNullOrEmpty(propertyName))
				throw new EdmException(string.Format(AttributeMissingError, "Name", "ComplexProperty", reader.LineNumber));

			Property complexProperty = null;
			foreach (Property complexColProperty in typeNameClasses[typeNameClasses.Count - 1].Properties)
			{
				if (complexColProperty.Name == propertyName)
				{
					complexProperty = complexColProperty;
					break;
				}
			}
			if (complexProperty == null)
			{
				Class classObj = typeNameClasses[typeNameClasses.Count - 1] as Class;
				if (classObj != null)
				{
					foreach (Property classProperty in classObj.AllProperties)
					{
						if (classProperty.Name == propertyName)
						{
							complexProperty = classProperty;
							break;
						}
					}
				}
			}
			if (complexProperty == null)
				throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "Name", "ComplexProperty", propertyName, reader.LineNumber));

			// Pushes happen only for non-empty elements because XmlReader reports no EndElement
			// for an empty one, and the caller pops at that end tag. Keeping pushes and pops
			// paired keeps both stacks in step.
			if (!reader.IsEmptyElement)
				complexProperties.Add(complexProperty);

			string typeName = reader.GetAttribute("TypeName");
			ComplexType complexType = null;
			if (!string.IsNullOrEmpty(typeName))
			{
				string complexTypeName = edmx.Csdl.Schema.Unqualify(typeName);
				foreach (ComplexType complexColType in model.ComplexTypes)
				{
					if (complexColType.Name == complexTypeName)
					{
						complexType = complexColType;
						break;
					}
				}
			}
			else
			{
				complexType = complexProperty.Type as ComplexType;
			}

			// typeName is null in this message when the attribute was absent and the property's
			// Type was not a ComplexType.
			if (complexType == null)
				throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "TypeName", "ComplexProperty", typeName, reader.LineNumber));

			if (!reader.IsEmptyElement)
				typeNameClasses.Add(complexType);
		}

		/// <summary>
		/// Reads an association's ModificationFunctionMapping children until the matching end tag.
		/// InsertFunction or DeleteFunction selects the association's function mapping and binds
		/// the storage function. Each EndProperty then picks an association end, and each
		/// ScalarProperty under it binds a property of that end's class to a function parameter.
		/// </summary>
		private void ParseEntityAssociationFunctionMapping(EntityAssociation association)
		{
			EntityAssociationFunctionMapping functionMapping = null;
			StorageFunction function = null;
			int endCount = 0;
			RelationProperty relationProperty = null;

			while (reader.Read())
			{
				string localName = reader.Name;

				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (localName == "InsertFunction" || localName == "DeleteFunction")
						{
							string functionName = reader.GetAttribute("FunctionName");
							if (string.IsNullOrEmpty(functionName))
								throw new EdmException(string.Format(AttributeMissingError, "FunctionName", reader.Name, reader.LineNumber));
							string storageFunctionName = edmx.Ssdl.Schema.Unqualify(functionName);

							// The SSDL schema strips the namespace, and the first storage function
							// with that bare name is used.
							function = storageModel.Functions.FirstOrDefault(item => item.Name == storageFunctionName) as StorageFunction;
							if (function == null)
								throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "FunctionName", reader.Name, functionName, reader.LineNumber));

							string parameterName = reader.GetAttribute("RowsAffectedParameter");
							StorageParameter parameter = null;
							if (!string.IsNullOrEmpty(parameterName))
								parameter = function.Parameters.FirstOrDefault(item => (item.Name == parameterName)) as StorageParameter;

							if (localName == "InsertFunction")
							{
								functionMapping = association.InsertFunctionMapping;
							}
							if (localName == "DeleteFunction")
							{
								functionMapping = association.DeleteFunctionMapping;
							}

							// RebuildArgumentMappings runs after Function is assigned, so argument
							// entries exist for the ScalarProperty bindings below. endCount is
							// reset so that each function may list two ends.
							endCount = 0;
							functionMapping.Function = function;
							functionMapping.RebuildArgumentMappings();
							functionMapping.RowsAffectedParameter = parameter;
						}
						else if (localName == "EndProperty")
						{
							if (functionMapping == null)
								throw new EdmException(string.Format(UnexpectedTagFoundError, "InsertFunction//DeleteFunction", reader.Name, reader.LineNumber));

							// An association has two ends, so a third EndProperty under one
							// function is rejected.
							if (endCount >= 2)
								throw new EdmException(string.Format(ClosingTagWaitingError, "AssociationSetMapping//InsertFunction", "EndProperty", reader.LineNumber));
							endCount++;

							string endName = reader.GetAttribute("Name");
							if (string.IsNullOrEmpty(endName))
								throw new EdmException(string.Format(AttributeMissingError, "Name", "EndProperty", reader.LineNumber));

							// The end is matched by end Name, then by the end class's Name, and
							// last by position: the first EndProperty maps to Parent and the
							// second to Child. Example: endCount is 2 and nothing matches, giving
							// Child. The lookup starts from the null left by the previous
							// EndProperty end tag.
							if (association.Parent.Name == endName)
								relationProperty = association.Parent;
							else if (association.Child.Name == endName)
								relationProperty = association.Child;
							if (relationProperty == null)
							{
								if (association.Parent.RelationClass.Name == endName)
									relationProperty = association.Parent;
								else if (association.Child.RelationClass.Name == endName)
									relationProperty = association.Child;
							}
							if (relationProperty == null)
							{
								if (endCount == 1)
									relationProperty = association.Parent;
								else
									relationProperty = association.Child;
							}
						}
						else if (localName == "ScalarProperty")
						{
							if (functionMapping == null)
								throw new EdmException(string.Format(UnexpectedTagFoundError, "InsertFunction//UpdateFunction//DeleteFunction", reader.Name, reader.LineNumber));

							if (relationProperty == null)
								throw new EdmException(string.Format(UnexpectedTagFoundError, "InsertFunction//UpdateFunction//EndProperty", "ScalarProperty", reader.LineNumber));

							string propertyName = reader.GetAttribute("Name");
							if (string.IsNullOrEmpty(propertyName))
								throw new EdmException(string.Format(AttributeMissingError, "Name", "ScalarProperty", reader.LineNumber));

							// The property is looked up in AllProperties of the chosen end's
							// class, so inherited properties can be bound too.
							Property property = ((Class)relationProperty.RelationClass).AllProperties.FirstOrDefault(item => (item.Name == propertyName));
							if (property == null)
								throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "Name", reader.Name, propertyName, reader.LineNumber));

							string parameterName = reader.GetAttribute("ParameterName");
							if (string.IsNullOrEmpty(parameterName))
								throw new EdmException(string.Format(AttributeMissingError, "ParameterName", "ScalarProperty", reader.LineNumber));

							StorageParameter parameter = function.Parameters.FirstOrDefault(item => (item.Name == parameterName)) as StorageParameter;
							if (parameter == null)
								throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "ParameterName", reader.Name, parameterName, reader.LineNumber));

							// Only the argument entry whose Parameter is the named parameter
							// receives the property and end. Each ScalarProperty binds one
							// argument.
							foreach (EntityFuctionMappingArgument argumentMapping in functionMapping.ArgumentMappings)
							{
								if (argumentMapping.Parameter == parameter)
								{
									argumentMapping.Property = property;
									argumentMapping.RelationProperty = relationProperty;
									break;
								}
							}
						}
						break;
					case XmlNodeType.EndElement:
						if (localName == "InsertFunction" || localName == "DeleteFunction")
						{
							functionMapping = null;
						}
						else if (localName == "EndProperty")
						{
							relationProperty = null;
						}
						else if (localName == "ModificationFunctionMapping")
						{
							return;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Reads an entity's ModificationFunctionMapping until the matching end tag. When
		/// queryViewClass is null, every child element is ignored. complexProperties is a scope
		/// stack seeded with the class, and complexParentProperties is the path; both are passed to
		/// ParseComplexProperty in the same roles as in fragments.
		/// </summary>
		private void ParseConceptualEntityMethodMapping(EntityClass queryViewClass)
		{
			EntityClassMethodMapping methodMapping = null;
			StorageFunction function = null;
			List<BaseClass> complexProperties = new List<BaseClass>();
			complexProperties.Add(queryViewClass);
			List<Property> complexParentProperties = new List<Property>();

			RelationProperty relationProperty = null;

			while (reader.Read())
			{
				string localName = reader.Name;

				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (queryViewClass == null)
						{
						}
						else if (localName == "InsertFunction" || localName == "UpdateFunction" || localName == "DeleteFunction")
						{
							string functionName = reader.GetAttribute("FunctionName");
							if (string.IsNullOrEmpty(functionName))
								throw new EdmException(string.Format(AttributeMissingError, "FunctionName", reader.Name, reader.LineNumber));
							string storageFunctionName = edmx.Ssdl.Schema.Unqualify(functionName);

							function = null;
							foreach (StorageFunction storageFunction in storageModel.Functions)
							{
								if (storageFunction.Name == storageFunctionName)
								{
									function = storageFunction;
									break;
								}
							}
							if (function == null)
								throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "FunctionName", reader.Name, functionName, reader.LineNumber));

							string parameterName = reader.GetAttribute("RowsAffectedParameter");
							StorageParameter parameter = null;
							if (!string.IsNullOrEmpty(parameterName))
							{
								foreach (StorageParameter storageParameter in function.Parameters)
								{
									if (storageParameter.Name == parameterName)
									{
										parameter = storageParameter;
										break;
									}
								}
							}

							if (localName == "InsertFunction")
							{
								methodMapping = queryViewClass.InsertMethodMapping;
							}
							if (localName == "UpdateFunction")
							{
								methodMapping = queryViewClass.UpdateMethodMapping;
							}
							if (localName == "DeleteFunction")
							{
								methodMapping = queryViewClass.DeleteMethodMapping;
							}
							// Function is assigned before InitializeArguments so that the
							// arguments are built for this function. ResultBindings is cleared so
							// that reading again does not add duplicates.
							methodMapping.Function = function;
							methodMapping.InitializeArguments();
							methodMapping.RowsAffectedParameter = parameter;
							methodMapping.ResultBindings.Clear();
						}
						else
						{
							if (localName == "AssociationEnd")
							{
								if (methodMapping == null)
									throw new EdmException(string.Format(UnexpectedTagFoundError, "InsertFunction//UpdateFunction//DeleteFunction", reader.Name, reader.LineNumber));

								string associationSetName = reader.GetAttribute("AssociationSet");
								if (string.IsNullOrEmpty(associationSetName))
									throw new EdmException(string.Format(AttributeMissingError, "AssociationSet", "AssociationEnd", reader.LineNumber));

								string fromEndName = reader.GetAttribute("From");
								if (string.IsNullOrEmpty(fromEndName))
									throw new EdmException(string.Format(AttributeMissingError, "From", "AssociationEnd", reader.LineNumber));

								string toEndName = reader.GetAttribute("To");
								if (string.IsNullOrEmpty(toEndName))
									throw new EdmException(string.Format(AttributeMissingError, "To", "AssociationEnd", reader.LineNumber));

								// First throws InvalidOperationException when no relation property
								// of the class has this association set, an opposite end named
								// From and its own name equal to To; Parse wraps that with the
								// line. Save writes exactly these three attributes.
								relationProperty = queryViewClass.RelationProperties.First(item => (
											(((EntityAssociation)item.Association).AssociationSet == associationSetName)
										&&	(item.OppositeRelationProperty.Name == fromEndName) && (item.Name == toEndName)));
							}

							if (localName == "ScalarProperty")
							{
								if (methodMapping == null)
									throw new EdmException(string.Format(UnexpectedTagFoundError, "InsertFunction//UpdateFunction//DeleteFunction", reader.Name, reader.LineNumber));

								string propertyName = reader.GetAttribute("Name");
								if (string.IsNullOrEmpty(propertyName))
									throw new EdmException(string.Format(AttributeMissingError, "Name", "ScalarProperty", reader.LineNumber));

								Property property = null;
								// The top of the stack is queryViewClass, or the innermost open
								// complex type.
								BaseClass complexTypeObj = complexProperties[complexProperties.Count - 1];
								// Outside an AssociationEnd, the name is tried in the innermost
								// complex type first and then in the class, including base
								// properties. Inside an AssociationEnd, it is looked up in the
								// class at the To end.
								if (relationProperty == null)
								{
									if (complexTypeObj != null && complexTypeObj is ComplexType)
									{
										foreach (Property complexProperty in complexTypeObj.Properties)
										{
											if (complexProperty.Name == propertyName)
											{
												property = complexProperty;
												break;
											}
										}
									}
									if (property == null)
									{
										property = FindProperty(queryViewClass, propertyName);
									}
								}
								else
								{
									property = FindProperty((EntityClass)relationProperty.RelationClass, propertyName);
								}
								if (property == null)
									throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "Name", reader.Name, propertyName, reader.LineNumber));

								string parameterName = reader.GetAttribute("ParameterName");
								if (string.IsNullOrEmpty(parameterName))
									throw new EdmException(string.Format(AttributeMissingError, "ParameterName", "ScalarProperty", reader.LineNumber));

								StorageParameter parameter = null;
								foreach (StorageParameter storageParameter in function.Parameters)
								{
									if (storageParameter.Name == parameterName)
									{
										parameter = storageParameter;
										break;
									}
								}
								if (parameter == null)
									throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "ParameterName", reader.Name, parameterName, reader.LineNumber));

								string strVersion = reader.GetAttribute("Version");
								RowVersion version = RowVersion.Current;
								if (!string.IsNullOrEmpty(strVersion))
								{
									// The Version text must name a RowVersion member, matched
									// case-sensitively, or Enum.Parse throws ArgumentException,
									// which Parse wraps. Without the attribute, Current is used.
									version = (RowVersion)Enum.Parse(typeof(RowVersion), strVersion);
								}

								foreach (EntityFuctionMappingArgument argumentMapping in methodMapping.ArgumentMappings)
								{
									if (argumentMapping.Parameter == parameter)
									{
										argumentMapping.Property = property;
										argumentMapping.RowVersion = version;
										// Arguments in a complex scope receive the current
										// ComplexProperty path, while association arguments
										// receive the end instead. The path is appended to
										// ParentProperties, not assigned.
										if (relationProperty == null)
										{
											if (complexTypeObj != null && complexTypeObj is ComplexType)
											{
												foreach (Property complexProperty in complexParentProperties)
												{
													argumentMapping.ParentProperties.Add(complexProperty);
												}
											}
										}
										else
										{
											argumentMapping.RelationProperty = relationProperty;
										}
										break;
									}
								}
							}
							else if (localName == "ResultBinding")
							{
								if (methodMapping == null)
									throw new EdmException(string.Format(UnexpectedTagFoundError, "InsertFunction//UpdateFunction//DeleteFunction", reader.Name, reader.LineNumber));

								string propertyName = reader.GetAttribute("Name");
								if (string.IsNullOrEmpty(propertyName))
									throw new EdmException(string.Format(AttributeMissingError, "Name", "ScalarProperty", reader.LineNumber));

								// Result bindings are resolved only against the class and its base
								// properties, never against a complex scope.
								EntityProperty entityProperty = FindProperty(queryViewClass, propertyName);
								if (entityProperty == null)
									throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "Name", reader.Name, propertyName, reader.LineNumber));

								string columnName = reader.GetAttribute("ColumnName");
								if (string.IsNullOrEmpty(columnName))
									throw new EdmException(string.Format(AttributeMissingError, "ColumnName", "ScalarProperty", reader.LineNumber));

								EntityClassMethodMappingResult result = new EntityClassMethodMappingResult(columnName, entityProperty);
								methodMapping.ResultBindings.Add(result);
							}
							else if (localName == "ComplexProperty")
							{
								if (methodMapping == null)
									throw new EdmException(string.Format(UnexpectedTagFoundError, "InsertFunction//UpdateFunction//DeleteFunction", reader.Name, reader.LineNumber));

								ParseComplexProperty(complexProperties, complexParentProperties);
							}
						}
						break;
					case XmlNodeType.EndElement:
						if (localName == "InsertFunction"
							|| localName == "DeleteFunction"
							|| localName == "UpdateFunction")
						{
							methodMapping = null;
						}
						else if (localName == "AssociationEnd")
						{
							relationProperty = null;
						}
						else if (localName == "ComplexProperty")
						{
							// Pops in step with ParseComplexProperty's pushes; the class seeded at
							// the bottom of the stack stays.
							complexProperties.RemoveAt(complexProperties.Count - 1);
							complexParentProperties.RemoveAt(complexParentProperties.Count - 1);
						}
						else if (localName == "ModificationFunctionMapping")
						{
							return;
						}
						break;
				}
			}
		}

		/// <summary>
		/// The association is found among the CSDL AssociationPrototypes whose Description equals
		/// the unqualified TypeName. Its storage entity comes from StoreEntitySet and is stored on
		/// the mapping and on both roles, and is null when the attribute is absent. Children are
		/// then read until the AssociationSetMapping end tag.
		/// </summary>
		private void ParseAssociationSetMapping()
		{
			string typeName = reader.GetAttribute("TypeName");
			if (string.IsNullOrEmpty(typeName))
				throw new EdmException(string.Format(AttributeMissingError, "TypeName", "AssociationSetMapping", reader.LineNumber));
			typeName = edmx.Csdl.Schema.Unqualify(typeName);

			AssociationDescriptor associationPrototype = null;
			foreach (AssociationDescriptor associationPrototypeItem in this.edmx.Csdl.AssociationPrototypes)
			{
				if (typeName == associationPrototypeItem.Description)
				{
					associationPrototype = associationPrototypeItem;
					break;
				}
			}

			if (associationPrototype == null)
				throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "TypeName", "AssociationSetMapping", typeName, reader.LineNumber));

			EntityAssociation association = associationPrototype.Association;

			StorageEntity storageEntity = null;
			// True when StoreEntitySet is absent. Any child other than QueryView then raises an
			// error, so such a set must be defined by a QueryView, and the first QueryView clears
			// the flag.
			bool needStoreEntity = false;
			string needStoreEntityEquals = string.Empty;

			string storeEntitySetName = reader.GetAttribute("StoreEntitySet");
			if (string.IsNullOrEmpty(storeEntitySetName))
				needStoreEntity = true;
			else
			{
				needStoreEntityEquals = string.Format(AttributeMissingError, "StoreEntitySet", "AssociationSetMapping", reader.LineNumber);
				// As with fragments, storage EntitySet is tried first and then Name.
				storageEntity = model.StorageModel.Entities.FirstOrDefault(item => (((StorageEntity)item).EntitySet == storeEntitySetName)) as StorageEntity;
				if (storageEntity == null)
				{
					storageEntity = model.StorageModel.Entities.FirstOrDefault(item => (((StorageEntity)item).Name == storeEntitySetName)) as StorageEntity;
				}
				if (storageEntity == null)
					throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "StoreEntitySet", "AssociationSetMapping", storeEntitySetName, reader.LineNumber));
			}
			// Only the presence of this CSDL association-set entry matters: it allows an
			// EndProperty to be matched by role name.
			ArtifactInfo? associationSet = edmx.Csdl.associationSets.FirstOrDefault(item => (item.FirstText == association.AssociationSet));
			EntityAssociationMapping associationMapping = association.AssociationMapping;
			associationMapping.MappingEntity = storageEntity;
			associationMapping.Parent.StorageEntity = storageEntity;
			associationMapping.Child.StorageEntity = storageEntity;

			// Holds the end chosen by the open EndProperty; the EndProperty end tag clears it, so
			// a ScalarProperty outside an end is rejected.
			EntityRelationProperty relationProperty = null;
			int end_count = 0;

			bool isQueryViewType = false;
			while (reader.Read())
			{
				string localName = reader.Name;

				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (localName == "QueryView")
						{
							needStoreEntity = false;
							isQueryViewType = true;
						}
						else
						{
							if (needStoreEntity)
								throw new EdmException(needStoreEntityEquals);

							if (localName == "EndProperty")
							{
								if (isQueryViewType)
									throw new EdmException(string.Format(UnwantedTagError, "EndProperty", reader.LineNumber));

								if (end_count >= 2)
									throw new EdmException(string.Format(ClosingTagWaitingError, "AssociationSetMapping", "EndProperty", reader.LineNumber));
								end_count++;

								string endName = reader.GetAttribute("Name");
								if (string.IsNullOrEmpty(endName))
									throw new EdmException(string.Format(AttributeMissingError, "Name", "EndProperty", reader.LineNumber));

								// The end is matched in this order: end Name, role name (only when
								// the set entry was found), end class name, and last position,
								// where the first EndProperty maps to Parent and the second to
								// Child.
								if (association.Parent.Name == endName)
									relationProperty = association.Parent;
								else if (association.Child.Name == endName)
									relationProperty = association.Child;

								if (relationProperty == null && associationSet.HasValue)
								{
									if (association.Parent.RoleName == endName)
										relationProperty = association.Parent;
									else if (association.Child.RoleName == endName)
										relationProperty = association.Child;
								}

								if (relationProperty == null)
								{
									if (association.Parent.RelationClass.Name == endName)
										relationProperty = association.Parent;
									else if (association.Child.RelationClass.Name == endName)
										relationProperty = association.Child;
								}
								if (relationProperty == null)
								{
									if (end_count == 1)
										relationProperty = association.Parent;
									else
										relationProperty = association.Child;
								}
							}
							else if (localName == "ScalarProperty")
							{
								if (isQueryViewType)
									throw new EdmException(string.Format(UnwantedTagError, "ScalarProperty", reader.LineNumber));

								if (relationProperty == null)
									throw new EdmException(string.Format(UnexpectedTagFoundError, "EndProperty", "ScalarProperty", reader.LineNumber));

								// The column is resolved in the set's storage entity and the
								// property in the end's class, including base properties. Passing
								// false and null means complex scoping never applies to
								// association ends.
								ColumnMapping columnMapping = ParseScalarProperty(storageEntity, (EntityClass)relationProperty.RelationClass, false, null, null);

								// The mapping goes to whichever role mapping wraps the current
								// end, compared by reference.
								if (associationMapping.Parent.RelationProperty == relationProperty)
								{
									associationMapping.Parent.ColumnMappings.Add(columnMapping);
								}
								else if (associationMapping.Child.RelationProperty == relationProperty)
								{
									associationMapping.Child.ColumnMappings.Add(columnMapping);
								}
							}
							else if (localName == "Condition")
							{
								if (isQueryViewType)
									throw new EdmException(string.Format(UnwantedTagError, "Condition", reader.LineNumber));

								if (storageEntity == null)
									throw new EdmException(string.Format(UnexpectedTagFoundError, "MappingFragment", "Condition", reader.LineNumber));

								ConditionMapping condition = ParseConditionMapping(storageEntity, true);
								associationMapping.Conditions.Add(condition);
							}
							else if (localName == "ModificationFunctionMapping")
							{
								// If the function mapping fails, both the insert and delete
								// mappings lose their function and arguments before the exception
								// propagates, so the association keeps no partial binding.
								try
								{
									ParseEntityAssociationFunctionMapping(association);
								}
								catch
								{
									association.InsertFunctionMapping.Function = null;
									association.InsertFunctionMapping.ArgumentMappings.Clear();
									association.DeleteFunctionMapping.Function = null;
									association.DeleteFunctionMapping.ArgumentMappings.Clear();
									throw;
								}
							}
						}

						break;
					case XmlNodeType.Text:
						if (isQueryViewType && !needStoreEntity)
						{
							needStoreEntity = false;
							association.AssociationMapping.QueryView = reader.Value;
						}
						break;
					case XmlNodeType.EndElement:
						if (localName == "QueryView")
						{
						}
						else if (localName == "EndProperty")
						{
							relationProperty = null;
						}
						else if (localName == "AssociationSetMapping")
						{
							// A table-mapped set must close with both ends listed; sets defined by
							// a QueryView are exempt. Example: StoreEntitySet is given with one
							// EndProperty, so end_count is 1 and the error is raised.
							if (!needStoreEntity && !isQueryViewType && end_count < 2)
								throw new EdmException(string.Format(UnexpectedClosingTagFoundError, "EndProperty", "AssociationSetMapping", reader.LineNumber));
							return;
						}
						break;
				}
			}
		}

		/// <summary>
		/// The column must match a storage column name exactly, and exactly one of IsNull and Value
		/// must be present; GetAttribute returns null only when an attribute is absent. Value gives
		/// Equal with the raw text. IsNull goes through bool.Parse, which is case-insensitive, to
		/// choose IsNull or IsNotNull; any other text throws FormatException, which Parse wraps.
		/// </summary>
		private ConditionMapping ParseConditionMapping(StorageEntity storageEntity, bool isAssociation)
		{
			ConditionMapping conditionMapping = new ConditionMapping();
			string columnName = reader.GetAttribute("ColumnName");
			if (string.IsNullOrEmpty(columnName))
				throw new EdmException(string.Format(AttributeMissingError, "ColumnName", "Condition", reader.LineNumber));

			StorageColumn column = null;
			foreach (StorageColumn storageColumn in storageEntity.Columns)
			{
				if (columnName == storageColumn.Name)
				{
					column = storageColumn;
					break;
				}
			}
			if (column == null)
				throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "ColumnName", "Condition", columnName, reader.LineNumber));

			conditionMapping.Column = column;

			string isNull = reader.GetAttribute("IsNull");
			string value = reader.GetAttribute("Value");

			if (isNull == null && value == null)
				throw new EdmException(string.Format(MslErrorIsNullAndValueError, reader.LineNumber));
			if (isNull != null && value != null)
				throw new EdmException(string.Format(MslErrorBothIsNullAndValueError, reader.LineNumber));
			if (value != null)
			{
				conditionMapping.ConditionType = MappingConditionType.Equal;
				conditionMapping.Value = value;
			}
			if (isNull != null)
			{
				if (bool.Parse(isNull))
				{
					conditionMapping.ConditionType = MappingConditionType.IsNull;
				}
				else
				{
					conditionMapping.ConditionType = MappingConditionType.IsNotNull;
				}
			}
			return conditionMapping;
		}

		/// <summary>
		/// Inside a complex scope, the name is looked up only among that complex type's Properties.
		/// Otherwise it is looked up in the class's own Properties, then in BaseProperties when a
		/// BaseType exists, and an error is raised if neither has it. The column is matched by
		/// exact name in the storage entity.
		/// </summary>
		private ColumnMapping ParseScalarProperty(StorageEntity storageEntity, EntityClass entityClass, bool firstMappingFragment, BaseClass parentProperty, List<Property> complexProperties)
		{
			string name = reader.GetAttribute("Name");
			if (string.IsNullOrEmpty(name))
				throw new EdmException(string.Format(AttributeMissingError, "Name", "ScalarProperty", reader.LineNumber));

			Property property = null;
			if ((parentProperty != null) && (parentProperty is ComplexType))
			{
				foreach (EntityProperty complexProperty in parentProperty.Properties)
				{
					if (name == complexProperty.Name)
					{
						property = complexProperty;
						break;
					}
				}
			}
			else
			{
				foreach (EntityProperty entityProperty in entityClass.Properties)
				{
					if (name == entityProperty.Name)
					{
						property = entityProperty;
						break;
					}
				}

				if (property == null)
				{
					if (entityClass.BaseType != null)
					{
						foreach (EntityProperty entityProperty in entityClass.BaseProperties)
						{
							if (name == entityProperty.Name)
							{
								property = entityProperty;
								break;
							}
						}
					}
					if (property == null)
						throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "Name", "ScalarProperty", name, reader.LineNumber));
				}
			}

			string columnName = reader.GetAttribute("ColumnName");
			if (string.IsNullOrEmpty(columnName))
				throw new EdmException(string.Format(AttributeMissingError, "ColumnName", "ScalarProperty", reader.LineNumber));

			StorageColumn column = null;
			foreach (StorageColumn storageColumn in storageEntity.Columns)
			{
				if (columnName == storageColumn.Name)
				{
					column = storageColumn;
					break;
				}
			}
			if (column == null)
				throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "ColumnName", "ScalarProperty", columnName, reader.LineNumber));

			ColumnMapping columnMapping = new ColumnMapping(column, property);
			// For complex scopes, the open ComplexProperty path is copied from outer to inner.
			// Example: City inside ComplexProperty Address gives ParentProperties [Address] with
			// property City.
			if ((parentProperty != null) && (parentProperty is ComplexType))
			{
				foreach (Property complexProperty in complexProperties)
				{
					columnMapping.ParentProperties.Add(complexProperty);
				}
			}
			return columnMapping;
		}

		/// <summary>
		/// Finds the method by FunctionImportName. The optional FunctionName is unqualified and
		/// becomes StorageProcedure. Column overrides are read only when
		/// IsResultTypeMappingDetailsEnabled is set and the element has children; otherwise those
		/// children are left to Parse's loop, which ignores them.
		/// </summary>
		private void ParseFunctionImportMapping()
		{
			string functionImportName = reader.GetAttribute("FunctionImportName");
			if (string.IsNullOrEmpty(functionImportName))
				throw new EdmException(string.Format(AttributeMissingError, "FunctionImportName", "FunctionImportMapping", reader.LineNumber));

			EntityMethod entityMethod = null;
			foreach (EntityMethod item in model.Methods)
			{
				if (item.Name == functionImportName)
				{
					entityMethod = item;
					break;
				}
			}
			if (entityMethod == null)
				throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "FunctionImportName", "FunctionImportMapping", functionImportName, reader.LineNumber));

			functionImportName = reader.GetAttribute("FunctionName");
			if (!string.IsNullOrEmpty(functionImportName))
			{
				functionImportName = edmx.Ssdl.Schema.Unqualify(functionImportName);
				StorageFunction storageFunction = null;
				foreach (StorageFunction item in storageModel.Functions)
				{
					if (item.Name == functionImportName)
					{
						storageFunction = item;
						break;
					}
				}
				if (storageFunction == null)
					throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "FunctionName", "FunctionImportMapping", functionImportName, reader.LineNumber));

				entityMethod.StorageProcedure = storageFunction;
			}

			if (entityMethod.IsResultTypeMappingDetailsEnabled)
			{
				if (!reader.IsEmptyElement)
				{
					BaseClass returnType = (BaseClass)entityMethod.ReturnType;
					while (reader.Read())
					{
						string localName = reader.Name;

						switch (reader.NodeType)
						{
							case XmlNodeType.Element:
								if (localName == "ScalarProperty")
								{
									string propertyName = reader.GetAttribute("Name");
									if (string.IsNullOrEmpty(propertyName))
										throw new EdmException(string.Format(AttributeMissingError, "Name", "ScalarProperty", reader.LineNumber));

									// Function methods return a complex type whose own Properties
									// are searched. Other methods return an entity class, searched
									// with FindProperty, which includes base properties.
									Property property = (entityMethod.MethodType == MethodType.Function) ? returnType.Properties.FirstOrDefault(item => item.Name == propertyName) : FindProperty((EntityClass)returnType, propertyName);

									if (property == null)
										throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "Name", "ScalarProperty", propertyName, reader.LineNumber));

									string columnName = reader.GetAttribute("ColumnName");
									if (string.IsNullOrEmpty(columnName))
										throw new EdmException(string.Format(AttributeMissingError, "ColumnName", "ScalarProperty", reader.LineNumber));

									// First throws when the result mapping has no entry for this
									// property, so the entries must already exist; the call
									// records the column for that entry.
									entityMethod.ResultTypeMapping.ResultPropertyMappings.First(item => item.Property == property).SetCustomPropertyMapping(columnName);
								}
								break;
							case XmlNodeType.EndElement:
								// Returning at the ResultMapping end leaves the
								// FunctionImportMapping end tag to Parse's loop, which does
								// nothing with it.
								if (localName == "FunctionImportMapping")
									return;
								if (localName == "ResultMapping")
									return;
								break;
						}
					}

				}

			}
		}

		/// <summary>
		/// Builds the serializer for this Edmx and fills the model through the instance Parse, then
		/// returns the serializer.
		/// </summary>
		public static MappingSpecSerializer Parse(Edmx edmx, XmlTextReader reader)
		{
			MappingSpecSerializer msl = new MappingSpecSerializer(edmx);
			msl.Parse(reader);
			return msl;
		}

		public override void Save(XmlTextWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			// Every Write method uses this inherited writer. The Mapping namespace is the Fifth
			// member of the version descriptor for the configured EntityFrameworkVersion.
			this.writer = writer;
			writer.WriteStartElement("Mapping", this.edmx.VersionDescriptors[this.edmx.Context.Settings.EntityFrameworkVersion].Fifth);
			writer.WriteAttributeString("Space", MappingSpace);

			writer.WriteStartElement("EntityContainerMapping");
			writer.WriteAttributeString("StorageEntityContainer", this.storageModel.EntityContainer);
			writer.WriteAttributeString("CdmEntityContainer", model.EntityContainerName);

			WriteEntitySetMapping();
			WriteAssociationSetMapping();
			WriteFunctionImportMapping();

			// Closes EntityContainerMapping first and then Mapping, in reverse order of opening.
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Only the three known condition types add an attribute. A Condition of any other type is
		/// written with ColumnName alone.
		/// </summary>
		private void WriteConditionMapping(ConditionMapping conditionMapping)
		{
			writer.WriteStartElement("Condition");
			writer.WriteAttributeString("ColumnName", conditionMapping.Column.Name);
			if (conditionMapping.ConditionType == MappingConditionType.Equal)
			{
				writer.WriteAttributeString("Value", conditionMapping.Value);
			}
			else if (conditionMapping.ConditionType == MappingConditionType.IsNull)
			{
				writer.WriteAttributeString("IsNull", "true");
			}
			else if (conditionMapping.ConditionType == MappingConditionType.IsNotNull)
			{
				writer.WriteAttributeString("IsNull", "false");
			}
			writer.WriteEndElement();
		}

		private void WriteColumnMapping(ColumnMapping columnMapping)
		{
			writer.WriteStartElement("ScalarProperty");
			writer.WriteAttributeString("Name", columnMapping.Property.Name);
			writer.WriteAttributeString("ColumnName", columnMapping.Column.Name);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Builds a partition tree from the flat list. The recursive writer emits each node's
		/// Items, then its Children, wrapping each non-root node in a ComplexProperty element.
		/// </summary>
		private void WriteComplexTypeColumnMapping(Collection<ColumnMapping> columnMappings)
		{
			ColumnMappingPartition complexColumnMapping = new ColumnMappingPartition(columnMappings);
			WriteComplexTypeColumnMapping(complexColumnMapping);
		}

		/// <summary>
		/// The root partition writes no tag. A non-root node writes its LastProperty's Name and the
		/// namespace-qualified text of its Type, which ParseComplexProperty unqualifies again.
		/// </summary>
		private void WriteComplexColumnMappingBeginTag(MappingPartition complexColumnMapping)
		{
			if (complexColumnMapping.IsRoot == false)
			{
				writer.WriteStartElement("ComplexProperty");
				writer.WriteAttributeString("Name", complexColumnMapping.LastProperty.Name);
				writer.WriteAttributeString("TypeName", edmx.Csdl.Schema.QualifyWithNamespace(complexColumnMapping.LastProperty.Type.ToString()));
			}
		}

		private void WriteComplexColumnMappingEndTag(MappingPartition complexColumnMapping)
		{
			if (complexColumnMapping.IsRoot == false)
			{
				writer.WriteEndElement();
			}
		}

		private void WriteComplexTypeColumnMapping(ColumnMappingPartition complexColumnMapping)
		{
			WriteComplexColumnMappingBeginTag(complexColumnMapping);
			foreach (ColumnMapping columnMapping in complexColumnMapping.Items)
			{
				WriteColumnMapping(columnMapping);
			}
			foreach (ColumnMappingPartition complexType in complexColumnMapping.Children)
			{
				WriteComplexTypeColumnMapping(complexType);
			}
			WriteComplexColumnMappingEndTag(complexColumnMapping);
		}

		/// <summary>
		/// Opens EntitySetMapping at most once per hierarchy. The ref flag records whether it was
		/// opened, so that the caller knows whether to close it and end validation marking.
		/// </summary>
		private void WriteEntitySetMapping(EntityClass entityClass, ref bool entitySetMappingStarted)
		{
			if (!entitySetMappingStarted)
			{
				writer.WriteStartElement("EntitySetMapping");
				base.MarkValidationStart(entityClass);
				writer.WriteAttributeString("Name", entityClass.EntitySet);
				entitySetMappingStarted = true;
			}
		}

		/// <summary>
		/// Writes up to three parts for mappingClass, then recurses into its direct subclasses. All
		/// parts share the EntitySetMapping of queryViewClass, the hierarchy's root. The set is
		/// opened by whichever part is written first, so a hierarchy that writes nothing produces
		/// no EntitySetMapping.
		/// </summary>
		private void WriteEntityTypeMapping(EntityClass queryViewClass, EntityClass mappingClass, ref bool firstMappingFragment)
		{
			bool queryViewEmpty = string.IsNullOrEmpty(mappingClass.ClassMapping.QueryView);
			// An abstract TPH class with subclasses gets no fragment of its own. A non-abstract
			// class under a TPH base always gets one. Example: abstract TPH Animal with subclass
			// Dog skips Animal's fragment, while Dog writes an EntityTypeMapping even with no
			// table mappings of its own.
			bool tablePerType = (mappingClass.InheritanceModifier == ClassInheritanceModifier.Abstract)
				&& (mappingClass.InheritanceType == InheritanceType.TPH) && (mappingClass.DerivedClasses.Count > 0);

			bool writeTypeOf = ((mappingClass.BaseClass != null) && (mappingClass.BaseClass.InheritanceType == InheritanceType.TPH)
				&& (mappingClass.InheritanceModifier != ClassInheritanceModifier.Abstract));
			bool writeMappingFragment = ((mappingClass.ClassMapping.TableMappings.Count > 0) && (tablePerType == false)) || (writeTypeOf);

			if (queryViewEmpty == false)
			{
				WriteEntitySetMapping(queryViewClass, ref firstMappingFragment);
				writer.WriteStartElement("QueryView");
				// TypeName is written only for a subclass's view. ParseEntitySetMapping assigns a
				// QueryView without TypeName to the set's class.
				if (queryViewClass != mappingClass)
				{
					writer.WriteAttributeString("TypeName", edmx.Csdl.Schema.QualifyWithNamespace(mappingClass.Name));
				}
				writer.WriteValue(mappingClass.ClassMapping.QueryView);
				writer.WriteEndElement();
			}

			if (writeMappingFragment)
			{
				WriteEntitySetMapping(queryViewClass, ref firstMappingFragment);
				writer.WriteStartElement("EntityTypeMapping");
				// Two different Schema helpers produce the TypeName: WrapInIsTypeOf for non-hierarchy
				// types and abstract leaves, QualifyWithNamespace otherwise. Which one is used must
				// match what ParseEntityTypeMapping expects on read.
				if (mappingClass.InheritanceType != InheritanceType.TPH || (mappingClass.InheritanceModifier == ClassInheritanceModifier.Abstract && mappingClass.DerivedClasses.Count == 0))
				{
					writer.WriteAttributeString("TypeName", edmx.Csdl.Schema.WrapInIsTypeOf(mappingClass.Name));
				}
				else
				{
					writer.WriteAttributeString("TypeName", edmx.Csdl.Schema.QualifyWithNamespace(mappingClass.Name));
				}
				foreach (EntityTableMapping tableMapping in mappingClass.ClassMapping.TableMappings)
				{
					writer.WriteStartElement("MappingFragment");
					writer.WriteAttributeString("StoreEntitySet", tableMapping.StorageEntity.EntitySet);
					Collection<ColumnMapping> baseMappings = null;
					// Under a TPH base, the inherited base columns for the same table are written
					// first in each fragment. On reading, FixDerivedClasses removes these
					// duplicates again.
					if ((mappingClass.BaseType != null) && (mappingClass.BaseType.InheritanceType == InheritanceType.TPH))
					{
						baseMappings = GetBaseColumnMappings(mappingClass.ClassMapping, tableMapping.StorageEntity);
						if ((baseMappings != null) && (baseMappings.Count > 0))
						{
							WriteComplexTypeColumnMapping(baseMappings);
						}
					}
					WriteComplexTypeColumnMapping(tableMapping.ColumnMappings);
					foreach (ConditionMapping conditionMapping in tableMapping.Conditions)
					{
						WriteConditionMapping(conditionMapping);
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}

			// Modification functions go into a separate EntityTypeMapping. On reading,
			// ParseEntityTypeMapping finds the type in typeNameMappings and reuses its class
			// mapping.
			if (EntityClassMethodMapping.HasModificationFunction(mappingClass))
			{
				WriteEntitySetMapping(queryViewClass, ref firstMappingFragment);

				writer.WriteStartElement("EntityTypeMapping");
				writer.WriteAttributeString("TypeName", edmx.Csdl.Schema.QualifyWithNamespace(mappingClass.Name));
				writer.WriteStartElement("ModificationFunctionMapping");
				WriteConceptualEntityMethodMapping(mappingClass.InsertMethodMapping);
				WriteConceptualEntityMethodMapping(mappingClass.UpdateMethodMapping);
				WriteConceptualEntityMethodMapping(mappingClass.DeleteMethodMapping);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}

			// Subclasses are found by scanning model.Classes for BaseType equal to mappingClass,
			// in model order, so output order follows the model's class order.
			foreach (EntityClass derivedClass in model.Classes)
			{
				if (derivedClass.BaseType == mappingClass)
				{
					WriteEntityTypeMapping(queryViewClass, derivedClass, ref firstMappingFragment);
				}
			}
		}

		/// <summary>
		/// Collects the column mappings of TPH ancestors, stopping at the first non-TPH one,
		/// without duplicates by reference. If any ancestor mapping lives in another table, an
		/// empty collection is returned. Example: the base maps Id in People; a fragment for People
		/// gets [Id], and a fragment for Employees gets nothing.
		/// </summary>
		public Collection<ColumnMapping> GetBaseColumnMappings(EntityClassMapping entityClassMapping, StorageEntity storageEntity)
		{
			Collection<ColumnMapping> columnMappings = new Collection<ColumnMapping>();
			EntityClass baseClass = entityClassMapping.MappingClass.BaseType;
			while ((baseClass != null) && (baseClass.InheritanceType == InheritanceType.TPH))
			{
				foreach (EntityTableMapping tableMapping in baseClass.ClassMapping.TableMappings)
				{
					foreach (ColumnMapping columnMapping in tableMapping.ColumnMappings)
					{
						if (!columnMappings.Contains(columnMapping))
						{
							if (storageEntity != tableMapping.StorageEntity)
							{
								return new Collection<ColumnMapping>();
							}
							columnMappings.Add(columnMapping);
						}
					}
				}
				baseClass = baseClass.BaseType;
			}
			return columnMappings;
		}

		/// <summary>
		/// Nothing is written when no function is bound. Behavior picks the element name, and the
		/// final WriteEndElement closes it. Arguments are written as a partition tree, and result
		/// bindings follow.
		/// </summary>
		private void WriteConceptualEntityMethodMapping(EntityClassMethodMapping methodMapping)
		{
			if (methodMapping.Function == null)
			{
				return;
			}
			switch (methodMapping.Behavior)
			{
				case ClassMethodMappingBehavior.Insert:
					writer.WriteStartElement("InsertFunction");
					break;
				case ClassMethodMappingBehavior.Update:
					writer.WriteStartElement("UpdateFunction");
					break;
				case ClassMethodMappingBehavior.Delete:
					writer.WriteStartElement("DeleteFunction");
					break;
			}
			writer.WriteAttributeString("FunctionName", edmx.Ssdl.Schema.QualifyWithNamespace(methodMapping.Function.Name));
			if (methodMapping.RowsAffectedParameter != null)
			{
				writer.WriteAttributeString("RowsAffectedParameter", methodMapping.RowsAffectedParameter.Name);
			}

			FunctionArgumentPartition complexParameter = new FunctionArgumentPartition(methodMapping.ArgumentMappings);
			WriteConceptualEntityMethodMappingComplexParameter(complexParameter, methodMapping.Behavior);
			
			ClassMethodPartition complexResult = new ClassMethodPartition(methodMapping.ResultBindings);
			WriteConceptualEntityMethodMappingComplexResult(complexResult);
			
			writer.WriteEndElement();
		}

		/// <summary>
		/// Insert or delete is recognised by reference comparison with the association's own
		/// mappings; any other mapping writes nothing. Both ends are always written, Parent then
		/// Child, each listing the arguments bound to it and named by end Name, which is the first
		/// thing the parser matches.
		/// </summary>
		private void WriteConceptualEntityAssociationFunctionMapping(EntityAssociationFunctionMapping entityAssociationFunctionMapping)
		{
			if (entityAssociationFunctionMapping.Function == null)
			{
				return;
			}
			if (entityAssociationFunctionMapping.Association.InsertFunctionMapping == entityAssociationFunctionMapping)
			{
				writer.WriteStartElement("InsertFunction");
			}
			else if (entityAssociationFunctionMapping.Association.DeleteFunctionMapping == entityAssociationFunctionMapping)
			{
				writer.WriteStartElement("DeleteFunction");
			}
			else
			{
				return;
			}
			writer.WriteAttributeString("FunctionName", edmx.Ssdl.Schema.QualifyWithNamespace(entityAssociationFunctionMapping.Function.Name));
			if (entityAssociationFunctionMapping.RowsAffectedParameter != null)
			{
				writer.WriteAttributeString("RowsAffectedParameter", entityAssociationFunctionMapping.RowsAffectedParameter.Name);
			}
			writer.WriteStartElement("EndProperty");
			writer.WriteAttributeString("Name", entityAssociationFunctionMapping.Association.Parent.Name);

			foreach (EntityFuctionMappingArgument entityFuctionMappingArgument in entityAssociationFunctionMapping.ArgumentMappings.Where(item => (item.RelationProperty == entityAssociationFunctionMapping.Association.Parent)))
			{
				writer.WriteStartElement("ScalarProperty");
				writer.WriteAttributeString("Name", entityFuctionMappingArgument.Property.Name);
				writer.WriteAttributeString("ParameterName", entityFuctionMappingArgument.Parameter.Name);
				writer.WriteEndElement();
			}
			
			writer.WriteEndElement();

			writer.WriteStartElement("EndProperty");
			writer.WriteAttributeString("Name", entityAssociationFunctionMapping.Association.Child.Name);
			
			foreach (EntityFuctionMappingArgument entityFuctionMappingArgument in entityAssociationFunctionMapping.ArgumentMappings.Where(item => (item.RelationProperty == entityAssociationFunctionMapping.Association.Child)))
			{
				writer.WriteStartElement("ScalarProperty");
				writer.WriteAttributeString("Name", entityFuctionMappingArgument.Property.Name);
				writer.WriteAttributeString("ParameterName", entityFuctionMappingArgument.Parameter.Name);
				writer.WriteEndElement();
			}
			
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		/// <summary>
		/// Arguments with no Property are skipped. Association-bound arguments are wrapped in
		/// AssociationEnd, with From set to the opposite end's name and To set to the end's name,
		/// matching the reader's First lookup. Version is written when it is not Current, and
		/// always for Update.
		/// </summary>
		private void WriteConceptualEntityMethodMappingComplexParameter(FunctionArgumentPartition complexParameter, ClassMethodMappingBehavior behavior)
		{
			WriteComplexColumnMappingBeginTag(complexParameter);

			foreach (EntityFuctionMappingArgument functionImportArgument in complexParameter.Items)
			{
				if (functionImportArgument.Property != null)
				{
					if (functionImportArgument.RelationProperty != null)
					{
						writer.WriteStartElement("AssociationEnd");
						writer.WriteAttributeString("AssociationSet", ((EntityAssociation)functionImportArgument.RelationProperty.Association).AssociationSet);
						writer.WriteAttributeString("From", functionImportArgument.RelationProperty.OppositeRelationProperty.Name);
						writer.WriteAttributeString("To", functionImportArgument.RelationProperty.Name);
					}
					writer.WriteStartElement("ScalarProperty");
					writer.WriteAttributeString("Name", functionImportArgument.Property.Name);
					writer.WriteAttributeString("ParameterName", functionImportArgument.Parameter.Name);
					if ((functionImportArgument.RowVersion != RowVersion.Current) || (behavior == ClassMethodMappingBehavior.Update))
						writer.WriteAttributeString("Version", functionImportArgument.RowVersion.ToString());
					writer.WriteEndElement();
					if (functionImportArgument.RelationProperty != null)
					{
						writer.WriteEndElement();
					}
				}
			}

			foreach (FunctionArgumentPartition complexColumnParameter in complexParameter.Children)
			{
				// Child partitions are written after this node's own arguments, each inside its
				// ComplexProperty.
				WriteConceptualEntityMethodMappingComplexParameter(complexColumnParameter, behavior); // recursion
			}
			WriteComplexColumnMappingEndTag(complexParameter);
		}

		/// <summary>
		/// Result bindings are supported only at the root. Any complex child throws
		/// EDApplicationException and aborts the save.
		/// </summary>
		private void WriteConceptualEntityMethodMappingComplexResult(ClassMethodPartition complexResult)
		{
			WriteComplexColumnMappingBeginTag(complexResult);
			foreach (EntityClassMethodMappingResult result in complexResult.Items)
			{
				writer.WriteStartElement("ResultBinding");
				writer.WriteAttributeString("Name", result.Property.Name);
				writer.WriteAttributeString("ColumnName", result.ColumnName);
				writer.WriteEndElement();
			}
			if (complexResult.Children.Count > 0)
			{
				throw new EDApplicationException("Complex types in Result Binding is not supported");
			}
			WriteComplexColumnMappingEndTag(complexResult);
		}

		/// <summary>
		/// Visits each root class (BaseType null) accepted by IsValidable. WriteEntityTypeMapping
		/// writes the whole hierarchy, and the flag comes back true only if an EntitySetMapping was
		/// opened, which is then closed here.
		/// </summary>
		private void WriteEntitySetMapping()
		{
			foreach (EntityClass entityClass in model.Classes)
			{
				if (base.IsValidable(entityClass) && (entityClass.BaseType == null))
				{
					bool firstMappingFragment = false;
					WriteEntityTypeMapping(entityClass, entityClass, ref firstMappingFragment);

					if (firstMappingFragment)
					{
						writer.WriteEndElement();
						MarkValidationEnd(entityClass);
					}
				}
			}
		}

		/// <summary>
		/// A set is written only when it has a mapping table or a QueryView. The QueryView takes
		/// precedence, and then no StoreEntitySet, ends or conditions are written.
		/// ModificationFunctionMapping appears when either the insert or the delete function is
		/// bound.
		/// </summary>
		private void WriteAssociationSetMapping()
		{
			foreach (EntityAssociation association in model.Associations)
			{
				if (base.IsValidable(association))
				{
					if ((association.AssociationMapping.MappingEntity != null) || (!string.IsNullOrEmpty(association.AssociationMapping.QueryView)))
					{
						writer.WriteStartElement("AssociationSetMapping");
						base.MarkValidationStart(association);
						writer.WriteAttributeString("Name", association.AssociationSet);
						writer.WriteAttributeString("TypeName", edmx.Csdl.Schema.QualifyWithNamespace(association.Name));
						if (!string.IsNullOrEmpty(association.AssociationMapping.QueryView))
						{
							writer.WriteStartElement("QueryView");
							writer.WriteValue(association.AssociationMapping.QueryView);
							writer.WriteEndElement();
						}
						else
						{
							// This attribute is written before any child element, because
							// XmlTextWriter accepts attributes only while the start tag is still
							// open.
							writer.WriteAttributeString("StoreEntitySet", association.AssociationMapping.MappingEntity.EntitySet);
							WriteRoleMapping(association.AssociationMapping.Parent);
							WriteRoleMapping(association.AssociationMapping.Child);
							foreach (ConditionMapping conditionMapping in association.AssociationMapping.Conditions)
							{
								WriteConditionMapping(conditionMapping);
							}
						}
						if ((association.InsertFunctionMapping.Function != null) || (association.DeleteFunctionMapping.Function != null))
						{
							writer.WriteStartElement("ModificationFunctionMapping");
							WriteConceptualEntityAssociationFunctionMapping(association.InsertFunctionMapping);
							WriteConceptualEntityAssociationFunctionMapping(association.DeleteFunctionMapping);
							writer.WriteEndElement();
						}
						writer.WriteEndElement();
						MarkValidationEnd(association);
					}
				}
			}
		}

		/// <summary>
		/// Ends are named by RelationProperty name, which ParseAssociationSetMapping tries first.
		/// </summary>
		private void WriteRoleMapping(RoleMapping roleMapping)
		{
			writer.WriteStartElement("EndProperty");
			writer.WriteAttributeString("Name", roleMapping.RelationProperty.Name);
			foreach (ColumnMapping columnMapping in roleMapping.ColumnMappings)
			{
				writer.WriteStartElement("ScalarProperty");
				writer.WriteAttributeString("Name", columnMapping.Property.Name);
				writer.WriteAttributeString("ColumnName", columnMapping.Column.Name);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Lists the end class's key properties, each paired with the storage column that
		/// GetStorageColumn finds in that class's table mappings.
		/// </summary>
		private void WriteAssociationProperty(EntityAssociation association, EntityRelationProperty relationProperty)
		{
			writer.WriteStartElement("EndProperty");
			writer.WriteAttributeString("Name", relationProperty.Name);
			foreach (Property property in ((EntityClass)relationProperty.RelationClass).EntityKey)
			{
				writer.WriteStartElement("ScalarProperty");
				writer.WriteAttributeString("Name", property.Name);
				StorageColumn storageColumn = GetStorageColumn(((EntityClass)relationProperty.RelationClass).ClassMapping, property);
				writer.WriteAttributeString("ColumnName", storageColumn.Name);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Scans the table mappings in order and returns the column of the first mapping whose
		/// Property is the given one, compared by reference. It throws EdmException when the class
		/// has no table mappings or none of them maps the property.
		/// </summary>
		private StorageColumn GetStorageColumn(EntityClassMapping entityClassMapping, Property property)
		{
			if (entityClassMapping.TableMappings.Count == 0)
			{
				throw new EdmException(string.Format("There are not table mappings for EntityClass '{0}'", entityClassMapping.MappingClass.Name));
			}
			foreach (TableMapping tableMapping in entityClassMapping.TableMappings)
			{
				foreach (ColumnMapping columnMapping in tableMapping.ColumnMappings)
				{
					if (columnMapping.Property == property)
					{
						return (StorageColumn)columnMapping.Column;
					}
				}
			}
			throw new EdmException(string.Format("Can't found column mapping for property '{0}' of EntityClass '{1}'", property.Name, entityClassMapping.MappingClass.Name));
		}

		private void WriteFunctionImportMapping()
		{
			// Only methods with a StorageProcedure get a FunctionImportMapping.
			foreach (EntityMethod entityMethod in model.Methods.Where(item => ((EntityMethod)item).StorageProcedure != null))
			{
				if (base.IsValidable(entityMethod))
				{
					writer.WriteStartElement("FunctionImportMapping");
					base.MarkValidationStart(entityMethod);

					writer.WriteAttributeString("FunctionImportName", entityMethod.Name);

					if (entityMethod.StorageProcedure != null)
					{
						writer.WriteAttributeString("FunctionName", edmx.Ssdl.Schema.QualifyWithNamespace(entityMethod.StorageProcedure.Name));
					}

					// ResultMapping is written only when the model descriptor supports it, the
					// method enables it, and at least one entry's Property name differs from its
					// Column. Only entries with a custom mapping then produce a ScalarProperty.
					// Procedures use EntityTypeMapping and other methods use ComplexTypeMapping,
					// matching how ParseFunctionImportMapping picks the property lookup.
					if (Services.GetModelDescriptor(model).GetMethodResultTypeMappingDetailsSupported(model) && entityMethod.IsResultTypeMappingDetailsEnabled)
					{
						if (entityMethod.ResultTypeMapping.ResultPropertyMappings.FirstOrDefault(item => item.Property.Name != item.Column) != null)
						{
							writer.WriteStartElement("ResultMapping");
							BaseClass returnType = (BaseClass)entityMethod.ReturnType;
							if (entityMethod.MethodType == MethodType.Procedure)
							{
								writer.WriteStartElement("EntityTypeMapping");
							}
							else
							{
								writer.WriteStartElement("ComplexTypeMapping");
							}
							writer.WriteAttributeString("TypeName", edmx.Csdl.Schema.QualifyWithNamespace(returnType.Name));

							foreach (MethodResultPropertyMapping result in entityMethod.ResultTypeMapping.ResultPropertyMappings)
							{
								if (!string.IsNullOrEmpty(result.GetCustomPropertyMapping()))
								{
									writer.WriteStartElement("ScalarProperty");
									writer.WriteAttributeString("Name", result.Property.Name);
									writer.WriteAttributeString("ColumnName", result.GetCustomPropertyMapping());
									writer.WriteEndElement();
								}
							}

							writer.WriteEndElement();
							writer.WriteEndElement();
						}
					}
					writer.WriteEndElement();
					MarkValidationEnd(entityMethod);
				}
			}
		}
	}
}
