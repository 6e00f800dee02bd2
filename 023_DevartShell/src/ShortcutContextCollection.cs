using System;
using System.Collections;

namespace Devart.Shell
{
	/// <summary>
	/// Represents collection of shortcut contexts in in ShortcutManager. 
	/// Implements IShortcutContextCollection interface.
	/// </summary>
	internal class ShortcutContextCollection : CollectionBase, IShortcutContextCollection
	{
		ShortcutManager manager;
		/// <summary>
		/// Initializes a new instance of ShortcutContextCollection.
		/// </summary>
		public ShortcutContextCollection(ShortcutManager manager)
		{
			this.manager = manager;
		}

		#region IShortcutContextCollection Members

		/// <summary>
		/// Gets the shortcut context at the specified index in the collection. 
		/// This is the default indexer for the collection.
		/// </summary>
		/// <param name="index">The index in the collection.</param>
		/// <returns>The shortcut context corresponded to <c>index</c>.</returns>
		public ShortcutContext this[int index] 
		{
			get
			{
				return (ShortcutContext)List[index];
			}
		}

		/// <summary>
		/// Gets the shortcut context at the specified name in the collection. 
		/// This is the default indexer for the collection.
		/// </summary>
		/// <param name="name">The name of shortcut context to find.</param>
		/// <returns>The shortcut context corresponded to <c>name</c>.</returns>
		public IShortcutContext this[string name]
		{
			get 
			{
				// This is a linear search using ordinal, case-sensitive name comparison. The first
				// match wins, and null is returned when nothing matches.
				for (int i = 0; i < Count; i++)
					if (((IShortcutContext)List[i]).Name == name)
						return ((IShortcutContext)List[i]);
				return null;
			}
		}

		/// <summary>
		/// Creates new shortcut context and adds it to the list
		/// </summary>
		/// <param name="name">The name of new context.</param>
		/// <param name="displayName">The display name of new context.</param>
		/// <param name="inheritedContextName">The name of the inherited context.</param>
		/// <returns>The created shortcut context.</returns>
		public IShortcutContext Add(string name, string displayName, string inheritedContextName)
		{
			// Every created context shares this collection's manager, which supplies the active
			// scheme for index rebuilding.
			IShortcutContext sc = new ShortcutContext(name, displayName, inheritedContextName, manager);
			List.Add(sc);
			return sc;
		}

		/// <summary>
		/// Removes specified shortcut context from the collection.
		/// </summary>
		/// <param name="shortcutContext">Shortcut context to remove from the collection.</param>
		public void Remove(IShortcutContext shortcutContext)
		{
			// The name check runs before the lookup, so a "Global" context throws even when it is
			// not in this collection.
			if (shortcutContext.Name == "Global")
				throw new InvalidOperationException("Cannot delete global context.");

			// IndexOf returns -1 when the context is absent.
			int index = List.IndexOf(shortcutContext);
			if (index > 0)
				RemoveAt(index);
		}

		/// <summary>
		/// Adds existing shortcut context to the end of the collection.
		/// </summary>
		/// <param name="shortcutContext">Shortcut context to add to the collection.</param>
		/// <returns>The zero-based System.Collections.CollectionBase index.</returns>
		public int Add(IShortcutContext shortcutContext)
		{
			// Duplicates are not rejected. The insert still triggers OnInsertComplete.
			return List.Add(shortcutContext);
		}

		IShortcutContext IShortcutContextCollection.this[int index]
		{
            get { return (IShortcutContext)List[index]; }
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			// Indexes are built here only while a scheme is active. Contexts added earlier stay
			// empty until RebuildShortcutIndexes is called. Any inserted item must be a
			// ShortcutContext, or the cast throws.
			if (manager.ActiveScheme != null)
				((ShortcutContext)value).RebuildShortcutIndexes();
		}
		#endregion
	}
}
