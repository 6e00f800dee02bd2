/*
 * Extends DmlSqlGenerator to adjust the generated SQL expression tree for PostgreSQL. MapTypeUsage
 * records PostgreSQL type codes for string, date and time values. Parameters and constants whose
 * type the server may not infer are wrapped in CastExpressions to their own type: in CASE
 * branches, function arguments, new-instance bindings and integer comparisons. JSON-typed operands
 * are cast to text (TextTypeCode) in LIKE inputs, equality comparisons and arguments of non-JSON
 * functions. Two flags set during the visit, jsonTypeFound and unionAllExpressionFound, let later
 * nodes also treat an untyped string (code 0) that way, so the order in which nodes are visited
 * matters.
 */
using System.Data.Metadata.Edm;
using System.Linq;

using Devart.Common.Entity;
using Devart.Data.PostgreSql.Entity;

namespace System.Data.Common.CommandTrees
{
	internal class PostgreSqlExpressionRewriter : DmlSqlGenerator
	{
		/// <summary>
		/// Passed as the database-specific type of the casts that CreateText builds.
		/// </summary>
		private const int TextTypeCode = 25;
		/// <summary>
		/// The three codes below are written into position by ResolveReturnTypeCode for the
		/// matching parameter names.
		/// </summary>
		private const int ReturningRefCursorTypeCode = 4001;
		private const int ReturningRecordTypeCode = 4002;
		private const int RefCursorTypeCode = 4003;

		private bool jsonTypeFound;
		private bool unionAllExpressionFound;

		#region Visitor methods for common expressions

		protected override SqlPrimitiveKind MapTypeUsage(TypeUsage type, out int databaseSpecificType)
		{
			// The base mapping runs first; for DateTime, String and Time the database-specific
			// type is then replaced by the PgSqlDataType code, and other kinds keep the base
			// value. For example a "jsonb" string becomes JsonB and sets jsonTypeFound.
			SqlPrimitiveKind typeKind = base.MapTypeUsage(type, out databaseSpecificType);
			if (typeKind == SqlPrimitiveKind.DateTime || typeKind == SqlPrimitiveKind.String || typeKind == SqlPrimitiveKind.Time)
			{
				PgSqlDataType dataType = type.ToPgSqlType();
				if (dataType == PgSqlDataType.Json || dataType == PgSqlDataType.JsonB)
					jsonTypeFound = true;

				databaseSpecificType = (int)dataType;
			}

			return typeKind;
		}

		protected override void ResolveReturnTypeCode(string originalParameterName, ref int position, ref SqlPrimitiveKind primitiveTypeKind)
		{
			// A special treatment of PostgreSql parameters
			switch (originalParameterName)
			{
				case "returning refcursor":
				{
					position = ReturningRefCursorTypeCode;
					break;
				}
				case "returning record":
				{
					position = ReturningRecordTypeCode;
					break;
				}
				case "refcursor":
				{
					position = RefCursorTypeCode;
					break;
				}
			}
		}

		public override SqlExpression VisitCase(DbCaseExpression e)
		{
			CaseExpression caseExpression = (CaseExpression)base.VisitCase(e);

			TypedExpression ttype = null;
			// GetTypedResult is called only when the first parameter branch is found, and at most
			// once. If it returns null the method returns before any cast is made, so either every
			// parameter branch is cast or none is.
			for (int i = 0; i < caseExpression.ThenExpressions.Count; i++)
			{
				SqlExpression thenExpression = caseExpression.ThenExpressions[i];
				if (thenExpression.IsKind(SqlExpressionKind.Parameter))
				{
					if (ttype == null)
					{
						ttype = GetTypedResult(caseExpression);
						if (ttype == null)
							return caseExpression;
					}
					caseExpression.ThenExpressions[i] = new CastExpression(thenExpression, ttype.PrimitiveTypeKind, ttype.DatabaseSpecificType);
				}
			}

			if (caseExpression.ElseExpression != null && caseExpression.ElseExpression.IsKind(SqlExpressionKind.Parameter))
			{
				if (ttype == null)
				{
					ttype = GetTypedResult(caseExpression);
					if (ttype == null)
						return caseExpression;
				}
				caseExpression.ElseExpression = new CastExpression(caseExpression.ElseExpression, ttype.PrimitiveTypeKind, ttype.DatabaseSpecificType);
			}

			return caseExpression;
		}

