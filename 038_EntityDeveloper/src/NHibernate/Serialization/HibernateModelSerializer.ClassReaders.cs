/*
 * Turns the attributes and child elements of an NHibernate XML mapping into a HibernateModel, one
 * reader node at a time. Each nested class holds an XmlReader, the object being filled and often
 * the serializer. Its Read… method is called on each attribute or child node, switches on the node
 * name, and then either sets a property or hands off to a serializer routine such as ReadClass,
 * ReadColumns or ReadCollection. Root attributes write shared defaults into the serializer's
 * mappingDefaults, and ImportState.ApplyToModel decides whether those defaults are also copied
 * onto the model. Small lookup and matcher classes keep one value and expose predicates that
 * compare names, for use with Enumerable.Any and similar searches.
 */
namespace EntityDeveloper.NHibernate.Serialization
{
	/// <summary>
	/// Supports serialization and deserialization of <see cref="HibernateModel"/> object.
	/// </summary>
	public partial class HibernateModelSerializer : EntityDeveloper.Serialization.ModelSerializer
	{
		/// <summary>
		/// Read attribute, associated with the model object
		/// </summary>
		private sealed partial class ReaderContext
		{
			/// <summary>
			/// Handles the attribute at the reader's current position on the mapping root. The
			/// qualified Reader.Name is tried first. Anything unmatched falls through to a second
			/// switch on Reader.LocalName, so a prefixed attribute whose local part is name or
			/// modifier still reaches the model.
			/// </summary>
			internal void ReadRootAttribute()
			{
				string name = Reader.Name;
				switch (name)
				{
					case "schema":
						Context.State.Serializer.mappingDefaults.defaultAssembly = Reader.Value;
						// When ApplyToModel is false the value only updates mappingDefaults. In
						// that case break leaves the switch and the method ends without touching
						// the model; return ends it after the model has been updated.
						if (!Context.State.ApplyToModel)
						{
							break;
						}
						Context.Model.DefaultSchema = Reader.Value;
						return;
					case "default-cascade":
						Context.State.Serializer.mappingDefaults.cascade = EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.ParseEnum<EntityDeveloper.NHibernate.HibernateRelationCascade>(Reader.Value);
						if (!Context.State.ApplyToModel)
						{
							break;
						}
						Context.Model.DefaultCascade = Context.State.Serializer.mappingDefaults.cascade;
						return;
					// auto-import has no mappingDefaults counterpart, so when ApplyToModel is
					// false it has no effect at all. bool.Parse accepts only true or false,
					// ignoring case and surrounding whitespace, and throws FormatException for
					// anything else.
					case "auto-import":
						if (!Context.State.ApplyToModel)
						{
							break;
						}
						Context.Model.AutoImport = bool.Parse(Reader.Value);
						return;
					case "assembly":
						Context.State.Serializer.mappingDefaults.defaultName = Reader.Value;
						if (!Context.State.ApplyToModel)
						{
							break;
						}
						Context.Model.DefaultAssembly = Reader.Value;
						return;
					case "namespace":
						Context.State.Serializer.mappingDefaults.defaultSchema = Reader.Value;
						if (!Context.State.ApplyToModel)
						{
							break;
						}
						Context.Model.DefaultNamespace = Reader.Value;
						return;
					case "default-access":
						Context.State.Serializer.mappingDefaults.accessMode = EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.ParseAccessMode(Reader.Value);
						// A parsed Backfield access mode is replaced with Property before it is
						// stored. As a result, neither mappingDefaults nor the model's
						// DefaultAccess takes Backfield from this attribute.
						if (Context.State.Serializer.mappingDefaults.accessMode == EntityDeveloper.NHibernate.HibernateAccessMode.Backfield)
						{
							Context.State.Serializer.mappingDefaults.accessMode = EntityDeveloper.NHibernate.HibernateAccessMode.Property;
						}
						if (!Context.State.ApplyToModel)
						{
							break;
						}
						Context.Model.DefaultAccess = Context.State.Serializer.mappingDefaults.accessMode;
						return;
					case "default-lazy":
						Context.State.Serializer.mappingDefaults.Lazy = bool.Parse(Reader.Value);
						if (!Context.State.ApplyToModel)
						{
							break;
						}
						Context.Model.DefaultLazy = Context.State.Serializer.mappingDefaults.Lazy;
						return;
					default:
						// An unprefixed name or modifier attribute also lands here, because its
						// Name matches no outer case and its LocalName is the same string.
						name = Reader.LocalName;
						switch (name)
						{
							case "name":
								Context.Model.Name = Reader.Value;
								return;
							case "modifier":
								Context.Model.Modifier = EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.ParseEnum<EntityDeveloper.ClassAccess>(Reader.Value);
								return;
							// The default namespace declaration has the local name xmlns and is
							// skipped. Without this case it would be stored as an extended
							// attribute on the model.
							case "xmlns":
								break;
							default:
								// Every other attribute is kept through ReadExtendedAttribute on
								// the model, so unknown root attributes are not silently lost.
								Context.State.Serializer.ReadExtendedAttribute(Reader, Context.Model);
								break;
						}
						break;
				}
			}

