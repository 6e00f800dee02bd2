namespace EntityDeveloper.TemplateEngine
{
  // A standard control block of a template (<# ... #>): its code goes into the main method as it is.
  internal class StatementNode : TemplateNode
  {
    public StatementNode(string code) { Code = code; }

    public string Code { get; set; }

    public override void Write(TemplateWriter writer)
    {
      writer.WriteStatement(Code);
    }
  }
}
