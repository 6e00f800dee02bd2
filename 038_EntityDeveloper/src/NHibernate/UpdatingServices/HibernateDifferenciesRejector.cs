/*
 * Drops schema differences that arise because NHibernate mappings and database providers describe
 * the same objects in different ways, so a model-to-database comparison reports fewer spurious
 * changes. Visit stores the converter before the base walk. VisitColumnDifference reads the
 * converter's ColumnsInfo to tell which side of a column difference was built from the model, so
 * Visit must run before any column visit. Column, foreign key and procedure parameter differences
 * each have individual flags reset when the two sides are judged equivalent.
 */
using System;
using EntityDeveloper.UpdatingServices;
using EntityDeveloper;
using EntityDeveloper.NHibernate;

namespace EntityDeveloper.NHibernate.UpdatingServices
{
	public class HibernateDifferenciesRejector : DifferenciesRejector
	{
		/// <summary>
		/// Set on each Visit; its ColumnsInfo links database columns built from the model to their
		/// model columns.
		/// </summary>
		HibernateModelToDbObjectConverter conv;

		public override void Visit(DbDatabaseDifference databaseDiff, ContextModel model, ModelToDbObjectConverterBase converter, bool isDatabaseSource)
		{
			conv = (HibernateModelToDbObjectConverter)converter;

			base.Visit(databaseDiff, model, converter, isDatabaseSource);
		}

		#region DatabaseTableDifference
		protected override void VisitForeignKeyDifference(DbForeignKeyDifference obj)
		{
			// Not supported 
			// http://nhibernate.jira.com/browse/NH-710
			if(obj.IsDeleteActionChanged)
			{
				obj.ResetDeleteActionChanged();
			}

			base.VisitForeignKeyDifference(obj);
		}
		#endregion

