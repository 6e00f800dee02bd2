/*
 * Walks a database-versus-model difference tree and clears column, foreign-key and parameter
 * differences that should not produce changes. Visit stores the model-to-database converter before
 * the base traversal runs. The column callback needs that converter to find which side of a column
 * difference comes from the model, then checks the model's preserve settings and column defaults.
 * Precision, scale and length differences that survive are re-checked by normalising server type
 * names, so differences that only reflect how a type is written are dropped.
 */
namespace EntityDeveloper.DataAccess.UpdatingServices
{
  using EntityDeveloper.UpdatingServices;

  public class DataAccessDifferenciesRejector : DifferenciesRejector
  {
    /// <summary>
    /// Set by Visit and read in VisitColumnDifference through ColumnsInfo, so it is only meaningful
    /// during a Visit call.
    /// </summary>
    private DataAccessModelToDbObjectConverter converter;

    public override void Visit(DbDatabaseDifference databaseDiff, ContextModel model, ModelToDbObjectConverterBase converter, bool isDatabaseSource)
    {
      // Assigned before base.Visit because the traversal calls VisitColumnDifference, which
      // dereferences it. The cast throws InvalidCastException for any other converter type.
      this.converter = (DataAccessModelToDbObjectConverter)converter;
      base.Visit(databaseDiff, model, converter, isDatabaseSource);
    }

    /// <summary>
    /// Delete-action changes on foreign keys are cleared before base handling, so the base visitor
    /// sees the key without them.
    /// </summary>
    protected override void VisitForeignKeyDifference(DbForeignKeyDifference obj)
    {
      if (obj.IsDeleteActionChanged)
        obj.ResetDeleteActionChanged();
      base.VisitForeignKeyDifference(obj);
    }

