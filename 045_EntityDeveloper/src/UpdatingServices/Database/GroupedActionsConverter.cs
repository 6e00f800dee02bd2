/*
 * Flattens the per-object action lists into one list using a fixed phase order. First come foreign
 * keys tagged RemoveDependency, then ordinary drops, both over target objects in sorted order.
 * Next come creates, alters, renames and comments over source objects in sorted order. Then come
 * ordinary creates on target objects in reverse order. Last come RestoreDependency actions, for
 * source objects first and target objects second. Target-side and source-side objects are sorted
 * separately, with ObjectSorter given the direction flag and the deferred foreign keys. Each
 * source object is translated through objectsMap to find the key its actions are stored under.
 */
using System;
using System.Collections.Generic;

namespace EntityDeveloper.UpdatingServices.Database
{
    internal sealed class GroupedActionsConverter
    {
        internal List<ScriptAction> ConvertToFlatList(DbDatabaseDifference dbDifference, Dictionary<DbObject, List<ScriptAction>> groupedActions, Dictionary<DbObject, DbObject> objectsMap, List<DbForeignKey> deferredObjects)
        {
            List<ScriptAction> scriptActions = new List<ScriptAction>();
			
			#region Drop actions
			List<DbObject> sortedTargetObjects = ActionsHelper.GetObjectsByDataSource(dbDifference.Target, groupedActions.Keys);
			if (sortedTargetObjects.Count > 0)
			{
				ObjectSorter.Sort(sortedTargetObjects, deferredObjects, false);
				
				for (int i = 0; i < sortedTargetObjects.Count; i++)
				{
					DbObject dbObject = sortedTargetObjects[i];
					List<ScriptAction> actions = groupedActions[dbObject];
					
					// Two full passes are made, so every dependency removal across all target
					// objects comes before any ordinary drop.
					ActionsHelper.ExtractActions(actions, scriptActions, ScriptActionCategory.RemoveDependency);
				}
				
				for(int i = 0; i < sortedTargetObjects.Count; i++)
				{
					DbObject dbObject = sortedTargetObjects[i];
					List<ScriptAction> actions = groupedActions[dbObject];
					
					ActionsHelper.ExtractActions(actions, scriptActions, ScriptActionType.Drop, ScriptActionCategory.None);
				}
			}
			#endregion
			
			#region Create and Alter actions
			List<DbObject> sortedSourceObjects = ActionsHelper.GetObjectsByDataSource(dbDifference.Source, groupedActions.Keys, objectsMap);
			
			if (sortedSourceObjects.Count > 0)
			{
				ObjectSorter.Sort(sortedSourceObjects, deferredObjects, true);
				
				for(int i = 0; i < sortedSourceObjects.Count; i++)
				{
					DbObject dbObject = sortedSourceObjects[i];
					
					DbObject targetObject;
					// A source object with a target counterpart is found through objectsMap.
					// Otherwise the object is its own key, as with newly added tables, which
					// ConvertTableBase keys by the source object.
					if (!objectsMap.TryGetValue(dbObject, out targetObject))
					{
						targetObject = dbObject;
					}
					
					List<ScriptAction> actions = groupedActions[targetObject];
					
					for (int j = 0; j < actions.Count; j++)
					{
						ScriptAction action = actions[j];
						// Only uncategorised actions are taken here; tagged foreign key actions
						// wait for the restore phase.
						if (action.Category == ScriptActionCategory.None && 
							(action.Type == ScriptActionType.Create ||
							action.Type == ScriptActionType.Alter ||
							action.Type == ScriptActionType.Rename ||
							action.Type == ScriptActionType.Comment))
						{
							scriptActions.Add(action);
						}
					}
				}
			}
			#endregion
			
			#region Restore dependencies
			
			if (sortedTargetObjects.Count > 0)
			{
				// Walked backwards so that recreated objects come back in the opposite order to
				// the drops.
				for (int i = sortedTargetObjects.Count - 1; i >= 0; i--)
				{
					DbObject dbObject = sortedTargetObjects[i];
					List<ScriptAction> actions = groupedActions[dbObject];
					
					ActionsHelper.ExtractActions(actions, scriptActions, ScriptActionType.Create, ScriptActionCategory.None);
				}
			}

			if (sortedSourceObjects.Count > 0)
			{
				for(int i = 0; i < sortedSourceObjects.Count; i++)
				{
					DbObject sourceObject = sortedSourceObjects[i];
					
					DbObject targetObject;
					if (!objectsMap.TryGetValue(sourceObject, out targetObject))
					{
						targetObject = sourceObject;
					}
					
					List<ScriptAction> actions = groupedActions[targetObject];
					
					ActionsHelper.ExtractActions(actions, scriptActions, ScriptActionCategory.RestoreDependency);
				}
			}
				
			if (sortedTargetObjects.Count > 0)
			{
				for (int i = 0; i < sortedTargetObjects.Count; i++)
				{
					DbObject dbObject = sortedTargetObjects[i];
					List<ScriptAction> actions = groupedActions[dbObject];
					
					ActionsHelper.ExtractActions(actions, scriptActions, ScriptActionCategory.RestoreDependency);
				}
			}
			#endregion
			
			return scriptActions;
		}
	}
}
