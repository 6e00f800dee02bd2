// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System;

namespace DevExpress.XtraBars
{
  public class CreateToolbarEventArgs : EventArgs
  {
    public CreateToolbarEventArgs(Bar bar)
    {
      Bar = bar;
    }

    public Bar Bar { get; }
  }

  public delegate void CreateToolbarEventHandler(object sender, CreateToolbarEventArgs e);
}
