/*
 * Prunes schema comparison differences that LINQ to SQL cannot express, or that only reflect how
 * sizes and flags are represented, before the base rejector handles them. Each Visit override
 * inspects one kind of difference and either clears individual elements with ResetDifference or
 * removes whole entries; some overrides then call the base visitor. Size comparisons normalize
 * both sides' server data types through a generator built from TargetServer and the current
 * vendor's server version. PrimaryKeyRejected decides whether a primary key counts as rejected,
 * and it resets related column flags first.
 */
namespace EntityDeveloper.Linq.UpdatingServices
{
  using System;
  using System.Collections.Generic;

  using Devart.Common;

  using EntityDeveloper.UpdatingServices;
  using System.Linq;

  public class LinqDifferenciesRejector : DifferenciesRejector
  {

    /// <summary>
    /// A new generator is created on each access, so every size comparison obtains a fresh one.
    /// </summary>
    private IBaseDataTypeGenerator DataTypeGenerator {
      get { return TargetServer.CreateDataTypeGenerator(CurrentVendor.ServerVersion); }
    }

    protected override void VisitProcedureBaseDifference(DbProcedureBaseDifference obj)
    {
      // Iterates over a ToList copy so that parameters can be removed from AddedObjects during the
      // loop. Added REF CURSOR parameters are dropped, matched case-insensitively.
      foreach (DbProcedureParameter param in obj.Parameters.AddedObjects.ToList())
        if (string.Equals(param.ServerDataType, "REF CURSOR", StringComparison.InvariantCultureIgnoreCase))
          obj.Parameters.AddedObjects.Remove(param);
      base.VisitProcedureBaseDifference(obj);
    }

