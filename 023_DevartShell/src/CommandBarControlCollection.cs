/*
 * Keeps command bar controls ordered by ascending Position and returns null for indexes out of
 * range.
 */
using System.Collections;

namespace Devart.Shell
{
	internal class CommandBarControlCollection : System.Collections.CollectionBase, ICommandBarControlCollection
	{
		public ICommandBarControl this[int index]
		{
			get
			{
				if (index < 0 || index >= List.Count)
					return null;
				return (ICommandBarControl)List[index];
			}
		}

		internal void Add(ICommandBarControl control)
		{
			int pos = 0;
			// Moves past equal positions too, so a new control goes after existing controls with
			// the same Position.
			while (pos < List.Count && control.Position >= this[pos].Position)
				pos++;
			List.Insert(pos, control);
		}

		internal void Remove(ICommandBarControl control)
		{
			List.Remove(control);
		}

		internal int IndexOf(ICommandBarControl control)
		{
			return List.IndexOf(control);
		}
	}
}
