/*
 * Keeps named command groups, each tied to a module id, creates and removes commands in them, and
 * routes update and invoke requests through an ordered chain of command targets.
 * GetCommandTargetChain builds that chain from the registered filters, the active dialog, tool
 * window or document, and the module that owns the group. UpdateCommand asks each target in turn
 * until one returns Complete. InvokeCommand runs an update first, trimming the chain, then invokes
 * the targets that remain. LoadFromCache and SaveToCache read and write the groups and their
 * commands in one fixed binary layout.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using Devart.Shell.Utils;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

namespace Devart.Shell
{
  internal class CommandService : ICommandService, ICommandTarget, ICacheable, IFilterCommands
  {
    /// <summary>
    /// Pairs a command target with the role it had when the chain was built; UpdateCommand reads
    /// the role to decide whether document targets are skipped.
    /// </summary>
    internal struct CommandTargetListEntry
    {
      public ICommandTarget Instance;
      public CommandTargetType Type;

      public CommandTargetListEntry(ICommandTarget instance, CommandTargetType type)
      {
        this.Instance = instance;
        this.Type = type;
      }    
    }

    /// <summary>
    /// ActiveDocument is given only to the document and view targets added behind an active tool
    /// window; targets of an active document window get ActiveWindow.
    /// </summary>
    internal enum CommandTargetType
    {
      ActiveWindow,
      ActiveDocument,
      Module,
      Filter
    }
    
    // list to avoid regeneration in GetCommandTargetChain
    static List<CommandTargetListEntry> commandTargetList = new List<CommandTargetListEntry>(5);

    /// <summary>
    /// Maps a group name to its CommandGroup; every lookup by group name in this class goes through
    /// this table.
    /// </summary>
    private Hashtable commandGroups = new Hashtable();
    /// <summary>
    /// Filters added through IFilterCommands are put at the front of every chain
    /// GetCommandTargetChain builds.
    /// </summary>
    private IList<ICommandTarget> commandFilters = new List<ICommandTarget>(2);

    public CommandService()
    {
    }

    /// <summary>
    /// Flattens the commands of all groups into a new list; the order follows Hashtable
    /// enumeration, which is not defined.
    /// </summary>
    internal IList<ICommand> GetCommandList()
    {
      List<ICommand> result = new List<ICommand>();
      foreach (CommandGroup commandGroup in this.commandGroups.Values)
      {
        foreach (Command command in commandGroup.Commands.Values)
          result.Add(command);
      }
      return result;
    }

    /// <summary>
    /// Returns the group's module as a command target, or null for an unknown group or a module
    /// that is not an ICommandTarget. A module that is not loaded yet is loaded only when
    /// loadModule is true, so updates, which pass false, never force a load, while invokes, which
    /// pass true, do.
    /// </summary>
    protected ICommandTarget GetTargetByGroup(string commandGroup, bool loadModule)
    {
      ICommandTarget result = null;
      CommandGroup group = this.commandGroups[commandGroup] as CommandGroup;
      if (group != null)
      {
        IModule module = null;
        if (ServiceManager.Modules.IsModuleLoaded(group.ModuleId) || loadModule)
          module = ServiceManager.Modules.LoadModule(group.ModuleId);
        result = module as ICommandTarget;
      }
      
      return result;
    }

    /// <summary>
    /// Builds the chain in this order: filters, newest first, then the window-level targets, then
    /// the owning module last. The result is the shared static list, so the next call overwrites
    /// it.
    /// </summary>
    internal IList<CommandTargetListEntry> GetCommandTargetChain(string commandGroup, bool loadModule)
    {
      // The static list is reused across calls and instances, so each call starts by emptying it.
      commandTargetList.Clear();

      // command filters
      for (int i = 0; i < commandFilters.Count; i++)
        commandTargetList.Add(new CommandTargetListEntry(commandFilters[i], CommandTargetType.Filter));

      ICommandTarget target;
      IWin32Window dialogOwner = ServiceManager.Windows.DialogOwner;
      // While a dialog other than the main window owns input, only that dialog is asked, and tool
      // or document windows are left out.
      if (dialogOwner.Handle != ServiceManager.MainWindow.Handle)
      {
        target = dialogOwner as ICommandTarget;
        if (target != null)
          commandTargetList.Add(new CommandTargetListEntry(target, CommandTargetType.ActiveWindow));
      }
      else
      {
        IWindow activeWindow = ServiceManager.Windows.ActiveWindow;
        IToolWindow toolWindow = activeWindow as IToolWindow;
        if (toolWindow != null)
        {
          if (toolWindow.IsControlCreated)
          {
            target = toolWindow.HostedControl as ICommandTarget;
            if (target != null)
              commandTargetList.Add(new CommandTargetListEntry(target, CommandTargetType.ActiveWindow));
            // For the "Standard" group the active document behind a tool window is not added; for
            // any other group its document and its active view control follow the tool window's
            // control.
            if (commandGroup != "Standard")
            {
              IDocumentWindow activeDocumentWindow = ServiceManager.Windows.ActiveDocumentWindow as IDocumentWindow;
              if (activeDocumentWindow != null)
              {
                target = activeDocumentWindow.Document as ICommandTarget;
                if (target != null)
                  commandTargetList.Add(new CommandTargetListEntry(target, CommandTargetType.ActiveDocument));
                IDocumentView activeView = activeDocumentWindow.ActiveView;
                if (activeView != null)
                {
                  target = activeView.Control as ICommandTarget;
                  if (target != null)
                    commandTargetList.Add(new CommandTargetListEntry(target, CommandTargetType.ActiveDocument));
                }
              }
            }
          }
        }
        else
        {
          // With a document window active, its document and then its view control are added, both
          // marked ActiveWindow.
          IDocumentWindow documentWindow = activeWindow as IDocumentWindow;
          if (documentWindow != null)
          {
            target = documentWindow.Document as ICommandTarget;
            if (target != null)
                commandTargetList.Add(new CommandTargetListEntry(target, CommandTargetType.ActiveWindow));
            IDocumentView activeView = documentWindow.ActiveView;
            if (activeView != null)
            {
              target = activeView.Control as ICommandTarget;
              if (target != null)
                commandTargetList.Add(new CommandTargetListEntry(target, CommandTargetType.ActiveWindow));
            }
          }
        }
      }

      // The module goes last, so it is asked only when no earlier target returned Complete.
      target = GetTargetByGroup(commandGroup, loadModule);
      if (target != null)
        commandTargetList.Add(new CommandTargetListEntry(target, CommandTargetType.Module));

      return commandTargetList;
    }


    public string ShortcutContext
    {
      get { return String.Empty; }
    }

    /// <summary>
    /// Throws MessageException for an unknown group or a name already in the group. The IsList flag
    /// makes the new command a ListCommand instead of a plain Command.
    /// </summary>
    public ICommand AddCommand(string commandName, string commandGroup, string category, string displayText, string toolTipText, int imageId, CommandBehaviour behavior)
    {
      CommandGroup group = this.commandGroups[commandGroup] as CommandGroup;
      if (group == null)
        throw new MessageException(String.Format(CultureInfo.CurrentCulture, "Unknown command group \"{0}\"", commandGroup));
      if (group.FindCommand(commandName) != null)
        throw new MessageException(String.Format(CultureInfo.CurrentCulture, "Command group \"{0}\" already contains command \"{1}\"", commandGroup, commandName));
      Command result;
      if ((behavior & CommandBehaviour.IsList) != 0)
        result = new ListCommand(commandName, commandGroup, category, displayText, toolTipText, imageId, behavior);
      else
        result = new Command(commandName, commandGroup, category, displayText, toolTipText, imageId, behavior);
      group.AddCommand(result);
      return result;
    }
    /// <summary>
    /// Returns false for null, an unknown group, or when the group holds a different instance under
    /// the same name; only the exact registered object is removed.
    /// </summary>
    public bool RemoveCommand(ICommand command)
    {
      if (command == null)
        return false;

      CommandGroup group = this.commandGroups[command.Group] as CommandGroup;
      if (group == null)
        return false;

      if (group.Commands[command.Name] != command)
        return false;

      group.Commands.Remove(command.Name);
      return true;
    }
    /// <summary>
    /// Handlers are not registered here, and every call throws InvalidOperationException.
    /// </summary>
    public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
    {
      throw new InvalidOperationException();
    }

    /// <summary>
    /// Returns Error for an unknown group and NotSupported for an unknown command name.
    /// </summary>
    public CommandStatus InvokeCommand(string commandName, string commandGroup, object instance)
    {
      CommandGroup group = this.commandGroups[commandGroup] as CommandGroup;
      if (group == null)
        return CommandStatus.Error;

      ICommand cmd = group.FindCommand(commandName);
      if (cmd != null)
        return InvokeCommand(cmd, instance);
      else
        return CommandStatus.NotSupported;
    }

    /// <summary>
    /// The caller's targets are copied into a new list as Filter entries, so the trimming during
    /// update never touches the caller's collection and no document target is skipped.
    /// </summary>
    public CommandStatus InvokeCommand(ICommand command, object instance, IEnumerable<ICommandTarget> commandTargetChain)
    {
      if (command == null)
        return CommandStatus.Error;

      if (commandTargetChain == null)
        throw new ArgumentNullException("commandTargetChain");

      IList<CommandTargetListEntry> commandTargetListEntryList = new List<CommandTargetListEntry>();

      foreach (ICommandTarget commandTarget in commandTargetChain)
        commandTargetListEntryList.Add(new CommandTargetListEntry(commandTarget, CommandTargetType.Filter));

      return InvokeCommand(command, instance, commandTargetListEntryList);
    }

    /// <summary>
    /// Builds the chain with loadModule true, so the owning module is loaded if needed before the
    /// command is run.
    /// </summary>
    public CommandStatus InvokeCommand(ICommand command, object instance)
    {
      if (command == null)
        return CommandStatus.Error;
      IList<CommandTargetListEntry> commandTargetList = GetCommandTargetChain(command.Group, true);
      return InvokeCommand(command, instance, commandTargetList);
    }

    /// <summary>
    /// A non-list command is updated first with removal on, so targets that did not complete the
    /// update drop out. Example: chain [filter F, window W, module M]; F returns NotSupported and
    /// is removed, W returns Complete, and the chain becomes [W, M], so W is invoked first.
    /// </summary>
    internal CommandStatus InvokeCommand(ICommand command, object instance, IList<CommandTargetListEntry> commandTargetChain)
    {
      CommandStatus state = CommandStatus.Error;

      // List commands skip the update and are always enabled here.
      if ((command.Behaviour & CommandBehaviour.IsList) == 0)
        state = UpdateCommand(command, instance, commandTargetChain, true);
      else
        command.Enabled = true;

      // When the update left the command disabled, no target is invoked and the update's status is
      // returned. Otherwise the loop stops at the first Complete, or returns the last target's
      // status.
      if (command.Enabled)
        for (int i = 0; i < commandTargetChain.Count; i++)
        {
          state = commandTargetChain[i].Instance.InvokeCommand(command, instance);
          if (state == CommandStatus.Complete)
            break;
        }

      return state;
    }

    public CommandStatus UpdateCommand(string commandName, string commandGroup, object instance)
    {
      return UpdateCommand(FindCommand(commandName, commandGroup), instance);
    }

    /// <summary>
    /// Updating builds the chain with loadModule false, so a module that is not loaded is left out.
    /// </summary>
    public CommandStatus UpdateCommand(ICommand command, object instance)
    {
      CommandStatus result = CommandStatus.NotSupported;
      if (command != null)
        return UpdateCommand(command, instance, GetCommandTargetChain(command.Group, false), false);
      return result;
    }

    public CommandStatus UpdateCommand(ICommand command, object instance, IEnumerable<ICommandTarget> commandTargetChain)
    {
      if (command == null)
        return CommandStatus.Error;

      if (commandTargetChain == null)
        throw new ArgumentNullException("commandTargetChain");

      IList<CommandTargetListEntry> commandTargetListEntryList = new List<CommandTargetListEntry>();

      foreach (ICommandTarget commandTarget in commandTargetChain)
        commandTargetListEntryList.Add(new CommandTargetListEntry(commandTarget, CommandTargetType.Filter));

      return UpdateCommand(command, instance, commandTargetListEntryList, false);
    }

    /// <summary>
    /// Resets the command to its flag defaults, then asks each target until one returns Complete,
    /// returning the last status, or NotSupported for an empty chain. With removal off, once an
    /// ActiveWindow target answers without Complete or Error, later ActiveDocument entries are
    /// skipped. With removal on that flag is never set.
    /// </summary>
    internal CommandStatus UpdateCommand(ICommand command, object instance, IList<CommandTargetListEntry> commandTargetChain, bool removeUnhandledCommandTargets)
    {
      // Enabled and Visible come from the Disable and Hide flags first, so a target that leaves
      // them alone keeps these defaults.
      command.Enabled = (command.Behaviour & CommandBehaviour.Disable) == 0;
      command.Visible = (command.Behaviour & CommandBehaviour.Hide) == 0;

      // ResetText restores the default tooltip, and the default text only for non-list commands.
      if ((command.Behaviour & CommandBehaviour.ResetText) != 0)
      {
        Command cmd = command as Command;
        if (cmd != null)
        {
          if ((cmd.Behaviour & CommandBehaviour.IsList) == 0)
            cmd.Text = cmd.DefaultText;
          cmd.ToolTip = cmd.DefaultToolTip;
        }
      }

      bool ignoreDocActTargets = false;
      CommandStatus result = CommandStatus.NotSupported;
      for (int i = 0; i < commandTargetChain.Count; i++)
      {
        if (ignoreDocActTargets && commandTargetChain[i].Type == CommandTargetType.ActiveDocument)
          continue;

        result = commandTargetChain[i].Instance.UpdateCommand(command, instance);
        if (result == CommandStatus.Complete)
          break;

        // Entries returning Error are always removed, and with removal on every entry that did not
        // return Complete is removed. Decrementing i keeps the next entry from being skipped after
        // RemoveAt.
        if (removeUnhandledCommandTargets || result == CommandStatus.Error)
        {
          commandTargetChain.RemoveAt(i);
          --i;
        }
        else
          ignoreDocActTargets = ignoreDocActTargets || (commandTargetChain[i].Type == CommandTargetType.ActiveWindow);
      }
      return result;
    }

    /// <summary>
    /// Returns null for a null name or group, or an unknown group.
    /// </summary>
    public ICommand FindCommand(string commandName, string commandGroup)
    {
      if (commandGroup == null  ||  commandName == null)
        return null;

      CommandGroup group = this.commandGroups[commandGroup] as CommandGroup;
      if (group != null)
        return group.FindCommand(commandName);
      return null;
    }

    /// <summary>
    /// A name already registered throws MessageException; names are compared by the Hashtable's
    /// default key equality.
    /// </summary>
    public void RegisterCommandGroup(string commandGroup, Guid moduleId)
    {
      if (commandGroups.ContainsKey(commandGroup))
      {
        throw new MessageException(String.Format(CultureInfo.CurrentCulture, "Command group {0} already registered.", commandGroup));
      }
      commandGroups.Add(commandGroup, new CommandGroup(commandGroup, moduleId));
    }

    public void Unload()
    {
      DiscardLoadedData();
    }
    /// <summary>
    /// Disposes every group but leaves them in the table, so Unload alone keeps the disposed groups
    /// registered; LoadFromCache clears the table after calling this.
    /// </summary>
    public void DiscardLoadedData()
    {
      if (commandGroups != null)
      {
        foreach (CommandGroup commandGroup in commandGroups.Values)
          commandGroup.Dispose();
      }
    }

    /// <summary>
    /// Reads the layout SaveToCache writes: a short group count, then per group a name, a Guid and
    /// a short command count. Per command it reads name, text, tooltip, category, an int image id,
    /// int flags and an icon stream. The field order must match SaveToCache exactly.
    /// </summary>
    public void LoadFromCache(Stream stream)
    {
      DiscardLoadedData();
      commandGroups.Clear();

      int lCommandGroupCount = StreamHelper.ReadShort(stream);
      for (int lCommandGroupIndex = 0; lCommandGroupIndex < lCommandGroupCount; lCommandGroupIndex++)
      {
        string lName = StreamHelper.ReadString(stream);
        Guid lModuleId = StreamHelper.ReadGuid(stream);
        RegisterCommandGroup(lName, lModuleId);
        int lCommandCount = StreamHelper.ReadShort(stream);
        for (int lCommandIndex = 0; lCommandIndex < lCommandCount; lCommandIndex++)
        {
          string lCommandName = StreamHelper.ReadString(stream);
          string lCommandDefaultText = StreamHelper.ReadString(stream);
          string lCommandToolTip = StreamHelper.ReadString(stream);
          string lCommandCategory = StreamHelper.ReadString(stream);
          int lCommandImage = StreamHelper.ReadInt(stream);
          CommandBehaviour lCommandFlags = (CommandBehaviour)StreamHelper.ReadInt(stream);
          // Building through AddCommand recreates ListCommand for the IsList flag and throws
          // MessageException on a duplicate name. The saved Text comes back as the default text.
          Command lCommand = (Command)AddCommand(lCommandName, lName, lCommandCategory, lCommandDefaultText, lCommandToolTip, lCommandImage, lCommandFlags);
          lCommand.IconMemoryStream = StreamHelper.ReadStream(stream);
        }
      }
    }

    /// <summary>
    /// Writes the current Text and ToolTip, not the defaults, so values changed by a target are
    /// saved as the defaults that LoadFromCache restores.
    /// </summary>
    public void SaveToCache(Stream stream)
    {
      ICollection lCommandGroupCollection = this.commandGroups.Values;

      StreamHelper.WriteShort(stream, lCommandGroupCollection.Count);

      foreach (CommandGroup lCommandGroup in lCommandGroupCollection)
      {
        StreamHelper.WriteString(stream, lCommandGroup.Name);
        StreamHelper.WriteGuid(stream, lCommandGroup.ModuleId);

        ICollection lCommandCollection = lCommandGroup.Commands.Values;

        StreamHelper.WriteShort(stream, lCommandCollection.Count);

        foreach (Command lCommand in lCommandCollection)
        {
          StreamHelper.WriteString(stream, lCommand.Name);
          StreamHelper.WriteString(stream, lCommand.Text);
          StreamHelper.WriteString(stream, lCommand.ToolTip);
          StreamHelper.WriteString(stream, lCommand.Category);
          StreamHelper.WriteInt(stream, lCommand.ImageId);
          StreamHelper.WriteInt(stream, (int)lCommand.Behaviour);
          StreamHelper.WriteImage(stream, lCommand.Icon);
        }
      }
    }

    #region IFilterCommands Members

    /// <summary>
    /// Inserting at index 0 makes the newest filter the first entry of every chain.
    /// </summary>
    void IFilterCommands.AddCommandsFilter(ICommandTarget target)
    {
      commandFilters.Insert(0, target);
    }

    void IFilterCommands.RemoveCommandsFilter(ICommandTarget target)
    {
      // Only the first matching occurrence is removed.
      commandFilters.Remove(target);
    }

    #endregion
  }
}
