using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DevExpress.XtraBars;
using Devart.Shell.Utils;

namespace Devart.Shell
{
	// Keeps the command bar table (the bars and controls declared by the shell and the modules)
	// and the bars built from it. A declared control whose bar does not exist yet is built when
	// the bar is added; a submenu declared before its parent is built with the parent. The table
	// is declared when the UI cache is built and kept in it: each start builds the bars from it.
	internal abstract class CommandBarService : CollectionBase, ICommandBarService, IPopupService, IService, ICacheable
	{
		private const int DefaultComboBoxWidth = 150;

		private sealed class BarInfo
		{
			public CommandBarType Type;
			public string Name, DisplayName, ParentName, CommandName, CommandGroup;
			public int Position;
			public bool DefaultVisible;
			public Guid Id;
		}

		private readonly Dictionary<string, BarInfo> barTable = new Dictionary<string, BarInfo>();
		private readonly List<CommandControlInfo> controlTable = new List<CommandControlInfo>();
		private readonly HashSet<string> building = new HashSet<string>();
		private readonly Dictionary<CommandControlInfo, ICommandBarControl> createdControls = new Dictionary<CommandControlInfo, ICommandBarControl>();
		protected BarManager barManager;
		private bool popupMenuVisible;

		protected CommandBarService()
		{
			Initialize();
		}

		protected virtual void Initialize()
		{
		}

		protected abstract ICommandBar CreateCommandBar(CommandBarType type, string name, string displayName,
			ICommand command, string parentName, int position, Guid id, ICommandBar parentBar, bool defaultVisible);

		protected abstract ICommandBarControl CreateCommandControl(CommandBarControlType type, ICommand command,
			string commandBarName, int position, int width, bool showCaption, ICommandBar parentBar);

		protected abstract void AttachCommandBarToControl(ICommandBar commandBar, ICommandBarControl commandControl);

		// Set while a menu of the main menu is open; opening one sets up the hooks a shown popup needs.
		public bool PopupMenuVisible
		{
			get { return popupMenuVisible; }
			set
			{
				bool opening = value && !popupMenuVisible;
				popupMenuVisible = value;
				if (opening)
					SetupHooks();
			}
		}

		// The popup menu shown last (the hosted bar service's mouse hook closes it on a click outside),
		// and whether the next button-up is let through (the click that opened it).
		protected internal PopupMenu curPopupMenu;
		protected bool ignoreMouseKeyUp;

		// The module the hooks are installed for (this assembly's).
		protected IntPtr pThisModule = System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(CommandBarService).Module);

		// The hooks a shown popup needs; none here, the hosted shell's bar service adds a mouse hook.
		protected virtual void SetupHooks()
		{
		}

		// The shortcut tables searched for the shortcuts shown in menus: the tables of the active
		// scheme for the active shortcut context and the contexts it inherits, then the global one.
		public static IList GetActiveShortcutTables()
		{
			ArrayList tables = new ArrayList();
			if (!ServiceManager.IsServiceRegistered(typeof(IShortcutManager)))
				return tables;
			IShortcutManager manager = ServiceManager.Shortcuts;
			IShortcutScheme scheme = manager == null ? null : manager.ActiveScheme;
			if (scheme == null)
				return tables;
			for (IShortcutContext context = manager.ActiveContext; context != null; context = context.InheritedContext)
				AddShortcutTable(tables, scheme, context.Name);
			AddShortcutTable(tables, scheme, "Global");
			return tables;
		}

		private static void AddShortcutTable(ArrayList tables, IShortcutScheme scheme, string contextName)
		{
			IShortcutTable table = scheme.ShortcutTables[contextName];
			if (table != null && !tables.Contains(table))
				tables.Add(table);
		}

		public bool ExistsInCommandBarTable(string commandBarName)
		{
			return commandBarName != null && barTable.ContainsKey(commandBarName);
		}

		#region ICommandBarService

		public ICommandBar this[int index]
		{
			get { return (ICommandBar)List[index]; }
		}

		// Takes a bar out of the service (a hosted bar that closes).
		public void Remove(ICommandBar commandBar)
		{
			if (InnerList.Contains(commandBar))
				InnerList.Remove(commandBar);
		}

