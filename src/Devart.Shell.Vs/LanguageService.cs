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
      return provider[index].DisplayText;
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

namespace Devart.Shell.Vs
{
  // What the IDE's language service asks of a shell source beyond the shell's contract.
  internal static class SourceExtensions
  {
    private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Devart.Shell.LanguageService.ICodeLexer, IStringList> lexerLines =
      new System.Runtime.CompilerServices.ConditionalWeakTable<Devart.Shell.LanguageService.ICodeLexer, IStringList>();

    extension(Devart.Shell.LanguageService.ICodeLexer lexer)
    {
      // The IDE buffer's lines the lexer works on.
      public IStringList Strings
      {
        get
        {
          IStringList lines;
          return lexerLines.TryGetValue(lexer, out lines) ? lines : null;
        }
        set
        {
          lexerLines.Remove(lexer);
          if (value != null)
            lexerLines.Add(lexer, value);
        }
      }
    }

    // The shell's sources carry no language of their own for the IDE (its language service answers).
    public static System.Guid GetLanguageId(this Devart.Shell.LanguageService.ISource source, System.Drawing.Point position)
    {
      return System.Guid.Empty;
    }

    // The shell's sources are not debugged, so no breakpoint place is valid.
    public static bool ValidateBreakpoint(this Devart.Shell.LanguageService.ISource source, ref Devart.Shell.TextSpan span)
    {
      return false;
    }

    // No data tip: the shell's sources show their tips in their own editors.
    public static string GetTipText(this Devart.Shell.LanguageService.ISource source, System.Drawing.Point position, out Devart.Shell.TextSpan span)
    {
      span = null;
      return null;
    }
  }
}

namespace Devart.Shell.Vs
{
  // The package framework keeps its method tip state to itself; the hosted source (026) asks whether a
  // method tip is shown.
  public partial class TextSource
  {
    private static readonly System.Reflection.FieldInfo methodDataField =
      typeof(Microsoft.VisualStudio.Package.Source).GetField("methodData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

    private MethodTipState MethodData
    {
      get { return new MethodTipState(methodDataField == null ? null : methodDataField.GetValue(this) as Microsoft.VisualStudio.Package.MethodData); }
    }

    private struct MethodTipState
    {
      private readonly Microsoft.VisualStudio.Package.MethodData data;

      public MethodTipState(Microsoft.VisualStudio.Package.MethodData data)
      {
        this.data = data;
      }

      // No method tip has been made yet, or the one made is closed.
      public bool IsDisplayed
      {
        get { return data != null && data.IsDisplayed; }
      }
    }
  }
}
