/*
 * Holds a command's parameters and accepts only non-null `SQLiteParameter` objects. Each add,
 * insert or replace points the parameter's owner at this collection, and each removal or clear
 * sets it back to null. Changes notify the owning command, which unprepares itself and rebuilds
 * its parameter list; a collection with a null owner, such as the temporary one built during
 * marker rewriting, notifies no one.
 */
namespace Devart.Data.SQLite
{
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.Data.Common;
  using Devart.Common;
  using Devart.Common;

  [ListBindable(false)]
  internal class SQLiteParameterCollection : DbParameterBaseCollection, IList
  {
    /// <summary>
    /// May be null, in which case `OnChange` has no command to reset.
    /// </summary>
    internal SQLiteDbCommand owner;

    internal SQLiteParameterCollection(SQLiteDbCommand command)
    {
      this.owner = command;
    }

    public SQLiteParameter AddWithType(string parameterName, SqliteStorageType parameterType)
    {
      return AddParameter(new SQLiteParameter(parameterName, parameterType));
    }

    public SQLiteParameter AddWithTypeAndSize(string parameterName, SqliteStorageType parameterType, int size)
    {
      return AddParameter(new SQLiteParameter(parameterName, parameterType, size));
    }

    public SQLiteParameter AddWithTypeSizeAndSource(string parameterName, SqliteStorageType parameterType, int size, string sourceColumn)
    {
      return AddParameter(new SQLiteParameter(parameterName, parameterType, size, sourceColumn));
    }

    public SQLiteParameter AddNamed(string parameterName, object value)
    {
      return AddParameter(new SQLiteParameter(parameterName, value));
    }

    public SQLiteParameter AddParameter(SQLiteParameter parameter)
    {
      base.Add(parameter);
      parameter.SetOwner(this);
      return parameter;
    }

    public override int Add(object value)
    {
      int i = base.Add(value);
      ParameterAt(i).SetOwner(this);
      return i;
    }

    /// <summary>
    /// Assumes the base appends the new items at the end, and sets the owner on the last
    /// `values.Length` entries.
    /// </summary>
    public override void AddRange(Array values)
    {
      base.AddRange(values);
      for (int i = Count - 1; i >= Count - values.Length; i--)
          ParameterAt(i).SetOwner(this);
    }

    /// <summary>
    /// The owner is set after the base stores the value; `ValidateType` rejects anything that is
    /// not a `SQLiteParameter`.
    /// </summary>
    protected override void SetParameter(int index, DbParameter value)
    {
      base.SetParameter(index, value);
      ((SQLiteParameter)value).SetOwner(this);
    }

    /// <summary>
    /// A null value and a value of the wrong type are reported with different resource messages.
    /// </summary>
    protected override void ValidateType(object value)
    {
      if (value == null)
        throw new ArgumentException(
          string.Format(ResourceText.GetString("ParameterNull"), typeof(SQLiteParameter).ToString()));
      if (!(value is SQLiteParameter))
        throw new ArgumentException(
          string.Format(ResourceText.GetString("InvalidParameterType"), typeof(SQLiteParameter).ToString()));
    }

    public SQLiteParameter ParameterAt(int index)
    {
      return (SQLiteParameter)GetParameter(index);
    }

    public void SetParameterAt(int index, SQLiteParameter value)
    {
      SetParameter(index, value);
    }

    public SQLiteParameter ParameterByName(string parameterName)
    {
      return (SQLiteParameter)GetParameter(parameterName);
    }

    public void SetParameterByName(string parameterName, SQLiteParameter value)
    {
      SetParameter(parameterName, value);
    }

    public override void Insert(int index, object value)
    {
      base.Insert(index, value);
      ParameterAt(index).SetOwner(this);
    }

    public override void Remove(object value)
    {
      base.Remove(value);
      SQLiteParameter p = value as SQLiteParameter;
      if (p != null)
        p.SetOwner(null);
    } 

    /// <summary>
    /// The owner is cleared before removal, so an out-of-range index fails in `ParameterAt` before
    /// anything is removed.
    /// </summary>
    public override void RemoveAt(int index)
    {
      ParameterAt(index).SetOwner(null);
      base.RemoveAt(index);
    }

    /// <summary>
    /// The name is resolved to an index through `CheckName`, then removed through the index
    /// overload so the owner is cleared.
    /// </summary>
    public override void RemoveAt(string parameterName)
    {
      RemoveAt(CheckName(parameterName));
    }

    /// <summary>
    /// Clears every owner before emptying the base list.
    /// </summary>
    public override void Clear()
    {
      for (int i = 0; i < Count; i++)
        ParameterAt(i).SetOwner(null);
      base.Clear();
    }


    public SQLiteParameter AddWithValue(string parameterName, object value)
    {
      return AddParameter(new SQLiteParameter(parameterName, value));
    }

    protected override Type ItemType
    {
      get { return typeof(SQLiteParameter); }
    }

    protected override DbCommandBase Command
    {
      get { return owner; }
    }

    // Called when the parameters collection changes.
    protected override void OnChange()
    {
      // A command that gets this callback unprepares itself and rebuilds `sqlParamList` from the
      // current contents.
      if (owner != null)
        owner.ResetPreparedState();
    }

  }
}