		public ICommandBar this[string name]
		{
			get
			{
				if (name == null)
					return null;
				ICommandBar bar = FindBar(name);
				if (bar != null)
					return bar;
				// A declared bar that was deleted (a popup built for objects is deleted when it
				// closes) is built again from the table.
				BarInfo info;
				if (!barTable.TryGetValue(name, out info) || !building.Add(name))
					return null;
				try
				{
					return BuildBar(info);
				}
				finally
				{
					building.Remove(name);
				}
			}
		}

		private ICommandBar FindBar(string name)
		{
			foreach (ICommandBar bar in InnerList)
				if (bar != null && bar.Name == name)
					return bar;
			return null;
		}

		public ICommandBar AddCommandBar(CommandBarType type, string name, string displayName, string parentName, int position,
			bool defaultVisible, string commandName, string commandGroup, Guid id)
		{
			ICommandBar existing = this[name];
			if (existing != null)
				return existing;
			BarInfo info = new BarInfo();
			info.Type = type;
			info.Name = name;
			info.DisplayName = displayName;
			info.ParentName = parentName;
			info.Position = position;
			info.DefaultVisible = defaultVisible;
			info.CommandName = commandName;
			info.CommandGroup = commandGroup;
			info.Id = id;
			if (name != null)
				barTable[name] = info;
			return BuildBar(info);
		}

		public ICommandBarControl AddBarControl(CommandBarControlType type, string commandName, string commandGroup,
			string commandBarName, int position, string attachedCommandBarName)
		{
			CommandControlInfo info = new CommandControlInfo(type, commandName, commandGroup, commandBarName, position,
				attachedCommandBarName, DefaultComboBoxWidth, false);
			controlTable.Add(info);
			return BuildControl(info);
		}

		#endregion

		private ICommandBar BuildBar(BarInfo info)
		{
			ICommandBar parentBar = this[info.ParentName];
			if (!string.IsNullOrEmpty(info.ParentName) && parentBar == null)
				return null;
			// Building the parent builds its declared children, this one among them.
			ICommandBar bar = FindBar(info.Name);
			if (bar != null)
				return bar;
			bar = CreateCommandBar(info.Type, info.Name, info.DisplayName, FindCommand(info.CommandName, info.CommandGroup),
				info.ParentName, info.Position, info.Id, parentBar, info.DefaultVisible);
			if (bar == null)
				return null;
			foreach (CommandControlInfo control in controlTable.ToArray())
			{
				ICommandBarControl created;
				if (control.CommandBarName == info.Name && (!createdControls.TryGetValue(control, out created) || created.ParentBar != bar))
					BuildControl(control);
				else if (control.AttachedCommandBar == info.Name && createdControls.ContainsKey(control))
					AttachCommandBarToControl(bar, createdControls[control]);
			}
			foreach (BarInfo child in new List<BarInfo>(barTable.Values))
				if (child.ParentName == info.Name && FindBar(child.Name) == null)
					BuildBar(child);
			return bar;
		}

		private ICommandBarControl BuildControl(CommandControlInfo info)
		{
			ICommandBar bar = this[info.CommandBarName];
			ICommand command = FindCommand(info.CommandName, info.CommandGroup);
			if (bar == null || command == null)
				return null;
			ICommandBarControl control = CreateCommandControl(info.Type, command, info.CommandBarName, info.Position,
				info.Width, info.ShowCaption, bar);
			if (control == null)
				return null;
			createdControls[info] = control;
			ICommandBar attached = this[info.AttachedCommandBar];
			if (attached != null)
				AttachCommandBarToControl(attached, control);
			return control;
		}

		private static ICommand FindCommand(string commandName, string commandGroup)
		{
			if (commandName == null || commandGroup == null)
				return null;
			ICommandService commands = ServiceManager.Commands;
			return commands == null ? null : commands.FindCommand(commandName, commandGroup);
		}

		#region Commands of popups shown for objects

