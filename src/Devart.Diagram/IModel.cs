namespace Devart.Diagram
{
  public interface IModel : ITreeItem<IModel>
  {
    PointD Location { get; set; }
    SizeD Size { get; set; }
    SizeD MinSize { get; set; }
    SizeD MaxSize { get; set; }
    bool Enabled { get; set; }
    void BeginUpdate();
    void BeginUpdate(ModelChange change);
    void EndUpdate();
    event ModelChangedEventHandler Changed;
  }
}
