/*
 * Turns a database difference into the flat list of script actions that brings the target database
 * in line with the source. The public Convert builds server-specific SqlRules. The nested
 * Converter then produces one action list per table, together with a two-way map between matching
 * source and target objects. Dependency resolution, cycle resolution, vendor optimisation and
 * flattening then run in that order over the same dictionary. Each stage mutates the shared lists,
 * so the order matters: cycle resolution recategorises foreign key actions added earlier, and
 * flattening needs the deferred foreign keys that cycle resolution returns.
 */
using System;
using System.Collections.Generic;

namespace EntityDeveloper.UpdatingServices.Database
{
    public sealed class DifferenceConverter
    {
		#region Converter Class

        /// <summary>
        /// Keeps its working state in fields only for the length of one Convert call. Schemas,
        /// tables, columns, constraints and difference objects are all skipped the same way, by
        /// membership in ignoreList.
        /// </summary>
        private sealed class Converter
		{
			private List<object> ignoreList;
			private Dictionary<DbObject, DbObject> objectsMap;
			
			private Dictionary<DbObject, List<ScriptAction>> groupedActions;
			
			private SqlRules sqlRules;
			
			internal Converter()
			{
			}
			
            /// <summary>
            /// objectsMap is created anew on every call and handed back through the out parameter.
            /// The fields are cleared in finally, but the returned dictionary and the map stay
            /// usable by the caller.
            /// </summary>
            internal Dictionary<DbObject, List<ScriptAction>> Convert(DbDatabaseDifference difference, List<object> ignoreList,
                SqlRules sqlRules, out Dictionary<DbObject, DbObject> objectsMap)
			{
				objectsMap = new Dictionary<DbObject, DbObject>();
				
				this.ignoreList = ignoreList;
				this.objectsMap = objectsMap;
				
				this.sqlRules = sqlRules;
				
                this.groupedActions = new Dictionary<DbObject, List<ScriptAction>>();

				try
				{
					ConvertDataSourceDifference(difference);
                    return groupedActions;
				}
				finally
				{
					this.ignoreList = null;
					this.objectsMap = null;
                    this.groupedActions = null;
					
					this.sqlRules = null;
				}
			}

            #region  DataSourceDifference

            /// <summary>
            /// Added schemas create all their tables and dropped schemas drop all their tables.
            /// Only changed schemas are examined table by table.
            /// </summary>
            private void ConvertDataSourceDifference(DbDatabaseDifference difference)
			{
				foreach (DbSchema addedSchema in difference.Schemas.AddedObjects)
				{
					ConvertSchema(addedSchema, ScriptActionType.Create);
				}
				
				foreach (DbSchema droppedSchema in difference.Schemas.DroppedObjects)
				{
					ConvertSchema(droppedSchema, ScriptActionType.Drop);
				}
				
				foreach (DbSchemaDifference schemaDifference in difference.Schemas.ChangedObjects)
				{
                    this.ConvertSchemaDifference(schemaDifference);
				}
			}
			
			private void ConvertSchema(DbSchema schema, ScriptActionType actionType)
			{
				if (IsIgnored(schema))
				{
					return;
				}
						
				foreach (DbTable table in schema.Tables)
				{
					ConvertTableBase(table, actionType);
				}
			}
			
			/// <summary>
			/// Unchanged tables produce no actions but are still mapped, so later stages can
			/// translate between their source and target objects.
			/// </summary>
			private void ConvertSchemaDifference(DbSchemaDifference difference)
			{
				if (IsIgnored(difference))
				{
					return;
				}
				
				foreach (DbTableBase addedTable in difference.TablesAndViews.AddedObjects)
				{
					ConvertTableBase(addedTable, ScriptActionType.Create);
				}
				
				foreach (DbTableBase droppedTable in difference.TablesAndViews.DroppedObjects)
				{
					ConvertTableBase(droppedTable, ScriptActionType.Drop);
				}
				
				foreach (DbTableBaseDifference tableDifference in difference.TablesAndViews.ChangedObjects)
				{
					ConvertTableBaseDifference(tableDifference);
				}
				
				foreach (DbTableBaseDifference tableDifference in difference.TablesAndViews.UnchangedObjects)
				{
					this.MapTableObjects(tableDifference);
				}
			}
			#endregion
			
