// Own code: the MySQL provider's statement tree (Devart.Common.Entity as part 004 calls it): nodes, traits,
// visitors, and the processor that turns Entity Framework command trees into it (CollationRewriter derives).
using System;
using System.Collections.Generic;
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;
using System.Linq;

namespace Devart.Common.Entity
{
    internal enum ExpressionTrait
    {
        None, All, Value, Parameter, Operand, Property, Function, Null,
        Equals, NotEquals, GreaterThan, GreaterThanOrEquals, LessThan, LessThanOrEquals,
        And, Or, Not, Like, Cast, Case, Scan, Filter, Project, Sort, Limit, Skip, Join,
        CrossApply, OuterApply
    }

    internal enum ExpressionEvaluationContext
    {
        None,
        InSelect,
        InWhere
    }

    internal interface IEntityVisitor
    {
        void Visit(AliasNode node);
        void Visit(BindingNode node);
        void Visit(ConstantExpression node);
        void Visit(FunctionExpression node);
        void Visit(TreeExpression node);
    }

    internal interface IResultVisitor<TResultType>
    {
        TResultType Visit(AliasNode node);
        TResultType Visit(BindingNode node);
        TResultType Visit(ConstantExpression node);
        TResultType Visit(FunctionExpression node);
        TResultType Visit(TreeExpression node);
    }

    internal interface IEntityResolver
    {
        TreeExpression Bind(AliasNode node);
        TreeExpression Bind(BindingNode node);
        TreeExpression Resolve(FunctionExpression node);
    }

    internal abstract class TreeExpression
    {
        private ExpressionTrait kind;

        protected TreeExpression(ExpressionTrait kind)
        {
            this.kind = kind;
        }

        public ExpressionTrait ExpressionKind
        {
            get { return kind; }
        }

        /// <summary>
        /// This changes the kind after construction, so ExpressionKind can differ from the trait
        /// the constructor set.
        /// </summary>
        protected void Update(ExpressionTrait value)
        {
            kind = value;
        }

        /// <summary>
        /// This is an exact match: a node carries one trait, so it is true for that trait only.
        /// </summary>
        public bool HasProperty(ExpressionTrait trait)
        {
            return kind == trait;
        }

        /// <summary>
        /// True when the kind is any of the given traits; an empty array gives false.
        /// </summary>
        public bool HasAnyProperty(ExpressionTrait[] traits)
        {
            return traits.Contains(kind);
        }

        /// <summary>
        /// C# picks the overload by the static type of this, so this always calls
        /// Visit(TreeExpression). A node type that needs its own Visit overload has to override
        /// both Accept methods to reach it.
        /// </summary>
        public virtual void Accept(IEntityVisitor visitor)
        {
            visitor.Visit(this);
        }

        public virtual TResultType Accept<TResultType>(IResultVisitor<TResultType> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Nodes that don't override Evaluate and Resolve stand for themselves.
        /// </summary>
        public virtual TreeExpression Evaluate(IEntityResolver binder)
        {
            return this;
        }

        public virtual TreeExpression Resolve(IEntityResolver resolver)
        {
            return this;
        }
    }

    // A node with a store type: the primitive kind and the MySQL type code.
    internal abstract class ScalarType : TreeExpression
    {
        protected ScalarType(ExpressionTrait kind, PrimitiveKind typeKind) : base(kind)
        {
            PrimitiveTypeKind = typeKind;
        }

        public PrimitiveKind PrimitiveTypeKind { get; set; }
        /// <summary>
        /// This is 0 until a caller or the processor sets it.
        /// </summary>
        public int DatabaseSpecificType { get; set; }
    }

    internal class ExpressionNode : TreeExpression
    {
        public ExpressionNode(ExpressionTrait kind, TreeExpression argument) : base(kind)
        {
            Argument = argument;
        }

        public TreeExpression Argument { get; set; }
    }

    internal class EntityNode : TreeExpression
    {
        public EntityNode(ExpressionTrait kind, TreeExpression left, TreeExpression right) : base(kind)
        {
            Left = left;
            Right = right;
        }

        public TreeExpression Left { get; set; }
        public TreeExpression Right { get; set; }
    }

    // A named value of an instance (a column of a table).
    internal class ConstantExpression : ScalarType
    {
        /// <summary>
        /// This always gets the Property trait and no primitive kind, the same trait as
        /// PropertyExpression, so the trait alone doesn't tell the two apart.
        /// </summary>
        public ConstantExpression(string name, TreeExpression instance) : base(ExpressionTrait.Property, PrimitiveKind.None)
        {
            Name = name;
            Instance = instance;
        }

        public string Name { get; set; }
        public TreeExpression Instance { get; set; }
    }