		protected override void VisitColumnDifference(DbColumnDifference columnDiff)
		{
			// Created by whichever check first needs it and then reused by the later checks in the
			// same call.
			IBaseDataTypeGenerator gen = null;
			// Providers do not always return object names in the same case. So ignore these changes.
			if(columnDiff.CheckDifference(DbColumnDifferenceElements.TableNameChanged))
			{
				columnDiff.ResetDifference(DbColumnDifferenceElements.TableNameChanged);
			}

			// Providers do not always return object names in the same case. So ignore these changes.
			if(columnDiff.CheckDifference(DbColumnDifferenceElements.DbTableNameChanged))
			{
				columnDiff.ResetDifference(DbColumnDifferenceElements.DbTableNameChanged);
			}

			if(columnDiff.CheckDifference(DbColumnDifferenceElements.IsUnicodeChanged))
			{
				columnDiff.ResetDifference(DbColumnDifferenceElements.IsUnicodeChanged);
			}

			// Providers do not always return object names in the same case. So ignore these changes.
			if(columnDiff.CheckDifference(DbColumnDifferenceElements.ColNameChanged))
			{
				columnDiff.ResetDifference(DbColumnDifferenceElements.ColNameChanged);
			}		

			if(columnDiff.CheckDifference(DbColumnDifferenceElements.DataTypeChanged) ||
				columnDiff.CheckDifference(DbColumnDifferenceElements.PrecisionChanged) ||
				columnDiff.CheckDifference(DbColumnDifferenceElements.ScaleChanged) ||
				columnDiff.CheckDifference(DbColumnDifferenceElements.MaxLenghtChanged) ||
				columnDiff.CheckDifference(DbColumnDifferenceElements.DefaultValueChanged) ||
				columnDiff.CheckDifference(DbColumnDifferenceElements.IsUnicodeChanged))
			{
				DbColumn dc = null;
				HibernateColumn model_col = null;
				ColumnInfo column_info;
				// One side was built from the model and the other is the real database column.
				// Whichever side ColumnsInfo knows supplies model_col and column_info, and dc
				// becomes the opposite side. If neither side is known, no model-based reset
				// happens.
				if(conv.ColumnsInfo.TryGetValue(columnDiff.Source, out column_info))
				{
					model_col = column_info.Column;
					dc = columnDiff.Target;
				}
				else if(conv.ColumnsInfo.TryGetValue(columnDiff.Target, out column_info))
				{
					model_col = column_info.Column;
					dc = columnDiff.Source;
				}
				if(model_col != null)
				{
					HibernateModelSettings settings = (HibernateModelSettings)Model.Settings;

					// Without an explicit SqlType the column type comes from the mapping. Unless
					// both PreserveColumnDetails and PreserveColumnType are on, the type change is
					// dropped outright. With both on, it is dropped only when the mapped storage
					// type, the fixed-length flag and the national flag all match the database
					// column, so a model column whose Unicode is null never matches.
					if(columnDiff.CheckDifference(DbColumnDifferenceElements.DataTypeChanged) && string.IsNullOrEmpty(model_col.SqlType))
					{
						if(!(settings.PreserveColumnDetails && settings.PreserveColumnType))
						{
							columnDiff.ResetDifference(DbColumnDifferenceElements.DataTypeChanged);
						}
						else
						{
							DataTypeInfo mtype = HibernateTypes.ToDatabaseType(column_info.GetHibernateType());
							// db column type could differ (for example NVARCHAR <-> VARCHAR, NCHAR <-> CHAR)
							// We should check this before reset
							bool columnFixedLength = TargetServer.GetIsFixedLength(dc.ServerDataType);
							bool columnNational = TargetServer.GetIsNational(dc.ServerDataType);
							if(mtype.DataType == dc.DataType && model_col.FixedLength == columnFixedLength && model_col.Unicode == columnNational)
							{
								columnDiff.ResetDifference(DbColumnDifferenceElements.DataTypeChanged);
							}
						}
					}

					if(!(settings.PreserveColumnDetails && settings.PreserveColumnType))
					{
						// An empty-string default, as opposed to null, counts as no default when
						// column details and type are not both preserved.
						if(columnDiff.CheckDifference(DbColumnDifferenceElements.DefaultValueChanged) && model_col.Default == "")
						{
							columnDiff.ResetDifference(DbColumnDifferenceElements.DefaultValueChanged);
						}
					}

					// When both sides have a default, the model text is normalized by the server's
					// type generator for the column's .NET type and compared with the database
					// text; an exact match drops the change.
					if(columnDiff.CheckDifference(DbColumnDifferenceElements.DefaultValueChanged) &&
						!string.IsNullOrEmpty(model_col.Default) && !string.IsNullOrEmpty(dc.DefaultValue))
					{
						if(gen == null)
						{
							gen = TargetServer.CreateDataTypeGenerator(CurrentVendor.ServerVersion);
						}
						Type netType = HibernateTypes.ToNetType(column_info.GetHibernateType());
						if(gen.NormalizeDefaultValue(netType, model_col.Default) == dc.DefaultValue)
						{
							columnDiff.ResetDifference(DbColumnDifferenceElements.DefaultValueChanged);
						}
					}

					if(!settings.PreserveColumnDetails)
					{
						// Each effective size is the column's own value, else the model-wide
						// default, else -1, which means the model leaves it unset. For example,
						// with no column Length and no DefaultLength, len is -1 and a length
						// difference is dropped.
						int len = model_col.Length.HasValue ? model_col.Length.Value :
							(((HibernateContextModel)Model).DefaultLength.HasValue ? ((HibernateContextModel)Model).DefaultLength.Value : -1);
						int prec = model_col.Precision.HasValue ? model_col.Precision.Value :
							(((HibernateContextModel)Model).DefaultPrecision.HasValue ? ((HibernateContextModel)Model).DefaultPrecision.Value : -1);
						int scale = model_col.Scale.HasValue ? model_col.Scale.Value :
							(((HibernateContextModel)Model).DefaultScale.HasValue ? ((HibernateContextModel)Model).DefaultScale.Value : -1);
                        bool unicode = model_col.Unicode ?? ((HibernateContextModel)Model).DefaultUnicode;
						if(columnDiff.CheckDifference(DbColumnDifferenceElements.PrecisionChanged) && prec < 0)
						{
							columnDiff.ResetDifference(DbColumnDifferenceElements.PrecisionChanged);
						}

						if(columnDiff.CheckDifference(DbColumnDifferenceElements.ScaleChanged) && scale < 0)
						{
							columnDiff.ResetDifference(DbColumnDifferenceElements.ScaleChanged);
						}

						if(columnDiff.CheckDifference(DbColumnDifferenceElements.MaxLenghtChanged) && len < 0)
						{
							columnDiff.ResetDifference(DbColumnDifferenceElements.MaxLenghtChanged);
						}

						if(columnDiff.CheckDifference(DbColumnDifferenceElements.IsUnicodeChanged) && !unicode)
						{
							columnDiff.ResetDifference(DbColumnDifferenceElements.IsUnicodeChanged);
						}
					}
				}
			}

			// For size changes that remain while the type is unchanged, the generator normalizes
			// each side's server type string into length, precision and scale, starting from -1. A
			// change is dropped when one side's normalized value equals the other side's stored
			// value; for example, a source type normalized to length 50 against a target MaxLength
			// of 50.
			if(columnDiff.CheckDifference(DbColumnDifferenceElements.PrecisionChanged) ||
				columnDiff.CheckDifference(DbColumnDifferenceElements.ScaleChanged) ||
				columnDiff.CheckDifference(DbColumnDifferenceElements.MaxLenghtChanged))
			{
				if(!columnDiff.CheckDifference(DbColumnDifferenceElements.DataTypeChanged))
				{
					if(gen == null)
					{
						gen = TargetServer.CreateDataTypeGenerator(CurrentVendor.ServerVersion);
					}

					int len_s = -1;
					int prec_s = -1;
					int scale_s = -1;
					string sql_type_s = DataTypeGeneratorExtensions.GetServerDataType(gen, columnDiff.Source, false);
					gen.GetNormalizedServerDataType(sql_type_s, ref len_s, ref prec_s, ref scale_s);

					int len_t = -1;
					int prec_t = -1;
					int scale_t = -1;
					string sql_type_t = DataTypeGeneratorExtensions.GetServerDataType(gen, columnDiff.Target, false);
					gen.GetNormalizedServerDataType(sql_type_t, ref len_t, ref prec_t, ref scale_t);

					if(columnDiff.CheckDifference(DbColumnDifferenceElements.PrecisionChanged))
					{
						if(prec_s == columnDiff.Target.Precision || prec_t == columnDiff.Source.Precision)
						{
							columnDiff.ResetDifference(DbColumnDifferenceElements.PrecisionChanged);
						}
					}
					if(columnDiff.CheckDifference(DbColumnDifferenceElements.ScaleChanged))
					{
						if(scale_s == columnDiff.Target.Scale || scale_t == columnDiff.Source.Scale)
						{
							columnDiff.ResetDifference(DbColumnDifferenceElements.ScaleChanged);
						}
					}
					if(columnDiff.CheckDifference(DbColumnDifferenceElements.MaxLenghtChanged))
					{
						if(len_s == columnDiff.Target.MaxLength || len_t == columnDiff.Source.MaxLength)
						{
							columnDiff.ResetDifference(DbColumnDifferenceElements.MaxLenghtChanged);
						}
					}
				}
			}
		}

