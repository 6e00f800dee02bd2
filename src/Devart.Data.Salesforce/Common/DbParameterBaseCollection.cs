// Own code: the parameter collection base of the internal SQLite classes (SQLiteParameterCollection), written
// from its overrides: a typed collection that checks each added parameter, knows its command and reports
// every change.
using System;
using System.Data.Common;

namespace Devart.Common
{
	internal abstract class DbParameterBaseCollection : DbParameterCollectionBase
	{
		protected abstract Type ItemType { get; }

		protected abstract Devart.Data.SQLite.DbCommandBase Command { get; }

		protected virtual void ValidateType(object value)
		{
			if (!ItemType.IsInstanceOfType(value))
				throw new ArgumentException("The collection holds only " + ItemType + " objects.");
		}

		protected virtual void OnChange()
		{
		}

		protected internal override DbParameter CreateParameter()
		{
			return (DbParameter)Activator.CreateInstance(ItemType, true);
		}

		public override int Add(object value)
		{
			ValidateType(value);
			int index = base.Add(value);
			OnChange();
			return index;
		}

		public override void Insert(int index, object value)
		{
			ValidateType(value);
			base.Insert(index, value);
			OnChange();
		}

		public override void Remove(object value)
		{
			base.Remove(value);
			OnChange();
		}

		public override void RemoveAt(int index)
		{
			base.RemoveAt(index);
			OnChange();
		}

		public override void Clear()
		{
			base.Clear();
			OnChange();
		}

		protected override void SetParameter(int index, DbParameter value)
		{
			ValidateType(value);
			base.SetParameter(index, value);
			OnChange();
		}

		// The index of a named parameter; a name not in the collection is an error.
		protected int CheckName(string parameterName)
		{
			int index = IndexOf(parameterName);
			if (index < 0)
				throw new IndexOutOfRangeException("Parameter '" + parameterName + "' not found in the collection.");
			return index;
		}
	}
}
