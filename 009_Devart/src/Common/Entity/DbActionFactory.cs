/*
 * Abstract factory for the statement nodes of a SQL command tree. Each virtual Create method
 * returns a fresh node, mostly by calling that node type's static Create; RawStatement and
 * ProviderVersionNode are built with new instead. Because the constructor is protected, the
 * factory is used through a subclass such as PgSqlActionFactory. A subclass can override any
 * single method to hand out a different node while keeping the rest.
 */
namespace Devart.Common.Entity
{
	internal abstract class DbActionFactory
	{
		// You should not use this constructor. Use DbActionFactory for creating an instance of this class.
		internal const string ConstructorWarning = "Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.";

		/// <summary>
		/// Protected, so only derived factories can create an instance.
		/// </summary>
		protected DbActionFactory()
		{
		}

		/// <summary>
		/// Each call returns a new node; nothing is cached or shared between calls.
		/// </summary>
		public virtual BeginStatement CreateBeginStatement()
		{
			return BeginStatement.Create();
		}

		public virtual CommitStatement CreateCommitStatement()
		{
			return CommitStatement.Create();
		}

		public virtual UpdateStatementNode CreateUpdateStatement()
		{
			return UpdateStatementNode.Create();
		}

		public virtual DeleteStatementNode CreateDeleteStatement()
		{
			return DeleteStatementNode.Create();
		}

		public virtual TableStatement CreateTableStatement()
		{
			return TableStatement.Create();
		}

		public virtual SelectStatementNode CreateSelectStatement()
		{
			return SelectStatementNode.Create();
		}

		public virtual InsertStatementNode CreateInsertStatement()
		{
			return InsertStatementNode.Create();
		}

		public virtual DropStatementNode CreateDropStatement()
		{
			return DropStatementNode.Create();
		}

		public virtual ColumnStatement CreateColumnStatement()
		{
			return ColumnStatement.Create();
		}

		public virtual SchemaStatementNode CreateSchemaStatement()
		{
			return SchemaStatementNode.Create();
		}

		public virtual ForeignKeyStatement CreateForeignKeyStatement()
		{
			return ForeignKeyStatement.Create();
		}

		public virtual ViewStatementNode CreateViewStatement()
		{
			return ViewStatementNode.Create();
		}

		public virtual ProcedureStatement CreateProcedureStatement()
		{
			return ProcedureStatement.Create();
		}

		public virtual FunctionStatementNode CreateFunctionStatement()
		{
			return FunctionStatementNode.Create();
		}

		public virtual TriggerStatementNode CreateTriggerStatement()
		{
			return TriggerStatementNode.Create();
		}

		public virtual ConstraintStatementNode CreateConstraintStatement()
		{
			return ConstraintStatementNode.Create();
		}

		public virtual SequenceStatementNode CreateSequenceStatement()
		{
			return SequenceStatementNode.Create();
		}

		public virtual RoleStatement CreateRoleStatement()
		{
			return RoleStatement.Create();
		}

		public virtual CatalogStatement CreateCatalogStatement()
		{
			return CatalogStatement.Create();
		}

		public virtual DomainStatement CreateDomainStatement()
		{
			return DomainStatement.Create();
		}

		public virtual DatabaseStatementNode CreateDatabaseStatement()
		{
			return DatabaseStatementNode.Create();
		}

		public virtual TypeStatement CreateTypeStatement()
		{
			return TypeStatement.Create();
		}

		public virtual SchemaLinkStatementNode CreateSchemaLinkStatement()
		{
			return SchemaLinkStatementNode.Create();
		}

		/// <summary>
		/// RawStatement has a public constructor and no static Create, so it is constructed
		/// directly.
		/// </summary>
		public virtual RawStatement CreateRawStatement()
		{
			return new RawStatement();
		}

		/// <summary>
		/// Built with new like RawStatement; the method name says server version while the type is
		/// ProviderVersionNode.
		/// </summary>
		public virtual ProviderVersionNode CreateServerVersion()
		{
			return new ProviderVersionNode();
		}

		public virtual OptionsStatementNode CreateOptionsStatement()
		{
			return OptionsStatementNode.Create();
		}

		public virtual StorageStatementNode CreateStorageStatement()
		{
			return StorageStatementNode.Create();
		}

		public virtual DoStatementNode CreateDoStatement()
		{
			return DoStatementNode.Create();
		}
	}
}