    internal class TableEntry : TreeExpression
    {
        public TableEntry(string name) : base(ExpressionTrait.Scan)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    internal class LiteralExpression : ScalarType
    {
        public LiteralExpression(object value, PrimitiveKind kind) : base(ExpressionTrait.Value, kind)
        {
            Value = value;
        }

        public object Value { get; set; }
    }

    internal class ParameterExpression : ScalarType
    {
        public ParameterExpression(string name, PrimitiveKind kind) : base(ExpressionTrait.Parameter, kind)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    internal class NullExpression : ScalarType
    {
        public NullExpression(PrimitiveKind kind) : base(ExpressionTrait.Null, kind) { }
    }

    internal class PropertyExpression : ScalarType
    {
        public PropertyExpression(TreeExpression instance, string name, PrimitiveKind kind) : base(ExpressionTrait.Property, kind)
        {
            Instance = instance;
            Name = name;
        }

        public TreeExpression Instance { get; set; }
        public string Name { get; set; }
    }

    internal class VariableExpression : TreeExpression
    {
        public VariableExpression(string name) : base(ExpressionTrait.Operand) { Name = name; }
        public string Name { get; set; }
    }

    internal class CaseExpression : TreeExpression
    {
        public CaseExpression() : base(ExpressionTrait.Case)
        {
            Whens = new List<TreeExpression>();
            Thens = new List<TreeExpression>();
        }

        public IList<TreeExpression> Whens { get; private set; }
        public IList<TreeExpression> Thens { get; private set; }
        public TreeExpression Else { get; set; }
    }

    internal class CastExpression : ScalarType
    {
        public CastExpression(TreeExpression argument, PrimitiveKind kind) : base(ExpressionTrait.Cast, kind)
        {
            Argument = argument;
        }

        public TreeExpression Argument { get; set; }
    }

    internal class LikeExpression : TreeExpression
    {
        public LikeExpression(TreeExpression argument, TreeExpression pattern, TreeExpression escape) : base(ExpressionTrait.Like)
        {
            Argument = argument;
            Pattern = pattern;
            Escape = escape;
        }

        public TreeExpression Argument { get; set; }
        public TreeExpression Pattern { get; set; }
        public TreeExpression Escape { get; set; }
    }

    internal class LogicalExpression : EntityNode
    {
        public LogicalExpression(ExpressionTrait kind, TreeExpression left, TreeExpression right) : base(kind, left, right) { }
    }

    internal class NotExpression : ExpressionNode
    {
        public NotExpression(TreeExpression argument) : base(ExpressionTrait.Not, argument) { }
    }

    // A call of a provider or canonical function.
    internal class ExpressionWithArguments : ScalarType
    {
        /// <summary>
        /// This has the Operand trait, the same as VariableExpression. Arguments are added after
        /// construction.
        /// </summary>
        public ExpressionWithArguments(string provider, string functionKey, PrimitiveKind kind) : base(ExpressionTrait.Operand, kind)
        {
            Provider = provider;
            FunctionKey = functionKey;
            Arguments = new List<TreeExpression>();
        }

        public string Provider { get; set; }
        public string FunctionKey { get; set; }
        public IList<TreeExpression> Arguments { get; private set; }
    }

    internal interface ICollatable
    {
        void SetCoreResultType(int databaseSpecificType);
    }

    internal class CollateExpression : ExpressionWithArguments, ICollatable
    {
        /// <summary>
        /// The constructor is private, so Create is the only way to build one.
        /// </summary>
        private CollateExpression(string provider, string functionKey, PrimitiveKind kind) : base(provider, functionKey, kind) { }

        public static CollateExpression Create(string provider, string functionKey, PrimitiveKind kind)
        {
            return new CollateExpression(provider, functionKey, kind);
        }

        /// <summary>
        /// This is an explicit implementation, reachable only through an ICollatable reference.
        /// </summary>
        void ICollatable.SetCoreResultType(int databaseSpecificType)
        {
            DatabaseSpecificType = databaseSpecificType;
        }
    }

    // The return kind and length of the provider's functions (none are listed: the manifest's own apply).
    internal static class FunctionMetadata
    {
        public static int GetFunctionData(string functionKey, out PrimitiveKind returnType)
        {
            returnType = PrimitiveKind.None;
            return 0;
        }
    }

    internal static class FacetReader
    {
        public static bool TryGetPrimitiveTypeKind(TypeUsage type, out PrimitiveTypeKind kind)
        {
            // A non-primitive type gives false and the default kind.
            var primitive = type.EdmType as PrimitiveType;
            kind = primitive != null ? primitive.PrimitiveTypeKind : default(PrimitiveTypeKind);
            return primitive != null;
        }

