// Own code: the batch update engine (Devart.Common.Entity) under part 009's BatchController/CommandBatch: an
// entity command is one DML statement with its parameters; a batch command sends several as one script.
using System.Collections.Generic;
using System.Data.Common;
using System.Text;

namespace Devart.Common.Entity
{
    internal interface IEntityBatch
    {
        void AddCommand(EntityCommand command);
        void Flush();
    }

    internal interface IEntityManager : IEntityBatch
    {
        IEntityBatch GetBatch(DbConnectionBase connection);
    }

    /// <summary>
    /// One DML statement with its parameters. The cast throws InvalidCastException when the
    /// command's connection is not a DbConnectionBase, and gives null when the command has no
    /// connection.
    /// </summary>
    internal class EntityCommand
    {
        public EntityCommand(DbCommand command)
        {
            Command = command;
        }

        public DbCommand Command { get; private set; }

        public DbConnectionBase Connection
        {
            get { return (DbConnectionBase)Command.Connection; }
        }
    }

    // Several entity commands sent as one script on one connection.
    internal abstract class BatchCommand
    {
        private readonly DbConnectionBase connection;
        private readonly List<EntityCommand> commands;
        private DbCommand command;

        protected BatchCommand(DbConnectionBase connection, List<EntityCommand> commands)
        {
            this.connection = connection;
            // The list is copied, so later changes to the caller's list do not change this batch.
            this.commands = new List<EntityCommand>(commands);
        }

        protected abstract DbCommand CreateCommand(DbConnectionBase connection);

        protected abstract string RenameParameter(string name, int command);

        /// <summary>
        /// Builds the single command of the script, which Run and Complete need first. There must
        /// be at least one command, or commands[0] throws ArgumentOutOfRangeException.
        /// </summary>
        public void Prepare()
        {
            command = CreateCommand(connection);
            // The whole script runs in the transaction of the first command; the other commands'
            // transactions are not read.
            command.Transaction = commands[0].Command.Transaction;
            var sql = new StringBuilder();
            for (int i = 0; i < commands.Count; i++)
            {
                string text = commands[i].Command.CommandText;
                foreach (DbParameter parameter in commands[i].Command.Parameters)
                {
                    // RenameParameter gets the command index so that equal names from different
                    // statements, such as two statements both using :p0, can be kept apart in the
                    // one script.
                    string name = RenameParameter(parameter.ParameterName, i);
                    text = text.Replace(":" + parameter.ParameterName, ":" + name);
                    // Only the name, DbType and Value are carried over to the copy.
                    DbParameter copy = command.CreateParameter();
                    copy.ParameterName = name;
                    copy.DbType = parameter.DbType;
                    copy.Value = parameter.Value;
                    command.Parameters.Add(copy);
                }
                // Each statement is closed by ";\n", so the server runs them one after another in
                // list order.
                sql.Append(text).Append(";\n");
            }
            command.CommandText = sql.ToString();
        }

        public void Run()
        {
            command.ExecuteNonQuery();
        }

        public void Complete()
        {
            command.Dispose();
        }

        /// <summary>
        /// Complete runs in finally, so the command is disposed even when ExecuteNonQuery throws.
        /// </summary>
        public void Execute()
        {
            Prepare();
            try
            {
                Run();
            }
            finally
            {
                Complete();
            }
        }
    }

    /// <summary>
    /// A list-backed parameter collection. Names are matched with ordinal, case-sensitive equality.
    /// For a name that is not present, IndexOf gives -1, so the string overloads of RemoveAt,
    /// GetParameter and SetParameter throw ArgumentOutOfRangeException. Values that are not a
    /// DbParameter throw InvalidCastException.
    /// </summary>
    internal class EntityParameterCollection : DbParameterCollection
    {
        private readonly List<DbParameter> items = new List<DbParameter>();

        public override int Count { get { return items.Count; } }
        public override object SyncRoot { get { return items; } }
        public override bool IsFixedSize { get { return false; } }
        public override bool IsReadOnly { get { return false; } }
        public override bool IsSynchronized { get { return false; } }

        public override int Add(object value)
        {
            items.Add((DbParameter)value);
            return items.Count - 1;
        }

        public override void AddRange(System.Array values)
        {
            foreach (object value in values)
                Add(value);
        }

        public override void Clear() { items.Clear(); }
        public override bool Contains(object value) { return items.Contains((DbParameter)value); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(System.Array array, int index) { ((System.Collections.ICollection)items).CopyTo(array, index); }
        public override System.Collections.IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public override int IndexOf(object value) { return items.IndexOf((DbParameter)value); }
        public override int IndexOf(string parameterName) { return items.FindIndex(p => p.ParameterName == parameterName); }
        public override void Insert(int index, object value) { items.Insert(index, (DbParameter)value); }
        public override void Remove(object value) { items.Remove((DbParameter)value); }
        public override void RemoveAt(int index) { items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { items[index] = value; }
        protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = value; }
    }
}
