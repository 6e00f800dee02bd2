/*
 * Finishes reading NHibernate mapping files into the model and writes a session-factory
 * configuration. While elements are read, pending records (PendingComponent, InheritanceInfo,
 * JoinKeyHolder) collect what each element names. Later, BuildRelation turns each pending relation
 * into one HibernateAssociation, merging it with a matching reverse end when one exists.
 * ApplyInheritanceKeys and ApplyJoinTableKeys attach key columns and then clear their lists; they
 * look classes up in Model.Classes by name, so they must run once the classes are loaded.
 * ReadAttributes and ReadNestedNodes drive XmlReader walks through a callback, and
 * GetXmlConfigurationText builds the configuration XML from model settings and the connected
 * vendor.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Devart.Common;
using EntityDeveloper.Common;
using EntityDeveloper.Common.Services;
using EntityDeveloper.Common.Logging;
using EntityDeveloper.Core;
using EntityDeveloper.Core.Connection;
using EntityDeveloper.Core.Database;
using EntityDeveloper.Core.MetaData;
using EntityDeveloper.Core.Model;
using EntityDeveloper.Core.Validation;
using EntityDeveloper.Core.MetaData.SqlServer;
using EntityDeveloper.Engine.Compile;
using EntityDeveloper.Mapping;
using EntityDeveloper.Orm.Common.Management.WMI;
using EntityDeveloper.Serialization;
using EntityDeveloper.Serialization.Xsd;
using EntityDeveloper.Orm.Common;
using EntityDeveloper.Orm.Common.Mapping;
using EntityDeveloper.Orm.Common.Dialogs;
using EntityDeveloper.Orm.Common.Server;
using System.Windows.Forms;

#endregion

namespace EntityDeveloper.NHibernate.Serialization
{
	public partial class HibernateModelSerializer : ModelSerializer
	{
		/// <summary>
		/// Holds a key and a value exactly as given to the constructor; neither is checked.
		/// </summary>
		private class FilterKey
		{
			public string Key;
			public string Value;

			public FilterKey(string key, string value)
			{
				Key = key;
				Value = value;
			}
		}

		/// <summary>
		/// One end of a relation as read from a mapping element, kept until every class exists so
		/// BuildRelation can find the related class. isResolved stops an end from being built
		/// twice, whether it is built directly or consumed as another mapping's reverse end.
		/// </summary>
		private class PendingComponent
		{
			public bool isResolved;

			public string tableName;
			public string schemaName;

			/// <summary>
			/// BuildRelation gives ownerColumns to the end it places on the owner and targetColumns
			/// to the other end. When the ends are swapped and a reverse mapping exists, that
			/// mapping's lists are used instead.
			/// </summary>
			public List<HibernateColumn> ownerColumns;
			public List<HibernateColumn> targetColumns;
			public List<HibernateColumn> indexColumns;

			/// <summary>
			/// These name property-ref targets; BuildRelation swaps which end each applies to
			/// whenever it swaps the ends.
			/// </summary>
			public string parentRefName;
			public string childRefName;

			public BaseClass ownerClass;
			public string relatedClassName;
			public string indexClassName;
			public HibernateRelationProperty relationProperty;
			public RelationType relationType;

			/// <summary>
			/// Pairs the two ends of one association: a reverse mapping is accepted only when its
			/// guid is null or equals this one. The value also becomes the association's Guid.
			/// </summary>
			public string guid;
			public ErrorObject[] errorObjects;
			/// <summary>
			/// Defaults to true; BuildRelation copies it to the parent end only when it is false,
			/// and never for one-to-one.
			/// </summary>
			public bool Update = true;

			/// <summary>
			/// Component type of a many-to-many element. Its properties' specific mappings are
			/// rekeyed onto the association, and on a reverse end they are cleared of references to
			/// that mapping.
			/// </summary>
			public HibernateComplexType manyToManyComponent;
			
			/// <summary>
			/// When the first element of this key's path is a HibernateProperty, BuildRelation
			/// applies the mapping as a per-class override. Entries in SpecificRelationMappings
			/// must have a non-null key, because that path is read without a null test.
			/// </summary>
			public PropertyMappingKey PropertyMappingKey { get; set; }
			public List<PendingComponent> SpecificRelationMappings { get; private set; }

			/// <summary>
			/// Starts with empty column lists, a blank relation property and no specific mappings,
			/// so the reader can fill them in any order.
			/// </summary>
			public PendingComponent(BaseClass ownerClass)
			{
				this.ownerClass = ownerClass;

				ownerColumns = new List<HibernateColumn>();
				targetColumns = new List<HibernateColumn>();
				indexColumns = new List<HibernateColumn>();

				relationProperty = new HibernateRelationProperty(null);

				SpecificRelationMappings = new List<PendingComponent>();
			}
		}

		/// <summary>
		/// Root-level defaults that fill in what elements leave out. QualifyClassName uses
		/// defaultSchema as the package and defaultName as the class name when a name lacks them.
		/// </summary>
		private class MappingDefaults
		{
			public string defaultAssembly;
			public string defaultName;
			public string defaultSchema;

			// NHibernate's default-access, as Lazy below is its default-lazy.
			public HibernateAccessMode accessMode = HibernateAccessMode.Property;
			public HibernateRelationCascade cascade;

			public bool Lazy = true;
		}

		/// <summary>
		/// An inheritance read from a subclass element, kept until ApplyInheritanceKeys can look up
		/// the base class named by extendsName.
		/// </summary>
		private class InheritanceInfo
		{
			public string extendsName;
			public HibernateClass derivedClass;
			public InheritanceType inheritanceType;
			public List<HibernateColumn> keyColumns;
			public ErrorObject[] errorObjects;
			public string guid;

			public InheritanceInfo(InheritanceType inheritanceType)
			{
				this.inheritanceType = inheritanceType;
				keyColumns = new List<HibernateColumn>();
			}
		}

		/// <summary>
		/// Pairs a join table created for a class with the key columns that ApplyJoinTableKeys
		/// assigns later.
		/// </summary>
		private class JoinKeyHolder
		{
			public HibernateJoinTable joinTable;
			public List<HibernateColumn> keyColumns;

			public JoinKeyHolder(HibernateClass hibernateClass)
			{
				joinTable = new HibernateJoinTable(hibernateClass);
				keyColumns = new List<HibernateColumn>();
			}
		}

		/// <summary>
		/// Turns one pending relation into a HibernateAssociation and adds it to Model. A mapping
		/// that is already resolved returns at once, so calling this for every pending entry builds
		/// each association only once, even when both of its ends were listed.
		/// </summary>
		private void BuildRelation(PendingComponent relationMapping)
		{
			if (relationMapping.isResolved)
			{
				return;
			}

			// This is set before any lookup, so a mapping that throws below stays resolved and is
			// not tried again.
			relationMapping.isResolved = true;

			if (String.IsNullOrEmpty(relationMapping.relatedClassName))
			{
				throw new EDApplicationException(String.Format("Cannot detect class for property '{0}'.", relationMapping.relationProperty.Name));
			}

			// The related class is named by its full name (qualified with the mapping's namespace) or its own.
			RelationBuildContext match = new RelationBuildContext { Source = relationMapping, Serializer = this };
			// Only root classes, those without BaseInheritance, are candidates. Complex types are
			// searched only when no class matches, so a class wins over a complex type with the
			// same name.
			BaseClass relationClass = Model.Classes.FirstOrDefault(c => match.MatchesClass(c) && c.BaseInheritance == null);
			if (relationClass == null)
			{
				relationClass = Model.ComplexTypes.FirstOrDefault(match.MatchesComplexType);
			}
			if (relationClass == null)
			{
				throw new EDApplicationException(String.Format("Relation class '{0}' not found for property '{1}'.", relationMapping.relatedClassName, relationMapping.relationProperty.Name));
			}

			// The reverse side is the pending mapping owned by the related class that points back
			// at this owner's name. When one exists, both sides collapse into a single association
			// and the reverse side is marked resolved so it is not built a second time.
			// Of two associations between the same classes, the end not yet built that the designer saved with the same association is taken.
			PendingComponent reverseRelationMapping = pendingComponents.Find(r => !r.isResolved && r.ownerClass == relationClass && (r.relatedClassName == relationMapping.ownerClass.Name || r.relatedClassName == relationMapping.ownerClass.FullName) && (r.guid == null || r.guid == relationMapping.guid));

			// An indexed collection's index class must be a root class with exactly that Name; if
			// none is found, the method throws and names the property.
			if (relationMapping.indexClassName != null)
			{
				relationMapping.relationProperty.IndexType = (HibernateClass)Model.Classes.FirstOrDefault(c => c.Name == relationMapping.indexClassName && c.BaseInheritance == null);
				if (relationMapping.relationProperty.IndexType == null)
				{
					throw new EDApplicationException(String.Format("Index class '{0}' not found for property '{1}'.", relationMapping.indexClassName, relationMapping.relationProperty.Name));
				}
				relationMapping.relationProperty.SetIndexColumns(relationMapping.indexColumns);
			}

			HibernateRelationProperty currentRelationProperty;
			if(reverseRelationMapping != null)
			{
				reverseRelationMapping.isResolved = true;

				// Each non-component property inside the reverse end's component, searched
				// recursively, drops its references to the reverse mapping, which is now folded
				// into this association.
				if (reverseRelationMapping.manyToManyComponent != null)
				{
					ClearComplexTypeRefs(reverseRelationMapping.manyToManyComponent, reverseRelationMapping);
				}                    
				
				currentRelationProperty = reverseRelationMapping.relationProperty;
				if (reverseRelationMapping.indexClassName != null)
				{
					currentRelationProperty.IndexType = (HibernateClass)Model.Classes.FirstOrDefault(c => c.Name == reverseRelationMapping.indexClassName && c.BaseInheritance == null);
					if (currentRelationProperty.IndexType == null)
					{
						throw new EDApplicationException(String.Format("Index class '{0}' not found for property '{1}'.", reverseRelationMapping.indexClassName, currentRelationProperty.Name));
					}
					currentRelationProperty.SetIndexColumns(reverseRelationMapping.indexColumns);
				}

				// A one-to-one paired with a many-to-one becomes one-to-one on both sides. The
				// former many-to-one end is flagged Constrained and SeparateFK; for example,
				// one-to-one here with a many-to-one reverse sets both flags on the reverse
				// property.
				if (relationMapping.relationType == RelationType.OneToOne && reverseRelationMapping.relationType == RelationType.ManyToOne)
				{
					reverseRelationMapping.relationType = RelationType.OneToOne;
					currentRelationProperty.Constrained = true;
					currentRelationProperty.SeparateFK = true;
				}
				else if (reverseRelationMapping.relationType == RelationType.OneToOne && relationMapping.relationType == RelationType.ManyToOne)
				{
					relationMapping.relationType = RelationType.OneToOne;
					relationMapping.relationProperty.Constrained = true;
					relationMapping.relationProperty.SeparateFK = true;
				}
			}
			else
			{
				currentRelationProperty = CreateRelationProperty(relationMapping);
			}

			HibernateRelationProperty parentProperty;
			HibernateRelationProperty childProperty;
			string refParentProperty;
			string refChildProperty;
			BaseClass parentInternalRelationClass;
			BaseClass childInternalRelationClass;
			List<HibernateColumn> parentColumns;
			List<HibernateColumn> childColumns;

			// The related class becomes the parent for one-to-many, for one-to-one whose opposite
			// end is Constrained, and for an inverse many-to-many. In those cases the ends,
			// classes, column lists and ref names are all swapped; otherwise the owner is the
			// parent.
			if (relationMapping.relationType == RelationType.OneToMany || ((relationMapping.relationType == RelationType.OneToOne && currentRelationProperty.Constrained) ||
			    (relationMapping.relationType == RelationType.ManyToMany && relationMapping.relationProperty.Inverse)))
			{               
				parentProperty = currentRelationProperty;
				childProperty = relationMapping.relationProperty;

				parentInternalRelationClass = relationClass;
				childInternalRelationClass = relationMapping.ownerClass;

				if (reverseRelationMapping != null)
				{
					// The reverse mapping is owned by the related class, now the parent, so its
					// owner columns belong to the parent end.
					parentColumns = reverseRelationMapping.ownerColumns;
					childColumns = reverseRelationMapping.targetColumns;
				}
				else
				{
					parentColumns = relationMapping.targetColumns;
					childColumns = relationMapping.ownerColumns;
				}

				refParentProperty = relationMapping.childRefName;
				refChildProperty = relationMapping.parentRefName;				
			}
			else
			{
				parentProperty = relationMapping.relationProperty;
				childProperty = currentRelationProperty;

				parentInternalRelationClass = relationMapping.ownerClass;
				childInternalRelationClass = relationClass;

				parentColumns = relationMapping.ownerColumns;
				childColumns = relationMapping.targetColumns;

				refParentProperty = relationMapping.parentRefName;
				refChildProperty = relationMapping.childRefName;

				// When the owner is a complex type, one-to-one, many-to-many and a many-to-one
				// whose opposite end is not generated also swap, placing the complex type on the
				// child side. In this branch the reverse mapping's columns are never used.
				if (relationMapping.ownerClass is ComplexType)
				{
					if (relationMapping.relationType == RelationType.OneToOne ||
					    relationMapping.relationType == RelationType.ManyToMany ||
					    (relationMapping.relationType == RelationType.ManyToOne && !currentRelationProperty.Generate))
					{
						parentProperty = currentRelationProperty;
						childProperty = relationMapping.relationProperty;

						parentInternalRelationClass = relationClass;
						childInternalRelationClass = relationMapping.ownerClass;

						parentColumns = relationMapping.targetColumns;
						childColumns = relationMapping.ownerColumns;

						refParentProperty = relationMapping.childRefName;
						refChildProperty = relationMapping.parentRefName;
					}
				}
			}

			var relation = new HibernateAssociation(parentProperty, childProperty);
			relation.Table = relationMapping.tableName;
			relation.Schema = relationMapping.schemaName;
			relation.ManyToManyComponent = relationMapping.manyToManyComponent;
			// Each end's InternalRelationClass is set to the class of the opposite end.
			relation.Parent.InternalRelationClass = childInternalRelationClass;
			relation.Child.InternalRelationClass = parentInternalRelationClass;
			relation.Guid = relationMapping.guid;
			
			// Specific mappings stored on each component property, including those in nested
			// components, are moved from this pending mapping to the association.
			if (relationMapping.manyToManyComponent != null)
			{
				foreach (HibernateProperty property in relationMapping.manyToManyComponent.Properties)
				{
					PropertyMappingKey key = new PropertyMappingKey(null, relationMapping);
					
					MapComplexPropertyKeys(property, relationMapping, relation, key);
				}
			}

			// One-to-one ends receive neither the Update flag nor a property-ref here.
			if (relationMapping.relationType != RelationType.OneToOne)
			{
				if (!relationMapping.Update)
				{
					((HibernateRelationProperty)relation.Parent).Update = relationMapping.Update;
				}

				// The parent end's property-ref is looked up by name on the child-side class,
				// including inherited properties through AllProperties for a HibernateClass. The
				// first match wins, and no match leaves it unset.
				if(!String.IsNullOrEmpty(refParentProperty))
				{
					foreach (HibernateProperty property in (childInternalRelationClass is HibernateClass ? ((HibernateClass)childInternalRelationClass).AllProperties : childInternalRelationClass.Properties.ToList()))
					{
						if (property.Name == refParentProperty)
						{
							((HibernateRelationProperty)relation.Parent).PropertyRef = property;
							break;
						}
					}
				}

				if (!String.IsNullOrEmpty(refChildProperty))
				{
					foreach (HibernateProperty property in (parentInternalRelationClass is HibernateClass ? ((HibernateClass)parentInternalRelationClass).AllProperties : parentInternalRelationClass.Properties.ToList()))
					{
						if (property.Name == refChildProperty)
						{
							((HibernateRelationProperty)relation.Child).PropertyRef = property;
							break;
						}
					}
				}
			}

			// Columns set under an empty key act as the default mapping; the per-class overrides
			// below add their own keys.
			parentProperty.SetColumns(parentColumns, new PropertyMappingKey(null));
			childProperty.SetColumns(childColumns, new PropertyMappingKey(null));
			// The one end keys on its class's key (or its property-ref), as Database First gives it; a many-to-one
			// whose columns all take null keeps none, so the diagram draws that end 0..1 as before it was saved.
			if (parentProperty.Multiplicity == Multiplicity.One && parentProperty.RelationClass is Class && !(parentColumns.Count > 0 && parentColumns.All(c => c.NotNull == false)))
			{
				// Uses the property-ref when one is set, otherwise every primary-key property of
				// the root class.
				foreach (Property key in parentProperty.PropertyRef != null ? new Property[] { parentProperty.PropertyRef } : ((Class)parentProperty.RelationClass).RootClass.Properties.Where(p => p.PrimaryKey).ToArray())
					parentProperty.Properties.Add(key);
			}

			// Per-class overrides apply to a class reached through a component. The main mapping
			// joins them when its own key points to such a property.
			List<PendingComponent> mappings = new List<PendingComponent>();

			if(relationMapping.PropertyMappingKey != null && relationMapping.PropertyMappingKey.PropertyPath.Count > 0 && relationMapping.PropertyMappingKey.PropertyPath[0] is HibernateProperty)
			{
				mappings.Add(relationMapping);
			}

			mappings.AddRange(relationMapping.SpecificRelationMappings.Where(r => r.PropertyMappingKey.PropertyPath.Count > 0 && r.PropertyMappingKey.PropertyPath[0] is HibernateProperty));

			foreach(PendingComponent specificMapping in mappings)
			{
				// The first path element's ParentClass is the class the override applies to.
				HibernateClass propertyClass = (HibernateClass) ((HibernateProperty)specificMapping.PropertyMappingKey.PropertyPath[0]).ParentClass;

				switch (specificMapping.relationType)
				{
					// For collections, the override stores the table, schema and a property-ref
					// found on that class on the child end, while its target columns go to the
					// parent end.
					case RelationType.OneToMany:
					case RelationType.ManyToMany:
						HibernateRelationPropertyMappingObject parentValue= new HibernateRelationPropertyMappingObject();
						if (!String.IsNullOrEmpty(specificMapping.childRefName))
						{
							foreach (HibernateProperty property in propertyClass.AllProperties)
							{
								if (property.Name == specificMapping.childRefName)
								{
									parentValue.PropertyRef = property;
									break;
								}
							}
						}
						parentValue.Table = specificMapping.tableName;
						parentValue.Schema = specificMapping.schemaName;
						childProperty.RelationPropertyMapping.SetSource(specificMapping.PropertyMappingKey, propertyClass, parentValue);
						parentProperty.SetColumns(specificMapping.targetColumns, specificMapping.PropertyMappingKey);
						break;
					// One-to-one keeps its Constrained and SeparateFK flags; many-to-one records
					// an override with no values set. Both put owner columns on the child end.
					case RelationType.OneToOne:
						HibernateRelationPropertyMappingObject oneToOneMapping = new HibernateRelationPropertyMappingObject();
						oneToOneMapping.Constrained = specificMapping.relationProperty.Constrained;
						oneToOneMapping.SeparateFK = specificMapping.relationProperty.SeparateFK;
						childProperty.RelationPropertyMapping.SetSource(specificMapping.PropertyMappingKey, propertyClass, oneToOneMapping);
						childProperty.SetColumns(specificMapping.ownerColumns, specificMapping.PropertyMappingKey);
						break;
					case RelationType.ManyToOne:
						HibernateRelationPropertyMappingObject manyToOneMapping = new HibernateRelationPropertyMappingObject();
						childProperty.RelationPropertyMapping.SetSource(specificMapping.PropertyMappingKey, propertyClass, manyToOneMapping);
						childProperty.SetColumns(specificMapping.ownerColumns, specificMapping.PropertyMappingKey);
						break;
				}
			}

			// The association is added to the model only after every end, column set and specific
			// mapping is in place. The file keeps no association name: it takes a new association's ("Parent_Child").
			relation.Model = Model;
			relation.RefreshNewName();
			Model.AddAssociation(relation);
		}

		/// <summary>
		/// Walks nested component types depth-first and asks each leaf property's mapping to clear
		/// references to relationMapping. The recursion stops at properties that are not component
		/// types.
		/// </summary>
		private void ClearComplexTypeRefs(HibernateComplexType type, PendingComponent relationMapping)
		{
			foreach (HibernateProperty property in type.Properties)
			{
				if (property.IsComplexType)
				{
					ClearComplexTypeRefs((HibernateComplexType) property.Type, relationMapping);
				}
				else
				{
					property.PropertyMapping.ClearRefs(relationMapping);
				}
			}
		}

		/// <summary>
		/// Descends through nested component types, extending the key's path with each component
		/// property passed through. At each leaf, it re-registers the value stored under that key
		/// with the association as the path's first element.
		/// </summary>
		private void MapComplexPropertyKeys(HibernateProperty property, PendingComponent relationMapping, HibernateAssociation relation, PropertyMappingKey key)
		{
			HibernateComplexType type = property.Type as HibernateComplexType;

			if (type != null)
			{
				key = new PropertyMappingKey(key.PropertyPath, property);

				foreach (HibernateProperty subProperty in type.Properties)
				{
					MapComplexPropertyKeys(subProperty, relationMapping, relation, key);
				}

				return;
			}

			// A leaf with no value under this key is left as it is.
			PropertyMappingValue source = property.PropertyMapping.SpecificSource[key];

			if(source != null)
			{
				object[] keys = key.PropertyPath.ToArray();
				if(keys.Length > 0)
				{
					// Only the first path element changes, so the rest of the component path is
					// kept and the value is now keyed by the association instead of the pending
					// mapping.
					keys[0] = relation;
				}
				source.MappingKey = new PropertyMappingKey(keys);
				property.PropertyMapping.SpecificSource.Add(source);
			}
		}

		/// <summary>
		/// Builds the implied opposite end when the mapping file declares only one side. It is not
		/// generated, and its multiplicity mirrors this side: many-to-one and many-to-many give Many,
		/// any other type gives ZeroOne.
		/// </summary>
		private HibernateRelationProperty CreateRelationProperty(PendingComponent relationMapping)
		{
			var result = new HibernateRelationProperty(null);
			result.Generate = false;
			if(relationMapping.relationType == RelationType.ManyToOne || relationMapping.relationType == RelationType.ManyToMany)
			{
				result.Multiplicity = Multiplicity.Many;
			}
			else
			{
				result.Multiplicity = Multiplicity.ZeroOne;
			}

			return result;
		}

		/// <summary>
		/// Creates an inheritance for each recorded subclass, then sets key columns. Failures are
		/// logged under the node's errorObjects when ErrorLogEnabled and rethrown otherwise, and
		/// the list is emptied at the end so a later call starts fresh.
		/// </summary>
		private void ApplyInheritanceKeys()
		{
			// All inheritances are created first; key columns are assigned after that.
			Dictionary<HibernateInheritance, InheritanceInfo> inheritances = new Dictionary<HibernateInheritance, InheritanceInfo>();

			foreach (InheritanceInfo node in inheritanceInfos)
			{
				try
				{
					HibernateInheritance inheritance = CreateInheritance(node);
					inheritances.Add(inheritance, node);
				}
				catch (EDApplicationException exception)
				{
					// A failed node is skipped, so it never reaches the dictionary and gets no key
					// columns.
					if (ErrorLogEnabled)
					{
						errorLog[node.errorObjects].Messages.Add(exception.Message);
					}
					else
					{
						throw;
					}
				}
			}			

			foreach (KeyValuePair<HibernateInheritance, InheritanceInfo> pair in inheritances)
			{
				HibernateInheritance inheritance = pair.Key;
				InheritanceInfo node = pair.Value;
				// Only joined-subclass (TablePerType) inheritances receive key columns here. Other
				// types keep the columns they already have.
				if (inheritance.Type == InheritanceType.TablePerType)
				{
					inheritance.SetKeyColumns(node.keyColumns);
				}
			}

			inheritanceInfos.Clear();
		}

		/// <summary>
		/// Throws when extendsName is empty or names no root class; the base class is matched by
		/// its short Name only. The new inheritance takes the file's guid only when that guid is
		/// non-empty, and is added to Model before it is returned.
		/// </summary>
		private HibernateInheritance CreateInheritance(InheritanceInfo inheritanceInfo)
		{
			if(String.IsNullOrEmpty(inheritanceInfo.extendsName))
			{
				throw new EDApplicationException(String.Format("'extends' attribute is not set for '{0}' class.", inheritanceInfo.derivedClass.Name));
			}

			HibernateClass baseClass = (HibernateClass) Model.Classes.FirstOrDefault(c => c.Name == inheritanceInfo.extendsName && c.BaseInheritance == null);

			if(baseClass == null)
			{
				throw new EDApplicationException(String.Format("Base class '{0}' not found for '{1}' class.", inheritanceInfo.extendsName, inheritanceInfo.derivedClass.Name));
			}

			HibernateInheritance inheritance = new HibernateInheritance();
			inheritance.BaseClass = baseClass;
			inheritance.DerivedClass = inheritanceInfo.derivedClass;
			inheritance.Type = inheritanceInfo.inheritanceType;
			
			if(!String.IsNullOrEmpty(inheritanceInfo.guid))
			{
				inheritance.Guid = inheritanceInfo.guid;
			}

			Model.AddInheritance(inheritance);

			return inheritance;
		}

		/// <summary>
		/// Assigns each holder's collected key columns to its join table, then empties the list so
		/// the holders are applied once.
		/// </summary>
		private void ApplyJoinTableKeys()
		{
			foreach (JoinKeyHolder node in joinTableInfos)
			{
				node.joinTable.SetKeyColumns(node.keyColumns);
			}

			joinTableInfos.Clear();
		}

		/// <summary>
		/// Removes every '+', so "Outer+Inner" becomes "OuterInner"; null passes through unchanged.
		/// </summary>
		private string StripPlusSign(string s)
		{
			if (s == null)
			{
				return null;
			}

			return s.Replace("+", "");
		}

		/// <summary>
		/// Splits the name with ParseClassName, fills a missing package from defaultSchema and a
		/// missing class name from defaultName, then rejoins the parts with GetFullName. Null or
		/// empty input gives null.
		/// </summary>
		private string QualifyClassName(string s)
		{
			if (string.IsNullOrEmpty(s))
			{
				return null;
			}

			string schemaName;
			string packageName;
			string className;

			BaseClass.ParseClassName(s, out schemaName, out packageName, out className);

			if (string.IsNullOrEmpty(packageName))
			{
				packageName = mappingDefaults.defaultSchema;
			}

			if (string.IsNullOrEmpty(className))
			{
				className = mappingDefaults.defaultName;
			}

			return BaseClass.GetFullName(schemaName, packageName, className);
		}

		/// <summary>
		/// A null or empty schema falls back to the model's DefaultSchema.
		/// </summary>
		private string ResolveSchema(string schemaName)
		{
			if (string.IsNullOrEmpty(schemaName))
			{
				return Model.DefaultSchema;
			}
			return schemaName;
		}

		/// <summary>
		/// Compares names position by position with case-sensitive ordinal equality, so the same
		/// names in another order count as different. Lists of unequal length differ at once.
		/// </summary>
		private static bool SameColumnNames(IList<HibernateColumn> columns1, IList<HibernateColumn> columns2)
		{
			if (columns1.Count != columns2.Count)
			{
				return false;
			}
			for (int i = 0; i < columns1.Count; i++)
			{
				if (columns1[i].Name != columns2[i].Name)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Drops hyphens and parses case-insensitively, so "all-delete-orphan" would match a member
		/// named AllDeleteOrphan. An unknown name makes Enum.Parse throw ArgumentException.
		/// </summary>
		private static T ParseEnum<T>(string s)
		{
			s = s.Replace("-", "");
			return (T)Enum.Parse(typeof(T), s, true);
		}

		/// <summary>
		/// Keeps only the text before the first dot, so "field.camelcase" parses as "field"; a
		/// value with no dot is parsed whole.
		/// </summary>
		private static HibernateAccessMode ParseAccessMode(string s)
		{
			int dotPos = s.IndexOf('.');
			if(dotPos >= 0)
			{
				s = s.Substring(0, dotPos);
			}
			return ParseEnum<HibernateAccessMode>(s);
		}

		/// <summary>
		/// Enum types declared in the model take precedence over built-in Hibernate types. When
		/// neither matches, the raw string is returned unchanged and isNullable is set by TryParse.
		/// </summary>
		private object ResolveType(string s, out bool isNullable)
		{
			if (!string.IsNullOrEmpty(s))
			{
				// The name has '+' removed and is qualified with the mapping defaults before it is
				// compared with each enum's FullName.
				string fullName = QualifyClassName(StripPlusSign(s));
				EnumType hibernateEnumType = Model.EnumTypes.FirstOrDefault(c => c.FullName == fullName);

				if (hibernateEnumType != null)
				{
					isNullable = false;
					return hibernateEnumType;
				}
			}

			HibernateType hibernateType;
			// A null or empty s skips the enum search and goes straight to TryParse.
			if (HibernateTypes.TryParse(s, out hibernateType, out isNullable))
			{
				return hibernateType;
			}
         
		   return s;
		}

		/// <summary>
		/// Calls action once for each attribute of the current element, with the reader positioned
		/// on that attribute. A failing attribute is logged with its name and value under
		/// errorStack when ErrorLogEnabled, and reading continues with the next; otherwise the
		/// exception is rethrown.
		/// </summary>
		protected void ReadAttributes(XmlReader reader, ModelSerializerBase.ReadAttributesAction action)
		{
			if (!reader.HasAttributes)
			{
				return;
			}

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
						errorLog[errorStack].Messages.Add(String.Format("Invalid value '{0}' for attribute {1}.", reader.Value, reader.Name));
					}
					else
					{
						throw;
					}
				}
			}
			
			// Returns the reader to the owning element so the caller can go on to read its
			// content.
			reader.MoveToElement();
		}

		/// <summary>
		/// Calls action for each direct child element of the current element, skips deeper
		/// descendants, and returns on an end tag with the element's name. An empty or non-element
		/// node returns at once without reading anything.
		/// </summary>
		protected void ReadNestedNodes(XmlReader reader, ModelSerializerBase.ReadAttributesAction action)
		{
			reader.MoveToElement();
			if (reader.IsEmptyElement || reader.NodeType != XmlNodeType.Element)
			{
				return;
			}
			// Direct children sit one level below the element; for example, an element at depth 1
			// passes only its depth-2 children to action.
			int parentDepth = reader.Depth + 1;
			string parentName = reader.Name;

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.Depth == parentDepth)
						{
							try
							{
								action();
							}
							catch (Exception exception)
							{
								if (ErrorLogEnabled)
								{
									errorLog[errorStack].Messages.Add(exception.Message);
								}
								else
								{
									throw;
								}
							}
						}
						break;
					case XmlNodeType.EndElement:
						if (reader.Name == parentName)
						{
							return;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Writes a hibernate-configuration document with a single session-factory. Dialect and
		/// driver come from the model's configuration settings, and when those are empty they are
		/// derived from the vendor; an empty result omits that property. With no vendor, no
		/// dialect, driver or connection string is written.
		/// </summary>
		public string GetXmlConfigurationText(bool withProxyFactory)
		{
			var result = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(result))
			{
				writer.WriteStartDocument();
				writer.WriteStartElement("hibernate-configuration", "urn:nhibernate-configuration-2.2");
				writer.WriteStartElement("session-factory");
				
				Vendor vendor = Services.GetVendor(Model);

				if (vendor != null)
				{
					string dialectClass = ((HibernateModelSettings) Model.Settings).ConfigurationSettings.DialectClass;
					if (string.IsNullOrEmpty(dialectClass))
					{
						// The connection's earlier state is recorded so that a connection opened
						// here is closed again while one that was already open stays open. The
						// finally block runs even when GetDialectClass throws for an unlisted
						// server type.
						bool isOpen = vendor.Connection.State == ConnectionState.Open;

						try
						{
							vendor.Open();

							dialectClass = GetDialectClass(vendor.ServerType, vendor.ServerVersion);
						} finally {
							if (!isOpen) {
								vendor.Close();
							}
						}
					}
					if (dialectClass != "")
					{
						WriteProperty(writer, "dialect", dialectClass);
					}
					
					string driverClass = ((HibernateModelSettings) Model.Settings).ConfigurationSettings.DriverClass;
					if (string.IsNullOrEmpty(driverClass))
					{
						// GetDriverClass returns an empty string for providers that need no driver
						// property, which drops the property below.
						driverClass = GetDriverClass(vendor);
					}

					if(driverClass != "")
					{
						WriteProperty(writer, "connection.driver_class", driverClass);
					}

					if (Model.Connection != null)
					{
						WriteProperty(writer, "connection.connection_string", Model.Connection.ConnectionString);
					}
				}

				// An explicit proxy factory setting wins; only when none is set does
				// withProxyFactory add a default factory. A setting value missing from the switch
				// writes nothing.
				HibernateConfigurationProxyFactory? proxyFactory = ((HibernateModelSettings) Model.Settings).ConfigurationSettings.ProxyFactory;
				if(proxyFactory != null)
				{
					switch (((HibernateModelSettings) Model.Settings).ConfigurationSettings.ProxyFactory)
					{
						case HibernateConfigurationProxyFactory.LinFu:
							WriteProperty(writer, "proxyfactory.factory_class", "NHibernate.ByteCode.LinFu.ProxyFactoryFactory, NHibernate.ByteCode.LinFu");
							break;
						case HibernateConfigurationProxyFactory.Spring:
							WriteProperty(writer, "proxyfactory.factory_class", "NHibernate.ByteCode.Spring.ProxyFactoryFactory, NHibernate.ByteCode.Spring");
							break;
						case HibernateConfigurationProxyFactory.DynamicProxy:
							WriteProperty(writer, "proxyfactory.factory_class", "NHibernate.ByteCode.Castle.ProxyFactoryFactory, NHibernate.ByteCode.Castle");
							break;
					}
				}
				else if(withProxyFactory)
				{
					WriteProperty(writer, "proxyfactory.factory_class", "NHibernate.ByteCode.LinFu.ProxyFactoryFactory, NHibernate.ByteCode.LinFu");
				}

				// These two properties are written whatever the settings and vendor are.
				WriteProperty(writer, "show_sql", "true");
				WriteProperty(writer, "hbm2ddl.keywords", "none");

				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			return result.ToString();
		}

		/// <summary>
		/// Writes one property element with a name attribute and the value as its text.
		/// </summary>
		private void WriteProperty(XmlWriter writer, string name, string value)
		{
			writer.WriteStartElement("property");
			writer.WriteAttributeString("name", name);
			writer.WriteValue(value);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Chooses a dialect by server type and, for some servers, by version thresholds; for
		/// example, ServerType.SQLServer with Major 10 passes the &gt;= 9 test and gets
		/// MsSql2005Dialect. An unlisted server type throws ArgumentException, which reaches the
		/// caller of GetXmlConfigurationText.
		/// </summary>
		private string GetDialectClass(ServerType serverType, Version version)
		{
			switch (serverType)
			{
				case ServerType.MySql:
					if(version.Major >= 5)
						return "NHibernate.Dialect.MySQL5Dialect";
					else
						return "NHibernate.Dialect.MySQLDialect";
				case ServerType.Oracle:
					if (version.Major >= 10)
						return "NHibernate.Dialect.Oracle10gDialect";
					else if (version.Major >= 9)
						return "NHibernate.Dialect.Oracle9iDialect";
					else
						return "NHibernate.Dialect.Oracle8iDialect";
				case ServerType.PostgreSql:
					if (version.MajorRevision >= 2050)
						return "NHibernate.Dialect.PostgreSQL82Dialect";
					else if (version.MajorRevision >= 2049)
						return "NHibernate.Dialect.PostgreSQL81Dialect";
					else
						return "NHibernate.Dialect.PostgreSQLDialect";
				case ServerType.SQLite:
					return "NHibernate.Dialect.SQLiteDialect";
				case ServerType.SQLServer:
					if (version.Major >= 9)
						return "NHibernate.Dialect.MsSql2005Dialect";
					else if (version.Major >= 8)
						return "NHibernate.Dialect.MsSql2000Dialect";
					else
						return "NHibernate.Dialect.MsSql7Dialect";
				case ServerType.SQLServerCE:
					return "NHibernate.Dialect.MsSqlCeDialect";
				case ServerType.Firebird:
					return "NHibernate.Dialect.FirebirdDialect";
				case ServerType.DB2:
					return "NHibernate.Dialect.DB2Dialect";
				default:
					throw new ArgumentException();
			}
		}
		
		/// <summary>
		/// Maps the provider's invariant name to an NHibernate driver class. The first group gets a
		/// driver class qualified with ReplaceAssembly, three providers return an empty string so
		/// no driver property is written, and any other name throws ArgumentException.
		/// </summary>
		private string GetDriverClass(Vendor vendor)
		{
			switch(vendor.InvariantName)
			{
				case "Devart.Data.MySql":
				case "Devart.Data.Oracle":
				case "Devart.Data.PostgreSql":
				case "Devart.Data.SQLite":
				case "Devart.Data.DB2":
					return "NHibernate.Driver.DevartDriver, " + ReplaceAssembly;
				case "System.Data.SqlClient":
				case "System.Data.SqlServerCe.3.5":
				case "System.Data.SqlServerCe.4.0":
					return "";
				case "System.Data.OracleClient":
					return "NHibernate.Driver.OracleClientDriver";
				case "Oracle.DataAccess.Client":
					return "NHibernate.Driver.OracleDataClientDriver";
				case "Oracle.ManagedDataAccess.Client":
					return "NHibernate.Driver.OracleManagedDataClientDriver";
				case "MySql.Data.MySqlClient":
					return "NHibernate.Driver.MySqlDataDriver";
				case "Npgsql":
					return "NHibernate.Driver.NpgsqlDriver";
				case "System.Data.SQLite":
					return "NHibernate.Driver.SQLite20Driver";
				case "FirebirdSql.Data.FirebirdClient":
					return "NHibernate.Driver.FirebirdClientDriver";
				case "IBM.Data.DB2":
					return "NHibernate.Driver.DB2Driver";
				default:
					throw new ArgumentException();
			}
		}
	}
}
