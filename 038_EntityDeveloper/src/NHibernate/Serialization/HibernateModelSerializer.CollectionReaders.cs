/*
 * Part of HibernateModelSerializer: small state classes whose methods are passed as callbacks to
 * ReadAttributes and ReadNestedNodes, one call per XML attribute or child element. While a
 * collection mapping is read, its attributes and elements fill the relation property and a
 * PendingComponent that records table, schema, columns, reference names and related class.
 * RelationBuildContext later compares pending components to pair the two ends of an association.
 * Each callback reads the shared XmlReader at its current node, so it must run while that reader
 * sits on the attribute or element being dispatched.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Resources;
using System.Windows.Forms;
using EntityDeveloper.Common;
using EntityDeveloper.NHibernate;
using EntityDeveloper.Mapping;
using EntityDeveloper.Serialization;

namespace EntityDeveloper.NHibernate.Serialization
{
	public partial class HibernateModelSerializer : ModelSerializer
	{
		#region Nested type: RelationType

		/// <summary>
		/// The four association kinds that MatchesRelation uses to decide which opposite ends can
		/// pair up.
		/// </summary>
		private enum RelationType
		{
			OneToOne,
			ManyToOne,
			OneToMany,
			ManyToMany
		}

		#endregion

		#region LoadClass

		private partial class CollectionState
		{
			/// <summary>
			/// Mapping attributes are matched by their full Name first, and only unmatched ones by
			/// LocalName. That lets prefixed designer attributes such as modifiers, DisplayName and
			/// AssociationGuid match however their prefix is written, while anything still unknown
			/// goes to ReadExtendedAttribute.
			/// </summary>
			internal void ReadRelationAttribute()
			{
				switch (Context.Reader.Name)
				{
					case "table":
						Relation.tableName = Context.Reader.Value;
						break;
					case "schema":
						Relation.schemaName = Context.Reader.Value;
						break;
					case "lazy":
						// ParseEnum, bool.Parse and int.Parse throw on a value they cannot
						// convert, so one bad attribute aborts the whole read.
						Property.Lazy = ParseEnum<HibernateRelationLazy>(Context.Reader.Value);
						break;
					case "inverse":
						Property.Inverse = bool.Parse(Context.Reader.Value);
						break;
					case "cascade":
						Property.Cascade = ParseEnum<HibernateRelationCascade>(Context.Reader.Value);
						break;
					case "sort":
						Property.Sort = Context.Reader.Value;
						break;
					case "order-by":
						Property.OrderBy = Context.Reader.Value;
						break;
					case "where":
						Property.Where = Context.Reader.Value;
						break;
					case "fetch":
						Property.Fetch = ParseEnum<HibernateRelationFetch>(Context.Reader.Value);
						break;
					case "batch-size":
						Property.BatchSize = int.Parse(Context.Reader.Value);
						break;
					case "access":
						Property.Access = ParseAccessMode(Context.Reader.Value);
						break;
					case "optimistic-lock":
						Property.OptimisticLock = bool.Parse(Context.Reader.Value);
						break;
					case "generic":
						Property.Generic = bool.Parse(Context.Reader.Value);
						break;
					case "name":
						// ignore name in 'property'
						break;
					default:
						switch (Context.Reader.LocalName)
						{
							case "modifier":
								// A single "modifier" sets both accessors; a later getter-modifier
								// or setter-modifier attribute on the same element overrides one
								// side.
								Property.GetterModifier = ParseEnum<MemberAccess>(Context.Reader.Value);
								Property.SetterModifier = ParseEnum<MemberAccess>(Context.Reader.Value);
								break;
							case "inheritance-modifier":
								Property.InheritanceModifier = ParseEnum<MemberInheritanceModifier>(Context.Reader.Value);
								break;
							case "getter-modifier":
								Property.GetterModifier = ParseEnum<MemberAccess>(Context.Reader.Value);
								break;
							case "setter-modifier":
								Property.SetterModifier = ParseEnum<MemberAccess>(Context.Reader.Value);
								break;
							case "DisplayName":
								Property.DisplayName = Context.Reader.Value;
								break;
							case "AssociationGuid":
								Relation.guid = Context.Reader.Value;
								break;
							default:
								Context.Serializer.ReadExtendedAttribute(Context.Reader, Property);
								break;
						}
						break;
				}
			}

			/// <summary>
			/// Dispatches on each child element of a collection mapping. Key columns go to
			/// targetColumns, index columns to indexColumns and many-to-many columns to
			/// ownerColumns, and MatchesRelation later compares these lists.
			/// </summary>
			internal void ReadRelationElement()
			{
				string s;
				switch (Context.Reader.Name)
				{
					case "cache":
						Context.Serializer.ReadCache(Context.Reader, Property.Cache);
						break;
					case "filter":
						Context.Serializer.ReadFilterReference(Context.Reader, Property);
						break;
					case "collection-id":
						// A collection-id is taken only for idbag collections; other collection
						// types ignore the element.
						if (Property.CollectionType == HibernateCollectionType.Idbag)
							Context.Serializer.ReadCollectionId(Context.Reader, Property.CollectionId);
						break;
					case "key":
						// Each push is paired with a pop in finally, so the error context stays
						// balanced even when reading the element throws.
						Context.Serializer.errorStack.Push(new ErrorObject(Context.Reader.Name));
						try
						{
							Relation.childRefName = Context.Reader.GetAttribute("property-ref");

							string up = Context.Reader.GetAttribute("update");
							// The update attribute is optional; when it is absent or empty,
							// Relation.Update keeps its prior value.
							if (!string.IsNullOrEmpty(up))
								Relation.Update = bool.Parse(up);

							Context.Serializer.ReadColumns(Context.Reader, Relation.targetColumns);
						}
						finally
						{
							Context.Serializer.errorStack.Pop();
						}
						break;
					case "index":
					case "list-index":
					case "map-key":
						Context.Serializer.errorStack.Push(new ErrorObject(Context.Reader.Name));
						try
						{
							// The type attribute is optional; the array flag from ResolveType is
							// not used here.
							s = Context.Reader.GetAttribute("type");
							if (s != null)
							{
								bool isArray;
								Property.IndexType = Context.Serializer.ResolveType(s, out isArray);
							}
							Context.Serializer.ReadColumns(Context.Reader, Relation.indexColumns);
							// The columns just collected into indexColumns are handed to the
							// property as well, so both the pending relation and the property see
							// them.
							Property.SetIndexColumns(Relation.indexColumns);
						}
						finally
						{
							Context.Serializer.errorStack.Pop();
						}
						break;
					case "index-many-to-many":
						Context.Serializer.errorStack.Push(new ErrorObject(Context.Reader.Name));
						try
						{
							Relation.indexClassName = Context.Reader.GetAttribute("class");
							// The raw class attribute is replaced by its qualified form so that it
							// can be compared with class full names in MatchesSourceClass and
							// MatchesTargetClass.
							Relation.indexClassName = Context.Serializer.QualifyClassName(Relation.indexClassName);
							Context.Serializer.ReadColumns(Context.Reader, Relation.indexColumns);
						}
						finally
						{
							Context.Serializer.errorStack.Pop();
						}
						break;
					case "composite-index":
					case "composite-map-key":
						Context.Serializer.errorStack.Push(new ErrorObject(Context.Reader.Name));
						try
						{
							// Builds an index type with empty names and fills it only from nested
							// key-property elements, each read with a mapping key derived from
							// Property.IndexMappingKey; other nested elements are ignored.
							HibernateComplexType t = Context.Serializer.ResolveComplexType(Context.Reader, string.Empty, string.Empty);
							Property.IndexType = t;

							var mappingKey = new PropertyMappingKey(Property.IndexMappingKey);
							Context.Serializer.ReadNestedNodes(Context.Reader, delegate
							{
								switch (Context.Reader.Name)
								{
									case "key-property":
										Context.Serializer.ReadComponentProperty(Context.Reader, t, null, mappingKey);
										break;
								}
							});
						}
						finally
						{
							Context.Serializer.errorStack.Pop();
						}
						break;
					case "composite-element":
						// A composite element is read only for class owners, because
						// ReadOneToManyTarget needs a HibernateClass; for other owners the element
						// is skipped and Flag stays unchanged.
						if (!(Context.Owner is HibernateClass))
							break;

						// Flag is set by each of the three target elements (composite-element,
						// one-to-many, many-to-many) once it is seen.
						Flag = true;
						Context.Serializer.errorStack.Push(new ErrorObject(Context.Reader.Name));
						try
						{
							Context.Serializer.ReadOneToManyTarget(Context.Reader, Property, (HibernateClass) Context.Owner, Relation);
						}
						finally
						{
							Context.Serializer.errorStack.Pop();
						}
						break;
					case "one-to-many":
						Flag = true;
						Context.Serializer.errorStack.Push(new ErrorObject(Context.Reader.Name));
						try
						{
							// The relation type is set before the attributes are read, so
							// ReadOneToManyAttribute only fills the related class and the
							// not-found mode.
							Relation.relationType = RelationType.OneToMany;
							Context.Serializer.ReadAttributes(Context.Reader, ReadOneToManyAttribute);
						}
						finally
						{
							Context.Serializer.errorStack.Pop();
						}
						break;
					case "many-to-many":
						Flag = true;
						Context.Serializer.errorStack.Push(new ErrorObject(Context.Reader.Name));
						try
						{
							Relation.relationType = RelationType.ManyToMany;
							Context.Serializer.ReadAttributes(Context.Reader, ReadManyToManyAttribute);

							// For many-to-many the element's own columns are the owner side,
							// matched against the opposite end's targetColumns in MatchesRelation.
							Context.Serializer.ReadColumns(Context.Reader, Relation.ownerColumns);
						}
						finally
						{
							Context.Serializer.errorStack.Pop();
						}
						break;
					default:
						// Documentation and Attributes are matched by LocalName, so any namespace
						// prefix on them is accepted; other unknown elements are ignored.
						switch (Context.Reader.LocalName)
						{
							case "Documentation":
								Context.Serializer.ReadDocumentation(Context.Reader, Property.Documentation);
								break;
							case "Attributes":
								Context.Serializer.LoadModelObjectAttributes(Context.Reader, Property);
								break;
						}
						break;
				}
			}

			internal void ReadOneToManyAttribute()
			{
				switch (Context.Reader.Name)
				{
					case "class":
						// The plus sign is stripped from a class attribute before qualifying,
						// while entity-name is qualified as written; both end up in
						// relatedClassName, so the last one read wins.
						Relation.relatedClassName = Context.Serializer.QualifyClassName(Context.Serializer.StripPlusSign(Context.Reader.Value));
						break;
					case "entity-name":
						Relation.relatedClassName = Context.Serializer.QualifyClassName(Context.Reader.Value);
						break;
					case "not-found":
						Property.NotFound = ParseEnum<HibernateRelationNotFound>(Context.Reader.Value);
						break;
				}
			}

			/// <summary>
			/// Besides the one-to-many attributes, this also takes property-ref into parentRefName
			/// and fetch into Fetch2, which is kept separate from the collection's own Fetch.
			/// </summary>
			internal void ReadManyToManyAttribute()
			{
				switch (Context.Reader.Name)
				{
					case "class":
						Relation.relatedClassName = Context.Serializer.QualifyClassName(Context.Serializer.StripPlusSign(Context.Reader.Value));
						break;
					case "entity-name":
						Relation.relatedClassName = Context.Serializer.QualifyClassName(Context.Reader.Value);
						break;
					case "property-ref":
						Relation.parentRefName = Context.Reader.Value;
						break;
					case "fetch":
						Property.Fetch2 = ParseEnum<HibernateRelationFetch>(Context.Reader.Value);
						break;
					case "not-found":
						Property.NotFound = ParseEnum<HibernateRelationNotFound>(Context.Reader.Value);
						break;
				}
			}
		}

		#endregion

		#region ReadClassElements

		/// <summary>
		/// Reads the children of a composite element into Owner. All fields must be assigned before
		/// ReadElementNode is used as a callback.
		/// </summary>
		private class ElementNodeReader
		{
			public XmlReader Reader;
			public HibernateComplexType Owner;
			public HibernateClass OwnerClass;
			public PropertyMappingKey MappingKey;
			public PendingComponent Relation;
			public HibernateRelationProperty PropertyRelation;
			public HibernateModelSerializer Serializer;
			internal void ReadElementNode()
			{
				switch (Reader.Name)
				{
					case "property":
						Serializer.ReadScalarProperty(Reader, Owner, OwnerClass, MappingKey);
						break;
					case "nested-composite-element":
						Serializer.ReadProperty(Reader, Owner, OwnerClass, MappingKey);
						break;
					case "parent":
						Serializer.ReadReference(Reader, Owner, OwnerClass);
						break;
					case "many-to-one":
						Serializer.errorStack.Push(new ErrorObject(Reader.Name));
						try
						{
							// Attributes run first, so a column attribute is already in
							// ownerColumns before nested column elements are read into the same
							// list.
							Serializer.ReadAttributes(Reader, ReadElementChild);
							Serializer.ReadColumns(Reader, Relation.ownerColumns);
							// Only a many-to-one that names a related class becomes a relation: it
							// is marked ManyToMany and Owner is recorded as its component. The
							// mapping key is replaced, so later calls on this instance use the new
							// key. Without a class, the columns read are discarded.
							if (!string.IsNullOrEmpty(Relation.relatedClassName))
							{
								Relation.relationType = RelationType.ManyToMany;
								MappingKey = new PropertyMappingKey(new object[] { Relation });
								Relation.manyToManyComponent = Owner;
							}
							else
								Relation.ownerColumns.Clear();
						}
						finally
						{
							Serializer.errorStack.Pop();
						}
						break;
				}
			}

			internal void ReadElementChild()
			{
				switch (Reader.Name)
				{
					case "class":
						Relation.relatedClassName = Serializer.QualifyClassName(Serializer.StripPlusSign(Reader.Value));
						break;
					case "entity-name":
						Relation.relatedClassName = Serializer.QualifyClassName(Reader.Value);
						break;
					case "property-ref":
						Relation.parentRefName = Reader.Value;
						break;
					case "fetch":
						PropertyRelation.Fetch2 = ParseEnum<HibernateRelationFetch>(Reader.Value);
						break;
					case "not-found":
						PropertyRelation.NotFound = ParseEnum<HibernateRelationNotFound>(Reader.Value);
						break;
					// The attribute form of a column adds one column named by the attribute value
					// to ownerColumns.
					case "column":
						var c = new HibernateColumn();
						c.Name = Reader.Value;
						Relation.ownerColumns.Add(c);
						break;
				}
			}
		}

		#endregion

		#region ReadClassPath

		/// <summary>
		/// Bundles the reader and the serializer so that one object can be shared by several
		/// readers.
		/// </summary>
		private class ReaderState
		{
			public XmlReader Reader;
			public HibernateModelSerializer Serializer;
		}

		private class PropertyAttributeReader
		{
			public HibernateRelationProperty Property;
			public PendingComponent Relation;
			public ReaderState State;
			/// <summary>
			/// Reads the attributes of a property mapping, using the same Name-then-LocalName
			/// dispatch as ReadRelationAttribute.
			/// </summary>
			internal void ReadPropertyAttribute()
			{
				switch (State.Reader.Name)
				{
					case "name":
						// do nothing - it's already read
						break;
					case "access":
						Property.Access = ParseAccessMode(State.Reader.Value);
						break;
					default:
						switch (State.Reader.LocalName)
						{
							case "modifier":
								Property.GetterModifier = ParseEnum<MemberAccess>(State.Reader.Value);
								Property.SetterModifier = ParseEnum<MemberAccess>(State.Reader.Value);
								break;
							case "inheritance-modifier":
								Property.InheritanceModifier = ParseEnum<MemberInheritanceModifier>(State.Reader.Value);
								break;
							case "getter-modifier":
								Property.GetterModifier = ParseEnum<MemberAccess>(State.Reader.Value);
								break;
							case "setter-modifier":
								Property.SetterModifier = ParseEnum<MemberAccess>(State.Reader.Value);
								break;
							case "DisplayName":
								Property.DisplayName = State.Reader.Value;
								break;
							case "AssociationGuid":
								Relation.guid = State.Reader.Value;
								break;
							default:
								State.Serializer.ReadExtendedAttribute(State.Reader, Property);
								break;
						}
						break;
				}
			}

			internal void ReadPropertyElement()
			{
				switch (State.Reader.LocalName)
				{
					case "Documentation":
						State.Serializer.ReadDocumentation(State.Reader, Property.Documentation);
						break;
					case "Attributes":
						State.Serializer.LoadModelObjectAttributes(State.Reader, Property);
						break;
				}
			}
		}

		#endregion

		#region ReadIdentifierProperty

		/// <summary>
		/// Fills a collection identifier from its attributes and child elements; both paths write
		/// into the same Id.Column object.
		/// </summary>
		private class CollectionIdReadState
		{
			public XmlReader Reader;
			public CollectionId Id;
			public HibernateModelSerializer Serializer;
			internal void ReadTypeAttribute()
			{
				switch (Reader.Name)
				{
					case "type":
						Id.Type = Reader.Value;
						break;
					case "column":
						Id.Column.Name = Reader.Value;
						break;
					case "length":
						// int.Parse throws on a non-numeric length.
						Id.Column.Length = int.Parse(Reader.Value);
						break;
				}
			}

			internal void ReadChildElement()
			{
				switch (Reader.Name)
				{
					case "column":
						Serializer.ReadColumn(Reader, Id.Column);
						break;
					case "generator":
						Id.Generator = Serializer.LoadIdGenerator(Reader);
						break;
				}
			}
		}

		#endregion

		#region SaveClass

		/// <summary>
		/// Pairs pending relation ends during saving. Source is the end being resolved, and its
		/// relatedClassName is matched against either a full name or a short name.
		/// </summary>
		private class RelationBuildContext
		{
			public PendingComponent Source;
			public PendingComponent Target;
			public HibernateModelSerializer Serializer;
			internal bool MatchesClass(Class cls)
			{
				return (cls.FullName == Source.relatedClassName) || (cls.Name == Source.relatedClassName);
			}

			internal bool MatchesComplexType(ComplexType type)
			{
				return (type.FullName == Source.relatedClassName) || (type.Name == Source.relatedClassName);
			}

			internal bool MatchesRelation(PendingComponent other)
			{
				// Two ends are candidates only when the other end is still unresolved, each end's
				// owner class is the other's related class, and both full and short names are
				// accepted.
				bool ClassMatched = (
										!other.isResolved &&
									  ((other.ownerClass.FullName == Source.relatedClassName) || (other.ownerClass.Name == Source.relatedClassName)) &&
									  ((other.relatedClassName == Source.ownerClass.FullName) || (other.relatedClassName == Source.ownerClass.Name))
										);

				// Example: Source is a OneToMany owned by Order with related class OrderLine,
				// targetColumns [OrderId] and no childRefName. Another end is an unresolved
				// ManyToOne owned by OrderLine, related to Order, with no parentRefName and
				// ownerColumns [OrderId]. The class test passes, both refs are null, and the pair
				// matches if SameColumnNames accepts the two column lists.
				switch (Source.relationType)
				{
					case RelationType.OneToOne:
						{
							return (
									 ClassMatched && 
									 (
										(other.relationType == RelationType.OneToOne) || 
										((other.relationType == RelationType.ManyToOne) && ((other.relationProperty.Name == Source.parentRefName)))
									 )
								   );
							
						}
					case RelationType.ManyToOne:
						{
							switch (other.relationType)
							{
								case RelationType.OneToOne:
									{
										// A many-to-one pairs with a one-to-one whose property-ref
										// names this many-to-one's property.
										return (ClassMatched && (other.parentRefName == Source.relationProperty.Name));
									}
								case RelationType.OneToMany:
									{
										return (
													ClassMatched && 
													(
														(Source.ownerClass is ComplexType) || 
														((other.childRefName == Source.parentRefName) && SameColumnNames(other.targetColumns, Source.ownerColumns))
													)
												);
									}
							}
							return false;
						}
					case RelationType.OneToMany:
						{
							return (
										ClassMatched && 
										(other.relationType == RelationType.ManyToOne) && 
										((other.ownerClass is ComplexType) || (other.parentRefName == Source.childRefName) && SameColumnNames(other.ownerColumns, Source.targetColumns))
								   );
						}
					case RelationType.ManyToMany:
						{
							// A many-to-many pair must mirror each other: each end's refs and
							// columns equal the other's swapped, and they must share the link
							// table and the resolved schema.
							return (
								ClassMatched &&
								other.relationType == RelationType.ManyToMany &&
								other.childRefName == Source.parentRefName && other.parentRefName == Source.childRefName &&
								SameColumnNames(other.targetColumns, Source.ownerColumns) &&
								SameColumnNames(other.ownerColumns, Source.targetColumns) &&
								other.tableName == Source.tableName &&
								Serializer.ResolveSchema(other.schemaName) == Serializer.ResolveSchema(Source.schemaName)
								);
						}
					default: return false;
				}
			}

			/// <summary>
			/// Compares only the full name with indexClassName, which is already qualified when it
			/// is read.
			/// </summary>
			internal bool MatchesSourceClass(Class cls)
			{
				return cls.FullName == Source.indexClassName;
			}

			internal bool MatchesTargetClass(Class cls)
			{
				return cls.FullName == Target.indexClassName;
			}
		}

		/// <summary>
		/// Finds the class named by an inheritance holder's extendsName, comparing full names only.
		/// </summary>
		private class ClassNameMatcher
		{
			public InheritanceInfo Holder;
			internal bool MatchesEntityName(Class cls)
			{
				return cls.FullName == Holder.extendsName;
			}
		}

		#endregion

		#region SaveEnum

		private class EnumLookupContext
		{
			public string Name;
			/// <summary>
			/// string.Equals compares ordinally and case-sensitively, so enum names must match
			/// exactly.
			/// </summary>
			internal bool MatchesEnumName(EnumType type)
			{
				return string.Equals(type.FullName, Name);
			}
		}

		#endregion
	}
}
