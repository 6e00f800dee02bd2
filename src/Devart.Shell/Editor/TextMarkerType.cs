namespace Devart.Shell
{
  // Kinds of text markers; CustomSyntaxEdit has a line style of the same name for each.
  public enum TextMarkerType
  {
    Symbol,
    HexSelected,
    TxtSelected
  }
}
