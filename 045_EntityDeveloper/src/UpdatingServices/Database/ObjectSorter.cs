/*
 * Orders a list of database objects in place by how much of the list depends on them, so that
 * dependencies come either first or last. Each object gets a SortEntry whose UsedBy list holds the
 * entries of the tables it needs. These edges come from the object's own dependencies and from
 * those of its columns, primary key, foreign keys and non-table dependencies. The edges must all
 * be built before counting starts. A count pass then adds one to an entry each time a walk along
 * the edges from any listed object reaches it, and the list is sorted by that count.
 */
using System;
using System.Collections.Generic;

namespace EntityDeveloper.UpdatingServices.Database
{
    internal static class ObjectSorter
    {
        /// <summary>
        /// Per-object node; UsedBy points from an object to the table entries it depends on.
        /// </summary>
        private sealed class SortEntry
        {
            private DbObject obj;
            private List<SortEntry> usedBy;

            /// <summary>
            /// Number of times the counting walk reached this entry, including once from its own
            /// start.
            /// </summary>
            private int refCount;

            internal SortEntry( DbObject obj )
            {
                this.obj = obj;
            }

            internal int RefCount
            {
                get
                {
                    return refCount;
                }
                set
                {
                    refCount = value;
                }
            }

            internal DbObject Obj
            {
                get
                {
                    return obj;
                }
            }

            /// <summary>
            /// Created on first access, so read HasUsedByEntries when no list should be allocated.
            /// </summary>
            internal List<SortEntry> UsedBy
            {
                get
                {
                    if ( usedBy == null )
                        usedBy = new List<SortEntry>();

                    return usedBy;
                }
            }

            internal bool HasUsedByEntries
            {
                get
                {
                    return usedBy != null && usedBy.Count > 0;
                }
            }
        }

        /// <summary>
        /// Example: A depends on table B. A.UsedBy becomes [B], and counting from A then from B
        /// gives A=1, B=2.
        /// </summary>
        internal static void Sort(List<DbObject> dbObjects, List<DbForeignKey> deferredObjects, bool fromMostDependent )
        {
            Dictionary<DbObject, SortEntry> entriesMap = new Dictionary<DbObject, SortEntry>();

            for ( int i = 0; i < dbObjects.Count; i++ )
            {
                DbObject obj = dbObjects[i];
                entriesMap.Add( obj, new SortEntry( obj ) );
            }

            // Every edge has to exist before any counting walk starts, otherwise counts miss later
            // edges.
            for ( int i = 0; i < dbObjects.Count; i++ )
            {
                DbObject obj = dbObjects[i];
                FillEntry( entriesMap[obj], obj, entriesMap, deferredObjects );
            }

            for ( int i = 0; i < dbObjects.Count; i++ )
            {
                DbObject obj = dbObjects[i];
                ProcessEntry( entriesMap[obj] );
            }

            // Ascending puts the least-needed objects first (A before B); descending puts
            // dependencies first. List.Sort is unstable, so ties may reorder.
            if ( fromMostDependent )
            {
                dbObjects.Sort( ( x, y ) => entriesMap[x].RefCount - entriesMap[y].RefCount );
            }
            else
                dbObjects.Sort( ( x, y ) => entriesMap[y].RefCount - entriesMap[x].RefCount );
        }

        /// <summary>
        /// Depth-first walk that adds one to the start entry and to every entry reachable from it,
        /// once per path.
        /// </summary>
        private static void ProcessEntry(SortEntry entry)
        {
            entry.RefCount++;

            if (entry.HasUsedByEntries)
            {
                for (int i = 0; i < entry.UsedBy.Count; i++)
                {
                    ProcessEntry(entry.UsedBy[i]);
                }
            }
        }

        /// <summary>
        /// Attributes obj's dependencies to entry, which is the listed object even when obj is one
        /// of its parts.
        /// </summary>
        private static void FillEntry(SortEntry entry, DbObject obj, Dictionary<DbObject, SortEntry> entriesMap, List<DbForeignKey> deferredObjects )
        {
            List<DbObject> dependecies = obj.GetDependencies();
            if ( dependecies != null && dependecies.Count > 0 )
            {
                for ( int i = 0; i < dependecies.Count; i++ )
                {
                    DbObject dependentObj = dependecies[i];
                    if ( IsRootObject( dependentObj ) )
                    {
                        AddDependency( entry, dependentObj, entriesMap );
					}
					else
					{
                        DbForeignKey fk = dependentObj as DbForeignKey;
                        if (fk != null)
                        {
                            // A deferred key adds no edge, and its own dependencies are not
                            // followed either.
                            if ( deferredObjects.Contains( fk ) )
                                continue;

                            AddDependency(entry, fk.Table, entriesMap);
                        }

						// The non-table object's dependencies are credited to the same owning
						// entry.
						FillEntry(entry, dependentObj, entriesMap, deferredObjects );
					}
                }
            }

            // A table also takes on the dependencies of its columns, primary key and foreign keys.
            var table = obj as DbTable;

            if ( table != null )
            {
                for ( int i = 0; i < table.Columns.Count; i++ )
                    FillEntry(entry, table.Columns[i], entriesMap, deferredObjects);

                if ( table.PrimaryKey != null )
                    FillEntry(entry, table.PrimaryKey, entriesMap, deferredObjects );

                for ( int i = 0; i < table.ForeignKeys.Count; i++ )
                    FillEntry(entry, table.ForeignKeys[i], entriesMap, deferredObjects );
            }
        }

        private static void AddDependency( SortEntry entry, DbObject usedByObject, Dictionary<DbObject, SortEntry> entriesMap )
        {
            // Skipping self-references keeps a table from pointing at itself through its own
            // parts.
            if ( ReferenceEquals( entry.Obj, usedByObject ) )
                return;

            SortEntry usedByEntry;
            if ( !entriesMap.TryGetValue( usedByObject, out usedByEntry ) )
            {
                // Objects outside the list get an entry here, but FillEntry never runs for them,
                // so they have no outgoing edges.
                entriesMap[usedByObject] = usedByEntry = new SortEntry( usedByObject );
            }

            if ( !entry.HasUsedByEntries || !entry.UsedBy.Contains( usedByEntry ) )
                entry.UsedBy.Add( usedByEntry );
        }
        
        /// <summary>
        /// Only DbTableBase objects become edge targets; other dependencies are followed through
        /// instead.
        /// </summary>
        private static bool IsRootObject( DbObject obj )
        {
            return obj as DbTableBase != null;
        }
    }
}
