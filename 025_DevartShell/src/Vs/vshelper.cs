/*
 * Static helpers over Visual Studio COM interfaces: they locate Solution Explorer's hierarchy
 * window, read and write IVsUserData properties, and create COM objects through the local registry
 * service.
 */
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using System;
using System.Runtime.InteropServices;

namespace Devart.Shell.Vs
{

  public class VsHelper
  {
    public static IVsUIHierarchyWindow GetSolutionExplorer(System.IServiceProvider sp)
    {
      object pvar = null;
      IVsWindowFrame ppWindow = null;
      IVsUIHierarchyWindow window = null;
      IVsUIShell shell = sp.GetService(typeof(SVsUIShell)) as IVsUIShell;
      Guid rguidPersistenceSlot = ToolWindows.ProjectManager;

      try
      {
        int hr = shell.FindToolWindow(0, ref rguidPersistenceSlot, out ppWindow);
        if (ErrorHandler.Succeeded(hr) && ppWindow != null)
          ppWindow.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out pvar);
      }
      finally
      {
        // The DocView is converted only when one was retrieved; a failed lookup returns null.
        if (pvar != null)
          window = (IVsUIHierarchyWindow)((IVsWindowPane)pvar);
      }
      return window;
    }

    public static object GetUserData(object ivsUserData, Guid propId)
    {
      if (!(ivsUserData is IVsUserData))
        return null;
      object var;
      // Any nonzero result, including success codes such as S_FALSE, is treated as no data.
      if (((IVsUserData)ivsUserData).GetData(ref propId, out var) != 0)
        return null;
      return var;
    }

    public static void SetUserData(object ivsUserData, Guid propId, object data)
    {
      // Objects without IVsUserData are ignored silently.
      if (!(ivsUserData is IVsUserData))
        return;
      ((IVsUserData)ivsUserData).SetData(ref propId, data);
    }

    public static T CreateInstance<T>(Guid clsid)
    {
      // The registry service is reached through the global service provider kept in
      // ServiceManager.Globals.
      ILocalRegistry3 reg = ((System.IServiceProvider)(IVsServiceProvider)ServiceManager.Globals[Constants.ServiceProvider]).GetService(typeof(SLocalRegistry)) as ILocalRegistry3;
      IntPtr ptr;
      Type t = typeof(T);
      Guid interfaceID = t.GUID;
      // typeof(object) has no COM interface GUID of its own, so IUnknown is requested instead.
      if (t == typeof(object))
        interfaceID = VSConstants.IID_IUnknown;
      // The 1U is CLSCTX_INPROC_SERVER, which asks for an in-process server.
      int hr = reg.CreateInstance(clsid, null, ref interfaceID, 1U, out ptr);
      if (hr < 0)
        Marshal.ThrowExceptionForHR(hr);
      T res = (T)Marshal.GetTypedObjectForIUnknown(ptr, t);
      // The typed wrapper holds its own reference, so the one returned by CreateInstance is
      // released.
      Marshal.Release(ptr);
      return res;
    }

  }
}
