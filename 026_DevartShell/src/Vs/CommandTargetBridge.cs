using System;
using Microsoft.VisualStudio.OLE.Interop;
using Devart.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs
{
  /// <summary>
  /// Bridges between classes that implement the ICommandTarget and IOleCommandTarget interfaces.
  /// </summary>
  /// <remarks>
  /// Bridge types of classes are for internal library use only, do not use them directly!
  /// </remarks>
  public class CommandTargetBridge : IOleCommandTarget {
    /// <summary>
    /// The bridge holds only the target. Every Exec and QueryStatus call goes to the shared command
    /// service together with this target, which decides the routing.
    /// </summary>
    ICommandTarget commandTarget = null;
    /// <summary>
    /// Constructs the CommandTargetBridge.
    /// </summary>
    /// <param name="commandTarget">The ICommandTarget implementation which commands will be routed through the CommandService.</param>
    public CommandTargetBridge(ICommandTarget commandTarget) {
      this.commandTarget = commandTarget;
    }
    /// <summary>
    /// Gets the command target.
    /// </summary>
    public ICommandTarget CommandTarget {
      get {
        return commandTarget;
      }
    }
    /// <summary>
    /// Executes a specified command or displays help for a command.
    /// </summary>
    public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut) {
      return ((IVsCommandService)ServiceManager.Commands).Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut, commandTarget, null);
    }
    /// <summary>
    /// Determines the editing capabilities of the command target.
    /// </summary>
    public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText) {
      return ((IVsCommandService)ServiceManager.Commands).QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText, commandTarget, null);
    }
  }
}
