/*
 * Reads and writes a data-access ORM model as an XML mapping document whose root element is
 * "dataaccess-mapping". Saving writes the root attributes first. Then come enum types and complex
 * types, each group inside a pseudo-class element, then each root class with its subclasses nested
 * recursively, then associations, then methods. Loading finds the root element and hands each
 * attribute and child element to callbacks through ReadAttributes and ReadNestedNodes. A stack of
 * ErrorObject entries tracks the current element path, so failures can be logged there when
 * ErrorLogEnabled is set, or rethrown otherwise. Inheritances and join-table key columns are
 * queued during reading and resolved afterwards, because a base class joins the model only after
 * all its nested subclasses have been read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Devart.Common;
using Devart.Common.Design;
using EntityDeveloper.Common;
using EntityDeveloper.Common.CodeGen;
using EntityDeveloper.Common.Diagnostics;
using EntityDeveloper.Common.Diagnostics.VisualElements;
using EntityDeveloper.Common.Modules;
using EntityDeveloper.Design;
using EntityDeveloper.DesignTime;
using EntityDeveloper.ER;
using EntityDeveloper.ER.Operations;
using EntityDeveloper.Mapping;
using EntityDeveloper.MetadataProvider.Schema;
using EntityDeveloper.ORM;
using EntityDeveloper.ORM.DataEdit;
using EntityDeveloper.ORM.Design;
using EntityDeveloper.Serialization;
using EntityDeveloper.UI.Designers;
using EntityDeveloper.UI.Dialogs;
using Devart.Common.Security;
using EntityDeveloper.DesignTime.Designers;
using EntityDeveloper.ER.CodeGen;

namespace EntityDeveloper.DataAccess.Serialization
{
	public class DataAccessModelSerializer : ModelSerializer
	{
		/// <summary>
		/// Holds what is known about a subclass while its element is being read, so the real
		/// DataAccessInheritance can be built once the base class has been added to the model.
		/// ErrorPath is a snapshot of the loadErrors stack taken when the subclass was read, so a
		/// later failure in FixInheritances is logged against the subclass element rather than
		/// against whatever path is current then.
		/// </summary>
		private class PendingInheritance
		{
			public string BaseClassName;
			public DataAccessClass DerivedClass;
			public InheritanceType InheritanceKind;
			public List<DataAccessColumn> KeyColumns;
			public ErrorObject[] ErrorPath;
			public string InheritanceGuid;

			/// <summary>
			/// The kind comes from the element name (subclass, joined-subclass or union-subclass).
			/// The key column list starts empty and is filled only from a key element under a
			/// joined-subclass.
			/// </summary>
			public PendingInheritance(InheritanceType kind)
			{
				InheritanceKind = kind;
				KeyColumns = new List<DataAccessColumn>();
			}
		}

		/// <summary>
		/// Pairs a join table created while reading a join element with the key columns read
		/// beneath it. FixJoinTables applies those columns only after the whole document has been
		/// loaded.
		/// </summary>
		private class PendingJoinTable
		{
			public DataAccessJoinTable JoinTable;
			public List<DataAccessColumn> KeyColumns;

			public PendingJoinTable(DataAccessClass parentClass)
			{
				JoinTable = new DataAccessJoinTable(parentClass);
				KeyColumns = new List<DataAccessColumn>();
			}
		}

		/// <summary>
		/// Namespace URI for the attributes this serializer adds on top of the plain mapping
		/// vocabulary, such as modifiers, procedure, struct and nullable. The loader matches most
		/// of these by LocalName, so they are accepted with or without the namespace.
		/// </summary>
		private const string serializationNamespace = "http://devart.com/schemas/EntityDeveloper/1.0";

		/// <summary>
		/// Reserved class names: a "class" element with one of these names holds complex types or
		/// enum types rather than an entity, and LoadClass diverts it before any DataAccessClass is
		/// created.
		/// </summary>
		private const string complexTypesName = "$ComplexTypes";
		private const string enumTypesName = "$EnumTypes";

		/// <summary>
		/// Message formats for EDApplicationException and error-log entries, filled in with
		/// string.Format; {0} and {1} are the names or values shown in each message.
		/// </summary>
		private const string invalidAssociationEnds = "Invalid one of the ends for association '{0}'";
		private const string invalidInvalidAttributeValue = "Invalid value '{0}' for attribute {1}.";
		private const string cannotDetectClassForAssociation = "Cannot detect class for association '{0}'.";
		private const string cannotDetectClassForProperty = "Cannot detect class for property '{0}'.";
		private const string cannotDetectClassForQuery = "Cannot detect return class for query '{0}'.";
		private const string relationClassNotFoundForRelationProperty = "Relation class '{0}' not found for relation property '{1}'.";

		private const string classNotFoundForProperty = "Class '{0}' not found for property '{1}'.";
		private const string propertyNotFoundForRelationProperty = "Property '{0}' not found for relation property '{1}'.";

		private const string baseClassNotSetForClass = "Base class is not set for '{0}' class.";
		private const string baseClassNotFoundForClass = "Base class '{0}' not found for '{1}' class.";

		/// <summary>
		/// Inheritances queued while one top-level class element and its nested subclasses are
		/// read. They are resolved by FixInheritances and cleared after every top-level class, even
		/// when loading that class fails.
		/// </summary>
		private List<PendingInheritance> delayedLoadForInheritances;
		/// <summary>
		/// Join tables queued across the whole load and applied only in FinalizeLoading, after
		/// every class element has been read.
		/// </summary>
		private List<PendingJoinTable> delayedLoadForJoinTable;
		/// <summary>
		/// Replaced by a new log on each load in InitLoading, so after a load it holds only the
		/// messages from that load.
		/// </summary>
		private ErrorLog errorLog;
		/// <summary>
		/// Element path used to key error-log entries. Each loader pushes an entry for the element
		/// it is reading and pops it in a finally block, so the stack mirrors the current XML
		/// nesting even when an exception escapes.
		/// </summary>
		private Stack<ErrorObject> loadErrors; //for errorlog
		/// <summary>
		/// When true, parse and model errors during loading are added to errorLog and reading
		/// continues with the next attribute or element. When false, the same errors propagate to
		/// the caller and stop the load.
		/// </summary>
		private	bool errorLogEnabled;

		public DataAccessModelSerializer()
		{
			delayedLoadForInheritances = new List<PendingInheritance>();
			delayedLoadForJoinTable = new List<PendingJoinTable>();
		}

		public bool ErrorLogEnabled
		{
			get { return errorLogEnabled; }
			set { errorLogEnabled = value; }
		}

		public ErrorLog ErrorLog
		{
			get { return errorLog; }
		}

		/// <summary>
		/// Supplies the settings serializer the base class uses, bound to the model this serializer
		/// is working on.
		/// </summary>
		protected override ModelSettingsSerializer CreateModelSettingsSerializer()
		{
			return new DataAccessModelSettingsSerializer(Model);
		}

		/// <summary>
		/// Only classes without a base inheritance are passed on, because SaveClass writes each
		/// derived class nested inside its base. Passing every class would write each subclass
		/// twice.
		/// </summary>
		public override void SaveModel(Stream stream)
		{
			IList<DataAccessClass> classes = Model.Classes.Where(c => c.BaseInheritance == null).OfType<DataAccessClass>().ToList();

			SaveModel(stream, classes);
		}

		public string GetXmlMappingText()
		{
			throw new NotSupportedException();
		}

		#region Save

		/// <summary>
		/// Writes UTF-8 without a byte-order mark, with indentation. CloseOutput is false, so the
		/// caller's stream stays open after the writer is disposed. The section order matters for
		/// loading: enum types and complex types come before classes, and classes come before
		/// associations and methods. The loader resolves property types, association ends and
		/// method return classes by looking up objects that are already in the model.
		/// </summary>
		private void SaveModel(Stream stream, IList<DataAccessClass> classes)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.CloseOutput = false;
			settings.Encoding = new UTF8Encoding(false);
			settings.Indent = true;

			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				writer.WriteStartDocument();
				writer.WriteStartElement("dataaccess-mapping");

				DataAccessContextModel rm = (DataAccessContextModel)Model;

				// Root attributes are written only when they differ from the default. When an
				// attribute is absent on reload, the model keeps its own default. For example, a
				// Lazy default load behavior and a List collection type produce no attributes at
				// all.
				if (!string.IsNullOrEmpty(rm.ContextNamespace))
					writer.WriteAttributeString("context-namespace", rm.ContextNamespace);
				if (!string.IsNullOrEmpty(rm.DefaultSchema))
					writer.WriteAttributeString("schema", rm.DefaultSchema);

				if (rm.InheritanceModifier != ClassInheritanceModifier.None)
					writer.WriteAttributeString("inheritance-modifier", Enum.GetName(typeof(ClassInheritanceModifier), rm.InheritanceModifier));

				string namespaceName = rm.DefaultNamespace;
				if (!string.IsNullOrEmpty(namespaceName))
					writer.WriteAttributeString("namespace", namespaceName);

				if (rm.DefaultLoadBehavior != DataAccessLoadBehavior.Lazy)
					writer.WriteAttributeString("default-load-behavior", rm.DefaultLoadBehavior.ToString());
				if (rm.DefaultCollectionType != DataAccessCollectionType.List)
					writer.WriteAttributeString("default-collection-type", rm.DefaultCollectionType.ToString());

				// The name and modifier are written in the serializer namespace. The loader
				// matches them by LocalName in the default branch of its root attribute switch.
				if (!rm.IsDefaultName)
					writer.WriteAttributeString("name", serializationNamespace, rm.Name);

				if (rm.Modifier != ClassAccess.Public)
					writer.WriteAttributeString("modifier", serializationNamespace, rm.Modifier.ToString());

				WriteExtendedAttributes(writer, rm);
				SaveModelObjectAttributes(writer, rm);

				// Despite its name, this call writes the enum types under the $EnumTypes
				// pseudo-class. The loader reads that section back through LoadModelSettings.
				SaveModelSettings(writer);
				SaveComplexTypes(writer);

				foreach (DataAccessClass cl in classes)
					SaveClass(writer, cl);

				SaveAssociations(writer);

				SaveMethods(writer);

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes one class element and, recursively, all of its derived classes inside it. The
		/// element name encodes how the class inherits. A root class is "class",
		/// table-per-hierarchy is "subclass", table-per-type is "joined-subclass", and any other
		/// inheritance type is "union-subclass". The loader maps these names back to an
		/// InheritanceType.
		/// </summary>
		private void SaveClass(XmlWriter writer, DataAccessClass cl)
		{
			DataAccessInheritance inheritance = (DataAccessInheritance)cl.BaseInheritance;

			string nodeName;
			if (inheritance != null)
			{
				switch (inheritance.Type)
				{
					case InheritanceType.TablePerHierarchy:
						nodeName = "subclass";
						break;
					case InheritanceType.TablePerType:
						nodeName = "joined-subclass";
						break;
					default:
						nodeName = "union-subclass";
						break;
				}
			}
			else
			{
				nodeName = "class";
			}
			writer.WriteStartElement(nodeName);

			writer.WriteAttributeString("name", BaseClass.GetFullName(cl.Name, cl.Namespace, null));
			writer.WriteAttributeString("entity-set", cl.EntitySet);

			// A table is written for root classes, table-per-type subclasses and non-abstract
			// table-per-concrete-type subclasses. Table-per-hierarchy subclasses share their
			// root's table, and an abstract concrete-type subclass gets no table.
			if (inheritance == null || inheritance.Type == InheritanceType.TablePerType ||
				(inheritance.Type == InheritanceType.TablePerConcreteType && !cl.IsAbstract))
			{
				string table = cl.Table;
				writer.WriteAttributeString("table", table);

				if (!string.IsNullOrEmpty(cl.Schema))
					writer.WriteAttributeString("schema", cl.Schema);
			}

			// A discriminator value matters only inside a table-per-hierarchy tree. That means a
			// root with at least one table-per-hierarchy derived class, or a table-per-hierarchy
			// subclass itself.
			if ((inheritance == null && cl.DerivedInheritances.Any(inh => inh.Type == InheritanceType.TablePerHierarchy)) ||
				(inheritance != null && inheritance.Type == InheritanceType.TablePerHierarchy))
			{
				if (!string.IsNullOrEmpty(cl.DiscriminatorValue))
					writer.WriteAttributeString("discriminator-value", cl.DiscriminatorValue);
			}

			if (cl.DeleteOrphans)
				writer.WriteAttributeString("delete-orphans", cl.DeleteOrphans.ToString());

			if (cl.UpdateSchema)
				writer.WriteAttributeString("update-schema", cl.UpdateSchema.ToString());

			if (cl.CascadeDelete != null)
				writer.WriteAttributeString("cascade-delete", cl.CascadeDelete.ToString());

			if (cl.CacheStrategy != DataAccessCacheStrategy.No)
				writer.WriteAttributeString("cache-strategy", cl.CacheStrategy.ToString());

			if (cl.AccessKind != DataAccessKind.Default)
				writer.WriteAttributeString("access-kind", cl.AccessKind.ToString());

			// The concurrency mode is written only on root classes. Subclass elements never carry
			// it.
			if (inheritance == null && cl.ConcurrencyMode != DataAccessConcurrencyMode.None)
				writer.WriteAttributeString("concurrency-mode", cl.ConcurrencyMode.ToString());

			if (cl.InheritanceModifier != ClassInheritanceModifier.None)
				writer.WriteAttributeString("inheritance-modifier", cl.InheritanceModifier.ToString());

			// The inheritance Guid is saved so that LoadInheritance can give the rebuilt
			// inheritance the same Guid instead of a new one.
			if (inheritance != null)
				writer.WriteAttributeString("InheritanceGuid", serializationNamespace, inheritance.Guid);

			if (cl.Modifier != ClassAccess.Public)
				writer.WriteAttributeString("modifier", serializationNamespace, cl.Modifier.ToString());

			WriteExtendedAttributes(writer, cl);
			WriteDocumentationIfNeeded(writer, cl.Documentation);
			SaveModelObjectAttributes(writer, cl);

			// Identifier mapping is written only where a class owns its key: root classes and
			// table-per-concrete-type subclasses. Two or more key properties, or a single
			// complex-typed key, give a composite-id. A single scalar key gives an id element, and
			// a class with no key writes neither. For example, keys OrderId and LineNo produce a
			// composite-id with two key-property children.
			if (inheritance == null || inheritance.Type == InheritanceType.TablePerConcreteType)
			{
				IList<DataAccessProperty> uniqueProperties = 
					cl.Properties.Where(p => p.PrimaryKey).Cast<DataAccessProperty>().ToArray();
				if (uniqueProperties.Count > 1 || (uniqueProperties.Count == 1 && uniqueProperties[0].IsComplexType))
					SavePropertiesAsCompositeId(writer, uniqueProperties);
				else if (uniqueProperties.Count == 1)
					SaveIdProperty(writer, uniqueProperties[0]);

				SaveIdGenerator(writer, cl.IdGenerator);
			}

			if (inheritance == null)
			{
				// The discriminator element is written only for a table-per-hierarchy root that
				// actually has derived classes.
				if (cl.InheritanceType == InheritanceType.TablePerHierarchy && cl.DerivedInheritances.Count > 0)
					SaveDiscriminator(writer, cl.Discriminator);

				// The concurrency property is written here because SaveProperties skips it. This
				// places it right after the identifier and discriminator in the class element.
				if (cl.ConcurrencyProperty != null)
					SaveProperty(writer, cl.ConcurrencyProperty, new PropertyMappingKey(), false);
			}
			else if (inheritance.Type == InheritanceType.TablePerType)
			{
				// A joined-subclass lists the key columns that link its table to the base table.
				// The loader reads them back only for table-per-type subclasses.
				SaveKeyColumns(writer, inheritance.GetKeyColumns());
			}

			// Passing a null join writes only the properties that are not assigned to any join
			// table. Properties mapped to join tables are written inside their join elements
			// below.
			SaveProperties(writer, cl, null);

			if (cl.AllowsJoin())
			{
				foreach (DataAccessJoinTable join in cl.JoinTables)
					SaveJoin(writer, join);
			}

			// Derived classes are written inside this class's element before it is closed. The
			// loader relies on this nesting to supply each subclass's default base class name.
			foreach (DataAccessInheritance derivedInheritance in cl.DerivedInheritances)
				SaveClass(writer, (DataAccessClass)derivedInheritance.DerivedClass);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a method with its procedure, schema and parameters. A method whose MethodType is
		/// not Procedure also gets a return description.
		/// </summary>
		private void SaveMethod(XmlWriter writer, DataAccessMethod method)
		{
			writer.WriteStartElement("method");

			writer.WriteAttributeString("name", method.Name);

			if (!string.IsNullOrEmpty(method.Procedure))
				writer.WriteAttributeString("procedure", serializationNamespace, method.Procedure);

			if (!string.IsNullOrEmpty(method.Schema))
				writer.WriteAttributeString("schema", method.Schema);

			if (method.TableValuedFunction)
				writer.WriteAttributeString("table-valued-function", serializationNamespace, "true");

			WriteExtendedAttributes(writer, method);
			WriteDocumentationIfNeeded(writer, method.Documentation);
			SaveModelObjectAttributes(writer, method);

			if (method.MethodType != MethodType.Procedure)
			{
				// A scalar return type (a DataAccessType, an enum type, or a plain string) becomes
				// a return-scalar element with the fixed column "return_value". Any other return
				// type becomes a return element naming one or more classes.
				if (method.ReturnType is DataAccessType || method.ReturnType is DataAccessEnumType ||
					method.ReturnType is string)
				{
			        writer.WriteStartElement("return-scalar");
					writer.WriteAttributeString("column", "return_value");
					writer.WriteAttributeString("type", TypeName(method.ReturnType));
			        writer.WriteEndElement();
				}
				else
				{
					writer.WriteStartElement("return");
					string returnClassName = "";
                    // A list of return types is joined with semicolons. For example, return types
                    // Order and Customer produce class="Order;Customer", which LoadMethod splits
                    // again on ';'. Elements that are not ICodeElement contribute their ToString
                    // text.
                    if (method.ReturnType is IList)
                    {
                        foreach (object tempReturnType in (IList)method.ReturnType)
                        {
                            if (!string.IsNullOrEmpty(returnClassName))
                                returnClassName += ";";

                            if (tempReturnType is ICodeElement)
                                returnClassName += ((ICodeElement)tempReturnType).Name;
                            else
                                returnClassName += tempReturnType.ToString();
                        }
                    }
                    else if (method.ReturnType is ICodeElement)
                        returnClassName = ((ICodeElement)method.ReturnType).Name;
                    else
                        returnClassName = method.ReturnType.ToString();

					writer.WriteAttributeString("class", returnClassName);
					writer.WriteEndElement(); 
				}
			}

			foreach (DataAccessParameter p in method.Parameters)
			{
				writer.WriteStartElement("parameter");

                writer.WriteAttributeString("name", p.Name);
                // Direction is written only when it is not Input, so a parameter without the
                // attribute keeps the direction a new DataAccessParameter starts with.
                if (p.Direction != ParameterDirection.Input)
                    writer.WriteAttributeString("parameter-direction", serializationNamespace, 
                        ParameterDirectionConverter.ToString(p.Direction));

				writer.WriteAttributeString("type", TypeName(p.Type));

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a join element: the table, then the key columns that link it to the class table,
		/// then only the class properties that are assigned to this join table.
		/// </summary>
		private void SaveJoin(XmlWriter writer, DataAccessJoinTable join)
		{
			writer.WriteStartElement("join");

			writer.WriteAttributeString("table", join.Table);
			if (join.Schema != "")
				writer.WriteAttributeString("schema", join.Schema);

			SaveKeyColumns(writer, join.GetKeyColumns());

			SaveProperties(writer, join.BaseClass, join);

			writer.WriteEndElement();
		}

		private void SaveDiscriminator(XmlWriter writer, DataAccessDiscriminator d)
		{
			writer.WriteStartElement("discriminator");

			// Int32 is left implicit; any other discriminator type is written by name.
			if (d.Type != DataAccessType.Int32)
				writer.WriteAttributeString("type", TypeName(d.Type));
			SaveColumn(writer, d.Column);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Primary keys and the concurrency property are skipped because SaveClass writes them in
		/// their own elements. Properties that belong to a different join table than the one given
		/// are also skipped. Complex-typed properties are expanded as components with their member
		/// columns, using a path key.
		/// </summary>
		private void SaveProperties(XmlWriter writer, DataAccessClass cl, DataAccessJoinTable join)
		{
			PropertyMappingKey key = new PropertyMappingKey();
			foreach (DataAccessProperty p in cl.Properties)
			{
				if (p.PrimaryKey || p == cl.ConcurrencyProperty || p.JoinTable != join)
					continue;

				if (p.IsComplexType)
					SaveComponent(writer, p, key, false, true, true);
				else
					SaveProperty(writer, p, key);
			}
		}

		/// <summary>
		/// Enum types record their full class name, including namespace, in a "class" attribute.
		/// </summary>
		protected override void SaveEnumTypeAdditonalAttributes(XmlWriter writer, EnumType enumType)
		{
			writer.WriteAttributeString("class", BaseClass.GetFullName(enumType.Name, ((DataAccessEnumType)enumType).Namespace, null));
		}

		/// <summary>
		/// Returns true when the attribute was consumed here. If setting the name fails and logging
		/// is enabled, the message is logged and true is still returned, so the enum type keeps its
		/// previous name and loading goes on.
		/// </summary>
		protected override bool LoadEnumTypeAdditonalAttribute(XmlReader reader, EnumType type)
		{
			if (reader.Name == "class")
			{
				try
				{
					((DataAccessEnumType)type).Name = reader.GetAttribute("class");
				}
				catch (EDApplicationException e)
				{
					if (ErrorLogEnabled)
					{
						errorLog[loadErrors].Messages.Add(e.Message);
						return true;
					}
					else
					{
						throw;
					}
				}
				return true;
			}
			return false;
		}

		private void SaveMethods(XmlWriter writer)
		{
			DataAccessContextModel cm = (DataAccessContextModel)Model;
			if (cm.Methods.Count > 0)
			{
				foreach (DataAccessMethod m in cm.Methods)
				{
					SaveMethod(writer, m);
				}
			}
		}

		/// <summary>
		/// Complex types are grouped inside a pseudo-class element named $ComplexTypes, and nothing
		/// is written when the model has none. On load, LoadClass recognises the name and sends the
		/// element to LoadComplexTypes.
		/// </summary>
		private void SaveComplexTypes(XmlWriter writer)
		{
			if (Model.ComplexTypes.Count > 0)
			{
				writer.WriteStartElement("class");
				writer.WriteAttributeString("name", complexTypesName);
				foreach(DataAccessComplexType complexType in Model.ComplexTypes)
				{
					SaveComplexType(writer, complexType);
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Enum types are grouped inside a pseudo-class element named $EnumTypes, and nothing is
		/// written when there are none.
		/// </summary>
		private void SaveModelSettings(XmlWriter writer)
		{
			if (Model.EnumTypes.Count > 0)
			{
				writer.WriteStartElement("class");
				writer.WriteAttributeString("name", enumTypesName);
				foreach (DataAccessEnumType enumType in Model.EnumTypes)
				{
					SaveEnumType(writer, enumType);
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes a complex type's definition. The struct flag is always written, while IsExternal
		/// and a non-public modifier appear only when set. Nested complex-typed members are written
		/// as bare component headers without children, because their own definition is saved as a
		/// separate entry in the same section.
		/// </summary>
		private void SaveComplexType(XmlWriter writer, DataAccessComplexType complexType)
		{
			writer.WriteStartElement("component");

			writer.WriteAttributeString("class", BaseClass.GetFullName(complexType.Name, complexType.Namespace, null));
			writer.WriteAttributeString("struct", serializationNamespace, complexType.IsStruct.ToString());
			if (complexType.IsExternal)
				writer.WriteAttributeString("IsExternal", complexType.IsExternal.ToString());

			if (complexType.Modifier != ClassAccess.Public)
				writer.WriteAttributeString("modifier", serializationNamespace, complexType.Modifier.ToString());

			WriteExtendedAttributes(writer, complexType);
			WriteDocumentationIfNeeded(writer, complexType.Documentation);
			SaveModelObjectAttributes(writer, complexType);

			PropertyMappingKey key = new PropertyMappingKey();
			foreach (DataAccessProperty p in complexType.Properties)
			{
				if (p.IsComplexType)
					SaveComponent(writer, p, key, false, false, false);
				else
					SaveProperty(writer, p, key, false);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a component for a complex-typed property. When compositeIdClause is true, only
		/// name and class are written, because the element is a path step whose full definition
		/// lives elsewhere. When propertiesAsPath is true, each member is written beneath it with
		/// the path extended by this property. Members therefore record columns specific to this
		/// use. For example, Customer.Address.City is looked up under the path [Address].
		/// </summary>
		private void SaveComponent(XmlWriter writer, DataAccessProperty p, PropertyMappingKey pathKey, bool compositeIdClause,
			bool propertiesAsPath, bool tmpRecursion)
		{
			writer.WriteStartElement("component");

			DataAccessComplexType dp = (DataAccessComplexType)p.Type;

			writer.WriteAttributeString("name", p.Name);
			writer.WriteAttributeString("class", BaseClass.GetFullName(dp.Name, dp.Namespace, null));

			if (!compositeIdClause)
			{
				if (p.Access != DataAccessKind.Default)
					writer.WriteAttributeString("access", p.Access.ToString());
				if (p.LoadBehavior != null)
					writer.WriteAttributeString("load-behavior", p.LoadBehavior.ToString());
				if (p.InheritanceModifier != MemberInheritanceModifier.None)
					writer.WriteAttributeString("inheritance-modifier", serializationNamespace, p.InheritanceModifier.ToString());
				if (p.GetterModifier != MemberAccess.Public)
					writer.WriteAttributeString("getter-modifier", serializationNamespace, p.GetterModifier.ToString());
				if (p.SetterModifier != MemberAccess.Public)
					writer.WriteAttributeString("setter-modifier", serializationNamespace, p.SetterModifier.ToString());
				if (!string.IsNullOrEmpty(p.Prefix))
					writer.WriteAttributeString("prefix", serializationNamespace, p.Prefix);

				WriteAdvancedPropertyAttributes(writer, p);
				WriteExtendedAttributes(writer, p);
				WriteDocumentationIfNeeded(writer, p.Documentation);
				SaveModelObjectAttributes(writer, p);
			}

			if (propertiesAsPath)
			{
				// add a new key of properties
				pathKey = new PropertyMappingKey(pathKey.PropertyPath, p);
				// save the path child elements
				foreach (DataAccessProperty path in dp.Properties)
				{
					if (path.IsComplexType)
						SaveComponent(writer, path, pathKey, true, true, tmpRecursion);
					else
						SaveProperty(writer, path, pathKey, true);
				}
			}

			writer.WriteEndElement();
		}

		private void SaveProperty(XmlWriter writer, DataAccessProperty p, PropertyMappingKey pathKey)
		{
			SaveProperty(writer, p, pathKey, false);
		}

		private void SaveProperty(XmlWriter writer, DataAccessProperty p, PropertyMappingKey pathKey, 
			bool compositeIdClause)
		{
			// The column is looked up for the given path. When no mapping source exists for that
			// path, nothing is written for the property.
			DataAccessColumn column = (DataAccessColumn)p.PropertyMapping.GetSource(pathKey);
			if (column == null)
				return;
			if (p.ParentClass is DataAccessClass && ((DataAccessClass)p.ParentClass).ConcurrencyProperty == p)
            	writer.WriteStartElement("concurrency");
			else
				writer.WriteStartElement("property");

			writer.WriteAttributeString("name", p.Name);
			// Inside a path (compositeIdClause true) only the name and column are written. Type,
			// modifiers and documentation come from the complex type's own definition.
			if (!compositeIdClause)
			{
				if (p.Type != null)
					writer.WriteAttributeString("type", TypeName(p.Type));
				if (p.Access != DataAccessKind.Default)
					writer.WriteAttributeString("access", p.Access.ToString());
				if (p.LoadBehavior != null)
					writer.WriteAttributeString("load-behavior", p.LoadBehavior.ToString());
				if (p.InheritanceModifier != MemberInheritanceModifier.None)
					writer.WriteAttributeString("inheritance-modifier", serializationNamespace, p.InheritanceModifier.ToString());
				if (p.GetterModifier != MemberAccess.Public)
					writer.WriteAttributeString("getter-modifier", serializationNamespace, p.GetterModifier.ToString());
				if (p.SetterModifier != MemberAccess.Public)
					writer.WriteAttributeString("setter-modifier", serializationNamespace, p.SetterModifier.ToString());
				if (p.Nullable)
					writer.WriteAttributeString("nullable", serializationNamespace, p.Nullable.ToString());

				WriteAdvancedPropertyAttributes(writer, p);
				WriteExtendedAttributes(writer, p);
				WriteDocumentationIfNeeded(writer, p.Documentation);
				SaveModelObjectAttributes(writer, p);
			}

			SaveColumn(writer, column, pathKey);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the single scalar identifier of a class, including its column, with all facets
		/// written since no path is involved.
		/// </summary>
		private void SaveIdProperty(XmlWriter writer, DataAccessProperty p)
		{
			writer.WriteStartElement("id");

			writer.WriteAttributeString("name", p.Name);
			if (p.Type != null)
				writer.WriteAttributeString("type", TypeName(p.Type));
			if (p.Access != DataAccessKind.Default)
				writer.WriteAttributeString("access", p.Access.ToString());
			if (p.InheritanceModifier != MemberInheritanceModifier.None)
				writer.WriteAttributeString("inheritance-modifier", serializationNamespace, p.InheritanceModifier.ToString());
			if (p.GetterModifier != MemberAccess.Public)
				writer.WriteAttributeString("getter-modifier", serializationNamespace, p.GetterModifier.ToString());
			if (p.SetterModifier != MemberAccess.Public)
				writer.WriteAttributeString("setter-modifier", serializationNamespace, p.SetterModifier.ToString());

			WriteAdvancedPropertyAttributes(writer, p);
			WriteExtendedAttributes(writer, p);
			WriteDocumentationIfNeeded(writer, p.Documentation);
			SaveModelObjectAttributes(writer, p);

			SaveColumn(writer, p.Column);

			writer.WriteEndElement();
		}

		/// <summary>
		/// A custom generator is saved under its Class name and any other generator under its Name,
		/// and both are read back through DataAccessGenerators.CreateGenerator. Each parameter
		/// becomes a param element whose text is the value.
		/// </summary>
		protected override void SaveIdGenerator(XmlWriter writer, IdGenerator generator)
		{
			if (generator != null)
			{
				writer.WriteStartElement("generator");

				string generatorClassName;
				if (generator is CustomGenerator)
					generatorClassName = ((CustomGenerator)generator).Class;
				else
					generatorClassName = generator.Name;

				writer.WriteAttributeString("class", generatorClassName);

				foreach (KeyValuePair<string, string> pair in generator.Parameters)
				{
					writer.WriteStartElement("param");
					writer.WriteAttributeString("name", pair.Key);
					writer.WriteValue(pair.Value);
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// A single complex-typed key becomes a named composite-id whose key-property children are
		/// the complex type's members, each mapped under the path [key property]. Several scalar
		/// keys become an unnamed composite-id with one key-property per key and no path.
		/// </summary>
		private void SavePropertiesAsCompositeId(XmlWriter writer, IList<DataAccessProperty> properties)
		{
			writer.WriteStartElement("composite-id");

			if (properties.Count == 1)
			{
				DataAccessProperty p = properties[0];

				DataAccessComplexType dp = (DataAccessComplexType) p.Type;

				writer.WriteAttributeString("name", p.Name);
				writer.WriteAttributeString("class", BaseClass.GetFullName(dp.Name, dp.Namespace, null));
				if (p.Access != DataAccessKind.Default)
					writer.WriteAttributeString("access", p.Access.ToString());
				if (p.InheritanceModifier != MemberInheritanceModifier.None)
					writer.WriteAttributeString("inheritance-modifier", serializationNamespace, 
						p.InheritanceModifier.ToString());
				if (p.GetterModifier != MemberAccess.Public)
					writer.WriteAttributeString("getter-modifier", serializationNamespace, 
						p.GetterModifier.ToString());
				if (p.SetterModifier != MemberAccess.Public)
					writer.WriteAttributeString("setter-modifier", serializationNamespace, 
						p.SetterModifier.ToString());
				if (!string.IsNullOrEmpty(p.Prefix))
					writer.WriteAttributeString("prefix", serializationNamespace, p.Prefix);

				WriteAdvancedPropertyAttributes(writer, p);
				WriteExtendedAttributes(writer, p);
				WriteDocumentationIfNeeded(writer, p.Documentation);
				SaveModelObjectAttributes(writer, p);

				PropertyMappingKey pathKey = new PropertyMappingKey(new object[] { p });
				foreach (DataAccessProperty path in dp.Properties)
				{
					SaveKeyProperty(writer, path, pathKey);
				}
			}
			else
			{
				PropertyMappingKey pathKey = new PropertyMappingKey();
				foreach (DataAccessProperty p in properties)
				{
					SaveKeyProperty(writer, p, pathKey);
				}
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Full attributes are written only for keys without a path. Members of a complex key get
		/// just their name and path-specific column. key-generator-member is written only when the
		/// class has more than one primary key and this property is marked as a generator member.
		/// </summary>
		private void SaveKeyProperty(XmlWriter writer, DataAccessProperty p, PropertyMappingKey pathKey)
		{
			DataAccessColumn column = (DataAccessColumn)p.PropertyMapping.GetSource(pathKey);
			if (column == null)
				return;

			writer.WriteStartElement("key-property");

			writer.WriteAttributeString("name", p.Name);
			if (pathKey.PropertyPath.Count == 0)
			{
				if (p.Type != null)
					writer.WriteAttributeString("type", TypeName(p.Type));
				if (p.Access != DataAccessKind.Default)
					writer.WriteAttributeString("access", p.Access.ToString());
				if (p.InheritanceModifier != MemberInheritanceModifier.None)
					writer.WriteAttributeString("inheritance-modifier", serializationNamespace, p.InheritanceModifier.ToString());
				if (p.GetterModifier != MemberAccess.Public)
					writer.WriteAttributeString("getter-modifier", serializationNamespace, p.GetterModifier.ToString());
				if (p.SetterModifier != MemberAccess.Public)
					writer.WriteAttributeString("setter-modifier", serializationNamespace, p.SetterModifier.ToString());
				if (p.ParentClass.Properties.Count(pr => pr.PrimaryKey) > 1 && p.GeneratorMember)
					writer.WriteAttributeString("key-generator-member", "true");

				WriteAdvancedPropertyAttributes(writer, p);
				WriteExtendedAttributes(writer, p);
				WriteDocumentationIfNeeded(writer, p.Documentation);
				SaveModelObjectAttributes(writer, p);
			}

			SaveColumn(writer, column, pathKey);

			writer.WriteEndElement();
		}

		/// <summary>
		/// The key element is omitted entirely when there are no columns, so the loader leaves the
		/// owner's key column list empty.
		/// </summary>
		private void SaveKeyColumns(XmlWriter writer, IList<DataAccessColumn> ownerColumns)
		{
			if (ownerColumns.Count > 0)
			{
				writer.WriteStartElement("key");
				foreach (DataAccessColumn c in ownerColumns)
				{
					SaveColumn(writer, c, null, true);
				}
				writer.WriteEndElement();
			}
		}

		private void SaveColumn(XmlWriter writer, DataAccessColumn column)
		{
			SaveColumn(writer, column, null, true);
		}

		private void SaveColumn(XmlWriter writer, DataAccessColumn column, PropertyMappingKey pathKey)
		{
			SaveColumn(writer, column, pathKey, true);
		}
		
		/// <summary>
		/// Without a path, each facet is written when it is set: non-empty, non-null, or true. With
		/// a non-empty path, the column is an override stored for that path. It is compared with
		/// the property's base column, and only facets that differ are written. If the override is
		/// the base column object itself, nothing is written at all. For example, a base length of
		/// 50 and an override length of 100 produce length="100", while an equal default is
		/// omitted.
		/// </summary>
		private void SaveColumn(XmlWriter writer, DataAccessColumn column, PropertyMappingKey pathKey, bool writeAttributes)
		{
			string columnName;
			DataAccessColumn mappedColumn = null;
			columnName = column.Name;
			if (pathKey != null && pathKey.PropertyPath.Count > 0)
			{
				mappedColumn = (DataAccessColumn)((PropertyMappingValue)column.Owner).Property.PropertyMapping.Source;
				if (mappedColumn == column)
					return;
			}

			writer.WriteStartElement("column");
			writer.WriteAttributeString("name", columnName);
			if (writeAttributes)
			{
				if ((mappedColumn != null ? mappedColumn.Default != column.Default : !string.IsNullOrEmpty(column.Default)))
					writer.WriteAttributeString("default", column.Default);

				if (mappedColumn == null || mappedColumn.NotNull != column.NotNull)
				{
					// notNull is written only when the column sets it explicitly.
					if (column.NotNull != null)
						writer.WriteAttributeString("not-null", column.NotNull.Value.ToString());
				}
				if ((mappedColumn == null || mappedColumn.Length != column.Length) && column.Length != null)
					writer.WriteAttributeString("length", column.Length.ToString());
				if ((mappedColumn == null || mappedColumn.Precision != column.Precision) && column.Precision != null)
					writer.WriteAttributeString("precision", column.Precision.ToString());
				if ((mappedColumn == null || mappedColumn.Scale != column.Scale) && column.Scale != null)
					writer.WriteAttributeString("scale", column.Scale.ToString());
				if ((mappedColumn != null ? mappedColumn.SqlType != column.SqlType : !string.IsNullOrEmpty(column.SqlType)))
					writer.WriteAttributeString("sql-type", column.SqlType);
				if ((mappedColumn != null ? mappedColumn.Unique != column.Unique : column.Unique))
					writer.WriteAttributeString("unique", column.Unique.ToString());
				if ((mappedColumn != null ? mappedColumn.UniqueKey != column.UniqueKey : !string.IsNullOrEmpty(column.UniqueKey)))
					writer.WriteAttributeString("unique-key", column.UniqueKey);
				if ((mappedColumn != null ? mappedColumn.FixedLength != column.FixedLength : column.FixedLength))
					writer.WriteAttributeString("fixed-length", serializationNamespace, column.FixedLength.ToString());
				if ((mappedColumn == null || mappedColumn.Unicode != column.Unicode) && 
					(column.Unicode != null))
					writer.WriteAttributeString("unicode", serializationNamespace, column.Unicode.Value.ToString());
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// The associations section is omitted when the model has none.
		/// </summary>
		private void SaveAssociations(XmlWriter writer)
		{
			if (Model.Associations.Count > 0)
			{
				writer.WriteStartElement("associations");

				foreach (DataAccessAssociation association in Model.Associations)
				{
					SaveAssociation(writer, association);
				}

				writer.WriteEndElement();
			}
		}

		private void SaveAssociation(XmlWriter writer, DataAccessAssociation association)
		{
			writer.WriteStartElement("association");

			writer.WriteAttributeString("name", association.Name);
			// The join table and its schema are meaningful only for many-to-many associations, so
			// they are written only in that case.
			writer.WriteAttributeString("cardinality", association.GetCardinality().ToString());
			if (association.GetCardinality() == Cardinality.ManyToMany)
			{
				if (!string.IsNullOrEmpty(association.JoinTable))
					writer.WriteAttributeString("table", association.JoinTable);
				if (!string.IsNullOrEmpty(association.JoinTableSchema))
					writer.WriteAttributeString("schema", association.JoinTableSchema);
			}

			WriteExtendedAttributes(writer, association);

			// The parent end is always written as end1 and the child as end2, matching the order
			// in which LoadAssociation assigns them.
			SaveAssociationEnd(writer, association.Parent, "end1");
			SaveAssociationEnd(writer, association.Child, "end2");

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one association end. Class and relation-class use the short class Name, because
		/// LoadAssociationEnd looks up the relation class by Name. Collection attributes are
		/// written only for ends with Multiplicity Many, and "constrained" is always written for
		/// single ends. Each referenced property is listed; for many-to-many, the column it maps to
		/// under this end's path is added as well.
		/// </summary>
		private void SaveAssociationEnd(XmlWriter writer, DataAccessRelationProperty prop, string nodeName)
		{
			DataAccessAssociation association = (DataAccessAssociation)prop.Association;
			DataAccessRelationProperty oppositeProp = (DataAccessRelationProperty)prop.OppositeRelationProperty;

			Cardinality cardinality = association.GetCardinality();

			writer.WriteStartElement(nodeName);

			writer.WriteAttributeString("multiplicity", prop.Multiplicity.ToString());
			writer.WriteAttributeString("name", prop.Name);
			writer.WriteAttributeString("class", prop.ParentClass.Name);
			writer.WriteAttributeString("relation-class", prop.RelationClass.Name);

			if (!prop.Generate)
				writer.WriteAttributeString("generate", prop.Generate.ToString());

			if (prop.Access != DataAccessKind.Default)
				writer.WriteAttributeString("access", prop.Access.ToString());

			if (prop.LoadBehavior != null)
				writer.WriteAttributeString("load-behavior", prop.LoadBehavior.ToString());

			if (prop.IsDependent)
				writer.WriteAttributeString("dependent", prop.IsDependent.ToString());

			if (prop.Multiplicity == Multiplicity.Many)
			{
				if (prop.CollectionType != null)
					writer.WriteAttributeString("collection-type", prop.CollectionType.ToString());
				if (prop.IsManaged)
					writer.WriteAttributeString("managed", prop.IsManaged.ToString());
				if (!string.IsNullOrEmpty(prop.OrderBy))
					writer.WriteAttributeString("order-by", prop.OrderBy);
			}
			else
			{
				writer.WriteAttributeString("constrained", prop.Constrained.ToString());
			}

			if (prop.InheritanceModifier != MemberInheritanceModifier.None)
				writer.WriteAttributeString("inheritance-modifier", serializationNamespace, prop.InheritanceModifier.ToString());
			if (prop.GetterModifier != MemberAccess.Public)
				writer.WriteAttributeString("getter-modifier", serializationNamespace, prop.GetterModifier.ToString());
			if (prop.SetterModifier != MemberAccess.Public)
				writer.WriteAttributeString("setter-modifier", serializationNamespace, prop.SetterModifier.ToString());
            if (!string.IsNullOrEmpty(prop.DisplayName))
                writer.WriteAttributeString("DisplayName", serializationNamespace, prop.DisplayName);

			WriteExtendedAttributes(writer, prop);
			WriteDocumentationIfNeeded(writer, prop.Documentation);
			SaveModelObjectAttributes(writer, prop);

			foreach (DataAccessProperty p in prop.Properties)
			{
				writer.WriteStartElement("property");

				writer.WriteAttributeString("name", p.Name);
				if (cardinality == Cardinality.ManyToMany)
				{
					// For many-to-many associations the column is read from the mapping keyed by
					// this relation end. LoadAssociationEnd stores it under the same kind of key.
					string columnName = p.GetColumn(new PropertyMappingKey(null, prop)).Name;
					if (!string.IsNullOrEmpty(columnName))
						writer.WriteAttributeString("column", columnName);
				}

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}


		/// <summary>
		/// Turns a type into the text stored in "type" attributes. Binary becomes "Byte[]", an enum
		/// type becomes its full name built from NamespaceUsed, and anything else uses ToString.
		/// TypeByName performs the reverse lookup on load.
		/// </summary>
		private string TypeName(object type)
		{
			if (type is DataAccessType && (DataAccessType) type == DataAccessType.Binary)
				return "Byte[]";

			if (type is DataAccessEnumType)
				return BaseClass.GetFullName(((DataAccessEnumType)type).Name, ((DataAccessEnumType)type).NamespaceUsed, null);

			return type.ToString();
		}

		#endregion

		#region Load

		/// <summary>
		/// Files whose extension is .rlinq, compared case-insensitively, are read by
		/// RLinqModelDeserializer into the same model, and a default template is added if the model
		/// has none. Any other file is read as this XML format. FullFileName is set only if loading
		/// does not throw.
		/// </summary>
		protected override void LoadModel(string fileName)
		{
			if (string.Compare(Path.GetExtension(fileName), ".rlinq", StringComparison.OrdinalIgnoreCase) == 0)
			{
				RLinqModelDeserializer rs = new RLinqModelDeserializer();
				((IModelContainer)rs).Initialize(Model);
				using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				{
					rs.LoadModel(file);
				}
				if (Model.Settings.Templates.Count == 0)
					Model.Settings.Templates.Add(new ModelTemplate("Data Access", "Telerik Data Access C#", Model));
			}
			else
			{
				using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				{
					LoadModel(file);
				}
			}
			Model.FullFileName = fileName;
		}

		/// <summary>
		/// The three steps must run in this order. InitLoading resets the per-load state, and
		/// FinalizeLoading resolves work that needs the whole document. If PerformLoadModel throws,
		/// finalization is skipped.
		/// </summary>
		public override void LoadModel(Stream stream)
		{
			InitLoading();
			PerformLoadModel(stream);
			FinalizeLoading();
		}

		/// <summary>
		/// Resets every piece of per-load state, so one serializer instance can load several
		/// documents one after another.
		/// </summary>
		private void InitLoading()
		{
			loadErrors = new Stack<ErrorObject>();
			errorLog = new ErrorLog(null, null);

			delayedLoadForInheritances.Clear();
			delayedLoadForJoinTable.Clear();
		}

		/// <summary>
		/// Runs after every element has been read. Join table keys are applied now, and
		/// complex-typed properties get default mappings for any member path the file did not
		/// mention.
		/// </summary>
		private void FinalizeLoading()
		{
			FixGenericReturnTypes();
			FixJoinTables();
		}

		/// <summary>
		/// XmlResolver is null, so the reader does not fetch external resources such as DTDs.
		/// Reading skips everything before the first node named dataaccess-mapping. Root attributes
		/// are matched first by full name, then by LocalName for the namespaced ones. xmlns is
		/// ignored, and anything unknown is kept as an extended attribute.
		/// </summary>
		private void PerformLoadModel(Stream stream)
		{
			using (XmlTextReader reader = new XmlTextReader(stream))
			{
				reader.XmlResolver = null;
				while (reader.Read())
				{
					// Read the mapping entry.
					if (reader.Name == "dataaccess-mapping") 
						break;
				}

				loadErrors.Push(new ErrorObject("dataaccess-mapping"));
				try
				{
					ReadAttributes(reader, delegate()
					{
						switch (reader.Name)
						{
							case "context-namespace":
								((DataAccessContextModel)Model).ContextNamespace = reader.Value;
								break;
							case "schema":
								((DataAccessContextModel)Model).DefaultSchema = reader.Value;
								break;
							case "inheritance-modifier":
								((DataAccessContextModel)Model).InheritanceModifier =
									(ClassInheritanceModifier)Enum.Parse(typeof(ClassInheritanceModifier), reader.Value);
								break;
							case "namespace":
								((DataAccessContextModel)Model).DefaultNamespace = reader.Value;
								break;
							case "default-load-behavior":
								((DataAccessContextModel)Model).DefaultLoadBehavior =
									ParseEnum<DataAccessLoadBehavior>(reader.Value);
								break;
							case "default-collection-type":
								((DataAccessContextModel)Model).DefaultCollectionType =
									ParseEnum<DataAccessCollectionType>(reader.Value);
								break;
							default:
								switch (reader.LocalName)
								{
									case "name":
										Model.Name = reader.Value;
										break;
									case "xmlns":
										break;
									case "modifier":
										((DataAccessContextModel)Model).Modifier = ParseEnum<ClassAccess>(reader.Value);
										break;
									default:
										ReadExtendedAttribute(reader, (DataAccessContextModel)Model);
										break;
								}
								break;
						}
					});
				}
				finally
				{
					loadErrors.Pop();
				}

				// Each top-level class element is loaded together with its nested subclasses, and
				// then that hierarchy's inheritances are resolved at once. The queue is cleared in
				// finally, so a failure in one hierarchy cannot leave entries behind for the next
				// class.
				ReadNestedNodes(reader, delegate()
				{
					switch (reader.Name)
					{
						case "class":
							try
							{
								LoadClass(reader, null);
								FixInheritances();
							}
							finally
							{
								delayedLoadForInheritances.Clear();
							}
							break;
						case "method":
							Model.AddMethod(LoadMethod(reader));
							break;
						case "associations":
							LoadAssociations(reader);
							break;
						default:
							if (reader.LocalName == "Attributes")
								LoadModelObjectAttributes(reader, (DataAccessContextModel)Model);
							break;
					}
				});
			}
		}

		/// <summary>
		/// Loads a class element, or diverts the $ComplexTypes and $EnumTypes pseudo-classes. The
		/// name comes from entity-name, then from name with '+' removed. If both are empty,
		/// NamesValidator supplies a fresh valid name based on "Class". The class is added to the
		/// model only after its nested subclasses, so each subclass enters the model before its
		/// base.
		/// </summary>
		private void LoadClass(XmlReader reader, PendingInheritance inheritance)
		{
			string name = reader.GetAttribute("entity-name");
			if (string.IsNullOrEmpty(name))
			{
				name = NormalizeClassName(reader.GetAttribute("name"));
				if (name == complexTypesName)
				{
					LoadComplexTypes(reader);
					return;
				}
				else if (name == enumTypesName)
				{
					LoadModelSettings(reader);
					return;
				}

			}
			if (string.IsNullOrEmpty(name))
			{
				name = NamesValidator.GetValidClassName(Model, "Class");
			}

			loadErrors.Push(new ErrorObject(reader.Name, name));
			try
			{
				DataAccessClass ret = new DataAccessClass();
				ret.IntitializeModel(Model);
				try
				{
					ret.Name = name;
				}
				catch (EDApplicationException e)
				{
					// A rejected name with logging enabled abandons the whole element: the class
					// is never added to the model, and its attributes and children are not read.
					if (ErrorLogEnabled)
					{
						errorLog[loadErrors].Messages.Add(e.Message);
						return;
					}
					else
					{
						throw;
					}
				}

				// The pending inheritance is queued before attributes are read, so "extends" and
				// "InheritanceGuid" can still fill it in. The error path is captured now, while
				// this element is on top of the stack.
				if (inheritance != null)
				{
					inheritance.DerivedClass = ret;
					inheritance.ErrorPath = loadErrors.ToArray();
					delayedLoadForInheritances.Add(inheritance);
				}

				ReadAttributes(reader, () => LoadClassAttribute(reader, ret, inheritance));

				ReadNestedNodes(reader, () => LoadClassSubnodes(reader, ret, inheritance));

				Model.AddClass(ret);
			}
			finally
			{
				loadErrors.Pop();
			}
		}

		private void LoadClassAttribute(XmlReader reader, DataAccessClass classModel, PendingInheritance inheritance)
		{
			switch (reader.Name)
			{
				// An explicit extends attribute replaces the base name, which otherwise defaults
				// to the enclosing class's full name. It is normalized and given the default
				// namespace when it has none.
				case "extends":
					if (inheritance != null)
						inheritance.BaseClassName = CorrectClassName(NormalizeClassName(reader.Value));
					break;
				case "table":
					classModel.Table = reader.Value;
					break;
				case "entity-set":
					// The entity set is assigned only when it differs, so the setter is not
					// invoked for an unchanged value.
					if (classModel.EntitySet != reader.Value)
						classModel.EntitySet = reader.Value;	
					break;
				case "discriminator-value":
					classModel.DiscriminatorValue = reader.Value;
					break;
				case "schema":
					classModel.Schema = reader.Value;
					break;
				case "delete-orphans":
					classModel.DeleteOrphans = bool.Parse(reader.Value);
					break;
				case "update-schema":
					classModel.UpdateSchema = bool.Parse(reader.Value);
					break;
				case "cascade-delete":
					classModel.CascadeDelete = bool.Parse(reader.Value);
					break;
				case "concurrency-mode":
					classModel.ConcurrencyMode = ParseEnum<DataAccessConcurrencyMode>(reader.Value);
					break;
				case "cache-strategy":
					classModel.CacheStrategy = ParseEnum<DataAccessCacheStrategy>(reader.Value);
					break;
				case "access-kind":
					classModel.AccessKind = ParseEnum<DataAccessKind>(reader.Value);
					break;
				case "name":
					break;
				default:
					switch (reader.LocalName)
					{
						case "modifier":
							classModel.Modifier = ParseEnum<ClassAccess>(reader.Value);
							break;
						case "inheritance-modifier":
							classModel.InheritanceModifier = ParseEnum<ClassInheritanceModifier>(reader.Value);
							break;
						// The Guid is taken only when it has no namespace or the serializer's
						// namespace (compared case-insensitively), and only for subclasses.
						case "InheritanceGuid":
							if ((string.IsNullOrEmpty(reader.NamespaceURI) ||
								string.Equals(reader.NamespaceURI, serializationNamespace, StringComparison.InvariantCultureIgnoreCase)) &&
								inheritance != null)
							{
								inheritance.InheritanceGuid = reader.Value;
							}
							break;
						default:
							ReadExtendedAttribute(reader, classModel);
							break;
					}
					break;
			}
		}

		/// <summary>
		/// Dispatches one child element of a class. Properties, components and composite ids are
		/// loaded directly onto the class with an empty path. A nested subclass element recurses
		/// into LoadClass with a new pending inheritance.
		/// </summary>
		private void LoadClassSubnodes(XmlReader reader, DataAccessClass cl, PendingInheritance baseInheritance)
		{
			switch (reader.Name)
			{
				case "discriminator":
					LoadDiscriminator(reader, cl.Discriminator);
					break;
		        case "id":
		        case "property":
		        case "concurrency":
		            LoadProperty(reader, cl, cl, new PropertyMappingKey());
		            break;
		        case "properties":
		            LoadPropertyGroup(reader, cl);
		            break;
		        case "composite-id":
		            LoadCompositeId(reader, cl);
		            break;
		        case "component":
		            LoadComponent(reader, cl, cl, new PropertyMappingKey());
		            break;
				case "subclass":
				case "joined-subclass":
				case "union-subclass":
					// The inheritance kind follows from the element name, and table-per-hierarchy
					// is the fallback for "subclass". The base name defaults to the enclosing
					// class, and an extends attribute may override it.
					PendingInheritance inheritance = new PendingInheritance(
						reader.Name == "joined-subclass" ? InheritanceType.TablePerType :
							reader.Name == "union-subclass" ? InheritanceType.TablePerConcreteType :
								/*default*/                 InheritanceType.TablePerHierarchy);
					inheritance.BaseClassName = cl.FullName;
					LoadClass(reader, inheritance);
					break;
				case "key":
					// considered only for "joined-subclass" mapping
					if (baseInheritance != null && baseInheritance.InheritanceKind == InheritanceType.TablePerType)
						LoadKeyColumns(reader, baseInheritance.KeyColumns);
					break;
				case "join":
					LoadJoin(reader, cl);
					break;
				case "generator":
					cl.IdGenerator = LoadIdGenerator(reader);
					break;
				default:
					switch (reader.LocalName)
					{
						case "Documentation":
							ReadDocumentation(reader, cl.Documentation);
							break;
						case "Attributes":
							LoadModelObjectAttributes(reader, cl);
							break;
					}
					break;
		    }
		}

		/// <summary>
		/// The table attribute is required. Properties and components inside the join are loaded
		/// onto the parent class and then tagged with this join table. The join is attached to the
		/// class at once, but its key columns are applied only by FixJoinTables at the end of the
		/// load.
		/// </summary>
		private void LoadJoin(XmlReader reader, DataAccessClass parentClass)
		{
			PendingJoinTable info = new PendingJoinTable(parentClass);
			DataAccessJoinTable joinTable = info.JoinTable;
			joinTable.Table = GetRequiredAttribute(reader, "table");

			loadErrors.Push(new ErrorObject(reader.Name, joinTable.Table));
			try
			{
				ReadAttributes(reader, delegate()
				{
					switch (reader.Name)
					{
						case "schema":
							joinTable.Schema = reader.Value;
							break;
					}
				});

				ReadNestedNodes(reader, delegate()
				{
					switch (reader.Name)
					{
						case "key":
							{
								loadErrors.Push(new ErrorObject(reader.Name));
								try
								{
									LoadKeyColumns(reader, info.KeyColumns);
								}
								finally
								{
									loadErrors.Pop();
								}
							}
							break;
						case "property":
							LoadProperty(reader, parentClass, parentClass, new PropertyMappingKey()).JoinTable = joinTable;
							break;
						case "component":
							LoadComponent(reader, parentClass, parentClass, new PropertyMappingKey()).JoinTable = joinTable;
							break;
					}
				});
			}
			finally
			{
				loadErrors.Pop();
			}

			parentClass.JoinTables.Add(joinTable);
			delayedLoadForJoinTable.Add(info);
		}

		/// <summary>
		/// Column, length and not-null can be given directly on the discriminator element. A nested
		/// column element is read afterwards and overrides them. An unparsable type leaves the
		/// discriminator's current type unchanged.
		/// </summary>
		private void LoadDiscriminator(XmlReader reader, DataAccessDiscriminator d)
		{
			loadErrors.Push(new ErrorObject("discriminator"));
			try
			{
				ReadAttributes(reader, delegate()
				{
					switch (reader.Name)
					{
						case "type":
							{
								DataAccessType typeModel;
								if (DataAccessTypeUtils.TryParse(reader.Value, out typeModel))
									d.Type = typeModel;
							}
							break;
						case "column":
							d.Column.Name = reader.Value;
							break;
						case "length":
							d.Column.Length = int.Parse(reader.Value);
							break;
						case "not-null":
							d.Column.NotNull = bool.Parse(reader.Value);
							break;
					}
				});


				ReadNestedNodes(reader, delegate()
				{
					switch (reader.Name)
					{
						case "column":
							LoadColumn(reader, d.Column);
							break;
					}
				});
			}
			finally
			{
				loadErrors.Pop();
			}
		}

		/// <summary>
		/// A properties group is flattened: its property and component children are added directly
		/// to the class, and the group itself is not kept.
		/// </summary>
		private void LoadPropertyGroup(XmlReader reader, DataAccessClass cl)
		{
			loadErrors.Push(new ErrorObject(reader.Name));
			try
			{
				ReadNestedNodes(reader, delegate()
				{
					switch (reader.Name)
					{
						case "property":
							LoadProperty(reader, cl, cl, new PropertyMappingKey());
							break;
						case "component":
							LoadComponent(reader, cl, cl, new PropertyMappingKey());
							break;
					}
				});
			}
			finally
			{
				loadErrors.Pop();
			}
		}

		/// <summary>
		/// The class attribute is required here: empty name and namespace arguments mean a missing
		/// class throws. The remaining attributes are read in a plain loop instead of
		/// ReadAttributes, so a bad value throws to the enclosing ReadNestedNodes handler rather
		/// than being logged per attribute.
		/// </summary>
		private void LoadComplexType(XmlReader reader)
		{
			DataAccessComplexType cx = LoadComplexTypeAttributes(reader, "", "");

	        while (reader.MoveToNextAttribute())
	        {
	            switch (reader.LocalName)
	            {
	                case "modifier":
	                    cx.Modifier = ParseEnum<ClassAccess>(reader.Value);
	                    break;
	                case "struct":
	                    cx.IsStruct = bool.Parse(reader.Value);
	                    break;
	                case "IsExternal":
						cx.IsExternal = bool.Parse(reader.Value);
	                    break;
	                case "name":
	                case "class":
	                    break;
	                default:
	                    ReadExtendedAttribute(reader, cx);
	                    break;
	            }
	        }

    		// Members of a complex type definition use an empty path, so their columns are the
    		// base columns that path-specific mappings are later compared against.
    		PropertyMappingKey key = new PropertyMappingKey();

	        ReadNestedNodes(reader, () => LoadComplexTypeSubnodes(reader, cx, key));
		}

		private void LoadComplexTypeSubnodes(XmlReader reader, DataAccessComplexType cx, PropertyMappingKey key)
		{
			switch (reader.Name)
			{
				case "property":
					LoadProperty(reader, cx, null, key);
					break;
				case "component":
					LoadComponent(reader, cx, null, key);
					break;
				default:
					switch (reader.LocalName)
					{
						case "Documentation":
							ReadDocumentation(reader, cx.Documentation);
							break;
						case "Attributes":
							LoadModelObjectAttributes(reader, cx);
							break;
					}
					break;
			}
		}

		/// <summary>
		/// An id element without a name gets "Id", and every other element must have one. If the
		/// parent already has a property with that name, its definition attributes are not read
		/// again and only column information is taken. This happens when a component element refers
		/// to a complex type that was already defined in the $ComplexTypes section or by an earlier
		/// component.
		/// </summary>
		private DataAccessProperty LoadProperty(XmlReader reader, BaseClass parentClass, Class relationPropertyClass,
			PropertyMappingKey key)
		{
			string name;
			if (reader.Name == "id")
			{
				name = reader.GetAttribute("name");
				if (name == null)
					name = "Id";
			}
			else
			{
				name = GetRequiredAttribute(reader, "name");
			}

			loadErrors.Push(new ErrorObject(reader.Name, name));
			try
			{

				DataAccessProperty prop = (DataAccessProperty)parentClass.Properties.FirstOrDefault(p => p.Name == name);
				if (prop == null)
				{
					prop = new DataAccessProperty();
					prop.ParentClass = parentClass;
					prop.Name = name;
					// "nullable" is written only when true.
					prop.Nullable = false;
					parentClass.AddProperty(prop);
					if (parentClass is DataAccessClass)
					{
						switch (reader.Name)
						{
							case "id":
								prop.PrimaryKey = true;
								break;
							case "concurrency":
								((DataAccessClass)parentClass).ConcurrencyProperty = prop;
								break;
						}
					}

					ReadAttributes(reader, delegate()
					{
						switch (reader.Name)
						{
							case "type":
								prop.Type = TypeByName(reader.Value);
								break;
							case "access":
								prop.Access = ParseEnum<DataAccessKind>(reader.Value);
								break;
							case "load-behavior":
								prop.LoadBehavior = ParseEnum<DataAccessLoadBehavior>(reader.Value);
								break;
							case "name":
								break;
							default:
								switch (reader.LocalName)
								{
									case "modifier":
										prop.GetterModifier = ParseEnum<MemberAccess>(reader.Value);
										prop.SetterModifier = ParseEnum<MemberAccess>(reader.Value);
										break;
									case "inheritance-modifier":
										prop.InheritanceModifier = ParseEnum<MemberInheritanceModifier>(reader.Value);
										break;
									case "getter-modifier":
										prop.GetterModifier = ParseEnum<MemberAccess>(reader.Value);
										break;
									case "setter-modifier":
										prop.SetterModifier = ParseEnum<MemberAccess>(reader.Value);
										break;
									// An explicit nullable="false" also makes the property
									// required for validation.
									case "nullable":
										prop.Nullable = bool.Parse(reader.Value);
										if (!prop.Nullable)
											prop.ValidateRequired = true;
										break;
									default:
										if (!ReadAdvancedPropertyAttribute(reader, prop))
											ReadExtendedAttribute(reader, prop);
										break;
								}
								break;
						}
					});
				}

				// With a non-empty path, a clone of the base column is edited, so per-path
				// overrides never change the complex type's own column. Without a path, the
				// property's column is edited in place.
				DataAccessColumn columnModel = null;
				bool columnModelModified = false;
				if (key.PropertyPath.Count > 0)
					columnModel = (DataAccessColumn)prop.PropertyMapping.Source.Clone();
				else
					columnModel = prop.Column;

				// Returns to the element so the second attribute pass starts from the first
				// attribute. That pass picks up column facets the first pass ignored, and it also
				// runs for properties that already existed.
				reader.MoveToElement();

				ReadAttributes(reader, delegate()
				{
					switch (reader.Name)
					{
						case "column":
							columnModel.Name = reader.Value;
							columnModelModified = true;
							break;
						case "length":
							columnModel.Length = int.Parse(reader.Value);
							columnModelModified = true;
							break;
						case "not-null":
							columnModel.NotNull = bool.Parse(reader.Value);
							columnModelModified = true;
							break;
						case "precision":
							columnModel.Precision = int.Parse(reader.Value);
							columnModelModified = true;
							break;
						case "scale":
							columnModel.Scale = int.Parse(reader.Value);
							columnModelModified = true;
							break;
						case "unique":
							columnModel.Unique = bool.Parse(reader.Value);
							columnModelModified = true;
							break;
						case "unique-key":
							columnModel.UniqueKey = reader.Value;
							columnModelModified = true;
							break;
					}
				});

				ReadNestedNodes(reader, delegate()
				{
					switch (reader.Name)
					{
						case "column":
							LoadColumn(reader, columnModel);
							columnModelModified = true;
							break;
						default:
							switch (reader.LocalName)
							{
								case "Documentation":
									ReadDocumentation(reader, prop.Documentation);
									break;
								case "Attributes":
									LoadModelObjectAttributes(reader, prop);
									break;
							}
							break;
					}
				});

				// For a path, a mapping value keyed by the path is added for
				// relationPropertyClass. The edited column is attached only if some column
				// attribute or element was read; otherwise the value is created without one.
				if (key.PropertyPath.Count > 0)
				{
					PropertyMappingValue val;
					if (columnModelModified)
						val = new PropertyMappingValue(key, relationPropertyClass, prop, columnModel);
					else
						val = new PropertyMappingValue(key, relationPropertyClass, prop);
					prop.PropertyMapping.SpecificSource.Add(val);
				}

				return prop;
			}
			finally
			{
				loadErrors.Pop();
			}
		}

		/// <summary>
		/// Returns null for any element other than "generator". Each param child's text becomes a
		/// generator parameter, and a repeated name overwrites the earlier value.
		/// </summary>
		protected override IdGenerator LoadIdGenerator(XmlReader reader)
		{
			IdGenerator generator = null;
			if (reader.Name == "generator")
			{
				string className = reader.GetAttribute("class");
				generator = DataAccessGenerators.CreateGenerator(className);

				ReadNestedNodes(reader, delegate()
				{
					if (reader.Name == "param")
					{
						string paramName = reader.GetAttribute("name");
						string paramValue = reader.ReadString();
						generator.Parameters[paramName] = paramValue;
					}
				});
			}
			return generator;
		}

		private void LoadComplexTypes(XmlReader reader)
		{
			ReadNestedNodes(reader, delegate() 
			{
				switch (reader.Name)
				{
					case "component":
						LoadComplexType(reader);
						break;
				}
			});
		}

		private void LoadModelSettings(XmlReader reader)
		{
			ReadNestedNodes(reader, delegate()
			{
				switch (reader.Name)
				{
					case "EnumType":
						Model.AddEnumType(LoadEnumType(reader));
						break;
				}
			});
		}

		/// <summary>
		/// When the name setter rejects the name, NamesValidator's valid identifier is used
		/// instead. Children are read with a manual loop rather than ReadNestedNodes. Every element
		/// is handled until a closing "method" tag (matched case-insensitively), whatever its
		/// depth. No error-path entry is pushed for the method, so its errors are logged under the
		/// current path.
		/// </summary>
		private DataAccessMethod LoadMethod(XmlReader reader)
		{
			DataAccessMethod method = new DataAccessMethod();
			method.IntitializeModel(Model);

			ReadAttributes(reader, delegate()
			{
				switch (reader.LocalName)
				{
					case "name":
						try
						{
							method.Name = reader.Value;
						}
						catch
						{
							method.Name = NamesValidator.GetValidIdentifier(reader.Value);
						}
						break;
					case "procedure":
						method.Procedure = reader.Value;
						break;
					case "schema":
						method.Schema = reader.Value;
						break;
					case "table-valued-function":
						method.TableValuedFunction = bool.Parse(reader.Value);
						break;
					default:
						ReadExtendedAttribute(reader, method);
						break;
				}
			});

			if (reader.IsEmptyElement)
				return method;

			reader.MoveToElement();
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						try
						{
							switch (reader.Name)
							{
								case "parameter":
									DataAccessParameter parameter = LoadParameter(reader);
									parameter.ParentMethod = method;
									method.Parameters.Add(parameter);
									break;
								case "return-scalar":
									method.ReturnType = TypeByName(reader.GetAttribute("type"));
									break;
								case "return":
									// An empty class gives the return type "(None)". Otherwise the
									// value is split on ';', and each name is looked up among
									// complex types, then classes, then enum types, by short name.
									// Names that match nothing are dropped. One match gives a
									// single return type, several give a list, and none leaves
									// ReturnType unchanged.
									string returnClassName = NormalizeClassName(reader.GetAttribute("class"));
									if (string.IsNullOrEmpty(returnClassName))
										method.ReturnType = "(None)";
                                    else
                                    {
                                        List<ICodeElement> returnTypes = new List<ICodeElement>();
                                        string[] splitReturnClassNames = returnClassName.Split(new char[] { ';' });
                                        for (int i = 0; i < splitReturnClassNames.Length; i++)
                                        {
                                            string splitReturnClassName = splitReturnClassNames[i];
                                            ICodeElement codeElement = Model.ComplexTypes.FirstOrDefault(ct => string.Equals(ct.Name, splitReturnClassName));
                                            if (codeElement == null)
                                                codeElement = Model.Classes.FirstOrDefault(ct => string.Equals(ct.Name, splitReturnClassName));
                                            if (codeElement == null)
                                                codeElement = Model.EnumTypes.FirstOrDefault(ct => string.Equals(ct.Name, splitReturnClassName));

                                            if (codeElement != null)
                                                returnTypes.Add(codeElement);
										}
                                        if (returnTypes.Count > 0)
                                        {
                                            if (returnTypes.Count == 1)
                                                method.ReturnType = returnTypes[0];
                                            else
                                                method.ReturnType = returnTypes;
                                        }
                                    }
									break;
								default:
									switch (reader.LocalName)
									{
										case "Documentation":
											ReadDocumentation(reader, method.Documentation);
											break;
										case "Attributes":
											LoadModelObjectAttributes(reader, method);
											break;
									}
									break;
							}
						}
						catch (Exception e)
						{
							if (ErrorLogEnabled)
							{
								errorLog[loadErrors].Messages.Add(e.Message);
							}
							else
							{
								throw;
							}
						}
						break;
					case XmlNodeType.EndElement:
						if (string.Equals(reader.LocalName, "method", StringComparison.InvariantCultureIgnoreCase))
						{
							return method;
						}
						break;
				}
			}

			return method;
		}

		/// <summary>
		/// Reads name, direction and type from the attributes. The type is resolved by TypeByName,
		/// so an enum type name becomes the enum type object.
		/// </summary>
		private DataAccessParameter LoadParameter(XmlReader reader)
		{
			DataAccessParameter parameter = new DataAccessParameter();

			loadErrors.Push(new ErrorObject(reader.Name));
			try
			{
				ReadAttributes(reader, delegate()
				{
					switch (reader.LocalName)
					{
						case "name":
							parameter.Name = reader.Value;
							break;
                        case "parameter-direction":
                            parameter.Direction = ParameterDirectionConverter.Parse(reader.Value);
						    break;
                        case "type":
						    parameter.Type = TypeByName(reader.GetAttribute("type"));
						    break;
					}
				});
			}
			finally
			{
				loadErrors.Pop();
			}

			return parameter;
		}

		/// <summary>
		/// Finds or creates the complex type named by the class attribute. If the attribute is
		/// missing but both name and ns are supplied, the property name is used as the type name.
		/// If it is still empty, the call throws. Lookup compares full names after
		/// CorrectClassName, which adds the default namespace. A missing type is created and added
		/// to the model, so a component can introduce its type on first use.
		/// </summary>
		private DataAccessComplexType LoadComplexTypeAttributes(XmlReader reader, string name, string ns)
		{
			string type = NormalizeClassName(reader.GetAttribute("class"));
			if (string.IsNullOrEmpty(type) && !string.IsNullOrEmpty(ns) && !string.IsNullOrEmpty(name) && string.IsNullOrEmpty(type))
			{
				type = name;
			}
			if (string.IsNullOrEmpty(type))
			{
				throw new EDApplicationException(string.Format(cannotDetectClassForProperty, name));
			}
			string fullName = CorrectClassName(type);
			DataAccessComplexType complexType = (DataAccessComplexType)Model.ComplexTypes.FirstOrDefault(ct => string.Equals(ct.FullName, fullName));
			if (complexType == null)
			{
				complexType = new DataAccessComplexType();
				complexType.IntitializeModel(Model);
				complexType.Name = type;
				Model.AddComplexType(complexType);
			}
			return complexType;
		}

		/// <summary>
		/// Loads a component. The complex type is resolved before the property, and definition
		/// attributes are read only for a new property. An existing property with a different type
		/// is returned at once, without its children being read. The path is extended by this
		/// property, so nested properties and components are loaded into the complex type as
		/// path-specific mappings for relationPropertyClass.
		/// </summary>
		private DataAccessProperty LoadComponent(XmlReader reader, BaseClass parentClass, Class relationPropertyClass,
			PropertyMappingKey key)
		{
			string name = GetRequiredAttribute(reader, "name");

			loadErrors.Push(new ErrorObject(reader.Name, name));
			try
			{
				DataAccessProperty prop = (DataAccessProperty)parentClass.Properties.FirstOrDefault(p => p.Name == name);
				string defaultNamespace = parentClass.Namespace;
				if (string.IsNullOrEmpty(defaultNamespace))
				{
					defaultNamespace = ((DataAccessContextModel)Model).GetDefaultNamespace();
				}
				DataAccessComplexType type  =  LoadComplexTypeAttributes(reader, name, defaultNamespace + "." + parentClass.Name);

				if (prop == null)
				{
					prop = new DataAccessProperty();
					prop.ParentClass = parentClass;
					prop.Name = name;
					parentClass.AddProperty(prop);
					prop.Type = type;

					ReadAttributes(reader, delegate() 
					{
						switch(reader.Name)
						{
							case "access":
								prop.Access = ParseEnum<DataAccessKind>(reader.Value);
								break;
							case "load-behavior":
								prop.LoadBehavior = ParseEnum<DataAccessLoadBehavior>(reader.Value);
								break;
							case "class":
							case "name":
								break;
							default:
								switch (reader.LocalName)
								{
									case "modifier":
										prop.GetterModifier = ParseEnum<MemberAccess>(reader.Value);
										prop.SetterModifier = ParseEnum<MemberAccess>(reader.Value);
										break;
									case "inheritance-modifier":
										prop.InheritanceModifier = ParseEnum<MemberInheritanceModifier>(reader.Value);
										break;
									case "getter-modifier":
										prop.GetterModifier = ParseEnum<MemberAccess>(reader.Value);
										break;
									case "setter-modifier":
										prop.SetterModifier = ParseEnum<MemberAccess>(reader.Value);
										break;
									case "prefix":
										prop.Prefix = reader.Value;
										break; 
									default:
										if (!ReadAdvancedPropertyAttribute(reader, prop))
											ReadExtendedAttribute(reader, prop);
										break;
								}
								break;
						}
					});
				}
				else if (prop.Type != type)
				{
					return prop;
				}

				key = new PropertyMappingKey(key.PropertyPath, prop);

				ReadNestedNodes(reader, delegate()
				{
					switch (reader.Name)
					{
					    case "property":
                            LoadProperty(reader, type, relationPropertyClass, key);
					        break;
                        case "component":
                            LoadComponent(reader, type, relationPropertyClass, key);
					        break;
						default:
							switch (reader.LocalName)
							{
								case "Documentation":
									ReadDocumentation(reader, prop.Documentation);
									break;
								case "Attributes":
									LoadModelObjectAttributes(reader, prop);
									break;
							}
							break;
					}
				});

				return prop;
			}
			finally
			{
				loadErrors.Pop();
			}
		}

		/// <summary>
		/// A named composite-id creates a complex-typed primary key. Its key-property children are
		/// loaded into the complex type under the path [property]. An unnamed composite-id loads
		/// each key-property straight onto the class as a primary key with no path. An error-path
		/// entry is pushed and popped only for the named form.
		/// </summary>
		private void LoadCompositeId(XmlReader reader, DataAccessClass cl)
		{
			string name = reader.GetAttribute("name");
			if (!string.IsNullOrEmpty(name))
				loadErrors.Push(new ErrorObject(reader.Name, name));
			try
			{
				DataAccessProperty property = null;
				BaseClass owner = cl;
				PropertyMappingKey key = new PropertyMappingKey();

				if (!string.IsNullOrEmpty(name))
				{
					property = new DataAccessProperty();
					property.ParentClass = cl;
					property.Name = name;
					cl.AddProperty(property);
					property.PrimaryKey = true;

					string defaultNamespace = cl.Namespace;
					if (string.IsNullOrEmpty(defaultNamespace))
					{
						defaultNamespace = ((DataAccessContextModel)Model).GetDefaultNamespace();
					}
					DataAccessComplexType type = LoadComplexTypeAttributes(reader, name, defaultNamespace + "." + cl.Name);
					property.Type = type;

					ReadAttributes(reader, delegate()
					{
						switch (reader.Name)
						{
							case "name":
							case "class":
								break;
							case "access":
								property.Access = ParseEnum<DataAccessKind>(reader.Value);
								break;
							default:
								switch (reader.LocalName)
								{
									case "modifier":
										property.GetterModifier = ParseEnum<MemberAccess>(reader.Value);
										property.SetterModifier = ParseEnum<MemberAccess>(reader.Value);
										break;
									case "inheritance-modifier":
										property.InheritanceModifier = ParseEnum<MemberInheritanceModifier>(reader.Value);
										break;
									case "getter-modifier":
										property.GetterModifier = ParseEnum<MemberAccess>(reader.Value);
										break;
									case "setter-modifier":
										property.SetterModifier = ParseEnum<MemberAccess>(reader.Value);
										break;
									case "prefix":
										property.Prefix = reader.Value;
										break;
									default:
										if (!ReadAdvancedPropertyAttribute(reader, property))
											ReadExtendedAttribute(reader, property);
										break;
								}
								break;
						}
					});

					owner = type;
					key = new PropertyMappingKey(null, property);
				}

				ReadNestedNodes(reader, delegate()
				{
					if (reader.Name == "key-property")
					{
						LoadKeyProperty(reader, owner, cl, key);
						return;
					}
					if (property != null)
					{
						switch (reader.LocalName)
						{
							case "Documentation":
								ReadDocumentation(reader, property.Documentation);
								break;
							case "Attributes":
								LoadModelObjectAttributes(reader, property);
								break;
						}
					}
				});
			}
			finally
			{
				if (!string.IsNullOrEmpty(name))
					loadErrors.Pop();
			}
		}

		/// <summary>
		/// PrimaryKey is set only for keys loaded without a path, because with a path the property
		/// is a member of the complex key type. key-generator-member marks the property on
		/// relationPropertyClass, which is the owning class. Only column and length are accepted as
		/// attributes on the element itself.
		/// </summary>
		private void LoadKeyProperty(XmlReader reader, BaseClass parentClass, Class relationPropertyClass,
			PropertyMappingKey key)
		{
			string name = GetRequiredAttribute(reader, "name");

			loadErrors.Push(new ErrorObject(reader.Name, name));
			try
			{

				DataAccessProperty prop = (DataAccessProperty)parentClass.Properties.FirstOrDefault(p => p.Name == name);
				if (prop == null)
				{
					prop = new DataAccessProperty();
					parentClass.AddProperty(prop);
					prop.Name = name;
					if (key.PropertyPath.Count == 0)
						prop.PrimaryKey = true;

					ReadAttributes(reader, delegate()
					{
						switch (reader.Name)
						{
							case "type":
								prop.Type = TypeByName(reader.Value);
								break;
							case "access":
								prop.Access = ParseEnum<DataAccessKind>(reader.Value);
								break;
							case "key-generator-member":
								if (bool.Parse(reader.Value))
									((DataAccessClass)relationPropertyClass).KeyGeneratorProperty = prop;
								break;
							case "name":
								break;
							default:
								switch (reader.LocalName)
								{
									case "modifier":
										prop.GetterModifier = ParseEnum<MemberAccess>(reader.Value);
										prop.SetterModifier = ParseEnum<MemberAccess>(reader.Value);
										break;
									case "inheritance-modifier":
										prop.InheritanceModifier = ParseEnum<MemberInheritanceModifier>(reader.Value);
										break;
									case "getter-modifier":
										prop.GetterModifier = ParseEnum<MemberAccess>(reader.Value);
										break;
									case "setter-modifier":
										prop.SetterModifier = ParseEnum<MemberAccess>(reader.Value);
										break;
									default:
										if (!ReadAdvancedPropertyAttribute(reader, prop))
											ReadExtendedAttribute(reader, prop);
										break;
								}
								break;
						}
					});
				}

				DataAccessColumn columnModel = null;
				bool columnModelModified = false;
				if (key.PropertyPath.Count > 0)
					columnModel = (DataAccessColumn)prop.PropertyMapping.Source.Clone();
				else
					columnModel = prop.Column;

				reader.MoveToElement();

				ReadAttributes(reader, delegate()
				{
					switch (reader.Name)
					{
						case "column":
							columnModel.Name = reader.Value;
							columnModelModified = true;
							break;
						case "length":
							columnModel.Length = int.Parse(reader.Value);
							columnModelModified = true;
							break;
					}
				});

				ReadNestedNodes(reader, delegate()
				{
					switch (reader.Name)
					{
						case "column":
							LoadColumn(reader, columnModel);
							columnModelModified = true;
							break;
						default:
							switch (reader.LocalName)
							{
								case "Documentation":
									ReadDocumentation(reader, prop.Documentation);
									break;
								case "Attributes":
									LoadModelObjectAttributes(reader, prop);
									break;
							}
							break;
					}
				});

				if (key.PropertyPath.Count > 0)
				{
					PropertyMappingValue val;
					if (columnModelModified)
						val = new PropertyMappingValue(key, relationPropertyClass, prop, columnModel);
					else
						val = new PropertyMappingValue(key, relationPropertyClass, prop);
					prop.PropertyMapping.SpecificSource.Add(val);
				}
			}
			finally
			{
				loadErrors.Pop();
			}
		}

		/// <summary>
		/// A column attribute on the key element gives exactly one key column, and nested column
		/// elements are then ignored. Otherwise each nested column element adds a column in
		/// document order.
		/// </summary>
		private void LoadKeyColumns(XmlReader reader, IList<DataAccessColumn> ownerColumns)
		{
			string columnName = reader.GetAttribute("column");
			if (!string.IsNullOrEmpty(columnName))
			{
				DataAccessColumn keyColumn = new DataAccessColumn();
				keyColumn.Name = columnName;
				ownerColumns.Add(keyColumn);
				return;
			}

			ReadNestedNodes(reader, delegate()
			{
				if (reader.Name == "column")
				{
					DataAccessColumn column = new DataAccessColumn();
					LoadColumn(reader, column);
					ownerColumns.Add(column);
				}
			});
		}

		/// <summary>
		/// The name is set before the error entry is pushed, so failures inside the column are
		/// logged under its name. fixed-length and unicode are matched by LocalName because the
		/// saver writes them in the serializer namespace.
		/// </summary>
		private void LoadColumn(XmlReader reader, DataAccessColumn c)
		{
			c.Name = reader.GetAttribute("name");

			loadErrors.Push(new ErrorObject(reader.Name, c.Name));
			try
			{
				ReadAttributes(reader, delegate()
				{
					switch (reader.Name)
					{
						case "default":
							c.Default = reader.Value;
							break;
						case "length":
							c.Length = int.Parse(reader.Value);
							break;
						case "not-null":
							c.NotNull = bool.Parse(reader.Value);
							break;
						case "precision":
							c.Precision = int.Parse(reader.Value);
							break;
						case "scale":
							c.Scale = int.Parse(reader.Value);
							break;
						case "sql-type":
							c.SqlType = reader.Value;
							break;
						case "unique":
							c.Unique = bool.Parse(reader.Value);
							break;
						case "unique-key":
							c.UniqueKey = reader.Value;
							break;
						case "name":
							break;
						default:
							switch (reader.LocalName)
							{
								case "fixed-length":
									c.FixedLength = bool.Parse(reader.Value);
									break;
								case "unicode":
									c.Unicode = bool.Parse(reader.Value);
									break;
							}
							break;
					}
				});
			}
			finally
			{
				loadErrors.Pop();
			}
		}

		private void LoadAssociations(XmlReader reader)
		{
			ReadNestedNodes(reader, delegate()
			{
				if (reader.Name == "association")
				{
					LoadAssociation(reader);
				}
			});
		}

		/// <summary>
		/// Attributes are read in a plain loop, so a bad cardinality throws out of this method. For
		/// many-to-many associations both ends are set to Many before the end elements are read.
		/// The ends are loaded into Parent and Child in end1/end2 order. An end whose relation
		/// class was not resolved makes the association invalid. The name is applied only after
		/// both ends are set.
		/// </summary>
		private void LoadAssociation(XmlReader reader)
		{
			DataAccessAssociation association = new DataAccessAssociation();
			string name = null;
			Cardinality cardinality = default(Cardinality);

			while (reader.MoveToNextAttribute())
			{
				switch (reader.LocalName)
				{
					case "name":
						name = reader.GetAttribute("name");
						break;
					case "table":
						association.JoinTable = reader.GetAttribute("table");
						break;
					case "schema":
						association.JoinTableSchema = reader.GetAttribute("schema");
						break;
					case "cardinality":
						cardinality = ParseEnum<Cardinality>(reader.Value);
						break;
					default:
						ReadExtendedAttribute(reader, association);
						break;
				}
			}

			if (cardinality == Cardinality.ManyToMany)
			{
				association.Parent.Multiplicity = Multiplicity.Many;
				association.Child.Multiplicity = Multiplicity.Many;
			}

            ReadNestedNodes(reader, () =>
            {
                switch (reader.Name)
                {
                    case "end1":
                        LoadAssociationEnd(reader, association.Parent, cardinality);
                        break;
                    case "end2":
                        LoadAssociationEnd(reader, association.Child, cardinality);
                        break;
                }
            });

			if (association.Parent.RelationClass == null || association.Child.RelationClass == null)
				throw new EDApplicationException(string.Format(invalidAssociationEnds, name));

			if (!string.IsNullOrEmpty(name))
				association.Name = name;
			Model.AddAssociation(association, false);
		}

		/// <summary>
		/// The name and relation-class attributes are required. The relation class is looked up by
		/// short Name among classes already in the model, and the lookup fails if it has not been
		/// loaded yet. These checks throw before the error entry is pushed, so they are logged
		/// under the enclosing association path.
		/// </summary>
		private void LoadAssociationEnd(XmlReader reader, DataAccessRelationProperty prop, Cardinality cardinality)
		{
			string name = GetRequiredAttribute(reader, "name");
			if (string.IsNullOrEmpty(name))
				throw new EDApplicationException(string.Format(invalidInvalidAttributeValue, "", "name"));

			string relationClassName = reader.GetAttribute("relation-class");
			if (string.IsNullOrEmpty(relationClassName))
				throw new EDApplicationException(string.Format(cannotDetectClassForAssociation, relationClassName));

			DataAccessClass relationClass = Model.Classes.FirstOrDefault(cl => string.Equals(cl.Name, relationClassName)) as DataAccessClass;
			if (relationClass == null)
				throw new EDApplicationException(string.Format(relationClassNotFoundForRelationProperty, relationClassName, name));

			prop.RelationClass = relationClass;
			prop.SetInternalName(name);

			loadErrors.Push(new ErrorObject(reader.Name, name));
			try
			{
				ReadAttributes(reader, delegate()
				{
					switch (reader.Name)
					{
						case "multiplicity":
							prop.Multiplicity = ParseEnum<Multiplicity>(reader.Value);
							break;
						case "generate":
							prop.Generate = bool.Parse(reader.Value);
							break;
						case "access":
							prop.Access = ParseEnum<DataAccessKind>(reader.Value);
							break;
						case "load-behavior":
							prop.LoadBehavior = ParseEnum<DataAccessLoadBehavior>(reader.Value);
							break;
						case "collection-type":
							prop.CollectionType = ParseEnum<DataAccessCollectionType>(reader.Value);
							break;
						case "dependent":
							prop.IsDependent = bool.Parse(reader.Value);
							break;
						case "constrained":
							prop.Constrained = bool.Parse(reader.Value);
							break;
						case "managed":
							prop.IsManaged = bool.Parse(reader.Value);
							break;
						case "order-by":
							prop.OrderBy = reader.Value;
							break;
						case "class":
						case "relation-class":
						case "name":
							break;
						default:
							switch (reader.LocalName)
							{
								case "modifier":
									prop.GetterModifier = ParseEnum<MemberAccess>(reader.Value);
									prop.SetterModifier = ParseEnum<MemberAccess>(reader.Value);
									break;
								case "inheritance-modifier":
									prop.InheritanceModifier = ParseEnum<MemberInheritanceModifier>(reader.Value);
									break;
								case "getter-modifier":
									prop.GetterModifier = ParseEnum<MemberAccess>(reader.Value);
									break;
								case "setter-modifier":
									prop.SetterModifier = ParseEnum<MemberAccess>(reader.Value);
									break;
		                        case "DisplayName":
		                            prop.DisplayName = reader.Value;
		                            break;
								default:
									ReadExtendedAttribute(reader, prop);
									break;
							}
							break;
					}
				});

				ReadNestedNodes(reader, delegate()
				{
					switch (reader.Name)
					{
						case "property":
							loadErrors.Push(new ErrorObject(reader.Name));
							try
							{
								string propertyName = GetRequiredAttribute(reader, "name");
								if (string.IsNullOrEmpty(propertyName))
									throw new EDApplicationException(string.Format(invalidInvalidAttributeValue, "", "name"));
								DataAccessProperty property =
									relationClass.AllProperties.FirstOrDefault(pr => string.Equals(pr.Name, propertyName)) as DataAccessProperty;
								if (property == null)
									throw new EDApplicationException(string.Format(propertyNotFoundForRelationProperty,
										propertyName, name));
								prop.Properties.Add(property);

								if (cardinality == Cardinality.ManyToMany)
								{
									string column = reader.GetAttribute("column");
									if (!string.IsNullOrEmpty(column))
									{
										property.SetColumn(new DataAccessColumn { Name = column },
											new PropertyMappingKey(new object[] { prop }), relationClass);
									}
									else
									{
										property.SetColumn(new DataAccessColumn(),
											new PropertyMappingKey(new object[] { prop }), relationClass);
									}
								}
							}
							finally
							{
								loadErrors.Pop();
							}
							break;
						default:
							switch (reader.LocalName)
							{
								case "Documentation":
									ReadDocumentation(reader, prop.Documentation);
									break;
								case "Attributes":
									LoadModelObjectAttributes(reader, prop);
									break;
							}
							break;
					}
				});
			}
			finally
			{
				loadErrors.Pop();
			}
		}

		/// <summary>
		/// Walks every complex-typed property of every class, recursing through nested complex
		/// types. Each scalar leaf that has no mapping for its path gets one, marked Default. For
		/// example, if the file gives no column for Customer.Address.City, an entry for path
		/// [Address] is added to City's mapping.
		/// </summary>
		private void FixGenericReturnTypes()
		{
			PropertyMappingKey key = new PropertyMappingKey();
			foreach (DataAccessClass cl in Model.Classes)
			{
				foreach (DataAccessProperty p in cl.Properties)
				{
					if (p.IsComplexType)
						FixGenericReturnType(p, cl, key);
				}
			}
		}

		private void FixGenericReturnType(DataAccessProperty prop, DataAccessClass cl, PropertyMappingKey key)
		{
			DataAccessComplexType dp = prop.Type as DataAccessComplexType;
			if (dp == null)
			{
				PropertyMappingValue path = prop.PropertyMapping.SpecificSource[key];
				if (path == null)
				{
					path = new PropertyMappingValue(key, cl, prop);
					path.MappingState = ColumnMappingState.Default;
					prop.PropertyMapping.SpecificSource.Add(path);
				}
			}
			else
			{
				key = new PropertyMappingKey(key.PropertyPath, prop);
				foreach (DataAccessProperty p in dp.Properties)
				{
					FixGenericReturnType(p, cl, key);
				}
			}
		}


		/// <summary>
		/// Works in two passes. The first builds every queued inheritance, logging failures against
		/// the stored element path when logging is enabled. The second applies key columns to the
		/// table-per-type inheritances that were built. Entries that failed in the first pass are
		/// absent from the dictionary, so they are skipped.
		/// </summary>
		private void FixInheritances()
		{
			Dictionary<DataAccessInheritance, PendingInheritance> inheritances =
				new Dictionary<DataAccessInheritance, PendingInheritance>();

			foreach (PendingInheritance inheritanceInfo in delayedLoadForInheritances)
			{
				try
				{
					DataAccessInheritance inheritance = LoadInheritance(inheritanceInfo);
					inheritances.Add(inheritance, inheritanceInfo);
				}
				catch (EDApplicationException e)
				{
					if (ErrorLogEnabled)
					{
						errorLog[inheritanceInfo.ErrorPath].Messages.Add(e.Message);
					}
					else
					{
						throw;
					}
				}
			}
			foreach (KeyValuePair<DataAccessInheritance, PendingInheritance> inheritanceInfoPair in inheritances)
			{
				DataAccessInheritance inheritance = inheritanceInfoPair.Key;
				PendingInheritance inheritanceInfo = inheritanceInfoPair.Value;
				if (inheritance.Type == InheritanceType.TablePerType)
				{
					inheritance.SetKeyColumns(inheritanceInfo.KeyColumns);
				}
			}
			delayedLoadForInheritances.Clear();
		}

		/// <summary>
		/// The base class is looked up by full name among classes already in the model. A missing
		/// or empty base name throws EDApplicationException. A Guid read from the file replaces the
		/// new inheritance's own Guid.
		/// </summary>
		private DataAccessInheritance LoadInheritance(PendingInheritance inheritanceInfo)
		{
			if (string.IsNullOrEmpty(inheritanceInfo.BaseClassName))
			{
				throw new EDApplicationException(string.Format(baseClassNotSetForClass, inheritanceInfo.DerivedClass.Name ));
			}
			DataAccessClass baseClass = (DataAccessClass)Model.Classes.FirstOrDefault(cl => cl.FullName == inheritanceInfo.BaseClassName);
			if (baseClass == null)
			{
				throw new EDApplicationException(string.Format(baseClassNotFoundForClass, inheritanceInfo.BaseClassName, inheritanceInfo.DerivedClass.Name));
			}

			DataAccessInheritance inheritance = new DataAccessInheritance();
			inheritance.BaseClass = baseClass;
			inheritance.DerivedClass = inheritanceInfo.DerivedClass;
			inheritance.Type = inheritanceInfo.InheritanceKind;
			if (!string.IsNullOrEmpty(inheritanceInfo.InheritanceGuid))
			{
				inheritance.Guid = inheritanceInfo.InheritanceGuid;
			}
			Model.AddInheritance(inheritance);
			return inheritance;
		}

		private void FixJoinTables()
		{
			foreach (PendingJoinTable info in delayedLoadForJoinTable)
			{
				info.JoinTable.SetKeyColumns(info.KeyColumns);
			}
			delayedLoadForJoinTable.Clear();
		}

		#endregion

		/// <summary>
		/// Removes every '+' from a class name, so "Outer+Inner" becomes "OuterInner". Null passes
		/// through unchanged.
		/// </summary>
		private string NormalizeClassName(string name)
		{ 
			if (name == null)
				return null;
			return name.Replace("+","");
		}

		/// <summary>
		/// Splits the name with BaseClass.ParseClassName. If the name has no namespace, the model's
		/// DefaultNamespace is used. The full name is rebuilt with GetFullName. For example,
		/// "Order" with a default namespace of "Shop" becomes the full name GetFullName builds from
		/// Order and Shop. Empty or null input yields null.
		/// </summary>
		private string CorrectClassName(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			string className;
			string namespaceName;
			string schemaName;
			BaseClass.ParseClassName(name, out className, out namespaceName, out schemaName);
			if (string.IsNullOrEmpty(namespaceName))
				namespaceName = ((DataAccessContextModel)Model).DefaultNamespace;

			name = BaseClass.GetFullName(className, namespaceName, schemaName);
			return name;
		}

		/// <summary>
		/// Returns the model's default schema for an empty or null schema name, and otherwise
		/// returns the name unchanged.
		/// </summary>
		private string CorrectSchemaName(string schemaName)
		{
			if (string.IsNullOrEmpty(schemaName))
			{
				return ((DataAccessContextModel)Model).DefaultSchema;
			}
			else
			{
				return schemaName;
			}
		}

		/// <summary>
		/// Removes hyphens and parses the enum name case-insensitively. For example, "many-to-many"
		/// becomes "manytomany" and matches ManyToMany. An unknown value makes Enum.Parse throw,
		/// which ReadAttributes logs or rethrows.
		/// </summary>
		private static T ParseEnum<T>(string value)
		{
			value = value.Replace("-", "");
			return (T)Enum.Parse(typeof (T), value, true);
		}

		/// <summary>
		/// Resolves a type attribute: first an enum type whose full name matches the corrected
		/// name, then a DataAccessType parse. If neither matches, the original string is returned
		/// as the type, including null or empty input.
		/// </summary>
		private object TypeByName(string typeString)
		{
			if (!string.IsNullOrEmpty(typeString))
			{
				string enumTypeName = CorrectClassName(NormalizeClassName(typeString));
				EnumType enumType = Model.EnumTypes.FirstOrDefault(
					e => string.Equals(e.FullName, enumTypeName));
				if (enumType != null)
					return enumType;
			}

			DataAccessType result;
			if (DataAccessTypeUtils.TryParse(typeString, out result))
				return result;
			return typeString;
		}

		#region Helpers

		/// <summary>
		/// Runs the action once for each attribute, with the reader positioned on that attribute. A
		/// failure is logged with the attribute's value and name instead of the exception message,
		/// and the loop moves on to the next attribute. The reader is returned to the element
		/// afterwards. An element without attributes returns immediately.
		/// </summary>
		protected void ReadAttributes(XmlReader reader, ModelSerializerBase.ReadAttributesAction action)
		{
			if (!reader.HasAttributes)
				return;

			while (reader.MoveToNextAttribute())
			{
				try
				{
					action();
				}
				catch (Exception)
				{
					if (ErrorLogEnabled)
					{
						errorLog[loadErrors].Messages.Add(string.Format(invalidInvalidAttributeValue, reader.Value, reader.Name));
					}
					else
					{
						throw;
					}
				}
			}
			reader.MoveToElement();
		}

		/// <summary>
		/// Runs the action only for direct children, at one level deeper than the element. Deeper
		/// nodes that the action does not consume are skipped by the depth check. Reading stops at
		/// the first end tag with the element's name. An empty element, or a reader not on an
		/// element, returns without reading. A failing child is logged or rethrown like an
		/// attribute failure.
		/// </summary>
		protected void ReadNestedNodes(XmlReader reader, ModelSerializerBase.ReadAttributesAction action)
		{
			reader.MoveToElement();
			if (reader.IsEmptyElement || reader.NodeType != XmlNodeType.Element)
				return;

			int depth = reader.Depth + 1;
			string name = reader.Name;

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.Depth == depth)
						{
							try
							{
								action();
							}
							catch (Exception e)
							{
								if (ErrorLogEnabled)
								{
									errorLog[loadErrors].Messages.Add(e.Message);
								}
								else
								{
									throw;
								}
							}
						}
						break;
					case XmlNodeType.EndElement:
						if (reader.Name == name)
							return;
						break;
				}
			}
		}

		#endregion

		/// <summary>
		/// Writes a property element with a name attribute and the value as its text content.
		/// </summary>
		private void WriteProperty(XmlWriter writer, string name, string value)
		{
			writer.WriteStartElement("property");
			writer.WriteAttributeString("name", name);
			writer.WriteValue(value);
			writer.WriteEndElement();
		}
	}
}
