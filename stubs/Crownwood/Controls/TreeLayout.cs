// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
namespace Crownwood.DotNetMagic.Controls
{
  // What a selected node highlights: its text or the whole row.
  public enum SelectMode
  {
    Single, CompleteRow
  }

  // Where the tree draws its lines and expand boxes.
  public enum LineBoxVisibility
  {
    Nowhere, OnlyBelowRoot, Everywhere
  }

  // The space kept free around the tree's rows.
  public class Indents
  {
    private const int DefaultLeft = 0, DefaultTop = 0;

    public int Left { get; set; }
    public int Top { get; set; }

    public void ResetLeft() { Left = DefaultLeft; }
    public void ResetTop() { Top = DefaultTop; }
  }
}