    /// <summary>
    /// First unconditionally drops comment, collation, Unicode and server-data-type differences.
    /// Then it decides type, size and default differences from the model column and settings.
    /// Finally it compares normalised server types.
    /// </summary>
    protected override void VisitColumnDifference(DbColumnDifference columnDiff)
    {
      if (columnDiff.CheckDifference(DbColumnDifferenceElements.Comment))
        columnDiff.ResetDifference(DbColumnDifferenceElements.Comment);

      if (columnDiff.CheckDifference(DbColumnDifferenceElements.Collation))
        columnDiff.ResetDifference(DbColumnDifferenceElements.Collation);

      if (columnDiff.CheckDifference(DbColumnDifferenceElements.Unicode))
        columnDiff.ResetDifference(DbColumnDifferenceElements.Unicode);

      if (columnDiff.CheckDifference(DbColumnDifferenceElements.ServerDataType))
        columnDiff.ResetDifference(DbColumnDifferenceElements.ServerDataType);

      if (columnDiff.CheckDifference(DbColumnDifferenceElements.DataType) ||
        columnDiff.CheckDifference(DbColumnDifferenceElements.Precision) ||
        columnDiff.CheckDifference(DbColumnDifferenceElements.Scale) ||
        columnDiff.CheckDifference(DbColumnDifferenceElements.Length) ||
        columnDiff.CheckDifference(DbColumnDifferenceElements.DefaultValue) ||
        columnDiff.CheckDifference(DbColumnDifferenceElements.Unicode))
      {
        DbColumn modelColumn = null;
        DataAccessColumn dataAccessColumn = null;
        // ColumnsInfo is keyed by DbColumn, and Source is tried before Target. The side found
        // supplies the data-access column, and the other side is held in modelColumn.
        if (converter.ColumnsInfo.TryGetValue(columnDiff.Source, out var classInfo))
        {
          dataAccessColumn = classInfo.Column;
          modelColumn = columnDiff.Target;
        }
        else if (converter.ColumnsInfo.TryGetValue(columnDiff.Target, out classInfo))
        {
          dataAccessColumn = classInfo.Column;
          modelColumn = columnDiff.Source;
        }

        if (dataAccessColumn != null)
        {
          var modelSettings = (DataAccessModelSettings)Model.Settings;

          // A data-type difference is weighed only when the column has no explicit SqlType.
          if (columnDiff.CheckDifference(DbColumnDifferenceElements.DataType) &&
            string.IsNullOrEmpty(dataAccessColumn.SqlType) == true)
          {
            // The data-type difference is dropped unless both PreserveColumnDetails and
            // PreserveColumnType are on.
            if (!(modelSettings.PreserveColumnDetails && modelSettings.PreserveColumnType))
            {
              columnDiff.ResetDifference(DbColumnDifferenceElements.DataType); // no reason to change data type
            }
            else
            {
              var propertyType = classInfo.PropertyType;
              // Plain DataAccessType is used as is and an enum type uses its underlying type.
              // Anything else counts as Varchar.
              var propertyDataType = propertyType is DataAccessType ?
                (DataAccessType)propertyType : propertyType is DataAccessEnumType ?
                ((DataAccessEnumType)propertyType).DataAccessUnderlyingDataType :
                DataAccessType.Varchar;

              DataTypeInfo standardType = DataAccessTypeUtils.ToDatabaseType(propertyDataType);

              var isFixedLength = TargetServer.GetIsFixedLength(modelColumn.ServerDataType);
              var isNational = TargetServer.GetIsNational(modelColumn.ServerDataType);

              // For example, an Int32 property gives a standard type of int. If modelColumn's
              // DataType is int and the fixed-length and national flags read from its server type
              // name agree with the column, the difference is cleared.
              if (standardType.DataType == modelColumn.DataType &&
                (dataAccessColumn.FixedLength == isFixedLength) &&
                dataAccessColumn.Unicode == isNational)
              {
                // no reason to change data type because the underlying types are equal and matches to the property type 
                columnDiff.ResetDifference(DbColumnDifferenceElements.DataType);
              }
            }
          }

          if (!(modelSettings.PreserveColumnDetails && modelSettings.PreserveColumnType))
          {
            // Only an empty-string Default clears the difference, and a null Default leaves it.
            if (columnDiff.CheckDifference(DbColumnDifferenceElements.DefaultValue) &&
              dataAccessColumn.Default == "")
            {
              columnDiff.ResetDifference(DbColumnDifferenceElements.DefaultValue); // no reason to change default value
            }
          }

          // Each size value falls back from the column to the model default and then to -1, which
          // counts as unspecified. For example, Length null with DefaultLength null gives -1, so a
          // length difference is cleared, whereas Length 50 keeps it.
          if (!modelSettings.PreserveColumnDetails)
          {
            var dataAccessModel = (DataAccessContextModel)Model;
            int columnLength = dataAccessColumn.Length != null ? dataAccessColumn.Length.Value :
              dataAccessModel.DefaultLength != null ? dataAccessModel.DefaultLength.Value : -1;
            int columnPrecision = dataAccessColumn.Precision != null ? dataAccessColumn.Precision.Value :
              dataAccessModel.DefaultPrecision != null ? dataAccessModel.DefaultPrecision.Value : -1;
            int columnScale = dataAccessColumn.Scale != null ? dataAccessColumn.Scale.Value :
              dataAccessModel.DefaultScale != null ? dataAccessModel.DefaultScale.Value : -1;
            // Unicode falls back to the model's DefaultUnicode, and a false result clears a
            // Unicode difference.
            bool unicodeColumn = dataAccessColumn.Unicode != null ? dataAccessColumn.Unicode.Value :
              dataAccessModel.DefaultUnicode;

            if (columnDiff.CheckDifference(DbColumnDifferenceElements.Precision) &&
              columnPrecision < 0)
            {
              columnDiff.ResetDifference(DbColumnDifferenceElements.Precision); // no reason to change precision
            }

            if (columnDiff.CheckDifference(DbColumnDifferenceElements.Scale) &&
              columnScale < 0)
            {
              columnDiff.ResetDifference(DbColumnDifferenceElements.Scale); // no reason to change scale
            }

            if (columnDiff.CheckDifference(DbColumnDifferenceElements.Length) &&
              columnLength < 0)
            {
              columnDiff.ResetDifference(DbColumnDifferenceElements.Length); // no reason to change length
            }

            if (columnDiff.CheckDifference(DbColumnDifferenceElements.Unicode) &&
              unicodeColumn == false)
            {
              columnDiff.ResetDifference(DbColumnDifferenceElements.Unicode); // no reason to change unicode
            }
          }
        }
      }

      if (columnDiff.CheckDifference(DbColumnDifferenceElements.Precision) ||
        columnDiff.CheckDifference(DbColumnDifferenceElements.Scale) ||
        columnDiff.CheckDifference(DbColumnDifferenceElements.Length))
      {
        // Only runs when the data types agree, because with a type change the sizes are expected
        // to differ.
        if (!columnDiff.CheckDifference(DbColumnDifferenceElements.DataType))
        {
          // precision and scale are a part of server data type
          IBaseDataTypeGenerator generator = TargetServer.CreateDataTypeGenerator(CurrentVendor.ServerVersion);

          // Both sides start at -1 and are filled by normalising the server type string the
          // generator builds for each column.
          var sourceMaxLength = -1;
          var sourcePrecision = -1;
          var sourceScale = -1;
          var sourceServerDataType = generator.GetServerDataType(columnDiff.Source, false);
          generator.GetNormalizedServerDataType(sourceServerDataType, ref sourceMaxLength, ref sourcePrecision, ref sourceScale);

          var targetMaxLength = -1;
          var targetPrecision = -1;
          var targetScale = -1;
          var targetServerDataType = generator.GetServerDataType(columnDiff.Target, false);
          generator.GetNormalizedServerDataType(targetServerDataType, ref targetMaxLength, ref targetPrecision, ref targetScale);

          // A difference is cleared when either side's normalised value equals the other side's
          // declared value. For example, a source precision of 10 normalised from its type matches
          // a target Precision of 10.
          if (columnDiff.CheckDifference(DbColumnDifferenceElements.Precision) &&
            (sourcePrecision == columnDiff.Target.Precision || targetPrecision == columnDiff.Source.Precision))
          {
            columnDiff.ResetDifference(DbColumnDifferenceElements.Precision);
          }
          if (columnDiff.CheckDifference(DbColumnDifferenceElements.Scale) &&
            (sourceScale == columnDiff.Target.Scale || targetScale == columnDiff.Source.Scale))
          {
            columnDiff.ResetDifference(DbColumnDifferenceElements.Scale);
          }
          if (columnDiff.CheckDifference(DbColumnDifferenceElements.Length) &&
            (sourceMaxLength == columnDiff.Target.MaxLength || targetMaxLength == columnDiff.Source.MaxLength))
          {
            columnDiff.ResetDifference(DbColumnDifferenceElements.Length);
          }
        }
      }
    }

