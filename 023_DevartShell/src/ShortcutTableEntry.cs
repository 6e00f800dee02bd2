/*
 * Binds a command to a shortcut of one key or a two-key chord and carries it to and from XML. Load
 * resolves the command by name and group through ServiceManager.Commands and parses the key
 * attributes. Save writes the keys back as enum names. ToString builds a display text with
 * converter-supplied modifier names and the context's display name. A KeysConverter and the
 * modifier names are static state shared by all entries; whichever of Load or KeyToString needs
 * them first creates them.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Globalization;
using Devart.Shell.Utils;
using Devart.Shell.Controls;

namespace Devart.Shell
{
	internal class ShortcutTableEntry : IShortcutTableEntry
	{
		/// <summary>
		/// Created lazily by InitKeysConverter, which also fills the three modifier-name fields
		/// below.
		/// </summary>
		static KeysConverter keysConverter;
		static string AltKeyName;
		static string ShiftKeyName;
		static string ControlKeyName;

		/// <summary>
		/// Stays null after the table-only constructor until Load resolves it.
		/// </summary>
		ICommand command;
		Shortcut firstKey = Shortcut.None;
		Shortcut secondKey = Shortcut.None;
		IShortcutTable table;

		#region Constructors
		public ShortcutTableEntry(IShortcutTable table)
		{
			this.table = table;
		}

		public ShortcutTableEntry(ICommand command, Shortcut firstKey, 
			Shortcut secondKey, IShortcutTable table)
		{
			this.command = command;
			this.firstKey = firstKey;
			this.secondKey = secondKey;
			this.table = table;
		}
		#endregion

		#region Properties
		public ICommand Command
		{
			get { return command; }
		}

		public Shortcut FirstKey
		{
			get { return firstKey; }
			set { firstKey = value; }
		}

		public Shortcut SecondKey
		{
			get { return secondKey; }
			set { secondKey = value; }
		}

		public IShortcutTable Table
		{
			get { return table; }
		}
		#endregion

		#region ICloneable Members

		/// <summary>
		/// The new entry shares the same command and table references; the key values are copied.
		/// </summary>
		public object Clone()
		{
			return new ShortcutTableEntry(command, firstKey, secondKey, table);
		}

		#endregion

		#region IShortcutTableEntry members
		public bool Load(XmlReader reader)
		{
			string commandName = reader.GetAttribute("Name");
			string groupName = reader.GetAttribute("Group");
			command = ServiceManager.Commands.FindCommand(commandName, groupName);

			// A missing command is only traced; parsing goes on so the element is still consumed,
			// and the false return reports the failure.
			if(command == null)
				Tracer.WriteLine(
					String.Format(
						CultureInfo.CurrentCulture, "Command \"{0}:{1}\" was not found.", groupName, commandName));

			string keyString = reader.GetAttribute("FirstKey");

			// SecondKey is read only when FirstKey exists, so a lone SecondKey attribute is
			// ignored.
			if(keyString != null)
			{
				if (keysConverter == null)
					InitKeysConverter();

				firstKey = (Shortcut)keysConverter.ConvertFromString(keyString);
				
				keyString = reader.GetAttribute("SecondKey");

				if(keyString != null)
					secondKey = (Shortcut)keysConverter.ConvertFromString(keyString);
			}

			// Advances the reader past the current node so the caller's loop moves on to the next
			// element.
			reader.Read();

			// An entry counts as loaded only with a resolved command and a nonzero first key
			// (Shortcut.None is 0).
			return command != null && firstKey != 0;
		}

		public void Save(XmlWriter writer)
		{
			writer.WriteStartElement("Shortcut");
			// Save dereferences command, so it needs an entry whose command was resolved.
			writer.WriteAttributeString("Name", command.Name);
			writer.WriteAttributeString("Group", command.Group);
			// With userLikeString false, Control|Shift|A is written as "Control+Shift+A".
			writer.WriteAttributeString("FirstKey", KeyToString((Keys)firstKey, false));
			if (secondKey != 0)
				writer.WriteAttributeString("SecondKey", KeyToString((Keys)secondKey, false));
			writer.WriteEndElement();
		}
		#endregion

		#region Object overridings
		public override string ToString()
		{
			string keyString = KeyToString((Keys)firstKey, true);

			if (secondKey != 0)
				keyString += ", "  + KeyToString((Keys)secondKey, true);

			string contextName = Table.ContextName;

			IShortcutContext context = null;
			// Contexts are looked up only when ICommandBarService is loaded; otherwise, or when no
			// context matches, the raw ContextName is shown.
			if (ServiceManager.IsServiceLoaded(typeof(ICommandBarService)))
				context = ServiceManager.Shortcuts.Contexts[contextName];

			if (context != null)
				contextName = context.DisplayName;

			keyString += " (" + contextName + ")";
			
			return keyString;
		}
		#endregion

		/// <summary>
		/// Modifiers are emitted in the fixed order Control, Shift, Alt, then the base key, joined
		/// by "+". Keys.None returns an empty string.
		/// </summary>
		public static string KeyToString(Keys key, bool userLikeString)
		{
			string keyString = "";

			if (key == Keys.None)
				return keyString;

			if (keysConverter == null)
				InitKeysConverter();

			if ((key & Keys.Control) != 0 ||
				 key == Keys.ControlKey)
				keyString = userLikeString ? ControlKeyName : Keys.Control.ToString();

			if ((key & Keys.Shift) != 0 ||
				 key == Keys.ShiftKey)
			{
				keyString += keyString != "" ? "+" : "";
				keyString += userLikeString ? ShiftKeyName : Keys.Shift.ToString();
			}

			if ((key & Keys.Alt) != 0 ||
				 key == Keys.Alt)
			{
				keyString += keyString != "" ? "+" : "";
				keyString += userLikeString ? AltKeyName : Keys.Alt.ToString();
			}

			// Masking with KeyCode strips the modifier bits so only the base key is appended.
			key &= Keys.KeyCode;

			if (key != 0)
			{
				keyString += keyString != "" ? "+" : "";

				// OemPeriod is shown as "." in display text instead of the converter's name for
				// it.
				if (key == Keys.OemPeriod && userLikeString)
					keyString += ".";
				else
					keyString += 
						userLikeString ? 
							keysConverter.ConvertToString(
							null, CultureInfo.InvariantCulture, key):
							key.ToString();
			}

			return keyString;
		}

		static void InitKeysConverter()
		{
			keysConverter = new KeysConverter();

			AltKeyName = GetModifierKeyName(Keys.Alt);		
			ControlKeyName = GetModifierKeyName(Keys.Control);
			ShiftKeyName = GetModifierKeyName(Keys.Shift);
		}

		/// <summary>
		/// The converter's text for a lone modifier may carry a "+" part. Only the text before the
		/// first "+" is kept, so the name can later be joined with "+" by KeyToString.
		/// </summary>
		static string GetModifierKeyName(Keys key)
		{
			string altString = keysConverter.ConvertToString(key);
			int idx = altString.IndexOf("+");
			if (idx == -1)
				return altString;
			else
				return altString.Substring(0, idx);
		}
	}
}
