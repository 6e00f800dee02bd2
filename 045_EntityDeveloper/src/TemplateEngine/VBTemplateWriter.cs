/*
 * Turns template pieces into Visual Basic source for a class CurrentTemplateExecuter that inherits
 * TemplateExecutorBase. The header writes Imports lines, opens the class and adds one public field
 * per parameter. The main-method header and footer open and close Execute, text and expressions
 * become Me.Write calls, and the footer ends the class. The result compiles only if the calls come
 * in that order.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EntityDeveloper.TemplateEngine
{
  internal class VBTemplateWriter : TemplateWriter
  {
    private List<string> defaultNamespaces = new List<string>()
    {
      "System",
      "System.Collections.Generic",
      "System.ComponentModel",
      "System.Text",
      "Microsoft.VisualBasic"
    };

    private List<string> usedNamespaces = new List<string>();

    public VBTemplateWriter()
    {
    }

    /// <summary>
    /// Namespaces from additional references are written before the defaults. Because
    /// usedNamespaces is cleared afterwards, later calls skip only names added after the header.
    /// </summary>
    private void WriteNamespaces()
    {
      foreach (TemplateReference usedNamespace in AdditionalReferences)
      {
        if (!string.IsNullOrEmpty(usedNamespace.UsingNamespace))
        {
          WriteAssemblyRef(usedNamespace.UsingNamespace);
        }
      }

      foreach (string name in defaultNamespaces)
      {
        WriteAssemblyRef(name);
      }
      usedNamespaces.Clear();
    }

    private void WriteClassOutput()
    {
    }

    public override void WriteHeader()
    {
      WriteNamespaces();
      WriteClassOutput();

      source.AppendLine();
      source.AppendLine("  Public Class CurrentTemplateExecuter");
      source.AppendLine("    Inherits EntityDeveloper.TemplateEngine.TemplateExecutorBase");
      source.AppendLine();
      if (Parameters.Count > 0)
      {
        source.AppendLine();
        source.AppendLine("    #Region \"Template variables\"");
        source.AppendLine();
        foreach (TemplateParameter parameter in Parameters)
        {
          // The name comes before the type, for example Public Count as System.Int32.
          source.AppendLine(string.Format("    Public {0} as {1}", parameter.Name, parameter.TypeName));
        }
        source.AppendLine();
        source.AppendLine("    #End Region");
      }

      source.AppendLine();
    }

    public override void WriteMainMethodHeader()
    {
      source.AppendLine("    Public Function Execute() As List(Of EntityDeveloper.TemplateEngine.OutputFile)");
    }

    public override void WriteMainMethodFooter()
    {
      source.AppendLine("      Return Me.output.Files");
      source.AppendLine("    End Function");
    }

    public override void WriteFooter()
    {
      source.AppendLine(" End Class");
    }

    public override void WriteText(string text)
    {
      source.Append("Me.Write(\"");
      source.Append(ConvertToConstant(text));
      source.Append("\")\r\n");
    }

    private string ConvertToConstant(string text)
    {
      StringBuilder result = new StringBuilder(text);
      // Quotes are doubled before line breaks are replaced, so the quotes in the inserted
      // concatenation stay single. For example, a quote, CR LF and b become """& ChrW(13) &
      // ChrW(10) &"b, which inside Me.Write("...") joins a quote, the line break and b. Only the
      // CR LF pair is rewritten.
      result.Replace("\"","\"\"").Replace("\r\n", "\"& ChrW(13) & ChrW(10) &\"");
      return result.ToString();
    }

    public override void WriteExpression(string text)
    {
      source.Append("Me.Write(Convert.ToString(");
      source.Append(text);
      source.Append("))\r\n");
    }

    public override void WriteAssemblyRef(string name)
    {
      if (!usedNamespaces.Contains(name))
      {
        usedNamespaces.Add(name);
        source.Append("Imports ");
        source.Append(name);
        source.Append("\r\n");
      }

    }
  }
}