            /// <summary>
            /// The list is keyed by the table object itself. Dictionary.Add throws if that table
            /// already has a list.
            /// </summary>
            private void ConvertTableBase(DbTableBase tableBase, ScriptActionType actionType)
			{
				if (this.IsIgnored(tableBase))
				{
					return;
				}
                List<ScriptAction> actions = new List<ScriptAction>();
                ApendTableActions(actions, tableBase, actionType);
                this.groupedActions.Add(tableBase, actions);
			}
			
            /// <summary>
            /// Emits, in order, the table action, its columns and its primary key, then unique keys
            /// and foreign keys for real tables; views stop after the primary key. Foreign key
            /// drops are tagged RemoveDependency and foreign key creates RestoreDependency. When
            /// creating, a key whose referenced table is ignored is skipped, so no key is created
            /// against a table that is excluded from the update.
            /// </summary>
            private void ApendTableActions(List<ScriptAction> actions, DbTableBase tableBase, ScriptActionType actionType)
			{
				actions.Add(new ScriptAction(actionType, tableBase));

				AppendActions(actions, tableBase.Columns, actionType);

				if (tableBase.PrimaryKey != null)
				{
					AppendAction(actions, tableBase.PrimaryKey, actionType);
				}
				
				DbTable table = tableBase as DbTable;
				if (table != null)
				{
					AppendActions(actions, table.UniqueKeys, actionType);
					
					foreach (DbForeignKey foreignKey in table.ForeignKeys)
					{
						if (IsIgnored(foreignKey))
						{
							continue;
						}				
						
						if (actionType == ScriptActionType.Create && IsIgnored(foreignKey.ReferencedTable))
						{
							continue;
						}

						ScriptAction action = new ScriptAction(actionType, foreignKey);
						action.Category = actionType == ScriptActionType.Drop ? ScriptActionCategory.RemoveDependency : ScriptActionCategory.RestoreDependency;
						actions.Add(action);
					}
				}
			}
			#region ConvertTableBaseDifference
			
