/*
 * Builds action nodes of many kinds through an overridable factory and lets a visitor walk them.
 * DbActionFactory hands out one node per kind, mostly by calling each class's static Create.
 * MySqlActionFactory can only be reached through its static Instance, and it swaps in a
 * MySqlEntityBuilder for the connection node. Each node class passes its ActionKind to the base
 * constructor, where it stays fixed, and keeps its payload (a definition, text, name or flag) in a
 * plain field with no checks. Processing goes through Accept, which calls back the visitor
 * overload that matches the node's own class.
 */
using System;
using Devart.Common.Entity;

namespace Devart.Data.MySql.Entity
{
	/// <summary>
	/// Overrides only the connection node and inherits every other Create method from
	/// DbActionFactory unchanged, so the MySQL factory differs from the base in that single result.
	/// </summary>
	class MySqlActionFactory : DbActionFactory
	{
		/// <summary>
		/// Private, so the static Instance below is the only way to get this factory.
		/// </summary>
		private MySqlActionFactory()
		{
		}

		/// <summary>
		/// Returns a MySqlEntityBuilder where the base returns ActionFactoryResult.Create(), so
		/// code holding the factory as a DbActionFactory gets the MySQL builder without knowing it.
		/// </summary>
		public override ActionFactoryResult CreateConnectionAction()
		{
			return new MySqlEntityBuilder();
		}

		/// <summary>
		/// Created once, when the class is first used, and shared by all callers; the factory
		/// itself holds no state, so sharing it is harmless.
		/// </summary>
		internal static MySqlActionFactory Instance = new MySqlActionFactory();
	}
}

namespace Devart.Common.Entity
{
	/// <summary>
	/// Every method is virtual, so a provider subclass can replace the node for any single kind and
	/// keep the rest.
	/// </summary>
	abstract class DbActionFactory
	{
		/// <summary>
		/// Used as the message of the Obsolete attribute on each node's static Create, steering
		/// callers to this factory.
		/// </summary>
		internal const string ConstructorWarning = "Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.";

		protected DbActionFactory()
		{
		}

		/// <summary>
		/// Each Create method builds a fresh node on every call and never caches one, so no two
		/// callers share a node.
		/// </summary>
		public virtual RootAction CreateRootAction()
		{
			return RootAction.Create();
		}

		public virtual ParameterAction CreateParameterAction()
		{
			return ParameterAction.Create();
		}

		public virtual DropAction CreateDropAction()
		{
			return DropAction.Create();
		}

		public virtual ActionFactoryResult CreateConnectionAction()
		{
			return ActionFactoryResult.Create();
		}

		public virtual TableAction CreateTableAction()
		{
			return TableAction.Create();
		}

		public virtual DatabaseAction CreateDatabaseAction()
		{
			return DatabaseAction.Create();
		}

		public virtual SchemaAction CreateSchemaAction()
		{
			return SchemaAction.Create();
		}

		public virtual StringAction CreateStringAction()
		{
			return StringAction.Create();
		}

		public virtual ColumnAction CreateColumnAction()
		{
			return ColumnAction.Create();
		}

		public virtual IndexAction CreateIndexAction()
		{
			return IndexAction.Create();
		}

		public virtual ForeignKeyAction CreateForeignKeyAction()
		{
			return ForeignKeyAction.Create();
		}

		public virtual UniqueAction CreateUniqueAction()
		{
			return UniqueAction.Create();
		}

		public virtual PrimaryKeyAction CreatePrimaryKeyAction()
		{
			return PrimaryKeyAction.Create();
		}

		public virtual CheckAction CreateCheckAction()
		{
			return CheckAction.Create();
		}

		public virtual NameAction CreateNameAction()
		{
			return NameAction.Create();
		}

		public virtual ViewAction CreateViewAction()
		{
			return ViewAction.Create();
		}

		public virtual DecimalAction CreateDecimalAction()
		{
			return DecimalAction.Create();
		}

