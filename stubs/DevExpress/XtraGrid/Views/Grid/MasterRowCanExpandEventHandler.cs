// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Views.Grid
{
  public delegate void MasterRowCanExpandEventHandler(object sender, MasterRowCanExpandEventArgs e);

  public class MasterRowCanExpandEventArgs : CustomMasterRowEventArgs
  {
    public MasterRowCanExpandEventArgs(int rowHandle, int relationIndex, bool allow) : base(rowHandle, relationIndex) { Allow = allow; }

    public bool Allow { get; set; }
  }
}
