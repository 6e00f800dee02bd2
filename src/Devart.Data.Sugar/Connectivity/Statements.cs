// Own code: the statement executors 066's SQL statements derive from, joined to the layer's QueryCommand and its
// select/insert/update/delete/procedure bases: a statement rewrites or translates its SQL and hands it to an
// executor (StatementExecutor) that runs it against the service; values come from the command's parameters
// (ExecutionParameters) and rows come back as a reader (StatementReader) (written from the callers).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Devart.Data;

namespace Devart.Connectivity
{
  internal interface af
  {
  }

  internal interface e
  {
  }

  // The parameter values of one execution.
  internal sealed class ExecutionParameters
  {
    private readonly ParameterValues values;

    internal ExecutionParameters(ParameterValues values)
    {
      this.values = values ?? new ParameterValues();
    }

    internal ParameterValues Values { get { return values; } }

    internal ExecutionParameter GetParameter(string name)
    {
      return new ExecutionParameter(values.GetParameter(name));
    }
  }

  internal sealed class ExecutionParameter
  {
    private readonly ParameterValue value;

    internal ExecutionParameter(ParameterValue value)
    {
      this.value = value;
    }

    internal object GetValue()
    {
      return value == null ? null : value.Value;
    }
  }

  // Rows a statement gives.
  internal abstract class StatementReader : ShimDataReader
  {
    protected StatementReader(ColumnCollection columns)
      : base(columns)
    {
    }
  }

  // Rows held in a list: one column of values.
  internal sealed class SingleColumnReader<T> : StatementReader
  {
    private readonly int column;
    private readonly T[] values;
    private int row = -1;

    internal SingleColumnReader(ColumnCollection columns, int column, T[] values)
      : base(columns)
    {
      this.column = column;
      this.values = values;
    }

    public override bool HasRows { get { return values.Length > 0; } }

    public override bool Read()
    {
      return ++row < values.Length;
    }

    public override object GetValue(int i)
    {
      if (i != column)
        throw new IndexOutOfRangeException();
      return values[row];
    }
  }

  // The executor of one statement against the service.
  internal abstract class StatementExecutor : QueryCommand
  {
    public abstract StatementReader Execute(ExecutionParameters context);

    public override ShimDataReader Execute(ParameterValues values, ReaderBehavior behavior)
    {
      return Execute(new ExecutionParameters(values));
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    protected override void ReleaseOwner(bool disposing)
    {
      Dispose(disposing);
    }
  }

  // An executor that changes rows: it answers the count of rows changed.
  internal abstract class NonQueryExecutor : StatementExecutor
  {
    public override int ExecuteNonQuery(ParameterValues values)
    {
      using (StatementReader reader = Execute(new ExecutionParameters(values)))
        while (reader.Read()) { }
      return -1;
    }
  }

  // A parameter a stored procedure takes.
  internal abstract class ProcedureParameterBase
  {
    internal DbType DbType { get; private set; }
    internal string DefaultValue { get; private set; }
    internal bool Optional { get; private set; }

    internal void SetDbType(DbType dbType) { DbType = dbType; }
    internal void SetDefaultValue(string defaultValue) { DefaultValue = defaultValue; }
    internal void SetOptional(bool optional) { Optional = optional; }
  }

  internal sealed class ProcedureParameter : ProcedureParameterBase
  {
  }
}

namespace Devart.Connectivity.Sql
{
  internal enum StatementBehavior
  {
    Default
  }

  // The executor of a SELECT.
  internal abstract class SelectExecutor : Devart.Connectivity.StatementExecutor
  {
  }

  // The layer's select base with the creation of the select's executor under another name (ServiceSelectStatement
  // names it CreateCommand with its own executor type).
  internal abstract class SelectStatementBase<TProvider, TFormat> : SqlVisitorBase<TProvider, TFormat> where TProvider : class
  {
    private readonly NamedTableSchema schema;

    protected SelectStatementBase(TProvider provider, SqlExpression statement, bool requiresUniqueRows, NamedTableSchema schema)
      : base(provider, statement, requiresUniqueRows, schema)
    {
      this.schema = schema;
    }