		public virtual SortAction CreateSortAction()
		{
			return SortAction.Create();
		}

		public virtual LimitAction CreateLimitAction()
		{
			return LimitAction.Create();
		}

		public virtual OffsetAction CreateOffsetAction()
		{
			return OffsetAction.Create();
		}

		public virtual FlagAction CreateFlagAction()
		{
			return FlagAction.Create();
		}

		public virtual RefAction CreateRefAction()
		{
			return RefAction.Create();
		}

		public virtual EmptyAction CreateEmptyAction()
		{
			return EmptyAction.Create();
		}

		/// <summary>
		/// Unlike its neighbours, this method and CreateNamedAction call a constructor directly,
		/// because AliasBuilder and AliasAction are built with new rather than through a static
		/// Create.
		/// </summary>
		public virtual AliasBuilder CreateAliasAction()
		{
			return new AliasBuilder();
		}

		/// <summary>
		/// AliasAction has a public constructor and no static Create, so this is the factory's only
		/// route to one.
		/// </summary>
		public virtual AliasAction CreateNamedAction()
		{
			return new AliasAction();
		}

		public virtual TagAction CreateTagAction()
		{
			return TagAction.Create();
		}

		public virtual MarkAction CreateMarkAction()
		{
			return MarkAction.Create();
		}

		public virtual FieldAction CreateFieldAction()
		{
			return FieldAction.Create();
		}
	}

	/// <summary>
	/// Passes ActionKind.Root to the base constructor; every node class below follows the same
	/// pattern with its own kind.
	/// </summary>
	class RootAction : ActionBase
	{
		protected RootAction()
			: base(ActionKind.Root)
		{
		}

		/// <summary>
		/// Obsolete is used here to attach ConstructorWarning to direct calls. The protected
		/// constructor still keeps outside code from calling new.
		/// </summary>
		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static RootAction Create()
		{
			return new RootAction();
		}

		/// <summary>
		/// Double dispatch: inside each class, the static type of this picks the matching
		/// ActionVisitor.Visit overload. That is why every node class writes its own Accept; a
		/// single body in a base class would not pick the per-class overload.
		/// </summary>
		public override void Accept(ActionVisitor visitor)
		{
			visitor.Visit(this);
		}
	}

	class ParameterAction : ActionBase
	{
		/// <summary>
		/// Null until SetParameter is called; the getter returns it as is.
		/// </summary>
		private ParameterDefinition parameter;

		protected ParameterAction()
			: base(ActionKind.Parameter)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static ParameterAction Create()
		{
			return new ParameterAction();
		}

		public override void Accept(ActionVisitor visitor)
		{
			visitor.Visit(this);
		}

		public ParameterDefinition GetParameter()
		{
			return this.parameter;
		}

		public void SetParameter(ParameterDefinition value)
		{
			this.parameter = value;
		}
	}

	class DropAction : CommandAction
	{
		protected DropAction()
			: base(ActionKind.Drop)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static DropAction Create()
		{
			return new DropAction();
		}

		public override void Accept(ActionVisitor visitor)
		{
			visitor.Visit(this);
		}
	}

	class TableAction : TypedAction
	{
		/// <summary>
		/// Null until the Table setter runs.
		/// </summary>
		private TableDefinition table;

		protected TableAction()
			: base(ActionKind.Table)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static TableAction Create()
		{
			return new TableAction();
		}

		public TableDefinition Table
		{
			get { return this.table; }
			set { this.table = value; }
		}

		public override void Accept(ActionVisitor visitor)
		{
			visitor.Visit(this);
		}
	}

	/// <summary>
	/// Carries no payload of its own, only the name and alias name held by NamedAction.
	/// </summary>
	class SchemaAction : NamedAction
	{
		protected SchemaAction()
			: base(ActionKind.Schema)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static SchemaAction Create()
		{
			return new SchemaAction();
		}

