/*
 * A DbCommand whose ExecuteNonQuery does not run its CommandText and returns 1, whose Cancel does
 * nothing, and whose connection and transaction are only stored. The static constructor creates
 * one shared instance, which Instance() returns. Clone builds a fresh command with the same text
 * and cloned parameters.
 */
using System;
using System.Data.Common;

namespace Devart.Common.Entity
{
  internal class NotImplementedCommand : DbCommandBase, ICloneable
  {
    private ParameterCollection parameters;
    /// <summary>
    /// Shared by every caller of Instance(), so a connection, transaction or parameters set on it
    /// are visible to all of them.
    /// </summary>
    private static NotImplementedCommand instance;
    private DbConnection connection;
    private DbTransaction transaction;

    public NotImplementedCommand()
    {
      parameters = new ParameterCollection();
    }

    static NotImplementedCommand()
    {
      SetInstance(new NotImplementedCommand());
    }

    internal static NotImplementedCommand Instance()
    {
      return instance;
    }

    private static void SetInstance(NotImplementedCommand value)
    {
      instance = value;
    }

    public ParameterCollection GetParameters()
    {
      return this.parameters;
    }

    protected override DbParameterCollection DbParameterCollection
    {
      get
      {
        return parameters;
      }
    }

    /// <summary>
    /// Returns 1 whatever the text or parameters are.
    /// </summary>
    public override int ExecuteNonQuery()
    {
      return 1;
    }

    public override void Cancel()
    {
    }

    protected override DbConnection DbConnection
    {
      get
      {
        return this.connection;
      }
      set
      {
        this.connection = value;
      }
    }

    protected override DbTransaction DbTransaction
    {
      get
      {
        return this.transaction;
      }
      set
      {
        this.transaction = value;
      }
    }

    /// <summary>
    /// The connection and transaction are not copied to the new command.
    /// </summary>
    public object Clone()
    {
      NotImplementedCommand cmd = new NotImplementedCommand();

      cmd.CommandText = this.CommandText;
      foreach (DbParameter param in this.GetParameters())
      {
        // Each parameter must implement ICloneable; otherwise this cast throws
        // InvalidCastException.
        cmd.GetParameters().Add(((ICloneable) param).Clone());
      }

      return cmd;
    }
  }
}
