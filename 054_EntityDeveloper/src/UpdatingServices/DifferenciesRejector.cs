/*
 * Walks a database difference tree from schemas down to tables, columns, keys, procedures,
 * packages and parameters, giving subclasses hooks to reject parts of it. After each level,
 * differences left empty move from the changed list to the unchanged list. Before a schema's
 * tables are visited, matching added and dropped non-view tables are paired, and each pair becomes
 * one changed-table difference. Visit must run first, because it sets Model and CurrentVendor,
 * which TargetServer reads. A base converter also builds a DbDataSource of schemas and packages;
 * Convert stores its inputs before calling InternalConvert.
 */
namespace EntityDeveloper.UpdatingServices
{
	using System.Linq;
	using EntityDeveloper;

	public abstract class DifferenciesRejector : DifferenciesVisitor
	{
		public virtual void Visit(DbDatabaseDifference databaseDiff, ContextModel model, ModelToDbObjectConverterBase converter, bool isDatabaseSource = false)
		{
			if (databaseDiff == null)
				throw new System.ArgumentNullException("databaseDiff");

			// Runs before any visiting so that TargetServer, used during rename pairing, has a
			// vendor to read from.
			InitRejector(model);

			VisitDatasourceDifference(databaseDiff);
		}

		protected virtual void InitRejector(ContextModel model)
		{
			if (model == null)
				throw new System.ArgumentNullException("model");

			this.Model = model;
			this.CurrentVendor = EntityDeveloper.Services.GetVendor(model);
		}

		protected ContextModel Model
		{
			get;
			private set;
		}

		protected Vendor CurrentVendor
		{
			get;
			private set;
		}

		protected ServerInfoBase TargetServer
		{
			get
			{
				return this.CurrentVendor.ServerInfo;
			}
		}

		/// <summary>
		/// Schemas are visited before the cleanup so that a schema emptied by rejections in its
		/// children is also moved to the unchanged list.
		/// </summary>
		protected internal override void VisitDatasourceDifference(DbDatabaseDifference databaseDiff)
		{
			foreach (DbSchemaDifference schemaDiff in databaseDiff.Schemas.ChangedObjects)
				VisitSchemaDifference(schemaDiff);

			ProcessEmptyDifferences(databaseDiff.Schemas);
		}

		protected internal override void VisitSchemaDifference(DbSchemaDifference schemaDiff)
		{
			// Rename pairing runs before the table loop, so the changed-table differences it adds
			// are visited and cleaned up like the others.
			RenameDifferencesTransformer renameTransformer = new RenameDifferencesTransformer();
			renameTransformer.ProcessRenamedTables(schemaDiff, this.TargetServer);

			foreach (DbTableBaseDifference tableDiff in schemaDiff.TablesAndViews.ChangedObjects)
				VisitTableBaseDifference(tableDiff);
			foreach (DbProcedureBaseDifference procDiff in schemaDiff.ProceduresAndFunctions.ChangedObjects)
				VisitProcedureBaseDifference(procDiff);
			foreach (DbPackageDifference packageDiff in schemaDiff.Packages.ChangedObjects)
				VisitPackageDifference(packageDiff);

			ProcessEmptyDifferences(schemaDiff.TablesAndViews);
			ProcessEmptyDifferences(schemaDiff.ProceduresAndFunctions);
			ProcessEmptyDifferences(schemaDiff.Packages);
		}

		protected internal override void VisitTableBaseDifference(DbTableBaseDifference tableDiff)
		{
			VisitColumnDifferenceTree(tableDiff.Columns);

			// Only dropped primary keys are filtered here, through the PrimaryKeyRejected hook.
			VisitPrimaryKeyDifferenceTree(tableDiff.PrimaryKey, tableDiff);

			VisitUniqueKeyDifferenceTree(tableDiff.UniqueKeys);
			VisitForeignKeyDifferenceTree(tableDiff.ForeignKeys);
		}

		protected internal override void VisitForeignKeyDifferenceTree(DbForeignKeyDifferenceTree obj)
		{
			// The base visitor handles the children; afterwards, foreign-key differences left
			// empty are moved.
			base.VisitForeignKeyDifferenceTree(obj);
			ProcessEmptyDifferences(obj);
		}