    protected override void VisitColumnDifference(DbColumnDifference columnDiff)
    {
      // Description and Caption differences are discarded whenever present.
      if (columnDiff.CheckDifference(DbColumnDifferenceElements.Description))
        columnDiff.ResetDifference(DbColumnDifferenceElements.Description);

      if (columnDiff.CheckDifference(DbColumnDifferenceElements.Caption))
        columnDiff.ResetDifference(DbColumnDifferenceElements.Caption);

      // A nullability difference is ignored unless the two columns also disagree on being part of
      // the primary key.
      if (columnDiff.CheckDifference(DbColumnDifferenceElements.IsRequired) &&
          columnDiff.Source.IsPrimaryKey == columnDiff.Target.IsPrimaryKey)
        columnDiff.ResetDifference(DbColumnDifferenceElements.IsRequired);

      // When both owners are tables without a primary key, a difference in the IsPrimaryKey flag
      // is ignored.
      if (columnDiff.CheckDifference(DbColumnDifferenceElements.IsPrimaryKey)
        && columnDiff.Source.Owner is DbTableBase && columnDiff.Target.Owner is DbTableBase
        && (columnDiff.Source.Owner as DbTableBase).PrimaryKey == null
        && (columnDiff.Target.Owner as DbTableBase).PrimaryKey == null)
        columnDiff.ResetDifference(DbColumnDifferenceElements.IsPrimaryKey);

      //LINQ does not support IsComputed
      if (columnDiff.CheckDifference(DbColumnDifferenceElements.IsRowVersion)
        && columnDiff.Source.IsRowVersion && columnDiff.Target.IsRowVersion)
        columnDiff.ResetDifference(DbColumnDifferenceElements.IsRowVersion);

      //don't mofify scale and precision if there is no way to change
      if (columnDiff.CheckDifference(DbColumnDifferenceElements.Scale) ||
          columnDiff.CheckDifference(DbColumnDifferenceElements.Precision) ||
          columnDiff.CheckDifference(DbColumnDifferenceElements.MaxLength))
      {
        // Sizes start at -1 and are filled by GetNormalizedServerDataType from each side's
        // generated server type string. A difference is reset only when the two type strings
        // match, and then only if either side's parsed value equals the other side's stored value.
        // Example: if the source type string parses to precision 10 and the target column's
        // Precision is 10, the precision difference is reset even though the columns' own
        // Precision values differ.
        int targetLength = -1, targetPrecision = -1, targetScale = -1, sourceLength = -1, sourcePrecision = -1, sourceScale = -1;
        string dataType = DataTypeGenerator.GetServerDataType(columnDiff.Source, false);
        DataTypeGenerator.GetNormalizedServerDataType(dataType, ref sourceLength, ref sourcePrecision, ref sourceScale);

        string targetDataType = DataTypeGenerator.GetServerDataType(columnDiff.Target, false);
        DataTypeGenerator.GetNormalizedServerDataType(targetDataType, ref targetLength, ref targetPrecision, ref targetScale);
        // Passing true makes String.Compare ignore case. If the type names differ, every size
        // difference stays in place.
        if (String.Compare(dataType, targetDataType, true) == 0)
        {
          if (columnDiff.CheckDifference(DbColumnDifferenceElements.Precision))
          {
            if (sourcePrecision == columnDiff.Target.Precision || targetPrecision == columnDiff.Source.Precision)
              columnDiff.ResetDifference(DbColumnDifferenceElements.Precision);
          }
          if (columnDiff.CheckDifference(DbColumnDifferenceElements.Scale))
          {
            if (sourceScale == columnDiff.Target.Scale || targetScale == columnDiff.Source.Scale)
              columnDiff.ResetDifference(DbColumnDifferenceElements.Scale);
          }
          if (columnDiff.CheckDifference(DbColumnDifferenceElements.MaxLength))
          {
            if (sourceLength == columnDiff.Target.MaxLength || targetLength == columnDiff.Source.MaxLength)
              columnDiff.ResetDifference(DbColumnDifferenceElements.MaxLength);
          }
        }
      }

      // A semantic type difference is ignored when both owners are two-column tables whose two
      // columns both form the primary key and which each have two foreign keys.
      if (columnDiff.CheckDifference(DbColumnDifferenceElements.SemanticType))
      {
        var sourceOwner = columnDiff.Source.Owner as DbTable;
        var targetOwner = columnDiff.Target.Owner as DbTable;
        if (sourceOwner != null && targetOwner != null && sourceOwner.IsContainPrimaryKey &&
            targetOwner.IsContainPrimaryKey && sourceOwner.Columns.Count == 2 &&
            targetOwner.Columns.Count == 2 && sourceOwner.PrimaryKey.Columns.Count == 2 &&
            targetOwner.PrimaryKey.Columns.Count == 2 &&
            sourceOwner.ForeignKeys.Count == 2 &&
            targetOwner.ForeignKeys.Count == 2) {
          columnDiff.ResetDifference(DbColumnDifferenceElements.SemanticType);
        }
      }
    }

