/*
 * Base class of the generated CurrentTemplateExecuter. Its Write and WriteLine overloads pass text
 * through output.AddIndent and append it to output.Result, and the generated Execute returns
 * output.Files.
 */
using System.Text;

namespace EntityDeveloper.TemplateEngine
{
  public class TemplateExecutorBase
  {
    public Output output;

    public TemplateExecutorBase()
    {
      output = new Output();
    }

    public void Write(string str)
    {
      output.Result.Append(output.AddIndent(str));
    }

    public void Write(StringBuilder str)
    {
      output.Result.Append(output.AddIndent(str.ToString()));
    }

    public void WriteLine(string str)
    {
      output.Result.AppendLine(output.AddIndent(str));
    }

    public void WriteLine(StringBuilder str)
    {
      output.Result.AppendLine(output.AddIndent(str.ToString()));
    }

  }
}
