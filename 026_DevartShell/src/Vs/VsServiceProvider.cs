using System;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio;
using Devart.Shell;
using System.Runtime.InteropServices;

namespace Devart.Shell.Vs
{
  /// <summary>
  /// Only one provider field is set, depending on the constructor used. OLE lookups return null
  /// when built from a System.IServiceProvider.
  /// </summary>
  public class VsServiceProvider : IVsServiceProvider {
    /// <summary>
    /// Services are requested as IUnknown, and the runtime wrapper is built from that pointer.
    /// </summary>
    private static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");
    private Microsoft.VisualStudio.OLE.Interop.IServiceProvider oleProvider = null;
    private System.IServiceProvider sysProvider = null;
    /// <summary>
    /// Initializes a new instance of the <see cref="VsServiceProvider"/> class.
    /// </summary>
    /// <param name="provider">The provider.</param>
    public VsServiceProvider(Microsoft.VisualStudio.OLE.Interop.IServiceProvider provider)
      : base() {
      this.oleProvider = provider;
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="VsServiceProvider"/> class.
    /// </summary>
    /// <param name="provider">The provider.</param>
    public VsServiceProvider(System.IServiceProvider provider) {
      this.sysProvider = provider;
    }
    /// <summary>
    /// Gets the service.
    /// </summary>
    /// <param name="provider">The provider.</param>
    /// <param name="serviceId">The service id.</param>
    /// <returns>Specified service or null</returns>
    public static object GetService(object provider, Guid serviceId) {
      Microsoft.VisualStudio.OLE.Interop.IServiceProvider oleProvider = provider as Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
      if (oleProvider == null)
        return null;
      IntPtr obj = IntPtr.Zero;
      Guid iid = IID_IUnknown;
      int hres = oleProvider.QueryService(ref serviceId, ref iid, out obj);
      // A failing HRESULT and a null pointer both yield null, never an exception.
      if (hres < 0 || obj == IntPtr.Zero)
        return null;
      object result = Marshal.GetObjectForIUnknown(obj);
      // The wrapper keeps its own reference, so the one from QueryService is released.
      Marshal.Release(obj);
      return result;
    }
    /// <summary>
    /// Gets the service.
    /// </summary>
    /// <param name="provider">The provider.</param>
    /// <param name="serviceType">Type of the service.</param>
    /// <returns>Specified service or null</returns>
    public static object GetService(object provider, Type serviceType) {
      // Returns null for null arguments instead of throwing. The managed lookup is tried first; if
      // it yields null, QueryService is tried by the type's GUID.
      if (provider == null || serviceType == null)
        return null;

      object result = null;
      System.IServiceProvider sysProvider = provider as System.IServiceProvider;
      if (sysProvider != null)
        result = sysProvider.GetService(serviceType);
      if (result == null)
        result = GetService(provider, serviceType.GUID);
      return result;
    }
    /// <summary>
    /// Gets the service.
    /// </summary>
    /// <param name="serviceId">The service id.</param>
    /// <returns>Specified service or null</returns>
    public object GetService(Guid serviceId) {
      if (oleProvider == null)
        return null;
      IntPtr obj = IntPtr.Zero;
      Guid iid = IID_IUnknown;
      int hres = oleProvider.QueryService(ref serviceId, ref iid, out obj);
      if (hres < 0 || obj == IntPtr.Zero)
        return null;
      object result = Marshal.GetObjectForIUnknown(obj);
      Marshal.Release(obj);
      return result;
    }
    /// <summary>
    /// Gets the service.
    /// </summary>
    /// <param name="serviceType">Type of the service.</param>
    /// <returns>Specified service or null</returns>
    public object GetService(Type serviceType) {
      // Unlike the static overload, a null type throws here.
      if (serviceType == null)
        throw new ArgumentException("'serviceType' cannot be null.");
      object result = (sysProvider == null)
        ? null : sysProvider.GetService(serviceType);
      // This fallback always returns null when the instance was built from a
      // System.IServiceProvider.
      return result ?? this.GetService(serviceType.GUID);
    }
    /// <summary>
    /// Queries the service.
    /// </summary>
    /// <param name="guidService">The unique identifier service.</param>
    /// <param name="riid">The riid.</param>
    /// <param name="ppvObject">The requested interface pointer.</param>
    public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject) {
      if (oleProvider != null)
        return oleProvider.QueryService(ref guidService, ref riid, out ppvObject);
      // Without an OLE provider the out pointer is cleared and E_UNEXPECTED is returned.
      ppvObject = IntPtr.Zero;
      return VSConstants.E_UNEXPECTED;
    }
  }
}
