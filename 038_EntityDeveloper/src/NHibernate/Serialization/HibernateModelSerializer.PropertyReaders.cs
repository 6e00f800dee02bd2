/*
 * Holds the state and callback objects that HibernateModelSerializer uses while walking NHibernate
 * mapping XML with an XmlReader. Each object keeps the current reader, the model object being
 * filled and the serializer in public fields. Its ReadAttribute, ReadElement or similar method is
 * then called for each attribute or child node, and it dispatches on the node name. Most handlers
 * check the qualified Name first and fall back to LocalName for extension attributes and elements.
 * The matcher classes supply predicates that compare by name or by reference identity. The
 * property element reader also merges a newly read relation into an earlier pending component of
 * the same shape.
 */
namespace EntityDeveloper.NHibernate.Serialization
{
	using EntityDeveloper.Common;
	using EntityDeveloper.Mapping;
	using EntityDeveloper.Mapping.Collections;
	using EntityDeveloper.Orm;
	using EntityDeveloper.Orm.AppInfo;
	using EntityDeveloper.Serialization;
	using EntityDeveloper.Utilities;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Xml;
	
	/// <summary>
	/// Represents a serializer used to load information about model.
	/// </summary>
	public partial class HibernateModelSerializer : ModelSerializer
	{
		private  sealed  partial  class ParameterAttributeReader
		{
			/// <summary>
			/// Maps one parameter attribute, keyed by its local name, onto Parameter, and ignores
			/// attributes not listed. "type" is assigned only when HibernateTypes.TryParse
			/// succeeds, so an unrecognised type name leaves the previous Parameter.Type in place
			/// instead of failing.
			/// </summary>
			internal  void ReadParameterAttribute()
			{
				switch (Reader.LocalName)
				{
					case "name":
						Parameter.Name = Reader.Value;
						break;
					case "source":
						Parameter.Source = Reader.Value;
						break;
					case "server-type":
						Parameter.DbType = Reader.Value;
						break;
					case "parameter-direction":
						// The direction text is converted by ParameterDirectionConverter.Parse
						// rather than stored as a string.
						Parameter.Direction = ParameterDirectionConverter.Parse(Reader.Value);
						break;
					case "type":
						HibernateType hibernateType;
						bool nullable;
						// The nullable flag reported by the parse is discarded; only the resolved
						// type is kept.
						if (HibernateTypes.TryParse(Reader.Value, out hibernateType, out nullable))
							Parameter.Type = hibernateType;
						break;
				}
			}
		}
		
		/// <summary>
		/// Predicate holder: Name drives the two name tests and Property drives the two mapping
		/// tests, so the field a test reads must be set before that test is used.
		/// </summary>
		private  sealed  class PropertyNameMatcher
		{
			public  System.String Name;
			public  EntityDeveloper.Property Property;
			
			public PropertyNameMatcher()
			{
			}
			
			/// <summary>
			/// Case-sensitive ordinal comparison through string ==; a null Name matches only a
			/// property whose Name is also null.
			/// </summary>
			internal  System.Boolean MatchesPropertyName(EntityDeveloper.Property property)
			{
				return property.Name == Name;
			}
			
			/// <summary>
			/// Behaves exactly like MatchesPropertyName.
			/// </summary>
			internal  System.Boolean MatchesPropertyNameForKey(EntityDeveloper.Property property)
			{
				return property.Name == Name;
			}
			
			/// <summary>
			/// Compares by reference, so an equal but distinct Property instance does not match.
			/// </summary>
			internal  System.Boolean MatchesProperty(EntityDeveloper.MethodResultPropertyMapping mapping)
			{
				return object.ReferenceEquals(mapping.Property, Property);
			}
			
			internal  System.Boolean MatchesKeyPath(EntityDeveloper.MethodResultPropertyMapping mapping)
			{
				// The Count check guards the index, so a mapping with an empty key path yields
				// false instead of throwing. Otherwise only the first path element is compared, by
				// reference.
				return mapping.MappingKey.PropertyPath.Count > 0 && object.ReferenceEquals(mapping.MappingKey.PropertyPath[0], Property);
			}
		}
		
		/// <summary>
		/// Property feeds MatchesProperty, and Matcher holds a separately supplied predicate over
		/// mappings.
		/// </summary>
		private  sealed  class MappingPropertyMatcher
		{
			public  EntityDeveloper.Property Property;
			public  System.Func<EntityDeveloper.MethodResultPropertyMapping, System.Boolean> Matcher;
			
			public MappingPropertyMatcher()
			{
			}
			
			internal  System.Boolean MatchesProperty(EntityDeveloper.MethodResultPropertyMapping mapping)
			{
				return object.ReferenceEquals(mapping.Property, Property);
			}
		}
		
		/// <summary>
		/// Combines a name test with a two-part mapping test; Filter is another matcher whose
		/// Property is the expected first key-path element.
		/// </summary>
		private  sealed  class MappingKeyMatcher
		{
			public  System.String Name;
			public  EntityDeveloper.Property Property;
			public  HibernateModelSerializer.MappingPropertyMatcher Filter;
			
