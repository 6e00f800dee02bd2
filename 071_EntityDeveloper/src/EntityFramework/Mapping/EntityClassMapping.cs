/*
 * Extends the class-to-table mapping of entity classes so that table-per-hierarchy subclasses are
 * taken into account: looking up or unmapping a column also searches derived classes' table
 * mappings on the same table. It also gives the default table mapping, collects key column
 * mappings inherited from base types, and holds a serialized query view string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EntityFramework.Mapping
{
	#region EntityClassMapping
	[DataContract(Name = "EntityClassMapping")]
	public class EntityClassMapping : ClassMapping
	{
		#region Constructors

		public EntityClassMapping(EntityClass mappingClass)
			: base(mappingClass)
		{
			// The query view starts as an empty string rather than null.
			this.queryView = string.Empty;
		}

		#endregion

		#region ClassMapping overrides

		/// <summary>
		/// If the base lookup fails and every derived inheritance is TPH, a column mapped by a
		/// derived class on the same table still resolves, provided its property is in this class's
		/// Properties. All returns true when there are no derived inheritances, so the search runs
		/// in that case too.
		/// </summary>
		internal override Property FindProperty(StorageColumn column)
		{
			Property property = base.FindProperty(column);
			if (property == null)
			{
				// check, to be sure, derived types
				if (MappingClass.DerivedInheritances.All(delegate(Inheritance item) { return item.Type == InheritanceType.TPH; }))
				{
					foreach (Class cl in MappingClass.DerivedClasses)
					{
						foreach (TableMapping tableMapping in ((EntityClass)cl).ClassMapping.TableMappings)
						{
							if (tableMapping.Table.Source == column.Table)
							{
								foreach (ColumnMapping columnMapping in tableMapping.ColumnMappings)
								{
									if (columnMapping.Column == column && MappingClass.Properties.Contains(columnMapping.Property))
										return columnMapping.Property;
								}
							}
						}
					}
				}
			}
			return property;
		}

		internal override void RemoveColumnMapping(StorageColumn column)
		{
			base.RemoveColumnMapping(column);
			// update mappings in derived classes
			if (MappingClass.DerivedInheritances.All(delegate(Inheritance item) { return item.Type == InheritanceType.TPH; }))
			{
				// Only the first matching column mapping across all derived classes is removed;
				// the method returns right after it.
				foreach (Class cl in MappingClass.DerivedClasses)
				{
					foreach (TableMapping tableMapping in ((EntityClass)cl).ClassMapping.TableMappings)
					{
						if (tableMapping.Table.Source == column.Table && tableMapping.ColumnMappings.Count > 0)
						{
							for (int j = 0; j < tableMapping.ColumnMappings.Count; j++)
							{
								if (tableMapping.ColumnMappings[j].Column == column)
								{
									tableMapping.ColumnMappings.RemoveAt(j);
									return;
								}
							}
						}
					}
				}
			}
		}

		#endregion

		public new EntityClass MappingClass
		{
			get { return (EntityClass)base.MappingClass; }
			set { base.MappingClass = value; }
		}

		public StorageEntity GetDefaultStorageEntity()
		{
			EntityTableMapping tableMapping = GetDefaultTableMapping();
			if (tableMapping != null)
				return tableMapping.StorageEntity;
			return null;
		}

		public EntityTableMapping GetDefaultTableMapping()
		{
			// The first table mapping is taken as the default; the result is null when there are
			// none.
			return (EntityTableMapping)TableMappings.FirstOrDefault();
		}

		/// <summary>
		/// Returns a collection of inherited key properties of the client entity.
		/// </summary>
		public Dictionary<TableMapping, Collection<ColumnMapping>> BaseEntityKeyPropertyMappings
		{
			get
			{
				// A new dictionary is built on each read. The loop walks from the direct base type
				// up the chain and, for every key property of each ancestor, groups that
				// ancestor's column mappings of it by table mapping.
				Dictionary<TableMapping, Collection<ColumnMapping>> keyProperties = new Dictionary<TableMapping, Collection<ColumnMapping>>();
				EntityClass procClass = MappingClass.BaseType;
				while (procClass != null)
				{
					foreach (EntityProperty prop in procClass.EntityKey)
					{
						foreach (EntityTableMapping mapping in procClass.ClassMapping.TableMappings)
						{
							foreach (ColumnMapping binding in mapping.ColumnMappings)
							{
								if (binding.Property == prop)
								{
									if (!keyProperties.ContainsKey(mapping))
										keyProperties.Add(mapping, new Collection<ColumnMapping>());
									keyProperties[mapping].Add(binding);
								}
							}
						}
					}
					procClass = procClass.BaseType;
				}
				return keyProperties;
			}
		}

		[DataMember]
		string queryView;

		public string QueryView
		{
			get { return queryView; }
			set
			{
				if (queryView != value)
				{
					this.SendPropertyChanging("QueryView");
					queryView = value;
					this.SendPropertyChanged("QueryView");
				}
			}
		}
	} 
	#endregion
}
