/*
 * Holds SalesforceError objects in an ArrayList that outside code can read, count and enumerate
 * but cannot change. Only internal code adds errors, either through the array constructor or
 * through AddError. Serialization writes the whole list under the key "errors".
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
namespace Devart.Data.Salesforce
{
	[Serializable]
	public class SalesforceErrorCollection : ICollection, ISerializable
	{
		private ArrayList list;
		internal SalesforceErrorCollection()
		{
			list = new ArrayList();
		}
		internal SalesforceErrorCollection(SalesforceError[] arr)
			: this()
		{
			list.AddRange(arr);
		}
		internal SalesforceErrorCollection(SerializationInfo info, StreamingContext context)
			: this()
		{
			// Replaces the empty list made by this(). The key must match the one that
			// GetObjectData writes.
			list = (ArrayList)info.GetValue("errors", typeof(ArrayList));
		}
		public SalesforceError this[int index]
		{
			get
			{
				return ((SalesforceError)(list[index]));
			}
		}
		public void CopyTo(Array array, int index)
		{
			list.CopyTo(array, index);
		}
		public int Count
		{
			get
			{
				return list.Count;
			}
		}
		public bool IsSynchronized
		{
			get
			{
				return list.IsSynchronized;
			}
		}
		public object SyncRoot
		{
			get
			{
				return list.SyncRoot;
			}
		}
		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
		internal int AddError(SalesforceError value)
		{
			// Returns the zero-based index at which the error was stored.
			return list.Add(value);
		}
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("errors", list, typeof(ArrayList));
		}
	}
}