    // The schema of the provider's service.
    internal NamedTableSchema GetSchema()
    {
      return schema ?? (NamedTableSchema)Schema;
    }

    internal TProvider GetProvider()
    {
      return Connection;
    }

    protected abstract QueryCommand CreateSelectCommand(SqlSelect select);

    protected override QueryCommand CreateCommand(SqlSelect expression) { return CreateSelectCommand(expression); }
  }

  // A SELECT (or UNION) the service runs once the provider has rewritten it into the form the service takes.
  internal abstract class ServiceSelectStatement<TProvider, TFormat> : SelectStatementBase<TProvider, TFormat> where TProvider : class
  {
    protected ServiceSelectStatement(TProvider provider, SqlUnion union, bool requiresUniqueRows, NamedTableSchema schema)
      : base(provider, union, requiresUniqueRows, schema)
    {
    }

    protected ServiceSelectStatement(TProvider provider, SqlSelect select, bool requiresUniqueRows, NamedTableSchema schema)
      : base(provider, select, requiresUniqueRows, schema)
    {
    }

    protected abstract SqlSelect RewriteSelect(SqlSelect select);
    protected abstract SqlSelect RewriteSelectIncludingDeleted(SqlSelect select);
    protected new abstract SelectExecutor CreateCommand(SqlSelect select);

    protected override SqlSelect ApplyActiveFilter(SqlSelect expression) { return RewriteSelect(expression); }
    protected override SqlSelect AddActiveCondition(SqlSelect expression) { return RewriteSelectIncludingDeleted(expression); }
    protected sealed override QueryCommand CreateSelectCommand(SqlSelect select) { return CreateCommand(select); }

    internal Devart.Connectivity.StatementReader ExecuteStatement(Devart.Connectivity.ExecutionParameters context, StatementBehavior behavior)
    {
      return (Devart.Connectivity.StatementReader)Execute(context == null ? null : context.Values, ReaderBehavior.Default);
    }
  }

  internal abstract class InsertStatementBase<TProvider, TFormat> : InsertCommandBase<TProvider, TFormat> where TProvider : class
  {
    protected InsertStatementBase(TProvider provider, SqlInsert insert)
      : base(provider, insert)
    {
    }

    internal TProvider GetProvider() { return Provider; }
  }

  internal abstract class ServiceInsertStatement<TProvider, TFormat> : InsertStatementBase<TProvider, TFormat> where TProvider : class
  {
    private readonly SqlInsert insert;

    protected ServiceInsertStatement(TProvider provider, SqlInsert insert)
      : base(provider, insert)
    {
      this.insert = insert;
    }

    // INSERT ... RETURNING id reads back the ids of the new records (the executor's rows).
    public override ShimDataReader Execute(ParameterValues values, ReaderBehavior behavior)
    {
      if (insert.Returning == null)
        return base.Execute(values, behavior);
      return CreateExecutor(insert).Execute(values, behavior);
    }

    protected abstract Devart.Connectivity.StatementExecutor CreateExecutor(SqlInsert insert);
    protected abstract bool SupportsIdentityReturn();

    protected override bool IsBatchSupported { get { return false; } }

    protected override ProviderFormatter CreateInsertTranslator(SqlInsert insert)
    {
      return new ExecutorFormatter(CreateExecutor(insert));
    }

    protected override List<FieldBase> GetReadBackColumns(EntityDefinition table, SqlDmlStatement insert)
    {
      return null;
    }
  }

  // Runs a DML executor for the layer's insert base.
  internal sealed class ExecutorFormatter : ProviderFormatter
  {
    private readonly Devart.Connectivity.StatementExecutor executor;

    internal ExecutorFormatter(Devart.Connectivity.StatementExecutor executor)
    {
      this.executor = executor;
    }

    public override int Execute(ParameterValues values, List<FieldBase> readBackColumns)
    {
      using (executor)
        return executor.ExecuteNonQuery(values);
    }
  }

  internal abstract class ServiceDeleteStatement<TProvider, TFormat> : DeleteCommandBase<TProvider, TFormat> where TProvider : class
  {
    private readonly SqlDelete delete;

    protected ServiceDeleteStatement(TProvider provider, SqlDelete delete)
      : base(provider, delete)
    {
      this.delete = delete;
    }

