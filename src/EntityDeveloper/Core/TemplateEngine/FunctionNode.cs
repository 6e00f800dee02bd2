namespace EntityDeveloper.TemplateEngine
{
  // A class feature block of a template (<#+ ... #>): its code goes into the generated class as it is.
  internal class FunctionNode : TemplateNode
  {
    public FunctionNode(string code) { Code = code; }

    public string Code { get; set; }

    public override void Write(TemplateWriter writer)
    {
      writer.WriteStatement(Code);
    }
  }
}
