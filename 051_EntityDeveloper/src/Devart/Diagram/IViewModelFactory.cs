/*
 * A contract that builds a view model from a domain object, its Oid and a sync service.
 */
using Devart.ObjectModel;

namespace Devart.Diagram
{
  public interface IViewModelFactory
  {
    IModel CreateViewModel(object domainModel, Oid oid, DiagramSyncService syncService);
  }
}
