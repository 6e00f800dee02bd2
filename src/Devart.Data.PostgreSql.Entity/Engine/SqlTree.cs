// Own code: the provider-neutral SQL statement tree that the provider layers (Devart.Common.Entity in part 009)
// walk and write out. Only the nodes and members the layers use.
using System;
using System.Collections.Generic;
using System.Data.Metadata.Edm;
using System.Linq;

namespace Devart.Common.Entity
{
    /// <summary>
    /// Several node classes share one kind: Parameter, Null, Cast, Skip, Sort, Scan, Property,
    /// Function and Not each tag two or more classes. Test the node's type, not only its kind,
    /// before casting.
    /// </summary>
    internal enum SqlExpressionKind
    {
        None, All, And, Or, Not, Constant, Parameter, Property, Function, Literal, Null,
        Equals, NotEquals, LessThan, LessThanOrEquals, GreaterThan, GreaterThanOrEquals,
        /// <summary>
        /// Equal and NotEqual are other names for Equals and NotEquals, not new kinds.
        /// IsKind(Equal) and IsKind(Equals) give the same answer, and a switch may list only one
        /// name of each pair.
        /// </summary>
        Equal = Equals, NotEqual = NotEquals,
        CrossApply, OuterApply, CrossJoin, InnerJoin, LeftOuterJoin, FullOuterJoin,
        Like, IsNull, In, Cast, Case, Skip, Limit, Filter, Project, Sort, Scan, UnionAll, Distinct, Element, Other
    }

    internal enum SqlPrimitiveKind
    {
        Binary, Boolean, Byte, DateTime, Decimal, Double, Guid, Single, SByte, Int16, Int32, Int64, String, Time, DateTimeOffset
    }

    internal enum LikeOperator
    {
        /// <summary>
        /// LikeExpression.LikeOperator holds Like, the first member, until it is set.
        /// </summary>
        Like, ILike, SimilarTo,
        /// <summary>
        /// IgnoreCaseLike has the same value as ILike, so the two cannot be told apart at run time.
        /// </summary>
        IgnoreCaseLike = ILike
    }

    /// <summary>
    /// Accept&lt;TResultType&gt; picks the Visit overload by the node's compile-time type. Every
    /// node in this file goes to Visit(SqlExpression), since none overrides
    /// Accept&lt;TResultType&gt;.
    /// </summary>
    internal interface IEntityVisitor<TResultType>
    {
        TResultType Visit(ComparisonExpression node);
        TResultType Visit(ColumnNode node);
        TResultType Visit(ParameterNode node);
        TResultType Visit(EntityBase node);
        TResultType Visit(SqlExpression node);
    }

    internal interface IEntityEvaluator
    {
        SqlExpression Evaluate(ComparisonExpression node);
        SqlExpression Accept(ColumnNode node);
        SqlExpression Accept(ParameterNode node);
    }

    /// <summary>
    /// Base of every tree node. The kind is fixed by the constructor and changes only through
    /// SetKind.
    /// </summary>
    internal abstract class SqlExpression
    {
        private SqlExpressionKind kind;

        protected SqlExpression(SqlExpressionKind kind)
        {
            this.kind = kind;
        }

        public SqlExpressionKind ExpressionKind { get { return kind; } }

        /// <summary>
        /// Lets a subclass retag itself after construction. ExpressionKind, IsKind and IsAnyKind
        /// read the new value at once.
        /// </summary>
        protected void SetKind(SqlExpressionKind value)
        {
            kind = value;
        }

        public bool IsKind(SqlExpressionKind value)
        {
            return kind == value;
        }

        /// <summary>
        /// kinds must not be null, because Contains throws ArgumentNullException on a null source.
        /// An empty array gives false.
        /// </summary>
        public bool IsAnyKind(SqlExpressionKind[] kinds)
        {
            return kinds.Contains(kind);
        }

        /// <summary>
        /// Same test as IsAnyKind, with the same rules for null and empty arrays.
        /// </summary>
        public bool IsAnyOf(SqlExpressionKind[] kinds)
        {
            return kinds.Contains(kind);
        }