    protected override void VisitParameterDifference(DbProcedureParameterDifference parameterDiff)
    {
      //Map InputOutput to Output if has no difference between direction
      if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Direction))
      {
        // InputOutput against Output, in either order, counts as no direction change; other pairs
        // of directions remain.
        if ((parameterDiff.Source.ParameterDirection == ParameterDirection.InputOutput &&
             parameterDiff.Target.ParameterDirection == ParameterDirection.Output) ||
            (parameterDiff.Source.ParameterDirection == ParameterDirection.Output &&
             parameterDiff.Target.ParameterDirection == ParameterDirection.InputOutput))
          parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Direction);
      }

      if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Precision) ||
          parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Scale) ||
          parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Length))
      {
        // Parameters use their ServerDataType strings directly rather than a generated type. The
        // reset rule matches the column case, but compares against Length instead of MaxLength.
        int targetLength = -1, targetPrecision = -1, targetScale = -1, sourceLength = -1, sourcePrecision = -1, sourceScale = -1;

        string dataType = parameterDiff.Source.ServerDataType;
        DataTypeGenerator.GetNormalizedServerDataType(dataType, ref targetLength, ref targetPrecision, ref targetScale);
        string targetDataType = parameterDiff.Target.ServerDataType;
        DataTypeGenerator.GetNormalizedServerDataType(dataType, ref sourceLength, ref sourcePrecision, ref sourceScale);
        if (String.Compare(dataType, targetDataType, true) == 0)
        {
          if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Precision))
          {
            if (sourcePrecision == parameterDiff.Target.Precision || targetPrecision == parameterDiff.Source.Precision)
              parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Precision);
          }
          if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Scale))
          {
            if (sourceScale == parameterDiff.Target.Scale || targetScale == parameterDiff.Source.Scale)
              parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Scale);
          }
          if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Length))
          {
            if (sourceLength == parameterDiff.Target.Length || targetLength == parameterDiff.Source.Length)
              parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Length);
          }
        }
      }
    }

    /// <summary>
    /// All four lists are emptied and the base visitor is not called, so no unique key change of
    /// any kind survives.
    /// </summary>
    protected override void VisitUniqueKeyDifferenceTree(DbUniqueKeyDifferenceTree obj)
    {
      // because there is still does not support [Index] for LINQ to SQL
      obj.DroppedObjects.Clear();
      obj.AddedObjects.Clear();
      obj.ChangedObjects.Clear();
      obj.UnchangedObjects.Clear();
    }

    /// <summary>
    /// Views always count as rejected, and a source table whose columns already carry a primary key
    /// flag throws. Otherwise the key is rejected when its columns match the source's unique
    /// columns under the target's case sensitivity. In that case, unique and required flag
    /// differences on those key columns are reset, and the emptied column differences are handed to
    /// the base.
    /// </summary>
    protected override bool PrimaryKeyRejected(DbPrimaryKey pk, DbTableBaseDifference tableDiff)
    {
      var tableLeft = tableDiff.Source;

      if (tableLeft is DbView) {
        return true;
      }
      if (tableLeft.Columns.Any(s => s.IsPrimaryKey)) {
        throw new InvalidOperationException();
      }
      List<DbColumn> columnsForCompare = GetColumnsForConstraintCompare(tableLeft);

      bool result = DbConstraintDifference.CompareColumns(pk.Columns, columnsForCompare, new ComparisonOptions(TargetServer.CaseSensitive));
      if (result) {
        foreach (DbColumnDifference columnDifference in tableDiff.Columns.ChangedObjects) {
          if (columnDifference.CheckDifference(DbColumnDifferenceElements.IsUnique))
            if (pk.Columns.Contains(columnDifference.Target) || pk.Columns.Contains(columnDifference.Source))
              columnDifference.ResetDifference(DbColumnDifferenceElements.IsUnique);
          if (columnDifference.CheckDifference(DbColumnDifferenceElements.IsRequired))
            if (pk.Columns.Contains(columnDifference.Target) || pk.Columns.Contains(columnDifference.Source))
              columnDifference.ResetDifference(DbColumnDifferenceElements.IsRequired);
        }
        // Runs after the resets so that the base can handle column differences left with no
        // elements.
        base.ProcessEmptyDifferences(tableDiff.Columns);
      }
      return result;
    }

    protected override void VisitForeignKeyDifference(DbForeignKeyDifference obj)
    {
      if (obj.IsDeleteActionChanged)
      {
        // A delete action change with NoAction on either side is ignored before the base visitor
        // runs.
        if (obj.Source.DeleteAction == DbChangeAction.NoAction || obj.Target.DeleteAction == DbChangeAction.NoAction)
          obj.ResetDeleteActionChanged();
      }

      base.VisitForeignKeyDifference(obj);
    }

    /// <summary>
    /// Returns the table's columns flagged unique, in column order, or an empty list if there are
    /// none.
    /// </summary>
    private List<DbColumn> GetColumnsForConstraintCompare(DbTableBase table) {
      List<DbColumn> result = new List<DbColumn>();
      foreach (DbColumn column in table.Columns)
        if (column.IsUnique)
          result.Add(column);
      return result;
    }
  }
}
