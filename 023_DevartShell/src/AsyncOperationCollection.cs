using System;
using System.Collections;

namespace Devart.Shell
{
	#region class AsyncOperationCollection
	/// <summary>
	/// Collection which contain <b>IAsyncOperation</b> items.
	/// </summary>
	internal class AsyncOperationCollection: CollectionBase
	{
		/// <summary>
		/// Allow get items in the collection by index.
		/// </summary>
		/// <param name="index">Index of item.</param>
		/// <returns>Item in the collection.</returns>
		public IAsyncOperation this[int index]
		{
			// Out-of-range indexes throw here, unlike the bar control collection, which returns
			// null.
			get { return (IAsyncOperation)List[index]; }
		}

		/// <summary>
		/// Allow get items in the collection by Name of operation.
		/// </summary>
		/// <param name="operationName">Name of operation.</param>
		/// <returns>Item in the collection.</returns>
		public IAsyncOperation this[string operationName]
		{
			get
			{
				// Linear, case-sensitive scan; the first matching name wins when names repeat, and
				// null means no match.
				for (int i = 0; i < List.Count; i++)
					if (this[i].Name == operationName)
						return (IAsyncOperation)List[i];
				return null;
			}
		}

		/// <summary>
		/// Add item to the collection.
		/// </summary>
		/// <param name="operation"><b>IAsyncOperation</b> item.</param>
		/// <returns>Index of added item.</returns>
		public int Add(IAsyncOperation operation)
		{
			// Appends at the end; the base collection rejects null.
			return List.Add(operation);
		}

		/// <summary>
		/// Remove item from the collection.
		/// </summary>
		/// <param name="operation"><b>IAsyncOperation</b> item</param>
		public void Remove(IAsyncOperation operation)
		{
			// Removing an operation that is not in the collection throws.
			List.Remove(operation);
		}

		/// <summary>
		/// Find index of item.
		/// </summary>
		/// <param name="operation"><b>IAsyncOperation</b> item.</param>
		/// <returns>Index of item or -1 if not make it.</returns>
		public int IndexOf(IAsyncOperation operation)
		{
			return List.IndexOf(operation);
		}
	}
	#endregion
}
