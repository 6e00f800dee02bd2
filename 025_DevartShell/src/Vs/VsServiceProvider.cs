/*
 * Resolves Visual Studio services through either a managed System.IServiceProvider or an OLE
 * IServiceProvider, depending on which constructor built the instance. Type-based lookups try the
 * managed provider first, then fall back to a GUID query with the type's GUID. GUID queries ask
 * the OLE provider for IUnknown and wrap the returned pointer as a managed object. The static
 * overloads apply the same steps to any provider object.
 */
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio;
using System;

namespace Devart.Shell.Vs
{

  public class VsServiceProvider : IVsServiceProvider
  {
    /// <summary>
    /// IUnknown's IID is requested so any service object can be returned, whatever interfaces it
    /// has.
    /// </summary>
    private static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");

    public VsServiceProvider(System.IServiceProvider provider)
    {
      this.sysProvider = provider;
    }

    public static object GetService(object provider, Guid serviceId)
    {
      Microsoft.VisualStudio.OLE.Interop.IServiceProvider sp = provider as Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
      if (sp == null)
        return null;

      IntPtr ptr = IntPtr.Zero;
      Guid iid = IID_IUnknown;
      // A negative HRESULT or a null pointer means the service is unavailable, and null is
      // returned.
      if (sp.QueryService(ref serviceId, ref iid, out ptr) < 0 || ptr == IntPtr.Zero)
        return null;

      object service = System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(ptr);
      // GetObjectForIUnknown takes its own reference, so the one added by QueryService is released
      // here.
      System.Runtime.InteropServices.Marshal.Release(ptr);
      return service;
    }

    public VsServiceProvider(Microsoft.VisualStudio.OLE.Interop.IServiceProvider provider)
    {
      this.oleProvider = provider;
    }

    public static object GetService(object provider, Type serviceType)
    {
      // Null arguments return null here, whereas the instance GetService(Type) throws.
      if (provider == null || serviceType == null)
        return null;

      object res = null;
      System.IServiceProvider sp = provider as System.IServiceProvider;
      if (sp != null)
        res = sp.GetService(serviceType);
      if (res == null)
        res = GetService(provider, serviceType.GUID);
      return res;
    }

    #region IVsServiceProvider Members

    public object GetService(Guid serviceId)
    {
      if (oleProvider == null)
        return null;

      IntPtr ptr = IntPtr.Zero;
      Guid iid = IID_IUnknown;
      if (oleProvider.QueryService(ref serviceId, ref iid, out ptr) < 0 || ptr == IntPtr.Zero)
        return null;

      object res = System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(ptr);
      System.Runtime.InteropServices.Marshal.Release(ptr);
      return res;
    }

    public object GetService(Type serviceType)
    {
      if (serviceType == null)
        throw new ArgumentException("'serviceType' cannot be null.");

      // An instance built from an OLE provider has no sysProvider and goes straight to the GUID
      // query; one built from a managed provider has no oleProvider, so that fallback yields null.
      object res = (sysProvider == null) ? null : sysProvider.GetService(serviceType);
      if (res != null)
        return res;
      return GetService(serviceType.GUID);
    }

    #endregion

    #region IServiceProvider Members

    public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
    {
      if (oleProvider != null)
        return oleProvider.QueryService(ref guidService, ref riid, out ppvObject);

      ppvObject = IntPtr.Zero;
      // An instance built only from a managed provider cannot answer OLE queries and reports
      // E_UNEXPECTED.
      return VSConstants.E_UNEXPECTED;
    }

    #endregion

    private Microsoft.VisualStudio.OLE.Interop.IServiceProvider oleProvider;
    private System.IServiceProvider sysProvider;
  }

}