		// The primary target is asked first; a command it does not handle goes the usual way.
		public CommandStatus UpdateCommand(ICommand command, ICollection objects, ICommandTarget target)
		{
			if (command == null)
				return CommandStatus.Disabled;
			ICommandService commands = ServiceManager.Commands;
			if (target != null)
			{
				CommandStatus status = commands.UpdateCommand(command, objects, new ICommandTarget[] { target });
				if (status == CommandStatus.Complete)
					return status;
			}
			return ((ICommandTarget)commands).UpdateCommand(command, objects);
		}

		public CommandStatus InvokeCommand(ICommand command, ICollection objects, ICommandTarget target)
		{
			if (command == null)
				return CommandStatus.Disabled;
			ICommandService commands = ServiceManager.Commands;
			if (target != null)
			{
				CommandStatus status = commands.InvokeCommand(command, objects, new ICommandTarget[] { target });
				if (status == CommandStatus.Complete)
					return status;
			}
			return ((ICommandTarget)commands).InvokeCommand(command, objects);
		}

		// The commands a popup shows for a set of objects: with no parent command, those declared
		// on the popup menus of the table, with a parent command those of the submenu that command
		// opens. Only commands visible and handled for the objects are returned, keyed by command;
		// a submenu is offered when it has at least one such command.
		public Hashtable GetCommands(ICommand parent, ICollection objects, ICommandTarget target)
		{
			Hashtable result = new Hashtable();
			foreach (CommandControlInfo info in controlTable)
			{
				BarInfo bar;
				if (info.CommandBarName == null || !barTable.TryGetValue(info.CommandBarName, out bar) || !IsChildOf(bar, parent))
					continue;
				ICommand command = FindCommand(info.CommandName, info.CommandGroup);
				if (command == null || result.ContainsKey(command) || info.Type == CommandBarControlType.SubMenu)
					continue;
				if (UpdateCommand(command, objects, target) == CommandStatus.Complete && command.Visible)
					result[command] = new CommandInfo(command, CommandBarControlType.Button, info.Position);
			}
			foreach (BarInfo bar in barTable.Values)
			{
				if (bar.Type != CommandBarType.MenuBar || !barTable.ContainsKey(bar.ParentName ?? "") || !IsChildOf(barTable[bar.ParentName], parent))
					continue;
				ICommand command = FindCommand(bar.CommandName, bar.CommandGroup);
				if (command != null && command != parent && !result.ContainsKey(command) && GetCommands(command, objects, target).Count > 0)
					result[command] = new CommandInfo(command, CommandBarControlType.SubMenu, bar.Position);
			}
			return result;
		}

		private static bool IsChildOf(BarInfo bar, ICommand parent)
		{
			if (parent == null)
				return bar.Type == CommandBarType.PopupMenu;
			return bar.Type == CommandBarType.MenuBar && bar.CommandName == parent.Name && bar.CommandGroup == parent.Group;
		}

		#endregion

		#region Popups and updating

		private static bool IsPopup(ICommandBar bar)
		{
			return bar.Type == CommandBarType.PopupMenu || bar.Type == CommandBarType.PopupList;
		}

		protected internal virtual void HidePopup()
		{
			foreach (ICommandBar bar in InnerList.ToArray())
			{
				IInternalCommandBar internalBar = bar as IInternalCommandBar;
				if (internalBar != null && IsPopup(bar) && bar.Visible)
				{
					PopupControl popup = internalBar.NativeItem as PopupControl;
					if (popup != null)
						popup.HidePopup();
				}
			}
			popupMenuVisible = false;
		}

		// True while a menu, a popup or an editor of a bar has the keyboard.
		public bool IsBarControlActive()
		{
			if (popupMenuVisible || (barManager != null && barManager.ActiveEditItemLink != null))
				return true;
			foreach (ICommandBar bar in InnerList)
				if (IsPopup(bar) && bar.Visible)
					return true;
			return false;
		}

		protected IEnumerable EnumerateCommandBarControls(IInternalCommandBar commandBar)
		{
			return commandBar.Controls;
		}

		protected virtual IEnumerable EnumerateControls(IInternalCommandBar commandBar)
		{
			return EnumerateCommandBarControls(commandBar);
		}