		protected internal override void VisitColumnDifferenceTree(DbColumnDifferenceTree columnDiffTree)
		{
			foreach (DbColumnDifference columnDiff in columnDiffTree.ChangedObjects)
				VisitColumnDifference(columnDiff);

			ProcessEmptyDifferences(columnDiffTree);
		}

		protected internal override void VisitPackageDifference(DbPackageDifference packageDiffTree)
		{
			VisitProcedureBaseDifferenceTree(packageDiffTree.ProceduresAndFunctions);
			// Package procedures are visited through the base tree method, then empty ones are
			// moved.
			ProcessEmptyDifferences(packageDiffTree.ProceduresAndFunctions);
		}

		protected internal override void VisitParameterDifferenceTree(DbProcedureParameterDifferenceTree parameterDiffTree)
		{
			foreach (DbProcedureParameterDifference parameterDiff in parameterDiffTree.ChangedObjects)
				VisitParameterDifference(parameterDiff);

			ProcessEmptyDifferences(parameterDiffTree);
		}

		protected void ProcessEmptyDifferences(IDifferenceTree differenceTree)
		{
			// Walks backwards so RemoveAt does not shift entries not yet checked; with three
			// entries where 0 and 2 are empty, index 2 goes first, then 0, and index 1 stays.
			for (int i = differenceTree.ChangedObjects.Count - 1; i >= 0; i--)
			{
				var changedDiff = (IDifference)differenceTree.ChangedObjects[i];
				if (changedDiff.Empty)
				{
					differenceTree.ChangedObjects.RemoveAt(i);
					differenceTree.UnchangedObjects.Add(changedDiff);
				}
			}
		}

		private void VisitPrimaryKeyDifferenceTree(DbPrimaryKeyDifferenceTree pkDiffTree, DbTableBaseDifference tableDiff)
		{
			// Rejected keys are collected first and removed afterwards, so DroppedObjects is not
			// modified while it is being enumerated.
			System.Collections.Generic.List<DbPrimaryKey> rejectedObjects = new System.Collections.Generic.List<DbPrimaryKey>();
			foreach (DbPrimaryKey pk in pkDiffTree.DroppedObjects)
			{
				if (this.PrimaryKeyRejected(pk, tableDiff))
					rejectedObjects.Add(pk);
			}

			pkDiffTree.DroppedObjects.RemoveAll(pk => rejectedObjects.Contains(pk));
		}
		
		/// <summary>
		/// The default rejects nothing; an override returning true keeps that primary key from
		/// being dropped.
		/// </summary>
		protected virtual bool PrimaryKeyRejected(DbPrimaryKey pk, DbTableBaseDifference tableDiff)
		{
			return false;
		}
	}

	internal class RenameDifferencesTransformer
	{
		public void ProcessRenamedTables(DbSchemaDifference schemaDiff, ServerInfoBase targetServer)
		{
			// Pairing needs at least one added and one dropped table, otherwise nothing can be a
			// rename.
			if (schemaDiff.TablesAndViews.AddedObjects.Count == 0 || schemaDiff.TablesAndViews.DroppedObjects.Count == 0)
				return;

			System.Collections.Generic.List<DbTableBase> rejectedAddedTables = new System.Collections.Generic.List<DbTableBase>();
			System.Collections.Generic.List<DbTableBase> rejectedDroppedTables = new System.Collections.Generic.List<DbTableBase>();

			// Starts at level 1, identical mapping, and moves on to level 2, matching all column
			// names, for the tables still unpaired.
			FindRenamedTables(schemaDiff, rejectedAddedTables, rejectedDroppedTables, targetServer, 1);
			schemaDiff.TablesAndViews.AddedObjects.RemoveAll(table => rejectedAddedTables.Contains(table));
			schemaDiff.TablesAndViews.DroppedObjects.RemoveAll(table => rejectedDroppedTables.Contains(table));
		}

