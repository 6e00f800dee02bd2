using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using EntityDeveloper.Core.Design;
using EntityDeveloper.EntityFramework.DesignTime;
using EntityDeveloper.Serialization;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Packages.Framework;

namespace EntityDeveloper.EntityFramework.Serialization
{
	/// <summary>
	/// The reader, writer, edmx and schemaScope fields used throughout are shared by every Read and
	/// Save method. An instance therefore serves one parse or one save at a time. Each Read method
	/// works on whatever node reader is currently on, rather than taking a position as a parameter.
	/// </summary>
	public class Csdl : EdmModelFile
	{
		#region Constants

		public const string Extension = ".csdl";
		private const string CSDL = "CSDL";
		private const string CSDL_PARSING_FAILED = "CSDL parsing failed";
		private const string CSDL_PARSING_FAILED_AT_LINE_0_WITH_MESSAGE_1 = "CSDL parsing failed at line #{0} with message: '{1}'";
		/// <summary>
		/// Namespace of the annotation attributes. LazyLoadingEnabled is written under it, and so
		/// are StoreGeneratedPattern and UseStrongSpatialTypes for later versions. Save declares it
		/// with the annotation prefix only when the version is not Version1.
		/// </summary>
		private const string XmlnsEdmAnnotation = "http://schemas.microsoft.com/ado/2009/02/edm/annotation";
		/// <summary>
		/// Attributes whose NamespaceUri equals this string are classified as CodeGeneration by
		/// GetAttributeType, and only those are found by FindClassAccessAttribute. Save writes
		/// TypeAccess, GetterAccess, SetterAccess and MethodAccess under it.
		/// </summary>
		public const string ConceptualGeneratorXmlns = "http://schemas.microsoft.com/ado/2006/04/codegeneration";
		/// <summary>
		/// Conceptual extensions namespace. It carries values the standard schema has no place for:
		/// exact member access, inheritance modifier and type, FilePerClass, ViewGeneration, and
		/// aggregated multi-type ReturnType and EntitySet lists.
		/// </summary>
		public const string DevartConceptualExtensionsXmlns = "http://devart.com/schemas/edml/ConceptualSchemaExtensions/1.0";
		public const string IdeaBladeXmlns = "http//www.ideablade.com/schemas/edmx";

		/// <summary>
		/// HasStream is read only when its attribute carries this namespace, and Save writes it
		/// under the same one.
		/// </summary>
		public const string WCFDataServicesExtensionsXmlns =
			"http://schemas.microsoft.com/ado/2007/08/dataservices/metadata";

		#endregion

		#region Fields

		/// <summary>
		/// Model being read into or saved from; it is edmx.Context, taken once in the constructor.
		/// </summary>
		private EntityContextModel context;
		/// <summary>
		/// Entity sets from the container, kept until ReadEntityClass matches their Target with a
		/// class name.
		/// </summary>
		private List<NamedElement> entitySetPrototypes = new List<NamedElement>();
		/// <summary>
		/// NavigationProperty prototypes from every entity type read so far, stored in the
		/// ClassMember slots described at ReadNavigationPropertyPrototype. ReadAssociation searches
		/// this list, so an association only picks up navigations of types read before it.
		/// </summary>
		private List<ClassMember> navigationPrototypes = new List<ClassMember>();
		/// <summary>
		/// Properties and parameters whose Type is qualified, each holding its type text and line,
		/// resolved by UpdateResolveComplexTypesAndEnums at the end of Parse.
		/// </summary>
		private List<LocatedError> deferredTypedElements = new List<LocatedError>();
		/// <summary>
		/// InheritanceType recorded per base class by the first derived class linked to it; later
		/// derived classes must match or parsing throws.
		/// </summary>
		private Dictionary<Class, InheritanceType> inheritanceTypes = new Dictionary<Class, InheritanceType>();
		/// <summary>
		/// Descriptors of associations that were successfully added to the model, exposed by
		/// AssociationPrototypes.
		/// </summary>
		private List<AssociationDescriptor> associationPrototypes = new List<AssociationDescriptor>();
		/// <summary>
		/// AssociationSet entries from the container. ReadAssociation compares their ThirdText with
		/// the association name and copies FirstText as the set name.
		/// </summary>
		internal List<ArtifactInfo> associationSets = new List<ArtifactInfo>();
		/// <summary>
		/// Pairs of unqualified base type name and derived class, for bases not yet read when the
		/// derived type was parsed; ApplyEntityBaseInheritances links them.
		/// </summary>
		private List<KeyValuePair<string, EntityClass>> deferredInheritances = new List<KeyValuePair<string, EntityClass>>();

		#endregion

		#region Constructor & Destructor

		private Csdl()
		{
		}

		public Csdl(Edmx edmx)
		{
			this.edmx = edmx;
			context = edmx.Context;
			// Provisional scope built from the model's current namespace, so qualification works
			// before a Schema element is seen; Parse replaces it when it reads Schema.
			schemaScope = new SchemaScope(context.Namespace, Alias);
			Initialize(edmx.Context);

			// The error template properties get a CSDL prefix, and callers must pass arguments in
			// placeholder order. For example, String.Format(AttributeMissingError, "Name",
			// "EntitySet", 12) gives "CSDL parsing failed: The attribute 'Name' is absent or empty
			// in the tag 'EntitySet' at line #12."
			AttributeMissingError = CSDL_PARSING_FAILED + ": The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.";
			UnwantedTagError = CSDL_PARSING_FAILED + ": The unexpected tag '{0}' found at line #{1}.";
			UnexpectedTagFoundError = CSDL_PARSING_FAILED + ": The tag '{0}' waiting, but tag '{1}' found at line #{2}.";
			ClosingTagWaitingError = CSDL_PARSING_FAILED + ": The closing tag '{0}' waiting, but tag '{1}' found at line #{2}.";
			UnexpectedClosingTagFoundError = CSDL_PARSING_FAILED + ": The tag '{0}' waiting, but closing tag '{1}' found at line #{2}.";
			UnexpectedAttributeValueFoundError = CSDL_PARSING_FAILED + ": The attribute '{0}' of tag '{1}' has an unexpected value '{2}' at line #{3}.";
			WaitingButAttributeValueFoundError = CSDL_PARSING_FAILED + ": Waiting for value '{0}' of attribute '{1}' but unexpected value '{2}' found at line #{3}.";
		}

		#endregion

		#region Methods

		/// <summary>
		/// Builds a parser bound to the EDMX object and runs it on a reader positioned on the
		/// ConceptualModels element. An empty element yields a parser that read nothing.
		/// </summary>
		public static Csdl Parse(Edmx edmx, XmlTextReader reader)
		{
			Csdl csdl = new Csdl(edmx);

			csdl.Parse(reader);

			return csdl;
		}

		/// <summary>
		/// Reads forward until the ConceptualModels end tag, runs the three deferred resolutions,
		/// and returns with the reader on that end tag. If the stream ends first, the loop exits
		/// without resolving anything, and queued base types, complex or enum types and return
		/// types stay unset.
		/// </summary>
		protected override void Parse(XmlTextReader reader)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			// An empty ConceptualModels element has no content; returning here also leaves the
			// reader field unassigned.
			if (reader.IsEmptyElement)
				return;

			this.reader = reader;

			// Maps each function to the non-primitive return type names found in its ReturnType.
			// ReadFunctionImport fills it, and SetDeferredMethodReturnTypes resolves it once every
			// class and complex type is known.
			var methodStorageProcedureNames = new Dictionary<EntityMethod, string[]>();
			// Both deferred lists start fresh for each call, so items queued by an earlier parse
			// are not resolved against this model.
			deferredTypedElements = new List<LocatedError>();
			deferredInheritances = new List<KeyValuePair<string, EntityClass>>();
			try
			{
				while (reader.Read())
				{
					// LocalName drops any prefix, so a prefixed element matches the same branch as
					// an unprefixed one.
					string name = reader.LocalName;

					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							if (name == "Schema")
							{
								// Replaces the provisional scope with this Schema's Namespace and
								// Alias and copies the namespace into the model. Later Unqualify
								// and QualifyWithNamespace calls then use the file's names.
								schemaScope = ReadSchemaScope();
								context.Namespace = schemaScope.GetNamespace();
								// Only a parsable "true" turns on the FilePerClass property of the
								// first template; "false" or an absent attribute leaves templates
								// untouched. Any other text makes bool.Parse throw a
								// FormatException, which the outer catch wraps with the line
								// number.
								string filePerClass = reader.GetAttribute("FilePerClass", DevartConceptualExtensionsXmlns);
								if (!string.IsNullOrEmpty(filePerClass) && bool.Parse(filePerClass))
								{
									var template = Model.Settings.Templates.FirstOrDefault();
									if (template != null)
									{
										var backupOrig = template.Properties.FirstOrDefault(p => p.Property.Name == "FilePerClass");
										if (backupOrig != null)
											backupOrig.Value = true;
									}
								}

								// An absent or empty attribute keeps the model's current
								// ViewGeneration value.
								string viewGeneration = reader.GetAttribute("ViewGeneration", DevartConceptualExtensionsXmlns);
								if (!string.IsNullOrEmpty(viewGeneration))
								{
									context.ViewGeneration = bool.Parse(viewGeneration);
								}
							}
							else if (name == "EntityContainer")
							{
								if (schemaScope == null)
									throw new EdmException(String.Format(UnexpectedTagFoundError, "Schema", "EntityContainer", reader.LineNumber));

								// The callback runs once per attribute of EntityContainer and
								// reads that attribute through reader.LocalName,
								// reader.NamespaceURI and reader.Value.
								ReadAttributes(reader, () =>
								{
									switch (reader.LocalName)
									{
										case "Name":
											if (String.IsNullOrEmpty(reader.Value))
												throw new EdmException(String.Format(AttributeMissingError, "Name", "EntityContainer", reader.LineNumber));

											context.EntityContainerName = reader.Value;

											break;

										// Matched by local name alone, so the attribute is
										// accepted in any namespace; bool.Parse rejects anything
										// but true or false.
										case "LazyLoadingEnabled":
											context.LazyLoadingEnabled = bool.Parse(reader.Value);
											break;
										// Enum.Parse needs a ClassAccess member name; an unknown
										// name throws and is reported with the line number by the
										// outer catch.
										case "TypeAccess":
											if (reader.Value != null)
											{
												context.Access = (ClassAccess)Enum.Parse(typeof(ClassAccess), reader.Value);
											}
											break;
										default:
											// Only a Namespace attribute in the designer namespace
											// (the one Save declares with the ed prefix) sets the
											// container namespace, and an empty value is ignored.
											// All other attributes go to ReadExtendedAttribute.
											if (reader.LocalName == "Namespace" && reader.NamespaceURI == "http://devart.com/schemas/EntityDeveloper/1.0")
											{
												if (!string.IsNullOrEmpty(reader.Value))
												{
													context.EntityContainerNamespace = reader.Value;
												}
											}
											else
											{
												ReadExtendedAttribute(reader, context);
											}

											break;
									}
								});
							}
							else if (name == "EntitySet")
							{
								// Name is the set name, Source the EntityType value as written,
								// and Target its schemaScope.Unqualify form, which ReadEntityClass
								// compares with the class name.
								var entitySetPrototype = new NamedElement();

								string val = reader.GetAttribute("Name");
								if (String.IsNullOrEmpty(val))
									throw new EdmException(String.Format(AttributeMissingError, "Name", "EntitySet", reader.LineNumber));

								entitySetPrototype.Name = val;

								val = reader.GetAttribute("EntityType");
								if (String.IsNullOrEmpty(val))
									throw new EdmException(String.Format(AttributeMissingError, "EntityType", "EntitySet", reader.LineNumber));

								entitySetPrototype.Source = val;
								entitySetPrototype.Target = schemaScope.Unqualify(val);

								entitySetPrototypes.Add(entitySetPrototype);
							}
							else if (name == "AssociationSet")
							{
								// Association sets are recorded here; ReadAssociation later looks
								// them up by association name.
								var associationSetPrototype = ReadAssociationSet();
								associationSets.Add(associationSetPrototype);
							}
							else if (name == "EntityType")
							{
								EntityClass classes = ReadEntityClass();
								context.AddClass(classes);
							}
							else if (name == "ComplexType")
							{
								var complexTypes = ReadComplexType();
								context.AddComplexType(complexTypes);
							}
							else if (name == "EnumType")
							{
								var enumTypes = ReadEnumType();
								context.AddEnumType(enumTypes);
							}
							else if (name == "Association")
							{
								// The base reader turns the Association element into a descriptor.
								// The overload below then builds the model association from it,
								// together with the navigation prototypes gathered so far.
								var associationPrototype = ReadAssociation(DevartConceptualExtensionsXmlns);
								var association = ReadAssociation(associationPrototype);
								// When AddAssociation throws and the error log is enabled, the
								// message is logged and parsing continues. The association and its
								// descriptor are then left out of the model and out of
								// AssociationPrototypes.
								try
								{
									context.AddAssociation(association);
									associationPrototype.Association = association;
									associationPrototypes.Add(associationPrototype);
								}
								catch (Exception ex)
								{
									if (edmx.ErrorLogEnabled)
										edmx.ErrorLog.Add(ex.Message);
									else
										throw;
								}
							}
							else if (name == "FunctionImport" || name == "Function")
							{
								// FunctionImport from the container and Function from the schema
								// share one reader; ReadFunctionImport sets MethodKind from the
								// element name.
								var function = ReadFunctionImport(methodStorageProcedureNames);
								context.AddMethod(function);
							}
							else if (name == "Attribute" && String.Equals(reader.NamespaceURI, "http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
							{
								// Designer-namespace Attribute elements at this level belong to
								// the model itself and are loaded through the model serializer.
								Services.GetModelSerializer(Model).LoadModelObjectAttribute(reader, context);
							}
							break;
						case XmlNodeType.EndElement:
							// Resolution waits for this end tag because base types, complex and
							// enum types and return types may be declared after the elements that
							// refer to them.
							if (EdmxNames.NameMatches(name, "edmx:ConceptualModels"))
							{
								ApplyEntityBaseInheritances(deferredInheritances);
								SetDeferredMethodReturnTypes(methodStorageProcedureNames);
								UpdateResolveComplexTypesAndEnums(deferredTypedElements);
								return;
							}
							break;
					}
				}
			}
			catch (EdmException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new EdmException(String.Format(CSDL_PARSING_FAILED_AT_LINE_0_WITH_MESSAGE_1, reader.LineNumber, ex.Message), ex);
			}
		}