		// Refreshes the controls of the visible toolbars and of the main menu; the other menus and
		// the popups refresh their controls when they open, so nothing is done while one is open.
		public virtual void UpdateControls()
		{
			if (popupMenuVisible)
				return;
			for (int i = Count - 1; i >= 0; i--)
			{
				IInternalCommandBar bar = InnerList[i] as IInternalCommandBar;
				if (bar == null || !(bar.Type == CommandBarType.ToolBar || (bar.Type == CommandBarType.MenuBar && bar.ParentName == null)) || !bar.Visible)
					continue;
				foreach (object item in EnumerateControls(bar))
				{
					IInternalBarControl control = item as IInternalBarControl;
					if (control == null || !control.IsCreated)
						continue;
					bar.UpdateCommand(control);
					control.UpdateState(false);
				}
			}
		}

		public virtual void Unload()
		{
			HidePopup();
			DiscardLoadedData();
		}

		#endregion

		#region ICacheable

		public void DiscardLoadedData()
		{
			InnerList.Clear();
			createdControls.Clear();
			controlTable.Clear();
			barTable.Clear();
		}

		public void SaveToCache(Stream stream)
		{
			StreamHelper.WriteInt(stream, barTable.Count);
			foreach (BarInfo info in barTable.Values)
			{
				StreamHelper.WriteInt(stream, (int)info.Type);
				StreamHelper.WriteString(stream, info.Name);
				StreamHelper.WriteString(stream, info.DisplayName);
				StreamHelper.WriteString(stream, info.ParentName);
				StreamHelper.WriteInt(stream, info.Position);
				StreamHelper.WriteBool(stream, info.DefaultVisible);
				StreamHelper.WriteString(stream, info.CommandName);
				StreamHelper.WriteString(stream, info.CommandGroup);
				StreamHelper.WriteGuid(stream, info.Id);
			}
			StreamHelper.WriteInt(stream, controlTable.Count);
			foreach (CommandControlInfo info in controlTable)
			{
				StreamHelper.WriteInt(stream, (int)info.Type);
				StreamHelper.WriteString(stream, info.CommandName);
				StreamHelper.WriteString(stream, info.CommandGroup);
				StreamHelper.WriteString(stream, info.CommandBarName);
				StreamHelper.WriteInt(stream, info.Position);
				StreamHelper.WriteString(stream, info.AttachedCommandBar);
				StreamHelper.WriteInt(stream, info.Width);
				StreamHelper.WriteBool(stream, info.ShowCaption);
			}
		}

		// Declares the cached bars and controls again, which builds them on this service's bar
		// manager; the read order matches SaveToCache.
		public void LoadFromCache(Stream stream)
		{
			DiscardLoadedData();
			for (int count = StreamHelper.ReadInt(stream); count > 0; count--)
			{
				CommandBarType type = (CommandBarType)StreamHelper.ReadInt(stream);
				string name = StreamHelper.ReadString(stream);
				string displayName = StreamHelper.ReadString(stream);
				string parentName = StreamHelper.ReadString(stream);
				int position = StreamHelper.ReadInt(stream);
				bool defaultVisible = StreamHelper.ReadBool(stream);
				string commandName = StreamHelper.ReadString(stream);
				string commandGroup = StreamHelper.ReadString(stream);
				AddCommandBar(type, name, displayName, parentName, position, defaultVisible, commandName, commandGroup, StreamHelper.ReadGuid(stream));
			}
			for (int count = StreamHelper.ReadInt(stream); count > 0; count--)
			{
				CommandBarControlType type = (CommandBarControlType)StreamHelper.ReadInt(stream);
				string commandName = StreamHelper.ReadString(stream);
				string commandGroup = StreamHelper.ReadString(stream);
				string barName = StreamHelper.ReadString(stream);
				int position = StreamHelper.ReadInt(stream);
				string attachedBar = StreamHelper.ReadString(stream);
				CommandControlInfo info = new CommandControlInfo(type, commandName, commandGroup, barName, position, attachedBar,
					StreamHelper.ReadInt(stream), StreamHelper.ReadBool(stream));
				controlTable.Add(info);
				BuildControl(info);
			}
		}

		#endregion
	}
}
