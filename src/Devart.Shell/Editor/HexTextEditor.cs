namespace Devart.Shell
{
  // The hex editor as the text-editor service gives it: a TextEditor whose edit is the HexEditor,
  // showing the bytes set as Data.
  internal sealed class HexTextEditor : TextEditor, IHexEditor
  {
    protected override void CreateSyntaxEdit()
    {
      syntaxEdit = new HexEditor();
    }

    private IHexEditor Hex { get { return (IHexEditor)syntaxEdit; } }

    public int Offset
    {
      get { return Hex.Offset; }
      set { Hex.Offset = value; }
    }

    public object Data
    {
      get { return Hex.Data; }
      set { Hex.Data = value; }
    }
  }
}
