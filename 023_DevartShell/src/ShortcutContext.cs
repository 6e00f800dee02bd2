using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

namespace Devart.Shell
{
	/// <summary>
	/// Represents the shortcut context.
	/// </summary>
	internal class ShortcutContext : IShortcutContext
	{
		#region Private Fields
		private string name;
		private string displayName;
		private string inheritedContextName;
		private ShortcutManager manager;
		private ShortcutContext inheritedContext;
		private Hashtable singleShortcutIndex = new Hashtable();
		private Hashtable doubleShortcutIndex = new Hashtable();
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of ShortcutContext class with specified parameters.
		/// </summary>
		/// <param name="name">The name of the context.</param>
		/// <param name="displayName">The diplay name of the context.</param>
		/// <param name="inheritedContextName">The name of the inherited shortcut context.</param>
		/// <param name="manager">The associated ShortcutManager.</param>
		public ShortcutContext(string name, string displayName, string inheritedContextName, ShortcutManager manager)
		{
			this.name = name;
			this.displayName = displayName;
			this.inheritedContextName = inheritedContextName;
			this.manager = manager;
		}
		#endregion

		#region IShortcutContext implementation

		/// <summary>
		/// Gets or sets the name of the context.
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Gets or sets the diplay name of the context.
		/// </summary>
		public string DisplayName
		{
			get { return displayName; }
			set { displayName = value; }
		}

		/// <summary>
		/// Gets or sets the inherited shortcut context.
		/// </summary>
		public IShortcutContext InheritedContext
		{
			get { return inheritedContext; }
			set { inheritedContext = value as ShortcutContext; }
		}

		internal string InheritedContextName
		{
			get { return inheritedContextName; }
			set { inheritedContextName = value; }
		}

		/// <summary>
		/// Processes the specified shortcut as the first key of the command sequence.
		/// The method results in the shortcut being assigned to execute the command.
		/// The out parameter hasSecondKey is true if a command is a sub element in command group and false if it is a non-grouped command.
		/// </summary>
		/// <param name="firstKey">The shortcut.</param>
		/// <param name="hasSecondKey">Indicates if a command is a sub element in command group or not.</param>
		/// <returns>Shortcut command for specified shortcut.</returns>
		public ICommand ProcessFirstKey(Shortcut firstKey, out bool hasSecondKey)
		{
			// The value is either an ICommand bound to this single key, or the string "Group" when
			// the key only starts two-key sequences. It is null when the key is not bound.
			object s = singleShortcutIndex[(long)firstKey];
			// For a group key, the cast below yields null, so the caller gets no command and must
			// wait for a second key.
			hasSecondKey = (s is string && ((string)s == "Group"));
			return s as ICommand;
		}

		/// <summary>
		/// Processes the specified shortcut pair.
		/// </summary>
		/// <param name="firstKey">The first shortcut.</param>
		/// <param name="secondKey">The second shortcut.</param>
		/// <returns>Shortcut command for specified shortcut pair.</returns>
		public ICommand ProcesSecondKey(Shortcut firstKey, Shortcut secondKey)
		{
			long f = (long)firstKey;
			long s = (long)secondKey;
			// The first key fills the low 32 bits and the second key the high 32 bits. For
			// example, keys 0x1 and 0x2 give 0x0000000200000001. RebuildShortcutIndexes packs keys
			// the same way.
			return doubleShortcutIndex[f | (s << 32)] as ICommand;
		}

		/// <summary>
		/// Rebuilds indexes of shortcuts in shortcut context to acelerate shurtcut processing.
		/// </summary>
		public void RebuildShortcutIndexes()
		{
			// Both indexes are cleared first, so bindings removed from the scheme do not linger.
			singleShortcutIndex.Clear();
			doubleShortcutIndex.Clear();

			List<IShortcutTable> tables = new List<IShortcutTable>();
			// ActiveScheme must be set. The list runs from this context's own table up through its
			// parents, nearest first. A null table ends the chain, and with no table both indexes
			// stay empty.
			for(IShortcutTable curTable = manager.ActiveScheme.ShortcutTables[this.name]; curTable != null; curTable = curTable.InheritedTable)
			{
				tables.Add(curTable);
			}

			// Entries are added only when their key is absent. So the nearest table overrides its
			// parents, and within one table the earliest entry wins.
			foreach (IShortcutTable curTable in tables)
			{
				for (int j = 0; j < curTable.Count; j++)
				{
					if (curTable[j].SecondKey == Shortcut.None)
					{
						// If a two-key entry came first, this key is already marked "Group", and
						// the single binding is skipped.
						if (!singleShortcutIndex.Contains((long)curTable[j].FirstKey))
							singleShortcutIndex.Add((long)curTable[j].FirstKey, curTable[j].Command);
					}
					else
					{
						long f = (long)curTable[j].FirstKey;
						long s = (long)curTable[j].SecondKey;
						// If a single binding came first, the key keeps that command and is never
						// marked "Group".
						if (!singleShortcutIndex.Contains(f))
							singleShortcutIndex.Add(f, "Group");

						if (!doubleShortcutIndex.Contains(f | (s << 32)))
							doubleShortcutIndex.Add(f | (s << 32), curTable[j].Command);
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Returns a string that represents the current shortcut context.
		/// </summary>
		/// <returns>Display name of a shortcut context if it is set</returns>
		public override string ToString()
		{
			return displayName;
		}
	}
}