        private static bool TryGet<T>(TypeUsage type, string name, out T value)
        {
            Facet facet;
            // This succeeds only when three things hold: the facet exists under exactly this name
            // (false turns off case-insensitive lookup), its value is already boxed as T with no
            // conversion, and it isn't unbounded. For example, an unbounded MaxLength gives false
            // and 0.
            if (type.Facets.TryGetValue(name, false, out facet) && facet.Value is T && !facet.IsUnbounded)
            {
                value = (T)facet.Value;
                return true;
            }
            value = default(T);
            return false;
        }

        public static bool TryGetMaxLengthFromTypeUsage(TypeUsage type, out int maxLength)
        {
            return TryGet(type, FacetNames.MaxLength, out maxLength);
        }

        public static bool TryGetUnicodeFromTypeUsage(TypeUsage type, out bool unicode)
        {
            return TryGet(type, FacetNames.Unicode, out unicode);
        }

        public static bool TryGetPrecisionFromTypeUsage(TypeUsage type, out byte precision)
        {
            return TryGet(type, FacetNames.Precision, out precision);
        }

        public static bool TryGetScaleFromTypeUsage(TypeUsage type, out byte scale)
        {
            return TryGet(type, FacetNames.Scale, out scale);
        }
    }

    // Turns the expressions of an Entity Framework command tree into the provider tree; a provider's rewriter
    // adjusts nodes through the virtual members.
    internal abstract class PolymorphismProcessor : DbExpressionVisitor<TreeExpression>
    {
        private readonly ProviderContext context;

        protected PolymorphismProcessor(ProviderContext context)
        {
            this.context = context;
        }

        public ExpressionEvaluationContext EvaluationContext { get; set; }

        // The server context the manifest is for.
        protected virtual object GetProviderServices()
        {
            return context.Wrapper;
        }

        protected virtual string GetProviderNamespace()
        {
            return context.NamespaceName;
        }

        protected virtual PrimitiveKind GetPrimitiveKind(TypeUsage typeUsage, out int size)
        {
            size = 0;
            var primitive = typeUsage.EdmType as PrimitiveType;
            if (primitive == null)
                return PrimitiveKind.None;
            PrimitiveKind kind;
            // The two enums are matched by member name, not numeric value. A PrimitiveTypeKind
            // whose name isn't a member of PrimitiveKind gives Unspecified, and a non-primitive
            // type gives None. This base version always leaves size at 0.
            return Enum.TryParse(primitive.PrimitiveTypeKind.ToString(), out kind) ? kind : PrimitiveKind.Unspecified;
        }

        protected virtual void ResolvePrimitiveKind(string functionKey, ref int maxLength, ref PrimitiveKind retType)
        {
        }

        protected virtual TreeExpression VisitFunction(FunctionExpression e)
        {
            return e;
        }

        protected virtual LikeExpression VisitLike(TreeExpression argument, TreeExpression pattern, TreeExpression escape)
        {
            return new LikeExpression(argument, pattern, escape);
        }

        public virtual TreeExpression VisitCase(DbCaseExpression e)
        {
            var result = new CaseExpression();
            // Whens and Thens are paired by index, so both lists are filled in the command tree's
            // order.
            foreach (DbExpression when in e.When)
                result.Whens.Add(when.Accept(this));
            foreach (DbExpression then in e.Then)
                result.Thens.Add(then.Accept(this));
            result.Else = e.Else.Accept(this);
            return result;
        }

        public virtual TreeExpression VisitCast(DbCastExpression e)
        {
            int size;
            // The size is dropped; the cast carries only the kind.
            return new CastExpression(e.Argument.Accept(this), GetPrimitiveKind(e.ResultType, out size));
        }

        public virtual TreeExpression VisitNull(DbNullExpression e)
        {
            int size;
            return new NullExpression(GetPrimitiveKind(e.ResultType, out size));
        }

        // A comparison with NULL on one side stays a comparison; LIKE pattern rules belong to the provider.
        protected void EscapeLikePattern(FunctionExpression e, ref TreeExpression result) { }
        protected bool VariableConstLikeToComparison(FunctionExpression e, ref TreeExpression result) { return false; }
        protected void PreprocessLikeEscapeChar(FunctionExpression e, ref TreeExpression result) { }
        protected void SetDefaultCollationsToParameters(FunctionExpression e, ref TreeExpression result) { }

