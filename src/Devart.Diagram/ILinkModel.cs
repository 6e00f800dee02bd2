namespace Devart.Diagram
{
  // A connector between two linkable models; a port (or null) says where on each end it attaches.
  public interface ILinkModel : IModel
  {
    IModel InModel { get; set; }
    IModel OutModel { get; set; }
    IModel InPort { get; set; }
    IModel OutPort { get; set; }
  }
}
