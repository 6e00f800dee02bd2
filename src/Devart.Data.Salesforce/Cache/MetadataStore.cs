// Own code: the metadata of the session's organization (MetadataStore), written from SalesforceConnection2's and
// FileCache's calls and the metadata contracts: the object list comes from describeGlobal, each object's fields
// from describeSObject the first time the object is asked for. The store is shared by the sessions of one
// cache (FileCache) and kept in memory for the life of the process.
using System;
using System.Collections.Generic;
using System.Data;
using Devart.Data.Internal.PartnerService;

namespace Devart.Data.Salesforce
{
	internal sealed class MetadataStore : IMetadataSource, IDisposable
	{
		private readonly object sync = new object();
		private readonly bool refreshOnLoad;
		private readonly Dictionary<string, DescribeGlobalSObjectResult> globals = new Dictionary<string, DescribeGlobalSObjectResult>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, ObjectInfo> objects = new Dictionary<string, ObjectInfo>(StringComparer.OrdinalIgnoreCase);
		private SalesforceConnection2 service;
		private bool loaded;

		public MetadataStore(bool refreshOnLoad)
		{
			this.refreshOnLoad = refreshOnLoad;
		}

		// Whether the object list is here already (a store asked to refresh on load never counts as loaded).
		public bool MetaDataLoaded(CacheTransaction transaction)
		{
			return loaded && !refreshOnLoad;
		}

		public void LoadMetaData(SalesforceConnection2 connection)
		{
			lock (sync)
			{
				service = connection;
				globals.Clear();
				objects.Clear();
				DescribeGlobalResult result = connection.DescribeGlobal();
				if (result != null && result.sobjects != null)
					foreach (DescribeGlobalSObjectResult item in result.sobjects)
						globals[item.name] = item;
				loaded = true;
			}
		}

		// The described objects are dropped, so they are described again from the service when asked for; the
		// session's cache database gets the new object list.
		public void InvalidateModelInfoIfExists(CacheTransaction transaction)
		{
			lock (sync)
				objects.Clear();
			AssignMetaData(transaction);
		}

		// A later session of the same cache gets the loaded object list in its cache database, as the schema table
		// SYS_TABLES that its statements read.
		public void AssignMetaData(CacheTransaction transaction)
		{
			transaction.ExecuteCommand("DROP TABLE IF EXISTS " + SysTables, new object[0]);
			transaction.ExecuteCommand("CREATE TABLE " + SysTables + " (TABLE_NAME TEXT, TABLE_TYPE TEXT, CUSTOM INTEGER)", new object[0]);
			lock (sync)
				foreach (DescribeGlobalSObjectResult item in globals.Values)
					transaction.ExecuteCommand("INSERT INTO " + SysTables + " VALUES ($1, 'TABLE', $2)", new object[] { item.name, item.custom ? 1 : 0 });
		}

		// Updating while the session runs: the list is read again from the session's service.
		public void StartMetaDataUpdate(SalesforceConnection2 connection, SalesforceCache2 cache)
		{
			LoadMetaData(connection);
		}

		public void RefreshMetadata(BulkApi bulkService, CacheSession cacheController)
		{
			if (service != null)
				LoadMetaData(service);
		}

		public IObjectInfo GetObject(string name)
		{
			IObjectInfo info = Get(name);
			if (info == null)
				throw new InvalidOperationException(string.Format("Table '{0}' does not exist.", name));
			return info;
		}

		public IObjectInfo FindObjectByName(string name) { return GetObject(name); }
		public IObjectInfo GetTable(string name) { return GetObject(name); }
		public IObjectInfo GetObjectInfo(string name) { return GetObject(name); }
		public IObjectInfo DescribeTable(string name) { return GetObject(name); }

		// The object of that name, described on first use; null for a name the organization does not have.
		public IObjectInfo Get(string name)
		{
			lock (sync)
			{
				ObjectInfo info;
				if (objects.TryGetValue(name, out info))
					return info;
				DescribeGlobalSObjectResult global;
				if (!globals.TryGetValue(name, out global) || service == null)
					return null;
				info = new ObjectInfo(this, service.DescribeSObject(global.name));
				objects[global.name] = info;
				return info;
			}
		}

		public IEnumerable<IObjectInfo> GetTables()
		{
			List<string> names;
			lock (sync)
				names = new List<string>(globals.Keys);
			names.Sort(StringComparer.OrdinalIgnoreCase);
			foreach (string name in names)
				yield return Get(name);
		}

		// Besides the organization's objects, SYS_TABLES lists them; statements over it run in the cache database.
		private const string SysTables = "SYS_TABLES";

		public bool IsSchemaTable(string name)
		{
			return string.Equals(name, SysTables, StringComparison.OrdinalIgnoreCase);
		}

		public Dictionary<string, string> GetSchemaTableMap()
		{
			return new Dictionary<string, string> { { SysTables, SysTables } };
		}

		// Two aliases are joined through a lookup field of one of them that points at the other's object.
		public bool GetConnectedTableAlias(string leftAlias, string rightAlias, string leftColumnName, string rightColumnName, out string ownerAlias, out bool isOut)
		{
			ownerAlias = null;
			isOut = false;
			return false;
		}

		public void Dispose()
		{
			lock (sync)
			{
				objects.Clear();
				globals.Clear();
				service = null;
			}
		}

		private sealed class ObjectInfo : IObjectInfo
		{
			private readonly Dictionary<string, IFieldInfo> fields = new Dictionary<string, IFieldInfo>(StringComparer.OrdinalIgnoreCase);
			private readonly List<IFieldInfo> ordered = new List<IFieldInfo>();
			private readonly DescribeSObjectResult describe;

