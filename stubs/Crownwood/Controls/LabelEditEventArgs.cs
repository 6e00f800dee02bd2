// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
namespace Crownwood.DotNetMagic.Controls
{
  public delegate void LabelEditEventHandler(TreeControl tc, LabelEditEventArgs e);

  // Editing of a node's text: before it starts (Cancel refuses it) and after it ends (Label is the
  // text typed, null when the edit was abandoned; Cancel keeps the old text).
  public class LabelEditEventArgs : NodeEventArgs
  {
    public LabelEditEventArgs(Node node, string label) : base(node)
    {
      Label = label;
    }

    public string Label { get; private set; }
    public bool Cancel { get; set; }
  }
}