			/// <summary>
			/// Mapping happens before the ignore check, so an ignored table still links its source
			/// and target objects. The list is keyed by the target table. Drops come first: primary
			/// key, unique keys, foreign keys, then columns. Column changes follow. Creates then
			/// run in the reverse order of kinds: columns, primary key, unique keys, foreign keys.
			/// As a result, constraints are removed before the columns they use and come back only
			/// after the columns they need exist.
			/// </summary>
			private void ConvertTableBaseDifference(DbTableBaseDifference difference)
			{
				MapTableObjects(difference);
				
				if (IsIgnored(difference))
				{
					return;
				}
                List<ScriptAction> actions = new List<ScriptAction>();
                groupedActions.Add(difference.Target, actions);

				// If the server cannot rename tables, the rename becomes a drop of the whole
				// target table and a create of the whole source table. That rebuild already
				// carries every other change, so the method stops there. If the server can rename,
				// the rename is queued first and the remaining changes still follow.
				if (difference.Renamed)
				{
					if (sqlRules.CanRenameTable())
					{
						actions.Add(new ScriptAction(difference));
					}
					else
					{
                        ApendTableActions(actions, difference.Target, ScriptActionType.Drop);
                        ApendTableActions(actions, difference.Source, ScriptActionType.Create);
                        return;
					}
				}
				
				// Differences can combine several flags, so the comment flag is tested with a mask
				// rather than by equality.
				if ((difference.Differences & DbTableDifferenceElements.Comment) == DbTableDifferenceElements.Comment)
                {
                    actions.Add(new ScriptAction(difference.Target, difference));
                }
				
				// Only the first entry is examined, since a table has at most one primary key. A
				// changed key is dropped here in its target form and recreated further down in its
				// source form.
				if (difference.PrimaryKey.DroppedObjects.Count > 0)
				{
                    AppendAction(actions, difference.PrimaryKey.DroppedObjects[0], ScriptActionType.Drop);
				}

				if (difference.PrimaryKey.ChangedObjects.Count > 0)
				{
					DbPrimaryKeyDifference changedPrimaryKey = difference.PrimaryKey.ChangedObjects[0];
					if (!IsIgnored(changedPrimaryKey))
					{
                        actions.Add(new ScriptAction(ScriptActionType.Drop, changedPrimaryKey.Target));
					}
				}

                AppendActions(actions, difference.UniqueKeys.DroppedObjects, ScriptActionType.Drop);

				foreach (DbUniqueKeyDifference changedUniqueKey in difference.UniqueKeys.ChangedObjects)
				{
					if (!IsIgnored(changedUniqueKey))
					{
                        actions.Add(new ScriptAction(ScriptActionType.Drop, changedUniqueKey.Target));
					}
				}
				
                // Dropped and changed foreign keys carry RemoveDependency, which
                // GroupedActionsConverter extracts ahead of ordinary drops.
                AppendActions(actions, difference.ForeignKeys.DroppedObjects, ScriptActionType.Drop, ScriptActionCategory.RemoveDependency);

				foreach (DbForeignKeyDifference changedForeignKey in difference.ForeignKeys.ChangedObjects)
				{
					if (!IsIgnored(changedForeignKey))
					{
                        actions.Add(new ScriptAction(ScriptActionType.Drop, changedForeignKey.Target) { Category = ScriptActionCategory.RemoveDependency });
					}
				}

                AppendActions(actions, difference.Columns.DroppedObjects, ScriptActionType.Drop);
				
				foreach (DbColumnDifference changedColumn in difference.Columns.ChangedObjects)
				{
					if (IsIgnored(changedColumn))
					{
						continue;
					}

                    // For example, a column with Differences flags set for which CanAlterColumn
                    // returns false is dropped in its target form and added in its source form. A
                    // column that is only renamed, with CanRenameColumn true, gets just the rename
                    // action. When neither condition forces a rebuild, an alteration and a rename
                    // can both be queued for the same column.
                    bool dropAndCreateColumn = (changedColumn.Differences != DbColumnDifferenceElements.None && !sqlRules.CanAlterColumn(changedColumn)) ||
                        (changedColumn.Renamed && !sqlRules.CanRenameColumn(changedColumn));
					if (dropAndCreateColumn)
					{
                        actions.Add(new ScriptAction(ScriptActionType.Drop, changedColumn.Target));
                        actions.Add(new ScriptAction(ScriptActionType.Create, changedColumn.Source));
					}
					else
					{
						if (changedColumn.Differences != DbColumnDifferenceElements.None)
						{
                            actions.Add(new ScriptAction(changedColumn.Target, changedColumn));
						}
	
						if (changedColumn.Renamed)
						{
                            actions.Add(new ScriptAction(changedColumn));
						}
					}
				}
				
                AppendActions(actions, difference.Columns.AddedObjects, ScriptActionType.Create);

				if (difference.PrimaryKey.AddedObjects.Count > 0)
				{
                    AppendAction(actions, difference.PrimaryKey.AddedObjects[0], ScriptActionType.Create);
				}

				if (difference.PrimaryKey.ChangedObjects.Count > 0)
				{
					DbPrimaryKeyDifference changedPrimaryKey = difference.PrimaryKey.ChangedObjects[0];
					if (!IsIgnored(changedPrimaryKey))
					{
                        actions.Add(new ScriptAction(ScriptActionType.Create, changedPrimaryKey.Source));
					}
				}

                AppendActions(actions, difference.UniqueKeys.AddedObjects, ScriptActionType.Create);

				foreach (DbUniqueKeyDifference changedUniqueKey in difference.UniqueKeys.ChangedObjects)
				{
					if (!IsIgnored(changedUniqueKey))
					{
                        actions.Add(new ScriptAction(ScriptActionType.Create, changedUniqueKey.Source));
					}
				}
				
				// New and changed foreign keys are skipped when their referenced table is ignored.
				// They carry RestoreDependency, so they are extracted in the restore phase after
				// the ordinary creates.
				foreach (DbForeignKey foreignKey in difference.ForeignKeys.AddedObjects)
				{
					if (IsIgnored(foreignKey))
					{
						continue;
					}

					if (IsIgnored(foreignKey.ReferencedTable))
					{
						continue;
					}
					ScriptAction action = new ScriptAction(ScriptActionType.Create, foreignKey);
					action.Category = ScriptActionCategory.RestoreDependency;
					actions.Add(action);
				}

				foreach (DbForeignKeyDifference changedForeignKey in difference.ForeignKeys.ChangedObjects)
				{
					if (IsIgnored(changedForeignKey))
					{
						continue;
					}

					if (IsIgnored(changedForeignKey.Source.ReferencedTable))
					{
						continue;
					}
                    actions.Add(new ScriptAction(ScriptActionType.Create, changedForeignKey.Source) { Category = ScriptActionCategory.RestoreDependency });
				}
			}
			
