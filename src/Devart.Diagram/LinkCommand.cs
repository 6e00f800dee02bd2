namespace Devart.Diagram
{
  [System.Flags]
  public enum LinkCommandType
  {
    None = 0,
    SetIn = 1,
    SetOut = 2
  }

  // Connects a link model's ends: In is the source end, Out the target end.
  public class LinkCommand : Command
  {
    public LinkCommand(LinkCommandType type, IModel inModel, IModel outModel)
    {
      LinkCommandType = type;
      InModel = inModel;
      OutModel = outModel;
    }

    public LinkCommand(LinkCommandType type, IModel link, IModel outModel, IModel outPort, IModel inModel, IModel inPort)
      : this(type, inModel, outModel)
    {
      Link = link;
      OutPort = outPort;
      InPort = inPort;
    }

    public IModel Link { get; }

    public LinkCommandType LinkCommandType { get; set; }
    public IModel InModel { get; set; }
    public IModel OutModel { get; set; }
    public IModel InPort { get; set; }
    public IModel OutPort { get; set; }
  }
}