        /// <summary>
        /// Nodes without their own override reach VisitExpression here; SkipExpression, MetaSource
        /// and EntityBase are among them.
        /// </summary>
        public virtual void Accept(SqlTreeVisitor visitor)
        {
            visitor.VisitExpression(this);
        }

        public virtual TResultType Accept<TResultType>(IEntityVisitor<TResultType> visitor)
        {
            // this is typed SqlExpression here, so Visit(SqlExpression) is chosen even when the
            // visitor has an overload for the derived type, such as Visit(EntityBase).
            return visitor.Visit(this);
        }

        /// <summary>
        /// By default a node evaluates to itself, so an evaluator leaves nodes without an override
        /// untouched.
        /// </summary>
        public virtual SqlExpression Evaluate(IEntityEvaluator visitor)
        {
            return this;
        }
    }

    // A node with a store type: the primitive kind and the provider's own type code.
    internal abstract class TypedExpression : SqlExpression
    {
        protected TypedExpression(SqlExpressionKind kind, SqlPrimitiveKind typeKind, int databaseSpecificType) : base(kind)
        {
            PrimitiveTypeKind = typeKind;
            DatabaseSpecificType = databaseSpecificType;
        }

        public SqlPrimitiveKind PrimitiveTypeKind { get; set; }
        public int DatabaseSpecificType { get; set; }
        /// <summary>
        /// ValueTypeKind and ValueDbType are read-only views of the two settable properties.
        /// Setting PrimitiveTypeKind or DatabaseSpecificType changes them too.
        /// </summary>
        public SqlPrimitiveKind ValueTypeKind { get { return PrimitiveTypeKind; } }
        public int ValueDbType { get { return DatabaseSpecificType; } }
    }

    internal class UnaryNode : SqlExpression
    {
        public UnaryNode(SqlExpressionKind kind, SqlExpression operand) : base(kind)
        {
            Operand = operand;
        }

        public SqlExpression Operand { get; set; }

        /// <summary>
        /// Throws NullReferenceException when Operand is null.
        /// </summary>
        public void AcceptOperand(SqlTreeVisitor visitor)
        {
            Operand.Accept(visitor);
        }
    }

    /// <summary>
    /// Left and Right may be null: NullaryNode passes null for both, so code that walks a
    /// BinaryNode's children must check them first.
    /// </summary>
    internal class BinaryNode : SqlExpression
    {
        public BinaryNode(SqlExpressionKind kind, SqlExpression left, SqlExpression right) : base(kind)
        {
            Left = left;
            Right = right;
        }

        public SqlExpression Left { get; set; }
        public SqlExpression Right { get; set; }
    }

