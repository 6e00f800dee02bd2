namespace Devart.Shell
{
  // Kinds of text markers; CustomSyntaxEdit has a line style of the same name for each.
  public enum TextMarkerType
  {
    Symbol,
    HexSelected,
    TxtSelected,
    // The hosted shell's markers in the IDE's editor.
    Error,
    Error2,
    Warning,
    Syntax,
    InvalidObject,
    UnknownObject,
    Invisible
  }
}