			/// <summary>
			/// Records each pair in both directions so a lookup works from either side. Both Source
			/// and Target must be DbTable instances, otherwise the cast throws. Dictionary.Add
			/// throws on a key that is already present. Only the loop over unchanged foreign keys
			/// checks first and skips keys mapped earlier.
			/// </summary>
			private void MapTableObjects(DbTableBaseDifference difference)
			{
				DbTable sourceTable = (DbTable)difference.Source;
				DbTable targetTable = (DbTable)difference.Target;
				
				objectsMap.Add(sourceTable, targetTable);
				objectsMap.Add(targetTable, sourceTable);
				
				// A primary key is mapped whether it changed or not. A changed key takes priority,
				// and only the first entry of either list is used.
				if (difference.PrimaryKey.ChangedObjects.Count > 0)
				{
					DbPrimaryKeyDifference primaryKeyDifference = difference.PrimaryKey.ChangedObjects[0];
					objectsMap.Add(primaryKeyDifference.Source, primaryKeyDifference.Target);
					objectsMap.Add(primaryKeyDifference.Target, primaryKeyDifference.Source);
				}
				else if (difference.PrimaryKey.UnchangedObjects.Count > 0)
				{
					DbPrimaryKeyDifference primaryKeyDifference = difference.PrimaryKey.UnchangedObjects[0];
					objectsMap.Add(primaryKeyDifference.Source, primaryKeyDifference.Target);
					objectsMap.Add(primaryKeyDifference.Target, primaryKeyDifference.Source);
				}

				foreach (DbForeignKeyDifference foreignKeyDifference in difference.ForeignKeys.ChangedObjects)
				{
					objectsMap.Add(foreignKeyDifference.Source, foreignKeyDifference.Target);
					objectsMap.Add(foreignKeyDifference.Target, foreignKeyDifference.Source);
				}
				
				foreach (DbForeignKeyDifference foreignKeyDifference in difference.ForeignKeys.UnchangedObjects)
				{
					if (!objectsMap.ContainsKey(foreignKeyDifference.Source))
					{
						objectsMap.Add(foreignKeyDifference.Source, foreignKeyDifference.Target);
					}
					if (!objectsMap.ContainsKey(foreignKeyDifference.Target))
					{
						objectsMap.Add(foreignKeyDifference.Target, foreignKeyDifference.Source);
					}
				}

				foreach (DbColumnDifference columnDifference in difference.Columns.ChangedObjects)
				{
					objectsMap.Add(columnDifference.Source, columnDifference.Target);
					objectsMap.Add(columnDifference.Target, columnDifference.Source);
				}
				
				foreach (DbColumnDifference columnDifference in difference.Columns.UnchangedObjects)
				{
					objectsMap.Add(columnDifference.Source, columnDifference.Target);
					objectsMap.Add(columnDifference.Target, columnDifference.Source);
				}
			}
			#endregion
			
