namespace Devart.Diagram
{
  // Which group of options changed (also names the tabs of an options dialog).
  public enum DiagramOptionsGroup
  {
    General,
    Notation,
    Page,
    Print,
    ViewOptionsGroup,
    PageOptionsGroup,
    PrintOptionsGroup,
    documentOptionsGroup,
    PageOptions = PageOptionsGroup
  }
}
