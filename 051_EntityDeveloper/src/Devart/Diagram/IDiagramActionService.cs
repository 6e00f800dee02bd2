/*
 * A contract for adding a child model under a parent, listing a model's dependency models, and
 * laying out a diagram.
 */
namespace Devart.Diagram
{
  public interface IDiagramActionService
  {
    void AddModel(IModel parent, IModel child, DiagramSyncService syncService);
    IModel[] GetDependencyModels(IModel model);
    void Layout(IModel model, Diagram diagram);
  }
}