		private void FindRenamedTables(DbSchemaDifference schemaDiff, System.Collections.Generic.List<DbTableBase> rejectedAddedTables, System.Collections.Generic.List<DbTableBase> rejectedDroppedTables, ServerInfoBase targetServer, int level)
		{
			// Views are never paired as renames.
			foreach (DbTableBase table in schemaDiff.TablesAndViews.AddedObjects.Where(obj => !(obj is DbView)).Except(rejectedAddedTables))
			{
				DbTableBase foundDroppedTable = null;
				// Rebuilt for each added table, so a dropped table already paired is not used
				// twice; the loop ends once none remain.
				var droppingTables = schemaDiff.TablesAndViews.DroppedObjects.Where(obj => !(obj is DbView)).Except(rejectedDroppedTables).ToList();
				if (droppingTables.Count == 0)
					break;

				switch (level)
				{
					case 1:
						// The finders take DbCursor lists, and a result that is not a DbTableBase
						// becomes null and is treated as no match.
						foundDroppedTable = TableFinder.FindIdenticalMappedTable(table, droppingTables.OfType<DbCursor>().ToList()) as DbTableBase;
						break;
					case 2:
						foundDroppedTable = TableFinder.FindMappedTableByAllColumnNames(table, droppingTables.OfType<DbCursor>().ToList()) as DbTableBase;
						break;
					default:
						throw new System.InvalidOperationException();
				}
				if (foundDroppedTable != null)
				{
					rejectedAddedTables.Add(table);
					rejectedDroppedTables.Add(foundDroppedTable);

					// The combined difference compares the added table against the dropped one,
					// using the target server's case sensitivity.
					var renamedTableDiff = DbTableBaseDifference.GetDifference(table, foundDroppedTable, new ComparisonOptions(targetServer.CaseSensitive));
					schemaDiff.TablesAndViews.ChangedObjects.Add(renamedTableDiff);
				}
			}

			// Level 1 recurses once with level 2; at level 2 the condition fails, so the search
			// ends there.
			if (level <= 1)
				this.FindRenamedTables(schemaDiff, rejectedAddedTables, rejectedDroppedTables, targetServer, ++level);
		}
	}

	public class ModelToDbObjectConverterBase
	{
		public ModelToDbObjectConverterBase(ContextModel model)
		{
			if (model == null)
				throw new System.ArgumentNullException("model");

			this.Model = model;
			this.DataSource = new DbDataSource();
		}

		public ContextModel Model
		{
			get;
			private set;
		}

		public string CurrentSchemaName
		{
			get;
			private set;
		}

		public DbDataSource DataSource
		{
			get;
			private set;
		}
		
		public object Tag
		{
			get;
			set;
		}
		
		protected ServerInfoBase TargetServer
		{
			get;
			private set;
		}
		
		protected IBaseDataTypeGenerator DataTypeGenerator
		{
			get;
			private set;
		}
	
		public void Convert(ServerInfoBase targetServer, string currentSchemaName, IBaseDataTypeGenerator dataTypeGenerator)
		{
			this.TargetServer = targetServer;
			this.DataTypeGenerator = dataTypeGenerator;
			// A null schema name is stored as an empty string.
			this.CurrentSchemaName = currentSchemaName != null ? currentSchemaName : string.Empty;
			this.InternalConvert();
		}
		
		/// <summary>
		/// Empty here; subclasses fill DataSource from Model using the values Convert stored.
		/// </summary>
		public virtual void InternalConvert()
		{
		}
		
		protected DbSchema GetSchema(string name)
		{
			// An empty name falls back to CurrentSchemaName, which Convert sets.
			if (string.IsNullOrEmpty(name))
				name = this.CurrentSchemaName;

			// Names are compared with exact string equality, and a missing schema is created and
			// added to DataSource.
			DbSchema result = this.DataSource.Schemas.FirstOrDefault(s => s.Name == name);
			if (result != null)
				return result;

			return AddSchema(name);
		}

		protected DbPackage GetPackage(DbSchema schema, string name)
		{
			// An empty or null name is rejected, with the name itself passed as the exception
			// message.
			if (string.IsNullOrEmpty(name))
				throw new System.ArgumentException(name);

			// Looks up the package by exact name and creates it in the schema if it is missing.
			DbPackage result = schema.Packages.FirstOrDefault(p => p.Name == name);
			if (result != null)
				return result;

			result = schema.AddNewPackage();
			result.Name = name;

			return result;
		}

		private DbSchema AddSchema(string name)
		{
			DbSchema schema = new DbSchema(this.DataSource);
			schema.Name = name;

			this.DataSource.Schemas.Add(schema);

			return schema;
		}
	}
}