		/// <summary>
		/// Resolves base types whose EntityType came after the derived one. Each pair links the
		/// base found by name to the derived class and forces the default InheritanceType, because
		/// the derived element's InheritanceType attribute is applied only when the base was
		/// already known. Errors use the current reader line, which here is the ConceptualModels
		/// end tag rather than the EntityType.
		/// </summary>
		private void ApplyEntityBaseInheritances(List<KeyValuePair<string, EntityClass>> inheritances)
		{
			foreach (KeyValuePair<string, EntityClass> keyPair in inheritances)
			{
				// The as cast yields null when the name matches no class or matches a class that
				// is not an EntityClass; both cases raise the BaseType error.
				var baseType = context.Classes.FirstOrDefault(c => c.Name == keyPair.Key) as EntityClass;
				if (baseType == null)
					throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "BaseType", "EntityType", keyPair.Key, reader.LineNumber));

				var inheritance = new EntityInheritance(baseType, keyPair.Value);
				inheritance.Type = default(InheritanceType);
				context.AddInheritance(inheritance);

				// Every derived class of one base must agree on the type. For example, if a
				// derived class read after its base recorded a non-default InheritanceType, a
				// second derived class resolved here with the default makes this throw.
				if (inheritanceTypes.ContainsKey(inheritance.BaseClass))
				{
					if (inheritanceTypes[inheritance.BaseClass] != default(InheritanceType))
						throw new EdmException(String.Format(UnexpectedAttributeValueFoundError, "InheritanceType", "EntityType", default(InheritanceType), reader.LineNumber));
				}
				else
				{
					inheritanceTypes.Add(inheritance.BaseClass, default(InheritanceType));
				}

