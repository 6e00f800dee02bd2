namespace Devart.Diagram
{
  // A request sent to a controller; its command handlers decide whether and how to carry it out.
  public abstract class Command
  {
    public bool Handled { get; set; }
    public bool Denied { get; set; }
    public Controller Sender { get; set; }
  }
}
