/*
 * Stores tool windows in an untyped CollectionBase list, casts each entry back to IToolWindow on
 * read, and finds a window by its Guid.
 */
using System;
using System.Collections;
namespace Devart.Shell
{
	#region ToolWindowCollection

	/// <summary>
	/// ToolWindowCollection
	/// </summary>
	internal class ToolWindowCollection : CollectionBase, IToolWindowCollection
	{
		public ToolWindowCollection()
		{
		}

		#region IToolWindowCollection Members

		public IToolWindow this[int index] 
		{ 
			get
			{
				return (IToolWindow)List[index];
			}
		}
		
		public void Add(IToolWindow toolWindow)
		{
			List.Add(toolWindow);
		}

		public void Remove(IToolWindow toolWindow)
		{
			List.Remove(toolWindow);
		}

		public bool Contains (IToolWindow toolWindow)
		{
			return List.Contains(toolWindow);
		}

		/// <summary>
		/// Scans from the start and returns the index of the first window whose Id equals the Guid,
		/// or -1 if none does.
		/// </summary>
		public int IndexOf(Guid toolWindowID)
		{
			for(int i = 0; i < Count; ++i)
				if (this[i].Id == toolWindowID)
					return i;
			return -1;
		}

		#endregion
	}

	#endregion
}