			/// <summary>
			/// Dispatches one top-level child element of the mapping. A plain class is read with a
			/// null InheritanceInfo. Each subclass kind gets an InheritanceInfo carrying its
			/// inheritance type, but with no parent name yet; ReadClassAttribute fills that in from
			/// the extends attribute. A new lookup object is created on each call and serves as the
			/// holder for the duplicate-check predicates below.
			/// </summary>
			internal void ReadClassElement()
			{
				EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.InheritanceInfo inheritance;
				EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.DefinitionLookup lookup = new EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.DefinitionLookup();
				string name = Reader.Name;
				switch (name)
				{
					case "class":
						Context.State.Serializer.ReadClass(Reader, null);
						return;
					case "subclass":
						// subclass maps to TablePerHierarchy, joined-subclass to TablePerType and
						// union-subclass to TablePerClass. The same mapping is repeated for nested
						// subclasses in ReadClassChild.
						inheritance = new EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.InheritanceInfo(EntityDeveloper.InheritanceType.TablePerHierarchy);
						Context.State.Serializer.ReadClass(Reader, inheritance);
						return;
					case "joined-subclass":
						inheritance = new EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.InheritanceInfo(EntityDeveloper.InheritanceType.TablePerType);
						Context.State.Serializer.ReadClass(Reader, inheritance);
						return;
					case "union-subclass":
						inheritance = new EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.InheritanceInfo(EntityDeveloper.InheritanceType.TablePerClass);
						Context.State.Serializer.ReadClass(Reader, inheritance);
						return;
					case "sql-query":
						// Each sql-query becomes a method on the serializer's model, with no
						// duplicate check, unlike filter-def and typedef.
						Context.State.Serializer.Model.AddMethod(Context.State.Serializer.ReadSqlQuery(Reader));
						return;
					case "filter-def":
						lookup.FilterDef = Context.State.Serializer.ReadFilterDef(Reader);
						// The definition is added only if no existing filter has the same name,
						// compared with case-sensitive ordinal string.Equals. For example, with
						// two filter-def elements named active, the first is added and the second
						// is read but then dropped.
						if (System.Linq.Enumerable.Any<EntityDeveloper.NHibernate.HibernateFilterDef>(Context.State.Serializer.Model.Filters, lookup.MatchesFilter))
						{
							break;
						}
						Context.State.Serializer.Model.Filters.Add(lookup.FilterDef);
						return;
					case "typedef":
						lookup.TypeDef = Context.State.Serializer.ReadTypeDef(Reader);
						// typedefs follow the same first-wins rule by name as filter definitions.
						if (System.Linq.Enumerable.Any<EntityDeveloper.NHibernate.HibernateTypeDef>(Context.State.Serializer.Model.TypeDefs, lookup.MatchesTypeDef))
						{
							break;
						}
						Context.State.Serializer.Model.TypeDefs.Add(lookup.TypeDef);
						return;
					default:
						name = Reader.LocalName;
						// A designer Attributes element at the root is loaded onto the model.
						// Other unrecognised elements are ignored.
						if (name == "Attributes")
						{
							Context.State.Serializer.LoadModelObjectAttributes(Reader, Context.Model);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Pairs the model being filled with the import state that ReaderContext reads through its
		/// Context.
		/// </summary>
		private sealed class ModelContext
		{
			public EntityDeveloper.NHibernate.HibernateContextModel Model;
			public EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.ImportState State;
		}

		private sealed class ImportState
		{
			/// <summary>
			/// When true, root-level default attributes are copied onto the model's own properties
			/// as well as into mappingDefaults.
			/// </summary>
			public bool ApplyToModel;
			public EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer Serializer;
		}

		/// <summary>
		/// Carries the definition just read so that MatchesFilter and MatchesTypeDef can be passed
		/// as predicates. Both compare names with ordinal, case-sensitive string.Equals, and two
		/// null names count as equal.
		/// </summary>
		private sealed class DefinitionLookup
		{
			public EntityDeveloper.NHibernate.HibernateFilterDef FilterDef;
			public EntityDeveloper.NHibernate.HibernateTypeDef TypeDef;
			public bool MatchesFilter(EntityDeveloper.NHibernate.HibernateFilterDef filterDef)
			{
				return string.Equals(filterDef.Name, this.FilterDef.Name);
			}

			public bool MatchesTypeDef(EntityDeveloper.NHibernate.HibernateTypeDef typeDef)
			{
				return string.Equals(typeDef.Name, this.TypeDef.Name);
			}
		}

		private sealed class FilterApplication
		{
			/// <summary>
			/// Pairs a filter key with the model object it applies to. MatchesFilterName compares a
			/// filter definition's name against Entry.Key.Key with ordinal equality.
			/// </summary>
			public System.Collections.Generic.KeyValuePair<EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.FilterKey, EntityDeveloper.ModelObjectBase> Entry;
			public bool MatchesFilterName(EntityDeveloper.NHibernate.HibernateFilterDef filterDef)
			{
				return string.Equals(filterDef.Name, this.Entry.Key.Key);
			}
		}

		/// <summary>
		/// Per-element state while one class element is read. Subclass is null for a plain class
		/// and otherwise holds the inheritance type, the parent name, the guid and the key columns
		/// gathered from this element.
		/// </summary>
		private sealed class ClassElementState
		{
			public System.Xml.XmlReader Reader;
			public EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.InheritanceInfo Subclass;
			public EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer Serializer;
		}

		/// <summary>
		/// Read attribute, associated with the class object
		/// </summary>
		private sealed class ClassElementContext
		{
			public EntityDeveloper.NHibernate.HibernateClass Class;
			public EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.ClassElementState Context;
			/// <summary>
			/// Applies one attribute of a class or subclass element to Class. The name attribute
			/// deliberately does nothing here. Unmatched names are retried by local name, and
			/// whatever is still unknown becomes an extended attribute on the class.
			/// </summary>
			internal void ReadClassAttribute()
			{
				string name = this.Context.Reader.Name;
				switch (name)
				{
					case "extends":
						// extends matters only for subclass elements. On a plain class the
						// attribute is dropped without being stored anywhere.
						if (this.Context.Subclass == null)
						{
							break;
						}
						// The value goes through StripPlusSign and then QualifyClassName before it
						// is kept as the parent name.
						this.Context.Subclass.extendsName = this.Context.Serializer.QualifyClassName(this.Context.Serializer.StripPlusSign(this.Context.Reader.Value));
						return;
					case "table":
						this.Class.Table = this.Context.Reader.Value;
						return;
					case "discriminator-value":
						this.Class.DiscriminatorValue = this.Context.Reader.Value;
						return;
					case "mutable":
						this.Class.Mutable = bool.Parse(this.Context.Reader.Value);
						return;
					case "schema":
						this.Class.Schema = this.Context.Reader.Value;
						return;
					case "proxy":
						this.Class.Proxy = this.Context.Reader.Value;
						return;
					case "dynamic-insert":
						this.Class.DynamicInsert = bool.Parse(this.Context.Reader.Value);
						return;
					case "dynamic-update":
						this.Class.DynamicUpdate = bool.Parse(this.Context.Reader.Value);
						return;
					case "select-before-update":
						this.Class.SelectBeforeUpdate = bool.Parse(this.Context.Reader.Value);
						return;
					case "polymorphism":
						this.Class.Polymorphism = EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.ParseEnum<EntityDeveloper.NHibernate.HibernatePolymorphism>(this.Context.Reader.Value);
						return;
					case "where":
						this.Class.Where = this.Context.Reader.Value;
						return;
					case "persister":
						this.Class.Persister = this.Context.Reader.Value;
						return;
					case "batch-size":
						// int.Parse throws for non-numeric text or for values outside the Int32
						// range, so a malformed batch-size stops the read.
						this.Class.BatchSize = int.Parse(this.Context.Reader.Value);
						return;
					case "optimistic-lock":
						this.Class.OptimisticLock = EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.ParseEnum<EntityDeveloper.NHibernate.HibernateLockMode>(this.Context.Reader.Value);
						return;
					case "lazy":
						// Lazy is nullable. Wrapping the parsed value keeps an explicit false
						// distinct from the null left when the attribute is absent.
						this.Class.Lazy = new bool?(bool.Parse(this.Context.Reader.Value));
						return;
					case "abstract":
						this.Class.Abstract = bool.Parse(this.Context.Reader.Value);
						return;
					case "name":
						break;
					default:
						name = this.Context.Reader.LocalName;
						switch (name)
						{
							case "modifier":
								this.Class.Modifier = EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.ParseEnum<EntityDeveloper.ClassAccess>(this.Context.Reader.Value);
								return;
							case "InheritanceGuid":
								// The guid is accepted only for subclasses, and only when the
								// attribute has no namespace or the fixed namespace compared
								// ignoring case. Otherwise the method returns early, so the
								// attribute is neither stored nor passed on as an extended
								// attribute.
								if (!string.IsNullOrEmpty(this.Context.Reader.NamespaceURI) && !string.Equals(this.Context.Reader.NamespaceURI, "http://schemas.example/EntityDeveloper/1.0", System.StringComparison.InvariantCultureIgnoreCase) || this.Context.Subclass == null)
								{
									return;
								}
								this.Context.Subclass.guid = this.Context.Reader.Value;
								return;
						}
						this.Context.Serializer.ReadExtendedAttribute(this.Context.Reader, this.Class);
						break;
				}
			}

			/// <summary>
			/// Read Nodes, which are the descendants of class node
			/// </summary>
			internal void ReadClassChild()
			{
				EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.InheritanceInfo inheritance;
				string name = this.Context.Reader.Name;
				switch (name)
				{
					case "cache":
						this.Context.Serializer.ReadCache(this.Context.Reader, this.Class.Cache);
						return;
					case "synchronize":
						// A synchronize element without a table attribute, or with an empty one,
						// is skipped.
						string table = this.Context.Reader.GetAttribute("table");
						if (string.IsNullOrEmpty(table))
						{
							break;
						}
						// Tables build up as a semicolon-separated list. For example, synchronize
						// elements for A and then B leave SynchronizeTables as A;B, with no
						// separator before the first entry.
						if (!string.IsNullOrEmpty(this.Class.SynchronizeTables))
						{
							this.Class.SynchronizeTables += ";";
						}
						this.Class.SynchronizeTables += table;
						return;
					case "subselect":
						this.Context.Reader.MoveToContent();
						// ReadElementContentAsString reads the element's text and moves the reader
						// past its end tag; it throws XmlException if the element has child
						// elements. The SQL is trimmed of surrounding whitespace before it is
						// stored.
						this.Class.Subselect = this.Context.Reader.ReadElementContentAsString().Trim();
						return;
					case "filter":
						this.Context.Serializer.ReadFilterReference(this.Context.Reader, this.Class);
						return;
					case "discriminator":
						this.Context.Serializer.ReadDiscriminator(this.Context.Reader, this.Class.Discriminator);
						return;
					case "natural-id":
						// The final argument is true only for natural-id. The properties element
						// below reuses the same routine with false.
						this.Context.Serializer.ReadClassContents(this.Context.Reader, this.Class, true);
						return;
					case "id":
					case "property":
					case "timestamp":
					case "version":
						// id, property, timestamp and version all go through the scalar property
						// reader, with Class as both owner and container and a mapping key built
						// from null.
						this.Context.Serializer.ReadScalarProperty(this.Context.Reader, this.Class, this.Class, new EntityDeveloper.Mapping.PropertyMappingKey(null));
						return;
					case "properties":
						this.Context.Serializer.ReadClassContents(this.Context.Reader, this.Class, false);
						return;
					case "composite-id":
						this.Context.Serializer.ReadIdentifier(this.Context.Reader, this.Class);
						return;
					case "component":
					case "dynamic-component":
						this.Context.Serializer.ReadProperty(this.Context.Reader, this.Class, this.Class, new EntityDeveloper.Mapping.PropertyMappingKey(null));
						return;
					case "set":
					case "list":
					case "map":
					case "bag":
					case "idbag":
					case "array":
						this.Context.Serializer.ReadCollection(this.Context.Reader, this.Class);
						return;
					case "many-to-one":
						this.Context.Serializer.ReadManyToOne(this.Context.Reader, this.Class);
						return;
					case "one-to-one":
						this.Context.Serializer.ReadOneToOne(this.Context.Reader, this.Class);
						return;
					case "subclass":
						inheritance = new EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.InheritanceInfo(EntityDeveloper.InheritanceType.TablePerHierarchy);
						inheritance.extendsName = this.Class.FullName;
						this.Context.Serializer.ReadClass(this.Context.Reader, inheritance);
						return;
					case "joined-subclass":
						inheritance = new EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.InheritanceInfo(EntityDeveloper.InheritanceType.TablePerType);
						inheritance.extendsName = this.Class.FullName;
						this.Context.Serializer.ReadClass(this.Context.Reader, inheritance);
						return;
					case "union-subclass":
						inheritance = new EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.InheritanceInfo(EntityDeveloper.InheritanceType.TablePerClass);
						inheritance.extendsName = this.Class.FullName;
						this.Context.Serializer.ReadClass(this.Context.Reader, inheritance);
						return;
					case "key":
						// A key child is used only by joined-subclass (TablePerType), and its
						// columns are collected into Subclass.keyColumns. For other classes, key
						// is ignored.
						if (this.Context.Subclass == null || this.Context.Subclass.inheritanceType != EntityDeveloper.InheritanceType.TablePerType)
						{
							break;
						}
						this.Context.Serializer.ReadColumns(this.Context.Reader, this.Context.Subclass.keyColumns);
						return;
					case "join":
						this.Context.Serializer.ReadJoinTable(this.Context.Reader, this.Class);
						return;
					// Named queries and custom SQL statements nested in a class are deliberately
					// skipped at this level.
					case "sql-query":
					case "sql-delete":
					case "sql-insert":
					case "sql-update":
					case "loader":
					case "query":
					case "resultset":
						break;
					default:
						// Documentation and Attributes are matched by local name. Every other
						// unknown child is ignored.
						name = this.Context.Reader.LocalName;
						if (!(name == "Documentation"))
						{
							if (!(name == "Attributes"))
							{
								return;
							}
						}
						else
						{
							this.Context.Serializer.ReadDocumentation(this.Context.Reader, this.Class.Documentation);
							return;
						}
						this.Context.Serializer.LoadModelObjectAttributes(this.Context.Reader, this.Class);
						break;
				}
			}
		}

		/// <summary>
		/// L2 Cache enable read attribute
		/// </summary>
		private sealed class CacheElementState
		{
			public System.Xml.XmlReader Reader;
			public EntityDeveloper.NHibernate.HibernateCache Cache;
			/// <summary>
			/// Only usage and region are read. usage goes through ParseEnum into a nullable value,
			/// region is stored as raw text, and other attributes are ignored.
			/// </summary>
			internal void ReadCacheAttribute()
			{
				string name = this.Reader.Name;
				if (!(name == "usage"))
				{
					if (!(name == "region"))
					{
						return;
					}
				}
				else
				{
					this.Cache.Usage = new EntityDeveloper.NHibernate.HibernateCacheUsage?(EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.ParseEnum<EntityDeveloper.NHibernate.HibernateCacheUsage>(this.Reader.Value));
					return;
				}
				this.Cache.Region = this.Reader.Value;
			}
		}

		/// <summary>
		/// Read name and condition for filter
		/// </summary>
		private sealed class ModelObjectElementState
		{
			public System.Xml.XmlReader Reader;
			public string Name;
			public string Condition;
			/// <summary>
			/// Collects the filter's name and condition into fields, which stay available once all
			/// attributes have been visited. A missing attribute leaves its field null.
			/// </summary>
			internal void ReadFilterAttribute()
			{
				string name = this.Reader.Name;
				if (!(name == "name"))
				{
					if (!(name == "condition"))
					{
						return;
					}
				}
				else
				{
					this.Name = this.Reader.Value;
					return;
				}
				this.Condition = this.Reader.Value;
			}
		}

		/// <summary>
		/// Analysis of meta objects that are found in join node
		/// </summary>
		private sealed class ClassMappingState
		{
			public System.Xml.XmlReader Reader;
			public EntityDeveloper.NHibernate.HibernateJoinTable JoinTable;
			public EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.JoinKeyHolder Key;
			public EntityDeveloper.NHibernate.HibernateClass Class;
			public EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer Serializer;
			/// <summary>
			/// Reads the fetch, inverse, optional and schema attributes of a join element onto
			/// JoinTable. Attributes not listed here are ignored by this method.
			/// </summary>
			internal void ReadJoinTableAttribute()
			{
				string name = this.Reader.Name;
				switch (name)
				{
					case "schema":
						this.JoinTable.Schema = this.Reader.Value;
						return;
					case "fetch":
						this.JoinTable.Fetch = EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.ParseEnum<EntityDeveloper.NHibernate.HibernateRelationFetch>(this.Reader.Value);
						return;
					case "inverse":
						this.JoinTable.Inverse = bool.Parse(this.Reader.Value);
						return;
					case "optional":
						this.JoinTable.Optional = bool.Parse(this.Reader.Value);
						return;
				}
			}

			/// <summary>
			/// Analysis attributes, which are the child nodes to the join node
			/// </summary>
			internal void ReadJoinTableChild()
			{
				string name = this.Reader.Name;
				switch (name)
				{
					case "key":
						// An error-context entry is pushed for the key element only while its
						// columns are read. The finally block pops it even if ReadColumns throws,
						// so the stack stays balanced for later elements.
						this.Serializer.errorStack.Push(new ErrorObject(this.Reader.Name));
						try
						{
							this.Serializer.ReadColumns(this.Reader, this.Key.keyColumns);
						}
						finally
						{
							this.Serializer.errorStack.Pop();
						}
						return;
					case "property":
						this.Serializer.ReadScalarProperty(this.Reader, this.Class, this.Class, new EntityDeveloper.Mapping.PropertyMappingKey(null)).JoinTable = this.JoinTable;
						return;
					case "component":
					case "dynamic-component":
						this.Serializer.ReadProperty(this.Reader, this.Class, this.Class, new EntityDeveloper.Mapping.PropertyMappingKey(null)).JoinTable = this.JoinTable;
						return;
					case "set":
					case "list":
					case "map":
					case "bag":
					case "idbag":
					case "array":
						this.Serializer.ReadCollection(this.Reader, this.Class).relationProperty.JoinTable = this.JoinTable;
						return;
					case "many-to-one":
						this.Serializer.ReadManyToOne(this.Reader, this.Class).relationProperty.JoinTable = this.JoinTable;
						return;
					case "one-to-one":
						this.Serializer.ReadOneToOne(this.Reader, this.Class).relationProperty.JoinTable = this.JoinTable;
						return;
				}
			}
		}

		/// <summary>
		/// Reading the meta-information
		/// </summary>
		private sealed class DiscriminatorReader
		{
			public System.Xml.XmlReader Reader;
			public EntityDeveloper.NHibernate.HibernateDiscriminator Discriminator;
			public EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer Serializer;
			/// <summary>
			/// Fills the discriminator from its attributes. Column-related attributes write into
			/// Discriminator.Column, which is the same object that a nested column child fills.
			/// </summary>
			internal void ReadDiscriminatorAttribute()
			{
				string name = this.Reader.Name;
				switch (name)
				{
					case "type":
						EntityDeveloper.NHibernate.HibernateType hibernateType;
						bool isNullable;
						// If the type text is not recognised by TryParse, the previous Type is
						// kept and no error is raised. The nullability output is not used for
						// discriminators.
						if (EntityDeveloper.NHibernate.HibernateTypes.TryParse(this.Reader.Value, out hibernateType, out isNullable))
						{
							this.Discriminator.Type = hibernateType;
						}
						return;
					case "force":
						this.Discriminator.Force = bool.Parse(this.Reader.Value);
						return;
					case "insert":
						this.Discriminator.Insert = bool.Parse(this.Reader.Value);
						return;
					case "formula":
						this.Discriminator.Formula = this.Reader.Value;
						return;
					case "column":
						this.Discriminator.Column.Name = this.Reader.Value;
						return;
					case "length":
						this.Discriminator.Column.Length = new int?(int.Parse(this.Reader.Value));
						return;
					case "not-null":
						this.Discriminator.Column.NotNull = new bool?(bool.Parse(this.Reader.Value));
						return;
				}
			}

			/// <summary>
			/// A nested column element is read into the same Column the attributes wrote to, so the
			/// later of the two wins for any setting both give.
			/// </summary>
			internal void ReadDiscriminatorChild()
			{
				string name = this.Reader.Name;
				if (name == "column")
				{
					this.Serializer.ReadColumn(this.Reader, this.Discriminator.Column);
				}
			}
		}

		/// <summary>
		/// Processing the child nodes in the class node
		/// </summary>
		private sealed class NaturalIdReader
		{
			public System.Xml.XmlReader Reader;
			public EntityDeveloper.NHibernate.HibernateClass Class;
			public bool IsNaturalId;
			public EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer Serializer;
			/// <summary>
			/// Only property and component children of the wrapper are read. Each resulting
			/// property has NaturalId set to IsNaturalId. Other child kinds are ignored here.
			/// </summary>
			internal void ReadNaturalIdChild()
			{
				string name = this.Reader.Name;
				if (!(name == "property"))
				{
					if (!(name == "component"))
					{
						return;
					}
				}
				else
				{
					this.Serializer.ReadScalarProperty(this.Reader, this.Class, this.Class, new EntityDeveloper.Mapping.PropertyMappingKey(null)).NaturalId = this.IsNaturalId;
					return;
				}
				this.Serializer.ReadProperty(this.Reader, this.Class, this.Class, new EntityDeveloper.Mapping.PropertyMappingKey(null)).NaturalId = this.IsNaturalId;
			}
		}

		/// <summary>
		/// Holds a property name, together with the reader and serializer in use. MatchesName
		/// compares it against a property name with ordinal string equality.
		/// </summary>
		private sealed class ScalarPropertyNameMatcher
		{
			public string Name;
			public System.Xml.XmlReader Reader;
			public EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer Serializer;
			public bool MatchesName(EntityDeveloper.Property property)
			{
				return property.Name == this.Name;
			}
		}

		private sealed class PropertyBindingState
		{
			public EntityDeveloper.NHibernate.HibernateProperty Property;
			public EntityDeveloper.NHibernate.HibernateColumn Column;
			/// <summary>
			/// Set once any column setting has come from an attribute or a column child. It stays
			/// false if the property names no column details at all.
			/// </summary>
			public bool ColumnRead;
			public EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.ScalarPropertyNameMatcher Context;
			internal void ReadColumnAttribute()
			{
				string name = this.Context.Reader.Name;
				switch (name)
				{
					case "column":
						this.Column.Name = this.Context.Reader.Value;
						this.ColumnRead = true;
						return;
					case "length":
						this.Column.Length = new int?(int.Parse(this.Context.Reader.Value));
						this.ColumnRead = true;
						return;
					case "precision":
						this.Column.Precision = new int?(int.Parse(this.Context.Reader.Value));
						this.ColumnRead = true;
						return;
					case "scale":
						this.Column.Scale = new int?(int.Parse(this.Context.Reader.Value));
						this.ColumnRead = true;
						return;
					// In XmlMapping mode, not-null also drives the property: Nullable becomes its
					// inverse, and a not-nullable property gets ValidateRequired. For example,
					// not-null true gives NotNull true, Nullable false and ValidateRequired true.
					// ValidateRequired is never reset to false here, and in other modes only the
					// column is changed.
					case "not-null":
						this.Column.NotNull = new bool?(bool.Parse(this.Context.Reader.Value));
						if (this.Context.Serializer.serializerMode == EntityDeveloper.NHibernate.HibernateSerializerMode.XmlMapping)
						{
							this.Property.Nullable = !this.Column.NotNull.Value;
							if (!this.Property.Nullable)
							{
								this.Property.ValidateRequired = true;
							}
						}
						this.ColumnRead = true;
						return;
					case "unique":
						this.Column.Unique = bool.Parse(this.Context.Reader.Value);
						this.ColumnRead = true;
						return;
					case "unique-key":
						this.Column.UniqueKey = this.Context.Reader.Value;
						this.ColumnRead = true;
						return;
					case "index":
						this.Column.Index = this.Context.Reader.Value;
						this.ColumnRead = true;
						return;
				}
			}

			/// <summary>
			/// Handles property children. A type child is resolved from its name attribute, and a
			/// generator is loaded only when the property is already a primary key. Documentation
			/// and Attributes are matched by local name, and all other children are ignored.
			/// </summary>
			internal void ReadPropertyChild()
			{
				string name = this.Context.Reader.Name;
				switch (name)
				{
					case "column":
						this.Context.Serializer.ReadColumn(this.Context.Reader, this.Column);
						this.ColumnRead = true;
						return;
					case "type":
						bool isNullable;
						this.Property.Type = this.Context.Serializer.ResolveType(this.Context.Reader.GetAttribute("name"), out isNullable);
						// Resolving a type can only switch Nullable on; a non-nullable result
						// leaves any earlier Nullable value in place.
						if (isNullable)
						{
							this.Property.Nullable = isNullable;
						}
						return;
					case "generator":
						if (this.Property.PrimaryKey)
						{
							this.Property.IdGenerator = this.Context.Serializer.LoadIdGenerator(this.Context.Reader);
						}
						return;
					default:
						name = this.Context.Reader.LocalName;
						if (name == "Documentation")
						{
							this.Context.Serializer.ReadDocumentation(this.Context.Reader, this.Property.Documentation);
							return;
						}
						if (name != "Attributes")
						{
							return;
						}
						// Only Attributes reaches the break, which leads to
						// LoadModelObjectAttributes after the switch.
						break;
				}
				this.Context.Serializer.LoadModelObjectAttributes(this.Context.Reader, this.Property);
			}
		}

		private sealed class ScalarPropertyAttributeReader
		{
			/// <summary>
			/// Records whether a type attribute was present on the element being read.
			/// </summary>
			public bool IsTypeRead;
			public EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.PropertyBindingState Context;
			/// <summary>
			/// Applies one attribute of a scalar property element. The name attribute is skipped.
			/// Designer attributes are matched by local name. Anything left is offered to
			/// ReadAdvancedPropertyAttribute, and if that returns false it is stored as an extended
			/// attribute.
			/// </summary>
			internal void ReadPropertyAttributes()
			{
				string name = this.Context.Context.Reader.Name;
				switch (name)
				{
					case "type":
						bool isNullable;
						this.Context.Property.Type = this.Context.Context.Serializer.ResolveType(this.Context.Context.Reader.Value, out isNullable);
						if (isNullable)
						{
							this.Context.Property.Nullable = isNullable;
						}
						this.IsTypeRead = true;
						return;
					case "update":
						this.Context.Property.Update = bool.Parse(this.Context.Context.Reader.Value);
						return;
					case "insert":
						this.Context.Property.Insert = bool.Parse(this.Context.Context.Reader.Value);
						return;
					case "formula":
						this.Context.Property.Formula = this.Context.Context.Reader.Value;
						return;
					case "access":
						this.Context.Property.Access = new EntityDeveloper.NHibernate.HibernateAccessMode?(EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.ParseAccessMode(this.Context.Context.Reader.Value));
						return;
					case "optimistic-lock":
						this.Context.Property.OptimisticLock = bool.Parse(this.Context.Context.Reader.Value);
						return;
					case "generated":
						this.Context.Property.Generated = EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.ParseEnum<EntityDeveloper.NHibernate.HibernatePropertyGenerated>(this.Context.Context.Reader.Value);
						return;
					case "lazy":
						this.Context.Property.Lazy = bool.Parse(this.Context.Context.Reader.Value);
						return;
					case "unsaved-value":
						this.Context.Property.UnsavedValue = this.Context.Context.Reader.Value;
						return;
					case "name":
						break;
					default:
						name = this.Context.Context.Reader.LocalName;
						switch (name)
						{
							// modifier sets both accessors, while getter-modifier and
							// setter-modifier each set one. Attributes are applied in document
							// order, so the later one wins. For example, modifier followed by
							// setter-modifier leaves the setter with the setter-modifier value; in
							// the opposite order, modifier overwrites it.
							case "modifier":
								this.Context.Property.GetterModifier = EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.ParseEnum<EntityDeveloper.MemberAccess>(this.Context.Context.Reader.Value);
								this.Context.Property.SetterModifier = EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.ParseEnum<EntityDeveloper.MemberAccess>(this.Context.Context.Reader.Value);
								return;
							case "enum-storage":
								this.Context.Property.EnumStorageMode = new EntityDeveloper.NHibernate.HibernateEnumStorageMode?(EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.ParseEnum<EntityDeveloper.NHibernate.HibernateEnumStorageMode>(this.Context.Context.Reader.Value));
								return;
							case "user-converter":
								this.Context.Property.UserConverterType = this.Context.Context.Reader.Value;
								return;
							case "inheritance-modifier":
								this.Context.Property.InheritanceModifier = EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.ParseEnum<EntityDeveloper.MemberInheritanceModifier>(this.Context.Context.Reader.Value);
								return;
							case "getter-modifier":
								this.Context.Property.GetterModifier = EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.ParseEnum<EntityDeveloper.MemberAccess>(this.Context.Context.Reader.Value);
								return;
							case "setter-modifier":
								this.Context.Property.SetterModifier = EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer.ParseEnum<EntityDeveloper.MemberAccess>(this.Context.Context.Reader.Value);
								return;
							// An explicit nullable false also turns on ValidateRequired, matching
							// the not-null handling in XmlMapping mode. An explicit true leaves
							// ValidateRequired unchanged.
							case "nullable":
								this.Context.Property.Nullable = bool.Parse(this.Context.Context.Reader.Value);
								if (this.Context.Property.Nullable)
								{
									return;
								}
								this.Context.Property.ValidateRequired = true;
								return;
						}
						if (!this.Context.Context.Serializer.ReadAdvancedPropertyAttribute(this.Context.Context.Reader, this.Context.Property))
						{
							this.Context.Context.Serializer.ReadExtendedAttribute(this.Context.Context.Reader, this.Context.Property);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Processing the child nodes in the id node
		/// </summary>
		private sealed class GeneratorParamReader
		{
			public System.Xml.XmlReader Reader;
			public EntityDeveloper.IdGenerator Generator;
			/// <summary>
			/// Each param child adds an entry to Generator.Parameters, keyed by its name attribute,
			/// with the element's text as the value. Children with any other name are ignored.
			/// </summary>
			internal void ReadGeneratorParam()
			{
				if (this.Reader.Name == "param")
				{
					string attribute = this.Reader.GetAttribute("name");
					string value = this.Reader.ReadString();
					this.Generator.Parameters[attribute] = value;
				}
			}
		}

		private sealed class ComplexTypesState
		{
			public System.Xml.XmlReader Reader;
			public EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer Serializer;
			/// <summary>
			/// Only component elements are read, each through ReadComplexType. Other nodes pass
			/// without effect.
			/// </summary>
			internal void ReadComponentAttribute()
			{
				string name = this.Reader.Name;
				if (name == "component")
				{
					this.Serializer.ReadComplexType(this.Reader);
				}
			}
		}

		private sealed class EnumTypeReader
		{
			public System.Xml.XmlReader Reader;
			public EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer Serializer;
			/// <summary>
			/// Each EnumType element is loaded and added to the serializer's model. Other elements
			/// are ignored.
			/// </summary>
			internal void ReadEnumTypeElement()
			{
				string name = this.Reader.Name;
				if (name == "EnumType")
				{
					this.Serializer.Model.AddEnumType(this.Serializer.LoadEnumType(this.Reader));
				}
			}
		}

		/// <summary>
		/// Handle the filter definition nodes and 
		/// filter definition of the docked Filter child nodes
		/// </summary>
		private sealed class ElementNameHasher
		{
			public System.Xml.XmlReader Reader;
			public EntityDeveloper.NHibernate.HibernateFilterDef FilterDef;
			public EntityDeveloper.NHibernate.HibernateFilterDefParameter Parameter;
			/// <summary>
			/// Reads a filter-def element's name and condition onto FilterDef; other attributes are
			/// ignored.
			/// </summary>
			internal void ReadFilterDefAttribute()
			{
				string name = this.Reader.Name;
				if (!(name == "name"))
				{
					if (!(name == "condition"))
					{
						return;
					}
				}
				else
				{
					this.FilterDef.Name = this.Reader.Value;
					return;
				}
				this.FilterDef.Condition = this.Reader.Value;
			}

			/// <summary>
			/// Reads a filter parameter's name and type as plain strings, with the type left
			/// unparsed. Other attributes are ignored.
			/// </summary>
			internal void ReadFilterParamAttribute()
			{
				string name = this.Reader.Name;
				if (!(name == "name"))
				{
					if (!(name == "type"))
					{
						return;
					}
				}
				else
				{
					this.Parameter.Name = this.Reader.Value;
					return;
				}
				this.Parameter.Type = this.Reader.Value;
			}
		}

		/// <summary>
		/// Read name and fully qualified object type from the node attribute
		/// </summary>
		private sealed class TypeDefReader
		{
			public System.Xml.XmlReader Reader;
			public EntityDeveloper.NHibernate.HibernateTypeDef TypeDef;
			internal void ReadTypeDefAttribute()
			{
				string name = this.Reader.Name;
				if (!(name == "name"))
				{
					if (!(name == "class"))
					{
						return;
					}
				}
				else
				{
					this.TypeDef.Name = this.Reader.Value;
					return;
				}
				// The class attribute is kept as FullTypeName, exactly as written.
				this.TypeDef.FullTypeName = this.Reader.Value;
			}
		}

		private sealed class SqlQueryReader
		{
			public System.Xml.XmlReader Reader;
			public EntityDeveloper.NHibernate.HibernateMethod Method;
			public EntityDeveloper.NHibernate.Serialization.HibernateModelSerializer Serializer;
			/// <summary>
			/// Applies one sql-query attribute, matched by local name, onto Method. callable is
			/// skipped on purpose, and unknown attributes become extended attributes.
			/// </summary>
			internal void ReadSqlQueryAttribute()
			{
				switch (this.Reader.LocalName)
				{
					case "name":
						// If assigning the raw name throws, the text is passed through
						// NamesValidator.GetValidIdentifier and the result is assigned instead.
						try
						{
							this.Method.Name = this.Reader.Value;
						}
						catch
						{
							this.Method.Name = NamesValidator.GetValidIdentifier(this.Reader.Value);
						}
						break;
					case "procedure":
						this.Method.Procedure = this.Reader.Value;
						return;
					case "table-valued-function":
						this.Method.TableValuedFunction = bool.Parse(this.Reader.Value);
						return;
					case "fetch-size":
						this.Method.FetchSize = new int?(int.Parse(this.Reader.Value));
						return;
					case "timeout":
						this.Method.Timeout = new int?(int.Parse(this.Reader.Value));
						return;
					case "flush-mode":
						// flush-mode and cache-mode use Enum.Parse ignoring case. Enum.Parse also
						// accepts numeric text and throws ArgumentException for a name it does not
						// know.
						this.Method.FlushMode = (EntityDeveloper.NHibernate.HibernateFlushMode)System.Enum.Parse(typeof(EntityDeveloper.NHibernate.HibernateFlushMode), this.Reader.Value, true);
						return;
					case "read-only":
						this.Method.ReadOnly = bool.Parse(this.Reader.Value);
						return;
					case "cacheable":
						this.Method.Cacheable = bool.Parse(this.Reader.Value);
						return;
					case "cache-mode":
						this.Method.CacheMode = (EntityDeveloper.NHibernate.HibernateCacheMode)System.Enum.Parse(typeof(EntityDeveloper.NHibernate.HibernateCacheMode), this.Reader.Value, true);
						return;
					case "cache-region":
						this.Method.CacheRegion = this.Reader.Value;
						return;
					case "callable":
						break;
					default:
						this.Serializer.ReadExtendedAttribute(this.Reader, this.Method);
						break;
				}
			}
		}

		/// <summary>
		/// Get the complextype object, corresponding to the specified typename
		/// </summary>
		private sealed class FullNameMatcher
		{
			/// <summary>
			/// Matches complex types or classes by full name with ordinal, case-sensitive
			/// string.Equals.
			/// </summary>
			public string FullName;
			public bool MatchesComplexType(EntityDeveloper.ComplexType complexType)
			{
				return string.Equals(complexType.FullName, this.FullName);
			}

			public bool MatchesClass(EntityDeveloper.Class entityClass)
			{
				return string.Equals(entityClass.FullName, this.FullName);
			}
		}

		private sealed partial class ParameterAttributeReader
		{
			/// <summary>
			/// The reader positioned on the parameter element, and the parameter its attributes are
			/// written to.
			/// </summary>
			public System.Xml.XmlReader Reader;
			public EntityDeveloper.NHibernate.HibernateParameter Parameter;
		}
	}
}