			public MappingKeyMatcher()
			{
			}
			
			internal  System.Boolean MatchesName(EntityDeveloper.Property property)
			{
				return property.Name == Name;
			}
			
			/// <summary>
			/// True only when the key path is non-empty, its first element is the same instance as
			/// Filter.Property, and the mapping's own Property is this Property. Filter must be
			/// set, because it is dereferenced once the path is non-empty. Example: path [Address],
			/// Filter.Property = Address, mapping.Property = City and Property = City gives true.
			/// </summary>
			internal  System.Boolean MatchesKeyAndProperty(EntityDeveloper.MethodResultPropertyMapping mapping)
			{
				return mapping.MappingKey.PropertyPath.Count > 0 && object.ReferenceEquals(mapping.MappingKey.PropertyPath[0], Filter.Property) && object.ReferenceEquals(mapping.Property, Property);
			}
		}
		
		private  sealed  class ComplexTypeLookup
		{
			public  System.String FullName;
			
			public ComplexTypeLookup()
			{
			}
			
			/// <summary>
			/// The static string.Equals is ordinal and null-safe: two null full names compare
			/// equal, and a null on one side gives false.
			/// </summary>
			internal  System.Boolean MatchesFullName(EntityDeveloper.ComplexType complexType)
			{
				return string.Equals(complexType.FullName, FullName);
			}
		}
		
		/// <summary>
		/// All four fields must be set before ReadChildElement is called for a child of a complex
		/// type mapping.
		/// </summary>
		private  sealed  class ComplexTypeElementReader
		{
			public  System.Xml.XmlReader Reader;
			public  HibernateComplexType ComplexType;
			public  EntityDeveloper.Mapping.PropertyMappingKey KeyMapping;
			public  HibernateModelSerializer Serializer;
			
			public ComplexTypeElementReader()
			{
			}
			
			/// <summary>
			/// Dispatches on the qualified name first. "property" and "component" pass null for the
			/// class and pass this KeyMapping. Collections and to-one relations get only the
			/// complex type. Anything else is checked by local name for Documentation and
			/// Attributes, and unknown elements are skipped without error.
			/// </summary>
			internal  void ReadChildElement()
			{
				switch (Reader.Name)
				{
					case "property":
						this.Serializer.ReadScalarProperty(Reader, this.ComplexType, null, this.KeyMapping);
						break;
					case "component":
						this.Serializer.ReadProperty(Reader, this.ComplexType, null, this.KeyMapping);
						break;
					case "parent":
						// A "parent" element is handed to ReadComplexTypeDocumentation along with
						// the complex type.
						this.Serializer.ReadComplexTypeDocumentation(Reader, this.ComplexType);
						break;
					case "set":
					case "list":
					case "map":
					case "bag":
					case "idbag":
					case "array":
						this.Serializer.ReadCollection(Reader, this.ComplexType);
						break;
					case "many-to-one":
						this.Serializer.ReadManyToOne(Reader, this.ComplexType);
						break;
					case "one-to-one":
						this.Serializer.ReadOneToOne(Reader, this.ComplexType);
						break;
					default:
						// The local name is checked only after the qualified name matched nothing,
						// so these two elements are found under any prefix.
						switch (Reader.LocalName)
						{
							case "Documentation":
								this.Serializer.ReadDocumentation(Reader, this.ComplexType.Documentation);
								break;
							case "Attributes":
								this.Serializer.LoadModelObjectAttributes(Reader, this.ComplexType);
								break;
						}
						break;
				}
			}
		}
		
		private  sealed  class ComplexTypeAttributeReader
		{
			public  System.Xml.XmlReader Reader;
			public  HibernateComplexType ComplexType;
			
			public ComplexTypeAttributeReader()
			{
			}
			
			/// <summary>
			/// Every value lands on ComplexType.Parent, so Parent must be non-null before any
			/// attribute is read.
			/// </summary>
			internal  void ReadAttribute()
			{
				switch (Reader.Name)
				{
					case "name":
						ComplexType.Parent.Name = Reader.Value;
						break;
					case "access":
						ComplexType.Parent.Access = HibernateModelSerializer.ParseAccessMode(Reader.Value);
						break;
					default:
						switch (Reader.LocalName)
						{
							// "modifier" sets both accessors. Attributes are applied in reading
							// order, so a later "getter-modifier" or "setter-modifier" on the same
							// element overrides one side.
							case "modifier":
								ComplexType.Parent.GetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(Reader.Value);
								ComplexType.Parent.SetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(Reader.Value);
								break;
							case "getter-modifier":
								ComplexType.Parent.GetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(Reader.Value);
								break;
							case "setter-modifier":
								ComplexType.Parent.SetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(Reader.Value);
								break;
							case "generate":
								// bool.Parse accepts "true" or "false" in any case and throws
								// FormatException on other text, which aborts the read.
								ComplexType.Parent.Generate = bool.Parse(Reader.Value);
								break;
						}
						break;
				}
			}
		}
		
