using VelneNo.Syntax.CodeCompletion;
using Microsoft.VisualStudio.Package;

namespace Devart.Shell.Vs
{
  // The language service members the IDE's package framework asks for and the hosted shell's classes (026) lack.
  public partial class TextScanner
  {
    // The IDE hands the scanner one line at a time, without its number.
    public void SetSource(string source, int offset)
    {
      SetSource(source, offset, lineIndex);
    }
  }

  public partial class DeclarationList
  {
    // The text inserted when the declaration is committed: the text the list shows.
    public override string GetName(int index)
    {
      if (index < 0 || index >= GetCount())
        return string.Empty;
      return (provider[index] as IListMember).DisplayText;
    }
  }
}

namespace Devart.Shell.Vs
{
  internal static class ScannerExtensions
  {
    // The language service hands its own scanner the line number with the text.
    public static void SetSource(this IScanner scanner, string source, int offset, int line)
    {
      TextScanner textScanner = scanner as TextScanner;
      if (textScanner != null)
        textScanner.SetSource(source, offset, line);
      else
        scanner.SetSource(source, offset);
    }
  }
}
