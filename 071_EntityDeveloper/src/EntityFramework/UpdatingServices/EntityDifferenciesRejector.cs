/*
 * Narrows the differences found between source and target database objects by resetting those this
 * model cannot express or that mean the same once mapped through the Entity Framework manifest.
 * Columns and procedure parameters are resolved on both sides to a StoragePrimitiveType, and most
 * facet differences are cleared only when both sides resolve to the same EntityDataType. The range
 * and constant rules of that manifest type then decide whether the precision, scale and length
 * gaps matter. InitRejector must run before any Visit method, because it sets the manifestProvider
 * field that every comparison here reads. Foreign key, unique key and primary key differences get
 * their own relaxed rules, and other cases go to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntityDeveloper.Orm;
using EntityDeveloper.Extensions;
using System.Data;
using EntityDeveloper.UpdatingServices;
using EntityDeveloper.Orm.Extensions;

namespace EntityDeveloper.EntityFramework.UpdatingServices
{
	#region EntityDifferenciesRejector class

	public class EntityDifferenciesRejector : DifferenciesRejector
	{
		#region Constant, Field, Constructor

		#endregion

		#region Methods

		/// <summary>
		/// The cast throws InvalidCastException unless the model is an EntityContextModel. The
		/// provider taken here is the only source of manifest types for GetPrimitiveType and the
		/// Manifestize calls below.
		/// </summary>
		protected override void InitRejector(ContextModel model)
		{
			base.InitRejector(model);

			this.ManifestProvider = ((EntityContextModel)model).ManifestProvider;
		}

		protected override void VisitProcedureBaseDifference(DbProcedureBaseDifference obj)
		{
			// Enumerates a ToList snapshot so that removing items from AddedObjects does not
			// change the collection being walked.
			foreach (DbProcedureParameter parameter in obj.Parameters.AddedObjects.ToList())
			{
				// Added parameters whose server type is REF CURSOR, in any letter case, are
				// dropped before the base visit, so they are never reported as added.
				if (String.Equals(parameter.ServerDataType, "REF CURSOR", StringComparison.InvariantCultureIgnoreCase))
				{
					obj.Parameters.AddedObjects.Remove(parameter);
				}
			}
			
			base.VisitProcedureBaseDifference(obj);
		}

		/// <summary>
		/// The manifest comparison runs only if at least one listed element differs. IsReadOnly is
		/// cleared at the end whether or not that comparison ran.
		/// </summary>
		protected override void VisitColumnDifference(DbColumnDifference columnDiff)
		{
			if (columnDiff.CheckDifference(DbColumnDifferenceElements.Name)
				|| columnDiff.CheckDifference(DbColumnDifferenceElements.Precision)
				|| columnDiff.CheckDifference(DbColumnDifferenceElements.Scale)
				|| columnDiff.CheckDifference(DbColumnDifferenceElements.MaxLength)
				|| columnDiff.CheckDifference(DbColumnDifferenceElements.Unicode)
				|| columnDiff.CheckDifference(DbColumnDifferenceElements.DefaultValue)
				|| columnDiff.CheckDifference(DbColumnDifferenceElements.IsExpression)
				|| columnDiff.CheckDifference(DbColumnDifferenceElements.Identity)
				|| columnDiff.CheckDifference(DbColumnDifferenceElements.IsReadOnly)
				|| columnDiff.CheckDifference(DbColumnDifferenceElements.Default)
                || columnDiff.CheckDifference(DbColumnDifferenceElements.PrimaryKey))
			{
				// The source column is resolved as the manifest side and the target column as the
				// actual side, and each side keeps its own type for the Manifestize calls below.
				StoragePrimitiveType manifestColumn = GetPrimitiveType(columnDiff.Source);
				StoragePrimitiveType actualColumn = GetPrimitiveType(columnDiff.Target);

				// If either side has no primitive type, or the two map to different EntityDataType
				// values, every difference flagged so far stays, except IsReadOnly.
				if (manifestColumn != null
					&& actualColumn != null
					&& manifestColumn.EntityDataType == actualColumn.EntityDataType)
				{
					if (columnDiff.CheckDifference(DbColumnDifferenceElements.Name))
					{
						// A name difference is dropped when both columns map to the same primitive
						// type name.
						if (manifestColumn.Name == actualColumn.Name)
						{
							columnDiff.ResetDifference(DbColumnDifferenceElements.Name);
						}
					}

					if (columnDiff.CheckDifference(DbColumnDifferenceElements.Precision))
					{
						// A manifest type with no precision facet cannot carry precision, so the
						// difference cannot matter.
						if (manifestColumn.Precision == null)
						{
							columnDiff.ResetDifference(DbColumnDifferenceElements.Precision);
						}
						else
						{
							// The difference is ignored when precision is fixed for the type, or
							// when one side sits exactly at the facet limit and the other lies
							// beyond it. For example, with MaxValue 38, a source of 38 and a
							// target of 40 are treated as equal.
							if (manifestColumn.Precision.IsConstant
								|| (((columnDiff.Source.Precision == manifestColumn.Precision.MaxValue) && (columnDiff.Target.Precision > manifestColumn.Precision.MaxValue))
								|| ((columnDiff.Source.Precision == manifestColumn.Precision.MinValue) && (columnDiff.Target.Precision < manifestColumn.Precision.MinValue))
								|| ((columnDiff.Target.Precision == manifestColumn.Precision.MaxValue) && (columnDiff.Source.Precision > manifestColumn.Precision.MaxValue))
								|| ((columnDiff.Target.Precision == manifestColumn.Precision.MinValue) && (columnDiff.Source.Precision < manifestColumn.Precision.MinValue))))
							{
								columnDiff.ResetDifference(DbColumnDifferenceElements.Precision);
							}
							else
							{
								// Otherwise each side is normalized against its own primitive
								// type, and the difference is cleared only if the normalized
								// values match.
								int manifestPrecision = ManifestProvider.ManifestizePrecision(manifestColumn, columnDiff.Source.Precision);
								int actualPrecision = ManifestProvider.ManifestizePrecision(actualColumn, columnDiff.Target.Precision);

								if (manifestPrecision == actualPrecision)
								{
									columnDiff.ResetDifference(DbColumnDifferenceElements.Precision);
								}
							}
						}
					}

					// Scale follows the same rules as precision: no facet, a constant facet,
					// clamping at a limit, then normalized comparison.
					if (columnDiff.CheckDifference(DbColumnDifferenceElements.Scale))
					{
						if (manifestColumn.Scale == null)
						{
							columnDiff.ResetDifference(DbColumnDifferenceElements.Scale);
						}
						else
						{
							if (manifestColumn.Scale.IsConstant
								|| (((columnDiff.Source.Scale == manifestColumn.Scale.MaxValue) && (columnDiff.Target.Scale > manifestColumn.Scale.MaxValue))
								|| ((columnDiff.Source.Scale == manifestColumn.Scale.MinValue) && (columnDiff.Target.Scale < manifestColumn.Scale.MinValue))
								|| ((columnDiff.Target.Scale == manifestColumn.Scale.MaxValue) && (columnDiff.Source.Scale > manifestColumn.Scale.MaxValue))
								|| ((columnDiff.Target.Scale == manifestColumn.Scale.MinValue) && (columnDiff.Source.Scale < manifestColumn.Scale.MinValue))))
							{
								columnDiff.ResetDifference(DbColumnDifferenceElements.Scale);
							}
							else
							{
								int manifestScale = ManifestProvider.ManifestizeScale(manifestColumn, columnDiff.Source.Scale);
								int actualScale = ManifestProvider.ManifestizeScale(actualColumn, columnDiff.Target.Scale);

								if (manifestScale == actualScale)
								{
									columnDiff.ResetDifference(DbColumnDifferenceElements.Scale);
								}
							}
						}
					}

					if (columnDiff.CheckDifference(DbColumnDifferenceElements.MaxLength))
					{
						if (manifestColumn.MaxLength == null)
						{
							columnDiff.ResetDifference(DbColumnDifferenceElements.MaxLength);
						}
						else
						{
							// Max length has no normalization step. Beyond a missing facet, a
							// constant facet or clamping at a limit, any length difference is
							// kept.
							if (manifestColumn.MaxLength.IsConstant
								|| (((columnDiff.Source.MaxLength == manifestColumn.MaxLength.MaxValue) && (columnDiff.Target.MaxLength > manifestColumn.MaxLength.MaxValue))
								|| ((columnDiff.Source.MaxLength == manifestColumn.MaxLength.MinValue) && (columnDiff.Target.MaxLength < manifestColumn.MaxLength.MinValue))
								|| ((columnDiff.Target.MaxLength == manifestColumn.MaxLength.MaxValue) && (columnDiff.Source.MaxLength > manifestColumn.MaxLength.MaxValue))
								|| ((columnDiff.Target.MaxLength == manifestColumn.MaxLength.MinValue) && (columnDiff.Source.MaxLength < manifestColumn.MaxLength.MinValue))))
							{
								columnDiff.ResetDifference(DbColumnDifferenceElements.MaxLength);
							}
						}
					}

					if (columnDiff.CheckDifference(DbColumnDifferenceElements.Unicode))
					{
						// Unicode is cleared when the manifest type has no Unicode facet or a
						// constant one.
						if (manifestColumn.Unicode == null || manifestColumn.Unicode.IsConstant)
						{
							columnDiff.ResetDifference(DbColumnDifferenceElements.Unicode);
						}
					}

					if (columnDiff.CheckDifference(DbColumnDifferenceElements.DefaultValue))
					{
						// Each default value is normalized against its own side's type before
						// comparing.
						string manifestDefaultString = ManifestProvider.ManifestizeDefaultValue(manifestColumn, columnDiff.Source.DefaultValue);
						string actualDefaultString = ManifestProvider.ManifestizeDefaultValue(actualColumn, columnDiff.Target.DefaultValue);

						// Besides equal normalized values, a match is accepted when one side's
						// normalized value equals the other side's raw trimmed value. For example,
						// a normalized source "0" matches a target " 0 ", which trims to "0".
						if (manifestDefaultString == actualDefaultString
							|| manifestDefaultString == (columnDiff.Target.DefaultValue == null ? null : columnDiff.Target.DefaultValue.Trim())
							|| actualDefaultString == (columnDiff.Source.DefaultValue == null ? null : columnDiff.Source.DefaultValue.Trim()))
						{
							columnDiff.ResetDifference(DbColumnDifferenceElements.DefaultValue);
						}
					}

					if (columnDiff.CheckDifference(DbColumnDifferenceElements.IsExpression))
					{
						// Once the primitive types agree, an IsExpression difference is always
						// discarded.
						columnDiff.ResetDifference(DbColumnDifferenceElements.IsExpression);
					}

					if (columnDiff.CheckDifference(DbColumnDifferenceElements.Identity))
					{
						// && binds tighter than ||, so this reads as "either side has a non-empty
						// default, or both sides are read-only".
						if (!String.IsNullOrEmpty(columnDiff.Source.DefaultValue) || !String.IsNullOrEmpty(columnDiff.Target.DefaultValue)
							|| columnDiff.Source.IsReadOnly && columnDiff.Target.IsReadOnly)
						{
							columnDiff.ResetDifference(DbColumnDifferenceElements.Identity);
						}
					}

					if (columnDiff.CheckDifference(DbColumnDifferenceElements.Default))
					{
						// A Default difference is dropped whenever either side has a non-empty
						// default value string.
						if (!String.IsNullOrEmpty(columnDiff.Source.DefaultValue) || !String.IsNullOrEmpty(columnDiff.Target.DefaultValue))
						{
							columnDiff.ResetDifference(DbColumnDifferenceElements.Default);
						}
					}

					if (columnDiff.CheckDifference(DbColumnDifferenceElements.PrimaryKey))
					{
                        // The PrimaryKey flag is cleared only when both columns report the same
                        // IsPrimaryKey value.
                        if (columnDiff.Source.IsPrimaryKey == columnDiff.Target.IsPrimaryKey)
                            columnDiff.ResetDifference(DbColumnDifferenceElements.PrimaryKey);
					}
				}
			}

			if (columnDiff.CheckDifference(DbColumnDifferenceElements.IsReadOnly))
			{
				columnDiff.ResetDifference(DbColumnDifferenceElements.IsReadOnly);
			}
		}

		protected override void VisitParameterDifference(DbProcedureParameterDifference parameterDiff)
		{
			if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.ParameterDirection))
			{
				// InputOutput and Output count as the same direction, in either order.
				if ((parameterDiff.Source.ParameterDirection == ParameterDirection.InputOutput && parameterDiff.Target.ParameterDirection == ParameterDirection.Output) ||
					(parameterDiff.Source.ParameterDirection == ParameterDirection.Output && parameterDiff.Target.ParameterDirection == ParameterDirection.InputOutput))
				{
					parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.ParameterDirection);
				}
				else if (parameterDiff.Source.Position == -2 || parameterDiff.Target.Position == -2)
				{
					parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.ParameterDirection);
				}
			}

			if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Name) ||
				parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Precision) ||
				parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Scale) ||
				parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Length) ||
				parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.ServerDataType) ||
				parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Position))
			{
				// A negative position on either side voids the position difference. This happens
				// before type resolution, so it applies even when the primitive types differ.
				if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Position))
				{
					if (parameterDiff.Source.Position < 0 || parameterDiff.Target.Position < 0)
					{
						parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Position);
					}
				}

				// Parameters are resolved the same way as columns: the source is the manifest side
				// and the target is the actual side.
				StoragePrimitiveType manifestParameter = GetPrimitiveType(parameterDiff.Source);
				StoragePrimitiveType actualParameter = GetPrimitiveType(parameterDiff.Target);

				if (manifestParameter != null
					&& actualParameter != null
					&& manifestParameter.EntityDataType == actualParameter.EntityDataType)
				{
					if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Name))
					{
						if (manifestParameter.Name == actualParameter.Name)
						{
							parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Name);
						}
					}

					if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Precision))
					{
						if (manifestParameter.Precision == null)
						{
							parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Precision);
						}
						else
						{
							// The same limit and clamping rules as for column precision apply
							// here. For example, with MinValue 1, a target of 1 against a source
							// of 0 is cleared.
							if (manifestParameter.Precision.IsConstant
								|| (((parameterDiff.Source.Precision == manifestParameter.Precision.MaxValue) && (parameterDiff.Target.Precision > manifestParameter.Precision.MaxValue))
								|| ((parameterDiff.Source.Precision == manifestParameter.Precision.MinValue) && (parameterDiff.Target.Precision < manifestParameter.Precision.MinValue))
								|| ((parameterDiff.Target.Precision == manifestParameter.Precision.MaxValue) && (parameterDiff.Source.Precision > manifestParameter.Precision.MaxValue))
								|| ((parameterDiff.Target.Precision == manifestParameter.Precision.MinValue) && (parameterDiff.Source.Precision < manifestParameter.Precision.MinValue))))
							{
								parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Precision);
							}
							else
							{
								int manifestPrecision = ManifestProvider.ManifestizePrecision(manifestParameter, parameterDiff.Source.Precision);
								int actualPrecision = ManifestProvider.ManifestizePrecision(actualParameter, parameterDiff.Target.Precision);

								if (manifestPrecision == actualPrecision)
								{
									parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Precision);
								}
							}
						}
					}

					if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Scale))
					{
						if (manifestParameter.Scale == null)
						{
							parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Scale);
						}
						else
						{
							// Scale again uses the column rules: no facet, a constant facet,
							// clamping, then normalized comparison.
							if (manifestParameter.Scale.IsConstant
								|| (((parameterDiff.Source.Scale == manifestParameter.Scale.MaxValue) && (parameterDiff.Target.Scale > manifestParameter.Scale.MaxValue))
								|| ((parameterDiff.Source.Scale == manifestParameter.Scale.MinValue) && (parameterDiff.Target.Scale < manifestParameter.Scale.MinValue))
								|| ((parameterDiff.Target.Scale == manifestParameter.Scale.MaxValue) && (parameterDiff.Source.Scale > manifestParameter.Scale.MaxValue))
								|| ((parameterDiff.Target.Scale == manifestParameter.Scale.MinValue) && (parameterDiff.Source.Scale < manifestParameter.Scale.MinValue))))
							{
								parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Scale);
							}
							else
							{
								int manifestScale = ManifestProvider.ManifestizeScale(manifestParameter, parameterDiff.Source.Scale);
								int actualScale = ManifestProvider.ManifestizeScale(actualParameter, parameterDiff.Target.Scale);

								if (manifestScale == actualScale)
								{
									parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Scale);
								}
							}
						}
					}

					if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.Length))
					{
						if (manifestParameter.MaxLength == null)
						{
							parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Length);
						}
						else
						{
							// The parameter's Length is checked against the manifest type's
							// MaxLength facet, and there is no normalization fallback.
							if (manifestParameter.MaxLength.IsConstant
								|| (((parameterDiff.Source.Length == manifestParameter.MaxLength.MaxValue) && (parameterDiff.Target.Length > manifestParameter.MaxLength.MaxValue))
								|| ((parameterDiff.Source.Length == manifestParameter.MaxLength.MinValue) && (parameterDiff.Target.Length < manifestParameter.MaxLength.MinValue))
								|| ((parameterDiff.Target.Length == manifestParameter.MaxLength.MaxValue) && (parameterDiff.Source.Length > manifestParameter.MaxLength.MaxValue))
								|| ((parameterDiff.Target.Length == manifestParameter.MaxLength.MinValue) && (parameterDiff.Source.Length < manifestParameter.MaxLength.MinValue))))
							{
								parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.Length);
							}
						}
					}

					if (parameterDiff.CheckDifference(DbProcedureParameterDifferenceElements.ServerDataType))
					{
						// Once both parameters map to the same EntityDataType, a ServerDataType
						// difference is always discarded.
						parameterDiff.ResetDifference(DbProcedureParameterDifferenceElements.ServerDataType);
					}
				}
			}
		}

		protected override void VisitForeignKeyDifference(DbForeignKeyDifference obj)
		{
			if (obj.IsDeleteActionChanged)
			{
				// NoAction on one side against Restrict, SetDefault or SetNull on the other is
				// treated as no change. Other pairs, such as NoAction against Cascade, still count
				// as a change.
				if ((obj.Source.DeleteAction == DbChangeAction.NoAction
					&& (obj.Target.DeleteAction == DbChangeAction.Restrict
					|| obj.Target.DeleteAction == DbChangeAction.SetDefault
					|| obj.Target.DeleteAction == DbChangeAction.SetNull))
					|| (obj.Target.DeleteAction == DbChangeAction.NoAction
					&& (obj.Source.DeleteAction == DbChangeAction.Restrict
					|| obj.Source.DeleteAction == DbChangeAction.SetDefault
					|| obj.Source.DeleteAction == DbChangeAction.SetNull)))
				{
					obj.ResetDeleteActionChanged();
				}
			}

			base.VisitForeignKeyDifference(obj);
		}

		/// <summary>
		/// The manifest mapping of the column is tried first when a CLR DataType is known.
		/// Otherwise, or if that mapping yields null, the lookup falls back to the server type name
		/// with precision and scale. The result can still be null, and callers check for that.
		/// </summary>
		private StoragePrimitiveType GetPrimitiveType(DbColumn column)
		{
			StoragePrimitiveType type = null;

			if (column.DataType != null)
			{
				type = ManifestProvider.ManifestizeDataType(column);
			}

			if (type == null)
			{
				type = ManifestProvider.GetEdmPrimitiveType(column.ServerDataType, column.Precision, column.Scale);
			}

			return type;
		}

		/// <summary>
		/// Same two-step lookup as for columns, but the facets are passed one by one from the
		/// parameter.
		/// </summary>
		private StoragePrimitiveType GetPrimitiveType(DbProcedureParameter parameter)
		{
			StoragePrimitiveType type = null;

			if (parameter.DataType != null)
			{
				type = ManifestProvider.ManifestizeDataType(parameter.DataType, parameter.ServerDataType,
					parameter.Length, parameter.Precision, parameter.Scale, parameter.IsUnsigned, false);
			}

			if (type == null)
			{
				type = ManifestProvider.GetEdmPrimitiveType(parameter.ServerDataType, parameter.Precision, parameter.Scale);
			}

			return type;
		}

		/// <summary>
		/// Empties all four lists without calling the base visit, so no unique key difference
		/// survives.
		/// </summary>
		protected override void VisitUniqueKeyDifferenceTree(DbUniqueKeyDifferenceTree obj)
		{
			obj.DroppedObjects.Clear();
			obj.AddedObjects.Clear();
			obj.ChangedObjects.Clear();
			obj.UnchangedObjects.Clear();
		}

		/// <summary>
		/// Views always reject the primary key.
		/// </summary>
		protected override bool PrimaryKeyRejected(DbPrimaryKey pk, DbTableBaseDifference tableDiff)
		{
			DbTableBase table = tableDiff.Source;

			if (table is DbView)
			{
				return true;
			}

			// Precondition: the source table must not already flag any column as a primary key. If
			// one does, this method throws rather than guessing.
			if (table.Columns.Any(x => x.IsPrimaryKey))
			{
				throw new InvalidOperationException();
			}

			// The candidate key taken from the source table is compared with the key's columns,
			// with case sensitivity taken from TargetServer.
			List<DbColumn> primaryKeyColumns = GetPkColumn(table);

			bool result = DbConstraintDifference.CompareColumns(pk.Columns, primaryKeyColumns,
				new ComparisonOptions(TargetServer.CaseSensitive));

			if (result)
			{
				// When the candidate key matches, the Nullable and PrimaryKey differences on the
				// key's columns are meaningless. Both the Source and Target objects are checked
				// against pk.Columns.
				foreach (DbColumnDifference diff in tableDiff.Columns.ChangedObjects)
				{
					if (diff.CheckDifference(DbColumnDifferenceElements.Nullable))
					{
						if (pk.Columns.Contains(diff.Target) || pk.Columns.Contains(diff.Source))
						{
							diff.ResetDifference(DbColumnDifferenceElements.Nullable);
						}
					}

					if (diff.CheckDifference(DbColumnDifferenceElements.PrimaryKey))
					{
						if (pk.Columns.Contains(diff.Target) || pk.Columns.Contains(diff.Source))
						{
							diff.ResetDifference(DbColumnDifferenceElements.PrimaryKey);
						}
					}
				}

				// After these resets, ProcessEmptyDifferences is run over the column differences.
				ProcessEmptyDifferences(tableDiff.Columns);
			}

			// True means the primary key was rejected and the table differences were trimmed to
			// match.
			return result;
		}

		/// <summary>
		/// Unique columns are preferred as the key. Only when none are unique does the key fall
		/// back to every non-nullable column that is not byte[]. For example, Id int not null, Data
		/// byte[] not null and Note nullable gives [Id]. If no column qualifies, the list is empty.
		/// </summary>
		private List<DbColumn> GetPkColumn(DbTableBase table)
		{
			List<DbColumn> columns = new List<DbColumn>();
			foreach (DbColumn column in table.Columns)
			{
				if (column.IsUnique)
				{
					columns.Add(column);
				}
			}
			if (columns.Count != 0)
			{
				return columns;
			}
			foreach (DbColumn column in table.Columns)
			{
				if (!column.Nullable
					&& column.DataType != typeof(byte[]))
				{
					columns.Add(column);
				}
			}
			return columns;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Assigned only in InitRejector and null until it runs.
		/// </summary>
		private EfManifestProvider manifestProvider;

		private EfManifestProvider ManifestProvider
		{
			get { return manifestProvider; }
			set { manifestProvider = value; }
		}

		#endregion
	}

	#endregion
}
