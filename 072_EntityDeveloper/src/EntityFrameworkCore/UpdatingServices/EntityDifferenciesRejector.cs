/*
 * Clears differences between the database objects built from the model and the real database when
 * they should not count as changes. It resets flags on foreign key, column and procedure parameter
 * difference objects as the base visitor walks them. Visit must run first, because it stores the
 * converter whose ColumnsInfo maps converted columns back to entity columns. Column differences
 * pass through three stages: elements that are reset unconditionally, then rules that compare the
 * entity column with the database column under the model's preserve settings, then a check of
 * length, precision and scale through the server's data type generator. Parameter differences
 * treat Output and InputOutput as equal and compare sizes when the type names match.
 */
using EntityDeveloper.UpdatingServices;
using System;
using System.Linq;

namespace EntityDeveloper.EntityFrameworkCore.UpdatingServices
{
  public class EntityDifferenciesRejector : DifferenciesRejector
  {
    /// <summary>
    /// Set in Visit before the base walk starts. VisitColumnDifference reads its ColumnsInfo to
    /// find the entity column and data type behind a converted database column.
    /// </summary>
    EntityModelToDbObjectConverter converter;

    /// <summary>
    /// The cast throws InvalidCastException for any other converter type before a single difference
    /// is visited.
    /// </summary>
    public override void Visit(DbDatabaseDifference databaseDiff, ContextModel model, ModelToDbObjectConverterBase converter, bool isDatabaseSource) {
      this.converter = (EntityModelToDbObjectConverter)converter;
      base.Visit(databaseDiff, model, converter, isDatabaseSource);
    }

    /// <summary>
    /// A changed delete action on a foreign key is dropped before the base visitor handles the
    /// key's other differences.
    /// </summary>
    protected override void VisitForeignKeyDifference(DbForeignKeyDifference obj) {
      if (obj.IsDeleteActionChanged) {
        obj.ResetDeleteActionChanged();
      }
      base.VisitForeignKeyDifference(obj);
    }