    // Run as a reader, a DELETE gives the ids of the records it deleted.
    public override ShimDataReader Execute(ParameterValues values, ReaderBehavior behavior)
    {
      return CreateExecutor(delete).Execute(values, behavior);
    }

    protected abstract Devart.Connectivity.StatementExecutor CreateExecutor(SqlDelete delete);

    protected override QueryCommand CreateDeleteCommand(SqlDelete statement) { return CreateExecutor(statement); }

    protected override FieldBase[] GetDeleteColumns(EntityDefinition entity) { return GetKeyColumns(entity); }
  }

  // The layer's update base with the creation of the update's executor under another name (ServiceUpdateStatement
  // names it CreateUpdateCommand with its own executor type).
  internal abstract class UpdateStatementBase<TProvider, TFormat> : UpdateCommandBase<TProvider, TFormat> where TProvider : class
  {
    protected UpdateStatementBase(TProvider provider, SqlUpdate update)
      : base(provider, update)
    {
    }

    protected abstract QueryCommand CreateUpdateExecutor(SqlUpdate update);

    protected override QueryCommand CreateUpdateCommand(SqlUpdate statement) { return CreateUpdateExecutor(statement); }
  }

  internal abstract class ServiceUpdateStatement<TProvider, TFormat> : UpdateStatementBase<TProvider, TFormat> where TProvider : class
  {
    private readonly SqlUpdate update;

    protected ServiceUpdateStatement(TProvider provider, SqlUpdate update)
      : base(provider, update)
    {
      this.update = update;
    }

    // Run as a reader, an UPDATE gives the ids of the records it changed.
    public override ShimDataReader Execute(ParameterValues values, ReaderBehavior behavior)
    {
      return CreateUpdateCommand(update).Execute(values, behavior);
    }

    protected new abstract Devart.Connectivity.StatementExecutor CreateUpdateCommand(SqlUpdate update);
    protected abstract bool UsesOutputParameters { get; }

    protected override bool AllowsBatching { get { return false; } }

    protected sealed override QueryCommand CreateUpdateExecutor(SqlUpdate update) { return CreateUpdateCommand(update); }

    protected override FieldBase[] GetUpdateColumns(EntityDefinition entity) { return GetKeyColumns(entity); }

    protected override List<FieldBase> GetSpecialColumns(EntityDefinition entity, SqlDmlStatement statement) { return null; }
  }

  // A stored procedure the service answers: the provider names the parameters each procedure takes.
  internal abstract class ServiceProcedureStatement<TProvider> : QueryCommand where TProvider : class
  {
    // The parameters of a procedure that takes none.
    internal static readonly List<Devart.Connectivity.ProcedureParameterBase> NoParameters = new List<Devart.Connectivity.ProcedureParameterBase>();

    private readonly TProvider provider;
    private readonly SqlStoredProcedure procedure;

    protected ServiceProcedureStatement(TProvider provider, SqlStoredProcedure procedure)
    {
      this.provider = provider;
      this.procedure = procedure;
    }

    protected abstract List<Devart.Connectivity.ProcedureParameterBase> GetProcedureColumns(string name);
    protected abstract Devart.Connectivity.StatementExecutor CreateExecutor(SqlStoredProcedure procedure);

    internal TProvider GetProvider() { return provider; }

    public override ShimDataReader Execute(ParameterValues values, ReaderBehavior behavior)
    {
      List<Devart.Connectivity.ProcedureParameterBase> parameters = GetProcedureColumns(procedure.Name);
      if (parameters == null)
        throw new NotSupportedException(string.Format("Stored procedure '{0}' is not supported.", procedure.Name));
      int arguments = procedure.Arguments == null ? 0 : procedure.Arguments.Count;
      int required = parameters.Count(p => !p.Optional);
      if (arguments < required || arguments > parameters.Count)
        throw new ArgumentException(string.Format("Stored procedure '{0}' takes {1} to {2} arguments.", procedure.Name, required, parameters.Count));
      using (Devart.Connectivity.StatementExecutor executor = CreateExecutor(procedure))
        return executor.Execute(values, behavior);
    }
  }
}