		#region DatabaseProcedureDifference

		protected override void VisitParameterDifference(DbProcedureParameterDifference parameterDiff)
		{
			// Out and InputOutput directions are treated as equivalent in either order.
			if(parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.DirectionChanged))
			{
				if((parameterDiff.Source.ParameterDirection == ParameterDirection.Out && parameterDiff.Target.ParameterDirection == ParameterDirection.InputOutput) ||
					(parameterDiff.Source.ParameterDirection == ParameterDirection.InputOutput && parameterDiff.Target.ParameterDirection == ParameterDirection.Out))
				{
					parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.DirectionChanged);
				}
			}
			if(parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.PrecisionChanged) ||
				parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.ScaleChanged) ||
				parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.SizeChanged))
			{
				// A new generator is created for each parameter difference that has a size-related
				// change.
				IBaseDataTypeGenerator gen = TargetServer.CreateDataTypeGenerator(CurrentVendor.ServerVersion);

				int len_s = -1;
				int prec_s = -1;
				int scale_s = -1;
				string sql_type_s = parameterDiff.Source.ServerDataType;
				gen.GetNormalizedServerDataType(sql_type_s, ref len_s, ref prec_s, ref scale_s);

				int len_t = -1;
				int prec_t = -1;
				int scale_t = -1;
				string sql_type_t = parameterDiff.Target.ServerDataType;
				gen.GetNormalizedServerDataType(sql_type_s, ref len_t, ref prec_t, ref scale_t);

				// Size-related resets apply only when both parameters' server type names match
				// ignoring case; each change is dropped when a normalized value equals the other
				// side's declared one.
				if(string.Compare(sql_type_s, sql_type_t, true) == 0)
				{
					if(parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.PrecisionChanged))
					{
						if(prec_s == parameterDiff.Target.Precision || prec_t == parameterDiff.Source.Precision)
						{
							parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.PrecisionChanged);
						}
					}
					if(parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.ScaleChanged))
					{
						if(scale_s == parameterDiff.Target.Scale || scale_t == parameterDiff.Source.Scale)
						{
							parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.ScaleChanged);
						}
					}
					if(parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.SizeChanged))
					{
						if(len_s == parameterDiff.Target.Length || len_t == parameterDiff.Source.Length)
						{
							parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.SizeChanged);
						}
					}
				}
			}
		}
		#endregion
	}
}
