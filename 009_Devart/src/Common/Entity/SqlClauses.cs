/*
 * Statement node classes for transaction statements (begin, commit) and object statements (table,
 * column, foreign key, procedure, role, catalog, domain, type, raw SQL). Each constructor passes a
 * fixed StatementKind to its base class, which is TransactionStatementBase, ObjectStatementBase or
 * NamedStatementBase. Most types are built through a static Create that carries the factory's
 * Obsolete warning. Accept does double dispatch: it calls the acceptor's Visit overload for its
 * own concrete type. Several nodes carry one payload value that stays at its default until a
 * setter or property assigns it.
 */
using System;

namespace Devart.Common.Entity
{
	internal class BeginStatement : TransactionStatementBase
	{
		/// <summary>
		/// The StatementKind passed here is what identifies the node as a begin statement to code
		/// that checks the kind.
		/// </summary>
		protected BeginStatement()
			: base(StatementKind.Begin)
		{
		}

		/// <summary>
		/// Marked Obsolete with the factory warning, so every call site except the factory's own
		/// methods is flagged.
		/// </summary>
		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static BeginStatement Create()
		{
			return new BeginStatement();
		}

		/// <summary>
		/// Because this is statically typed as BeginStatement, overload resolution binds to the
		/// acceptor's Visit(BeginStatement); subclasses must override Accept again to reach their
		/// own overload.
		/// </summary>
		public override void Accept(ExpressionAcceptor acceptor)
		{
			acceptor.Visit(this);
		}
	}

	internal class CommitStatement : TransactionStatementBase
	{
		/// <summary>
		/// Holds the value last given to SetOptions; GetOptions returns the field's default until
		/// then.
		/// </summary>
		private TransactionOptions options;

		protected CommitStatement()
			: base(StatementKind.Commit)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static CommitStatement Create()
		{
			return new CommitStatement();
		}

		public override void Accept(ExpressionAcceptor acceptor)
		{
			acceptor.Visit(this);
		}

		public TransactionOptions GetOptions()
		{
			return options;
		}

		public void SetOptions(TransactionOptions value)
		{
			options = value;
		}
	}

	internal class TableStatement : ObjectStatementBase
	{
		/// <summary>
		/// Table reference the statement acts on; it has no validation, so any value, including
		/// null, is stored as given.
		/// </summary>
		private TableRef table;

		protected TableStatement()
			: base(StatementKind.Table)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static TableStatement Create()
		{
			return new TableStatement();
		}

		public TableRef Table
		{
			get { return table; }
			set { table = value; }
		}

		public override void Accept(ExpressionAcceptor acceptor)
		{
			acceptor.Visit(this);
		}
	}

	internal class ColumnStatement : ObjectStatementBase
	{
		/// <summary>
		/// Column constraint attached through SetConstraint; it stays at its default until set.
		/// </summary>
		private ColumnConstraint constraint;

		protected ColumnStatement()
			: base(StatementKind.Column)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static ColumnStatement Create()
		{
			return new ColumnStatement();
		}

		public ColumnConstraint GetConstraint()
		{
			return constraint;
		}

		public void SetConstraint(ColumnConstraint value)
		{
			constraint = value;
		}

		public override void Accept(ExpressionAcceptor acceptor)
		{
			acceptor.Visit(this);
		}
	}

	internal class ForeignKeyStatement : ObjectStatementBase
	{
		/// <summary>
		/// Foreign key reference exposed through the ForeignKey property; it is stored without
		/// checks.
		/// </summary>
		private ForeignKeyRef foreignKey;

		protected ForeignKeyStatement()
			: base(StatementKind.ForeignKey)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static ForeignKeyStatement Create()
		{
			return new ForeignKeyStatement();
		}

		public ForeignKeyRef ForeignKey
		{
			get { return foreignKey; }
			set { foreignKey = value; }
		}

		public override void Accept(ExpressionAcceptor acceptor)
		{
			acceptor.Visit(this);
		}
	}

	internal class ProcedureStatement : ObjectStatementBase
	{
		/// <summary>
		/// Procedure body set through SetBody; GetBody returns the field's default until then.
		/// </summary>
		private ProcedureBody body;

		protected ProcedureStatement()
			: base(StatementKind.Procedure)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static ProcedureStatement Create()
		{
			return new ProcedureStatement();
		}

		public ProcedureBody GetBody()
		{
			return body;
		}

		public void SetBody(ProcedureBody value)
		{
			body = value;
		}

		public override void Accept(ExpressionAcceptor acceptor)
		{
			acceptor.Visit(this);
		}
	}

	/// <summary>
	/// Carries no data beyond what NamedStatementBase holds; only the Role kind tells it apart from
	/// the catalog and domain nodes.
	/// </summary>
	internal class RoleStatement : NamedStatementBase
	{
		protected RoleStatement()
			: base(StatementKind.Role)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static RoleStatement Create()
		{
			return new RoleStatement();
		}

		public override void Accept(ExpressionAcceptor acceptor)
		{
			acceptor.Visit(this);
		}
	}

	internal class CatalogStatement : NamedStatementBase
	{
		protected CatalogStatement()
			: base(StatementKind.Catalog)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static CatalogStatement Create()
		{
			return new CatalogStatement();
		}

		public override void Accept(ExpressionAcceptor acceptor)
		{
			acceptor.Visit(this);
		}
	}

	internal class DomainStatement : NamedStatementBase
	{
		protected DomainStatement()
			: base(StatementKind.Domain)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static DomainStatement Create()
		{
			return new DomainStatement();
		}

		public override void Accept(ExpressionAcceptor acceptor)
		{
			acceptor.Visit(this);
		}
	}

	internal class TypeStatement : ObjectStatementBase
	{
		/// <summary>
		/// Data type reference set through SetDataType; it defaults until assigned.
		/// </summary>
		private DataTypeRef dataType;

		protected TypeStatement()
			: base(StatementKind.Type)
		{
		}

		[Obsolete(DbActionFactory.ConstructorWarning)]
		public static TypeStatement Create()
		{
			return new TypeStatement();
		}

		public DataTypeRef GetDataType()
		{
			return dataType;
		}

		public void SetDataType(DataTypeRef value)
		{
			dataType = value;
		}

		public override void Accept(ExpressionAcceptor acceptor)
		{
			acceptor.Visit(this);
		}
	}

	/// <summary>
	/// Sealed and created with its public constructor, unlike the other nodes here, which go
	/// through Create.
	/// </summary>
	internal sealed class RawStatement : ObjectStatementBase
	{
		/// <summary>
		/// SQL text stored exactly as given; no parsing or checking is done here.
		/// </summary>
		private string rawSql;
		/// <summary>
		/// Independent of rawSql: setting either value leaves the other unchanged.
		/// </summary>
		private bool isRaw;

		public RawStatement()
			: base(StatementKind.Raw)
		{
		}

		public string GetRawSql()
		{
			return rawSql;
		}

		public void SetRawSql(string value)
		{
			rawSql = value;
		}

		public bool GetIsRaw()
		{
			return isRaw;
		}

		public void SetIsRaw(bool value)
		{
			isRaw = value;
		}

		public override void Accept(ExpressionAcceptor acceptor)
		{
			acceptor.Visit(this);
		}
	}
}
