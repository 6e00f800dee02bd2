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
		// The rules name a statement's table Table, the DML builders ObjectName.
		Table = ObjectName,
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
		// The rules' assignment target and value and an inserted value are the DML builders' Column and
		// UpdatePair (the values, matched to the columns by position).
		AssignmentTarget = Column,
		AssignmentValue = UpdatePair,
		Value = UpdatePair,
		ValueList,
		QualifierList,
		Returning,
		ProcArgument,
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
