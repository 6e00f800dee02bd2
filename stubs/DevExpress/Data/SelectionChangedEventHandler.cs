// Stand-in for DevExpress Data (not available here), written from its callers.
using System.ComponentModel;

namespace DevExpress.Data
{
  public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

  public class SelectionChangedEventArgs : CollectionChangeEventArgs
  {
    public SelectionChangedEventArgs(CollectionChangeAction action, int controllerRow) : base(action, controllerRow)
    {
      ControllerRow = controllerRow;
    }

    public int ControllerRow { get; private set; }
  }
}
