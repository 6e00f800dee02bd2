using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Devart.Common
{
    // The base of the providers' commands: each execution runs a command of the served client on the
    // connection's physical connection, with this command's text, type, timeout and parameters.
    public abstract class DbCommandBase : DbCommand
    {
        private string commandText = "";
        private CommandType commandType = CommandType.Text;
        private int commandTimeout = 30;
        private DbConnectionBase connection;
        private DbTransaction transaction;
        private readonly DbParameterCollectionBase parameters;
        private UpdateRowSource updatedRowSource = UpdateRowSource.Both;
        private bool designTimeVisible = true;
        private DbCommand running;

        protected DbCommandBase()
        {
            // This virtual call runs the override before the derived constructor's body, so an
            // override must not rely on derived fields.
            parameters = CreateParameterCollection();
        }

        // A command that keeps its own parameters (the entity layers' stand-in command) takes none.
        protected virtual DbParameterCollectionBase CreateParameterCollection()
        {
            return null;
        }

        // The reader a provider hands out over the served client's reader.
        protected virtual DbDataReader CreateDataReader(DbDataReader inner, CommandBehavior behavior)
        {
            return inner;
        }

        // Runs the command and returns the rows it changed.
        public virtual int ExecuteAndCountRows()
        {
            return ExecuteNonQuery();
        }

        // Prepares the command.
        public virtual void PrepareCommand()
        {
            Prepare();
        }

        // The SQL text as the served client takes it (a provider rewrites its parameter marks here).
        protected virtual string PrepareCommandText(string text)
        {
            return text;
        }

        public override string CommandText
        {
            get { return commandText; }
            // Null text is stored as "".
            set { commandText = value ?? ""; }
        }

        public override CommandType CommandType
        {
            get { return commandType; }
            set { commandType = value; }
        }

        public override int CommandTimeout
        {
            get { return commandTimeout; }
            set
            {
                // Zero is accepted and only negative values are rejected.
                if (value < 0)
                    throw new ArgumentException("CommandTimeout");
                commandTimeout = value;
            }
        }

        public override bool DesignTimeVisible
        {
            get { return designTimeVisible; }
            set { designTimeVisible = value; }
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return updatedRowSource; }
            set { updatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set { connection = (DbConnectionBase)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set { transaction = value; }
        }

        protected override DbParameter CreateDbParameter()
        {
            return parameters.CreateParameter();
        }

        public override void Cancel()
        {
            // The field is read once into a local, so a finally that sets it to null between the
            // check and the call cannot cause a null dereference.
            DbCommand command = running;
            if (command != null)
                command.Cancel();
        }

        public override void Prepare()
        {
            CommonUtils.CheckConnectionOpen(connection);
        }

        // The served client's command for one execution.
        private DbCommand CreateInner()
        {
            CommonUtils.CheckConnectionOpen(connection);
            DbCommand inner = connection.InnerConnection.CreateCommand();
            // Only Text commands are rewritten; other command types pass their text unchanged.
            inner.CommandText = commandType == CommandType.Text ? PrepareCommandText(commandText) : commandText;
            inner.CommandType = commandType;
            inner.CommandTimeout = commandTimeout;
            // Parameters are copied in order, and ReadOutput relies on the inner collection
            // keeping the same positions.
            foreach (DbParameterBase parameter in parameters)
            {
                DbParameter target = inner.CreateParameter();
                parameter.CopyTo(target);
                inner.Parameters.Add(target);
            }
            // The trace gets the text as set on this command, not the prepared text.
            DbMonitor.OnTrace(MonitorTracePoint.BeforeEvent, commandText, this);
            return inner;
        }

        // Output and return values come back into this command's parameters.
        private void ReadOutput(DbCommand inner)
        {
            for (int i = 0; i < parameters.Count; i++)
            {
                var parameter = (DbParameterBase)parameters[i];
                // Input parameters keep their values. InputOutput, Output and ReturnValue
                // parameters take theirs from the inner command.
                if (parameter.Direction != ParameterDirection.Input)
                    parameter.Value = inner.Parameters[i].Value;
            }
        }

        public override int ExecuteNonQuery()
        {
            using (DbCommand inner = CreateInner())
            {
                running = inner;
                try
                {
                    int result = inner.ExecuteNonQuery();
                    // Output values are read before the using block disposes the inner command.
                    ReadOutput(inner);
                    return result;
                }
                finally
                {
                    running = null;
                }
            }
        }

        public override object ExecuteScalar()
        {
            using (DbCommand inner = CreateInner())
            {
                running = inner;
                try
                {
                    object result = inner.ExecuteScalar();
                    ReadOutput(inner);
                    return result;
                }
                finally
                {
                    running = null;
                }
            }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            DbCommand inner = CreateInner();
            // CloseConnection is stripped so that the served client's reader never closes the
            // physical connection. The reader that CreateDataReader returns decides that.
            DbDataReader reader = inner.ExecuteReader(behavior & ~CommandBehavior.CloseConnection);
            return CreateDataReader(reader, behavior);
        }
    }
}
