using System.Collections.Generic;
using Devart.ObjectModel;

namespace Devart.Diagram
{
  // Ties a diagram's view models to the domain objects they show. A view model carries the Oid of
  // its domain object (read by the OidExtractor); the domain services turn it back into the object.
  // New domain objects get their view models from the ViewModelFactory and are placed by the
  // diagram ActionService. The service registers itself on the diagram's ControllerService, where
  // controllers find it with GetService<DiagramSyncService>(). It listens to the model's changes
  // through the notification mediator.
  public class DiagramSyncService : SyncServiceBase
  {
    private readonly Diagram diagram;
    private readonly IDiagramServices diagramServices;
    private readonly Dictionary<object, IModel> viewModels = new Dictionary<object, IModel>();

    public DiagramSyncService(Diagram diagram, IDiagramServices diagramServices, NotificationMediator notificationMediator)
      : base(notificationMediator)
    {
      this.diagram = diagram;
      this.diagramServices = diagramServices;
      diagram.ControllerService.AddService(typeof(DiagramSyncService), this);
    }

    public Diagram Diagram { get { return diagram; } }

    public IDiagramServices DiagramServices { get { return diagramServices; } }

    public IDomainServices DomainServices { get { return NotificationMediator.DomainServices; } }

    public object GetDomainModel(IModel viewModel)
    {
      if (viewModel == null)
        return null;
      Oid oid = diagramServices.OidExtractor.ExtractOid(viewModel);
      return oid == null ? null : DomainServices.OidProvider.GetObject(oid);
    }

    // The view model showing the domain object on this diagram, or null when it has no shape here.
    public IModel GetViewModel(object domainModel)
    {
      if (domainModel == null)
        return null;
      IModel viewModel;
      if (viewModels.TryGetValue(domainModel, out viewModel) && IsOnDiagram(viewModel) && GetDomainModel(viewModel) == domainModel)
        return viewModel;
      viewModels.Remove(domainModel);
      viewModel = Find(diagram.ModelService.RootModel, domainModel);
      if (viewModel != null)
        viewModels[domainModel] = viewModel;
      return viewModel;
    }

    // Creates and places view models for the domain objects not yet on the diagram; returns the
    // objects that got one.
    public List<object> AddDomainElements(IEnumerable<object> domainElements)
    {
      List<object> added = new List<object>();
      foreach (object element in domainElements)
      {
        if (element == null || GetViewModel(element) != null)
          continue;
        IModel parent = GetParentViewModel(element);
        if (parent == null)
          continue;
        IModel viewModel = diagramServices.ViewModelFactory.CreateViewModel(element, DomainServices.OidProvider.GetOid(element), this);
        if (viewModel == null)
          continue;
        diagramServices.ActionService.AddModel(parent, viewModel, this);
        viewModels[element] = viewModel;
        added.Add(element);
      }
      return added;
    }

    // Lays out the view model of each domain object on the diagram.
    public void Layout(IEnumerable<object> domainElements)
    {
      foreach (object element in domainElements)
      {
        IModel viewModel = GetViewModel(element);
        if (viewModel != null)
          diagramServices.ActionService.Layout(viewModel, diagram);
      }
    }

    // Takes the view model of a domain object off the diagram (its rows and connectors go with it).
    public void RemoveDomainElement(object domainElement)
    {
      IModel viewModel = GetViewModel(domainElement);
      if (viewModel != null && viewModel.Parent != null)
        viewModel.Parent.RemoveChild(viewModel);
      viewModels.Remove(domainElement);
    }

    // The view model a new element's view model goes under; by default the diagram's root.
    protected virtual IModel GetParentViewModel(object domainElement)
    {
      return diagram.ModelService.RootModel;
    }

    private bool IsOnDiagram(IModel viewModel)
    {
      IModel root = diagram.ModelService.RootModel;
      for (IModel m = viewModel; m != null; m = m.Parent)
        if (m == root)
          return true;
      return false;
    }

    private IModel Find(IModel model, object domainModel)
    {
      if (model == null)
        return null;
      if (GetDomainModel(model) == domainModel)
        return model;
      foreach (IModel child in model.Children)
      {
        IModel found = Find(child, domainModel);
        if (found != null)
          return found;
      }
      return null;
    }
  }
}
