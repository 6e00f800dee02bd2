namespace EntityDeveloper.TemplateEngine
{
  // A parsed piece of a template that writes itself into the generated source.
  internal abstract class TemplateNode
  {
    public abstract void Write(TemplateWriter writer);
  }
}
