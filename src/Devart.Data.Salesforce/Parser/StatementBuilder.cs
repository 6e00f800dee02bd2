// Own code: the base of the statement builders (SelectBuilder, DmlBuilder, StoredProcedureBuilder) and the
// kinds of the nodes that the parser hands to them, written from the builders' overrides and the parser's
// CreateNode/AddNode events: CreateNode makes a node from the parser's arguments (element 0 is its kind),
// AddNode puts a made node into its place, Build returns the finished statement.
using Devart.Data.Expressions;

namespace Devart.Data.Internal.Parser
{
	internal enum NodeKind
	{
		Statement,
		Expression,
		ObjectName,
		Table,
		Join,
		Column,
		Columns,
		ColumnExpr,
		SelectColumn,
		Where,
		GroupingColumns,
		Having,
		SortSpecification,
		Limit,
		UpdatePair,
		AssignmentTarget,
		AssignmentValue,
		Value,
		ValueList,
		QualifierList,
		Returning,
		ProcArgument,
		// The spellings of the obfuscated rules: a select column with its alias, the RETURNING list, LIMIT.
		b = SelectColumn,
		e = Returning,
		i = Limit
	}

	internal abstract class StatementBuilder
	{
		// DmlBuilder only gathers the parts its subclasses share; a builder that makes no statement says so.
		public virtual SqlExpression Build()
		{
			throw new System.NotSupportedException(GetType().Name + " builds no statement.");
		}

		public abstract SqlExpression CreateNode(object[] nodeInfo);

		public abstract void AddNode(NodeKind ruleType, SqlExpression expr);
	}
}
