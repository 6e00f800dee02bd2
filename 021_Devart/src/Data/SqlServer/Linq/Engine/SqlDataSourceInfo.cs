/*
 * Describes SQL Server dialect rules to the shared LINQ engine: identifier quoting that passes
 * @-prefixed names through unchanged, capability flags for paging, INSERT output and nested ORDER
 * BY, and the set of type keywords. One shared instance is exposed through InvariantInfo. The
 * nested SqlTypeSystemProvider maps CLR types and SqlDbType ids to provider types through
 * SqlTypeSystemProviderHelper. When it maps DateTime it reads IsSqlServer2008cOrHigher from its
 * owning instance, so that flag should be set before any types are mapped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;

using Devart.Data.Linq;
using Devart.Data.Linq.Engine;

using Devart.Data.SqlServer.Linq.Engine;
using Devart.Data.SqlServer.Linq.Provider;

namespace Devart.Data.SqlServer.Linq.Engine
{
	internal class SqlDataSourceInfo : DataSourceInfo
	{
		private static SqlDataSourceInfo invariantInfo = new SqlDataSourceInfo();

		public static SqlDataSourceInfo InvariantInfo
		{
			get { return invariantInfo; }
		}

		internal SqlDataSourceInfo()
			: base("@", "[", "]", "'", "1", "0", "", "", ";", false, false)
		{
		}

		public override DataReaderRestrictions ReaderRestrictions
		{
			get { return (DataReaderRestrictions)3; }
		}

		public override string QuoteIdentifier(string name)
		{
			if (!string.IsNullOrEmpty(name) && name[0] == '@')
				return name;
			return base.QuoteIdentifier(name);
		}

		/// <summary>
		/// Copies the keys of the helper's keyword map into a new array on each read, so changing
		/// the returned list does not alter the shared map.
		/// </summary>
		public override IList TypeKeywords
		{
			get
			{
				ICollection keys = SqlTypeSystemProviderHelper.TypeKeywords.Keys;
				object[] result = new object[keys.Count];
				keys.CopyTo(result, 0);
				return result;
			}
		}

		public override bool UseWhereConditionForLimit
		{
			get { return true; }
		}

		public override bool CanUseOrderByInNestedQueries
		{
			get { return false; }
		}

		public override bool SupportInsertOutput
		{
			get { return true; }
		}

		public override bool UseInsertOutputForIdentityGuidKey
		{
			get { return true; }
		}

		public override bool AlwaysQuated
		{
			get { return true; }
		}

		public override bool TableNamesQuatedInShema
		{
			get { return false; }
		}

		public override bool DatabaseNameSupported
		{
			get { return true; }
		}

		/// <summary>
		/// Defaults to false, which makes DateTime map to datetime rather than datetime2 in the
		/// nested type provider.
		/// </summary>
		public bool IsSqlServer2008cOrHigher { get; set; }

		/// <summary>
		/// When the context is a SqlSelect whose prefix format is longer than three characters, the
		/// result is whether that format starts with TOP, ignoring case, and the base rule is
		/// skipped. For example, "TOP 10" gives true and "DISTINCT" gives false. Any other context,
		/// or a prefix of three characters or fewer such as "TOP" alone, falls back to the base
		/// rule.
		/// </summary>
		protected internal override bool CanUseOrderBy(object context)
		{
			SqlSelect sqlSelect = context as SqlSelect;
			if (sqlSelect != null && sqlSelect.Prefix != null && sqlSelect.Prefix.Format != null && sqlSelect.Prefix.Format.Length > 3)
				return sqlSelect.Prefix.Format.StartsWith("TOP",StringComparison.OrdinalIgnoreCase);
			return base.CanUseOrderBy(context);
		}

		/// <summary>
		/// Returns 1 whatever the value of inUpdate.
		/// </summary>
		public override int GetRefreshUsingRecordset(bool inUpdate)
		{
			return 1;
		}

		#region SqlTypeSystemProvider

		/// <summary>
		/// Holds its owning source info so that type mapping can read the instance's version flag
		/// rather than a static setting.
		/// </summary>
		internal class SqlTypeSystemProvider : DataSourceInfo.TypeSystemProvider
		{
			private SqlDataSourceInfo SqlDataSourceInfo;

			public SqlTypeSystemProvider(SqlDataSourceInfo sqlDataSourceInfo)
			{
				SqlDataSourceInfo = sqlDataSourceInfo;
			}


			public override ProviderType GetProviderType(int providerTypeId)
			{
				return SqlTypeSystemProviderHelper.GetProviderType((SqlDbType)providerTypeId);
			}

			public override ProviderType ParseProviderType(string typeName)
			{
				return SqlTypeSystemProviderHelper.ParseProviderType(typeName, NullableDefault);
			}

			/// <summary>
			/// Replaces the large-object types ntext, image and text with nvarchar, varbinary and
			/// varchar for output parameters; every other SqlDbType is returned as given.
			/// </summary>
			public override ProviderType GetProviderTypeForOutParameter(ProviderType providerType)
			{
				SqlProviderType sqlPT = providerType as SqlProviderType;
				if (sqlPT == null)
					return sqlPT;
				switch (sqlPT.SqlDbType)
				{
					case SqlDbType.NText:
						return SqlProviderType.TheNVarChar;
					case SqlDbType.Image:
						return SqlProviderType.TheVarBinary;
					case SqlDbType.Text:
						return SqlProviderType.TheVarChar;
					default:
						return providerType;
				}
			}

			/// <summary>
			/// Nullable is stripped first, so int? maps the same way as int. Unsigned types widen
			/// to a larger type: ushort maps to int, uint to bigint and ulong to Decimal with
			/// arguments 29 and 0. sbyte maps to smallint because SQL Server's tinyint cannot hold
			/// negative values.
			/// </summary>
			protected override ProviderType GetProviderTypeFrom(Type type, int? size)
			{
				type = TypeHelpers.GetNonNullableType(type);
				TypeCode typeCode = TypeHelpers.GetTypeCode(type);
				switch (typeCode)
				{
					case TypeCode.Boolean:
						return SqlTypeSystemProviderHelper.GetProviderType(SqlDbType.Bit);
					case TypeCode.Char:
						return SqlTypeSystemProviderHelper.GetProviderType(SqlDbType.NChar, 1);
					case TypeCode.SByte:
					case TypeCode.Int16:
						return SqlTypeSystemProviderHelper.GetProviderType(SqlDbType.SmallInt);
					case TypeCode.Byte:
						return SqlTypeSystemProviderHelper.GetProviderType(SqlDbType.TinyInt);
					case TypeCode.UInt16:
					case TypeCode.Int32:
						return SqlTypeSystemProviderHelper.GetProviderType(SqlDbType.Int);
					case TypeCode.UInt32:
					case TypeCode.Int64:
						return SqlTypeSystemProviderHelper.GetProviderType(SqlDbType.BigInt);
					case TypeCode.UInt64:
						return SqlTypeSystemProviderHelper.GetProviderType(SqlDbType.Decimal, 29, 0);
					case TypeCode.Single:
						return SqlTypeSystemProviderHelper.GetProviderType(SqlDbType.Real);
					case TypeCode.Double:
						return SqlTypeSystemProviderHelper.GetProviderType(SqlDbType.Float);
					case TypeCode.Decimal:
						return SqlTypeSystemProviderHelper.GetProviderType(SqlDbType.Decimal);
					// The version flag chooses between datetime2 and datetime.
					case TypeCode.DateTime:
						if (SqlDataSourceInfo.IsSqlServer2008cOrHigher)
							return SqlTypeSystemProviderHelper.GetProviderType(SqlDbType.DateTime2);
						else
							return SqlTypeSystemProviderHelper.GetProviderType(SqlDbType.DateTime);
					case TypeCode.String:
						return SqlTypeSystemProviderHelper.GetProviderType(SqlDbType.NVarChar, 4000);
					// Guid, byte arrays or any type named Binary, char arrays and TimeSpan have
					// fixed mappings; any other object type gets a plain ProviderType that wraps
					// the CLR type.
					case TypeCode.Object:
						if (type == typeof(Guid))
							return SqlTypeSystemProviderHelper.GetProviderType(SqlDbType.UniqueIdentifier);
						else if (type == typeof(byte[]) || type.Name == "Binary")
							return SqlTypeSystemProviderHelper.GetProviderType(SqlDbType.Binary);
						else if (type == typeof(char[]))
							return SqlTypeSystemProviderHelper.GetProviderType(SqlDbType.NVarChar, 4000);
						else if (type == typeof(TimeSpan))
							return SqlTypeSystemProviderHelper.GetProviderType(SqlDbType.Time);
						else
							return new ProviderType(type);
					// Reached for type codes not listed above, such as Empty.
					default:
						throw new InvalidOperationException(string.Format("Unexpected type code: {0}.", typeCode));
				}
			}

			/// <summary>
			/// SQL Server types are widened through the helper's most-precise lookup; all other
			/// types go to the base.
			/// </summary>
			public override ProviderType MostPreciseTypeInFamily(ProviderType type)
			{
				SqlProviderType sqlPT = type as SqlProviderType;
				if (sqlPT != null)
					return SqlTypeSystemProviderHelper.GetProviderType(SqlTypeSystemProviderHelper.GetMostPreciseType(sqlPT));
				return base.MostPreciseTypeInFamily(type);
			}
		}

		#endregion
	}
}