    protected override void VisitColumnDifference(DbColumnDifference columnDiff) {
      // Created lazily and shared by the default-value check and the size check below, so each
      // column builds at most one generator.
      IBaseDataTypeGenerator dataTypeGenerator = null;
      // Sequence name, collation, IsUnicode and identity increment differences are reset here
      // whenever they are flagged, so later checks never see them.
      if (columnDiff.CheckDifference(DbColumnDifferenceElements.SequenceName)) {
        columnDiff.ResetDifference(DbColumnDifferenceElements.SequenceName);
      }
      if (columnDiff.CheckDifference(DbColumnDifferenceElements.Collation)) {
        columnDiff.ResetDifference(DbColumnDifferenceElements.Collation);
      }
      if (columnDiff.CheckDifference(DbColumnDifferenceElements.IsUnicode)) {
        columnDiff.ResetDifference(DbColumnDifferenceElements.IsUnicode);
      }
      if (columnDiff.CheckDifference(DbColumnDifferenceElements.IdentityIncrement)) {
        columnDiff.ResetDifference(DbColumnDifferenceElements.IdentityIncrement);
      }
      // The model-aware rules below run only when at least one of these elements differs.
      if (columnDiff.CheckDifference(DbColumnDifferenceElements.ComputedColumnExpression)
        || columnDiff.CheckDifference(DbColumnDifferenceElements.Length) || columnDiff.CheckDifference(DbColumnDifferenceElements.Precision) || columnDiff.CheckDifference(DbColumnDifferenceElements.Scale)
        || columnDiff.CheckDifference(DbColumnDifferenceElements.DataType) || columnDiff.CheckDifference(DbColumnDifferenceElements.IsNullable) || columnDiff.CheckDifference(DbColumnDifferenceElements.Default)
        || columnDiff.CheckDifference(DbColumnDifferenceElements.IsUnicode)) {
        EntityColumn entityColumn = null;
        DbColumn dbColumn = null;
        ColumnInfo columnInfo;
        // The entity column can be on either side of the comparison. Whichever of Source or Target
        // is found in ColumnsInfo is the model side, and the other side becomes dbColumn. If
        // neither is found, entityColumn stays null and only the size check after this block
        // applies.
        if(this.converter.ColumnsInfo.TryGetValue(columnDiff.Source, out columnInfo)) {
          entityColumn = columnInfo.Column;
          dbColumn = columnDiff.Target;
        }
        else if (this.converter.ColumnsInfo.TryGetValue(columnDiff.Target, out columnInfo)) {
          entityColumn = columnInfo.Column;
          dbColumn = columnDiff.Source;
        }

        if(entityColumn != null) {
          EntityModelSettings settings = this.Model.Settings;
          // A DataType difference is dropped when the entity column has no explicit SqlType and
          // either the two preserve settings are not both on, or the mapped type matches the
          // database column.
          if(columnDiff.CheckDifference(DbColumnDifferenceElements.DataType)) {
            if(string.IsNullOrEmpty(entityColumn.SqlType)) {
              if(settings.PreserveColumnDetails && settings.PreserveColumnType) {
                // The entity's CLR-level type is converted to a database type, and the
                // fixed-length and national flags are read from the database column's server type
                // text. All three must agree before the difference is reset.
                DataTypeInfo typeInfo = columnInfo.GetEntityDataType().ToDatabaseType();
                bool isFixedLength = TargetServer.GetIsFixedLength(dbColumn.ServerDataType);
                bool isNational = TargetServer.GetIsNational(dbColumn.ServerDataType);
                if(typeInfo.DataType == dbColumn.DataType && entityColumn.FixedLength == isFixedLength && entityColumn.Unicode == isNational) {
                  columnDiff.ResetDifference(DbColumnDifferenceElements.DataType);
                }
              }
              else {
                columnDiff.ResetDifference(DbColumnDifferenceElements.DataType);
              }
            }
          }
          // This is a second chance for DataType: names are matched through the server's
          // predefined types, so two spellings that the same PredefineServerDataType recognises
          // count as equal.
          if(columnDiff.CheckDifference(DbColumnDifferenceElements.DataType)) {
            // With an explicit SqlType, that SqlType is compared to the database column's server
            // type.
            if(!string.IsNullOrEmpty(entityColumn.SqlType) && dbColumn != null && !string.IsNullOrEmpty(dbColumn.ServerDataType)) {
              // Check types with equal names
              PredefineServerDataType serverType = TargetServer.ServerDataTypes.FirstOrDefault(s => s.CheckTypeName(dbColumn.ServerDataType));
              if(serverType != null && serverType.CheckTypeName(entityColumn.SqlType)) {
                columnDiff.ResetDifference(DbColumnDifferenceElements.DataType);
              }
            }
            else {
              // Without an explicit SqlType, the raw server type names of the two sides are
              // compared instead.
              if(!string.IsNullOrEmpty(columnDiff.Source.ServerDataType) && !string.IsNullOrEmpty(columnDiff.Target.ServerDataType)) {
                // Check types with equal names
                PredefineServerDataType serverType = TargetServer.ServerDataTypes.FirstOrDefault(s => s.CheckTypeName(columnDiff.Source.ServerDataType));
                if(serverType != null && serverType.CheckTypeName(columnDiff.Target.ServerDataType)) {
                  columnDiff.ResetDifference(DbColumnDifferenceElements.DataType);
                }
              }
            }
          }
          // When the preserve settings are not both on, an entity default that is the empty string
          // (not null) never counts as different from the database default.
          if(!settings.PreserveColumnDetails || !settings.PreserveColumnType) {
            if(columnDiff.CheckDifference(DbColumnDifferenceElements.Default) && entityColumn.Default == "") {
              columnDiff.ResetDifference(DbColumnDifferenceElements.Default);
            }
          }
          // When both sides carry a default, the generator normalises the entity default for the
          // column's CLR type. The result is compared with the database text as an exact,
          // case-sensitive string, and equality means no change.
          if(columnDiff.CheckDifference(DbColumnDifferenceElements.Default) && !string.IsNullOrEmpty(entityColumn.Default) && !string.IsNullOrEmpty(dbColumn.DefaultValue)) {
            if(dataTypeGenerator == null) {
              dataTypeGenerator = TargetServer.CreateDataTypeGenerator(CurrentVendor.ServerVersion);
            }
            Type netType = columnInfo.GetEntityDataType().ToNetType();
            if(dataTypeGenerator.NormalizeDefaultValue(netType, entityColumn.Default) == dbColumn.DefaultValue) {
              columnDiff.ResetDifference(DbColumnDifferenceElements.Default);
            }
          }
          // Without PreserveColumnDetails, a size facet that the column does not set falls back to
          // the model default, or to -1 when that is also unset. A negative value means the model
          // leaves the facet open, so its difference is dropped. For example, Length null with
          // DefaultLength null gives -1, and a Length difference is reset.
          if(!settings.PreserveColumnDetails) {
            int length = entityColumn.Length.HasValue ? entityColumn.Length.Value : (this.Model.DefaultLength.HasValue ? this.Model.DefaultLength.Value : -1);
            int precision = entityColumn.Precision.HasValue ? entityColumn.Precision.Value : (this.Model.DefaultPrecision.HasValue ? this.Model.DefaultPrecision.Value : -1);
            int scale = entityColumn.Scale.HasValue ? entityColumn.Scale.Value : (this.Model.DefaultScale.HasValue ? this.Model.DefaultScale.Value : -1);
            // Unicode falls back to the model's DefaultUnicode. A false value drops an IsUnicode
            // difference in the same way.
            bool unicode = entityColumn.Unicode.HasValue ? entityColumn.Unicode.Value : this.Model.DefaultUnicode;

            if(columnDiff.CheckDifference(DbColumnDifferenceElements.Precision) && precision < 0) {
              columnDiff.ResetDifference(DbColumnDifferenceElements.Precision);
            }
            if(columnDiff.CheckDifference(DbColumnDifferenceElements.Scale) && scale < 0) {
              columnDiff.ResetDifference(DbColumnDifferenceElements.Scale);
            }
            if(columnDiff.CheckDifference(DbColumnDifferenceElements.Length) && length < 0) {
              columnDiff.ResetDifference(DbColumnDifferenceElements.Length);
            }
            if(columnDiff.CheckDifference(DbColumnDifferenceElements.IsUnicode) && !unicode) {
              columnDiff.ResetDifference(DbColumnDifferenceElements.IsUnicode);
            }
          }
          // A computed-expression difference is ignored whenever either side has a default value.
          if(columnDiff.CheckDifference(DbColumnDifferenceElements.ComputedColumnExpression)) {
            if(!string.IsNullOrEmpty(entityColumn.Default) || (dbColumn != null && !string.IsNullOrEmpty(dbColumn.DefaultValue))) {
              columnDiff.ResetDifference(DbColumnDifferenceElements.ComputedColumnExpression);
            }
          }
          // A primary-key property that is non-nullable in the model matches a primary-key
          // database column reported as nullable, so that IsNullable difference is dropped. Only
          // properties reached through a PropertyMappingValue owner are checked.
          if(columnDiff.CheckDifference(DbColumnDifferenceElements.IsNullable)) {
            EntityDeveloper.Mapping.PropertyMappingValue propertyMappingValue = entityColumn.Owner as EntityDeveloper.Mapping.PropertyMappingValue;
            if(propertyMappingValue != null) {
              EntityProperty entityProperty = propertyMappingValue.Property as EntityProperty;
              if(entityProperty != null && entityProperty.PrimaryKey && !entityProperty.Nullable && dbColumn != null && dbColumn.IsPrimaryKey && dbColumn.Nullable) {
                columnDiff.ResetDifference(DbColumnDifferenceElements.IsNullable);
              }
            }
          }
        }
      }
      // This size check applies to every column, mapped or not, and only when no DataType
      // difference remains.
      if (columnDiff.CheckDifference(DbColumnDifferenceElements.Precision) || columnDiff.CheckDifference(DbColumnDifferenceElements.Scale) || columnDiff.CheckDifference(DbColumnDifferenceElements.Length)) {
        if(!columnDiff.CheckDifference(DbColumnDifferenceElements.DataType)) {
          if(dataTypeGenerator == null) {
            dataTypeGenerator = TargetServer.CreateDataTypeGenerator(CurrentVendor.ServerVersion);
          }
          int sourceLength = -1;
          int sourcePrecision = -1;
          int sourceScale = -1;
          // Each side's full server type text is generated and parsed back into length, precision
          // and scale. A facet the text does not carry stays at -1.
          string sourceServerDataType = dataTypeGenerator.GetServerDataType(columnDiff.Source, false);
          dataTypeGenerator.GetNormalizedServerDataType(sourceServerDataType, ref sourceLength, ref sourcePrecision, ref sourceScale);

          int targetLength = -1;
          int targetPrecision = -1;
          int targetScale = -1;
          string targetServerDataType = dataTypeGenerator.GetServerDataType(columnDiff.Target, false);
          dataTypeGenerator.GetNormalizedServerDataType(targetServerDataType, ref targetLength, ref targetPrecision, ref targetScale);

          // The predefined type is found through either the generated target text or the target's
          // raw server type name, so the code can read which facets that type supports.
          PredefineServerDataType serverType = TargetServer.ServerDataTypes.FirstOrDefault(s => s.CheckTypeName(targetServerDataType) || s.CheckTypeName(columnDiff.Target.ServerDataType));

          if (columnDiff.CheckDifference(DbColumnDifferenceElements.Precision)) {
            // Precision matches when one side's parsed value equals the other side's stored value.
            // Otherwise it is still dropped if the type does not support precision at all.
            if (sourcePrecision == columnDiff.Target.Precision || targetPrecision == columnDiff.Source.Precision) {
              columnDiff.ResetDifference(DbColumnDifferenceElements.Precision);
            }
            else {
              if (serverType != null && !serverType.IsPrecisionSupport) {
                columnDiff.ResetDifference(DbColumnDifferenceElements.Precision);
              }
            }
          }
          if (columnDiff.CheckDifference(DbColumnDifferenceElements.Scale)) {
            // Scale follows the same rule as precision: a cross-side match, or a type without
            // scale support.
            if (sourceScale == columnDiff.Target.Scale || targetScale == columnDiff.Source.Scale) {
              columnDiff.ResetDifference(DbColumnDifferenceElements.Scale);
            }
            else {
              if (serverType != null && !serverType.IsScaleSupport) {
                columnDiff.ResetDifference(DbColumnDifferenceElements.Scale);
              }
            }
          }
          if (columnDiff.CheckDifference(DbColumnDifferenceElements.Length)) {
            // Length is compared with the stored MaxLength of the other side, then with the type's
            // support for length.
            if (sourceLength == columnDiff.Target.MaxLength || targetLength == columnDiff.Source.MaxLength) {
              columnDiff.ResetDifference(DbColumnDifferenceElements.Length);
            }
            else {
              if (serverType != null) {
                if (!serverType.IsLengthSupport) {
                  columnDiff.ResetDifference(DbColumnDifferenceElements.Length);
                }
                else if (serverType.IsFixedLength) {
                  // For a fixed-length type, a parsed length of 1 on one side against no parsed
                  // length (-1) on the other counts as the same. For example, sourceLength 1 with
                  // targetLength -1 resets Length.
                  if ((sourceLength == 1 && targetLength == -1) || (sourceLength == -1 && targetLength == 1)) {
                    columnDiff.ResetDifference(DbColumnDifferenceElements.Length);
                  }
                }
              }
            }
          }

          // If a Length difference survives and one side's generated text is VARCHAR(MAX) or
          // NVARCHAR(MAX) while the other side's server type is the bare name, a server data type
          // difference is added. That difference pairs the lowercased MAX text with the bare name,
          // and the Length flag itself is left set.
          if (columnDiff.CheckDifference(DbColumnDifferenceElements.Length) && !columnDiff.CheckDifference(DbColumnDifferenceElements.DataType)) {
            if (sourceLength == -1) {
              if ((sourceServerDataType.Equals("NVARCHAR(MAX)", StringComparison.OrdinalIgnoreCase) && columnDiff.Target.ServerDataType.Equals("NVARCHAR", StringComparison.OrdinalIgnoreCase))
                || (sourceServerDataType.Equals("VARCHAR(MAX)", StringComparison.OrdinalIgnoreCase) && columnDiff.Target.ServerDataType.Equals("VARCHAR", StringComparison.OrdinalIgnoreCase))) {
                // Returning here stops the target-side check from adding a second server data type
                // difference.
                columnDiff.AddServerDataTypeDifference(sourceServerDataType.ToLowerInvariant(), columnDiff.Target.ServerDataType);
                return;
              }
            }
            if (targetLength == -1) {
              if ((targetServerDataType.Equals("NVARCHAR(MAX)", StringComparison.OrdinalIgnoreCase) && columnDiff.Source.ServerDataType.Equals("NVARCHAR", StringComparison.OrdinalIgnoreCase))
                || (targetServerDataType.Equals("VARCHAR(MAX)", StringComparison.OrdinalIgnoreCase) && columnDiff.Source.ServerDataType.Equals("VARCHAR", StringComparison.OrdinalIgnoreCase))) {
                columnDiff.AddServerDataTypeDifference(columnDiff.Source.ServerDataType, targetServerDataType.ToLowerInvariant());
              }
            }
          }
        }
      }
    }
    protected override void VisitParameterDifference(DbProcedureParameterDifference parameterDiff) {
      if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Direction)) {
        // Output and InputOutput are treated as the same direction, in either order.
        if ((parameterDiff.Source.ParameterDirection == ParameterDirection.Output && parameterDiff.Target.ParameterDirection == ParameterDirection.InputOutput)
            || (parameterDiff.Source.ParameterDirection == ParameterDirection.InputOutput && parameterDiff.Target.ParameterDirection == ParameterDirection.Output)) {
          parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Direction);
        }
      }
      // Parameters use their stored ServerDataType text directly instead of a generated one. A new
      // generator is created on each call that reaches this point.
      if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Precision) || parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Scale) || parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Length)) {
        IBaseDataTypeGenerator dataTypeGenerator = TargetServer.CreateDataTypeGenerator(CurrentVendor.ServerVersion);

        int sourceLength = -1;
        int sourcePrecision = -1;
        int sourceScale = -1;
        string sourceServerDataType = parameterDiff.Source.ServerDataType;
        dataTypeGenerator.GetNormalizedServerDataType(sourceServerDataType, ref sourceLength, ref sourcePrecision, ref sourceScale);

        int targetLength = -1;
        int targetPrecision = -1;
        int targetScale = -1;
        string targetServerDataType = parameterDiff.Target.ServerDataType;
        dataTypeGenerator.GetNormalizedServerDataType(sourceServerDataType, ref targetLength, ref targetPrecision, ref targetScale);

        // Sizes are compared only when the two server type names are equal ignoring case. A facet
        // is dropped when a value parsed from the type text equals the stored value on either
        // parameter.
        if (string.Compare(sourceServerDataType, targetServerDataType, true) == 0) {
          if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Precision)) {
            if (sourcePrecision == parameterDiff.Target.Precision || targetPrecision == parameterDiff.Source.Precision) {
              parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Precision);
            }
          }
          if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Scale)) {
            if (sourceScale == parameterDiff.Target.Scale || targetScale == parameterDiff.Source.Scale) {
              parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Scale);
            }
          }
          if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Length)) {
            if (sourceLength == parameterDiff.Target.Length || targetLength == parameterDiff.Source.Length) {
              parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Length);
            }
          }
        }
      }
    }

    /// <summary>
    /// Narrows the base model to EntityContextModel, which provides Settings and the default size
    /// facets. The cast throws if the base model is any other kind.
    /// </summary>
    protected EntityContextModel Model {
      get { return (EntityContextModel)base.Model; }
    }
  }
}
