/*
 * Base for the language writers, which append generated code to a shared source builder. ToString
 * returns the text so far, and the compiler passes that text to the CodeDOM provider. Parameters
 * and AdditionalReferences start empty, and the compiler fills them before the template writes
 * through this object.
 */
using System.Collections.Generic;
using System.Text;

namespace EntityDeveloper.TemplateEngine
{
  internal abstract class TemplateWriter
  {
    private List<TemplateParameter> parameters;
    private List<TemplateReference> additionalReferences;

    /// <summary>
    /// Protected so that subclasses append to the same text that ToString returns.
    /// </summary>
    protected StringBuilder source = new StringBuilder();

    public TemplateWriter()
    {
      this.parameters = new List<TemplateParameter>();
      this.additionalReferences = new List<TemplateReference>();
    }

    public override string ToString()
    {
      return source.ToString();
    }

    /// <summary>
    /// Adds raw code followed by a line break, so each statement ends its own line.
    /// </summary>
    public void WriteStatement(string text)
    {
      source.Append(text);
      source.AppendLine();
    }

    public abstract void WriteHeader();
    public abstract void WriteFooter();
    public abstract void WriteMainMethodHeader();
    public abstract void WriteMainMethodFooter();
    public abstract void WriteText(string text);
    public abstract void WriteExpression(string Text);
    public abstract void WriteAssemblyRef(string name);

    public List<TemplateParameter> Parameters
    {
      get
      {
        return parameters;
      }
    }

    public List<TemplateReference> AdditionalReferences
    {
      get
      {
        return additionalReferences;
      }
    }

  }
}