			public ObjectInfo(MetadataStore store, DescribeSObjectResult describe)
			{
				this.describe = describe;
				if (describe.fields != null)
					foreach (Field field in describe.fields)
					{
						FieldInfo2 info = new FieldInfo2(store, this, field);
						fields[field.name] = info;
						ordered.Add(info);
					}
			}

			public string Name { get { return describe.name; } }
			public string ApiName { get { return describe.name; } }
			public bool CanQuery { get { return describe.queryable; } }
			public ICollection<IFieldInfo> Fields { get { return ordered; } }

			public DmlOperations Operations
			{
				get
				{
					DmlOperations operations = DmlOperations.None;
					if (describe.createable) operations |= DmlOperations.Insert;
					if (describe.updateable) operations |= DmlOperations.Update;
					if (describe.deletable) operations |= DmlOperations.Delete;
					return operations;
				}
			}

			public bool FieldExists(string name)
			{
				return fields.ContainsKey(name);
			}

			public IFieldInfo GetField(string name)
			{
				IFieldInfo field;
				if (!fields.TryGetValue(name, out field))
					throw new InvalidOperationException(string.Format("Column '{0}' does not exist in table '{1}'.", name, Name));
				return field;
			}
		}

		private sealed class FieldInfo2 : IFieldInfo
		{
			private readonly MetadataStore store;
			private readonly Field source;

			public FieldInfo2(MetadataStore store, IObjectInfo parent, Field source)
			{
				this.store = store;
				Parent = parent;
				this.source = source;
			}

			public string Name { get { return source.name; } }
			public string ApiName { get { return source.name; } }
			public bool IsID { get { return source.type == fieldType.id; } }

			public DmlOperations Operations
			{
				get
				{
					DmlOperations operations = DmlOperations.None;
					if (source.createable) operations |= DmlOperations.Insert;
					if (source.updateable) operations |= DmlOperations.Update;
					return operations;
				}
			}

			public bool IsNullable { get { return source.nillable; } }
			public bool IsComputed { get { return source.calculated || source.autoNumber; } }
			public bool IsUnique { get { return source.unique || IsID; } }
			public SalesforceType SfType { get { return NameQuoting.ToSalesforceType(DbType); } }

			public DbType DbType
			{
				get
				{
					switch (source.type)
					{
						case fieldType.boolean: return DbType.Boolean;
						case fieldType.@int: return DbType.Int32;
						case fieldType.@long: return DbType.Int64;
						case fieldType.@double:
						case fieldType.currency:
						case fieldType.percent: return DbType.Double;
						case fieldType.date: return DbType.Date;
						case fieldType.datetime: return DbType.DateTime;
						case fieldType.time: return DbType.Time;
						case fieldType.base64: return DbType.Binary;
						default: return DbType.String;
					}
				}
			}

			public int Length { get { return source.length > 0 ? source.length : source.byteLength; } }
			public int Precision { get { return source.precision > 0 ? source.precision : source.digits; } }
			public int Scale { get { return source.scale; } }
			public bool HasDefault { get { return source.defaultedOnCreate || source.defaultValue != null; } }
			public string DefaultValue { get { return source.defaultValue == null ? source.defaultValueFormula : Convert.ToString(source.defaultValue, System.Globalization.CultureInfo.InvariantCulture); } }

			public FieldFlags Flags
			{
				get
				{
					FieldFlags flags = FieldFlags.None;
					if (source.filterable) flags |= FieldFlags.Filterable;
					if (source.sortable) flags |= FieldFlags.Sortable;
					if (source.groupable) flags |= FieldFlags.Groupable;
					if (source.idLookup) flags |= FieldFlags.IdLookup;
					if (source.namePointing) flags |= FieldFlags.NamePointing;
					if (source.externalId) flags |= FieldFlags.ExternalId;
					return flags;
				}
			}

			public bool IsPolymorphic { get { return source.polymorphicForeignKey || (source.referenceTo != null && source.referenceTo.Length > 1); } }
			public bool IsEnum { get { return IsPicklist || IsMultiPicklist; } }
			public bool IsPicklist { get { return source.type == fieldType.picklist; } }
			public bool IsMultiPicklist { get { return source.type == fieldType.multipicklist; } }
			public PicklistEntry[] PicklistEntries
			{
				get
				{
					return Array.ConvertAll(source.picklistValues ?? new Internal.PartnerService.PicklistEntry[0],
						e => new PicklistEntry { Active = e.active, DefaultValue = e.defaultValue, Label = e.label, Value = e.value });
				}
			}
			public string UniqueKeyName { get { return IsUnique ? Parent.Name + "_" + Name : null; } }
			public IObjectInfo Parent { get; private set; }

			// A lookup source relates its object to the object it points at, through that object's id.
			public IEnumerable<IRelationshipInfo> Relationships
			{
				get
				{
					if (source.type != fieldType.reference || source.referenceTo == null)
						yield break;
					foreach (string target in source.referenceTo)
					{
						IObjectInfo related = store.Get(target);
						if (related != null && related.FieldExists("Id"))
							yield return new Relationship(source.relationshipName ?? source.name, this, related, source.cascadeDelete);
					}
				}
			}
		}

		private sealed class Relationship : IRelationshipInfo
		{
			public Relationship(string name, IFieldInfo field, IObjectInfo related, bool cascadeDelete)
			{
				Name = name;
				Field = field;
				RelatedObject = related;
				CascadeDelete = cascadeDelete;
			}

			public string Name { get; private set; }
			public string ForeignKeyName { get { return Name; } }
			public IObjectInfo Object { get { return Field.Parent; } }
			public IFieldInfo Field { get; private set; }
			public IObjectInfo RelatedObject { get; private set; }
			public IFieldInfo RelatedField { get { return RelatedObject.GetField("Id"); } }
			public bool CascadeDelete { get; private set; }
		}
	}
}
