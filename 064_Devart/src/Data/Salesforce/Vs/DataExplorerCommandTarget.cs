/*
 * Intercepts the Refresh command in the Visual Studio Data Explorer tool window and records which
 * connections of one provider are being refreshed. Register installs the object as a priority
 * command target and fetches the shell command dispatcher to forward to. On Exec for either
 * refresh command id, the selected node of the open Data Explorer window is examined. When it is a
 * connection whose Provider equals DataExplorerClsId, its encrypted connection string is added to
 * a static set before the command is forwarded. Other code claims each recorded string through
 * RemovePendingConnectionString, and Dispose unregisters the target.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Data.Services;
using Microsoft.VisualStudio.OLE.Interop;
using Constants = Microsoft.VisualStudio.OLE.Interop.Constants;

namespace Devart.Data.Salesforce.Vs
{
  internal sealed class DataExplorerCommandTarget : IOleCommandTarget, IDisposable
  {
    /// <summary>
    /// Selected connections are recorded only when their Provider equals this id.
    /// </summary>
    private static readonly Guid DataExplorerClsId = new Guid(@"{d05c8a01-a666-4d23-8850-88f8e926e1dc}");
    private static readonly Guid VsDataExplorerToolWindowGuid = new Guid(@"{74946827-37a0-11d2-a273-00c04f8ef4ff}");

    /// <summary>
    /// Refresh is recognized under two command sets, each paired with its own command id;
    /// executingCommand accepts either pair.
    /// </summary>
    private static readonly Guid CommandSetGuid2k = new Guid(@"501822E1-B5AF-11d0-B4DC-00A0C91506EF");
    private const uint refreshCommandId2k = 12309;

    private static readonly Guid CommandSetGuid7 = new Guid(@"{74d21311-2aee-11d1-8bfb-00a0c90f26f7}");
    private const uint refreshCommandId7 = 12292;

    /// <summary>
    /// Static, so pending strings are shared by all instances; being a set, refreshing the same
    /// connection twice before removal leaves one entry.
    /// </summary>
    private static HashSet<string> connStrings = new HashSet<string>();

    /// <summary>
    /// Starts at zero, receives the registration cookie from RegisterPriorityCommandTarget, and is
    /// handed back on unregister in Dispose.
    /// </summary>
    private uint cookie;

    private System.IServiceProvider provider;
    private IVsRegisterPriorityCommandTarget priorityCT;
    private IOleCommandTarget nextCommandTarget;
    /// <summary>
    /// Set while the command is forwarded, so if the dispatcher routes the same refresh back here,
    /// Exec reports it unsupported instead of recursing.
    /// </summary>
    private bool isExecuting;

    internal DataExplorerCommandTarget(System.IServiceProvider provider)
    {
      this.provider = provider;
    }

    internal void Register()
    {
      priorityCT = provider.GetService(typeof(IVsRegisterPriorityCommandTarget)) as IVsRegisterPriorityCommandTarget;

      if (priorityCT != null)
      {
        priorityCT.RegisterPriorityCommandTarget(cookie, this, out cookie);
        // The dispatcher is fetched only after a successful registration lookup; if priorityCT is
        // null, nextCommandTarget stays null.
        nextCommandTarget = GetService<IOleCommandTarget>(VSConstants.SID_SUIHostCommandDispatcher, provider);
      }
    }

    /// <summary>
    /// Returns true and removes the string if it was pending, false otherwise, so each recorded
    /// refresh can be claimed once.
    /// </summary>
    internal static bool RemovePendingConnectionString(string connString)
    {
      if (connStrings.Contains(connString))
      {
        connStrings.Remove(connString);
        return true;
      }
      else
      {
        return false;
      }
    }

    public int Exec(ref Guid guidCmdGr, uint cmdId, uint op, IntPtr pIn, IntPtr pOut)
    {
      if (!isExecuting && executingCommand(guidCmdGr, cmdId))
      {
        IVsUIShell shell = GetService<IVsUIShell>(typeof(SVsUIShell).GUID, provider);
        if (shell != null)
        {
          IVsWindowFrame frame;
          Guid prevGuid = VsDataExplorerToolWindowGuid;
          if (shell.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fFindFirst, ref prevGuid, out frame) == VSConstants.S_OK)
          {
            object docView = null;
            if (frame.GetProperty(-3001, out docView) == VSConstants.S_OK)
            {
              IVsUIHierarchyWindow hierWnd = (IVsUIHierarchyWindow)docView;
              var dataConnection = getSelectedConnection(hierWnd);

              if (dataConnection != null && dataConnection.Provider == DataExplorerClsId)
              {
                // Recorded before forwarding, so the string is already pending while the refresh
                // itself runs.
                connStrings.Add(dataConnection.EncryptedConnectionString);
                isExecuting = true;
                try
                {
                  return nextCommandTarget.Exec(ref guidCmdGr, cmdId, op, pIn, pOut);
                }
                finally
                {
                  isExecuting = false;
                }
              }
            }
          }
        }
      }

      // Commands other than a matching refresh on a matching connection are reported as not
      // supported.
      return (int)Constants.OLECMDERR_E_NOTSUPPORTED;
    }

    public int QueryStatus(ref Guid guidCmdGr, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
    {
      // Only prgCmds[0] is inspected; a refresh command there is reported as supported and
      // enabled.
      if (executingCommand(guidCmdGr, prgCmds[0].cmdID))
      {
        prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_ENABLED);
        return VSConstants.S_OK;
      }
      else
      {
        return (int)Constants.OLECMDERR_E_UNKNOWNGROUP;
      }
    }

    public void Dispose()
    {
      // A second Dispose skips unregistering because priorityCT was set to null the first time.
      if (priorityCT != null)
      {
        priorityCT.UnregisterPriorityCommandTarget(cookie);
        priorityCT = null;
      }
      nextCommandTarget = null;
      provider = null;
    }

    private bool executingCommand(Guid guidCmdGr, uint cmdId)
    {
      return (guidCmdGr == CommandSetGuid2k && cmdId == refreshCommandId2k) ||
             (guidCmdGr == CommandSetGuid7 && cmdId == refreshCommandId7);
    }

    /// <summary>
    /// Returns null for an empty selection, a node that is not an IVsDataExplorerConnection, or any
    /// exception raised while reading the selection.
    /// </summary>
    private IVsDataExplorerConnection getSelectedConnection(IVsUIHierarchyWindow hierWnd)
    {
      try
      {
        IntPtr pHier;
        uint id;
        IVsMultiItemSelect ims = null;
        hierWnd.GetCurrentSelection(out pHier, out id, out ims);
        if (pHier != IntPtr.Zero)
        {
          try
          {
            return Marshal.GetObjectForIUnknown(pHier) as IVsDataExplorerConnection;
          }
          finally
          {
            // The runtime wrapper holds its own reference, so the raw pointer returned by
            // GetCurrentSelection is released here.
            Marshal.Release(pHier);
          }
        }
      }
      catch
      {
      }
      return null;
    }

    private static A GetService<A>(Guid serviceId, System.IServiceProvider provider)
    {
      // Gets the OLE service provider from the managed one and queries it by Guid; the cast throws
      // if the object found does not implement A.
      return (A)GetService(provider.GetService(typeof(Microsoft.VisualStudio.OLE.Interop.IServiceProvider)) as Microsoft.VisualStudio.OLE.Interop.IServiceProvider, serviceId, false);
    }

    private static object GetService(Microsoft.VisualStudio.OLE.Interop.IServiceProvider provider, Guid serviceId, bool isUnique)
    {
      Guid iIDUnknown = VSConstants.IID_IUnknown;
      IntPtr ppvObject = IntPtr.Zero;
      // IUnknown is requested; a non-negative HRESULT means success, and a zero pointer still
      // leads to null.
      if (provider.QueryService(ref serviceId, ref iIDUnknown, out ppvObject) >= 0)
      {
        if (ppvObject != IntPtr.Zero)
        {
          try
          {
            if (isUnique)
            {
              // GetUniqueObjectForIUnknown returns a wrapper not shared with other callers, while
              // GetObjectForIUnknown may reuse a cached one.
              return Marshal.GetUniqueObjectForIUnknown(ppvObject);
            }
            else
            {
              return Marshal.GetObjectForIUnknown(ppvObject);
            }
          }
          finally
          {
            if (ppvObject != IntPtr.Zero)
            {
              Marshal.Release(ppvObject);
            }
          }
        }
      }
      return null;
    }
  }
}
