/*
 * Adapts an ICommandTarget to the OLE IOleCommandTarget interface. Exec and QueryStatus do no
 * command handling themselves: each passes its raw arguments, plus the wrapped target, to the
 * command service from ServiceManager.Commands.
 */
using Microsoft.VisualStudio.Shell;
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.OLE.Interop;
namespace Devart.Shell.Vs
{
  using Win32      = Devart.Shell.Interop.Win32;
  using HResult    = Interop.HResult;

  /// <summary>
  /// ClassInterfaceType.None gives COM clients no generated class interface, so they reach this
  /// object only through IOleCommandTarget.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  public class CommandTargetBridge: IOleCommandTarget
  {
    private ICommandTarget commandTarget;

    public CommandTargetBridge(ICommandTarget commandTarget)
    {
      this.commandTarget = commandTarget;
    }

    public ICommandTarget CommandTarget
    {
      get { return commandTarget; }
    }

    #region IOleCommandTarget Members

    public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
    {
      // The cast fails with InvalidCastException if the command service does not implement
      // IVsCommandService; the trailing null fills the service's last parameter.
      return ((IVsCommandService)ServiceManager.Commands)
        .Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut, commandTarget, null);
    }

    public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
    {
      return ((IVsCommandService)ServiceManager.Commands)
        .QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText, commandTarget, null);
    }

    #endregion
  }

}
