/*
 * Static helpers that filter database objects by data source and copy subsets of script actions,
 * their objects or their differences into lists the caller supplies. Each Extract method appends
 * to the target list in source order and skips entries the list already contains, so repeated
 * calls with the same target add no duplicates.
 */
using System;
using System.Collections.Generic;

namespace EntityDeveloper.UpdatingServices.Database {
  internal static class ActionsHelper {
    /// <summary>
    /// Only DbTable objects are considered; other object kinds are ignored. A table is kept when
    /// its schema's DataSource equals the given one.
    /// </summary>
    internal static List<DbObject> GetObjectsByDataSource(DbDataSource dataSource, ICollection<DbObject> allObjects) {
      List<DbObject> result = new List<DbObject>();

      foreach (DbObject dbObj in allObjects) {
        DbTable table = dbObj as DbTable;
        if(table != null && table.Schema.DataSource == dataSource)
          result.Add(table);
      }

      return result;
    }

    /// <summary>
    /// Works like the overload above, except that a table whose schema belongs to another data
    /// source is replaced by its entry in objectsMap, if there is one.
    /// </summary>
    internal static List<DbObject> GetObjectsByDataSource(DbDataSource dataSource, ICollection<DbObject> allObjects, Dictionary<DbObject, DbObject> objectsMap) {
      List<DbObject> result = new List<DbObject>();

      foreach (DbObject dbObj in allObjects) {
        DbTable table = dbObj as DbTable;
        if (table != null) {
          // Exists
          if (table.Schema.DataSource == dataSource) {
            result.Add(table);
          } else {
            DbObject mappedObj;
            // Data-source changes
            if (objectsMap.TryGetValue(table, out mappedObj) && !result.Contains(mappedObj)) {
              result.Add(mappedObj);
            }
          }
        }
      }

      return result;
    }


    /// <summary>
    /// Copies actions matching both category and type; the overload below matches on category
    /// alone.
    /// </summary>
    internal static void ExtractActions(List<ScriptAction> source, List<ScriptAction> target, ScriptActionType actionType, ScriptActionCategory actionCategory) {
      for (int i = 0; i < source.Count; i++) {
        ScriptAction action = source[i];
        if (action.Category == actionCategory && action.Type == actionType && !target.Contains(action)) {
          target.Add(action);
        }
      }
    }

    internal static void ExtractActions(List<ScriptAction> source, List<ScriptAction> target, ScriptActionCategory actionCategory) {
      for (int i = 0; i < source.Count; i++) {
        ScriptAction action = source[i];
        if (action.Category == actionCategory && !target.Contains(action)) {
          target.Add(action);
        }
      }
    }

    internal static void ExtractObjects<T>(List<ScriptAction> actions, List<T> objects) where T : DbObject {
      ExtractObjects(actions, objects, false);
    }
    
    internal static void ExtractObjects<T>(List<ScriptAction> actions, List<T> objects, bool useDifference) where T : DbObject {
      for (int i = 0; i < actions.Count; i++) {
        ScriptAction action = actions[i];
        T obj;
        // With useDifference the object comes from the Source of the action's difference instead
        // of the action's own Object. Either cast throws InvalidCastException when the object is
        // not a T.
        if (useDifference) {
          obj = (T)((IDifference)action.Difference).Source;
        } else {
          obj = (T)action.Object;
        }
        if (!objects.Contains(obj)) {
          objects.Add(obj);
        }
      }
    }

    /// <summary>
    /// Extracts the differencies.
    /// </summary>
    /// <param name="actions">The actions.</param>
    /// <param name="differencies">The differencies.</param>
    internal static void ExtractDifferencies<T>(List<ScriptAction> actions, List<T> differencies) where T : DifferenceBase {
      // Every action must carry a difference; a null one throws InvalidOperationException, and
      // differences already collected stay in the list.
      for (int i = 0; i < actions.Count; i++) {
        ScriptAction action = actions[i];
        T diff = (T)action.Difference;
        if (diff == null) {
          throw new InvalidOperationException("Difference is null.");
        }
        if (!differencies.Contains(diff)) {
          differencies.Add(diff);
        }
      }
    }

    /// <summary>
    /// Extracts the differencies.
    /// </summary>
    /// <param name="actions">The actions.</param>
    /// <param name="differencies">The differencies.</param>
    /// <param name="predicate">The callback method to check is the diff should be added to list.</param>
    internal static void ExtractDifferencies<T>(List<ScriptAction> actions, List<T> differencies, Predicate<T> predicate) where T : DifferenceBase {
      for (int i = 0; i < actions.Count; i++) {
        ScriptAction action = actions[i];
        T diff = (T)action.Difference;
        if (diff == null) {
          throw new InvalidOperationException("Difference is null.");
        }
        // A null predicate accepts every difference; the null-difference check still runs first.
        if (predicate == null || predicate(diff)) {
          if (!differencies.Contains(diff)) {
            differencies.Add(diff);
          }
        }
      }
    }
  }
}
