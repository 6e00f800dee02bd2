/*
 * Extension methods that read and write ColumnModel properties directly, so the model factories
 * touch column type, default, length, precision, scale and ordinals in one place. The getters for
 * the nullable MaxLength and PrimaryKeyOrdinal return 0 when the value is unset, so callers treat
 * 0 as no length or not part of the key. ClearMaxLength is the only method here that puts
 * MaxLength back to null.
 */
#pragma warning disable 649

using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Data.Common;

using Microsoft.EntityFrameworkCore.Scaffolding.Metadata;

namespace Devart.Common.Entity.Design
{
	internal static class ColumnModelExtensions
	{
		private const string MaxLengthAnnotation = "MaxLength";

		private const string PrecisionAnnotation = "Precision";

		private const string ScaleAnnotation = "Scale";

		public static void SetDataType(this ColumnModel columnModel, string m)
		{
			columnModel.DataType = m;
		}

		public static string GetDataType(this ColumnModel columnModel)
		{
			return columnModel.DataType;
		}

		public static void SetDefaultValue(this ColumnModel columnModel, string defaultValue)
		{
			columnModel.DefaultValue = defaultValue;
		}

		public static string GetDefaultValue(this ColumnModel columnModel)
		{
			return columnModel.DefaultValue;
		}

		public static void SetMaxLength(this ColumnModel modelColumn, int maxLength)
		{
			modelColumn.MaxLength = maxLength;
		}

		public static int GetMaxLength(this ColumnModel modelColumn)
		{
			// An unset length reads as 0, the same as an explicit zero.
			return modelColumn.MaxLength.GetValueOrDefault();
		}

		public static void ClearMaxLength(this ColumnModel modelColumn)
		{
			modelColumn.MaxLength = null;
		}

		public static void SetPrecision(this ColumnModel modelColumn, int precision)
		{
			modelColumn.Precision = precision;
		}

		public static void SetScale(this ColumnModel modelColumn, int scale)
		{
			modelColumn.Scale = scale;
		}

		public static void SetOrdinal(this ColumnModel modelColumn, int ordinal)
		{
			modelColumn.Ordinal = ordinal;
		}

		public static void SetPrimaryKeyOrdinal(this ColumnModel columnModel, int primaryKeyOrdinal)
		{
			columnModel.PrimaryKeyOrdinal = primaryKeyOrdinal;
		}

		public static int GetPrimaryKeyOrdinal(this ColumnModel columnModel)
		{
			// PopulateColumn stores only nonzero ordinals, so 0 here means the column is not part
			// of the key.
			return columnModel.PrimaryKeyOrdinal.GetValueOrDefault();
		}
	}
};
