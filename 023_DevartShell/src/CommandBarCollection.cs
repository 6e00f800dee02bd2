/*
 * Stores command bars in an untyped CollectionBase list, casts each entry back to ICommandBar on
 * read, and finds a bar by exact, case-sensitive name.
 */
using System;
using System.Collections;
namespace Devart.Shell
{
	#region CommandBarCollection

	/// <summary>
	/// CommandBarCollection
	/// </summary>
	internal class CommandBarCollection : CollectionBase, ICommandBarCollection
	{
		public CommandBarCollection()
		{
		}

		#region ICommandBarCollection Members

		public ICommandBar this[int index] 
		{ 
			get
			{
				return (ICommandBar)List[index];
			}
		}
		
		public void Add(ICommandBar commandBar)
		{
			List.Add(commandBar);
		}

		public void Remove(ICommandBar commandBar)
		{
			List.Remove(commandBar);
		}

		public bool Contains (ICommandBar commandBar)
		{
			return List.Contains(commandBar);
		}

		/// <summary>
		/// Scans from the start and returns the first bar whose Name equals the argument, or -1 if
		/// none matches or the list is empty.
		/// </summary>
		public int IndexOf(string commandBarName)
		{
			for(int i = 0; i < Count; ++i)
				if (this[i].Name == commandBarName)
					return i;
			return -1;
		}

		#endregion
	}

	#endregion
}
