using System;

namespace Devart.Diagram
{
  // The three option groups of one diagram; Changed relays any of their changes.
  public class DiagramOptions
  {
    private ViewOptions viewOptions;
    private PageOptions pageOptions;
    private PrintOptions printOptions;

    public DiagramOptions()
    {
      ViewOptions = new ViewOptions();
      PageOptions = new PageOptions();
      PrintOptions = new PrintOptions();
    }

    public event OptionsChangeEventHandler Changed;

    public ViewOptions ViewOptions { get { return viewOptions; } set { Swap(ref viewOptions, value, DiagramOptionsGroup.ViewOptionsGroup); } }
    public PageOptions PageOptions { get { return pageOptions; } set { Swap(ref pageOptions, value, DiagramOptionsGroup.PageOptionsGroup); } }
    public PrintOptions PrintOptions { get { return printOptions; } set { Swap(ref printOptions, value, DiagramOptionsGroup.PrintOptionsGroup); } }

    private void Swap<T>(ref T field, T value, DiagramOptionsGroup group) where T : OptionsBase
    {
      if (field == value || value == null) return;
      if (field != null) field.Changed -= Relay;
      field = value;
      field.Changed += Relay;
      Relay(this, new OptionsChangeEventArgs(group));
    }

    private void Relay(object sender, OptionsChangeEventArgs e) { Changed?.Invoke(this, e); }
  }
}