		public override void Accept(ActionVisitor visitor)
		{
			visitor.Visit(this);
		}
	}

	class StringAction : NamedAction
	{
		/// <summary>
		/// Stored next to the inherited name and alias name; null until SetText runs.
		/// </summary>
		private string text;

		protected StringAction()
			: base(ActionKind.String)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static StringAction Create()
		{
			return new StringAction();
		}

		public string GetText()
		{
			return this.text;
		}

		public void SetText(string value)
		{
			this.text = value;
		}

		public override void Accept(ActionVisitor visitor)
		{
			visitor.Visit(this);
		}
	}

	class ColumnAction : TypedAction
	{
		private ColumnDefinition column;

		protected ColumnAction()
			: base(ActionKind.Column)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static ColumnAction Create()
		{
			return new ColumnAction();
		}

		public ColumnDefinition GetColumn()
		{
			return this.column;
		}

		public void SetColumn(ColumnDefinition value)
		{
			this.column = value;
		}

		public override void Accept(ActionVisitor visitor)
		{
			visitor.Visit(this);
		}
	}

	class ForeignKeyAction : TypedAction
	{
		private ForeignKeyDefinition foreignKey;

		protected ForeignKeyAction()
			: base(ActionKind.ForeignKey)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static ForeignKeyAction Create()
		{
			return new ForeignKeyAction();
		}

		public ForeignKeyDefinition ForeignKey
		{
			get { return this.foreignKey; }
			set { this.foreignKey = value; }
		}

		public override void Accept(ActionVisitor visitor)
		{
			visitor.Visit(this);
		}
	}

	class PrimaryKeyAction : TypedAction
	{
		private KeyDefinition key;

		protected PrimaryKeyAction()
			: base(ActionKind.PrimaryKey)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static PrimaryKeyAction Create()
		{
			return new PrimaryKeyAction();
		}

		public KeyDefinition GetKey()
		{
			return this.key;
		}

		public void SetKey(KeyDefinition value)
		{
			this.key = value;
		}

		public override void Accept(ActionVisitor visitor)
		{
			visitor.Visit(this);
		}
	}

	class NameAction : NamedAction
	{
		/// <summary>
		/// Kept separately from the inherited name, so a node can carry both.
		/// </summary>
		private string displayName;

		protected NameAction()
			: base(ActionKind.Name)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static NameAction Create()
		{
			return new NameAction();
		}

		public string GetDisplayName()
		{
			return this.displayName;
		}

		public void SetDisplayName(string value)
		{
			this.displayName = value;
		}

		public override void Accept(ActionVisitor visitor)
		{
			visitor.Visit(this);
		}
	}

	class DecimalAction : ValueAction
	{
		protected DecimalAction()
			: base(ActionKind.Decimal)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static DecimalAction Create()
		{
			return new DecimalAction();
		}

		public override void Accept(ActionVisitor visitor)
		{
			visitor.Visit(this);
		}
	}

	class SortAction : ClauseAction
	{
		protected SortAction()
			: base(ActionKind.Sort)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static SortAction Create()
		{
			return new SortAction();
		}

		public override void Accept(ActionVisitor visitor)
		{
			visitor.Visit(this);
		}
	}

	class LimitAction : ClauseAction
	{
		protected LimitAction()
			: base(ActionKind.Limit)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static LimitAction Create()
		{
			return new LimitAction();
		}

		public override void Accept(ActionVisitor visitor)
		{
			visitor.Visit(this);
		}
	}

	class OffsetAction : ClauseAction
	{
		protected OffsetAction()
			: base(ActionKind.Offset)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static OffsetAction Create()
		{
			return new OffsetAction();
		}

		public override void Accept(ActionVisitor visitor)
		{
			visitor.Visit(this);
		}
	}

	class FlagAction : ValueAction
	{
		/// <summary>
		/// Defaults to false until SetFlag runs.
		/// </summary>
		private bool flag;