		/// <summary>
		/// Shared context for one property element: PropertyElementReader reaches the reader,
		/// owning class, key mapping and serializer through it. MatchesName is a case-sensitive
		/// name predicate.
		/// </summary>
		private  sealed  class PropertyNameFilter
		{
			public  System.String Name;
			public  System.Xml.XmlReader Reader;
			public  EntityDeveloper.Class Class;
			public  EntityDeveloper.Mapping.PropertyMappingKey KeyMapping;
			public  HibernateModelSerializer Serializer;
			
			public PropertyNameFilter()
			{
			}
			
			internal  System.Boolean MatchesName(EntityDeveloper.Property property)
			{
				return property.Name == Name;
			}
		}
		
		private  sealed  class PropertyElementReader
		{
			public  HibernateProperty Property;
			public  HibernateComplexType ComplexType;
			public  HibernateModelSerializer.PropertyNameFilter Context;
			
			public PropertyElementReader()
			{
			}
			
			/// <summary>
			/// "class" and "name" have an empty case so they never reach the fallback chain. Other
			/// unlisted names first try ReadAdvancedPropertyAttribute, and they go to
			/// ReadExtendedAttribute only when that returns false.
			/// </summary>
			internal  void ReadAttribute()
			{
				switch (this.Context.Reader.Name)
				{
					case "update":
						Property.Update = bool.Parse(this.Context.Reader.Value);
						break;
					case "insert":
						Property.Insert = bool.Parse(this.Context.Reader.Value);
						break;
					case "access":
						Property.Access = HibernateModelSerializer.ParseAccessMode(this.Context.Reader.Value);
						break;
					case "optimistic-lock":
						Property.OptimisticLock = bool.Parse(this.Context.Reader.Value);
						break;
					case "class":
					case "name":
						break;
					default:
						switch (this.Context.Reader.LocalName)
						{
							// As elsewhere, "modifier" sets both getter and setter, and a later
							// accessor-specific attribute wins for its side.
							case "modifier":
								Property.GetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Reader.Value);
								Property.SetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Reader.Value);
								break;
							case "inheritance-modifier":
								Property.InheritanceModifier = HibernateModelSerializer.ParseEnum<MemberInheritanceModifier>(this.Context.Reader.Value);
								break;
							case "getter-modifier":
								Property.GetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Reader.Value);
								break;
							case "setter-modifier":
								Property.SetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Reader.Value);
								break;
							case "prefix":
								Property.Prefix = this.Context.Reader.Value;
								break;
							default:
								if (!this.Context.Serializer.ReadAdvancedPropertyAttribute(this.Context.Reader, Property))
									this.Context.Serializer.ReadExtendedAttribute(this.Context.Reader, Property);
								break;
						}
						break;
				}
			}
			
			/// <summary>
			/// Nested "property", "component" and "nested-composite-element" recurse through the
			/// serializer with this complex type, class and key mapping. Collection and to-one
			/// elements go through the merge step below, and Documentation and Attributes attach to
			/// Property.
			/// </summary>
			internal  void ReadElement()
			{
				switch (this.Context.Reader.Name)
				{
					case "property":
						this.Context.Serializer.ReadScalarProperty(this.Context.Reader, ComplexType, this.Context.Class, this.Context.KeyMapping);
						break;
					case "component":
					case "nested-composite-element":
						this.Context.Serializer.ReadProperty(this.Context.Reader, ComplexType, this.Context.Class, this.Context.KeyMapping);
						break;
					case "set":
					case "list":
					case "map":
					case "bag":
					case "idbag":
					case "array":
						{
							// Parent must be set before the search, because MatchesRelation
							// compares owners against Parent.ComplexType.
							HibernateModelSerializer.SetRelationMatcher matcher = new HibernateModelSerializer.SetRelationMatcher(); matcher.Parent = this;
							matcher.Relation = this.Context.Serializer.ReadCollection(this.Context.Reader, ComplexType);
							// The key mapping is stamped before merging, so a relation added to an
							// existing component's SpecificRelationMappings carries its key.
							matcher.Relation.PropertyMappingKey = this.Context.KeyMapping;
							// Looks for an earlier pending component, other than this relation,
							// with the same owner, relation type, related class name, property
							// name, collection type and multiplicity.
							HibernateModelSerializer.PendingComponent existing = this.Context.Serializer.pendingComponents.FirstOrDefault(matcher.MatchesRelation);
							if (existing != null)
							{
								// On a match, the new relation becomes a specific mapping of the
								// earlier component and is removed from pendingComponents, leaving
								// that earlier entry to stand for the shape. With no match, the
								// list is left as it is.
								existing.SpecificRelationMappings.Add(matcher.Relation);
								this.Context.Serializer.pendingComponents.Remove(matcher.Relation);
							}
							break;
						}
					case "many-to-one":
						{
							HibernateModelSerializer.ManyToOneRelationMatcher matcher = new HibernateModelSerializer.ManyToOneRelationMatcher(); matcher.Parent = this;
							// Same merge as the collection case, applied to the many-to-one
							// relation.
							matcher.Relation = this.Context.Serializer.ReadManyToOne(this.Context.Reader, ComplexType);
							matcher.Relation.PropertyMappingKey = this.Context.KeyMapping;
							HibernateModelSerializer.PendingComponent existing = this.Context.Serializer.pendingComponents.FirstOrDefault(matcher.MatchesRelation);
							if (existing != null)
							{
								existing.SpecificRelationMappings.Add(matcher.Relation);
								this.Context.Serializer.pendingComponents.Remove(matcher.Relation);
							}
							break;
						}
					case "one-to-one":
						{
							HibernateModelSerializer.OneToOneRelationMatcher matcher = new HibernateModelSerializer.OneToOneRelationMatcher(); matcher.Parent = this;
							// Same merge again, applied to the one-to-one relation.
							matcher.Relation = this.Context.Serializer.ReadOneToOne(this.Context.Reader, ComplexType);
							matcher.Relation.PropertyMappingKey = this.Context.KeyMapping;
							HibernateModelSerializer.PendingComponent existing = this.Context.Serializer.pendingComponents.FirstOrDefault(matcher.MatchesRelation);
							if (existing != null)
							{
								existing.SpecificRelationMappings.Add(matcher.Relation);
								this.Context.Serializer.pendingComponents.Remove(matcher.Relation);
							}
							break;
						}
					default:
						switch (this.Context.Reader.LocalName)
						{
							case "Documentation":
								// Property is dereferenced here, so it must be set whenever these
								// child elements can occur.
								this.Context.Serializer.ReadDocumentation(this.Context.Reader, Property.Documentation);
								break;
							case "Attributes":
								this.Context.Serializer.LoadModelObjectAttributes(this.Context.Reader, Property);
								break;
						}
						break;
				}
			}
		}
		
		private  sealed  class SetRelationMatcher
		{
			public  HibernateModelSerializer.PendingComponent Relation;
			public  HibernateModelSerializer.PropertyElementReader Parent;
			
			public SetRelationMatcher()
			{
			}
			
			internal  System.Boolean MatchesRelation(HibernateModelSerializer.PendingComponent component)
			{
				// Reference inequality excludes the relation itself, since it may already be in
				// the list being searched. The owner is compared to Parent.ComplexType with ==,
				// and names are compared case-sensitively. Relation, its relationProperty and each
				// component's relationProperty must be non-null.
				return component != Relation && component.ownerClass == this.Parent.ComplexType && component.relationType == Relation.relationType && component.relatedClassName == Relation.relatedClassName && component.relationProperty.Name == Relation.relationProperty.Name && component.relationProperty.CollectionType == Relation.relationProperty.CollectionType && component.relationProperty.Multiplicity == Relation.relationProperty.Multiplicity;
			}
		}
		
		private  sealed  class ManyToOneRelationMatcher
		{
			public  HibernateModelSerializer.PendingComponent Relation;
			public  HibernateModelSerializer.PropertyElementReader Parent;
			
			public ManyToOneRelationMatcher()
			{
			}
			
			internal  System.Boolean MatchesRelation(HibernateModelSerializer.PendingComponent component)
			{
				// Identical predicate to SetRelationMatcher.MatchesRelation; changing one without
				// the others would make the three element kinds merge under different rules.
				return component != Relation && component.ownerClass == this.Parent.ComplexType && component.relationType == Relation.relationType && component.relatedClassName == Relation.relatedClassName && component.relationProperty.Name == Relation.relationProperty.Name && component.relationProperty.CollectionType == Relation.relationProperty.CollectionType && component.relationProperty.Multiplicity == Relation.relationProperty.Multiplicity;
			}
		}
		
		private  sealed  class OneToOneRelationMatcher
		{
			public  HibernateModelSerializer.PendingComponent Relation;
			public  HibernateModelSerializer.PropertyElementReader Parent;
			
			public OneToOneRelationMatcher()
			{
			}
			
			internal  System.Boolean MatchesRelation(HibernateModelSerializer.PendingComponent component)
			{
				// Identical predicate again, for one-to-one relations.
				return component != Relation && component.ownerClass == this.Parent.ComplexType && component.relationType == Relation.relationType && component.relatedClassName == Relation.relatedClassName && component.relationProperty.Name == Relation.relationProperty.Name && component.relationProperty.CollectionType == Relation.relationProperty.CollectionType && component.relationProperty.Multiplicity == Relation.relationProperty.Multiplicity;
			}
		}
		
		/// <summary>
		/// Shared state for reading one class mapping; IdentifierReadState reaches the reader,
		/// class and serializer through it.
		/// </summary>
		private  sealed  class ClassReadState
		{
			public  System.Xml.XmlReader Reader;
			public  HibernateClass Class;
			public  HibernateModelSerializer Serializer;
			
			public ClassReadState()
			{
			}
		}
		
		private  sealed  class IdentifierReadState
		{
			public  HibernateProperty Property;
			public  EntityDeveloper.BaseClass Owner;
			public  EntityDeveloper.Mapping.PropertyMappingKey KeyMapping;
			public  HibernateModelSerializer.ClassReadState Context;
			
			public IdentifierReadState()
			{
			}
			
			/// <summary>
			/// Handles identifier attributes. unsaved-value is stored as raw text, and "name" and
			/// "class" are skipped explicitly. Unlisted names try ReadAdvancedPropertyAttribute,
			/// then ReadExtendedAttribute.
			/// </summary>
			internal  void ReadAttribute()
			{
				switch (this.Context.Reader.Name)
				{
					case "unsaved-value":
						Property.UnsavedValue = this.Context.Reader.Value;
						break;
					case "access":
						Property.Access = HibernateModelSerializer.ParseAccessMode(this.Context.Reader.Value);
						break;
					case "name":
					case "class":
						break;
					default:
						switch (this.Context.Reader.LocalName)
						{
							case "modifier":
								Property.GetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Reader.Value);
								Property.SetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Reader.Value);
								break;
							case "inheritance-modifier":
								Property.InheritanceModifier = HibernateModelSerializer.ParseEnum<MemberInheritanceModifier>(this.Context.Reader.Value);
								break;
							case "getter-modifier":
								Property.GetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Reader.Value);
								break;
							case "setter-modifier":
								Property.SetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Reader.Value);
								break;
							case "prefix":
								Property.Prefix = this.Context.Reader.Value;
								break;
							default:
								if (!this.Context.Serializer.ReadAdvancedPropertyAttribute(this.Context.Reader, Property))
									this.Context.Serializer.ReadExtendedAttribute(this.Context.Reader, Property);
								break;
						}
						break;
				}
			}
			
			/// <summary>
			/// "key-property" children are read as component properties of Owner, with the class
			/// and KeyMapping. Other children are considered only when Property is non-null, so an
			/// identifier without a Property object silently skips Documentation and Attributes.
			/// </summary>
			internal  void ReadElement()
			{
				switch (this.Context.Reader.Name)
				{
					case "key-property":
						this.Context.Serializer.ReadComponentProperty(this.Context.Reader, Owner, this.Context.Class, this.KeyMapping);
						break;
					default:
						if (Property != null)
						{
							switch (this.Context.Reader.LocalName)
							{
								case "Documentation":
									this.Context.Serializer.ReadDocumentation(this.Context.Reader, Property.Documentation);
									break;
								case "Attributes":
									this.Context.Serializer.LoadModelObjectAttributes(this.Context.Reader, Property);
									break;
							}
						}
						break;
				}
			}
		}
		
		/// <summary>
		/// Name predicate plus the reader and serializer for one component property;
		/// ComponentPropertyLookup and ComponentPropertyState reach them through Context.
		/// </summary>
		private  sealed  class ComponentPropertyReadState
		{
			public  System.String Name;
			public  System.Xml.XmlReader Reader;
			public  HibernateModelSerializer Serializer;
			
			public ComponentPropertyReadState()
			{
			}
			
			internal  System.Boolean MatchesName(EntityDeveloper.Property property)
			{
				return property.Name == Name;
			}
		}
		
		private  sealed  class ComponentPropertyLookup
		{
			public  HibernateProperty Property;
			public  HibernateColumn Column;
			/// <summary>
			/// Records whether any column information appeared, either as an attribute or as a
			/// nested element.
			/// </summary>
			public  System.Boolean HasColumn;
			public  HibernateModelSerializer.ComponentPropertyReadState Context;
			
			public ComponentPropertyLookup()
			{
			}
			
			/// <summary>
			/// "column" and "length" both write into the same Column and set HasColumn, so Column
			/// must exist before this runs. int.Parse throws on non-numeric length text.
			/// </summary>
			internal  void ReadColumnAttribute()
			{
				switch (this.Context.Reader.Name)
				{
					case "column":
						Column.Name = this.Context.Reader.Value;
						HasColumn = true;
						break;
					case "length":
						Column.Length = int.Parse(this.Context.Reader.Value);
						HasColumn = true;
						break;
				}
			}
			
			/// <summary>
			/// A nested column element is read into the same Column object, so when both forms give
			/// a setting, the value read last wins.
			/// </summary>
			internal  void ReadColumnElement()
			{
				switch (this.Context.Reader.Name)
				{
					case "column":
						this.Context.Serializer.ReadColumn(this.Context.Reader, Column);
						HasColumn = true;
						break;
					default:
						switch (this.Context.Reader.LocalName)
						{
							case "Documentation":
								this.Context.Serializer.ReadDocumentation(this.Context.Reader, Property.Documentation);
								break;
							case "Attributes":
								this.Context.Serializer.LoadModelObjectAttributes(this.Context.Reader, Property);
								break;
						}
						break;
				}
			}
		}
		
		private  sealed  class ComponentPropertyState
		{
			/// <summary>
			/// Becomes true only after a "type" attribute; other attributes leave it unchanged.
			/// </summary>
			public  System.Boolean Handled;
			public  HibernateModelSerializer.ComponentPropertyLookup Context;
			
			public ComponentPropertyState()
			{
			}
			
			/// <summary>
			/// Reaches the reader and serializer through two Context hops: this.Context is the
			/// lookup, and its Context is the shared read state.
			/// </summary>
			internal  void ReadTypeAttribute()
			{
				switch (this.Context.Context.Reader.Name)
				{
					case "type":
						bool nullable;
						// ResolveType returns the model type and reports through nullable whether
						// the type text implied nullability.
						this.Context.Property.Type = this.Context.Context.Serializer.ResolveType(this.Context.Context.Reader.Value, out nullable);
						// Nullable is only raised, never cleared: a false result keeps whatever
						// Property.Nullable already held.
						if (nullable)
							this.Context.Property.Nullable = nullable;
						Handled = true;
						break;
					case "access":
						this.Context.Property.Access = HibernateModelSerializer.ParseAccessMode(this.Context.Context.Reader.Value);
						break;
					case "name":
						break;
					default:
						switch (this.Context.Context.Reader.LocalName)
						{
							case "modifier":
								this.Context.Property.GetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Context.Reader.Value);
								this.Context.Property.SetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Context.Reader.Value);
								break;
							case "enum-storage":
								// The storage mode goes through ParseEnum, while user-converter
								// below is kept as raw type text.
								this.Context.Property.EnumStorageMode = HibernateModelSerializer.ParseEnum<HibernateEnumStorageMode>(this.Context.Context.Reader.Value);
								break;
							case "user-converter":
								this.Context.Property.UserConverterType = this.Context.Context.Reader.Value;
								break;
							case "inheritance-modifier":
								this.Context.Property.InheritanceModifier = HibernateModelSerializer.ParseEnum<MemberInheritanceModifier>(this.Context.Context.Reader.Value);
								break;
							case "getter-modifier":
								this.Context.Property.GetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Context.Reader.Value);
								break;
							case "setter-modifier":
								this.Context.Property.SetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Context.Reader.Value);
								break;
							default:
								if (!this.Context.Context.Serializer.ReadAdvancedPropertyAttribute(this.Context.Context.Reader, this.Context.Property))
									this.Context.Context.Serializer.ReadExtendedAttribute(this.Context.Context.Reader, this.Context.Property);
								break;
						}
						break;
				}
			}
		}
		
		private  sealed  class ColumnListReadState
		{
			public  System.Xml.XmlReader Reader;
			public  System.Collections.Generic.IList<HibernateColumn> Columns;
			public  HibernateModelSerializer Serializer;
			
			public ColumnListReadState()
			{
			}
			
			/// <summary>
			/// Only elements named exactly "column" produce output. Each gets a new
			/// HibernateColumn, filled by ReadColumn and appended to Columns in document order, and
			/// other names are ignored. Columns must be non-null.
			/// </summary>
			internal  void ReadColumn()
			{
				if (Reader.Name == "column")
				{
					var column = new HibernateColumn();
					this.Serializer.ReadColumn(Reader, column);
					this.Columns.Add(column);
				}
			}
		}
		
		private  sealed  class ColumnAttributeReader
		{
			public  System.Xml.XmlReader Reader;
			public  HibernateColumn Column;
			
			public ColumnAttributeReader()
			{
			}
			
			/// <summary>
			/// length, precision and scale use int.Parse, and not-null, unique, fixed-length and
			/// unicode use bool.Parse, so malformed text throws. check, default, sql-type,
			/// unique-key and index are kept as raw strings. "name" is skipped, and unknown
			/// attributes are dropped rather than passed on.
			/// </summary>
			internal  void ReadAttribute()
			{
				switch (Reader.Name)
				{
					case "check":
						Column.Check = Reader.Value;
						break;
					case "default":
						Column.Default = Reader.Value;
						break;
					case "length":
						Column.Length = int.Parse(Reader.Value);
						break;
					case "not-null":
						Column.NotNull = bool.Parse(Reader.Value);
						break;
					case "precision":
						Column.Precision = int.Parse(Reader.Value);
						break;
					case "scale":
						Column.Scale = int.Parse(Reader.Value);
						break;
					case "sql-type":
						Column.SqlType = Reader.Value;
						break;
					case "unique":
						Column.Unique = bool.Parse(Reader.Value);
						break;
					case "unique-key":
						Column.UniqueKey = Reader.Value;
						break;
					case "index":
						Column.Index = Reader.Value;
						break;
					case "name":
						break;
					default:
						// fixed-length and unicode are matched by local name only, after no
						// qualified name matched.
						switch (Reader.LocalName)
						{
							case "fixed-length":
								Column.FixedLength = bool.Parse(Reader.Value);
								break;
							case "unicode":
								Column.Unicode = bool.Parse(Reader.Value);
								break;
						}
						break;
				}
			}
		}
		
		/// <summary>
		/// Reader and serializer bundle used as Context by ManyToOneAttributeReader.
		/// </summary>
		private  sealed  class OneToOneReadState
		{
			public  System.Xml.XmlReader Reader;
			public  HibernateModelSerializer Serializer;
			
			public OneToOneReadState()
			{
			}
		}
		
		private  sealed  class ManyToOneAttributeReader
		{
			public  HibernateModelSerializer.PendingComponent Relation;
			public  HibernateRelationProperty RelationProperty;
			public  HibernateModelSerializer.OneToOneReadState Context;
			
			public ManyToOneAttributeReader()
			{
			}
			
			/// <summary>
			/// "class" has a plus sign stripped before qualification, while "entity-name" is
			/// qualified directly; both overwrite relatedClassName, so the one read last wins.
			/// property-ref goes to the relation, while formula, lazy, cascade, constrained, fetch
			/// and access go to RelationProperty.
			/// </summary>
			internal  void ReadAttribute()
			{
				switch (this.Context.Reader.Name)
				{
					case "class":
						Relation.relatedClassName = this.Context.Serializer.QualifyClassName(this.Context.Serializer.StripPlusSign(this.Context.Reader.Value));
						break;
					case "entity-name":
						Relation.relatedClassName = this.Context.Serializer.QualifyClassName(this.Context.Reader.Value);
						break;
					case "property-ref":
						Relation.parentRefName = this.Context.Reader.Value;
						break;
					case "formula":
						RelationProperty.Formula = this.Context.Reader.Value;
						break;
					case "lazy":
						RelationProperty.Lazy = HibernateModelSerializer.ParseEnum<HibernateRelationLazy>(this.Context.Reader.Value);
						break;
					case "cascade":
						RelationProperty.Cascade = HibernateModelSerializer.ParseEnum<HibernateRelationCascade>(this.Context.Reader.Value);
						break;
					case "constrained":
						RelationProperty.Constrained = bool.Parse(this.Context.Reader.Value);
						break;
					case "fetch":
						RelationProperty.Fetch = HibernateModelSerializer.ParseEnum<HibernateRelationFetch>(this.Context.Reader.Value);
						break;
					case "access":
						RelationProperty.Access = HibernateModelSerializer.ParseAccessMode(this.Context.Reader.Value);
						break;
					case "name":
						break;
					default:
						switch (this.Context.Reader.LocalName)
						{
							case "modifier":
								RelationProperty.GetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Reader.Value);
								RelationProperty.SetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Reader.Value);
								break;
							case "inheritance-modifier":
								RelationProperty.InheritanceModifier = HibernateModelSerializer.ParseEnum<MemberInheritanceModifier>(this.Context.Reader.Value);
								break;
							case "getter-modifier":
								RelationProperty.GetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Reader.Value);
								break;
							case "setter-modifier":
								RelationProperty.SetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Reader.Value);
								break;
							case "DisplayName":
								RelationProperty.DisplayName = this.Context.Reader.Value;
								break;
							// The association id is kept on the pending relation, not on the
							// property.
							case "AssociationGuid":
								Relation.guid = this.Context.Reader.Value;
								break;
							default:
								// Unlike the property readers, unknown attributes go straight to
								// ReadExtendedAttribute without trying
								// ReadAdvancedPropertyAttribute.
								this.Context.Serializer.ReadExtendedAttribute(this.Context.Reader, RelationProperty);
								break;
						}
						break;
				}
			}
			
			internal  void ReadElement()
			{
				// Only local names are checked, so Documentation and Attributes match under any
				// prefix, and other children are ignored.
				switch (this.Context.Reader.LocalName)
				{
					case "Documentation":
						this.Context.Serializer.ReadDocumentation(this.Context.Reader, RelationProperty.Documentation);
						break;
					case "Attributes":
						this.Context.Serializer.LoadModelObjectAttributes(this.Context.Reader, RelationProperty);
						break;
				}
			}
		}
		
		private  sealed  class ManyToOneReadState
		{
			public  System.Xml.XmlReader Reader;
			public  HibernateModelSerializer Serializer;
			
			public ManyToOneReadState()
			{
			}
		}
		
		/// <summary>
		/// Column holds the most recently created column, and every column created here is also
		/// appended to Relation.ownerColumns. NotNull stays null unless a not-null attribute is
		/// read, which keeps an absent attribute apart from false.
		/// </summary>
		private  sealed  class ManyToOneState
		{
			public  HibernateModelSerializer.PendingComponent Relation;
			public  HibernateRelationProperty RelationProperty;
			public  HibernateColumn Column;
			public  System.Nullable<System.Boolean> NotNull;
			public  HibernateModelSerializer.ManyToOneReadState Context;
			
			public ManyToOneState()
			{
			}
			
			internal  void ReadAttribute()
			{
				// Uses the same class and entity-name rule as ManyToOneAttributeReader. update,
				// insert, unique and optimistic-lock use bool.Parse, and lazy, cascade, fetch and
				// not-found go through ParseEnum.
				switch (this.Context.Reader.Name)
				{
					case "class":
						Relation.relatedClassName = this.Context.Serializer.QualifyClassName(this.Context.Serializer.StripPlusSign(this.Context.Reader.Value));
						break;
					case "entity-name":
						Relation.relatedClassName = this.Context.Serializer.QualifyClassName(this.Context.Reader.Value);
						break;
					case "property-ref":
						Relation.parentRefName = this.Context.Reader.Value;
						break;
					case "lazy":
						RelationProperty.Lazy = HibernateModelSerializer.ParseEnum<HibernateRelationLazy>(this.Context.Reader.Value);
						break;
					case "formula":
						RelationProperty.Formula = this.Context.Reader.Value;
						break;
					case "cascade":
						RelationProperty.Cascade = HibernateModelSerializer.ParseEnum<HibernateRelationCascade>(this.Context.Reader.Value);
						break;
					case "fetch":
						RelationProperty.Fetch = HibernateModelSerializer.ParseEnum<HibernateRelationFetch>(this.Context.Reader.Value);
						break;
					case "update":
						RelationProperty.Update = bool.Parse(this.Context.Reader.Value);
						break;
					case "insert":
						RelationProperty.Insert = bool.Parse(this.Context.Reader.Value);
						break;
					case "access":
						RelationProperty.Access = HibernateModelSerializer.ParseAccessMode(this.Context.Reader.Value);
						break;
					case "unique":
						RelationProperty.Unique = bool.Parse(this.Context.Reader.Value);
						break;
					case "optimistic-lock":
						RelationProperty.OptimisticLock = bool.Parse(this.Context.Reader.Value);
						break;
					case "not-found":
						RelationProperty.NotFound = HibernateModelSerializer.ParseEnum<HibernateRelationNotFound>(this.Context.Reader.Value);
						break;
					case "column":
						// A column attribute creates its own HibernateColumn and appends it to
						// ownerColumns, so it and any nested column elements all end up in that
						// list.
						Column = new HibernateColumn();
						Column.Name = this.Context.Reader.Value;
						Relation.ownerColumns.Add(Column);
						break;
					case "not-null":
						// Stored only on this state object; this method does not apply it to
						// Column or RelationProperty.
						NotNull = bool.Parse(this.Context.Reader.Value);
						break;
					case "name":
						break;
					default:
						switch (this.Context.Reader.LocalName)
						{
							// The attribute's value is never read: its presence alone turns the
							// relation into one-to-one, with Constrained and SeparateFK set to
							// true.
							case "one_to_one":
								Relation.relationType = RelationType.OneToOne;
								RelationProperty.Constrained = true;
								RelationProperty.SeparateFK = true;
								break;
							case "modifier":
								RelationProperty.GetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Reader.Value);
								RelationProperty.SetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Reader.Value);
								break;
							case "inheritance-modifier":
								RelationProperty.InheritanceModifier = HibernateModelSerializer.ParseEnum<MemberInheritanceModifier>(this.Context.Reader.Value);
								break;
							case "getter-modifier":
								RelationProperty.GetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Reader.Value);
								break;
							case "setter-modifier":
								RelationProperty.SetterModifier = HibernateModelSerializer.ParseEnum<MemberAccess>(this.Context.Reader.Value);
								break;
							case "DisplayName":
								RelationProperty.DisplayName = this.Context.Reader.Value;
								break;
							case "AssociationGuid":
								Relation.guid = this.Context.Reader.Value;
								break;
							default:
								this.Context.Serializer.ReadExtendedAttribute(this.Context.Reader, RelationProperty);
								break;
						}
						break;
				}
			}
			
			/// <summary>
			/// Each nested column element yields its own HibernateColumn, read by ReadColumn and
			/// appended to ownerColumns, and Column moves to point at it. Example: two nested
			/// columns add two entries, and Column ends as the second.
			/// </summary>
			internal  void ReadElement()
			{
				switch (this.Context.Reader.Name)
				{
					case "column":
						this.Column = new HibernateColumn();
						this.Context.Serializer.ReadColumn(this.Context.Reader, this.Column);
						Relation.ownerColumns.Add(this.Column);
						break;
					default:
						switch (this.Context.Reader.LocalName)
						{
							case "Documentation":
								this.Context.Serializer.ReadDocumentation(this.Context.Reader, RelationProperty.Documentation);
								break;
							case "Attributes":
								this.Context.Serializer.LoadModelObjectAttributes(this.Context.Reader, RelationProperty);
								break;
						}
						break;
				}
			}
		}
		
		/// <summary>
		/// Reader, owner and serializer for reading one collection element; CollectionState reaches
		/// them through Context.
		/// </summary>
		private  sealed  class CollectionReadState
		{
			public  System.Xml.XmlReader Reader;
			public  EntityDeveloper.BaseClass Owner;
			public  HibernateModelSerializer Serializer;
			
			public CollectionReadState()
			{
			}
		}
		
		private  sealed  partial  class CollectionState
		{
			/// <summary>
			/// Relation and Property hold the pending collection relation and its model property
			/// while the element is read.
			/// </summary>
			public  HibernateModelSerializer.PendingComponent Relation;
			public  HibernateRelationProperty Property;
			public  System.Boolean Flag;
			public  HibernateModelSerializer.CollectionReadState Context;
			
			public CollectionState()
			{
			}
		}
	}
}
