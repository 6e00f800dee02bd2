// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System;

namespace VelneNo.Editor
{
  // Raised for each token before it is painted; handlers may change the painter colours or set
  // Handled to keep the token as it is.
  public class CustomDrawEventArgs : EventArgs
  {
    public CustomDrawEventArgs(TextPainter painter, DrawInfo drawInfo, DrawState drawState, DrawStage drawStage)
    {
      Painter = painter;
      DrawInfo = drawInfo;
      DrawState = drawState;
      DrawStage = drawStage;
    }

    public TextPainter Painter { get; private set; }
    public DrawInfo DrawInfo { get; private set; }
    public DrawState DrawState { get; private set; }
    public DrawStage DrawStage { get; private set; }
    public bool Handled { get; set; }
  }

  public delegate void CustomDrawEventHandler(object sender, CustomDrawEventArgs e);
}
