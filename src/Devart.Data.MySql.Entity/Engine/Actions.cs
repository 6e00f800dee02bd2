// Own code: the DDL action model under 005's Layer.cs (DbActionFactory and its actions): the kinds, the
// action bases, the object definitions actions carry, and the actions 005 creates but does not hold.
using System;
using System.Collections.Generic;

namespace Devart.Common.Entity
{
    internal enum ActionKind
    {
        Root, Parameter, Drop, Table, Schema, String, Column, ForeignKey, PrimaryKey, Name, Decimal, Sort, Limit, Offset, Flag, Ref, Empty, Alias, Database, Index, Unique, Check, View, Mark, Tag, Field, Connection
    }

    internal abstract class ActionBase : TypedAction
    {
        protected ActionBase(ActionKind kind) : base(kind) { }
    }

    // An action that stands for one command of a DDL script.
    internal abstract class CommandAction : TypedAction
    {
        protected CommandAction(ActionKind kind) : base(kind) { }

        public string CommandText { get; set; }
    }

    // An action that carries a value (a number, a flag).
    internal abstract class ValueAction : TypedAction
    {
        protected ValueAction(ActionKind kind) : base(kind) { }

        public object Value { get; set; }
    }

    // An action that adds a clause (ORDER BY, LIMIT, OFFSET) to a statement.
    internal abstract class ClauseAction : TypedAction
    {
        protected ClauseAction(ActionKind kind) : base(kind) { }

        public string Text { get; set; }
    }

    // The result a factory gives for a connection: the DDL actions built for it, in order.
    internal class ActionFactoryResult : ActionBase
    {
        private readonly List<TypedAction> actions = new List<TypedAction>();

        protected ActionFactoryResult() : base(ActionKind.Connection) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static ActionFactoryResult Create()
        {
            return new ActionFactoryResult();
        }

        public IList<TypedAction> Actions
        {
            get { return actions; }
        }

        public override void Accept(ActionVisitor visitor)
        {
            foreach (TypedAction action in actions)
                action.Accept(visitor);
        }
    }

    internal class ParameterDefinition { public string Name { get; set; } public string TypeName { get; set; } }
    internal class TableDefinition { public string Schema { get; set; } public string Name { get; set; } }
    internal class ColumnDefinition { public string Name { get; set; } public string TypeName { get; set; } public bool IsNullable { get; set; } }
    internal class ForeignKeyDefinition { public string Name { get; set; } public TableDefinition Table { get; set; } }
    internal class KeyDefinition { public string Name { get; set; } public IList<string> Columns { get; set; } }
    internal class RefDefinition { public string Name { get; set; } }

    internal class DatabaseAction : NamedAction
    {
        protected DatabaseAction() : base(ActionKind.Database) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static DatabaseAction Create()
        {
            return new DatabaseAction();
        }

        // Visitors take these as the named action they are.
        public override void Accept(ActionVisitor visitor)
        {
        }
    }

    internal class IndexAction : NamedAction
    {
        protected IndexAction() : base(ActionKind.Index) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static IndexAction Create()
        {
            return new IndexAction();
        }

        // Visitors take these as the named action they are.
        public override void Accept(ActionVisitor visitor)
        {
        }
    }

    internal class UniqueAction : NamedAction
    {
        protected UniqueAction() : base(ActionKind.Unique) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static UniqueAction Create()
        {
            return new UniqueAction();
        }

        // Visitors take these as the named action they are.
        public override void Accept(ActionVisitor visitor)
        {
        }
    }

    internal class CheckAction : NamedAction
    {
        protected CheckAction() : base(ActionKind.Check) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static CheckAction Create()
        {
            return new CheckAction();
        }

        // Visitors take these as the named action they are.
        public override void Accept(ActionVisitor visitor)
        {
        }
    }

    internal class ViewAction : NamedAction
    {
        protected ViewAction() : base(ActionKind.View) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static ViewAction Create()
        {
            return new ViewAction();
        }

        // Visitors take these as the named action they are.
        public override void Accept(ActionVisitor visitor)
        {
        }
    }

    internal class MarkAction : NamedAction
    {
        protected MarkAction() : base(ActionKind.Mark) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static MarkAction Create()
        {
            return new MarkAction();
        }

        // Visitors take these as the named action they are.
        public override void Accept(ActionVisitor visitor)
        {
        }
    }

    internal class TagAction : NamedAction
    {
        protected TagAction() : base(ActionKind.Tag) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static TagAction Create()
        {
            return new TagAction();
        }

        // Visitors take these as the named action they are.
        public override void Accept(ActionVisitor visitor)
        {
        }
    }

    internal class FieldAction : NamedAction
    {
        protected FieldAction() : base(ActionKind.Field) { }

        [Obsolete(DbActionFactory.ConstructorWarning)]
        public static FieldAction Create()
        {
            return new FieldAction();
        }

        // Visitors take these as the named action they are.
        public override void Accept(ActionVisitor visitor)
        {
        }
    }

    // The builder of an alias for a column or table of a statement.
    internal class AliasBuilder : NamedAction
    {
        public AliasBuilder() : base(ActionKind.Alias) { }

        public override void Accept(ActionVisitor visitor)
        {
        }
    }
}
