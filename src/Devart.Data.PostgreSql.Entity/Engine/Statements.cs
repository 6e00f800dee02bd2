// Own code: the DDL/DML statement nodes that DbActionFactory (part 009) creates and the acceptor that walks them.
using System;
using System.Collections.Generic;

namespace Devart.Common.Entity
{
    internal enum StatementKind
    {
        Begin, Commit, Table, Column, ForeignKey, Procedure, Role, Catalog, Domain, Type, Raw, Update, Delete, Select, Insert, Drop, Schema, View, Function, Trigger, Constraint, Sequence, Database, SchemaLink, Options, Storage, Do, ServerVersion
    }

    /// <summary>
    /// Kind is set once by the constructor and has no public setter.
    /// </summary>
    internal abstract class StatementNode
    {
        protected StatementNode(StatementKind kind)
        {
            Kind = kind;
        }

        public StatementKind Kind { get; private set; }

        /// <summary>
        /// Each node calls acceptor.Visit(this) with this typed as its own class, so the overload
        /// for that class runs.
        /// </summary>
        public abstract void Accept(ExpressionAcceptor acceptor);
    }

    internal abstract class TransactionStatementBase : StatementNode
    {
        protected TransactionStatementBase(StatementKind kind) : base(kind) { }
    }

    internal abstract class ObjectStatementBase : StatementNode
    {
        protected ObjectStatementBase(StatementKind kind) : base(kind) { }

        /// <summary>
        /// Null until set.
        /// </summary>
        public string Name { get; set; }
    }

    internal abstract class NamedStatementBase : ObjectStatementBase
    {
        protected NamedStatementBase(StatementKind kind) : base(kind) { }
    }

    internal class TransactionOptions { public string Text { get; set; } }
    // A table's definition: its columns (name and constraint text) and its primary key columns.
    internal class TableRef
    {
        /// <summary>
        /// Both lists start empty and have private setters, so they are never null.
        /// </summary>
        public TableRef()
        {
            Columns = new List<ColumnStatement>();
            Key = new List<string>();
        }

        public string Name { get; set; }
        public List<ColumnStatement> Columns { get; private set; }
        public List<string> Key { get; private set; }
    }
    internal class ColumnConstraint { public string Text { get; set; } }
    internal class ForeignKeyRef { public string Name { get; set; } }
    internal class ProcedureBody { public string Text { get; set; } }
    internal class DataTypeRef { public string Name { get; set; } }

    /// <summary>
    /// Sealed, with a public constructor and no Obsolete mark, unlike the other statement nodes in
    /// this file.
    /// </summary>
    internal sealed class ProviderVersionNode : ObjectStatementBase
    {
        public ProviderVersionNode() : base(StatementKind.ServerVersion) { }

        /// <summary>
        /// Null until set.
        /// </summary>
        public Version Version { get; set; }

        public override void Accept(ExpressionAcceptor acceptor)
        {
            acceptor.Visit(this);
        }
    }

    internal class UpdateStatementNode : ObjectStatementBase
    {
        /// <summary>
        /// Protected, so outside a subclass Create is the only way to build one.
        /// </summary>
        protected UpdateStatementNode() : base(StatementKind.Update) { }

        /// <summary>
        /// Obsolete with a message makes each call a compiler warning, not an error. The message
        /// text is the constant on DbActionFactory.
        /// </summary>
        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static UpdateStatementNode Create()
        {
            return new UpdateStatementNode();
        }

        public override void Accept(ExpressionAcceptor acceptor)
        {
            acceptor.Visit(this);
        }
    }

    internal class DeleteStatementNode : ObjectStatementBase
    {
        protected DeleteStatementNode() : base(StatementKind.Delete) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static DeleteStatementNode Create()
        {
            return new DeleteStatementNode();
        }

        public override void Accept(ExpressionAcceptor acceptor)
        {
            acceptor.Visit(this);
        }
    }

    internal class SelectStatementNode : ObjectStatementBase
    {
        protected SelectStatementNode() : base(StatementKind.Select) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static SelectStatementNode Create()
        {
            return new SelectStatementNode();
        }

        public override void Accept(ExpressionAcceptor acceptor)
        {
            acceptor.Visit(this);
        }
    }

    internal class InsertStatementNode : ObjectStatementBase
    {
        protected InsertStatementNode() : base(StatementKind.Insert) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static InsertStatementNode Create()
        {
            return new InsertStatementNode();
        }

        public override void Accept(ExpressionAcceptor acceptor)
        {
            acceptor.Visit(this);
        }
    }

    internal class DropStatementNode : ObjectStatementBase
    {
        protected DropStatementNode() : base(StatementKind.Drop) { }

        // What is dropped: DATABASE, TABLE, ...
        public string ObjectType { get; set; }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static DropStatementNode Create()
        {
            return new DropStatementNode();
        }

        public override void Accept(ExpressionAcceptor acceptor)
        {
            acceptor.Visit(this);
        }
    }

    internal class SchemaStatementNode : ObjectStatementBase
    {
        protected SchemaStatementNode() : base(StatementKind.Schema) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static SchemaStatementNode Create()
        {
            return new SchemaStatementNode();
        }

        public override void Accept(ExpressionAcceptor acceptor)
        {
            acceptor.Visit(this);
        }
    }

    internal class ViewStatementNode : ObjectStatementBase
    {
        protected ViewStatementNode() : base(StatementKind.View) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static ViewStatementNode Create()
        {
            return new ViewStatementNode();
        }

        public override void Accept(ExpressionAcceptor acceptor)
        {
            acceptor.Visit(this);
        }
    }