				// Sets the type on the base class itself, which is where Save reads it when
				// writing InheritanceType for each derived class.
				inheritance.BaseClass.InheritanceType = default(InheritanceType);
			}
		}

		/// <summary>
		/// Resolves queued return type names against entity classes and complex types by matching
		/// context.Name plus "." plus the type name. So "Shop.Order" matches a class Order only
		/// when the model name is Shop. The error line is -1 because the reader no longer points at
		/// the FunctionImport. One resolved type is stored as the BaseClass itself and several as a
		/// List&lt;BaseClass&gt;, replacing any primitive return type set during reading.
		/// </summary>
		private void SetDeferredMethodReturnTypes(Dictionary<EntityMethod, string[]> methodStorageProcedureNames)
		{
			foreach (EntityMethod method in methodStorageProcedureNames.Keys)
			{
				List<BaseClass> methodReturnTypes = new List<BaseClass>();
				foreach (string typeName in methodStorageProcedureNames[method])
				{
					var baseClass = context.Classes.OfType<BaseClass>().Union(context.ComplexTypes.OfType<BaseClass>()).FirstOrDefault(c => context.Name + "." + c.Name == typeName);
					if (baseClass == null)
						throw new EdmException(string.Format(UnexpectedAttributeValueFoundError, "ReturnType", "FunctionImport", typeName, -1));

					methodReturnTypes.Add(baseClass);
				}

				if (methodReturnTypes.Count > 1)
					method.ReturnType = methodReturnTypes;
				else
					method.ReturnType = methodReturnTypes.Count == 1 ? methodReturnTypes[0] : null;
			}
		}

		/// <summary>
		/// Each deferred property or parameter stores its raw type text and line. The qualifier is
		/// stripped and the name looked up among complex types first, then enum types, so a complex
		/// type wins when both share a name. No match throws with the line captured when the
		/// element was read.
		/// </summary>
		private void UpdateResolveComplexTypesAndEnums(List<LocatedError> deferredElements)
		{
			foreach (LocatedError typedElement in deferredElements)
			{
				string typeName = schemaScope.StripQualifier(typedElement.GetErrorText());
				ModelObjectBase resolvedElement = context.ComplexTypes.FirstOrDefault(ct => ct.Name == typeName);
				if (resolvedElement == null)
				{
					resolvedElement = context.EnumTypes.FirstOrDefault(ct => ct.Name == typeName);
				}
				if (resolvedElement == null)
					throw new EdmException(String.Format(UnexpectedAttributeValueFoundError, "Type", typedElement is PropertyError ? "Property" : "Parameter", typedElement.GetErrorText(), typedElement.GetLineNumber()));

				if (typedElement is PropertyError)
					((PropertyError)typedElement).GetProperty().Type = resolvedElement;
				else if (typedElement is MethodParameterError)
					((MethodParameterError)typedElement).GetParameter().Type = resolvedElement;
			}
		}

		/// <summary>
		/// Builds an EntityAssociation from a parsed descriptor. Parent takes the End values and
		/// Child the OtherEnd values, and each end's class is found by comparing its role with
		/// class names. Navigation prototypes then supply names, access, documentation, attributes
		/// and Guid. An end with no matching class keeps a null RelationClass and gets no key
		/// properties.
		/// </summary>
		private EntityAssociation ReadAssociation(AssociationDescriptor associationPrototype)
		{
			EntityAssociation association = new EntityAssociation();
			association.Name = associationPrototype.Description;
			association.Guid = associationPrototype.Identifier;

			// Annotations whose key names an extended property of the association become typed
			// values. Enum types go through Enum.Parse, Nullable<T> through its underlying T (so
			// "3" for an int? property becomes 3), and others through Convert.ChangeType. Keys
			// with no such property, and empty values, are ignored.
			foreach (var attr in associationPrototype.Annotations)
			{
				ExtendedObjectProperties properties = Model.ExtendedPropertiesStorage.GetProperties(association);
				ExtendedObjectProperty property = null;
				if (properties != null)
				{
					property = properties.FindProperty(attr.Key);
				}

				if (property != null && !string.IsNullOrEmpty(attr.Value))
				{
					if (property.PropertyType.IsEnum)
					{
						property.SetValue(association, Enum.Parse(property.PropertyType, attr.Value));
					}
					else if (property.PropertyType.IsGenericType &&
							 property.PropertyType.GetGenericTypeDefinition() == typeof (Nullable<>))
					{
						property.SetValue(association, Convert.ChangeType(attr.Value, Nullable.GetUnderlyingType(property.PropertyType)));
					}
					else
					{
						property.SetValue(association, Convert.ChangeType(attr.Value, property.PropertyType));
					}
				}
			}

			// Takes the first recorded association set whose ThirdText equals the association
			// name; only sets read before this Association element can match.
			foreach (var acs in associationSets)
			{
				if (acs.ThirdText == associationPrototype.Description)
				{
					association.AssociationSet = acs.FirstText;
					break;
				}
			}
			if (associationPrototype.Notes != null)
			{
				association.Documentation.LongDescription = associationPrototype.Notes.LongDescription;
				association.Documentation.Summary = associationPrototype.Notes.Summary;
			}
			association.Parent.Multiplicity = associationPrototype.EndMultiplicity;
			association.Child.Multiplicity = associationPrototype.OtherEndMultiplicity;
			association.Child.Name = associationPrototype.OtherEndName;
			association.Parent.Name = associationPrototype.EndName;

			// The explicitly typed loop variable casts every entry of context.Classes to
			// EntityClass while searching by name.
			EntityClass cls = null;
			foreach (EntityClass c in context.Classes)
			{
				if (c.Name == associationPrototype.OtherEndRole)
				{
					cls = c;
					break;
				}
			}
			association.Child.RelationClass = cls;

			cls = null;
			foreach (EntityClass c in context.Classes)
			{
				if (c.Name == associationPrototype.EndRole)
				{
					cls = c;
					break;
				}
			}
			association.Parent.RelationClass = cls;

			// Finds the navigation declared on the parent class that starts from the parent end:
			// its label equals the association name, FromRole the end name, and its owner is the
			// EndRole class. Its data describes the child end, because a navigation on the parent
			// points to the child.
			var used = false;
			var role = association.Child;
			foreach (ClassMember navigation in navigationPrototypes)
			{
				if (navigation.GetLabel() == associationPrototype.Description && navigation.GetDefaultValue() == associationPrototype.EndName && navigation.GetOwnerClass().Name == associationPrototype.EndRole)
				{
					// In a self-association both ends share one class, so the owner test cannot
					// tell the ends apart. A navigation whose own name equals the parent end name
					// is therefore applied to Parent instead.
					if (associationPrototype.OtherEndRole == associationPrototype.EndRole &&
						association.Parent.Name == navigation.Name)
					{
						role = association.Parent;
					}
					// Generate records whether a navigation existed. Save writes a
					// NavigationProperty only for ends with Generate true, so an end without a
					// navigation is saved without one.
					used = true;
					// A navigation lacking a Name attribute keeps the end name set above.
					if (!string.IsNullOrEmpty(navigation.Name))
					{
						role.Name = navigation.Name;
					}
					// The prototype holds ToRole in its summary slot and DisplayName in its
					// identifier slot, as stored by ReadNavigationPropertyPrototype.
					role.RoleName = navigation.GetSummary();
					role.Getter = navigation.Getter;
					role.Setter = navigation.Setter;
					role.InheritanceModifier = navigation.InheritanceModifier;
					role.DisplayName = navigation.GetIdentifier();
					if (navigation.GetDocumentation() != null)
					{

						role.Documentation.Summary = navigation.GetDocumentation().Summary;
						role.Documentation.LongDescription = navigation.GetDocumentation().LongDescription;
					}
					// Custom attributes naming an extended property of the role are converted with
					// Convert.ChangeType and stored as that property; the rest stay as plain
					// custom attributes on the role.
					foreach (var attr in navigation.CustomAttributes)
					{
						ExtendedObjectProperties properties = Model.ExtendedPropertiesStorage.GetProperties(role);
						ExtendedObjectProperty property = null;
						if (properties != null)
						{
							property = properties.FindProperty(attr.Name);
						}

						if (property != null)
						{
							property.SetValue(role, Convert.ChangeType(attr.Value, property.PropertyType));
						}
						else
						{
							role.CustomAttributes.Add(attr);
						}
					}

					foreach (var attr in navigation.Attributes)
					{
						role.Attributes.Add(attr);
					}
					role.Guid = navigation.Guid;
					// Only the first matching navigation is used.
					break;
				}
			}

			role.Generate = used;
			used = false;
			// Mirror pass for the navigation declared on the child class that starts from the
			// other end; it fills Parent, or Child in the self-association case.
			var otherRole = association.Parent;
			foreach (ClassMember navigation in navigationPrototypes)
			{
				if (navigation.GetLabel() == associationPrototype.Description && navigation.GetDefaultValue() == associationPrototype.OtherEndName && navigation.GetOwnerClass().Name == associationPrototype.OtherEndRole)
				{
					if (associationPrototype.OtherEndRole == associationPrototype.EndRole &&
						association.Child.Name == navigation.Name)
					{
						otherRole = association.Child;
					}
					used = true;
					if (!string.IsNullOrEmpty(navigation.Name))
					{
						otherRole.Name = navigation.Name;
					}
					otherRole.RoleName = navigation.GetSummary();
					otherRole.Getter = navigation.Getter;
					otherRole.Setter = navigation.Setter;
					otherRole.InheritanceModifier = navigation.InheritanceModifier;
					otherRole.DisplayName = navigation.GetIdentifier();
					if (navigation.GetDocumentation() != null)
					{
						otherRole.Documentation.Summary = navigation.GetDocumentation().Summary;
						otherRole.Documentation.LongDescription = navigation.GetDocumentation().LongDescription;
					}
					foreach (var attr in navigation.CustomAttributes)
					{
						ExtendedObjectProperties properties = Model.ExtendedPropertiesStorage.GetProperties(otherRole);
						ExtendedObjectProperty property = null;
						if (properties != null)
						{
							property = properties.FindProperty(attr.Name);
						}

						if (property != null)
						{
							property.SetValue(otherRole, Convert.ChangeType(attr.Value, property.PropertyType));
						}
						else
						{
							otherRole.CustomAttributes.Add(attr);
						}
					}

					foreach (var attr in navigation.Attributes)
					{
						otherRole.Attributes.Add(attr);
					}
					otherRole.Guid = navigation.Guid;
					break;
				}
			}

			otherRole.Generate = used;

			// Key names of the End are looked up in otherRole's class, and those of the OtherEnd
			// in role's class. Names that match no property are skipped without error, and the
			// first property with a matching name wins.
			foreach (string propertyName in associationPrototype.EndKeyNames)
			{
				if (otherRole.RelationClass != null)
				{
					foreach (EntityProperty p in otherRole.RelationClass.AllProperties)
					{
						if (p.Name == propertyName)
						{
							otherRole.Properties.Add(p);
							break;
						}
					}
				}
			}

			foreach (string propertyName in associationPrototype.OtherEndKeyNames)
			{
				if (role.RelationClass != null)
				{
					foreach (EntityProperty p in role.RelationClass.AllProperties)
					{
						if (p.Name == propertyName)
						{
							role.Properties.Add(p);
							break;
						}
					}
				}
			}			

			// Only an explicit Cascade OnDelete sets DeleteCascaded; None or no OnDelete leaves it
			// false.
			association.DeleteCascaded = associationPrototype.OnDeleteAction == ChangeAction.Cascade;
			
			return association;
		}

		/// <summary>
		/// Fills the given property from the attributes of the current Property element without
		/// moving past it; the caller handles child elements. The argument must be an
		/// EntityProperty because it is cast before use. Primary key marking needs the Key element
		/// to precede the Property.
		/// </summary>
		private EntityProperty ReadEntityProperty(Property property, List<string> primaryKeys)
		{
			EntityProperty eProperty = (EntityProperty)property;
			{
				bool getterApplied = false;
				bool setterApplied = false;
				ReadAttributes(reader, () =>
				{
					string name = reader.LocalName;

					switch (name)
					{
						case "Name":
							if (string.IsNullOrEmpty(reader.Value))
								throw new EdmException(String.Format(AttributeMissingError, "Name", "Property", reader.LineNumber));

							property.Name = reader.Value;

							// Properties flagged IsComplexParent are never marked as keys here.
							if (!property.IsComplexParent)
							{
								if (primaryKeys.Contains(reader.Value))
								{
									property.PrimaryKey = true;
								}
							}
							break;

						case "Type":
							string strValue = reader.GetAttribute("Type");
							if (string.IsNullOrEmpty(strValue))
								throw new EdmException(String.Format(AttributeMissingError, "Type", "Property", reader.LineNumber));

							// An unqualified type must be an EntityDataType member name. A
							// qualified one names a complex or enum type that may not be read yet,
							// so it is queued with its line and resolved at the end of Parse.
							if (!schemaScope.IsQualified(strValue))
								property.Type = (EntityDataType)Enum.Parse(typeof(EntityDataType), strValue);
							else
							{
								var deferredTypedProperty = new PropertyError(property, strValue, reader.LineNumber);
								deferredTypedElements.Add(deferredTypedProperty);
							}

							break;

						// Nullable="false" also turns on ValidateRequired; "true" leaves
						// ValidateRequired unchanged.
						case "Nullable":
							eProperty.Nullable = bool.Parse(reader.Value);

							if (!eProperty.Nullable)
								eProperty.ValidateRequired = true;

							break;

						case "DefaultValue":
							// Uses property.Type as assigned so far, so the result depends on Type
							// preceding DefaultValue among the attributes. A queued complex or
							// enum type is not yet assigned at this point.
							eProperty.DefaultValue = ProcessDefaultValue(property.Type.ToString(), reader.Value);
							break;

						case "Unicode":
							eProperty.Unicode = bool.Parse(reader.Value);
							break;

						case "FixedLength":
							eProperty.FixedLength = bool.Parse(reader.Value);
							break;

						case "MaxLength":
							// "Max" in any letter case maps to int.MaxValue, and other values go
							// through int.Parse, e.g. "50" gives 50. SaveProperty writes
							// int.MaxValue back as its digits, which int.Parse accepts.
							eProperty.MaxLength = reader.Value.ToLower() == "max" ? int.MaxValue : int.Parse(reader.Value);
							break;

						case "Scale":
							eProperty.Scale = int.Parse(reader.Value);
							break;

						case "Precision":
							eProperty.Precision = int.Parse(reader.Value);
							break;

						case "ConcurrencyMode":
							eProperty.ConcurrencyMode = (EntityConcurrencyMode)Enum.Parse(typeof(EntityConcurrencyMode), reader.Value);
							break;

						case "StoreGeneratedPattern":
							eProperty.StoreGeneratedPattern = (StoreGeneratedPattern)Enum.Parse(typeof(StoreGeneratedPattern), reader.Value);
							break;

						// Read only from the conceptual extensions namespace; the same local name
						// in another namespace is dropped, not passed to ReadExtendedAttribute.
						case "MemberInheritanceModifier":
							if (!String.Equals(reader.NamespaceURI, DevartConceptualExtensionsXmlns, StringComparison.InvariantCultureIgnoreCase))
								break;

							eProperty.InheritanceModifier = (MemberInheritanceModifier)Enum.Parse(typeof(MemberInheritanceModifier), reader.Value);

							break;

						// The conceptual extensions value is exact and always wins. getterApplied
						// stops a later value from any other namespace overwriting it, and an
						// extensions value arriving second overwrites the other one. This reverses
						// SaveGetterSetterAccess, which writes Internal as Protected in the
						// code-generation namespace plus Internal in the extensions namespace.
						case "GetterAccess":
							if (String.Equals(reader.NamespaceURI, DevartConceptualExtensionsXmlns, StringComparison.InvariantCultureIgnoreCase))
							{
								eProperty.Getter = (MemberAccess)Enum.Parse(typeof(MemberAccess), reader.Value);
								getterApplied = true;
							}
							else
							{
								if (getterApplied)
									break;
								eProperty.Getter = (MemberAccess)Enum.Parse(typeof(MemberAccess), reader.Value);
							}
							break;

						// Same precedence rule as GetterAccess.
						case "SetterAccess":
							if (String.Equals(reader.NamespaceURI, DevartConceptualExtensionsXmlns, StringComparison.InvariantCultureIgnoreCase))
							{
								eProperty.Setter = (MemberAccess)Enum.Parse(typeof(MemberAccess), reader.Value);
								setterApplied = true;
							}
							else
							{
								if (setterApplied)
									break;
								eProperty.Setter = (MemberAccess)Enum.Parse(typeof(MemberAccess), reader.Value);
							}
							break;
						default:
							// Attributes not handled above are offered to the advanced-property
							// reader first, and go to the extended attributes only when it returns
							// false.
							if (!ReadAdvancedPropertyAttribute(reader, eProperty))
								ReadExtendedAttribute(reader, eProperty);
							break;

					}
				});
			}

			return eProperty;
		}

		/// <summary>
		/// Stores a NavigationProperty in a ClassMember by reusing its slots. The type name holds
		/// the qualified Relationship, the label the unqualified Relationship, the default value
		/// FromRole, the summary ToRole and the identifier DisplayName. ReadAssociation unpacks
		/// them through the same slots, so both must change together.
		/// </summary>
		private ClassMember ReadNavigationPropertyPrototype()
		{
			var navigationPrototype = new ClassMember();

			bool getterApplied = false;
			bool setterApplied = false;
			ReadAttributes(reader, () =>
			{
				switch (reader.LocalName)
				{
					case "Name":
						if (String.IsNullOrEmpty(reader.Value))
							throw new EdmException(String.Format(AttributeMissingError, "Name", "NavigationProperty", reader.LineNumber));

						navigationPrototype.Name = reader.Value;

						break;

					case "Relationship":
						if (String.IsNullOrEmpty(reader.Value))
							throw new EdmException(String.Format(AttributeMissingError, "Relationship", "NavigationProperty", reader.LineNumber));

						// Both forms are kept; only the unqualified label is compared with
						// association names.
						navigationPrototype.SetTypeName(reader.Value);
						navigationPrototype.SetLabel(schemaScope.Unqualify(reader.Value));

						break;

					case "FromRole":
						if (String.IsNullOrEmpty(reader.Value))
							throw new EdmException(String.Format(AttributeMissingError, "FromRole", "NavigationProperty", reader.LineNumber));

						navigationPrototype.SetDefaultValue(reader.Value);
						break;

					case "ToRole":
						if (String.IsNullOrEmpty(reader.Value))
							throw new EdmException(String.Format(AttributeMissingError, "ToRole", "NavigationProperty", reader.LineNumber));

						navigationPrototype.SetSummary(reader.Value);

						break;

					case "MemberInheritanceModifier":
						if (!String.Equals(reader.NamespaceURI, DevartConceptualExtensionsXmlns, StringComparison.InvariantCultureIgnoreCase))
							break;

						navigationPrototype.InheritanceModifier = (MemberInheritanceModifier)Enum.Parse(typeof(MemberInheritanceModifier), reader.Value);

						break;

					case "DisplayName":
						if (!String.Equals(reader.NamespaceURI, DevartConceptualExtensionsXmlns, StringComparison.InvariantCultureIgnoreCase))
							break;

						navigationPrototype.SetIdentifier(reader.Value);

						break;

					// Same precedence as for entity properties: the conceptual extensions value
					// wins regardless of attribute order.
					case "GetterAccess":
						if (String.Equals(reader.NamespaceURI, DevartConceptualExtensionsXmlns, StringComparison.InvariantCultureIgnoreCase))
						{
							navigationPrototype.Getter = (MemberAccess)Enum.Parse(typeof(MemberAccess), reader.Value);
							getterApplied = true;
						}
						else
						{
							if (getterApplied)
								break;
							navigationPrototype.Getter = (MemberAccess)Enum.Parse(typeof(MemberAccess), reader.Value);
						}
						break;

					case "SetterAccess":
						if (String.Equals(reader.NamespaceURI, DevartConceptualExtensionsXmlns, StringComparison.InvariantCultureIgnoreCase))
						{
							navigationPrototype.Setter = (MemberAccess)Enum.Parse(typeof(MemberAccess), reader.Value);
							setterApplied = true;
						}
						else
						{
							if (setterApplied)
								break;
							navigationPrototype.Setter = (MemberAccess)Enum.Parse(typeof(MemberAccess), reader.Value);
						}
						break;

					default:
						ReadExtendedAttribute(reader, navigationPrototype);
						break;
				}
			});

			return navigationPrototype;
		}

		private static CustomAttribute GetTypeAccessAttribute(CustomAttributeList attributes)
		{
			return FindClassAccessAttribute(attributes, "TypeAccess");
		}

		private static CustomAttribute GetGetterAccessAttribute(CustomAttributeList attributes)
		{
			return FindClassAccessAttribute(attributes, "GetterAccess");
		}

		private static CustomAttribute GetSetterAccessAttribute(CustomAttributeList attributes)
		{
			return FindClassAccessAttribute(attributes, "SetterAccess");
		}

		private static CustomAttribute GetMethodAttribute(CustomAttributeList attributes)
		{
			return FindClassAccessAttribute(attributes, "MethodAccess");
		}

		/// <summary>
		/// Returns the first custom attribute whose namespace classifies as CodeGeneration and
		/// whose name matches, or null. The save methods update such an attribute's Value and then
		/// skip writing their own XML attribute of that name.
		/// </summary>
		private static CustomAttribute FindClassAccessAttribute(CustomAttributeList attributes, string name)
		{
			foreach (CustomAttribute attr in attributes)
			{
				if (GetAttributeType(attr) == AttributeType.CodeGeneration && attr.Name == name)
				{
					return attr;
				}
			}

			return null;
		}

		/// <summary>
		/// Classification is by exact, case-sensitive string comparison of the namespace URI; any
		/// other URI, including an empty one, is User.
		/// </summary>
		private static AttributeType GetAttributeType(CustomAttribute attribute)
		{
			string uri = attribute.NamespaceUri;
			if (uri == ConceptualGeneratorXmlns)
				return AttributeType.CodeGeneration;

			if (uri == IdeaBladeXmlns)
				return AttributeType.IdeaBlade;

			if (uri == WCFDataServicesExtensionsXmlns)
				return AttributeType.WCFDataServices;

			return AttributeType.User;
		}

		/// <summary>
		/// Reads one EntityType: attributes first (name, base type, modifiers), then child elements
		/// until its end tag. The class is bound to the model before any attribute is read.
		/// Inheritance to an already-read base is linked immediately; otherwise it is queued in
		/// deferredInheritances.
		/// </summary>
		private EntityClass ReadEntityClass()
		{
			EntityClass cls = new EntityClass();
			cls.IntitializeModel(context);

			{
				EntityInheritance inheritance = null;
				InheritanceType inheritanceType = default(InheritanceType);
				ReadAttributes(reader, () =>
				{

					switch (reader.LocalName)
					{
						case "Name":
							if (String.IsNullOrEmpty(reader.Value))
								throw new EdmException(String.Format(AttributeMissingError, "Name", "EntityType", reader.LineNumber));
							cls.Name = reader.Value;
							break;

						case "BaseType":
							// When the base class is not yet in the model, the pair is queued, and
							// the InheritanceGuid and InheritanceType attributes of this element
							// then have no inheritance object to apply to.
							string baseTypeName = reader.Value;
							if (baseTypeName != null)
							{
								baseTypeName = schemaScope.Unqualify(baseTypeName);
								var baseType = context.Classes.FirstOrDefault(c => c.Name == baseTypeName) as EntityClass;
								if (baseType == null)
								{
									deferredInheritances.Add(new KeyValuePair<string, EntityClass>(baseTypeName, cls));
								}
								else
								{
									inheritance = new EntityInheritance(baseType, cls);
									context.AddInheritance(inheritance);
								}
							}
							break;

						case "Abstract":
							// Only "true" sets Abstract; "false" leaves any modifier from
							// InheritanceModifier in place. Attribute order decides which of the
							// two is applied last.
							if (bool.Parse(reader.Value))
								cls.InheritanceModifier = ClassInheritanceModifier.Abstract;
							break;

						case "HasStream":
							if (!String.Equals(reader.NamespaceURI, WCFDataServicesExtensionsXmlns, StringComparison.InvariantCultureIgnoreCase))
								break;

							cls.HasStream = bool.Parse(reader.Value);
							break;

						case "InheritanceModifier":
							if (!String.Equals(reader.NamespaceURI, DevartConceptualExtensionsXmlns, StringComparison.InvariantCultureIgnoreCase))
								break;

							cls.InheritanceModifier = ClassInheritanceModifierExtensions.ParseModifier(reader.Value);

							break;

						case "InheritanceType":
							if (!String.Equals(reader.NamespaceURI, DevartConceptualExtensionsXmlns, StringComparison.InvariantCultureIgnoreCase))
								break;

							inheritanceType = InheritanceTypeExtensions.ParseInheritanceType(reader.Value);
							break;

						// Accepted from either the designer or the conceptual extensions
						// namespace. It applies only when BaseType came earlier among the
						// attributes and its base was already read, since inheritance is null
						// otherwise.
						case "InheritanceGuid":
							if (!String.Equals(reader.NamespaceURI, "http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase) &&
								!String.Equals(reader.NamespaceURI, DevartConceptualExtensionsXmlns, StringComparison.InvariantCultureIgnoreCase))
								break;

							if (inheritance != null)
							{
								inheritance.Guid = reader.Value;
							}
							break;

						case "TypeAccess":
							cls.Access = (ClassAccess)Enum.Parse(typeof(ClassAccess), reader.Value);
							break;

						default:
							if (reader.LocalName == "Namespace" && reader.NamespaceURI == "http://devart.com/schemas/EntityDeveloper/1.0")
							{
								if (!string.IsNullOrEmpty(reader.Value))
								{
									cls.Namespace = reader.Value;
								}
							}
							else
							{
								ReadExtendedAttribute(reader, cls);
							}
							break;
					}
				});

				// Records the InheritanceType per base class, so two derived classes of one base
				// that declare different values throw at the second. The value is also written
				// onto the base class, which is where Save reads it.
				if (inheritance != null)
				{
					if (inheritanceTypes.ContainsKey(inheritance.BaseClass))
					{
						if (inheritanceTypes[inheritance.BaseClass] != inheritanceType)
							throw new EdmException(String.Format(UnexpectedAttributeValueFoundError, "InheritanceType", "EntityType", inheritanceType, reader.LineNumber));
					}
					else
					{
						inheritanceTypes.Add(inheritance.BaseClass, inheritanceType);
					}

					inheritance.BaseClass.InheritanceType = inheritanceType;
				}
			}

			string val;
			var primaryKeys = new List<string>();
			EntityProperty entityProperty = null;
			ClassMember navigationPrototype = null;

			//enitySet prorotype can be before Type definition
			foreach (NamedElement entitySetPrototype in entitySetPrototypes)
			{
				// The first prototype whose Target equals the class name sets EntitySet; a set
				// declared after this EntityType is never applied.
				if (entitySetPrototype.Target == cls.Name)
				{
					cls.EntitySet = entitySetPrototype.Name;
					break;
				}
			}

			// A self-closing EntityType has no children, but it still gets its entity set above.
			if (reader.IsEmptyElement)
				return cls;

			// Tracks which object Documentation and designer Attribute elements belong to: the
			// class, the last Property or the last NavigationProperty. Self-closing Property and
			// NavigationProperty elements have no end tag, so the stage stays at Type for them.
			TagWaitingStage tagWaitingStage = TagWaitingStage.Type;
			while (reader.Read())
			{
				XmlNodeType nodeType;
				switch (nodeType = reader.NodeType)
				{
					case XmlNodeType.Element:
						string name = reader.LocalName;
						if (name == "Key")
						{
							// Consumes the whole Key element here and collects each PropertyRef
							// name. ReadEntityProperty marks a property as key only if its name is
							// already in this list.
							while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Name == "Key"))
							{
								if (reader.NodeType == XmlNodeType.Element && reader.Name == "PropertyRef")
								{
									val = reader.GetAttribute("Name");
									if (String.IsNullOrEmpty(val))
										throw new EdmException(String.Format(AttributeMissingError, "Name", "PropertyRef", reader.LineNumber));

									primaryKeys.Add(val);
								}
							}
						}
						else if (name == "Property")
						{
							tagWaitingStage = reader.IsEmptyElement ? TagWaitingStage.Type : TagWaitingStage.Property;
							entityProperty = ReadEntityProperty(new EntityProperty{ParentClass = cls}, primaryKeys);
							cls.AddProperty(entityProperty);
						}
						else if (name == "NavigationProperty")
						{
							tagWaitingStage = reader.IsEmptyElement ? TagWaitingStage.Type : TagWaitingStage.Navigation;
							navigationPrototype = ReadNavigationPropertyPrototype();
							navigationPrototype.SetOwnerClass(cls);
							navigationPrototypes.Add(navigationPrototype);
						}
						else if (name == "Documentation")
						{
							if (tagWaitingStage == TagWaitingStage.Type)
							{
								ReadDocumentation(reader, cls.Documentation);
							}
							else if (tagWaitingStage == TagWaitingStage.Property)
							{
								ReadDocumentation(reader, entityProperty.Documentation);
							}
							else if (tagWaitingStage == TagWaitingStage.Navigation)
							{
								// Each Documentation for a navigation gets a fresh Documentation
								// object, which ReadAssociation later copies onto the matching
								// end.
								navigationPrototype.SetDocumentation(new Documentation(null));
								ReadDocumentation(reader, navigationPrototype.GetDocumentation());
							}
							else
							{
								throw new EdmException(String.Format(UnwantedTagError, "Documentation", reader.LineNumber));
							}
						}
						else if (name == "Attribute" && String.Equals(reader.NamespaceURI, "http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
						{
							if (tagWaitingStage == TagWaitingStage.Type)
							{
								Services.GetModelSerializer(context).LoadModelObjectAttribute(reader, cls);
							}
							else if (tagWaitingStage == TagWaitingStage.Property)
							{
								Services.GetModelSerializer(context).LoadModelObjectAttribute(reader, entityProperty);
							}
							else if (tagWaitingStage == TagWaitingStage.Navigation)
							{
								Services.GetModelSerializer(context).LoadModelObjectAttribute(reader, navigationPrototype);
							}
							else
							{
								throw new EdmException(String.Format(UnwantedTagError, "Attribute", reader.LineNumber));
							}
						}
						break;

					// Returning at the EntityType end tag leaves the reader there for Parse's
					// loop.
					case XmlNodeType.EndElement:
						if (reader.Name == "EntityType")
							return cls;
						if (reader.Name == "Key" || reader.Name == "Property" || reader.Name == "NavigationProperty")
							tagWaitingStage = TagWaitingStage.Type;
						break;
				}
			}

			return cls;
		}

		/// <summary>
		/// Accepts only the exact, case-sensitive member names of ChangeAction.Cascade and
		/// ChangeAction.None; any other value throws with the current line.
		/// </summary>
		internal override void ApplyOnDelete(AssociationDescriptor prototype, string strValue)
		{
			if (strValue == ChangeAction.Cascade.ToString())
			{
				prototype.OnDeleteAction = ChangeAction.Cascade;
				return;
			}

			if (strValue == ChangeAction.None.ToString())
			{
				prototype.OnDeleteAction = ChangeAction.None;
				return;
			}

			throw new EdmException(String.Format(UnexpectedAttributeValueFoundError, "Action", "OnDelete", strValue, reader.LineNumber));
		}
		/// <summary>
		/// Reads one ComplexType the way ReadEntityClass reads an entity, but without keys,
		/// inheritance or navigations. Its properties get an empty key list, so none becomes a
		/// primary key, and they have no ParentClass.
		/// </summary>
		private EntityComplexType ReadComplexType()
		{
			EntityComplexType cType = new EntityComplexType();
			cType.IntitializeModel(context);

			ReadAttributes(reader, () =>
			{
				// The Name test uses the prefixed name while the others use LocalName; an
				// unprefixed Name attribute matches either way.
				string name = reader.Name;

				if (name == "Name")
				{
					if (String.IsNullOrEmpty(reader.Value))
						throw new EdmException(String.Format(AttributeMissingError, "Name", "ComplexType", reader.LineNumber));

					cType.Name = reader.Value;
				}

				else if (reader.LocalName == "TypeAccess")
				{
					if (reader.Value != null)
						cType.Access = (ClassAccess)Enum.Parse(typeof(ClassAccess), reader.Value);
				}
				else if (reader.LocalName == "Namespace" && reader.NamespaceURI == "http://devart.com/schemas/EntityDeveloper/1.0")
				{
					if (!string.IsNullOrEmpty(reader.Value))
					{
						cType.Namespace = reader.Value;
					}
				}
				else
				{
					ReadExtendedAttribute(reader, cType);
				}
			});

			if (reader.IsEmptyElement)
				return cType;

			EntityProperty entityProperty = null;
			TagWaitingStage tagWaitingStage = TagWaitingStage.Type;

			while (reader.Read())
			{
				XmlNodeType nodeType;
				switch (nodeType = reader.NodeType)
				{
					case XmlNodeType.Element:
						string name = reader.LocalName;
						if (name == "Property")
						{
							tagWaitingStage = reader.IsEmptyElement ? TagWaitingStage.Type : TagWaitingStage.Property;
							entityProperty = ReadEntityProperty(new EntityProperty(), new List<string>());
							cType.AddProperty(entityProperty);
						}
						else if (name == "Documentation")
						{
							if (tagWaitingStage == TagWaitingStage.Type)
							{
								ReadDocumentation(reader, cType.Documentation);
							}
							else if (tagWaitingStage == TagWaitingStage.Property)
							{
								ReadDocumentation(reader, entityProperty.Documentation);
							}
							else
								throw new EdmException(String.Format(UnwantedTagError, "Documentation", reader.LineNumber));

						}
						else if (name == "Attribute" && String.Equals(reader.NamespaceURI, "http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
						{
							if (tagWaitingStage == TagWaitingStage.Type)
							{
								Services.GetModelSerializer(context).LoadModelObjectAttribute(reader, cType);
							}
							else if (tagWaitingStage == TagWaitingStage.Property)
							{
								Services.GetModelSerializer(context).LoadModelObjectAttribute(reader, entityProperty);
							}
							else
							{
								throw new EdmException(String.Format(UnwantedTagError, "Attribute", reader.LineNumber));
							}
						}
						break;

					// A Property end tag sends later Documentation and Attribute elements to the
					// complex type itself.
					case XmlNodeType.EndElement:
						if (reader.Name == "Property")
							tagWaitingStage = TagWaitingStage.Type;
						if (reader.Name == "ComplexType")
							return cType;
						break;
				}
			}

			return cType;
		}

		/// <summary>
		/// Reads one EnumType and its Member children. ExternalTypeName is applied only after all
		/// attributes are read, so it replaces Name regardless of attribute order and marks the
		/// enum external.
		/// </summary>
		private EnumType ReadEnumType()
		{
			EntityEnumType enumType = new EntityEnumType();

			string externalTypeName = string.Empty;
			enumType.IntitializeModel(context);
			ReadAttributes(reader, () =>
			{
				switch (reader.Name)
				{
					case "Name":
						if (string.IsNullOrEmpty(reader.Value))
							throw new EdmException(String.Format(AttributeMissingError, "Name", "EnumType", reader.LineNumber));
						enumType.Name = reader.Value;
						break;

					case "IsFlags":
						if (string.IsNullOrEmpty(reader.Value))
							throw new EdmException(String.Format(AttributeMissingError, "IsFlags", "EnumType", reader.LineNumber));
						enumType.IsFlag = bool.Parse(reader.Value);
						break;

					case "UnderlyingType":
						if (string.IsNullOrEmpty(reader.Value))
							throw new EdmException(String.Format(AttributeMissingError, "UnderlyingType", "EnumType", reader.LineNumber));
						// The value is prefixed with "System.", so "Int64" yields typeof(long).
						// Type.GetType returns null rather than throwing for an unknown name,
						// leaving UnderlyingType null. SaveEnumType writes the type's Name, which
						// Parse reads back through this prefix.
						enumType.UnderlyingType = Type.GetType("System." + reader.Value);
						break;

					default:
						if (reader.LocalName == "TypeAccess")
						{
							if (reader.Value != null)
								enumType.Access = (ClassAccess)Enum.Parse(typeof(ClassAccess), reader.Value);
						}
						else if (reader.LocalName == "ExternalTypeName")
						{
							if (!string.IsNullOrEmpty(reader.Value))
							{
								externalTypeName = reader.Value;
							}
						}
						else if (reader.LocalName == "Namespace" && reader.NamespaceURI == "http://devart.com/schemas/EntityDeveloper/1.0")
						{
							if (!string.IsNullOrEmpty(reader.Value))
							{
								enumType.Namespace = reader.Value;
							}
						}
						else
						{
							ReadExtendedAttribute(reader, enumType);
						}
						break;
				}
			});

			if (!string.IsNullOrEmpty(externalTypeName))
			{
				enumType.Name = externalTypeName;
				enumType.IsExternal = true;
			}

			if (reader.IsEmptyElement)
				return enumType;

			// The member whose Documentation and designer Attribute elements are being read; null
			// sends them to the enum itself. It is cleared at a member's end tag, or right away
			// for a self-closing member.
			EnumTypeMember enumTypeMember = null;
			while (reader.Read())
			{
				XmlNodeType nodeType;
				switch (nodeType = reader.NodeType)
				{
					case XmlNodeType.Element:
						string name = reader.LocalName;
						if (name == "Member")
						{
							enumTypeMember = new EnumTypeMember();
							enumTypeMember.ParentEnum = enumType;

							ReadAttributes(reader, () =>
							{
								switch (reader.Name)
								{
									case "Name":
										enumTypeMember.Name = reader.Value;
										break;

									case "Value":
										enumTypeMember.Value = reader.Value;
										break;

									default:
										ReadExtendedAttribute(reader, enumTypeMember);
										break;
								}
							});

							// Checked after all attributes, so a Member with no Name attribute at
							// all fails too, not only one with an empty value.
							if (string.IsNullOrEmpty(enumTypeMember.Name))
								throw new EdmException(String.Format(AttributeMissingError, "Name", "Member", reader.LineNumber));

							enumType.AddMember(enumTypeMember);

							if (reader.IsEmptyElement)
								enumTypeMember = null;
						}
						else if (name == "Documentation")
						{
							if (enumTypeMember != null)
							{
								ReadDocumentation(reader, enumTypeMember.Documentation);
							}
							else
							{
								ReadDocumentation(reader, enumType.Documentation);
							}

						}
						else if (name == "Attribute" && String.Equals(reader.NamespaceURI, "http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
						{
							if (enumTypeMember != null)
							{
								Services.GetModelSerializer(context).LoadModelObjectAttribute(reader, enumTypeMember);
							}
							else
							{
								Services.GetModelSerializer(context).LoadModelObjectAttribute(reader, enumType);
							}
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.Name == "Member")
							enumTypeMember = null;
						if (reader.Name == "EnumType")
							return enumType;
						break;
				}
			}

			return enumType;
		}

		/// <summary>
		/// Reads a FunctionImport or a model-defined Function, its Parameter children and, for
		/// functions, the DefiningExpression text. Entity and complex return types are queued in
		/// methodStorageProcedureNames for SetDeferredMethodReturnTypes; primitive ones are set at
		/// once.
		/// </summary>
		private EntityMethod ReadFunctionImport(Dictionary<EntityMethod, string[]> methodStorageProcedureNames)
		{
			EntityMethod function = new EntityMethod();

			function.MethodKind = reader.LocalName == "FunctionImport" ? EntityMethodKind.FunctionImport : EntityMethodKind.ModelDefinedFunction;

			bool accessApplied = false;
			ReadAttributes(reader, () =>
			{

				string name = reader.LocalName;

				switch (name)
				{
					case "Name":
						if (string.IsNullOrEmpty(reader.Value))
							throw new EdmException(String.Format(AttributeMissingError, "Name", "FunctionImport", reader.LineNumber));
						function.Name = reader.Value;
						break;

					case "ReturnType":
						string returnTypes = reader.Value;

						if (string.IsNullOrEmpty(returnTypes))
							break;
						// ReturnType may list several types separated by ';', and empty parts are
						// skipped. Each part is unwrapped from its collection form. A part naming
						// an EntityDataType member becomes the return type at once, and the rest
						// are queued. For a model-defined function, CollectionResult follows the
						// last non-empty part.
						string[] strReturnTypes = returnTypes.Split(';');

						List<string> methodStorageProcedureNamesList = new List<string>();
						for (int i = 0; i < strReturnTypes.Length; i++)
						{
							if (!string.IsNullOrEmpty(strReturnTypes[i]))
							{
								if (function.MethodKind == EntityMethodKind.ModelDefinedFunction)
									function.CollectionResult = schemaScope.IsCollectionWrapped(strReturnTypes[i]);

								string typePart = schemaScope.UnwrapCollection(strReturnTypes[i]);

								if (Enum.IsDefined(typeof(EntityDataType), typePart))
								{
									var retType = (EntityDataType)Enum.Parse(typeof(EntityDataType), typePart);
									function.ReturnType = retType;
								}
								else
								{
									methodStorageProcedureNamesList.Add(typePart);
								}
							}
						}

						if (methodStorageProcedureNamesList.Count <= 0)
							break;

						// Two ReturnType attributes can occur, because SaveFunctionImports writes
						// the first type in the standard attribute and the full list in the
						// conceptual extensions namespace. The first one seen is stored, and a
						// later one replaces it only when it comes from the extensions namespace.
						// The full list therefore wins in either attribute order.
						if (methodStorageProcedureNames.ContainsKey(function))
						{
							if (!String.Equals(reader.NamespaceURI, DevartConceptualExtensionsXmlns, StringComparison.InvariantCultureIgnoreCase))
								break;

							methodStorageProcedureNames.Remove(function);
							methodStorageProcedureNames.Add(function,
								methodStorageProcedureNamesList.ToArray());
						}
						else
						{
							methodStorageProcedureNames.Add(function,
								methodStorageProcedureNamesList.ToArray());
						}

						break;

					// Same precedence as GetterAccess: the exact value from the conceptual
					// extensions namespace wins over a mapped value from any other namespace.
					case "MethodAccess":
						if (String.Equals(reader.NamespaceURI, DevartConceptualExtensionsXmlns, StringComparison.InvariantCultureIgnoreCase))
						{
							function.Access = (MemberAccess)Enum.Parse(typeof(MemberAccess), reader.Value);
							accessApplied = true;
						}
						else
						{
							if (accessApplied)
								break;
							function.Access = (MemberAccess)Enum.Parse(typeof(MemberAccess), reader.Value);
						}
						break;

					case "MemberInheritanceModifier":
						if (!String.Equals(reader.NamespaceURI, DevartConceptualExtensionsXmlns, StringComparison.InvariantCultureIgnoreCase))
							break;

						function.InheritanceModifier = (MemberInheritanceModifier)Enum.Parse(typeof(MemberInheritanceModifier), reader.Value);

						break;

					// EntitySet and IsComposable are neither stored nor passed on as extended
					// attributes; SaveFunctionImports recomputes both from the return types and
					// the storage procedure.
					case "EntitySet":
						break;

					case "IsComposable":
						break;

					default:
						ReadExtendedAttribute(reader, function);
						break;
				}
			});

			if (reader.IsEmptyElement)
				return function;

			// Set at a DefiningExpression start tag so the next text node is taken as its body; it
			// is cleared after the first text node or at the end tag.
			bool functionReturnTypeWaiting = false;

			while (reader.Read())
			{
				string name = reader.LocalName;
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:

						if (name == "Documentation")
						{
							ReadDocumentation(reader, function.Documentation);
						}
						else if (name == "Attribute" && String.Equals(reader.NamespaceURI, "http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
						{
							Services.GetModelSerializer(context).LoadModelObjectAttribute(reader, function);
						}
						else if (name == "Parameter")
						{
							MethodParameter parameter = ReadFunctionParameter();
							function.Parameters.Add(parameter);
						}
						else if (name == "DefiningExpression")
						{
							functionReturnTypeWaiting = true;
						}
						break;
					case XmlNodeType.Text:
						if (functionReturnTypeWaiting)
						{
							functionReturnTypeWaiting = false;
							function.DefiningExpression = reader.Value;
						}
						break;

					// Comparing LocalName lets either element kind end the loop, and the reader is
					// left on that end tag.
					case XmlNodeType.EndElement:
						if (name == "FunctionImport" || name == "Function")
							return function;

						if (reader.Name == "DefiningExpression")
							functionReturnTypeWaiting = false;

						break;
				}
			}

			return function;
		}

		/// <summary>
		/// Reads one Parameter element's attributes. A qualified Type is queued like a property
		/// type and resolved at the end of Parse; an unqualified one must be an EntityDataType
		/// member name.
		/// </summary>
		private MethodParameter ReadFunctionParameter()
		{
			EntityMethodParameter parameter = new EntityMethodParameter();
			ReadAttributes(reader, () =>
			{
				string name = reader.Name;

				switch (name)
				{
					case "Name":
						if (String.IsNullOrEmpty(reader.Value))
							throw new EdmException(String.Format(AttributeMissingError, "Name", "Parameter", reader.LineNumber));

						parameter.Name = reader.Value;

						break;

					case "Mode":
						if (String.IsNullOrEmpty(reader.Value))
							throw new EdmException(String.Format(AttributeMissingError, "Mode", "Parameter", reader.LineNumber));

						parameter.Direction = ParameterDirectionConverter.Parse(reader.Value);

						break;

					case "Type":

						string strValue = reader.GetAttribute("Type");

						if (String.IsNullOrEmpty(strValue))
							throw new EdmException(String.Format(AttributeMissingError, "Type", "Parameter", reader.LineNumber));

						if (!schemaScope.IsQualified(strValue))
							parameter.Type = (EntityDataType)Enum.Parse(typeof(EntityDataType), strValue);
						else
						{
							var deferredTypedParameter = new MethodParameterError(parameter, strValue, reader.LineNumber);
							deferredTypedElements.Add(deferredTypedParameter);
						}

						break;

					default:
						ReadExtendedAttribute(reader, parameter);
						break;
				}
			});

			return parameter;
		}

		#endregion

		#region Save methods

		/// <summary>
		/// Writes the whole Schema element, sharing the writer with the private Save methods
		/// through the writer field. The schema namespace comes from the version descriptor for the
		/// model's Entity Framework version. Schema attributes and namespace declarations come
		/// first, then the EntityContainer with entity sets, association sets and function imports.
		/// Entity types, complex types, enum types, associations, model-defined functions and the
		/// model's own designer attributes follow.
		/// </summary>
		public override void Save(XmlTextWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");

			this.writer = writer;

			writer.WriteStartElement("Schema", edmx.VersionDescriptors[edmx.Context.Settings.EntityFrameworkVersion].Fourth);
			writer.WriteAttributeString("Namespace", schemaScope.GetNamespace());
			writer.WriteAttributeString("Alias", schemaScope.GetAlias());
			// Always written, as lower-case "true" or "false", which Parse reads back with
			// bool.Parse.
			writer.WriteAttributeString("ViewGeneration", DevartConceptualExtensionsXmlns, context.ViewGeneration.ToString().ToLower());

			// The annotation prefix is declared only for versions other than Version1, matching
			// the attributes written under it below.
			if (edmx.Context.Settings.EntityFrameworkVersion != EntityFrameworkVersion.Version1)
			{
				writer.WriteAttributeString("xmlns", "annotation", null, XmlnsEdmAnnotation);
			}

			writer.WriteAttributeString("xmlns", "devart", null, DevartConceptualExtensionsXmlns);
			writer.WriteAttributeString("xmlns", "ed", null, "http://devart.com/schemas/EntityDeveloper/1.0");
			// Relies on the member order of EntityFrameworkVersion: every version at or above
			// Version5 gets UseStrongSpatialTypes="false".
			if (edmx.Context.Settings.EntityFrameworkVersion >= EntityFrameworkVersion.Version5)
			{
				writer.WriteAttributeString("UseStrongSpatialTypes", XmlnsEdmAnnotation, "false");
			}
			writer.WriteStartElement("EntityContainer");
			writer.WriteAttributeString("Name", context.EntityContainerName);
			if (!string.IsNullOrEmpty(context.EntityContainerNamespace))
			{
				writer.WriteAttributeString("Namespace", "http://devart.com/schemas/EntityDeveloper/1.0", context.EntityContainerNamespace);
			}
			if (edmx.Context.Settings.EntityFrameworkVersion != EntityFrameworkVersion.Version1)
			{
				writer.WriteAttributeString("LazyLoadingEnabled", XmlnsEdmAnnotation, context.LazyLoadingEnabled.ToString().ToLower());
			}
			// When a code-generation TypeAccess custom attribute exists, its value is updated to
			// the current access instead of writing a TypeAccess attribute here. Otherwise Public
			// is left unwritten as the default.
			if (context.Settings.EntityFrameworkVersion != EntityFrameworkVersion.Version1)
			{
				var contextClassAccessAttribute = GetTypeAccessAttribute(context.CustomAttributes);
				if (contextClassAccessAttribute != null)
				{
					contextClassAccessAttribute.Value = context.Access.ToString();
				}
				else if (context.Access != ClassAccess.Public)
				{
					writer.WriteAttributeString("TypeAccess", ConceptualGeneratorXmlns, context.Access.ToString());
				}
			}
			WriteExtendedAttributes(writer, context);
			// Container children must be written before the EntityContainer end element below; the
			// type definitions follow as siblings of the container.
			SaveEntitySet();

			SaveAssociationSets();

			SaveFunctionImports();
			
			writer.WriteEndElement();

			SaveEntityTypes();
			SaveComplexTypes();
			SaveEnumTypes();
			SaveAssociations();
			SaveFunctions();

			Services.GetModelSerializer(context).SaveModelObjectAttributes(writer, context);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Only valid classes without a base type get an EntitySet element; derived classes are
		/// skipped. A non-public class access is written as the set's GetterAccess.
		/// </summary>
		private void SaveEntitySet()
		{
			foreach (Class classItem in context.Classes)
			{
				EntityClass cls = (EntityClass) classItem;

				if (cls.BaseType != null || !IsValidable(cls))
					continue;

				writer.WriteStartElement("EntitySet");
				MarkValidationStart(cls);

				writer.WriteAttributeString("Name", cls.EntitySet);
				writer.WriteAttributeString("EntityType", schemaScope.QualifyWithNamespace(cls.Name));
				if (cls.Access != ClassAccess.Public)
				{
					writer.WriteAttributeString("GetterAccess", ConceptualGeneratorXmlns, cls.Access.ToString());
				}
				writer.WriteEndElement();

				MarkValidationEnd(cls);
			}
		}

		/// <summary>
		/// Each End names the role and, when the end has a class, that class's EntitySet; an end
		/// without a class gets no EntitySet attribute.
		/// </summary>
		private void SaveAssociationSets()
		{
			foreach (Association associationItem in context.Associations)
			{
				if (!IsValidable(associationItem))
					continue;

				EntityAssociation association = (EntityAssociation) associationItem;
				writer.WriteStartElement("AssociationSet");
				MarkValidationStart(association);

				writer.WriteAttributeString("Name", association.AssociationSet);
				writer.WriteAttributeString("Association", schemaScope.QualifyWithNamespace(association.Name));

				writer.WriteStartElement("End");
				writer.WriteAttributeString("Role", association.Parent.Name);
				if (association.Parent.RelationClass != null)
				{
					writer.WriteAttributeString("EntitySet", ((EntityClass)association.Parent.RelationClass).EntitySet);
				}
				writer.WriteEndElement();

				writer.WriteStartElement("End");
				writer.WriteAttributeString("Role", association.Child.Name);
				if (association.Child.RelationClass != null)
				{
					writer.WriteAttributeString("EntitySet", ((EntityClass)association.Child.RelationClass).EntitySet);
				}
				writer.WriteEndElement();

				writer.WriteEndElement();

				MarkValidationEnd(association);
			}
		}

		/// <summary>
		/// Saves from a copy of the class list, taking its first entry until the list is empty.
		/// SaveEntityType removes every class it handles, including bases it writes first, so each
		/// class is written once and bases precede derived classes. For example, with [Manager,
		/// Employee] where Manager derives from Employee, the first call writes Employee, then
		/// Manager, and empties the list.
		/// </summary>
		private void SaveEntityTypes()
		{
			List<Class> classes = new List<Class>(context.Classes);
			while (classes.Count > 0)
			{
				EntityClass cls = (EntityClass)classes[0];
				SaveEntityType(cls, classes);
			}
		}

		private void SaveEntityType(EntityClass cls, List<Class> classesImport)
		{
			if (cls.BaseType != null && classesImport.Contains(cls.BaseType))
			{
				SaveEntityType(cls.BaseType, classesImport);
			}

			// Removed before the validity check, so skipped classes still leave the list and the
			// loop in SaveEntityTypes ends.
			classesImport.Remove(cls);

			if (!IsValidable(cls))
				return;

			writer.WriteStartElement("EntityType");
			MarkValidationStart(cls);

			writer.WriteAttributeString("Name", cls.Name);
			if (!String.IsNullOrEmpty(cls.Namespace))
			{
				writer.WriteAttributeString("Namespace", "http://devart.com/schemas/EntityDeveloper/1.0", cls.Namespace);
			}
			if (cls.InheritanceModifier != ClassInheritanceModifier.None)
			{
				writer.WriteAttributeString("InheritanceModifier", DevartConceptualExtensionsXmlns, ClassInheritanceModifierExtensions.ToModifierName(cls.InheritanceModifier));
				// Abstract is also written as the standard attribute, which Parse maps back to the
				// Abstract modifier; other modifiers travel only in the extensions attribute.
				if (cls.InheritanceModifier == ClassInheritanceModifier.Abstract)
				{
					writer.WriteAttributeString("Abstract", Boolean.TrueString.ToLower());
				}
			}

			if (cls.BaseType != null)
			{
				writer.WriteAttributeString("BaseType", schemaScope.QualifyWithNamespace(cls.BaseType.Name));
				// The type stored on the base class is written for each derived class, and Parse
				// requires all derived classes of one base to carry the same value.
				writer.WriteAttributeString("InheritanceType", DevartConceptualExtensionsXmlns, InheritanceTypeExtensions.ToTypeName(cls.BaseType.InheritanceType));
				writer.WriteAttributeString("InheritanceGuid", "http://devart.com/schemas/EntityDeveloper/1.0", cls.BaseInheritance.Guid);
			}

			var attribute = GetTypeAccessAttribute(cls.CustomAttributes);
			if (attribute != null)
			{
				attribute.Value = cls.Access.ToString();
			}
			else if (cls.Access != ClassAccess.Public)
			{
				writer.WriteAttributeString("TypeAccess", ConceptualGeneratorXmlns, cls.Access.ToString());
			}
			if (cls.HasStream)
				writer.WriteAttributeString("HasStream", WCFDataServicesExtensionsXmlns, cls.HasStream.ToString().ToLowerInvariant());

			WriteExtendedAttributes(writer, cls);
			WriteDocumentationIfNeeded(writer, cls.Documentation);

			// The Key element is opened at the first primary-key property and closed after the
			// loop, so a class without keys gets no Key element. It precedes the Property elements
			// because Parse marks keys while reading properties.
			bool isKeySaved = false;
			foreach (EntityProperty p in cls.Properties)
			{
				if (p.PrimaryKey)
				{
					if (!isKeySaved)
					{
						isKeySaved = true;
						writer.WriteStartElement("Key");
					}

					writer.WriteStartElement("PropertyRef");
					writer.WriteAttributeString("Name", p.Name);
					writer.WriteEndElement();
				}
			}

			if (isKeySaved)
			{
				writer.WriteEndElement();
			}

			foreach (EntityProperty p in cls.Properties)
			{
				SaveProperty(p);
			}

			// Navigation properties are generated from each association with an end on this class.
			// The parent class gets the child-end navigation (FromRole parent, ToRole child) when
			// Child.Generate is set, and the child class gets the mirror. A self-association emits
			// both on the same class.
			foreach (EntityAssociation association in context.Associations)
			{
				if ((association.Parent.RelationClass == cls) && association.Child.Generate)
				{
					writer.WriteStartElement("NavigationProperty");
					writer.WriteAttributeString("Name", association.Child.Name);
					writer.WriteAttributeString("Relationship", schemaScope.QualifyWithNamespace(association.Name));
					writer.WriteAttributeString("FromRole", association.Parent.Name);
					writer.WriteAttributeString("ToRole", association.Child.Name);
					SaveNavigationAccess(association.Child);

					// New is treated as the default and omitted.
					if (association.Child.InheritanceModifier != MemberInheritanceModifier.New)
					{
						writer.WriteAttributeString("MemberInheritanceModifier", DevartConceptualExtensionsXmlns, association.Child.InheritanceModifier.ToString());
					}

					if (!String.IsNullOrEmpty(association.Child.DisplayName))
					{
						writer.WriteAttributeString("DisplayName", DevartConceptualExtensionsXmlns, association.Child.DisplayName);
					}

					WriteExtendedAttributes(writer, association.Child);
					WriteDocumentationIfNeeded(writer, association.Child.Documentation);
					Services.GetModelSerializer(context).SaveModelObjectAttributes(writer, association.Child);

					writer.WriteEndElement();
				}

				if ((association.Child.RelationClass == cls) && association.Parent.Generate)
				{
					writer.WriteStartElement("NavigationProperty");
					writer.WriteAttributeString("Name", association.Parent.Name);
					writer.WriteAttributeString("Relationship", schemaScope.QualifyWithNamespace(association.Name));
					writer.WriteAttributeString("FromRole", association.Child.Name);
					writer.WriteAttributeString("ToRole", association.Parent.Name);
					SaveNavigationAccess(association.Parent);

					if (association.Parent.InheritanceModifier != MemberInheritanceModifier.New)
					{
						writer.WriteAttributeString("MemberInheritanceModifier", DevartConceptualExtensionsXmlns, association.Parent.InheritanceModifier.ToString());
					}

					if (!String.IsNullOrEmpty(association.Parent.DisplayName))
					{
						writer.WriteAttributeString("DisplayName", DevartConceptualExtensionsXmlns, association.Parent.DisplayName);
					}

					WriteExtendedAttributes(writer, association.Parent);
					WriteDocumentationIfNeeded(writer, association.Parent.Documentation);
					Services.GetModelSerializer(context).SaveModelObjectAttributes(writer, association.Parent);

					writer.WriteEndElement();
				}
			}

			Services.GetModelSerializer(context).SaveModelObjectAttributes(writer, cls);
			writer.WriteEndElement();

			MarkValidationEnd(cls);
		}

		/// <summary>
		/// Writes one Property of an entity or complex type. Complex and enum types are qualified
		/// with the schema namespace so that Parse queues and resolves them, while primitive types
		/// are written by name. Facets are omitted when unset: Nullable unless false, MaxLength,
		/// Precision and Scale when negative, Unicode and FixedLength unless true. A MaxLength of
		/// int.MaxValue is written as 2147483647, not as "Max".
		/// </summary>
		private void SaveProperty(Property prop)
		{
			writer.WriteStartElement("Property");
			MarkValidationStart(prop);

			writer.WriteAttributeString("Name", prop.Name);

			if (prop.IsComplexType || prop.IsEnumType)
			{
				writer.WriteAttributeString("Type", schemaScope.QualifyWithNamespace(prop.Type.ToString()));
			}
			else
			{
				writer.WriteAttributeString("Type", prop.Type.ToString());
			}

			EntityProperty eProp = (EntityProperty) prop;
			if (!eProp.Nullable)
				writer.WriteAttributeString("Nullable", eProp.Nullable.ToString().ToLower());

			if (!String.IsNullOrEmpty(eProp.DefaultValue))
				writer.WriteAttributeString("DefaultValue", eProp.DefaultValue);

			if (eProp.MaxLength >= 0)
				writer.WriteAttributeString("MaxLength", eProp.MaxLength.ToString());

			if (eProp.Unicode)
				writer.WriteAttributeString("Unicode", eProp.Unicode.ToString().ToLower());

			if (eProp.FixedLength)
				writer.WriteAttributeString("FixedLength", eProp.FixedLength.ToString().ToLower());

			if (eProp.Precision >= 0)
				writer.WriteAttributeString("Precision", eProp.Precision.ToString());

			if (eProp.Scale >= 0)
				writer.WriteAttributeString("Scale", eProp.Scale.ToString());

			if (eProp.ConcurrencyMode != EntityConcurrencyMode.None)
				writer.WriteAttributeString("ConcurrencyMode", eProp.ConcurrencyMode.ToString());

			// The property's custom attributes are passed so an existing code-generation
			// GetterAccess or SetterAccess attribute is updated rather than written again.
			SaveGetterSetterAccess(eProp.Getter, prop.CustomAttributes, eProp.Setter);

			// Version1 carries StoreGeneratedPattern in the conceptual extensions namespace and
			// later versions in the annotation namespace; Parse matches the local name in either.
			if (eProp.StoreGeneratedPattern != StoreGeneratedPattern.None)
				writer.WriteAttributeString("StoreGeneratedPattern", context.Settings.EntityFrameworkVersion == EntityFrameworkVersion.Version1 ? DevartConceptualExtensionsXmlns : XmlnsEdmAnnotation, eProp.StoreGeneratedPattern.ToString());

			if (eProp.InheritanceModifier != MemberInheritanceModifier.New)
			{
				writer.WriteAttributeString("MemberInheritanceModifier", DevartConceptualExtensionsXmlns, eProp.InheritanceModifier.ToString());
			}
			WriteAdvancedPropertyAttributes(writer, prop);
			WriteExtendedAttributes(writer, prop);
			WriteDocumentationIfNeeded(writer, eProp.Documentation);
			Services.GetModelSerializer(context).SaveModelObjectAttributes(writer, eProp);

			writer.WriteEndElement();

			MarkValidationEnd(prop);
		}

		/// <summary>
		/// Public is the default and is not written. Internal is written as Protected in the
		/// code-generation namespace, plus the exact value in the conceptual extensions namespace
		/// whenever the two differ. So Internal gives GetterAccess="Protected" there and
		/// GetterAccess="Internal" in the extensions namespace, while Private gives only a
		/// code-generation "Private". An existing code-generation custom attribute receives the
		/// mapped value instead of a new XML attribute.
		/// </summary>
		private void SaveGetterSetterAccess(MemberAccess getterAccess, CustomAttributeList customAttributes, MemberAccess setterAccess)
		{
			if (getterAccess != MemberAccess.Public)
			{
				var access = getterAccess == MemberAccess.Internal ? MemberAccess.Protected : getterAccess;
				var attrGetterAccess = GetGetterAccessAttribute(customAttributes);

				if (attrGetterAccess != null)
				{
					attrGetterAccess.Value = access.ToString();
				}
				else
				{
					writer.WriteAttributeString("GetterAccess", ConceptualGeneratorXmlns, access.ToString());
				}

				if (access != getterAccess)
				{
					writer.WriteAttributeString("GetterAccess", DevartConceptualExtensionsXmlns, getterAccess.ToString());
				}
			}

			if (setterAccess != MemberAccess.Public)
			{
				var access = setterAccess == MemberAccess.Internal ? MemberAccess.Protected : setterAccess;
				var attrSetterAccess = GetSetterAccessAttribute(customAttributes);

				if (attrSetterAccess != null)
				{
					attrSetterAccess.Value = access.ToString();
				}
				else
				{
					writer.WriteAttributeString("SetterAccess", ConceptualGeneratorXmlns, access.ToString());
				}

				if (access != setterAccess)
				{
					writer.WriteAttributeString("SetterAccess", DevartConceptualExtensionsXmlns, setterAccess.ToString());
				}
			}
		}

		/// <summary>
		/// Same mapping as SaveGetterSetterAccess, applied to a navigation end's getter and setter.
		/// </summary>
		private void SaveNavigationAccess(EntityRelationProperty role)
		{
			if (role.Getter != MemberAccess.Public)
			{
				var access = role.Getter == MemberAccess.Internal ? MemberAccess.Protected : role.Getter;
				var attrGetterAccess = GetGetterAccessAttribute(role.CustomAttributes);

				if (attrGetterAccess != null)
				{
					attrGetterAccess.Value = access.ToString();
				}
				else
				{
					writer.WriteAttributeString("GetterAccess", ConceptualGeneratorXmlns, access.ToString());
				}

				if (access != role.Getter)
				{
					writer.WriteAttributeString("GetterAccess", DevartConceptualExtensionsXmlns, role.Getter.ToString());
				}
			}

			if (role.Setter != MemberAccess.Public)
			{
				var access = role.Setter == MemberAccess.Internal ? MemberAccess.Protected : role.Setter;
				var attrSetterAccess = GetSetterAccessAttribute(role.CustomAttributes);

				if (attrSetterAccess != null)
				{
					attrSetterAccess.Value = access.ToString();
				}
				else
				{
					writer.WriteAttributeString("SetterAccess", ConceptualGeneratorXmlns, access.ToString());
				}

				if (access != role.Setter)
				{
					writer.WriteAttributeString("SetterAccess", DevartConceptualExtensionsXmlns, role.Setter.ToString());
				}
			}
		}
		
		private void SaveComplexTypes()
		{
			foreach (EntityComplexType cType in context.ComplexTypes)
			{
				SaveComplexType(cType);
			}

		}

		private void SaveEnumTypes()
		{
			foreach (EntityEnumType eType in context.EnumTypes)
			{
				SaveEnumType(eType);
			}

		}

		/// <summary>
		/// Writes one ComplexType with its properties, handling TypeAccess and Namespace the same
		/// way as entity types.
		/// </summary>
		private void SaveComplexType(EntityComplexType cType)
		{
			writer.WriteStartElement("ComplexType");
			MarkValidationStart(cType);
			writer.WriteAttributeString("Name", cType.Name);
			if (!String.IsNullOrEmpty(cType.Namespace))
			{
				writer.WriteAttributeString("Namespace", "http://devart.com/schemas/EntityDeveloper/1.0", cType.Namespace);
			}
			var attribute = GetTypeAccessAttribute(cType.CustomAttributes);
			if (attribute != null)
			{
				attribute.Value = cType.Access.ToString();
			}
			else if (cType.Access != ClassAccess.Public)
			{
				writer.WriteAttributeString("TypeAccess", ConceptualGeneratorXmlns, cType.Access.ToString());
			}

			WriteExtendedAttributes(writer, cType);
			WriteDocumentationIfNeeded(writer, cType.Documentation);

			foreach (Property prop in cType.Properties)
			{
				SaveProperty(prop);
			}
			Services.GetModelSerializer(context).SaveModelObjectAttributes(writer, cType);
			writer.WriteEndElement();

			MarkValidationEnd(cType);
		}

		/// <summary>
		/// Writes one EnumType. An external enum writes its TypeName as ExternalTypeName, which
		/// Parse turns back into the Name, and its Namespace is then omitted. IsFlags is written
		/// only when true, and UnderlyingType only when not int, using the type's short name:
		/// typeof(long) gives "Int64", which Parse prefixes with "System.".
		/// </summary>
		private void SaveEnumType(EntityEnumType eType)
		{
			writer.WriteStartElement("EnumType");
			MarkValidationStart(eType);
			writer.WriteAttributeString("Name", eType.Name);

			if (eType.IsExternal)
			{
				writer.WriteAttributeString("ExternalTypeName", ConceptualGeneratorXmlns, eType.TypeName);
			}
			else if (!String.IsNullOrEmpty(eType.Namespace))
			{
				writer.WriteAttributeString("Namespace", "http://devart.com/schemas/EntityDeveloper/1.0", eType.Namespace);
			}

			if (eType.IsFlag)
			{
				writer.WriteAttributeString("IsFlags", "true");
			}

			if (eType.UnderlyingType != typeof (int))
			{
				writer.WriteAttributeString("UnderlyingType", eType.UnderlyingType.Name.ToString());
			}

			var attribute = GetTypeAccessAttribute(eType.CustomAttributes);
			if (attribute != null)
			{
				attribute.Value = eType.Access.ToString();
			}
			else if (eType.Access != ClassAccess.Public)
			{
				writer.WriteAttributeString("TypeAccess", ConceptualGeneratorXmlns, eType.Access.ToString());
			}

			WriteExtendedAttributes(writer, eType);
			WriteDocumentationIfNeeded(writer, eType.Documentation);

			foreach (EnumTypeMember eTypeMember in eType.Members)
			{
				SaveEnumTypeMember(eTypeMember);
			}
			Services.GetModelSerializer(context).SaveModelObjectAttributes(writer, eType);
			writer.WriteEndElement();

			MarkValidationEnd(eType);
		}

		/// <summary>
		/// Writes each valid association with two End elements, parent first, followed by its
		/// referential constraint. A cascade delete goes on the parent end unless the parent
		/// multiplicity is One. In that case it goes on the child end if the child multiplicity is
		/// not One. With both ends One, no OnDelete is written.
		/// </summary>
		private void SaveAssociations()
		{
			foreach (Association associationItem in context.Associations)
			{
				if (!IsValidable(associationItem))
					continue;

				EntityAssociation association = (EntityAssociation) associationItem;

				writer.WriteStartElement("Association");
				MarkValidationStart(association);
				writer.WriteAttributeString("Name", association.Name);
				WriteExtendedAttributes(writer, association);

				WriteDocumentationIfNeeded(writer, association.Documentation);

				writer.WriteStartElement("End");
				writer.WriteAttributeString("Role", association.Parent.Name);
				if (association.Parent.RelationClass != null)
				{
					writer.WriteAttributeString("Type", schemaScope.QualifyWithNamespace(association.Parent.RelationClass.Name));
				}
				writer.WriteAttributeString("Multiplicity", MultiplicityConverter.ToString(association.Parent.Multiplicity));
				if (association.DeleteCascaded && association.Parent.Multiplicity != Multiplicity.One)
				{
					writer.WriteStartElement("OnDelete");
					writer.WriteAttributeString("Action", ChangeAction.Cascade.ToString());
					writer.WriteEndElement();
				}
				writer.WriteEndElement(); //End

				writer.WriteStartElement("End");
				writer.WriteAttributeString("Role", association.Child.Name);
				if (association.Child.RelationClass != null)
				{
					writer.WriteAttributeString("Type", schemaScope.QualifyWithNamespace(association.Child.RelationClass.Name));
				}
				writer.WriteAttributeString("Multiplicity", MultiplicityConverter.ToString(association.Child.Multiplicity));
				if (association.DeleteCascaded && association.Parent.Multiplicity == Multiplicity.One && association.Child.Multiplicity != Multiplicity.One)
				{
					writer.WriteStartElement("OnDelete");
					writer.WriteAttributeString("Action", ChangeAction.Cascade.ToString());
					writer.WriteEndElement();
				}
				writer.WriteEndElement(); //End

				WriteReferentialConstraint(association, false);
				
				writer.WriteEndElement(); //Association

				MarkValidationEnd(association);
			}
		}

		/// <summary>
		/// Writes the container's FunctionImport elements. IsComposable is written only for a
		/// composable storage procedure with result columns under Version5 or later. For entity,
		/// complex and multi-entity results, the first type produces the standard EntitySet and
		/// ReturnType attributes. When there are several types, the full ';'-separated lists go
		/// into the conceptual extensions namespace, which Parse prefers.
		/// </summary>
		private void SaveFunctionImports()
		{
			foreach (EntityMethod function in context.Methods.Where(m => ((EntityMethod)m).MethodKind == EntityMethodKind.FunctionImport))
			{
				if (!IsValidable(function))
					continue;

				writer.WriteStartElement("FunctionImport");
				MarkValidationStart(function);
				writer.WriteAttributeString("Name", function.Name);
				if (function.StorageProcedure != null && function.StorageProcedure.IsComposable && function.StorageProcedure.ResultColumns.Count > 0 && function.Model.Settings.EntityFrameworkVersion >= EntityFrameworkVersion.Version5)
				{
					writer.WriteAttributeString("IsComposable", "true");
				}

				switch (function.MethodType)
				{
					case MethodType.Scalar:
						break;

					case MethodType.ComplexType:
					case MethodType.EntityType:
					case MethodType.MultiEntityType:

						List<BaseClass> complexTypes = new List<BaseClass>();

						if (function.MethodType != MethodType.MultiEntityType)
						{
							complexTypes.Add((BaseClass)function.ReturnType);
						}
						else
						{
							foreach (BaseClass returnType in (IList)function.ReturnType)
								complexTypes.Add(returnType);
						}

						string entitySets = string.Empty;
						string complexTypesAggregated = string.Empty;
						// The entity set list is built only when some type is an entity, and it
						// gets a separator for every type after the first, even complex ones that
						// add no name. Entity A with set As followed by complex C gives "As;" and
						// a ReturnType list of both wrapped names.
						bool hasEntityType = complexTypes.FirstOrDefault(t => t is EntityClass) != null;
						bool isFirst = true;

						foreach (BaseClass complexType in complexTypes)
						{
							if (hasEntityType)
							{
								if (!isFirst)
									entitySets += ";";

								if (complexType is EntityClass)
								{
									entitySets += ((EntityClass)complexType).EntitySet;
								}
							}

							if (!isFirst)
								complexTypesAggregated += ";";

							complexTypesAggregated += Schema.WrapInCollection(complexType.Name);

							// The first type decides the standard attributes. An entity writes
							// EntitySet and ReturnType, and a complex type writes ReturnType for
							// versions after Version1. Under Version1, only a single complex type
							// gets a ReturnType, placed in the conceptual extensions namespace.
							if (isFirst)
							{
								string cTypeName = Schema.WrapInCollection(complexType.Name);

								if (complexType is EntityClass)
								{
									writer.WriteAttributeString("EntitySet", ((EntityClass)complexType).EntitySet);
									writer.WriteAttributeString("ReturnType", cTypeName);
								}
								else if (context.Settings.EntityFrameworkVersion != EntityFrameworkVersion.Version1)
								{
									writer.WriteAttributeString("ReturnType", cTypeName);
								}
								else if (complexTypes.Count == 1)
								{
									writer.WriteAttributeString("ReturnType", DevartConceptualExtensionsXmlns, cTypeName);
								}
							}

							isFirst = false;
						}

						if (complexTypes.Count > 1)
						{
							if (!String.IsNullOrEmpty(entitySets))
							{
								writer.WriteAttributeString("EntitySet", DevartConceptualExtensionsXmlns, entitySets);
							}

							writer.WriteAttributeString("ReturnType", DevartConceptualExtensionsXmlns, complexTypesAggregated);
						}

						break;

					case MethodType.PrimitiveType:
						// Import results of primitive and enum type are always wrapped in
						// Collection(...), with enum types qualified with the schema namespace.
						if (function.ReturnType is EnumType)
							writer.WriteAttributeString("ReturnType", "Collection(" + schemaScope.QualifyWithNamespace(function.ReturnType.ToString()) + ")");
						else
							writer.WriteAttributeString("ReturnType", "Collection(" + (EntityDataType)function.ReturnType + ")");
						break;
				}

				// Same access mapping as SaveGetterSetterAccess under the MethodAccess name; Parse
				// gives the extensions-namespace value precedence.
				if (function.Access != MemberAccess.Public)
				{
					var access = function.Access == MemberAccess.Internal ? MemberAccess.Protected : function.Access;
					var attrMethodAccess = GetMethodAttribute(function.CustomAttributes);
					if (attrMethodAccess != null)
					{
						attrMethodAccess.Value = access.ToString();
					}
					else
					{
						writer.WriteAttributeString("MethodAccess", ConceptualGeneratorXmlns, access.ToString());
						
					}
					if (access != function.Access)
					{
						writer.WriteAttributeString("MethodAccess", DevartConceptualExtensionsXmlns, function.Access.ToString());
					}
				}

				if (function.InheritanceModifier != MemberInheritanceModifier.New)
				{
					writer.WriteAttributeString("MemberInheritanceModifier", DevartConceptualExtensionsXmlns, function.InheritanceModifier.ToString());
				}
				WriteExtendedAttributes(writer, function);
				WriteDocumentationIfNeeded(writer, function.Documentation);

				foreach (MethodParameter parameter in function.Parameters)
				{
					writer.WriteStartElement("Parameter");
					writer.WriteAttributeString("Name", parameter.Name);
					// Mode is written for function imports; model-defined functions below omit it.
					writer.WriteAttributeString("Mode", ParameterDirectionConverter.ToString(parameter.Direction));
					if (parameter.IsEnumType)
						writer.WriteAttributeString("Type", schemaScope.QualifyWithNamespace(parameter.Type.ToString()));
					else
						writer.WriteAttributeString("Type", parameter.Type.ToString());
					writer.WriteEndElement();
				}
				Services.GetModelSerializer(context).SaveModelObjectAttributes(writer, function);
				writer.WriteEndElement();

				MarkValidationEnd(function);
			}
		}

		/// <summary>
		/// Writes model-defined Function elements. Unlike imports, only the first type of a
		/// multi-type result is written. CollectionResult decides whether that name is wrapped in a
		/// collection or qualified with the namespace.
		/// </summary>
		private void SaveFunctions()
		{
			foreach (EntityMethod function in context.Methods.Where(m => ((EntityMethod)m).MethodKind == EntityMethodKind.ModelDefinedFunction))
			{
				if (!IsValidable(function))
					continue;

				writer.WriteStartElement("Function");
				MarkValidationStart(function);
				writer.WriteAttributeString("Name", function.Name);

				switch (function.MethodType)
				{
					case MethodType.Scalar:
						break;

					case MethodType.ComplexType:
					case MethodType.EntityType:
					case MethodType.MultiEntityType:

						List<BaseClass> complexTypes = new List<BaseClass>();

						if (function.MethodType != MethodType.MultiEntityType)
						{
							complexTypes.Add((BaseClass)function.ReturnType);
						}
						else
						{
							foreach (BaseClass returnType in (IList)function.ReturnType)
								complexTypes.Add(returnType);
						}

						string retType;
						if (function.CollectionResult)
						{
							retType = Schema.WrapInCollection(complexTypes.First().Name);
						}
						else
						{
							retType = Schema.QualifyWithNamespace(complexTypes.First().Name);
						}

						writer.WriteAttributeString("ReturnType", retType);
						break;

					case MethodType.PrimitiveType:
						string strReturnType;
						if (function.ReturnType is EnumType)
							strReturnType = schemaScope.QualifyWithNamespace(function.ReturnType.ToString());
						else
							strReturnType = ((EntityDataType)function.ReturnType).ToString();

						if (function.CollectionResult)
							strReturnType = "Collection(" + strReturnType + ")";

						writer.WriteAttributeString("ReturnType", strReturnType);
						break;
				}

				if (function.Access != MemberAccess.Public)
				{
					var access = function.Access == MemberAccess.Internal ? MemberAccess.Protected : function.Access;
					var attrMethodAccess = GetMethodAttribute(function.CustomAttributes);
					if (attrMethodAccess != null)
					{
						attrMethodAccess.Value = access.ToString();
					}
					else
					{
						writer.WriteAttributeString("MethodAccess", ConceptualGeneratorXmlns, access.ToString());

					}
					if (access != function.Access)
					{
						writer.WriteAttributeString("MethodAccess", DevartConceptualExtensionsXmlns, function.Access.ToString());
					}
				}

				if (function.InheritanceModifier != MemberInheritanceModifier.New)
				{
					writer.WriteAttributeString("MemberInheritanceModifier", DevartConceptualExtensionsXmlns, function.InheritanceModifier.ToString());
				}
				WriteExtendedAttributes(writer, function);
				WriteDocumentationIfNeeded(writer, function.Documentation);

				foreach (MethodParameter parameter in function.Parameters)
				{
					writer.WriteStartElement("Parameter");
					writer.WriteAttributeString("Name", parameter.Name);
					if (parameter.IsEnumType)
						writer.WriteAttributeString("Type", schemaScope.QualifyWithNamespace(parameter.Type.ToString()));
					else
						writer.WriteAttributeString("Type", parameter.Type.ToString());
					writer.WriteEndElement();
				}

				// The body is written as element text, and Parse takes the first text node inside
				// DefiningExpression back as the expression.
				if (!string.IsNullOrEmpty(function.DefiningExpression))
				{
					writer.WriteStartElement("DefiningExpression");
					writer.WriteValue(function.DefiningExpression);
					writer.WriteEndElement();
				}

				Services.GetModelSerializer(context).SaveModelObjectAttributes(writer, function);
				writer.WriteEndElement();

				MarkValidationEnd(function);
			}
		}

		/// <summary>
		/// Writes one enum member; Value is omitted when null, and Parse then leaves the member's
		/// Value unset.
		/// </summary>
		private void SaveEnumTypeMember(EnumTypeMember enumTypeMember)
		{
			writer.WriteStartElement("Member");
			MarkValidationStart(enumTypeMember);
			writer.WriteAttributeString("Name", enumTypeMember.Name);

			if (enumTypeMember.Value != null)
			{
				writer.WriteAttributeString("Value", enumTypeMember.Value.ToString());
			}

			WriteExtendedAttributes(writer, enumTypeMember);
			WriteDocumentationIfNeeded(writer, enumTypeMember.Documentation);
			Services.GetModelSerializer(context).SaveModelObjectAttributes(writer, enumTypeMember);
			writer.WriteEndElement();

			MarkValidationEnd(enumTypeMember);
		}

		#endregion

		#region Properies

		/// <summary>
		/// Exposes the live list, so changes made through it affect this parser.
		/// </summary>
		internal List<AssociationDescriptor> AssociationPrototypes
		{
			get { return associationPrototypes; }
		}

		#endregion

		/// <summary>
		/// Tells ReadEntityClass and ReadComplexType where Documentation and designer Attribute
		/// child elements go: Type for the type itself, Property for the last property, Navigation
		/// for the last navigation property.
		/// </summary>
		private enum TagWaitingStage
		{
			Invalid,
			Type,
			Property,
			Navigation
		}
	}
}
