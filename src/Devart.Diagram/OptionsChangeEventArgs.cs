using System;

namespace Devart.Diagram
{
  public class OptionsChangeEventArgs : EventArgs
  {
    public OptionsChangeEventArgs(DiagramOptionsGroup optionsGroup) { OptionsGroup = optionsGroup; }
    public DiagramOptionsGroup OptionsGroup { get; }
  }

  public delegate void OptionsChangeEventHandler(object sender, OptionsChangeEventArgs eventArgs);
}
