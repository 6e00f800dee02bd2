/*
 * Builds a DataAccessContextModel from an XML model document and only loads; saving is refused.
 * LoadModel reads the XML once and hands the orm, ModelSettings and domainContext elements to
 * readers that create classes, properties, associations and settings. Anything that names a class
 * not yet loaded is parked in instance lists. After the stream ends, LoadXML resolves those lists
 * in a fixed order: inheritances, then relation classes, then key properties, then join-table
 * columns. The pending lists are per-instance state, so one instance must not run two loads at the
 * same time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Xml;
using EntityDeveloper.Common;
using EntityDeveloper.Common.Data;
using EntityDeveloper.DataAccess;
using EntityDeveloper.Mapping;
using EntityDeveloper.Serialization;

namespace EntityDeveloper.DataAccess.Serialization
{
	/// <summary>
	/// Deserializer that only reads. It fills the model held by the ModelSerializer base (Model)
	/// and walks the XML with the base helpers ReadNestedNodes, ReadAttributes and
	/// GetRequiredAttribute.
	/// </summary>
	public class RLinqModelDeserializer : ModelSerializer
	{
		public RLinqModelDeserializer()
		{
		}

		/// <summary>
		/// Settings go through a DataAccessModelSettingsSerializer bound to the current Model, so
		/// it writes into the same model this deserializer fills.
		/// </summary>
		protected override ModelSettingsSerializer CreateModelSettingsSerializer()
		{
			return new DataAccessModelSettingsSerializer(Model);
		}

		/// <summary>
		/// Writing back to this format is not offered; every call throws NotSupportedException.
		/// </summary>
		public override void SaveModel(Stream stream)
		{
			throw new NotSupportedException();
		}

		public override void LoadModel(Stream stream)
		{
			LoadXML(stream);
		}

		/// <summary>
		/// Message templates for ReadInheritance. The first slot takes the base class name as
		/// written and the second takes the derived class name.
		/// </summary>
		private const string CannotFindBaseClass = "Base class '{0}' not found for '{1}' class.";
		private const string ClassHasNoBase = "Base class is not specified for '{0}' class.";
		/// <summary>
		/// Placeholder prefix for a key column whose target field is not named. The reference
		/// reader appends a 1-based counter, as in "default pk1", and LoadXML later turns that
		/// counter back into the Nth primary-key property of the related class.
		/// </summary>
		private const string DefaultPrimaryKeyConstraintName = "default pk";

		/// <summary>
		/// Maps each relation end created while reading fields to the field's type attribute.
		/// LoadXML uses that type name to fill in any end whose RelationClass is still null once
		/// all classes exist. An end can be added only once, because Dictionary.Add throws on a
		/// duplicate key.
		/// </summary>
		private Dictionary<DataAccessRelationProperty, string> assocRelClsPropsDict = new Dictionary<DataAccessRelationProperty, string>();
		/// <summary>
		/// Pairs of a field name (or a "default pk" placeholder) with a relation end. After
		/// loading, each name is resolved against the end's relation class, and the matched
		/// property is added to the end's Properties.
		/// </summary>
		private List<KeyValuePair<string, DataAccessRelationProperty>> keyColumnClsPropPairList = new List<KeyValuePair<string, DataAccessRelationProperty>>();
		/// <summary>
		/// Holds associations created by a collection or inverse reference whose inverse field was
		/// not found yet, keyed by the element's uniqueId. A later reference or join-table element
		/// with the same id then reuses the association instead of making a second one.
		/// </summary>
		private List<KeyValuePair<DataAccessAssociation, string>> assocClsPairList = new List<KeyValuePair<DataAccessAssociation, string>>();
		/// <summary>
		/// Works like the key list above, but the name is matched against each property's column
		/// name (Column.GetUsedName) rather than its FieldName.
		/// </summary>
		private List<KeyValuePair<string, DataAccessRelationProperty>> keyColumnOppClsPropPairList = new List<KeyValuePair<string, DataAccessRelationProperty>>();
		/// <summary>
		/// Join-table mappings read from join-table elements. They are applied to the primary-key
		/// columns of both association ends after all classes are loaded.
		/// </summary>
		List<JoinTableInfo> assocJoinTablesList = new List<JoinTableInfo>();
		/// <summary>
		/// Base-class declarations collected per class. ReadInheritances turns them into
		/// Inheritance objects, which needs every class already in the model.
		/// </summary>
		List<PendingInheritance> inheritanceInfoList = new List<PendingInheritance>();

		/// <summary>
		/// Column names read from a join-table element. ParentColumns come from the owner
		/// constraint and ChildColumns from the value constraint, and DestinationTable tells
		/// LoadXML which association end the owner columns belong to.
		/// </summary>
		private class JoinTableInfo
		{
			public string JoinTable;
			public string JoinTableSchema;
			public string DestinationTable;
			public List<string> ParentColumns = new List<string>();
			public List<string> ChildColumns = new List<string>();

			public JoinTableInfo(string name, string schema, string constraintDestinationTable)
			{
				JoinTable = name;
				JoinTableSchema = schema;
				DestinationTable = constraintDestinationTable;
			}

			public JoinTableInfo()
			{
			}
		}

		/// <summary>
		/// A base-class link read from a class element before the base class may exist. KeyColumns
		/// is filled only for table-per-type classes, from the identity's internal columns.
		/// </summary>
		private class PendingInheritance
		{
			public string BaseClassName;
			public DataAccessClass DerivedClass;
			public InheritanceType InheritanceType;
			public List<DataAccessColumn> KeyColumns;

			public PendingInheritance(InheritanceType inheritanceType)
			{
				InheritanceType = inheritanceType;
				KeyColumns = new List<DataAccessColumn>();
			}
		}

		/// <summary>
		/// Runs the whole load: defaults, one pass over the XML, then resolution of the deferred
		/// references. The later passes must run in this order, since key properties can only be
		/// found once every relation end has its RelationClass.
		/// </summary>
		private void LoadXML(Stream stream)
		{
			DataAccessContextModel model = (DataAccessContextModel)this.Model;
			// The naming rules are reset to leave names unchanged. LoadModelSettings runs later in
			// the pass, so NamingSettings in the file still override these values.
			model.Settings.DatabaseFirstSettings.EntityRules.CodeCase = NameCase.Unchanged;
			model.Settings.DatabaseFirstSettings.MemberRules.CodeCase = NameCase.Unchanged;
			model.Settings.DatabaseFirstSettings.EntityRules.Pluralization = Pluralization.Unchanged;
			model.Settings.DatabaseFirstSettings.MemberRules.Pluralization = Pluralization.Unchanged;
			model.Settings.DatabaseFirstSettings.EntityRules.RemoveUnderscores = false;
			model.Settings.DatabaseFirstSettings.MemberRules.RemoveUnderscores = false;
			model.Settings.DatabaseFirstSettings.EntityRules.RemoveInvalidCharacters = false;
			model.Settings.DatabaseFirstSettings.MemberRules.RemoveInvalidCharacters = false;

			// Pending state from an earlier load is dropped, so entries from two documents never
			// mix.
			assocRelClsPropsDict.Clear();
			keyColumnClsPropPairList.Clear();
			keyColumnOppClsPropPairList.Clear();
			assocClsPairList.Clear();
			assocJoinTablesList.Clear();
			inheritanceInfoList.Clear();

			// Setting XmlResolver to null means the reader resolves no external resources named by
			// the document.
			using (XmlReader reader = new XmlTextReader(stream) { XmlResolver = null })
			{
				// Skips forward to the DomainModel element; everything before it, including the
				// XML declaration, is passed over.
				while (reader.Read())
				{
					if (reader.Name == "DomainModel")
						break;
				}

				// The top-level elements are handled in document order. domainContext only finds
				// entity classes that the orm element has already added.
				ReadNestedNodes(reader, delegate
				{
					switch (reader.LocalName)
					{
						case "orm":
							ReadORM(reader, model);
							break;
						case "ModelSettings":
							LoadModelSettings(reader, model);
							break;

						case "domainContext":
							ReadDomainContext(reader, model);
							break;
					}
				});
			}

			// Inheritances are built only now, because LoadClass adds each class to the model
			// after reading it. A base class may therefore appear after its derived class in the
			// file.
			ReadInheritances();

			// Second pass. Each relation end whose class is still unset gets its class looked up
			// by the simple name parsed out of the field's type.
			foreach (KeyValuePair<DataAccessRelationProperty, string> pair in assocRelClsPropsDict)
			{
				DataAccessRelationProperty assocRelProp = pair.Key;
				if (assocRelProp.RelationClass == null)
				{
					// if relation class is null - from opposite property and it means that
					// opposite property shouldn't be generated
					assocRelProp.OppositeRelationProperty.Generate = false;

					string outerClassName;
					string temp, namespaceName;
					DataAccessClass.ParseClassName(pair.Value, out outerClassName, out temp, out namespaceName);

					// The match is by simple Name only. The namespace output of ParseClassName is
					// not compared, and the first class with that name is taken.
					foreach (Class ormClass in Model.Classes)
					{
						if (ormClass.Name == outerClassName)
						{
							assocRelProp.RelationClass = ormClass;
							break;
						}
					}

					// The fallback walks the inheritances, checking the base class and then the
					// derived class of each link, and stops at the first hit. If nothing matches,
					// the load fails with an exception.
					if (assocRelProp.RelationClass == null)
					{
						foreach (Inheritance ormInheritance in Model.Inheritances)
						{
							if (ormInheritance.BaseClass.Name == outerClassName)
							{
								assocRelProp.RelationClass = ormInheritance.BaseClass;
								break;
							}
							else if (ormInheritance.DerivedClass.Name == outerClassName)
							{
								assocRelProp.RelationClass = ormInheritance.DerivedClass;
								break;
							}
						}
						if (assocRelProp.RelationClass == null)
							throw new Exception("Can't load assotiation class.");
					}
				}
			}

			// Third pass: adds to each relation end the property named by a key entry. A "default
			// pk" name selects a primary key by position, and any other name selects by FieldName.
			// A name that matches nothing is skipped; an end with no class throws.
			foreach (KeyValuePair<string, DataAccessRelationProperty> item in keyColumnClsPropPairList)
			{
				String keyColumn = item.Key;
				DataAccessRelationProperty assocRelProp = item.Value;
				if (assocRelProp.RelationClass != null)
				{
					if (keyColumn.StartsWith(DefaultPrimaryKeyConstraintName))
					{
						// Example: "default pk2" gives propIndex 2. The loop below counts
						// primary-key properties from 1 over Properties followed by
						// BaseProperties, and adds the second one it meets.
						int propIndex = int.Parse(keyColumn.Substring(DefaultPrimaryKeyConstraintName.Length));
						int patternInd = 1;
						foreach (DataAccessProperty relClsProp in assocRelProp.RelationClass.Properties.Union(assocRelProp.RelationClass.BaseProperties).OfType<DataAccessProperty>().Where(p => p.PrimaryKey))
						{
							if (patternInd == propIndex)
							{
								assocRelProp.Properties.Add(relClsProp);
								break;
							}
							patternInd++;
						}
					}
					else
					{
						DataAccessProperty relClsProp;
						// Base properties are included so that a field inherited from a base class
						// can still be matched.
						if ((relClsProp = assocRelProp.RelationClass.Properties.Union(assocRelProp.RelationClass.BaseProperties).OfType<DataAccessProperty>().FirstOrDefault(p => p.FieldName == keyColumn)) != null)
						{
							assocRelProp.Properties.Add(relClsProp);
						}
					}
				}
				else
				{
					throw new Exception("Can't load assotiation property.");
				}
			}

			// Fourth pass, for the constraint columns of references. The name is compared with the
			// column name each property actually uses, not with its FieldName.
			foreach (KeyValuePair<string, DataAccessRelationProperty> item in keyColumnOppClsPropPairList)
			{
				String keyColumn = item.Key;
				DataAccessRelationProperty assocRelProp = item.Value;
				if (assocRelProp.RelationClass != null)
				{
					DataAccessProperty relClsProp;
					if ((relClsProp = assocRelProp.RelationClass.Properties.Union(assocRelProp.RelationClass.BaseProperties).OfType<DataAccessProperty>().FirstOrDefault(p => p.Column.GetUsedName() == keyColumn)) != null)
					{
						assocRelProp.Properties.Add(relClsProp);
					}
				}
				else
				{
					throw new Exception("Can't load assotiation property.");
				}
			}

			// Last pass, run for each join table. It finds the association with the same
			// join-table schema and name, gives both ends all primary keys of their classes, then
			// maps those keys to the join-table column names.
			foreach (JoinTableInfo jointTable in assocJoinTablesList)
			{
				DataAccessAssociation association;
				if ((association = model.Associations.OfType<DataAccessAssociation>().FirstOrDefault(assoc => assoc.JoinTableSchema == jointTable.JoinTableSchema && assoc.JoinTable == jointTable.JoinTable)) != null)
				{
					// Unlike the key passes above, only Properties is scanned here, without
					// BaseProperties.
					foreach (Property relClsPropPrimKey in association.Parent.RelationClass.Properties.Where(p => p.PrimaryKey))
						association.Parent.Properties.Add(relClsPropPrimKey);
					foreach (Property relClsPropPrimKey in association.Child.RelationClass.Properties.Where(p => p.PrimaryKey))
						association.Child.Properties.Add(relClsPropPrimKey);

					DataAccessRelationProperty parent = null;
					// The end whose class table equals the owner constraint's destination table
					// gets the owner columns. If both ends match, the Child check runs second and
					// wins; if neither matches, no columns are set.
					if (((DataAccessClass)association.Parent.RelationClass).Table == jointTable.DestinationTable)
						parent = association.Parent;
					if (((DataAccessClass)association.Child.RelationClass).Table == jointTable.DestinationTable)
						parent = association.Child;
					if (parent != null)
					{
						var parentPrimaryProps = parent.RelationClass.Properties.Where(p => p.PrimaryKey).ToList();
						// Columns pair with primary keys by position, and keys past the end of the
						// column list keep their current column. Example: with two keys and one
						// owner column, only the first key is mapped.
						for (int i = 0; i < parentPrimaryProps.Count; i++)
						{
							if (i < jointTable.ParentColumns.Count)
							{
								((DataAccessProperty)parentPrimaryProps[i]).SetColumn(new DataAccessColumn() { Name = jointTable.ParentColumns[i] }, new PropertyMappingKey(new object[] { parent }), (Class)parentPrimaryProps[i].ParentClass);
							}
						}
						// The opposite end's primary keys take the value-side columns in the same
						// way, with the mapping keyed to the opposite relation end.
						parentPrimaryProps = parent.OppositeRelationProperty.RelationClass.Properties.Where(p => p.PrimaryKey).ToList();
						for (int i = 0; i < parentPrimaryProps.Count; i++)
						{
							if (i < jointTable.ChildColumns.Count)
							{
								((DataAccessProperty)parentPrimaryProps[i]).SetColumn(new DataAccessColumn() { Name = jointTable.ChildColumns[i], }, new PropertyMappingKey(new object[] { parent.OppositeRelationProperty }), (Class)parentPrimaryProps[i].ParentClass);
							}
						}
					}
				}
			}

			// The pending lists are emptied so they keep no references into the loaded model after
			// the call; ReadInheritances empties inheritanceInfoList itself.
			assocRelClsPropsDict.Clear();
			keyColumnClsPropPairList.Clear();
			keyColumnOppClsPropPairList.Clear();
			assocClsPairList.Clear();
			assocJoinTablesList.Clear();
		}

		/// <summary>
		/// Reads the context name, the context namespace and the entity set names from the domain
		/// container.
		/// </summary>
		private void ReadDomainContext(XmlReader reader, DataAccessContextModel model)
		{
			ReadNestedNodes(reader, delegate
			{
				if (reader.LocalName == "domainModelHasDomainContext")
				{
					ReadNestedNodes(reader, delegate
					{
						if (reader.LocalName == "domainContainer")
						{
							ReadAttributes(reader, delegate
							{
								switch (reader.Name)
								{
									case "name":
										model.Name = reader.Value;
										break;

									case "namespace":
										// The namespace is stored only when it differs from the
										// model's default, so a file that just repeats the default
										// leaves ContextNamespace unset.
										if (reader.Value != model.GetDefaultNamespace())
											model.ContextNamespace = reader.Value;
										break;
								}
							});

							ReadNestedNodes(reader, delegate
							{
								if (reader.LocalName == "entitySetProperty")
								{
									// The type must equal a loaded class's Name exactly; unlike
									// the relation passes, no namespace is parsed off here. An
									// unknown class or an empty name leaves EntitySet unchanged.
									string entityClassName = reader.GetAttribute("type");
									DataAccessClass entityClass = model.Classes.FirstOrDefault(c => c.Name == entityClassName) as DataAccessClass;
									if (entityClass != null)
									{
										string entitySetName = reader.GetAttribute("name");
										if (!string.IsNullOrEmpty(entitySetName))
											entityClass.EntitySet = entitySetName;
									}
								}
							});
						}
					});
				}
			});
		}

		/// <summary>
		/// Reads the model name and default schema from attributes, then the classes of each
		/// namespace element. A namespace marked default becomes the model's default namespace, and
		/// its classes are loaded with an empty namespace, so they carry none of their own.
		/// </summary>
		private void ReadORM(XmlReader reader, DataAccessContextModel model)
		{
			ReadAttributes(reader, delegate
			{
				switch (reader.Name)
				{
					case "name":
						model.Name = reader.Value;
						break;

					case "default-schema":
						model.DefaultSchema = reader.Value;
						break;
				}
			});

			ReadNestedNodes(reader, delegate
			{
				switch (reader.LocalName)
				{
					case "namespace":
						string namespaceName = reader.GetAttribute("name");
						bool defaultNamespace = false;
						string defaultCompare = reader.GetAttribute("default");
						if (!String.IsNullOrEmpty(defaultCompare))
						{
							// bool.Parse accepts only "true" or "false" in any case and throws on
							// other text.
							defaultNamespace = bool.Parse(defaultCompare);
						}
						if (defaultNamespace)
						{
							model.DefaultNamespace = namespaceName;
						}

						ReadNestedNodes(reader, delegate
						{
								switch (reader.LocalName)
								{
									case "class":
										LoadClass(reader, !defaultNamespace ? namespaceName : string.Empty);
										break;
								}
							});
						break;
				}
			});
		}

		/// <summary>
		/// Builds one DataAccessClass from a class element: attributes first, then the nested
		/// table, concurrency, identity, discriminator and field elements. The class is added to
		/// the model only at the end, so lookups in Model.Classes during this method never see it.
		/// Self-references are therefore handled explicitly in the relation code.
		/// </summary>
		private void LoadClass(XmlReader reader, string namespaceName)
		{
			String className = reader.GetAttribute("name");
			if (String.IsNullOrEmpty(className))
			{
				// A class without a name gets a generated one that NamesValidator makes valid for
				// the model.
				className = NamesValidator.GetValidClassName(Model, "Class");
			}

			DataAccessClass ormClass = new DataAccessClass();
			ormClass.IntitializeModel(Model);
			ormClass.Name = className;
			if (!string.IsNullOrEmpty(namespaceName))
				ormClass.Namespace = namespaceName;

			PendingInheritance inherits = null;
			ReadAttributes(reader, delegate
			{
				switch (reader.Name)
				{
					case "access-modifier":
						ormClass.Modifier = ParseClassAccess(reader.Value);
						break;

					case "description":
						ormClass.Documentation.Summary = reader.Value;
						break;

					case "behavior":
						ormClass.AccessKind = ParseDataAccessKind(reader.Value);
						break;

					case "cacheable":
						ormClass.CacheStrategy = ParseDataAccessCacheStrategy(reader.Value);
						break;

					case "use-cascade-delete":
						// CascadeDelete changes only for "Yes" or "No" in any case; any other
						// value leaves it as it was.
						if (string.Equals(reader.Value, "Yes", StringComparison.InvariantCultureIgnoreCase))
							ormClass.CascadeDelete = true;
						else if (string.Equals(reader.Value, "No", StringComparison.InvariantCultureIgnoreCase))
							ormClass.CascadeDelete = false;
						break;

					case "inheritance-modifier":
						ormClass.InheritanceModifier = ParseClassInheritanceModifier(reader.Value);
						break;

					case "update-schema":
						// Convert.ToBoolean on a string accepts only "true" or "false" in any case
						// and throws on other text.
						ormClass.UpdateSchema = Convert.ToBoolean(reader.Value);
						break;

					// The inheritance type comes from the inheritance-modifier attribute of the
					// same class element, read while the attribute loop runs. The link is queued
					// here and resolved by ReadInheritances.
					case "persistent-baseclass":
						String inheritedClass = reader.Value;
						InheritanceType inheritanceType = ParseInheritanceType(reader.GetAttribute("inheritance-modifier"));
						inherits = new PendingInheritance(inheritanceType);
						inherits.DerivedClass = ormClass;
						inherits.BaseClassName = inheritedClass;
						inheritanceInfoList.Add(inherits);
						break;

					case "discriminator-value":
						// The value is kept for root classes and table-per-hierarchy children.
						// Attributes are handled in document order, so a discriminator-value
						// written before persistent-baseclass still sees inherits as null and is
						// kept.
						if (inherits == null || inherits.InheritanceType == InheritanceType.TablePerHierarchy)
						{
							ormClass.DiscriminatorValue = reader.Value;
						}
						break;
				}
			});

			// These names are collected in the nested pass and matched to properties after all
			// fields are read.
			String keyGeneratorMemberName = null;
			String versionMemberName = null;

			ReadNestedNodes(reader, delegate
			{
				switch (reader.LocalName)
				{
					case "table":
						// A table-per-hierarchy child shares its base table, so its own table
						// element is ignored. An empty name or schema attribute leaves the current
						// value.
						if (inherits == null || inherits.InheritanceType != InheritanceType.TablePerHierarchy)
						{
							string tableName = reader.GetAttribute("name");
							if (!string.IsNullOrEmpty(tableName))
								ormClass.Table = tableName;
							string schemaName = reader.GetAttribute("schema");
							if (!string.IsNullOrEmpty(schemaName))
								ormClass.Schema = schemaName;
						}
						break;

					case "concurrency":
						ormClass.ConcurrencyMode = ParseConcurrencyMode(reader.GetAttribute("strategy"));
						// Only these three modes read the field-name attribute; None, Changed,
						// Backend and All leave the version member unset.
						if (ormClass.ConcurrencyMode == DataAccessConcurrencyMode.Version ||
							ormClass.ConcurrencyMode == DataAccessConcurrencyMode.Timestamp ||
							ormClass.ConcurrencyMode == DataAccessConcurrencyMode.Default)
						{
							versionMemberName = reader.GetAttribute("field-name");
						}
						break;

					case "identity":
						ReadNestedNodes(reader, delegate
						{
							switch (reader.LocalName)
							{
								case "key-generator":
									// An unknown generator name yields a null IdGenerator.
									ormClass.IdGenerator = ParseIdGenerator(reader.GetAttribute("name"));
									ReadNestedNodes(reader, delegate
									{
										switch (reader.LocalName)
										{
											case "key-generator-member":
												keyGeneratorMemberName = reader.GetAttribute("property-name");
												break;
										}
									});
									break;

								case "internal":
									// Internal columns matter only for table-per-type children,
									// where ReadInheritances later passes them to the inheritance
									// as key columns. The type and primary-key outputs of each
									// column are discarded.
									if (inherits != null && inherits.InheritanceType == InheritanceType.TablePerType)
									{
										ReadNestedNodes(reader, delegate
										{
											switch (reader.LocalName)
											{
												case "column":
													DataAccessColumn keyColumn = new DataAccessColumn();
													DataAccessType keyColumnType;
													bool keyColumnPrimaryKey;
													ReadColumnElement(reader, keyColumn, out keyColumnType, out keyColumnPrimaryKey);
													inherits.KeyColumns.Add(keyColumn);
													break;
											}
										});
									}
									break;
							}
						});
						break;

					case "discriminator":
						// Only a root class (one without persistent-baseclass) reads a
						// discriminator. defaultDiscriminator stays true when no column child
						// fills it in.
						if (inherits == null)
						{
							bool defaultDiscriminator = true;
							ReadNestedNodes(reader, delegate
							{
								switch (reader.LocalName)
								{
									case "column":
										DataAccessType columnType;
										bool unused;
										ReadColumnElement(reader, ormClass.Discriminator.Column, out columnType, out unused);
										ormClass.Discriminator.Type = columnType;
										defaultDiscriminator = false;
										break;
								}
							});
							// With no column given, the discriminator gets a varchar column named
							// "voa_class" with length 255.
							if (defaultDiscriminator)
							{
								ormClass.Discriminator.Type = DataAccessType.Varchar;
								ormClass.Discriminator.Column.Name = "voa_class";
								ormClass.Discriminator.Column.Length = 255;
							}
						}
						break;

					case "field":
						// A field carrying member-definition-type is skipped entirely.
						if (reader.GetAttribute("member-definition-type") == null)
						{
							String name = GetRequiredAttribute(reader, "property");
							String fieldName = GetRequiredAttribute(reader, "name");
							// type is the CLR type name. It is used both for scalar property types
							// and, for relations, to find the related class by name.
							string type = this.GetRequiredAttribute(reader, "type");
							Type typeClr = null;
							if (!string.IsNullOrEmpty(type))
							{
								// This overload ignores case and returns null instead of throwing
								// for an unknown name, so typeClr can be null, for example for
								// entity types. A Nullable<T> is unwrapped, so int? maps the same
								// way as int.
								typeClr = System.Type.GetType(type, false, true);
								if (typeClr != null && typeClr.IsGenericType && typeClr.GetGenericTypeDefinition() == typeof(Nullable<>))
									typeClr = Nullable.GetUnderlyingType(typeClr);
							}
							// The optional attributes are buffered in nullable locals. Only the
							// children show whether the field becomes a scalar property, a
							// relation end, or nothing.
							MemberAccess? getterModifier = null; // access-modifier
							String doc = null; // description
							DataAccessKind? behavior = null; // behavior
							MemberInheritanceModifier? inheritanceModifier = null; // inheritance-modifier
							DataAccessLoadBehavior? loadBehavior = null; // default-fetch-group
							bool? dependent = null;

							ReadAttributes(reader, delegate
							{
								switch (reader.Name)
								{
									case "access-modifier":
										getterModifier = ParsePropertyAccess(reader.Value);
										break;

									case "description":
										doc = reader.Value;
										break;

									case "behavior":
										behavior = ParseDataAccessKind(reader.Value);
										break;

									case "inheritance-modifier":
										inheritanceModifier = ParseMemberInheritanceModifier(reader.Value);
										break;

									case "default-fetch-group":
										// default-fetch-group true means Eager and false means
										// Lazy; when the attribute is absent the value stays null
										// and the property keeps its own default.
										if (Boolean.Parse(reader.Value))
											loadBehavior = DataAccessLoadBehavior.Eager;
										else
											loadBehavior = DataAccessLoadBehavior.Lazy;
										break;

									case "dependent":
										dependent = bool.Parse(reader.Value);
										break;
								}
							});

							// An empty field element has no column child, so the scalar property
							// is created here without column details. Its type then comes only
							// from the CLR type.
							if (reader.IsEmptyElement)
							{
								DataAccessProperty memberProperty = new DataAccessProperty();
								memberProperty.ParentClass = ormClass;
								memberProperty.Name = name;
								memberProperty.FieldName = fieldName;
								ormClass.AddProperty(memberProperty);
								if (getterModifier != null)
								{
									// One access-modifier value sets the access of both the getter
									// and the setter.
									memberProperty.GetterModifier = (MemberAccess)getterModifier;
									memberProperty.SetterModifier = (MemberAccess)getterModifier;
								}
								if (!string.IsNullOrEmpty(doc))
								{
									memberProperty.Documentation.Summary = doc;
								}
								if (behavior != null)
								{
									memberProperty.Access = (DataAccessKind)behavior;
								}
								if (inheritanceModifier != null)
								{
									memberProperty.InheritanceModifier = (MemberInheritanceModifier)inheritanceModifier;
								}
								if (loadBehavior != null)
								{
									memberProperty.LoadBehavior = loadBehavior;
								}
								if (typeClr != null)
								{
									memberProperty.Type = DataAccessTypeUtils.ToDataAccessType(typeClr);
								}
							}

							// Shared setup for any relation end. It sets multiplicity, name and
							// field name, and points the opposite end's InternalRelationClass at
							// this class. It also marks the end for generation, records it with
							// its type name for the relation-class pass, and copies the buffered
							// attributes.
							Action<DataAccessRelationProperty, Multiplicity> setupRelation = delegate(DataAccessRelationProperty relationProperty, Multiplicity multiplicity)
							{
								relationProperty.Multiplicity = multiplicity;
								relationProperty.OppositeRelationProperty.InternalRelationClass = ormClass;
								relationProperty.SetInternalName(name);
								relationProperty.FieldName = fieldName;
								relationProperty.Generate = true;
								// Dictionary.Add throws if the same end is set up twice, for
								// example when two fields land on one association end.
								assocRelClsPropsDict.Add(relationProperty, type);
								if (getterModifier != null)
								{
									relationProperty.GetterModifier = (MemberAccess)getterModifier;
									relationProperty.SetterModifier = (MemberAccess)getterModifier;
								}
								if (!string.IsNullOrEmpty(doc))
									relationProperty.Documentation.Summary = doc;
								if (behavior != null)
									relationProperty.Access = (DataAccessKind)behavior;
								if (inheritanceModifier != null)
									relationProperty.InheritanceModifier = (MemberInheritanceModifier)inheritanceModifier;
								if (loadBehavior != null)
									relationProperty.LoadBehavior = loadBehavior;
								if (dependent != null)
									relationProperty.IsDependent = (bool)dependent;
							};

							ReadNestedNodes(reader, delegate
							{
								switch (reader.LocalName)
								{
									// A column child makes the field a scalar property. The column
									// element supplies the primary-key flag, the nullability and,
									// when the CLR type is unknown, the data type.
									case "column":
									{
										DataAccessProperty memberProperty = new DataAccessProperty();
										memberProperty.ParentClass = ormClass;
										memberProperty.Name = name;
										memberProperty.FieldName = fieldName;
										ormClass.AddProperty(memberProperty);
										if (getterModifier != null)
										{
											memberProperty.GetterModifier = (MemberAccess)getterModifier;
											memberProperty.SetterModifier = (MemberAccess)getterModifier;
										}
										if (!string.IsNullOrEmpty(doc))
											memberProperty.Documentation.Summary = doc;
										if (behavior != null)
											memberProperty.Access = (DataAccessKind)behavior;
										if (inheritanceModifier != null)
											memberProperty.InheritanceModifier = (MemberInheritanceModifier)inheritanceModifier;
										if (loadBehavior != null)
											memberProperty.LoadBehavior = loadBehavior;

										DataAccessColumn column = memberProperty.Column;
										DataAccessType columnType;
										bool primaryKey;
										ReadColumnElement(reader, column, out columnType, out primaryKey);
										memberProperty.PrimaryKey = primaryKey;
										// Nullable is changed only when ReadColumnElement found a
										// nullable attribute, because NotNull is set from nothing
										// else.
										if (column.NotNull.HasValue)
											memberProperty.Nullable = !column.NotNull.Value;
										if (typeClr != null)
											memberProperty.Type = DataAccessTypeUtils.ToDataAccessType(typeClr);
										else
											memberProperty.Type = columnType;
										break;
									}

									case "reference":
									{
										// A reference is a single-valued end. It reuses an
										// association created by a collection on another class
										// when the uniqueId matches and that collection's type
										// name ends with "." plus this class's name; otherwise a
										// new association is made with its Child end not
										// generated.
										string uniqueId = reader.GetAttribute("uniqueId");
										DataAccessAssociation association = assocClsPairList.FirstOrDefault(p =>
											p.Value == uniqueId &&
											assocRelClsPropsDict.ContainsKey(p.Key.Child) &&
											assocRelClsPropsDict[p.Key.Child].EndsWith("." + ormClass.Name)).Key;
										string associationName = reader.GetAttribute("association-name");
										if (association == null)
										{
											association = (DataAccessAssociation)Model.CreateNewAssociation();
											association.Child.Generate = false;
											Model.Associations.Add(association);
										}
										if (!string.IsNullOrEmpty(associationName))
											association.Name = associationName;

										// The reference always takes the Parent end, with
										// ZeroOrOne multiplicity.
										DataAccessRelationProperty relation = association.Parent;
										setupRelation(relation, Multiplicity.ZeroOrOne);

										// One counter numbers both sharedfield and constraint
										// columns from 1, in document order. It advances for every
										// column whether or not a target-field is given, so a
										// placeholder like "default pk2" always reflects the
										// column's position.
										int columnIndex = 1;
										ReadNestedNodes(reader, delegate
										{
											switch (reader.LocalName)
											{
												case "sharedfield":
												{
													string sharedFieldName = GetRequiredAttribute(reader, "name");
													string targetField = reader.GetAttribute("target-field");
													if (string.IsNullOrEmpty(targetField))
														targetField = DefaultPrimaryKeyConstraintName + columnIndex;
													columnIndex++;
													// The shared field name is resolved through the
													// opposite end, whose InternalRelationClass
													// setupRelation set to this class. The target field
													// is resolved on the related class through this end.
													keyColumnClsPropPairList.Add(new KeyValuePair<string, DataAccessRelationProperty>(
														sharedFieldName, (DataAccessRelationProperty)relation.OppositeRelationProperty));
													keyColumnClsPropPairList.Add(new KeyValuePair<string, DataAccessRelationProperty>(
														targetField, relation));
													break;
												}

												case "constraint":
													ReadNestedNodes(reader, delegate
													{
														if (reader.LocalName == "column")
														{
															string identityColumnName = GetRequiredAttribute(reader, "name");
															string associationPropertyName = reader.GetAttribute("target-field");
															if (string.IsNullOrEmpty(associationPropertyName))
																associationPropertyName = DefaultPrimaryKeyConstraintName + columnIndex;
															columnIndex++;
															// The identity column name goes into the column-name
															// list, so it is matched by column name on the class
															// reached through the opposite end. The target
															// field, or its placeholder, is matched on the
															// related class.
															keyColumnOppClsPropPairList.Add(new KeyValuePair<string, DataAccessRelationProperty>(
																identityColumnName, (DataAccessRelationProperty)relation.OppositeRelationProperty));
															keyColumnClsPropPairList.Add(new KeyValuePair<string, DataAccessRelationProperty>(
																associationPropertyName, relation));
														}
													});
													break;
											}
										});
										break;
									}

									case "inversereference":
									case "collection":
									{
										// inversereference yields a ZeroOrOne end and collection a
										// Many end. A new association uses its Child end; an
										// association found through inverse-field uses the end
										// opposite to that field.
										string inverseField = reader.GetAttribute("inverse-field");
										DataAccessRelationProperty relation;
										if (!string.IsNullOrEmpty(inverseField))
										{
											string relatedClassName, temp, relatedNamespace;
											DataAccessClass.ParseClassName(type, out relatedClassName, out temp, out relatedNamespace);
											// The current class is checked by name first, because
											// it is not in Model.Classes yet. This lets a field
											// refer to its own class.
											Class relatedClass = ormClass.Name == relatedClassName ? ormClass : Model.Classes.FirstOrDefault(c => c.Name == relatedClassName);
											DataAccessRelationProperty inverse = null;
											if (relatedClass != null)
												inverse = relatedClass.RelationProperties.OfType<DataAccessRelationProperty>().FirstOrDefault(r => r.FieldName == inverseField);
											// If the related class already defines the inverse
											// field, this field takes the opposite end of that
											// field's association, so both fields share one
											// association.
											if (inverse != null)
											{
												relation = (DataAccessRelationProperty)inverse.OppositeRelationProperty;
											}
											else
											{
												// Otherwise a new association is made and recorded
												// under uniqueId. A reference or join-table field
												// loaded later with the same id can then join it.
												DataAccessAssociation association = (DataAccessAssociation)Model.CreateNewAssociation();
												association.Parent.Generate = false;
												Model.Associations.Add(association);
												relation = association.Child;
												assocClsPairList.Add(new KeyValuePair<DataAccessAssociation, string>(association, reader.GetAttribute("uniqueId")));
											}
										}
										else
										{
											// Without inverse-field the association is not
											// recorded, so no later reference or join table can
											// pick it up.
											DataAccessAssociation association = (DataAccessAssociation)Model.CreateNewAssociation();
											association.Parent.Generate = false;
											Model.Associations.Add(association);
											relation = association.Child;
										}

										setupRelation(relation, reader.LocalName == "inversereference" ? Multiplicity.ZeroOrOne : Multiplicity.Many);

										// order-by and managed apply only to Many ends, that is,
										// to collections.
										if (relation.Multiplicity == Multiplicity.Many)
										{
											string orderBy = reader.GetAttribute("order-by");
											if (!string.IsNullOrEmpty(orderBy))
												relation.OrderBy = orderBy;
											string managed = reader.GetAttribute("managed");
											if (!string.IsNullOrEmpty(managed))
												relation.IsManaged = bool.Parse(managed);

											// Shared fields are read only for collections without
											// inverse-field. The name is resolved through this end
											// on the related class, and the target field through
											// the opposite end on this class.
											if (string.IsNullOrEmpty(inverseField))
											{
												ReadNestedNodes(reader, delegate
												{
													if (reader.LocalName == "sharedfield")
													{
														string sharedFieldName = GetRequiredAttribute(reader, "name");
														string targetField = GetRequiredAttribute(reader, "target-field");
														keyColumnClsPropPairList.Add(new KeyValuePair<string, DataAccessRelationProperty>(
															sharedFieldName, relation));
														keyColumnClsPropPairList.Add(new KeyValuePair<string, DataAccessRelationProperty>(
															targetField, (DataAccessRelationProperty)relation.OppositeRelationProperty));
													}
												});
											}
										}
										break;
									}

									case "join-table":
									{
										// A join-table field is a many-to-many end. It reuses the
										// association recorded under the same uniqueId, with no
										// class-name check, or else makes a new one whose Child
										// end is Many and not generated. This field always takes
										// the Parent end as Many.
										string uniqueId = reader.GetAttribute("uniqueId");
										DataAccessAssociation association = assocClsPairList.FirstOrDefault(p => p.Value == uniqueId).Key;
										string associationName = reader.GetAttribute("association-name");
										if (association == null)
										{
											association = (DataAccessAssociation)Model.CreateNewAssociation();
											association.Child.Multiplicity = Multiplicity.Many;
											association.Child.Generate = false;
											Model.Associations.Add(association);
										}
										if (!string.IsNullOrEmpty(associationName))
											association.Name = associationName;

										DataAccessRelationProperty relation = association.Parent;
										setupRelation(relation, Multiplicity.Many);

										string orderBy = reader.GetAttribute("order-by");
										if (!string.IsNullOrEmpty(orderBy))
											relation.OrderBy = orderBy;
										string managed = reader.GetAttribute("managed");
										if (!string.IsNullOrEmpty(managed))
											relation.IsManaged = bool.Parse(managed);

										// The column names are gathered here and applied in
										// LoadXML once the classes on both ends exist.
										JoinTableInfo joinInfo = new JoinTableInfo();
										ReadNestedNodes(reader, delegate
										{
											switch (reader.LocalName)
											{
												case "table":
													association.JoinTable = GetRequiredAttribute(reader, "name");
													string joinSchema = reader.GetAttribute("schema");
													if (!string.IsNullOrEmpty(joinSchema))
														association.JoinTableSchema = joinSchema;
													// The schema is copied from the association, so when
													// the schema attribute is empty the association
													// keeps whatever schema it already had.
													joinInfo.JoinTable = association.JoinTable;
													joinInfo.JoinTableSchema = association.JoinTableSchema;
													break;

												case "owner":
													ReadNestedNodes(reader, delegate
													{
														if (reader.LocalName == "constraint")
														{
															// Only the destination table of the last owner
															// constraint is kept, while the columns of every
															// owner constraint are appended in order.
															joinInfo.DestinationTable = GetRequiredAttribute(reader, "destination-table");
															ReadNestedNodes(reader, delegate
															{
																if (reader.LocalName == "column")
																	joinInfo.ParentColumns.Add(GetRequiredAttribute(reader, "name"));
															});
														}
													});
													break;

												case "value":
													ReadNestedNodes(reader, delegate
													{
														if (reader.LocalName == "constraint")
														{
															ReadNestedNodes(reader, delegate
															{
																if (reader.LocalName == "column")
																	joinInfo.ChildColumns.Add(GetRequiredAttribute(reader, "name"));
															});
														}
													});
													break;
											}
										});
										// The entry is added even when no table element appeared.
										assocJoinTablesList.Add(joinInfo);
										break;
									}
								}
							});
						}
						break;
				}
			});

			// The key generator member is matched by property Name and the version member by
			// FieldName. When no property matches, nothing is flagged.
			DataAccessProperty memberBasedPK = (DataAccessProperty)ormClass.Properties.FirstOrDefault(p => p.Name == keyGeneratorMemberName);
			if (memberBasedPK != null)
				memberBasedPK.GeneratorMember = true;

			DataAccessProperty memberBasedVersion;
			if ((memberBasedVersion = ormClass.Properties.OfType<DataAccessProperty>().FirstOrDefault(p => p.FieldName == versionMemberName)) != null)
				memberBasedVersion.Version = true;

			// The class enters the model only now, with its properties and relation ends complete.
			Model.AddClass(ormClass);
		}

		/// <summary>
		/// Reads the connection settings, the backend configuration sections and the naming rules.
		/// The connection string and provider are held in locals and applied after the loop,
		/// provider first, so their order in the file does not matter.
		/// </summary>
		private void LoadModelSettings(XmlReader reader, DataAccessContextModel model)
		{
			string connectionString = null;
			string providerName = null;

			ReadNestedNodes(reader, delegate
			{
				switch (reader.LocalName)
				{
					case "AppConfigConnectionPropertyName":
						// An app-config connection name switches the model to take its connection
						// string from configuration under that name.
						model.Settings.ConnectionStringInAppConfig = true;
						reader.MoveToContent();
						model.Settings.AppConnectionStringName = reader.ReadElementContentAsString();
						break;

					case "AppConfigConnectionString":
						reader.MoveToContent();
						connectionString = reader.ReadElementContentAsString();
						break;

					case "BackendConfigurationSettings":
						ReadNestedNodes(reader, delegate
						{
							switch (reader.LocalName)
							{
								case "BackendConfiguration":
									ReadNestedNodes(reader, delegate
									{
										switch (reader.LocalName)
										{
											case "ProviderName":
												reader.MoveToContent();
												providerName = reader.ReadElementContentAsString();
												break;

											case "Runtime":
												ReadRuntimeSettings(reader);
												break;

											case "Logging":
												ReadLoggingSettings(reader);
												break;

											case "SecondLevelCache":
												ReadSecondLevelCacheSettings(reader);
												break;

											case "ConnectionPool":
												ReadConnectionPoolSettings(reader);
												break;
										}
									});
									break;
							}
						});
						break;

					case "NamingSettings":
						ReadNestedNodes(reader, delegate
						{
							switch (reader.LocalName)
							{
								case "ClassRules":
									LoadNamingRules(reader, model.Settings.DatabaseFirstSettings.EntityRules);
									break;

								case "PropertyRules":
									LoadNamingRules(reader, model.Settings.DatabaseFirstSettings.MemberRules);
									break;

								case "NavigationPropertyRules":
									ReadNestedNodes(reader, delegate
									{
										switch (reader.LocalName)
										{
											case "PluralizationModeCollections":
												reader.MoveToContent();
												model.Settings.DatabaseFirstSettings.PluralizeCollectionNavigationPropertyName =
												  string.Equals(reader.ReadElementContentAsString(), "Pluralize", StringComparison.InvariantCultureIgnoreCase);
												break;
										}
									});
									break;
							}
						});
						break;
				}
			});

			// Exceptions from either setter are swallowed, so the rest of the load continues with
			// the failed values left unset.
			try
			{
				if (providerName != null)
					model.Connection.ProviderName = providerName;
				if (connectionString != null)
					model.Connection.ConnectionString = connectionString;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Reads a column element's attributes into column and returns the data type and the
		/// primary-key flag. The out values are copied from locals, because anonymous methods
		/// cannot use out parameters. The defaults are Varchar, not a key, and no length.
		/// </summary>
		private void ReadColumnElement(XmlReader reader, DataAccessColumn column, out DataAccessType columnType, out bool primaryKey)
		{
			int length = -1;
			var columnType1 = DataAccessType.Varchar;
			var primaryKey1 = false;

			ReadAttributes(reader, delegate
			{
				switch (reader.Name)
				{
					case "name":
						column.Name = reader.Value;
						break;

					case "length":
						length = Int32.Parse(reader.Value);
						break;

					case "ado-type":
						// A missing or unknown ado-type falls back to Varchar. The fixed-length
						// and Unicode flags are then derived from the resulting type.
						if (string.IsNullOrEmpty(reader.Value) || !DataAccessTypeUtils.TryParse(reader.Value, out columnType1))
							columnType1 = DataAccessType.Varchar;
						if (columnType1 == DataAccessType.StringFixedLength || columnType1 == DataAccessType.UnicodeStringFixedLength)
							column.FixedLength = true;
						if (columnType1 == DataAccessType.UnicodeCharacter || columnType1 == DataAccessType.UnicodeStringFixedLength || columnType1 == DataAccessType.UnicodeStringInfiniteLength || columnType1 == DataAccessType.UnicodeStringVariableLength)
							column.Unicode = true;
						break;

					case "sql-type":
						column.SqlType = reader.Value;
						break;

					case "nullable":
						// The file stores nullability, while the column stores its inverse as
						// NotNull.
						column.NotNull = !Boolean.Parse(reader.Value);
						break;

					case "scale":
						int scale = int.Parse(reader.Value);
						// A scale of 0 or less leaves Scale unset.
						if (scale > 0)
							column.Scale = scale;
						break;

					case "primary-key":
						primaryKey1 = Boolean.Parse(reader.Value);
						break;
				}
			});

			primaryKey = primaryKey1;
			columnType = columnType1;
			// Length is applied after all attributes, so the final type decides its meaning
			// whatever the attribute order. Example: ado-type Decimal with length 18 sets
			// Precision to 18, and Varchar with length 50 sets Length to 50. A length of 0 or
			// less, or none at all, sets neither.
			if (length > 0)
			{
				switch (columnType)
				{
					case DataAccessType.Int16:
					case DataAccessType.Int32:
					case DataAccessType.Int64:
					case DataAccessType.UInt64:
					case DataAccessType.Numeric:
					case DataAccessType.Decimal:
					case DataAccessType.Float:
					case DataAccessType.Real:
					case DataAccessType.Double:
					case DataAccessType.Currency:
						column.Precision = length;
						break;

					default:
						column.Length = length;
						break;
				}
			}
		}

		/// <summary>
		/// Creates every queued inheritance before assigning any key columns, so all links are in
		/// the model before SetKeyColumns runs. The queue is emptied afterwards.
		/// </summary>
		private void ReadInheritances()
		{
			Dictionary<DataAccessInheritance, PendingInheritance> readInheritance = new Dictionary<DataAccessInheritance, PendingInheritance>();
			foreach (PendingInheritance inheritanceInfo in inheritanceInfoList)
			{
				readInheritance.Add(ReadInheritance(inheritanceInfo), inheritanceInfo);
			}

			foreach (KeyValuePair<DataAccessInheritance, PendingInheritance> pair in readInheritance)
			{
				DataAccessInheritance inheritance = pair.Key;
				PendingInheritance inheritanceInfo = pair.Value;
				if (inheritance.Type == InheritanceType.TablePerType)
				{
					// Only table-per-type links have key columns, since LoadClass reads internal
					// columns only for table-per-type classes.
					inheritance.SetKeyColumns(inheritanceInfo.KeyColumns);
				}
			}
			inheritanceInfoList.Clear();
		}

		/// <summary>
		/// Turns one queued link into a DataAccessInheritance added to the model. An empty base
		/// name, or a base class not found by simple name, throws EDApplicationException with the
		/// messages above.
		/// </summary>
		private DataAccessInheritance ReadInheritance(PendingInheritance inheritanceInfo)
		{
			if (String.IsNullOrEmpty(inheritanceInfo.BaseClassName))
				throw new EDApplicationException(String.Format(ClassHasNoBase, inheritanceInfo.DerivedClass.Name));

			string outerClassName = inheritanceInfo.BaseClassName;
			string temp, namespaceName;
			// ParseClassName overwrites the initial value, so only the simple class name is used
			// for the lookup.
			DataAccessClass.ParseClassName(inheritanceInfo.BaseClassName, out outerClassName, out temp, out namespaceName);

			DataAccessClass baseClass = (DataAccessClass)Model.Classes.FirstOrDefault(c => c.Name == outerClassName);
			if (baseClass == null)
				throw new EDApplicationException(String.Format(CannotFindBaseClass, inheritanceInfo.BaseClassName, inheritanceInfo.DerivedClass.Name));

			DataAccessInheritance inheritance = new DataAccessInheritance();
			inheritance.BaseClass = baseClass;
			inheritance.DerivedClass = inheritanceInfo.DerivedClass;
			inheritance.Type = inheritanceInfo.InheritanceType;
			Model.AddInheritance(inheritance);

			return inheritance;
		}

		/// <summary>
		/// Each runtime element's text is parsed into ConfigurationSettings. Int32.Parse,
		/// Boolean.Parse and the case-sensitive Enum.Parse throw on text they do not accept, which
		/// stops the whole load.
		/// </summary>
		private void ReadRuntimeSettings(XmlReader reader)
		{
			ReadNestedNodes(reader, delegate
			{
				switch (reader.LocalName)
				{
					case "CommandTimeout":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.CommandTimeout = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "UseCascadeDelete":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.AllowCascadeDelete = Boolean.Parse(reader.ReadElementContentAsString());
						break;
					case "BatchingSize":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.StatementBatchingSize = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "BatchingThreshold":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.StatementBatchingThreshold = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "CacheReferencesType":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.CacheReferenceType = (DataAccessCacheReferenceType)Enum.Parse(typeof(DataAccessCacheReferenceType), reader.ReadElementContentAsString());
						break;
					case "LockSqlSuffix":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.LockSqlSuffix = reader.ReadElementContentAsString();
						break;
					case "LockTimeout":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.LockTimeoutMSec = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "ClassBehavior":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.ClassBehavior = (DataAccessKind)Enum.Parse(typeof(DataAccessKind), reader.ReadElementContentAsString());
						break;
					case "CompiledQueryCache":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.CompiledQueryCacheSize = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "MediumTrust":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.MediumTrust = Boolean.Parse(reader.ReadElementContentAsString());
						break;
					case "UseUTCForDateTime":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.UseUTCForReadValues = Boolean.Parse(reader.ReadElementContentAsString());
						break;
					case "Concurrency":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.Concurrency = (DataAccessTransactionMode)Enum.Parse(typeof(DataAccessTransactionMode), reader.ReadElementContentAsString());
						break;
					case "NullsFirstSort":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.NullsFirst = Boolean.Parse(reader.ReadElementContentAsString());
						break;
					case "NullOnRowNotFound":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.ReturnNullForRowNotFound = Boolean.Parse(reader.ReadElementContentAsString());
						break;
				}
			});
		}

		/// <summary>
		/// Logging settings follow the same pattern: each known element sets one
		/// ConfigurationSettings value, and unknown elements are ignored.
		/// </summary>
		private void ReadLoggingSettings(XmlReader reader)
		{
			ReadNestedNodes(reader, delegate
			{
				switch (reader.LocalName)
				{
					case "LogLevel":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.LogEvents = (DataAccessLoggingLevel)Enum.Parse(typeof(DataAccessLoggingLevel), reader.ReadElementContentAsString());
						break;
					case "LogFileName":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.DownloaderFilename = reader.ReadElementContentAsString();
						break;
					case "MaxFileSize":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.DownloaderMaxFileSizeKB = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "MaxNumberOfBackups":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.DownloaderNumberOfBackups = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "LogToConsole":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.LogEventsToSysOut = Boolean.Parse(reader.ReadElementContentAsString());
						break;
					case "LogToTrace":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.LogEventsToTrace = Boolean.Parse(reader.ReadElementContentAsString());
						break;
					case "ShowStackTrace":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.StackTrace = Boolean.Parse(reader.ReadElementContentAsString());
						break;
					case "EventText":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.DownloaderEventText = Boolean.Parse(reader.ReadElementContentAsString());
						break;
					case "EventStoreCapacity":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.EventStoreCapacity = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "MetricStoreCapacity":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.MetricStoreCapacity = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "MetricStoreSnapshotInterval":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.MetricStoreSnapshotInterval = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "EventPollSeconds":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.DownloaderEventPollSeconds = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "MetricPollSeconds":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.DownloaderMetricPollSeconds = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "EventBinary":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.DownloaderEventBinary = Boolean.Parse(reader.ReadElementContentAsString());
						break;
					case "MetricBinary":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.DownloaderMetricBinary = Boolean.Parse(reader.ReadElementContentAsString());
						break;
				}
			});
		}

		/// <summary>
		/// Second-level cache settings are read the same way, one value per known element.
		/// </summary>
		private void ReadSecondLevelCacheSettings(XmlReader reader)
		{
			ReadNestedNodes(reader, delegate
			{
				switch (reader.LocalName)
				{
					case "Enabled":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.CacheEnabled = Boolean.Parse(reader.ReadElementContentAsString());
						break;
					case "CacheQueryResults":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.CacheQueryResults = Boolean.Parse(reader.ReadElementContentAsString());
						break;
					case "MaxObjectsInCache":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.CacheNumberOfObjects = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "MaxQueriesInCache":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.CacheNumberOfQueryResults = Int32.Parse(reader.ReadElementContentAsString());
						break;
				}
			});
		}

		/// <summary>
		/// Connection pool settings are read the same way. IsolationLevel takes member names of
		/// System.Data.IsolationLevel.
		/// </summary>
		private void ReadConnectionPoolSettings(XmlReader reader)
		{
			ReadNestedNodes(reader, delegate
			{
				switch (reader.LocalName)
				{
					case "ConnectionTimeout":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.ConnectionPoolActiveConnectionTimeout = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "MaxActiveConnections":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.ConnectionPoolMaxActive = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "MaxConnectionAge":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.IntegratedPoolMaxConnectionAge = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "MaxIdleConnections":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.IntegratedPoolMaxIdle = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "MinIdleConnections":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.IntegratedPoolMinIdle = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "ReservedConnections":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.ConnectionPoolReserved = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "ConnectRetryCount":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.IntegratedPoolConnectRetryCount = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "ConnectRetryInterval":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.IntegratedPoolConnectRetryIntervalMSec = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "TestInterval":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.IntegratedPoolTestInterval = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "PreparedStatementCache":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.IntegratedPoolPreparedStatementCacheEnabled = Boolean.Parse(reader.ReadElementContentAsString());
						break;
					case "MaxPreparedStatements":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.IntegratedPoolPreparedStatementCacheMax = Int32.Parse(reader.ReadElementContentAsString());
						break;
					case "BlockWhenFull":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.ConnectionPoolBlockWhenFull = Boolean.Parse(reader.ReadElementContentAsString());
						break;
					case "TestOnAlloc":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.IntegratedPoolTestOnAlloc = Boolean.Parse(reader.ReadElementContentAsString());
						break;
					case "TestOnRelease":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.IntegratedPoolTestOnRelease = Boolean.Parse(reader.ReadElementContentAsString());
						break;
					case "TestWhenIdle":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.IntegratedPoolTestWhenIdle = Boolean.Parse(reader.ReadElementContentAsString());
						break;
					case "TestOnException":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.IntegratedPoolTestOnException = Boolean.Parse(reader.ReadElementContentAsString());
						break;
					case "IsolationLevel":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.ConnectionPoolIsolationLevel = (IsolationLevel)Enum.Parse(typeof(IsolationLevel), reader.ReadElementContentAsString());
						break;
					case "Pool":
						reader.MoveToContent();
						((DataAccessModelSettings)Model.Settings).ConfigurationSettings.ConnectionPoolType = (DataAccessConnectionPoolType)Enum.Parse(typeof(DataAccessConnectionPoolType), reader.ReadElementContentAsString());
						break;
					case "InitSQL":
						ReadNestedNodes(reader, delegate
						{
							switch (reader.LocalName)
							{
								case "SqlQuery":
									// Several SqlQuery elements are joined with ";". Reading "A"
									// then "B" gives "A;B", and the text is appended to any value
									// already present.
									reader.MoveToContent();
									if (!string.IsNullOrEmpty(((DataAccessModelSettings)Model.Settings).ConfigurationSettings.ConnectionPoolInitSQL))
										((DataAccessModelSettings)Model.Settings).ConfigurationSettings.ConnectionPoolInitSQL += ";";
									((DataAccessModelSettings)Model.Settings).ConfigurationSettings.ConnectionPoolInitSQL += reader.ReadElementContentAsString();
									break;
							}
						});
						break;
				}
			});
		}

		/// <summary>
		/// Fills one NamingRules object from its child elements. Elements that are left out keep
		/// the earlier values, such as the unchanged defaults set in LoadXML.
		/// </summary>
		private void LoadNamingRules(XmlReader reader, NamingRules rules)
		{
			ReadNestedNodes(reader, delegate
			{
				switch (reader.LocalName)
				{
					case "AddPrefix":
						reader.MoveToContent();
						rules.AddPrefix = reader.ReadElementContentAsString();
						break;
					case "AddSuffix":
						reader.MoveToContent();
						rules.AddSuffix = reader.ReadElementContentAsString();
						break;
					case "RemovePrefix":
						reader.MoveToContent();
						rules.RemovePrefixes = reader.ReadElementContentAsString();
						break;
					case "RemoveSuffix":
						reader.MoveToContent();
						rules.RemoveSuffixes = reader.ReadElementContentAsString();
						break;
					case "CaseMode":
						reader.MoveToContent();
						rules.CodeCase = ParseNameCase(reader.ReadElementContentAsString());
						break;
					case "PluralizationMode":
						reader.MoveToContent();
						rules.Pluralization = (Pluralization)Enum.Parse(typeof(Pluralization), reader.ReadElementContentAsString());
						break;
					case "RemoveUnderscore":
						reader.MoveToContent();
						rules.RemoveUnderscores = Boolean.Parse(reader.ReadElementContentAsString());
						break;
					case "SchemaNameAsPrefix":
						reader.MoveToContent();
						// SchemaNameAsPrefix is a model-wide setting, so whichever rules block
						// names it last decides the value.
						Model.Settings.DatabaseFirstSettings.UseSchemaAsPrefix = Boolean.Parse(reader.ReadElementContentAsString());
						break;
				}
			});
		}

		/// <summary>
		/// The mapping is case-insensitive; null is treated as an empty string and falls through to
		/// the default.
		/// </summary>
		private NameCase ParseNameCase(string s)
		{
			switch ((s ?? "").ToLowerInvariant())
			{
				case "lower":
					// Any unknown value maps to first-letter uppercase.
					return NameCase.Lower;
				case "upper":
					return NameCase.Upper;
				case "unchanged":
					return NameCase.Unchanged;
				case "capitalize":
					return NameCase.Capitalized;
				default:
					return NameCase.FirstLetterUppercase;
			}
		}

		/// <summary>
		/// LoadClass reads a version field for "version", for "timestamp", and for unmatched text,
		/// which maps to Default.
		/// </summary>
		private DataAccessConcurrencyMode ParseConcurrencyMode(string s)
		{
			switch ((s ?? "").ToLowerInvariant())
			{
				case "version":
					return DataAccessConcurrencyMode.Version;
				case "none":
					return DataAccessConcurrencyMode.None;
				case "changed":
					return DataAccessConcurrencyMode.Changed;
				case "backend":
					return DataAccessConcurrencyMode.Backend;
				case "timestamp":
					return DataAccessConcurrencyMode.Timestamp;
				case "all":
					return DataAccessConcurrencyMode.All;
				default:
					return DataAccessConcurrencyMode.Default;
			}
		}

		/// <summary>
		/// "final" maps to Sealed; anything else, including null, gives None.
		/// </summary>
		private ClassInheritanceModifier ParseClassInheritanceModifier(string s)
		{
			switch ((s ?? "").ToLowerInvariant())
			{
				case "abstract":
					return ClassInheritanceModifier.Abstract;
				case "final":
					return ClassInheritanceModifier.Sealed;
				default:
					return ClassInheritanceModifier.None;
			}
		}

		/// <summary>
		/// For members, "final" becomes SealedOverride rather than Sealed.
		/// </summary>
		private MemberInheritanceModifier ParseMemberInheritanceModifier(string s)
		{
			switch ((s ?? "").ToLowerInvariant())
			{
				case "abstract":
					return MemberInheritanceModifier.Abstract;
				case "final":
					return MemberInheritanceModifier.SealedOverride;
				default:
					return MemberInheritanceModifier.None;
			}
		}

		/// <summary>
		/// "flat" and any other text give table-per-hierarchy; only "vertical" gives
		/// table-per-type.
		/// </summary>
		private InheritanceType ParseInheritanceType(string s)
		{
			switch ((s ?? "").ToLowerInvariant())
			{
				case "flat":
					return InheritanceType.TablePerHierarchy;
				case "vertical":
					return InheritanceType.TablePerType;
				default:
					return InheritanceType.TablePerHierarchy;
			}
		}

		/// <summary>
		/// Only "assembly" makes a class internal; every other value gives public.
		/// </summary>
		private ClassAccess ParseClassAccess(string s)
		{
			switch ((s ?? "").ToLowerInvariant())
			{
				case "assembly":
					return ClassAccess.Internal;
				default:
					return ClassAccess.Public;
			}
		}

		/// <summary>
		/// family maps to protected, assembly to internal and familyorassembly to protected
		/// internal. Unknown text gives public.
		/// </summary>
		private MemberAccess ParsePropertyAccess(string s)
		{
			switch ((s ?? "").ToLowerInvariant())
			{
				case "private":
					return MemberAccess.Private;
				case "family":
					return MemberAccess.Protected;
				case "assembly":
					return MemberAccess.Internal;
				case "familyorassembly":
					return MemberAccess.ProtectedInternal;
				default:
					return MemberAccess.Public;
			}
		}

		/// <summary>
		/// A missing or unknown behavior gives Default.
		/// </summary>
		private DataAccessKind ParseDataAccessKind(string s)
		{
			switch ((s ?? "").ToLowerInvariant())
			{
				case "readonly":
					return DataAccessKind.ReadOnly;
				case "insertonly":
					return DataAccessKind.InsertOnly;
				case "readwrite":
					return DataAccessKind.ReadWrite;
				default:
					return DataAccessKind.Default;
			}
		}

		/// <summary>
		/// Any value other than no, yes or all gives Default.
		/// </summary>
		private DataAccessCacheStrategy ParseDataAccessCacheStrategy(string s)
		{
			switch ((s ?? "").ToLowerInvariant())
			{
				case "no":
					return DataAccessCacheStrategy.No;
				case "yes":
					return DataAccessCacheStrategy.Yes;
				case "all":
					return DataAccessCacheStrategy.All;
				default:
					return DataAccessCacheStrategy.Default;
			}
		}

		/// <summary>
		/// Known generator names create a generator through DataAccessGenerators. Any other name
		/// returns null, which leaves the class without an IdGenerator.
		/// </summary>
		private IdGenerator ParseIdGenerator(string s)
		{
			switch ((s ?? "").ToLowerInvariant())
			{
				case "autoinc":
					return DataAccessGenerators.CreateGenerator("Autoinc");
				case "guid":
					return DataAccessGenerators.CreateGenerator("Guid");
				case "highlow":
					return DataAccessGenerators.CreateGenerator("HighLow");
				case "incrementalguid":
					return DataAccessGenerators.CreateGenerator("IncrementalGuid");
				case "verify":
					return DataAccessGenerators.CreateGenerator("Verify");
				default:
					return null;
			}
		}
	}
}
