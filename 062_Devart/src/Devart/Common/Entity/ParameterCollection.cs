/*
 * Keeps a command's parameters in one list of DbParameterBase and implements DbParameterCollection
 * over it. Index and name lookups, inserts and removals all act on that list. Object-typed members
 * cast their argument to DbParameterBase, so any other parameter type throws InvalidCastException.
 * Name lookups compare with ==, which is ordinal and case-sensitive. SyncRoot is a private lock
 * object that no member here takes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace Devart.Common.Entity
{
  internal class ParameterCollection : DbParameterCollection
  {
    #region Fields
    private readonly List<DbParameterBase> _parameters = new List<DbParameterBase>();
    private readonly object _thisLock = new object();
    #endregion

    #region  Methods
    public void AddParameter(DbParameterBase parameter)
    {
      _parameters.Add(parameter);
    }

    public void AddParameters(IEnumerable<DbParameterBase> parameters)
    {
      _parameters.AddRange(parameters);
    }

    /// <summary>
    /// Returns the new item's position, which is the last index after the append.
    /// </summary>
    public override int Add(object value)
    {
      DbParameterBase castedValue = (DbParameterBase)value;
      AddParameter(castedValue);
      return _parameters.Count - 1;
    }

    /// <summary>
    /// OfType skips nulls and elements that aren't DbParameterBase instead of throwing.
    /// </summary>
    public override void AddRange(Array values)
    {
      _parameters.AddRange(values.OfType<DbParameterBase>());
    }

    public override void Clear()
    {
      _parameters.Clear();
    }

    public override bool Contains(string value)
    {
      return _parameters.Any(p => p.ParameterName == value);
    }

    public override bool Contains(object value)
    {
      DbParameterBase castedValue = (DbParameterBase)value;
      return _parameters.Contains(castedValue);
    }

    /// <summary>
    /// Copies Count items into the array starting at index, so the array needs that much room from
    /// index onward.
    /// </summary>
    public override void CopyTo(Array array, int index)
    {
      Array.Copy(_parameters.ToArray(), 0, array, index, _parameters.Count);
    }

    public override int Count
    {
      get { return _parameters.Count; }
    }

    public override IEnumerator GetEnumerator()
    {
      return _parameters.GetEnumerator();
    }

    /// <summary>
    /// Single throws InvalidOperationException when no parameter, or more than one, has the name.
    /// IndexOf(string), RemoveAt(string) and SetParameter(string) all go through here and share
    /// that behaviour.
    /// </summary>
    protected override DbParameter GetParameter(string parameterName)
    {
        return _parameters.Single(p => p.ParameterName == parameterName);
    }

    protected override DbParameter GetParameter(int index)
    {
      return _parameters[index];
    }

    public override int IndexOf(string parameterName)
    {
      return _parameters.IndexOf((DbParameterBase)GetParameter(parameterName));
    }

    public override int IndexOf(object value)
    {
      DbParameterBase castedValue = (DbParameterBase)value;
      return _parameters.IndexOf(castedValue);
    }

    public override void Insert(int index, object value)
    {
      DbParameterBase castedValue = (DbParameterBase)value;
      _parameters.Insert(index, castedValue);
    }

    public override bool IsFixedSize
    {
      get { return false; }
    }
    
    public override bool IsReadOnly
    {
      get { return false; }
    }
    
    public override bool IsSynchronized
    {
      get { return false; }
      
    }
    public override void Remove(object value)
    {
      DbParameterBase castedValue = (DbParameterBase)value;
      _parameters.Remove(castedValue);
    }

    public override void RemoveAt(string parameterName)
    {
      _parameters.RemoveAt(IndexOf(parameterName));
    }

    public override void RemoveAt(int index)
    {
      _parameters.RemoveAt(index);

    }

    protected override void SetParameter(string parameterName, DbParameter value)
    {
      DbParameterBase castedValue = (DbParameterBase)value;
      _parameters[IndexOf(parameterName)] = castedValue;
    }

    protected override void SetParameter(int index, DbParameter value)
    {
      DbParameterBase castedValue = (DbParameterBase)value;
      _parameters[index] = castedValue;
    }

    public override object SyncRoot
    {
      get { return _thisLock; }
    }

    #endregion
  }
}
