/*
 * Writes SQLite command text for a command tree. At construction it collects the tree's
 * parameters, one per name, and registers each with the parameter holder. It then renders
 * parameter references with a colon prefix and literals through the shared literal writer. Literal
 * formatting uses the writer's SQLite connection settings, and SQLiteParameterFactory creates the
 * parameters.
 */
using System.Text;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{

  #region SQLiteCommandTextWriter

  internal class SQLiteCommandTextWriter : CommandTextWriter
  {
    internal SQLiteCommandTextWriter(StringBuilder builder, CommandTree commandTree, bool formatOutput, SQLiteConnectionSettings settings)
      : base(builder, commandTree, formatOutput, settings)
    {
      // Runs after the base constructor, so the holder already contains every collected parameter
      // when construction returns.
      RegisterParameters(commandTree);
    }

    private void RegisterParameters(CommandTree commandTree)
    {
      SQLiteParameterCollector collector = new SQLiteParameterCollector();
      foreach (ParameterValue parameter in collector.CollectParameters(commandTree))
      {
        GetParameterHolder().Add(parameter);
      }
    }

    public override void WriteParameterName(ParameterValue parameter)
    {
      string parameterName = parameter.ParameterName;
      // A parameter named p is written as :p, SQLite's named-parameter syntax.
      Builder.Append(":" + parameterName);
    }

    public override void WriteLiteral(Literal literal)
    {
      // Uses the shared SQLiteLiteralWriter instance rather than the formatter returned by
      // CreateLiteralWriter.
      Builder.Append(SQLiteLiteralWriter.GetInstance().Write(literal));
    }

    protected override LiteralFormatter CreateLiteralWriter()
    {
      return new SQLiteLiteralFormatter(this.GetConnectionBase());
    }

    protected override ParameterFactory CreateParameterFactory()
    {
      return new SQLiteParameterFactory();
    }

    protected override CommandTreeKindProvider GetCommandTreeKind()
    {
      return SQLiteCommandTreeKindProvider.Instance;
    }

    internal new SQLiteConnectionSettings GetConnectionBase()
    {
      // Casts the base connection settings to SQLiteConnectionSettings so that the literal
      // formatter receives the SQLite-specific type.
      return (SQLiteConnectionSettings)base.GetConnectionBase();
    }
  }
  #endregion
}