		protected override LikeExpression VisitLikeExpression(SqlExpression input, SqlExpression pattern, SqlExpression escape)
		{
			LikeExpression likeExpression = base.VisitLikeExpression(input, pattern, escape);

			// Only the input is cast to text when it is JSON-like; the pattern and escape stay as
			// built.
			likeExpression.Input = StripNulls(likeExpression.Input);

			return likeExpression;
		}

		protected override bool TryMapLikeOperator(string operatorName, out LikeOperator oper)
		{
			// Like is the default output, so an unrecognised name returns false with oper set to
			// Like.
			oper = LikeOperator.Like;

			switch (operatorName)
			{
				case "LIKE":
					return true;

				case "ILIKE":
					oper = LikeOperator.IgnoreCaseLike;
					return true;

				case "SIMILAR_TO":
					oper = LikeOperator.SimilarTo;
					return true;

				default:
					return false;
			}
		}

		protected override LikeExpression ApplyILikeOperator(LikeExpression likeExpression)
		{
			// Replaces whatever operator the LIKE had with the case-insensitive one.
			likeExpression.LikeOperator = LikeOperator.IgnoreCaseLike;
			return likeExpression;
		}

		public override SqlExpression VisitUnionAll(DbUnionAllExpression e)
		{
			// Set before the base visit runs, and never cleared in this class; ShouldStripNulls
			// reads it.
			this.unionAllExpressionFound = true;

			UnionAllExpression unionAllExpression = (UnionAllExpression)base.VisitUnionAll(e);
			// Replaces the result type that the base produced with one built from the original
			// expression's result type.
			unionAllExpression.ResultType = this.CreateResultType(e.ResultType);

			return unionAllExpression;
		}
		#endregion

		#region Visitor methods of Database codes

		private SqlExpression StripNulls(SqlExpression sqlExpression)
		{
			// A JSON-like operand is wrapped in a cast to text; any other operand is returned
			// unchanged.
			if (ShouldStripNulls(sqlExpression))
				return CreateText(sqlExpression);
			else
				return sqlExpression;
		}

		private bool ShouldStripNulls(SqlExpression sqlExpression)
		{
			// Only typed String expressions qualify. JSON and JSONB always do; code 0 qualifies
			// only after both a JSON type and a UNION ALL have been seen in this rewriter.
			TypedExpression typedExpression = sqlExpression as TypedExpression;
			if (typedExpression == null)
				return false;

			if (typedExpression.PrimitiveTypeKind != SqlPrimitiveKind.String)
				return false;

			PgSqlDataType dataType = (PgSqlDataType)typedExpression.DatabaseSpecificType;
			return dataType == PgSqlDataType.Json || dataType == PgSqlDataType.JsonB ||
					 (dataType == 0 && this.unionAllExpressionFound && this.jsonTypeFound);
		}

		private CastExpression CreateText(SqlExpression sqlExpression)
		{
			return new CastExpression(sqlExpression, SqlPrimitiveKind.String, TextTypeCode);
		}

		private void VisitBinaryExpression(ComparisonExpression be)
		{
			// Only = and <> are changed.
			if (!be.IsAnyKind(new[] { SqlExpressionKind.Equal, SqlExpressionKind.NotEqual }))
				return;

			bool leftTypeshouldBeStripped = ShouldStripNulls(be.Left);
			bool rightTypeshouldBeStripped = ShouldStripNulls(be.Right);

			if (!leftTypeshouldBeStripped && !rightTypeshouldBeStripped)
				return;

			// The operands are left alone when both sides are JSON-like or neither is. When just
			// one is, only that side is cast to text; for jsonb_col = @p the left side becomes a
			// text cast.
			if (leftTypeshouldBeStripped && rightTypeshouldBeStripped)
				return;

			if (leftTypeshouldBeStripped)
			{
				be.Left = CreateText(be.Left);
				return;
			}

			if (rightTypeshouldBeStripped)
			{
				be.Right = CreateText(be.Right);
				return;
			}
		}

