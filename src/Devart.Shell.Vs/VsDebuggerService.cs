using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs
{
  // The shell's debugger service in the IDE: a debug session is on while the IDE's debugger is not in
  // design mode. (025's script debugger bridge that would run on it is not built, see the csproj.)
  internal sealed class VsDebuggerService : IDebuggerService
  {
    private readonly IVsServiceProvider serviceProvider;

    public VsDebuggerService(IVsServiceProvider serviceProvider)
    {
      this.serviceProvider = serviceProvider;
    }

    public bool HasDebugSession
    {
      get
      {
        IVsDebugger debugger = serviceProvider.GetService(typeof(SVsShellDebugger)) as IVsDebugger;
        DBGMODE[] mode = new DBGMODE[1];
        return debugger != null && debugger.GetMode(mode) == VSConstants.S_OK && mode[0] != DBGMODE.DBGMODE_Design;
      }
    }
  }
}
