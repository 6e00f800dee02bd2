using System;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Devart.Shell;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Devart.Shell.Vs {
  /// <summary>
  /// Provides the basic functionality for VS packages.
  /// </summary>
  /// <remarks>
  /// Helper methods in this class are for internal library use only, do not use them directly!
  /// </remarks>
  public class VsHelper {
    /// <summary>
    /// Retrieves tool solution explorer window
    /// </summary>
    /// <returns>The solution explorer</returns>
    public static IVsUIHierarchyWindow GetSolutionExplorer(IServiceProvider sp) {
      // Returns null when no frame is found or the frame reports no document view. An exception from
      // FindToolWindow or GetProperty still propagates after the finally block.
      object windowFrameObj = null;
      IVsWindowFrame windowFrame = null;
      IVsUIHierarchyWindow retval = null;
      IVsUIShell shellService = sp.GetService(typeof(SVsUIShell)) as IVsUIShell;
      // ToolWindows.ProjectManager is the GUID used to locate Solution Explorer.
      Guid solutionExplorer = ToolWindows.ProjectManager;
      try {
        shellService.FindToolWindow(0, ref solutionExplorer, out windowFrame);
        if (windowFrame != null)
          windowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out windowFrameObj);
      }
      finally {
        if (windowFrameObj != null) {
          IVsWindowPane windowPane = (IVsWindowPane)windowFrameObj;
          retval = (IVsUIHierarchyWindow)windowPane;
        }
      }
      return retval;
    }
    /// <summary>
    /// Gets information about the text buffer that is associated with a view.
    /// </summary>
    /// <param name="ivsUserData">IVsUserData interface</param>
    /// <returns>The specified value.</returns>    
    public static object GetUserData(object ivsUserData, Guid propId) {
      // Returns null both for an object without IVsUserData and for any HRESULT other than S_OK. A
      // null result therefore cannot tell a missing property from a failed call.
      if(!(ivsUserData is IVsUserData))
        return null;
      object result;
      int hres = ((IVsUserData)ivsUserData).GetData(ref propId, out result);
      if(hres != VSConstants.S_OK)
        return null;
      return result;
    }
    /// <summary>
    /// Gets information about the text buffer that is associated with a view.
    /// </summary>
    /// <param name="propId">A value that specifies the property for which the value is to be set.</param>
    /// <param name="data">The value to which the specified property should be set.</param>
    public static void SetUserData(object ivsUserData, Guid propId, object data) {
      // Failures are ignored; the caller gets no signal that the value was not set.
      if(!(ivsUserData is IVsUserData))
        return;
      int hres = ((IVsUserData)ivsUserData).SetData(ref propId, data);
      if(hres != VSConstants.S_OK) {
        // Nothing to do.
      }
    }
    public static T CreateInstance<T>(Guid clsid) {
      IVsServiceProvider sp = (IVsServiceProvider)ServiceManager.Globals[Constants.ServiceProvider];
      IntPtr instancePointer = IntPtr.Zero;
      ILocalRegistry3 localRegistry = sp.GetService(typeof(SLocalRegistry)) as ILocalRegistry3;
      Type itemType = typeof(T);
      // The requested interface is T's GUID. For object this is replaced with IUnknown, since
      // object's type GUID is not a COM interface identifier.
      Guid iid = itemType.GUID;
      if(itemType == typeof(object))
        iid = VSConstants.IID_IUnknown;
      int hres = localRegistry.CreateInstance(clsid, null, ref iid, (uint)Microsoft.VisualStudio.OLE.Interop.CLSCTX.CLSCTX_INPROC_SERVER, out instancePointer);
      // A failing HRESULT is raised as a managed exception rather than returned.
      if(hres < 0)
        Marshal.ThrowExceptionForHR(hres);
      T typedResult = (T)Marshal.GetTypedObjectForIUnknown(instancePointer, itemType);
      // The runtime wrapper holds its own reference, so the pointer returned by CreateInstance is
      // released to keep the count balanced.
      Marshal.Release(instancePointer);
      return typedResult;
    }
  }
}