		private void VisitCaseExpression(ComparisonExpression e)
		{
			if (!e.IsAnyKind(new[] { SqlExpressionKind.Equal, SqlExpressionKind.NotEqual }))
				return;

			// Goes on only when the right side is a parameter and the left is not.
			if (e.Left.IsKind(SqlExpressionKind.Parameter) || !e.Right.IsKind(SqlExpressionKind.Parameter))
				return;

			TypedExpression rightTypedExpression = (TypedExpression)e.Right;
			if (rightTypedExpression.PrimitiveTypeKind == SqlPrimitiveKind.Int32 ||
				rightTypedExpression.PrimitiveTypeKind == SqlPrimitiveKind.Int64 ||
				rightTypedExpression.PrimitiveTypeKind == SqlPrimitiveKind.Int16)
			{
				// An Int16, Int32 or Int64 parameter is cast to its own type and database-specific
				// type; other kinds are left unchanged.
				e.Right = new CastExpression(e.Right, rightTypedExpression.PrimitiveTypeKind, rightTypedExpression.DatabaseSpecificType);
			}
		}

		public override SqlExpression VisitFunction(DbFunctionExpression e)
		{
			SqlExpression result = base.VisitFunction(e);
			EdmFunctionExpression functionExpression = result as EdmFunctionExpression;
			if (functionExpression == null)
				return result;

			// Date parameters of Edm functions are cast before the JSON and text handling below.
			this.VisitEdmFunctionExpression(functionExpression);

			// The schema string is the same as ProviderName. Arguments of known JSON functions are
			// never cast to text; every other function has each argument passed through
			// StripNulls.
			if (functionExpression.Schema == "Devart.Data.PostgreSql" && PgSqlJsonFunctions.KnownFunctionNames.Contains(functionExpression.FunctionName))
			{
				if (functionExpression.FunctionName == PgSqlJsonFunctions.ToJsonName || functionExpression.FunctionName == PgSqlJsonFunctions.ToJsonbName)
				{
					// Only the first argument of to_json or to_jsonb is inspected, and it is cast
					// only when it is a constant or a parameter.
					SqlExpression expr = functionExpression.Arguments[0];
					if (expr.IsAnyKind(new[] { SqlExpressionKind.Constant, SqlExpressionKind.Parameter }))
					{
						TypedExpression unknownType = (TypedExpression)expr;
						SqlExpression converted = new CastExpression(expr, unknownType.PrimitiveTypeKind, unknownType.DatabaseSpecificType);
						functionExpression.Arguments[0] = converted;
					}
				}
				else if (functionExpression.FunctionName == PgSqlJsonFunctions.JsonBuildArrayName || functionExpression.FunctionName == PgSqlJsonFunctions.JsonbBuildArrayName)
				{
					// For the build-array functions every parameter argument is cast to its own
					// type; constants are left as they are.
					for (int i = 0; i < functionExpression.Arguments.Count; i++)
					{
						SqlExpression expr = functionExpression.Arguments[i];
						if (expr.IsKind(SqlExpressionKind.Parameter))
						{
							TypedExpression unknownType = (TypedExpression)expr;
							SqlExpression converted = new CastExpression(expr, unknownType.PrimitiveTypeKind, unknownType.DatabaseSpecificType);
							functionExpression.Arguments[i] = converted;
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < functionExpression.Arguments.Count; i++)
				{
					SqlExpression arg = functionExpression.Arguments[i];
					SqlExpression attempt = StripNulls(arg);
					functionExpression.Arguments[i] = attempt;
				}
			}

			return functionExpression;
		}

		private void VisitEdmFunctionExpression(EdmFunctionExpression functionExpression)
		{
			// Only functions in the "Edm" schema are handled here.
			if (functionExpression.Schema != "Edm")
				return;

			for (int i = 0; i < functionExpression.Arguments.Count; i++)
			{
				SqlExpression argument = functionExpression.Arguments[i];
				if (argument.IsKind(SqlExpressionKind.Parameter))
				{
					ParameterExpression parameter = (ParameterExpression)argument;
					// Only DateTime and DateTimeOffset parameters are cast, each to its own value
					// kind and ValueDbType.
					if (parameter.ValueTypeKind == SqlPrimitiveKind.DateTime || parameter.ValueTypeKind == SqlPrimitiveKind.DateTimeOffset)
					{
						CastExpression convNull = new CastExpression(parameter, parameter.ValueTypeKind, parameter.ValueDbType);
						functionExpression.Arguments[i] = convNull;
					}
				}
			}
		}

		public override SqlExpression VisitNewInstance(DbNewInstanceExpression e)
		{
			NewInstanceExpression newInstanceExpression = (NewInstanceExpression)base.VisitNewInstance(e);
			foreach (ExpressionBinding pair in newInstanceExpression.Bindings)
			{
				// String constants and every parameter in the bindings are wrapped in casts to
				// their own types; other constants and expressions stay as they are.
				if (pair.Expression.IsKind(SqlExpressionKind.Constant))
				{
					ConstantExpression constant = (ConstantExpression)pair.Expression;
					if (constant.ValueTypeKind == SqlPrimitiveKind.String)
					{
						CastExpression convNull = new CastExpression(constant, constant.ValueTypeKind, constant.ValueDbType);
						pair.Expression = convNull;
					}
				}
				else if (pair.Expression.IsKind(SqlExpressionKind.Parameter))
				{
					ParameterExpression parameter = (ParameterExpression)pair.Expression;
					CastExpression convNull = new CastExpression(parameter, parameter.ValueTypeKind, parameter.ValueDbType);
					pair.Expression = convNull;
				}
			}
			return newInstanceExpression;
		}

		#endregion

		#region Methods

		public override void ResetState()
		{
			base.ResetState();
		}

		protected override SqlExpression VisitComparison(ComparisonExpression comparison)
		{
			comparison = (ComparisonExpression)base.VisitComparison(comparison);
			SqlExpression result = comparison;
			// The operands are captured before the in-place rewrites below, so
			// RewriteOriginalComparison gets a new comparison made from the original, uncast
			// operands.
			SqlExpression left = comparison.Left;
			SqlExpression right = comparison.Right;

			this.TryRewriteComparison(comparison, ref result);
			// A rewrite that produces a different node ends processing; the JSON, integer and
			// normalising steps run only when both TryRewrite calls kept the same comparison.
			if (!ReferenceEquals(comparison, result))
				return result;

			this.TryRewriteNullComparison(comparison, ref result);
			if (!ReferenceEquals(comparison, result))
				return result;

			// Both calls change comparison in place: first the text cast for JSON operands, then
			// the cast for integer parameters.
			this.VisitBinaryExpression(comparison);
			this.VisitCaseExpression(comparison);
			this.NormalizeComparison(ref comparison, ref result);
			this.RewriteOriginalComparison(new ComparisonExpression(comparison.ExpressionKind, left, right), ref result);

			return result;
		}

		#endregion


		#region Constructors

		public PostgreSqlExpressionRewriter(SqlGenerator sqlGenerator)
			: base(sqlGenerator)
		{
		}

		#endregion


		#region Misc

		protected new PostgreSqlServerVersion ServerVersion
		{
			// Hides the base property with a cast, which throws InvalidCastException if the base
			// version is not a PostgreSqlServerVersion.
			get { return (PostgreSqlServerVersion)base.ServerVersion; }
		}

		protected override string ProviderName
		{
			// The same string is used in VisitFunction as the schema that marks the provider's own
			// functions.
			get { return "Devart.Data.PostgreSql"; }
		}
		#endregion
	}
}