		protected FlagAction()
			: base(ActionKind.Flag)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static FlagAction Create()
		{
			return new FlagAction();
		}

		public bool GetFlag()
		{
			return this.flag;
		}

		public void SetFlag(bool value)
		{
			this.flag = value;
		}

		public override void Accept(ActionVisitor visitor)
		{
			visitor.Visit(this);
		}
	}

	class RefAction : TypedAction
	{
		private RefDefinition reference;

		protected RefAction()
			: base(ActionKind.Ref)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static RefAction Create()
		{
			return new RefAction();
		}

		public RefDefinition GetRef()
		{
			return this.reference;
		}

		public void SetRef(RefDefinition value)
		{
			this.reference = value;
		}

		public override void Accept(ActionVisitor visitor)
		{
			visitor.Visit(this);
		}
	}

	class EmptyAction : ValueAction
	{
		protected EmptyAction()
			: base(ActionKind.Empty)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static EmptyAction Create()
		{
			return new EmptyAction();
		}

		public override void Accept(ActionVisitor visitor)
		{
			visitor.Visit(this);
		}
	}

	/// <summary>
	/// Sealed and built with a public constructor, unlike the other nodes; its alias is a separate
	/// field from NamedAction's alias name, because it derives from TypedAction directly.
	/// </summary>
	sealed class AliasAction : TypedAction
	{
		private string alias;

		public AliasAction()
			: base(ActionKind.Alias)
		{
		}

		public string GetAlias()
		{
			return this.alias;
		}

		public void SetAlias(string value)
		{
			this.alias = value;
		}

		public override void Accept(ActionVisitor visitor)
		{
			visitor.Visit(this);
		}
	}

	/// <summary>
	/// Adds a name and an alias name to a typed node, both null until set and stored without
	/// checks. Subclasses pick the ActionKind they pass on.
	/// </summary>
	abstract class NamedAction : TypedAction
	{
		private string name;
		private string aliasName;

		protected NamedAction(ActionKind kind)
			: base(kind)
		{
		}

		public string GetName()
		{
			return this.name;
		}

		public void SetName(string value)
		{
			this.name = value;
		}

		public string GetAliasName()
		{
			return this.aliasName;
		}

		public void SetAliasName(string value)
		{
			this.aliasName = value;
		}
	}

	/// <summary>
	/// Declares one abstract Visit for each of the 18 node classes above that override Accept. A
	/// new node class needs a new overload here, implemented in every visitor subclass.
	/// </summary>
	abstract class ActionVisitor
	{
		public abstract void Visit(DecimalAction action);
		public abstract void Visit(TableAction action);
		public abstract void Visit(SchemaAction action);
		public abstract void Visit(StringAction action);
		public abstract void Visit(RootAction action);
		public abstract void Visit(ParameterAction action);
		public abstract void Visit(DropAction action);
		public abstract void Visit(ColumnAction action);
		public abstract void Visit(ForeignKeyAction action);
		public abstract void Visit(PrimaryKeyAction action);
		public abstract void Visit(NameAction action);
		public abstract void Visit(SortAction action);
		public abstract void Visit(LimitAction action);
		public abstract void Visit(OffsetAction action);
		public abstract void Visit(FlagAction action);
		public abstract void Visit(RefAction action);
		public abstract void Visit(EmptyAction action);
		public abstract void Visit(AliasAction action);
	}

	/// <summary>
	/// Root of the visitable nodes: it fixes the ActionKind at construction and requires each
	/// subclass to supply Accept.
	/// </summary>
	abstract class TypedAction
	{
		private ActionKind actionType;

		public abstract void Accept(ActionVisitor visitor);

		/// <summary>
		/// The kind is set only here, through the private setter, so ActionType never changes after
		/// construction.
		/// </summary>
		public TypedAction(ActionKind actionType)
		{
			ActionType = actionType;
		}

		public ActionKind ActionType
		{
			get { return this.actionType; }
			private set { this.actionType = value; }
		}
	}
}
