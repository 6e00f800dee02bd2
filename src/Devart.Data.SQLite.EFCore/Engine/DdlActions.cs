using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.Migrations.Operations;

namespace Devart.Common.Entity
{
  // One DDL or data step of a migration; a DbActionVisitor writes or checks it.
  internal abstract class DbAction
  {
    /// <summary>
    /// Type is fixed by each subclass's constructor and never changes afterwards.
    /// </summary>
    protected DbAction(ActionType type)
    {
      Type = type;
    }

    public ActionType Type { get; }

    /// <summary>
    /// Each concrete action calls visitor.Visit(this), so overload resolution picks the overload
    /// for its own type. A new action kind needs its own Visit overload on DbActionVisitor.
    /// </summary>
    public abstract void Accept(DbActionVisitor visitor);
  }

  /// <summary>
  /// This is the shared base of the drops of objects that belong to a table: indexes and primary
  /// keys.
  /// </summary>
  internal abstract class DropTableItemAction : DropAction, IDbObjectIdentifier
  {
    protected DropTableItemAction(ActionType type)
      : base(type)
    {
    }

    public string TableName { get; set; }
    public bool WasDefaultName { get; set; }
    public string SchemaName { get; set; }
    public string UnquotedSchemaName { get; set; }
    public string UnquotedObjectName { get; set; }
  }

