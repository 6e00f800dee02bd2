using System;
using System.Collections.Generic;
using System.Linq;
using EntityDeveloper.Storage;

namespace EntityDeveloper.EntityFramework.Storage
{
  // Names of the objects of an Entity Framework storage model (SSDL): whether a name is taken and
  // a free one made from a wanted name ("Orders", "Orders1", "Orders2", ...). Names compare without
  // case, as most servers compare them.
  internal static class StorageNames
  {
    private static bool Taken(IEnumerable<string> names, string name)
    {
      return names.Any(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
    }

    private static string Unique(IEnumerable<string> names, string name)
    {
      // Collected once so each probe below does not enumerate the model again.
      List<string> taken = names.ToList();
      if (!Taken(taken, name))
        return name;
      int i = 1;
      // Case is ignored: with "Orders" and "orders1" taken, "Orders" gives "Orders2".
      while (Taken(taken, name + i))
        i++;
      return name + i;
    }

    private static IEnumerable<string> EntityNames(EntityStorageModel model)
    {
      return model.Entities.Select(e => e.Name);
    }

    private static IEnumerable<string> EntitySetNames(EntityStorageModel model, StorageEntity except)
    {
      // The entity itself is left out, so keeping its own set name is not a clash.
      return model.Entities.Cast<StorageEntity>().Where(e => e != except).Select(e => e.EntitySet);
    }

    public static bool EntityNameExists(EntityStorageModel model, string name) { return Taken(EntityNames(model), name); }
    public static bool IsEntityNameUnique(EntityStorageModel model, string name) { return !EntityNameExists(model, name); }
    /// <summary>
    /// An entity outside any model has no taken set names; CreateUniqueEntitySetName then returns
    /// the name unchanged.
    /// </summary>
    public static bool EntitySetNameExists(StorageEntity entity, string name) { return entity.StorageModel != null && Taken(EntitySetNames(entity.StorageModel, entity), name); }
    /// <summary>
    /// Relations are also the list CreateUniqueConstraintName checks, so constraint names are
    /// unique among them.
    /// </summary>
    public static bool RelationNameExists(EntityStorageModel model, string name) { return Taken(model.Relations.Select(r => r.Name), name); }
    public static bool FunctionNameExists(EntityStorageModel model, string name) { return Taken(model.Functions.Select(f => f.Name), name); }
    public static bool ColumnNameExists(StorageTableBase table, string name) { return Taken(table.Columns.Select(c => c.Name), name); }
    public static bool ParameterNameExists(StorageFunctionBase function, string name) { return Taken(function.Parameters.Select(p => p.Name), name); }

    public static string CreateUniqueEntityName(EntityStorageModel model, string name) { return Unique(EntityNames(model), name); }
    public static string CreateUniqueEntitySetName(StorageEntity entity, string name) { return entity.StorageModel == null ? name : Unique(EntitySetNames(entity.StorageModel, entity), name); }
    public static string CreateUniqueConstraintName(EntityStorageModel model, string name) { return Unique(model.Relations.Select(r => r.Name), name); }
    public static string CreateUniqueFunctionName(EntityStorageModel model, string name) { return Unique(model.Functions.Select(f => f.Name), name); }
    public static string CreateUniqueColumnName(StorageTableBase table, string name) { return Unique(table.Columns.Select(c => c.Name), name); }
    public static string CreateUniqueParameterName(StorageFunctionBase function, string name) { return Unique(function.Parameters.Select(p => p.Name), name); }

    /// <summary>
    /// Digits are appended to the whole name: if "Table1" is taken, the next tries are "Table11",
    /// "Table12", and so on.
    /// </summary>
    public static string CreateEntityName(EntityStorageModel model) { return CreateUniqueEntityName(model, "Table1"); }
    public static string CreateProcedureName(EntityStorageModel model) { return CreateUniqueFunctionName(model, "Procedure1"); }
    public static string CreateConstraintName(EntityStorageModel model) { return CreateUniqueConstraintName(model, "Constraint1"); }
    public static string CreateColumnName(StorageTableBase table) { return CreateUniqueColumnName(table, "Column1"); }
    public static string CreateParameterName(StorageFunctionBase function) { return CreateUniqueParameterName(function, "Parameter1"); }
  }

  // The same names as the editors and the storage actions ask for them.
  internal static class StorageNamesValidator
  {
    /// <summary>
    /// A null or empty name is never valid. Apart from that, only clashes with existing entity
    /// names are checked.
    /// </summary>
    public static bool IsValidEntityName(EntityStorageModel model, string name) { return !string.IsNullOrEmpty(name) && !StorageNames.EntityNameExists(model, name); }
    public static string GetValidEntityName(EntityStorageModel model) { return StorageNames.CreateEntityName(model); }
    public static string GetValidFunctionName(EntityStorageModel model) { return StorageNames.CreateProcedureName(model); }
    public static string GetValidRelationName(EntityStorageModel model) { return StorageNames.CreateConstraintName(model); }
    public static string GetValidColumnName(StorageTableBase table) { return StorageNames.CreateColumnName(table); }
    public static string GetValidParameterName(StorageFunctionBase function) { return StorageNames.CreateParameterName(function); }
  }
}
