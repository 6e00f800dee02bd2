/*
 * Turns template pieces into C# source for a class named CurrentTemplateExecuter that derives from
 * TemplateExecutorBase. The header emits using lines, opens the class and adds one public field
 * per parameter. The main-method header opens Execute, literal text and expressions become
 * this.Write calls, the main-method footer returns output.Files and the footer closes the class.
 * The result compiles only if the calls come in that order, since each method emits just its own
 * braces.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EntityDeveloper.TemplateEngine
{
  internal class CSharpTemplateWriter : TemplateWriter
  {
    private List<string> defaultNamespaces = new List<string>()
    {
      "System",
      "System.Collections.Generic",
      "System.ComponentModel",
      "System.Text"
    };

    private List<string> usedNamespaces = new List<string>();

    public CSharpTemplateWriter()
    {
    }

    /// <summary>
    /// Namespaces from additional references are written before the defaults. Because
    /// usedNamespaces is cleared afterwards, later WriteAssemblyRef calls skip only names added
    /// after the header.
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
      source.AppendLine("  public class CurrentTemplateExecuter : EntityDeveloper.TemplateEngine.TemplateExecutorBase {");
      if (Parameters.Count > 0)
      {
        source.AppendLine();
        source.AppendLine("    #region Template variables");
        source.AppendLine();
        foreach(TemplateParameter parameter in Parameters)
        {
          source.AppendLine(string.Format("    public {0} {1};",parameter.TypeName,parameter.Name));
        }
        source.AppendLine();
        source.AppendLine("    #endregion");
        source.AppendLine();

        source.AppendLine("  public CurrentTemplateExecuter() : base() { }");
        source.AppendLine();
      }
    }

    public override void WriteMainMethodHeader()
    {
      source.AppendLine("    public List<EntityDeveloper.TemplateEngine.OutputFile> Execute() {");
      source.AppendLine();
    }

    public override void WriteMainMethodFooter()
    {
      source.AppendLine();
      source.AppendLine("      return this.output.Files;");
      source.AppendLine("    }");
    }


    public override void WriteFooter()
    {
      source.AppendLine(" }");
    }

    public override void WriteText(string text)
    {
      source.Append("this.Write(\"");
      source.Append(ConvertToConstant(text));
      source.Append("\");\r\n");
    }

    private string ConvertToConstant(string text)
    {
      StringBuilder result = new StringBuilder(text);
      // Backslashes are doubled first so that the backslashes added by the later replacements are
      // not doubled again. For example, say "hi" becomes say \"hi\", and a CR LF pair becomes the
      // four characters \r\n.
      result.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\"", "\\\"");
      return result.ToString();
    }

    public override void WriteExpression(string text)
    {
      // The expression text is inserted unchanged, so it must be a valid C# expression;
      // Convert.ToString lets a value of any type be written.
      source.Append("this.Write(Convert.ToString(");
      source.Append(text);
      source.Append("));\r\n");
    }

    public override void WriteAssemblyRef(string name)
    {
      // A namespace is written at most once while it remains in usedNamespaces.
      if (!usedNamespaces.Contains(name))
      {
        usedNamespaces.Add(name);
        source.Append("using ");
        source.Append(name);
        source.Append(";\r\n");
      }
    }
  }
}
