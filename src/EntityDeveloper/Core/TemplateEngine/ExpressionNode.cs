namespace EntityDeveloper.TemplateEngine
{
  // An expression block of a template (<#= ... #>): its value is written to the output.
  internal class ExpressionNode : TemplateNode
  {
    public ExpressionNode(string code) { Code = code; }

    public string Code { get; set; }

    public override void Write(TemplateWriter writer)
    {
      writer.WriteExpression(Code);
    }
  }
}