    protected override void VisitParameterDifference(DbProcedureParameterDifference parameterDiff)
    {
      // Output and InputOutput are treated as equivalent in either order, for example a Source of
      // Output and a Target of InputOutput. Other direction changes, such as Input to Output, are
      // kept.
      if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.ParameterDirection) &&
        (parameterDiff.Source.ParameterDirection == ParameterDirection.InputOutput &&
          parameterDiff.Target.ParameterDirection == ParameterDirection.Output ||
         parameterDiff.Source.ParameterDirection == ParameterDirection.Output &&
          parameterDiff.Target.ParameterDirection == ParameterDirection.InputOutput))
      {
        parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.ParameterDirection);
      }

      // Parameters use the ServerDataType stored on each side rather than one regenerated by the
      // generator.
      if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Precision) ||
        parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Scale) ||
        parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Length))
      {
        // precision and scale are a part of server data type
        IBaseDataTypeGenerator generator = TargetServer.CreateDataTypeGenerator(CurrentVendor.ServerVersion);

        var sourceMaxLength = -1;
        var sourcePrecision = -1;
        var sourceScale = -1;
        var sourceServerDataType = parameterDiff.Source.ServerDataType;
        generator.GetNormalizedServerDataType(sourceServerDataType, ref sourceMaxLength, ref sourcePrecision, ref sourceScale);

        var targetMaxLength = -1;
        var targetPrecision = -1;
        var targetScale = -1;
        var targetServerDataType = parameterDiff.Target.ServerDataType;
        generator.GetNormalizedServerDataType(sourceServerDataType, ref targetMaxLength, ref targetPrecision, ref targetScale);

        // Sizes are reconciled only when both server type names match ignoring case, for example
        // "NUMBER" and "number". Each difference is then cleared when a normalised value matches
        // the opposite side's declared one.
        if (string.Compare(sourceServerDataType, targetServerDataType, true) == 0)
        {
          if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Precision) &&
            (sourcePrecision == parameterDiff.Target.Precision || targetPrecision == parameterDiff.Source.Precision))
          {
            parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Precision);
          }
          if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Scale) &&
            (sourceScale == parameterDiff.Target.Scale || targetScale == parameterDiff.Source.Scale))
          {
            parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Scale);
          }
          if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Length) &&
            (sourceMaxLength == parameterDiff.Target.Length || targetMaxLength == parameterDiff.Source.Length))
          {
            parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Length);
          }
        }
      }
    }
  }
}
