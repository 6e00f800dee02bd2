using System;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.EntityDeveloper.Vs
{
  // Keeps Visual Studio from reporting the generated files as changed outside it while the generator writes
  // them; without the file change service (outside Visual Studio) there is nothing to hold back.
  internal class FileChangesSuspender
  {
    private readonly IVsFileChangeEx fileChange;

    public FileChangesSuspender(IServiceProvider serviceProvider)
    {
      if (serviceProvider != null)
        fileChange = serviceProvider.GetService(typeof(SVsFileChangeEx)) as IVsFileChangeEx;
    }

    public void Suspend(string fileName)
    {
      if (fileChange != null)
        fileChange.IgnoreFile(0, fileName, 1);
    }

    public void Resume(string fileName)
    {
      if (fileChange != null)
      {
        fileChange.SyncFile(fileName);
        fileChange.IgnoreFile(0, fileName, 0);
      }
    }
  }
}
