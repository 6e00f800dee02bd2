using System;

namespace Devart.Shell.Vs
{
  // The hosted shell's service provider: managed services by type, the IDE's (OLE) services by GUID.
  public interface IVsServiceProvider : System.IServiceProvider, Microsoft.VisualStudio.OLE.Interop.IServiceProvider
  {
    object GetService(Guid serviceId);
  }
}