            private void AppendAction(List<ScriptAction> actions, DbObject obj, ScriptActionType actionType)
			{
				if (IsIgnored(obj))
				{
					return;
				}
				
				actions.Add(new ScriptAction(actionType, obj));
			}
			
            private void AppendDifferenceAction(List<ScriptAction> actions, DifferenceBase difference)
			{
				if (IsIgnored(difference))
				{
					return;
				}
				
				actions.Add(new ScriptAction(((IDifference)difference).Target, difference));
			}
			
            /// <summary>
            /// Uses category None by default. The foreach casts each list element to DbObject and
            /// skips ignored ones.
            /// </summary>
            private void AppendActions(List<ScriptAction> actions, System.Collections.IList dbObjects, ScriptActionType actionType)
			{
                AppendActions(actions, dbObjects, actionType, ScriptActionCategory.None);
            }

            private void AppendActions(List<ScriptAction> actions, System.Collections.IList dbObjects, ScriptActionType actionType, ScriptActionCategory category)
            {
                foreach (DbObject dbObject in dbObjects)
                {
                    if (IsIgnored(dbObject))
                    {
                        continue;
                    }

                    ScriptAction action = new ScriptAction(actionType, dbObject);
                    action.Category = category;
                    actions.Add(action);
                }
            }

            private void AppendDifferenceActions(List<ScriptAction> actions, System.Collections.IList diferencies)
            {
                foreach (IDifference difference in diferencies)
                {
                    if (IsIgnored(difference))
                    {
                        continue;
                    }

                    actions.Add(new ScriptAction(difference.Target, (DifferenceBase)difference));
                }
            }
            #region Help Methods

            /// <summary>
            /// A null ignoreList means nothing is ignored. Otherwise membership is tested with
            /// List.Contains, a linear scan that uses Equals.
            /// </summary>
            private bool IsIgnored(object obj)
			{
				return ignoreList != null ? ignoreList.Contains(obj) : false;
			}
			#endregion
		}
		#endregion
		
        /// <summary>
        /// serverVersion selects both the SqlRules and the optimizer. The result is the flattened
        /// list built by GroupedActionsConverter.
        /// </summary>
        public static List<ScriptAction> Convert(ServerInfoBase serverInfo, System.Version serverVersion, DbDatabaseDifference difference, List<object> ignoreList)
        {
            Dictionary<DbObject, DbObject> objectsMap;
            Dictionary<DbObject, List<ScriptAction>> groupedActions;
			List<DbForeignKey> deferredObjects;

            SqlRules sqlRules = serverInfo.CreateSqlRules(serverVersion);

            Converter converter = new Converter();
			groupedActions = converter.Convert(difference, ignoreList, sqlRules, out objectsMap);
			
			#region Resolve dependencies
			
            ActionDependencyResolver actionDependencyResolver = new ActionDependencyResolver();
            actionDependencyResolver.Resolve(groupedActions, objectsMap, sqlRules);

			#endregion

			#region Resolve cycles
			
			ObjectCyclesResolver cyclesResolver = new ObjectCyclesResolver();
			// Returns the foreign keys deferred to break reference cycles. The same list later
			// guides the sort in the flattening step.
			deferredObjects = cyclesResolver.ResolveCycles(difference, groupedActions, objectsMap);
			#endregion
			
            #region Optimize Actions
            // The optimizer is server-specific and receives the same dictionary and map.
            // Flattening works on whatever the optimizer leaves in them.
            ActionOptimizer optimizer = serverInfo.CreateActionOptimizer(serverVersion);
            optimizer.Optimize(groupedActions, objectsMap);
            #endregion

            #region Convert to flat list

            GroupedActionsConverter groupedConverter = new GroupedActionsConverter();
            return groupedConverter.ConvertToFlatList(difference, groupedActions, objectsMap, deferredObjects);
            
            #endregion
        }
	}
}