    internal class FunctionStatementNode : ObjectStatementBase
    {
        protected FunctionStatementNode() : base(StatementKind.Function) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static FunctionStatementNode Create()
        {
            return new FunctionStatementNode();
        }

        public override void Accept(ExpressionAcceptor acceptor)
        {
            acceptor.Visit(this);
        }
    }

    internal class TriggerStatementNode : ObjectStatementBase
    {
        protected TriggerStatementNode() : base(StatementKind.Trigger) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static TriggerStatementNode Create()
        {
            return new TriggerStatementNode();
        }

        public override void Accept(ExpressionAcceptor acceptor)
        {
            acceptor.Visit(this);
        }
    }

    internal class ConstraintStatementNode : ObjectStatementBase
    {
        protected ConstraintStatementNode() : base(StatementKind.Constraint) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static ConstraintStatementNode Create()
        {
            return new ConstraintStatementNode();
        }

        public override void Accept(ExpressionAcceptor acceptor)
        {
            acceptor.Visit(this);
        }
    }

    internal class SequenceStatementNode : ObjectStatementBase
    {
        protected SequenceStatementNode() : base(StatementKind.Sequence) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static SequenceStatementNode Create()
        {
            return new SequenceStatementNode();
        }

        public override void Accept(ExpressionAcceptor acceptor)
        {
            acceptor.Visit(this);
        }
    }

    internal class DatabaseStatementNode : ObjectStatementBase
    {
        protected DatabaseStatementNode() : base(StatementKind.Database) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static DatabaseStatementNode Create()
        {
            return new DatabaseStatementNode();
        }

        public override void Accept(ExpressionAcceptor acceptor)
        {
            acceptor.Visit(this);
        }
    }

    internal class SchemaLinkStatementNode : ObjectStatementBase
    {
        protected SchemaLinkStatementNode() : base(StatementKind.SchemaLink) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static SchemaLinkStatementNode Create()
        {
            return new SchemaLinkStatementNode();
        }

        public override void Accept(ExpressionAcceptor acceptor)
        {
            acceptor.Visit(this);
        }
    }

    internal class OptionsStatementNode : ObjectStatementBase
    {
        protected OptionsStatementNode() : base(StatementKind.Options) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static OptionsStatementNode Create()
        {
            return new OptionsStatementNode();
        }

        public override void Accept(ExpressionAcceptor acceptor)
        {
            acceptor.Visit(this);
        }
    }

    internal class StorageStatementNode : ObjectStatementBase
    {
        protected StorageStatementNode() : base(StatementKind.Storage) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static StorageStatementNode Create()
        {
            return new StorageStatementNode();
        }

        public override void Accept(ExpressionAcceptor acceptor)
        {
            acceptor.Visit(this);
        }
    }

    internal class DoStatementNode : ObjectStatementBase
    {
        protected DoStatementNode() : base(StatementKind.Do) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static DoStatementNode Create()
        {
            return new DoStatementNode();
        }

        public override void Accept(ExpressionAcceptor acceptor)
        {
            acceptor.Visit(this);
        }
    }

    // Walks statements; a writer overrides the kinds it writes.
    internal abstract class ExpressionAcceptor
    {
        /// <summary>
        /// Any statement kind a writer does not override ends up here and fails with
        /// NotSupportedException naming the kind, rather than writing nothing.
        /// </summary>
        protected virtual void VisitStatement(StatementNode node)
        {
            throw new NotSupportedException(node.Kind.ToString());
        }

        public virtual void Visit(BeginStatement node) { VisitStatement(node); }
        public virtual void Visit(CommitStatement node) { VisitStatement(node); }
        public virtual void Visit(TableStatement node) { VisitStatement(node); }
        public virtual void Visit(ColumnStatement node) { VisitStatement(node); }
        public virtual void Visit(ForeignKeyStatement node) { VisitStatement(node); }
        public virtual void Visit(ProcedureStatement node) { VisitStatement(node); }
        public virtual void Visit(RoleStatement node) { VisitStatement(node); }
        public virtual void Visit(CatalogStatement node) { VisitStatement(node); }
        public virtual void Visit(DomainStatement node) { VisitStatement(node); }
        public virtual void Visit(TypeStatement node) { VisitStatement(node); }
        public virtual void Visit(RawStatement node) { VisitStatement(node); }
        public virtual void Visit(UpdateStatementNode node) { VisitStatement(node); }
        public virtual void Visit(DeleteStatementNode node) { VisitStatement(node); }
        public virtual void Visit(SelectStatementNode node) { VisitStatement(node); }
        public virtual void Visit(InsertStatementNode node) { VisitStatement(node); }
        public virtual void Visit(DropStatementNode node) { VisitStatement(node); }
        public virtual void Visit(SchemaStatementNode node) { VisitStatement(node); }
        public virtual void Visit(ViewStatementNode node) { VisitStatement(node); }
        public virtual void Visit(FunctionStatementNode node) { VisitStatement(node); }
        public virtual void Visit(TriggerStatementNode node) { VisitStatement(node); }
        public virtual void Visit(ConstraintStatementNode node) { VisitStatement(node); }
        public virtual void Visit(SequenceStatementNode node) { VisitStatement(node); }
        public virtual void Visit(DatabaseStatementNode node) { VisitStatement(node); }
        public virtual void Visit(SchemaLinkStatementNode node) { VisitStatement(node); }
        public virtual void Visit(OptionsStatementNode node) { VisitStatement(node); }
        public virtual void Visit(StorageStatementNode node) { VisitStatement(node); }
        public virtual void Visit(DoStatementNode node) { VisitStatement(node); }
        public virtual void Visit(ProviderVersionNode node) { VisitStatement(node); }
    }
}
