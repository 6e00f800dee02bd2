/*
 * Extends the per-table action lists so that objects depending on something being changed are
 * dropped and recreated around that change. Resolve keeps the action map, the source/target object
 * map and the SQL rules in fields for the length of the call. It collects every object whose
 * action the rules flag as affecting dependencies; for a table this also includes its columns,
 * foreign keys and primary key. It then walks each object's GetDependencies tree recursively.
 * Every dependency reached gets a Drop and a Create in its owning table's list, and foreign key
 * pairs are tagged RemoveDependency and RestoreDependency so later ordering can handle them
 * separately.
 */
using System;
using System.Collections.Generic;

namespace EntityDeveloper.UpdatingServices.Database
{
    internal sealed class ActionDependencyResolver
    {
		private Dictionary<DbObject, List<ScriptAction>> groupedActions;
		private Dictionary<DbObject, DbObject> objectsMap;
		private SqlRules sqlRules;
		
		/// <summary>
		/// The lists inside groupedActions are changed in place and the caller keeps seeing those
		/// changes. The two dictionary fields are cleared in finally, so the instance holds no
		/// reference to them after Resolve returns or throws.
		/// </summary>
		internal void Resolve(Dictionary<DbObject, List<ScriptAction>> groupedActions, Dictionary<DbObject, DbObject> objectsMap, SqlRules sqlRules)
        {
            this.groupedActions = groupedActions;
            this.objectsMap = objectsMap;
            this.sqlRules = sqlRules;

            try
            {
                List<DbObject> dependentObjects = GetDependentObjects();
                foreach (DbObject dependentObject in dependentObjects)
                {
                    ResolveObjectDependencies(dependentObject);
                }
            }
            finally
            {
                this.groupedActions = null;
                this.objectsMap = null;
            }
        }

        /// <summary>
        /// A qualifying table also contributes its columns, foreign keys and primary key, because
        /// objects depending on those parts are affected too. The list can hold the same object
        /// more than once, for example when one object has two qualifying actions. A repeat finds
        /// the Drop already added and adds no second pair.
        /// </summary>
        private List<DbObject> GetDependentObjects()
        {
            List<DbObject> dependentObjects = new List<DbObject>();

            foreach (var groupedAction in groupedActions)
            {
                foreach (ScriptAction action in groupedAction.Value)
                {
                    if (sqlRules.ActionAffectsDepencecy(action))
                    {
                        dependentObjects.Add(action.Object);
                        
						DbTable table = action.Object as DbTable;
                        if (table != null)
                        {
                            foreach (DbColumn column in table.Columns)
                            {
                                dependentObjects.Add(column);
                            }

                            foreach (DbForeignKey foreignKey in table.ForeignKeys)
                            {
                                dependentObjects.Add(foreignKey);
                            }

                            if (table.PrimaryKey != null)
                            {
                                dependentObjects.Add(table.PrimaryKey);
                            }
                        }
                    }
                }
            }
            
            return dependentObjects;
        }

        /// <summary>
        /// Works depth first: each dependency gets its drop/create pair before its own dependencies
        /// are visited. A null result from GetDependencies ends that branch.
        /// </summary>
        private void ResolveObjectDependencies(DbObject dbObject)
        {
            List<DbObject> dependencies = dbObject.GetDependencies();
            if (dependencies != null)
            {
                foreach (DbObject dependency in dependencies)
                {
                    this.RemoveDependencies(dependency);
                    this.ResolveObjectDependencies(dependency);
                }
            }
        }
        
        /// <summary>
        /// Finds or creates the owner's list, so a dependency on a table with no actions of its own
        /// still gets a list. If the list already drops this exact object, nothing new is added,
        /// because the existing plan already removes it; a foreign key found this way is only
        /// retagged RemoveDependency. Otherwise a Drop of the object is appended, followed by a
        /// Create of its objectsMap counterpart, or of the object itself when it is unmapped.
        /// </summary>
        private void RemoveDependencies(DbObject dbObject)
        {
            DbObject owner = GetOwner(dbObject);

            List<ScriptAction> actions;
			
			bool isForeignKey = dbObject is DbForeignKey;
			if (!groupedActions.TryGetValue(owner, out actions)) {
                groupedActions[owner] = actions = new List<ScriptAction>();
			}
			
			for (int i = 0; i < actions.Count; i++)
            {
                ScriptAction action = actions[i];
                if (action.Type == ScriptActionType.Drop && action.Object == dbObject)
                {
                    if (dbObject is DbForeignKey)
                    {
                        action.Category = ScriptActionCategory.RemoveDependency;
                    }
                    return;
                }
            }

            ScriptAction newAction = new ScriptAction(ScriptActionType.Drop, dbObject);
			if (isForeignKey) {
                newAction.Category = ScriptActionCategory.RemoveDependency;
            }
			actions.Add(newAction);
			
			DbObject originalObject;
			if (!objectsMap.TryGetValue(dbObject, out originalObject)) {
                originalObject = dbObject;
            }
			
            newAction = new ScriptAction(ScriptActionType.Create, originalObject);
            if (isForeignKey)
            {
                newAction.Category = ScriptActionCategory.RestoreDependency;
            }
            actions.Add(newAction);
		}
		
		/// <summary>
		/// A table owns itself, a column maps to its Owner and a constraint to its Table. Any other
		/// type throws InvalidOperationException, so only these kinds may appear as dependencies.
		/// </summary>
		private static DbObject GetOwner(DbObject dbObject)
		{
            if (dbObject is DbTable)
			{
				return dbObject;
			}
			
            DbColumn column = dbObject as DbColumn;
            if (column != null)
			{
				return column.Owner;
			}
			
            DbConstraint constraint = dbObject as DbConstraint;
            if (constraint != null)
            {
                return constraint.Table;
            }

			throw new InvalidOperationException(
                string.Format("Unknown object type '{0}'.", dbObject.GetType()));
		}
	}
}
