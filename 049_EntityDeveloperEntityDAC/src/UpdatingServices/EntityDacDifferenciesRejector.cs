/*
 * Filters the differences found between a database and the model, removing those the EntityDAC
 * model does not track. Each Visit override checks difference flags and resets the ones it treats
 * as not real changes. Size flags are judged by normalizing server type strings through a data
 * type generator built from the target server and the current vendor's version. Unique-key trees
 * are emptied outright. Primary keys are compared with the table's unique columns. Foreign-key
 * delete actions that involve Default are ignored, and REF CURSOR parameters are dropped from
 * added procedure parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntityDeveloper.EntityDAC;
using EntityDeveloper.NetShell;
using EntityDeveloper.Orm;
using EntityDeveloper.UpdatingServices;

namespace EntityDeveloper.EntityDAC.UpdatingServices {
  
  class EntityDacDifferenciesRejector : DifferenciesRejector
  {

    #region DifferenciesRejector

    protected override void VisitProcedureBaseDifference(DbProcedureBaseDifference obj)
    {
      // Loops over a copy, because removing from AddedObjects while enumerating it would throw
      // InvalidOperationException.
      foreach(DbProcedureParameter param in new List<DbProcedureParameter>(obj.Parameters.AddedObjects))
      {
        if (string.Equals(param.ServerDataType, "REF CURSOR", StringComparison.InvariantCultureIgnoreCase))
          obj.Parameters.AddedObjects.Remove(param);
      }
      
      // The base visit runs after filtering, so it never sees the removed REF CURSOR parameters.
      base.VisitProcedureBaseDifference(obj);
    }

    protected override void VisitColumnDifference(DbColumnDifference columnDiff)
    {
      if (columnDiff.CheckDifference(DbColumnDifferenceElements.IsGenerated))
        // IsGenerated isn't processed.
        columnDiff.ResetDifference(DbColumnDifferenceElements.IsGenerated);

      // Read-only changes are dropped unconditionally.
      if (columnDiff.CheckDifference(DbColumnDifferenceElements.IsReadOnly))
        columnDiff.ResetDifference(DbColumnDifferenceElements.IsReadOnly);

      // Of two columns of one server type, the database alone says whether it holds Unicode (on
      // PostgreSQL by its encoding) and in which collation: the model keeps neither.
      if (columnDiff.CheckDifference(DbColumnDifferenceElements.Unicode) && string.Equals(columnDiff.Source.ServerDataType, columnDiff.Target.ServerDataType, StringComparison.OrdinalIgnoreCase))
        columnDiff.ResetDifference(DbColumnDifferenceElements.Unicode);
      if (columnDiff.CheckDifference(DbColumnDifferenceElements.Collation))
        columnDiff.ResetDifference(DbColumnDifferenceElements.Collation);

      if (columnDiff.CheckDifference(DbColumnDifferenceElements.IsPrimaryKey))
      {
        // The flag survives only when the two sides' IsPrimaryKey values really differ; if both
        // are true, it is cleared.
        if (columnDiff.Source.IsPrimaryKey == columnDiff.Target.IsPrimaryKey)
          columnDiff.ResetDifference(DbColumnDifferenceElements.IsPrimaryKey);
      }

      if (columnDiff.CheckDifference(DbColumnDifferenceElements.AutoIncrement))
      {
        // Auto-increment changes are dropped only when both owners are tables and neither has a
        // primary key; for any other owner the flag stays.
        if (columnDiff.Source.Owner is DbTableBase && columnDiff.Target.Owner is DbTableBase)
        {
          if (((DbTableBase)columnDiff.Source.Owner).PrimaryKey == null && ((DbTableBase)columnDiff.Target.Owner).PrimaryKey == null)
            columnDiff.ResetDifference(DbColumnDifferenceElements.AutoIncrement);
        }
      }

      if (columnDiff.CheckDifference(DbColumnDifferenceElements.IsRowVersion | DbColumnDifferenceElements.Default))
      {
        // When both columns are row versions, both the row-version and the default flags are
        // cleared together.
        if (columnDiff.Source.IsRowVersion && columnDiff.Target.IsRowVersion)
        {
          columnDiff.ResetDifference(DbColumnDifferenceElements.IsRowVersion | DbColumnDifferenceElements.Default);
        }
      }

      if (columnDiff.CheckDifference(DbColumnDifferenceElements.Precision) || columnDiff.CheckDifference(DbColumnDifferenceElements.Scale) || columnDiff.CheckDifference(DbColumnDifferenceElements.MaxLength))
      {
        // Sizes start at -1; any that GetNormalizedServerDataType leaves unset stay -1 and so
        // match no real stored size.
        int sourceLength = -1, sourcePrecision = -1, sourceScale = -1;
        string sourceDataTypeName = DataTypeGenerator.GetServerDataType(columnDiff.Source, false);
        DataTypeGenerator.GetNormalizedServerDataType(sourceDataTypeName, ref sourceLength, ref sourcePrecision, ref sourceScale);

        int targetLength = -1, targetPrecision = -1, targetScale = -1;
        string targetDataTypeName = DataTypeGenerator.GetServerDataType(columnDiff.Target, false);
        DataTypeGenerator.GetNormalizedServerDataType(targetDataTypeName, ref targetLength, ref targetPrecision, ref targetScale);

        // The type names are passed by value, so the comparison uses the full strings from
        // GetServerDataType; if the types differ, all three size flags stay.
        if (string.Compare(sourceDataTypeName, targetDataTypeName, true) == 0)
        {
          if (columnDiff.CheckDifference(DbColumnDifferenceElements.Precision))
          {
            // A flag is cleared when the value parsed from one side's type equals the other side's
            // stored value, in either direction. For example, if the source type yields precision
            // 10 and Target.Precision is 10, the flag clears even when Source.Precision differs.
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
    }

    /// <summary>
    /// Mirrors the column size check, but the type strings come straight from each parameter's
    /// ServerDataType, and length is compared against Length.
    /// </summary>
    protected override void VisitParameterDifference(DbProcedureParameterDifference parameterDiff)
    {
      if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Precision) || parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Scale) || parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Length))
      {
        int length = -1, precision = -1, scale = -1;
        string sourceDataTypeName = parameterDiff.Source.ServerDataType;
        DataTypeGenerator.GetNormalizedServerDataType(sourceDataTypeName, ref length, ref precision, ref scale);

        int targetLength = -1, targetPrecision = -1, targetScale = -1;
        string targetDataTypeName = parameterDiff.Target.ServerDataType;
        DataTypeGenerator.GetNormalizedServerDataType(sourceDataTypeName, ref targetLength, ref targetPrecision, ref targetScale);

        if (string.Compare(sourceDataTypeName, targetDataTypeName, true) == 0)
        {
          if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Precision))
          {
            if (precision == parameterDiff.Target.Precision || targetPrecision == parameterDiff.Source.Precision)
              parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Precision);
          }

          if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Scale))
          {
            if (scale == parameterDiff.Target.Scale || targetScale == parameterDiff.Source.Scale)
              parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Scale);
          }

          if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Length))
          {
            if (length == parameterDiff.Target.Length || targetLength == parameterDiff.Source.Length)
              parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Length);
          }
        }

      }
    }

    protected override void VisitUniqueKeyDifferenceTree(DbUniqueKeyDifferenceTree obj)
    {
      // Emptying all four lists means no unique-key change of any kind reaches the update.
      obj.DroppedObjects.Clear();
      obj.AddedObjects.Clear();
      obj.ChangedObjects.Clear();
      obj.UnchangedObjects.Clear();
    }
    
    /// <summary>
    /// Returns whether the primary-key difference is discarded; views always are. When it is, the
    /// related nullability and key flags on the key's columns are reset as well.
    /// </summary>
    protected override bool PrimaryKeyRejected(DbPrimaryKey pk, DbTableBaseDifference tableDiff)
    {
      DbTableBase table = tableDiff.Source;

      if (table is DbView)
        return true;

      if (table.Columns.Any(delegate(DbColumn column) { return column.IsPrimaryKey; }))
      {
        throw new InvalidOperationException();
      }

      // The calculated key is every column marked IsUnique, in table order; it may be empty.
      List<DbColumn> calculatedKey = this.GetCalculatedEntityKey(table);
      
      // Column names are compared with the target server's case sensitivity.
      bool rejected = DbConstraintDifference.CompareColumns(pk.Columns, calculatedKey, new ComparisonOptions(TargetServer.CaseSensitive));
      if (rejected)
      {
        foreach (DbColumnDifference columnDiff in tableDiff.Columns.ChangedObjects)
        {
          // ISNULL IS NOT NULL
          if (columnDiff.CheckDifference(DbColumnDifferenceElements.IsNullable))
          {
            // Both sides are checked, since either column object may be the one held in
            // pk.Columns.
            if (pk.Columns.Contains(columnDiff.Target) || pk.Columns.Contains(columnDiff.Source))
              // If the Isnullable property of a primary key column is changed then reject it.
              columnDiff.ResetDifference(DbColumnDifferenceElements.IsNullable);
          }

          //	PRIMARY KEY
          if (columnDiff.CheckDifference(DbColumnDifferenceElements.IsPrimaryKey))
          {
            if (pk.Columns.Contains(columnDiff.Target) || pk.Columns.Contains(columnDiff.Source))
              columnDiff.ResetDifference(DbColumnDifferenceElements.IsPrimaryKey);
          }
        }

        // Runs after the loop so it sees every flag just reset.
        ProcessEmptyDifferences(tableDiff.Columns);
      }

      return rejected;
    }
    

    protected override void VisitForeignKeyDifference(DbForeignKeyDifference obj)
    {
      if (obj.IsDeleteActionChanged)
      {
        // A change is ignored when either side is Default; for example, a change between Default
        // and any other action is reset.
        if (obj.Source.DeleteAction == DbChangeAction.Default || obj.Target.DeleteAction == DbChangeAction.Default)
          obj.ResetDeleteActionChanged();
      }

      base.VisitForeignKeyDifference(obj);
    }


    #endregion DifferenciesRejector

    #region Methods

    private List<DbColumn> GetCalculatedEntityKey(DbTableBase table)
    {
      List<DbColumn> uniqueColumns = new List<DbColumn>();
      foreach (DbColumn column in table.Columns)
      {
        if (column.IsUnique)
          uniqueColumns.Add(column);
      }
      return uniqueColumns;
    }
    
    #endregion Methods

    #region Properties

    /// <summary>
    /// A new generator is created on every access, so VisitColumnDifference builds four per call.
    /// </summary>
    private IBaseDataTypeGenerator DataTypeGenerator
    {
      get { return TargetServer.CreateDataTypeGenerator(CurrentVendor.ServerVersion); }
    }
    
    #endregion Properties
  }
}