    // The AND of a DML condition.
    internal class CommandTreeNode : BinaryNode
    {
        /// <summary>
        /// Always tagged And; the constructor takes no kind.
        /// </summary>
        public CommandTreeNode(SqlExpression left, SqlExpression right) : base(SqlExpressionKind.And, left, right) { }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitCommandTree(this); }
    }

    internal class OrExpression : BinaryNode
    {
        public OrExpression(SqlExpression left, SqlExpression right) : base(SqlExpressionKind.Or, left, right) { }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitRef(this); }
    }

    internal class NegationExpression : UnaryNode
    {
        public NegationExpression(SqlExpression operand) : base(SqlExpressionKind.Not, operand) { }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitDistinct(this); }
    }

    internal class NullaryNode : BinaryNode
    {
        /// <summary>
        /// Leaves Left and Right null; only the kind carries meaning.
        /// </summary>
        public NullaryNode(SqlExpressionKind kind) : base(kind, null, null) { }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitNullaryNode(this); }
    }

    internal class ConstantExpression : TypedExpression
    {
        /// <summary>
        /// A constant gets no provider type code. DatabaseSpecificType stays 0 until someone sets
        /// it.
        /// </summary>
        public ConstantExpression(object value, SqlPrimitiveKind typeKind) : base(SqlExpressionKind.Constant, typeKind, 0)
        {
            Value = value;
        }

        public object Value { get; set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitConstantExpression(this); }
    }

    internal class ParameterExpression : TypedExpression
    {
        public ParameterExpression(string name, SqlPrimitiveKind typeKind, int dbType) : base(SqlExpressionKind.Parameter, typeKind, dbType)
        {
            Name = name;
        }

        public string Name { get; set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitParameter(this); }
    }

    internal class CastExpression : TypedExpression
    {
        public CastExpression(SqlExpression operand, SqlPrimitiveKind typeKind, int dbType) : base(SqlExpressionKind.Cast, typeKind, dbType)
        {
            Operand = operand;
        }

        public SqlExpression Operand { get; set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitCastExpression(this); }
    }

    internal class NullExpression : TypedExpression
    {
        public NullExpression(SqlPrimitiveKind typeKind, int dbType) : base(SqlExpressionKind.Null, typeKind, dbType) { }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitVariable(this); }
    }

    internal class NullLiteralExpression : TypedExpression
    {
        public NullLiteralExpression(SqlPrimitiveKind typeKind, int dbType) : base(SqlExpressionKind.Null, typeKind, dbType) { }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitNullLiteral(this); }
    }

    internal class LiteralNode : SqlExpression
    {
        public LiteralNode(string text) : base(SqlExpressionKind.Literal)
        {
            Text = text;
        }

        public string Text { get; set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitLiteral(this); }
    }

    internal class VariableExpression : SqlExpression
    {
        public VariableExpression(string name) : base(SqlExpressionKind.Other) { Name = name; }
        public string Name { get; set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitVariable(this); }
    }

    internal class ParameterRefExpression : SqlExpression
    {
        public ParameterRefExpression(string name) : base(SqlExpressionKind.Parameter) { Name = name; }
        public string Name { get; set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitParameterRef(this); }
    }

    internal class InstancePropertyExpression : SqlExpression
    {
        public InstancePropertyExpression(SqlExpression instance, string propertyName) : base(SqlExpressionKind.Property)
        {
            Instance = instance;
            PropertyName = propertyName;
        }

        public SqlExpression Instance { get; set; }
        public string PropertyName { get; set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitInstanceProperty(this); }
    }

    internal class FunctionArgsExpression : SqlExpression
    {
        /// <summary>
        /// The arguments list is stored, not copied, so later changes the caller makes to that list
        /// show in the node.
        /// </summary>
        public FunctionArgsExpression(string name, IList<SqlExpression> arguments) : base(SqlExpressionKind.Function)
        {
            Name = name;
            Arguments = arguments;
        }

        public string Name { get; set; }
        public IList<SqlExpression> Arguments { get; private set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitFunctionCall(this); }
    }

    // A function of a schema (a canonical Edm function or a store function).
    internal class EdmFunctionExpression : FunctionArgsExpression
    {
        public EdmFunctionExpression(string schema, string name, IList<SqlExpression> arguments) : base(name, arguments)
        {
            Schema = schema;
        }

        public string Schema { get; set; }
        /// <summary>
        /// NamespaceName and FunctionName read Schema and Name, so setting those changes them as
        /// well.
        /// </summary>
        public string NamespaceName { get { return Schema; } }
        public string FunctionName { get { return Name; } }
    }

    internal class LikeExpression : SqlExpression
    {
        public LikeExpression(SqlExpression input, SqlExpression pattern, SqlExpression escape) : base(SqlExpressionKind.Like)
        {
            Input = input;
            Pattern = pattern;
            Escape = escape;
        }

        public SqlExpression Input { get; set; }
        public SqlExpression Argument { get { return Input; } }
        public SqlExpression Pattern { get; set; }
        public SqlExpression Escape { get; set; }
        /// <summary>
        /// IsNot stays false and LikeOperator stays Like until they are set.
        /// </summary>
        public bool IsNot { get; set; }
        public LikeOperator LikeOperator { get; set; }
        public LikeOperator Operator { get { return LikeOperator; } }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitLike(this); }
    }

    internal class IsNullExpression : UnaryNode
    {
        public IsNullExpression(SqlExpression check, SqlExpression replacement) : base(SqlExpressionKind.IsNull, check)
        {
            Replacement = replacement;
        }

        /// <summary>
        /// Check is the operand passed as the first constructor argument.
        /// </summary>
        public SqlExpression Check { get { return Operand; } }
        public SqlExpression Replacement { get; set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitLimit(this); }
    }

    internal class CaseExpression : SqlExpression
    {
        /// <summary>
        /// The WHEN and THEN lists start empty and are kept apart; nothing here keeps them the same
        /// length. ElseExpression is null until set.
        /// </summary>
        public CaseExpression() : base(SqlExpressionKind.Case)
        {
            WhenExpressions = new List<SqlExpression>();
            ThenExpressions = new List<SqlExpression>();
        }

        public IList<SqlExpression> WhenExpressions { get; private set; }
        public IList<SqlExpression> ThenExpressions { get; private set; }
        public SqlExpression ElseExpression { get; set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitCaseExpression(this); }
    }

    internal class ExpressionBinding
    {
        public ExpressionBinding(SqlExpression expression, string variableName)
        {
            Expression = expression;
            VariableName = variableName;
        }

        public SqlExpression Expression { get; set; }
        public string VariableName { get; set; }
    }

    internal class BindingBase : ExpressionBinding
    {
        public BindingBase(SqlExpression input, string variableName) : base(input, variableName) { }
        public SqlExpression Input { get { return Expression; } }
    }

    internal class SortKey
    {
        public SortKey(SqlExpression key, bool ascending)
        {
            Key = key;
            Ascending = ascending;
        }

        public SqlExpression Key { get; set; }
        public bool Ascending { get; set; }
    }

    internal class SortClause : SortKey
    {
        public SortClause(SqlExpression key, bool ascending) : base(key, ascending) { }
    }

    internal class NewInstanceExpression : SqlExpression
    {
        public NewInstanceExpression(IList<ExpressionBinding> bindings) : base(SqlExpressionKind.Other)
        {
            Bindings = bindings;
        }

        public IList<ExpressionBinding> Bindings { get; private set; }
        public IList<ExpressionBinding> Arguments { get { return Bindings; } }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitNewInstance(this); }
    }

    internal class NestedCollection : UnaryNode
    {
        public NestedCollection(SqlExpression operand, IList<SqlExpression> items) : base(SqlExpressionKind.In, operand)
        {
            Items = items;
        }

        public IList<SqlExpression> Items { get; private set; }
        public SqlExpression Source { get { return Operand; } }
        /// <summary>
        /// Elements is the same Items list, seen as objects through IEnumerable covariance, not a
        /// copy.
        /// </summary>
        public IEnumerable<object> Elements { get { return Items; } }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitNestedCollection(this); }
    }

    internal class PairExpression : SqlExpression
    {
        public PairExpression(object first, object second) : base(SqlExpressionKind.Other)
        {
            First = first;
            Second = second;
        }

        public object First { get; set; }
        public object Second { get; set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitPair(this); }
    }

    internal class ExpressionListBase : SqlExpression
    {
        public ExpressionListBase(IList<SqlExpression> items) : base(SqlExpressionKind.Other) { Items = items; }
        public IList<SqlExpression> Items { get; private set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitListExpression(this); }
    }

    // Query nodes: the relational operators over bindings.
    internal class RowSetExpression : SqlExpression
    {
        public RowSetExpression(SqlExpressionKind kind, ExpressionBinding input, ExpressionBinding apply) : base(kind)
        {
            Input = input;
            Apply = apply;
        }

        public ExpressionBinding Input { get; set; }
        public ExpressionBinding Apply { get; set; }
        /// <summary>
        /// Projection is another name for Apply.
        /// </summary>
        public ExpressionBinding Projection { get { return Apply; } }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitSetClause(this); }
    }

    internal class BindingListExpression : SqlExpression
    {
        /// <summary>
        /// Always tagged CrossJoin, whatever the number of bindings.
        /// </summary>
        public BindingListExpression(IList<ExpressionBinding> bindings) : base(SqlExpressionKind.CrossJoin) { Bindings = bindings; }
        public IList<ExpressionBinding> Bindings { get; private set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitBindingList(this); }
    }

    internal class RelationExpression : UnaryNode
    {
        public RelationExpression(SqlExpression operand) : base(SqlExpressionKind.Scan, operand) { }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitRelation(this); }
    }

    internal class FilterExpression : UnaryNode
    {
        public FilterExpression(SqlExpression operand) : base(SqlExpressionKind.Filter, operand) { }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitFilter(this); }
    }

    internal class ProjectExpression : UnaryNode
    {
        public ProjectExpression(SqlExpression operand) : base(SqlExpressionKind.Project, operand) { }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitProject(this); }
    }

    internal class SortExpression : UnaryNode
    {
        public SortExpression(SqlExpression operand) : base(SqlExpressionKind.Sort, operand) { }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitSort(this); }
    }

    internal class GroupByExpression : UnaryNode
    {
        public GroupByExpression(SqlExpression operand) : base(SqlExpressionKind.Other, operand) { }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitGroupBy(this); }
    }

    internal class LimitExpression : UnaryNode
    {
        public LimitExpression(SqlExpression input, SqlExpression limit) : base(SqlExpressionKind.Limit, input)
        {
            Limit = limit;
        }

        /// <summary>
        /// Input is the operand; Limit is held in its own property.
        /// </summary>
        public SqlExpression Input { get { return Operand; } }
        public SqlExpression Limit { get; set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitLimit(this); }
    }

    /// <summary>
    /// No Accept override, so SqlTreeVisitor sees this node only through VisitExpression.
    /// </summary>
    internal class SkipExpression : SqlExpression
    {
        public SkipExpression(ExpressionBinding input, IList<SortClause> sortOrder, SqlExpression count) : base(SqlExpressionKind.Skip)
        {
            Input = input;
            SortOrder = sortOrder;
            Count = count;
        }

        public ExpressionBinding Input { get; set; }
        public IList<SortClause> SortOrder { get; private set; }
        public SqlExpression Count { get; set; }
    }

    internal class OffsetExpression : UnaryNode
    {
        public OffsetExpression(SqlExpression operand) : base(SqlExpressionKind.Skip, operand) { }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitOffset(this); }
    }

    internal class DistinctExpression : UnaryNode
    {
        public DistinctExpression(SqlExpression operand) : base(SqlExpressionKind.Distinct, operand) { }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitDistinct(this); }
    }

    internal class DerefExpression : UnaryNode
    {
        public DerefExpression(SqlExpression operand) : base(SqlExpressionKind.Other, operand) { }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitDeref(this); }
    }

    internal class TypeTestExpression : UnaryNode
    {
        public TypeTestExpression(SqlExpression operand) : base(SqlExpressionKind.Other, operand) { }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitTypeTest(this); }
    }

    internal class CastNode : UnaryNode
    {
        public CastNode(SqlExpression operand) : base(SqlExpressionKind.Cast, operand) { }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitCast(this); }
    }

    internal class AggregateExpression : UnaryNode
    {
        public AggregateExpression(SqlExpression operand) : base(SqlExpressionKind.Function, operand) { }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitAggregate(this); }
    }

    internal class RefExpression : BinaryNode
    {
        public RefExpression(SqlExpression left, SqlExpression right) : base(SqlExpressionKind.Other, left, right) { }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitRef(this); }
    }

    internal class BranchExpression : BinaryNode
    {
        public BranchExpression(SqlExpression left, SqlExpression right) : base(SqlExpressionKind.Other, left, right) { }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitBranch(this); }
    }

    internal class UnionAllExpression : BinaryNode
    {
        public UnionAllExpression(SqlExpression left, SqlExpression right) : base(SqlExpressionKind.UnionAll, left, right) { }
        public TypeUsage ResultType { get; set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitUnionAll(this); }
    }

    internal class JoinExpression : SqlExpression
    {
        /// <summary>
        /// The kind comes from the caller and is not checked, so any SqlExpressionKind is accepted.
        /// </summary>
        public JoinExpression(SqlExpressionKind kind, ExpressionBinding input, SqlExpression condition) : base(kind)
        {
            Input = input;
            Condition = condition;
        }

        public ExpressionBinding Input { get; set; }
        public SqlExpression Condition { get; set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitJoin(this); }
    }

    internal class ApplyExpression : SqlExpression
    {
        /// <summary>
        /// Always tagged CrossApply; the constructor takes no kind.
        /// </summary>
        public ApplyExpression(ExpressionBinding left, ExpressionBinding right, SqlExpression condition) : base(SqlExpressionKind.CrossApply)
        {
            Left = left;
            Right = right;
            Condition = condition;
        }

        public ExpressionBinding Left { get; set; }
        public ExpressionBinding Right { get; set; }
        public SqlExpression Condition { get; set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitApply(this); }
    }

    internal class NotExpression : SqlExpression
    {
        /// <summary>
        /// Tagged Not like NegationExpression, so the two can be told apart only by type.
        /// </summary>
        public NotExpression(ExpressionBinding input, SqlExpression predicate) : base(SqlExpressionKind.Not)
        {
            Input = input;
            Predicate = predicate;
        }

        public ExpressionBinding Input { get; set; }
        public SqlExpression Predicate { get; set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitNot(this); }
    }

    internal class IsEmptyExpression : SqlExpression
    {
        public IsEmptyExpression(ExpressionBinding input, SqlExpression predicate) : base(SqlExpressionKind.Other)
        {
            Input = input;
            Predicate = predicate;
        }

        public ExpressionBinding Input { get; set; }
        public SqlExpression Predicate { get; set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitIsEmpty(this); }
    }

    internal class EntityRefExpression : SqlExpression
    {
        public EntityRefExpression(SqlExpression target) : base(SqlExpressionKind.Other) { Target = target; }
        public SqlExpression Target { get; set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitEntityRef(this); }
    }

    internal class AggregateItem
    {
        public AggregateItem(string name, IList<SqlExpression> arguments)
        {
            Name = name;
            Arguments = arguments;
        }

        public string Name { get; set; }
        public IList<SqlExpression> Arguments { get; private set; }
    }

    internal class SelectExpression : SqlExpression
    {
        public SelectExpression(BindingBase input, IList<ExpressionBinding> keys, IList<AggregateItem> aggregates) : base(SqlExpressionKind.Other)
        {
            Input = input;
            Keys = keys;
            Aggregates = aggregates;
        }

        public BindingBase Input { get; set; }
        public IList<ExpressionBinding> Keys { get; private set; }
        public IList<AggregateItem> Aggregates { get; private set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitSelectStatement(this); }
    }

    internal class PropertyBindingExpression : SqlExpression
    {
        /// <summary>
        /// Tagged Skip, like SkipExpression and OffsetExpression.
        /// </summary>
        public PropertyBindingExpression(ExpressionBinding input, IList<SortKey> sortKeys, SqlExpression count) : base(SqlExpressionKind.Skip)
        {
            Input = input;
            SortKeys = sortKeys;
            Count = count;
        }

        public ExpressionBinding Input { get; set; }
        public IList<SortKey> SortKeys { get; private set; }
        public SqlExpression Count { get; set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitPropertyBinding(this); }
    }

    internal class FunctionBindingExpression : SqlExpression
    {
        /// <summary>
        /// Tagged Sort, like SortExpression.
        /// </summary>
        public FunctionBindingExpression(ExpressionBinding input, IList<SortKey> sortKeys) : base(SqlExpressionKind.Sort)
        {
            Input = input;
            SortKeys = sortKeys;
        }

        public ExpressionBinding Input { get; set; }
        public IList<SortKey> SortKeys { get; private set; }
        public override void Accept(SqlTreeVisitor visitor) { visitor.VisitFunctionBinding(this); }
    }

    // A table or view the model maps (the source of a column).
    internal class MetaSource : SqlExpression
    {
        /// <summary>
        /// Tagged Scan like RelationExpression. There is no Accept override, so SqlTreeVisitor
        /// reaches this node only through VisitExpression.
        /// </summary>
        public MetaSource(string name) : base(SqlExpressionKind.Scan) { Name = name; }
        public string Name { get; set; }
    }

    internal class EntityBase : SqlExpression
    {
        /// <summary>
        /// Tagged Property, like InstancePropertyExpression. An IEntityVisitor's Visit(EntityBase)
        /// runs only when it is called with a value typed EntityBase, not through
        /// Accept&lt;TResultType&gt;.
        /// </summary>
        public EntityBase(string name, SqlExpression instance) : base(SqlExpressionKind.Property)
        {
            Name = name;
            Instance = instance;
        }

        public string Name { get; set; }
        public SqlExpression Instance { get; set; }
    }

    internal abstract class DmlTreeNode
    {
    }
}
