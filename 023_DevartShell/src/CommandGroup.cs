/*
 * Groups one module's commands under a name, keyed by command name in a hashtable that is created
 * on first use. Disposing the group disposes each stored command and empties the table.
 */
using System;
using System.Collections;

namespace Devart.Shell
{
  internal sealed class CommandGroup : IDisposable
  {
    private string name;
    private Guid moduleId;
    private Hashtable commands;

    public CommandGroup(string name, Guid moduleId)
    {
      this.name = name;
      this.moduleId = moduleId;
    }

    public string Name
    {
      get { return name; }
    }

    public Guid ModuleId
    {
      get { return moduleId; }
    }

    public Hashtable Commands
    {
      get
      {
        if (commands == null)
          commands = new Hashtable();
        return commands;
      }
    }

    public void AddCommand(ICommand command)
    {
      // Hashtable.Add throws on a duplicate or null name, so each name can be added only once per
      // group.
      this.Commands.Add(command.Name, command);
    }

    public ICommand FindCommand(string commandName)
    {
      // Returns null when no command has that name.
      return this.Commands[commandName] as ICommand;
    }

    #region IDisposable Members

    public void Dispose()
    {
      if (this.commands != null)
      {
        // The loop casts each value to Command, so every command added must be a Command instance.
        foreach (Command command in this.commands.Values)
          command.Dispose();
        this.commands.Clear();
      }
    }

    #endregion
  }
}
