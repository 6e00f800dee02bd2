using System;
using System.Collections.Generic;

namespace EntityDeveloper
{
  public delegate void UpdateWizardEventHandler(object sender, UpdateWizardEventArgs e);

  // The packages the model made by the update wizard needs, whether they can be installed, and whether the
  // user chose to install them.
  public class UpdateWizardEventArgs : EventArgs
  {
    public UpdateWizardEventArgs(ContextModel model)
    {
      Model = model;
      Packages = new List<AssemblyItem>();
    }

    public ContextModel Model { get; private set; }
    public List<AssemblyItem> Packages { get; private set; }
    public bool CanInstall { get; set; }
    public bool InstallPackages { get; set; }
  }
}
