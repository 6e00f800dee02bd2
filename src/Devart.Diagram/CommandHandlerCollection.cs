using System;
using System.Collections.Generic;

namespace Devart.Diagram
{
  public class CommandHandlerCollection : List<CommandHandler>
  {
    public CommandHandler[] GetHandlers(Type commandType)
    {
      // Keeps insertion order; the array is empty when no handler supports the type.
      return FindAll(h => h.Supports(commandType)).ToArray();
    }

    public void RemoveAll<T>() where T : Command
    {
      // Removes every handler that supports T, even one that also supports other commands.
      RemoveAll(h => h.Supports(typeof(T)));
    }
  }
}