        private static ExpressionTrait TraitOf(DbExpressionKind kind)
        {
            switch (kind)
            {
                case DbExpressionKind.Equals: return ExpressionTrait.Equals;
                case DbExpressionKind.NotEquals: return ExpressionTrait.NotEquals;
                case DbExpressionKind.LessThan: return ExpressionTrait.LessThan;
                case DbExpressionKind.LessThanOrEquals: return ExpressionTrait.LessThanOrEquals;
                case DbExpressionKind.GreaterThan: return ExpressionTrait.GreaterThan;
                // Only comparison kinds reach this, from the DbComparisonExpression visitor, so
                // the default stands for GreaterThanOrEquals.
                default: return ExpressionTrait.GreaterThanOrEquals;
            }
        }

        public override TreeExpression Visit(DbComparisonExpression e)
        {
            // The left side is converted before the right. The node goes through VisitFunction so
            // a derived processor can replace it.
            return VisitFunction(new FunctionExpression(TraitOf(e.ExpressionKind), e.Left.Accept(this), e.Right.Accept(this)));
        }

        public override TreeExpression Visit(DbAndExpression e) { return new LogicalExpression(ExpressionTrait.And, e.Left.Accept(this), e.Right.Accept(this)); }
        public override TreeExpression Visit(DbOrExpression e) { return new LogicalExpression(ExpressionTrait.Or, e.Left.Accept(this), e.Right.Accept(this)); }
        public override TreeExpression Visit(DbNotExpression e) { return new NotExpression(e.Argument.Accept(this)); }
        /// <summary>
        /// IS NULL gets the Null trait just like a NULL literal (NullExpression); only the node
        /// type tells them apart.
        /// </summary>
        public override TreeExpression Visit(DbIsNullExpression e) { return new ExpressionNode(ExpressionTrait.Null, e.Argument.Accept(this)); }
        public override TreeExpression Visit(DbNullExpression e) { return VisitNull(e); }
        public override TreeExpression Visit(DbCaseExpression e) { return VisitCase(e); }
        public override TreeExpression Visit(DbCastExpression e) { return VisitCast(e); }
        /// <summary>
        /// Argument, pattern and escape are converted in that order. When no escape is given,
        /// Entity Framework passes a null expression, which becomes a NullExpression.
        /// </summary>
        public override TreeExpression Visit(DbLikeExpression e) { return VisitLike(e.Argument.Accept(this), e.Pattern.Accept(this), e.Escape.Accept(this)); }

        public override TreeExpression Visit(DbConstantExpression e)
        {
            int size;
            // DatabaseSpecificType takes the size from GetPrimitiveKind, so it stays 0 unless an
            // override reports a size.
            return new LiteralExpression(e.Value, GetPrimitiveKind(e.ResultType, out size)) { DatabaseSpecificType = size };
        }

        public override TreeExpression Visit(DbParameterReferenceExpression e)
        {
            int size;
            return new ParameterExpression(e.ParameterName, GetPrimitiveKind(e.ResultType, out size));
        }

        public override TreeExpression Visit(DbPropertyExpression e)
        {
            int size;
            return new PropertyExpression(e.Instance.Accept(this), e.Property.Name, GetPrimitiveKind(e.Property.TypeUsage, out size));
        }

        public override TreeExpression Visit(DbVariableReferenceExpression e) { return new VariableExpression(e.VariableName); }

        public override TreeExpression Visit(DbFunctionExpression e)
        {
            int size;
            int maxLength = 0;
            PrimitiveKind kind = GetPrimitiveKind(e.ResultType, out size);
            // This lets a derived processor change the return kind by function name before the
            // node is built. The function's namespace becomes Provider.
            ResolvePrimitiveKind(e.Function.Name, ref maxLength, ref kind);
            var call = new ExpressionWithArguments(e.Function.NamespaceName, e.Function.Name, kind);
            // Arguments keep the command tree's order.
            foreach (DbExpression argument in e.Arguments)
                call.Arguments.Add(argument.Accept(this));
            return call;
        }

        /// <summary>
        /// This throws NotSupportedException naming the expression kind. The return type only lets
        /// the Visit overloads below return its call; every kind not converted above ends here.
        /// </summary>
        private TreeExpression Unsupported(DbExpression e)
        {
            throw new NotSupportedException(string.Format("The expression '{0}' is not supported here.", e.ExpressionKind));
        }

        public override TreeExpression Visit(DbExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbApplyExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbArithmeticExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbCrossJoinExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbDerefExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbDistinctExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbElementExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbExceptExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbFilterExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbEntityRefExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbRefKeyExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbGroupByExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbIntersectExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbIsEmptyExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbIsOfExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbJoinExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbLimitExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbNewInstanceExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbOfTypeExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbProjectExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbQuantifierExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbRefExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbRelationshipNavigationExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbScanExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbSkipExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbSortExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbTreatExpression e) { return Unsupported(e); }
        public override TreeExpression Visit(DbUnionAllExpression e) { return Unsupported(e); }
    }
}