  internal class CreateTableAction : DbAction
  {
    public CreateTableAction() : base(ActionType.CreateTable) { }
    public DbTable Table { get; set; }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class DropTableAction : DropAction, IDbObjectIdentifier
  {
    public DropTableAction() : base(ActionType.DropTable) { }
    public string SchemaName { get; set; }
    public string UnquotedSchemaName { get; set; }
    public string UnquotedObjectName { get; set; }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class RenameTableAction : DbAction
  {
    public RenameTableAction() : base(ActionType.RenameTable) { }
    public string OldName { get; set; }
    public string NewName { get; set; }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class MoveTableAction : DbAction
  {
    public MoveTableAction() : base(ActionType.MoveTable) { }
    public string TableName { get; set; }
    public string NewSchema { get; set; }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class AddColumnAction : DbAction
  {
    public AddColumnAction() : base(ActionType.AddColumn) { }
    public string TableName { get; set; }
    public DbColumn Column { get; set; }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class AlterColumnAction : DbAction
  {
    public AlterColumnAction() : base(ActionType.AlterColumn) { }
    public string TableName { get; set; }
    public DbColumn Column { get; set; }
    public DbColumn OldColumn { get; set; }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class RenameColumnAction : DbAction
  {
    public RenameColumnAction() : base(ActionType.RenameColumn) { }
    public string TableName { get; set; }
    public string OldName { get; set; }
    public string NewName { get; set; }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class CreateIndexAction : DbAction
  {
    public CreateIndexAction() : base(ActionType.CreateIndex) { }
    public DbIndex Index { get; set; }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class DropIndexAction : DropTableItemAction
  {
    public DropIndexAction() : base(ActionType.DropIndex) { }
    public List<string> UnquotedColumns { get; set; }
    public bool ErrorIgnoring { get; set; }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class RenameIndexAction : DbAction
  {
    public RenameIndexAction() : base(ActionType.RenameIndex) { }
    public string TableName { get; set; }
    public string OldName { get; set; }
    public string NewName { get; set; }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class AddPrimaryKeyAction : DbAction
  {
    public AddPrimaryKeyAction() : base(ActionType.AddPrimaryKey) { }
    public DbPrimaryKey PrimaryKey { get; set; }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class DropPrimaryKeyAction : DropTableItemAction
  {
    public DropPrimaryKeyAction() : base(ActionType.DropPrimaryKey) { }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class AddForeignKeyAction : DbAction
  {
    public AddForeignKeyAction() : base(ActionType.AddForeignKey) { }
    public DbForeignKey ForeignKey { get; set; }
    /// <summary>
    /// This is read from ForeignKey, so ForeignKey must be set first or this throws
    /// NullReferenceException.
    /// </summary>
    public string TableName { get { return ForeignKey.TableName; } }
    public AddForeignKeyOperation AddForeignKeyOperation { get; set; }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class CreateSequenceAction : DbAction
  {
    public CreateSequenceAction() : base(ActionType.CreateSequence) { }
    public DbSequence Sequence { get; set; }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class AlterSequenceAction : DbAction
  {
    public AlterSequenceAction() : base(ActionType.AlterSequence) { }
    public DbSequence Sequence { get; set; }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class RestartSequenceAction : DbAction
  {
    public RestartSequenceAction() : base(ActionType.RestartSequence) { }
    public DbSequence Sequence { get; set; }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class DropSequenceAction : DropAction
  {
    public DropSequenceAction() : base(ActionType.DropSequence) { }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class SqlAction : DbAction
  {
    public SqlAction() : base(ActionType.Sql) { }
    public string Sql { get; set; }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class InsertDataAction : DbAction
  {
    public InsertDataAction() : base(ActionType.InsertData) { }
    public string FullTableName { get; set; }
    public string[] Columns { get; set; }
    public string[,] Values { get; set; }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class UpdateDataAction : DbAction
  {
    public UpdateDataAction() : base(ActionType.UpdateData) { }
    public string FullTableName { get; set; }
    public string[] Columns { get; set; }
    public string[] KeyColumns { get; set; }
    public string[,] Values { get; set; }
    public string[,] KeyValues { get; set; }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal class DeleteDataAction : DbAction
  {
    public DeleteDataAction() : base(ActionType.DeleteData) { }
    public string FullTableName { get; set; }
    public string[] KeyColumns { get; set; }
    public string[,] KeyValues { get; set; }
    public override void Accept(DbActionVisitor visitor) { visitor.Visit(this); }
  }

  internal abstract class DbActionVisitor
  {
    /// <summary>
    /// Every Visit is a no-op by default, so a visitor overrides only the kinds it handles and
    /// silently skips the rest.
    /// </summary>
    public virtual void Visit(CreateTableAction action) { }
    public virtual void Visit(DropTableAction action) { }
    public virtual void Visit(RenameTableAction action) { }
    public virtual void Visit(MoveTableAction action) { }
    public virtual void Visit(AddColumnAction action) { }
    public virtual void Visit(AlterColumnAction action) { }
    public virtual void Visit(DropColumnAction action) { }
    public virtual void Visit(RenameColumnAction action) { }
    public virtual void Visit(CreateIndexAction action) { }
    public virtual void Visit(DropIndexAction action) { }
    public virtual void Visit(RenameIndexAction action) { }
    public virtual void Visit(AddPrimaryKeyAction action) { }
    public virtual void Visit(DropPrimaryKeyAction action) { }
    public virtual void Visit(AddForeignKeyAction action) { }
    public virtual void Visit(DropForeignKeyAction action) { }
    public virtual void Visit(CreateSequenceAction action) { }
    public virtual void Visit(AlterSequenceAction action) { }
    public virtual void Visit(RestartSequenceAction action) { }
    public virtual void Visit(DropSequenceAction action) { }
    public virtual void Visit(SqlAction action) { }
    public virtual void Visit(InsertDataAction action) { }
    public virtual void Visit(UpdateDataAction action) { }
    public virtual void Visit(DeleteDataAction action) { }
  }

  // Makes the actions; a provider's factory may make its own kinds.
  internal abstract class DbActionFactory
  {
    protected DbActionFactory()
    {
    }

    /// <summary>
    /// Each call returns a new action. The methods are virtual so a provider's factory can return a
    /// derived kind.
    /// </summary>
    public virtual CreateTableAction CreateTable() { return new CreateTableAction(); }
    public virtual DropTableAction DropTable() { return new DropTableAction(); }
    public virtual RenameTableAction RenameTable() { return new RenameTableAction(); }
    public virtual AddColumnAction AddColumn() { return new AddColumnAction(); }
    public virtual AlterColumnAction AlterColumn() { return new AlterColumnAction(); }
#pragma warning disable 618
    public virtual DropColumnAction DropColumn() { return DropColumnAction.Create(); }
    public virtual DropForeignKeyAction DropForeignKey() { return DropForeignKeyAction.Create(); }
#pragma warning restore 618
    public virtual RenameColumnAction RenameColumn() { return new RenameColumnAction(); }
    public virtual CreateIndexAction CreateIndex() { return new CreateIndexAction(); }
    public virtual DropIndexAction DropIndex() { return new DropIndexAction(); }
    public virtual RenameIndexAction RenameIndex() { return new RenameIndexAction(); }
    public virtual AddPrimaryKeyAction AddPrimaryKey() { return new AddPrimaryKeyAction(); }
    public virtual DropPrimaryKeyAction DropPrimaryKey() { return new DropPrimaryKeyAction(); }
    public virtual AddForeignKeyAction AddForeignKey() { return new AddForeignKeyAction(); }
    public virtual CreateSequenceAction CreateSequence() { return new CreateSequenceAction(); }
    public virtual AlterSequenceAction AlterSequence() { return new AlterSequenceAction(); }
    public virtual RestartSequenceAction RestartSequence() { return new RestartSequenceAction(); }
    public virtual DropSequenceAction DropSequence() { return new DropSequenceAction(); }
    public virtual SqlAction Sql() { return new SqlAction(); }
    public virtual InsertDataAction InsertData() { return new InsertDataAction(); }
    public virtual UpdateDataAction UpdateData() { return new UpdateDataAction(); }
    public virtual DeleteDataAction DeleteData() { return new DeleteDataAction(); }
  }
}
