using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Devart.Diagram;
using Devart.ObjectModel;
using EntityDeveloper.ModelServices;
using EntityDeveloper.Options.Diagram;

namespace EntityDeveloper
{
  // The sync service of a model diagram: knows where each kind of model element goes (classes,
  // complex and enum types on the canvas, their members as rows inside their shapes, associations
  // and inheritances as connectors between shapes) and registers the diagram's controllers.
  public class ModelDiagramSyncService : DiagramSyncService, ISelectionProvider
  {
    private readonly ContextModel contextModel;

    private readonly List<IAssignDerivedController> assigned = new List<IAssignDerivedController>();

    // The shapes of classes, complex and enum types deleted from the model, kept so that an undo
    // that brings the element back brings its shape back where it was.
    private readonly Dictionary<object, IModel> deletedShapes = new Dictionary<object, IModel>();

    public ModelDiagramSyncService(Diagram diagram, ContextModel contextModel, NotificationMediator notificationMediator)
      : base(diagram, SchemaModelDiagramServices.Instance, notificationMediator)
    {
      this.contextModel = contextModel;
      DiagramControllers.Register(diagram.ControllerService);
      diagram.ControllerService.SelectionService.SelectionChanged += OnSelectionChanged;
      Services.GetSelectionService(contextModel).Subscribe(this);
    }

    // An element selected in another view of the model (or by an action) is selected here too,
    // when it has a shape or row on this diagram.
    public void SelectObject(object obj)
    {
      SelectObjects(new[] { obj });
    }

    public void SelectObjects(object[] objects)
    {
      Controller[] controllers = objects.Select(GetViewModel).Where(m => m != null)
        .Select(m => Diagram.ControllerService.GetControllerForModel(m)).Where(c => c != null).ToArray();
      if (controllers.Length == 0)
        return;
      IsApplyingSelection = true;
      try
      {
        Diagram.ControllerService.SelectionService.SetSelection(controllers);
        Diagram.ControllerService.SelectionService.FocusedController = controllers[0];
      }
      finally
      {
        IsApplyingSelection = false;
      }
    }

    // True while a selection made in another view is being shown here; it is not sent back.
    public bool IsApplyingSelection { get; private set; }

    // Stops following the model (the diagram's document closed).
    public void Close()
    {
      Services.GetSelectionService(contextModel).Unsubscribe(this);
      NotificationMediator.RemoveListener(this);
    }

    public ContextModel ContextModel { get { return contextModel; } }

    // Raised when the layout changes (shapes moved, resized, added, removed, collapsed).
    public event EventHandler Changed;

    // Shows the model on the diagram with the layout stored in the view file; without the file an
    // empty canvas. Shapes of elements no longer in the model are dropped.
    public void Load(string viewFilePath)
    {
      IRootModel root = File.Exists(viewFilePath) ? DiagramLayoutSerializer.Load(viewFilePath) : null;
      if (root == null)
        root = (IRootModel)DiagramServices.ViewModelFactory.CreateViewModel(contextModel, DomainServices.OidProvider.GetOid(contextModel), this);
      else
      {
        // The stored root stands for this model, whatever Guid the model had when it was written
        // (not every ORM's file keeps its model's Guid).
        ((IOidHolder)root).Oid = DomainServices.OidProvider.GetOid(contextModel);
        RemoveOrphans(root);
        // A connector whose association the model file gives back with its ends the other way round
        // (a file that keeps no end order) runs from the parent's shape again, where its signs are drawn.
        foreach (ILinkModel link in root.Children.OfType<AssociationVwModel>())
        {
          Association association = GetDomainModel(link) as Association;
          if (association != null && association.Parent.RelationClass != association.Child.RelationClass && GetDomainModel(link.OutModel) == association.Child.RelationClass)
          {
            IModel end = link.OutModel, port = link.OutPort;
            link.OutModel = link.InModel;
            link.OutPort = link.InPort;
            link.InModel = end;
            link.InPort = port;
          }
        }
      }
      Attach(root);
      Diagram.ModelService.SetRootModel(root);
      // Members and connectors the stored layout doesn't name again (the files of some ORMs keep no
      // Guid of them) get their rows back on the shapes shown.
      AddDomainClasses(contextModel.Classes.Cast<BaseClass>().Concat(contextModel.ComplexTypes).Where(c => GetViewModel(c) != null).ToList(), false);
      AddDomainEnumTypes(contextModel.EnumTypes.Where(e => GetViewModel(e) != null).ToList());
    }

    public void Save(string viewFilePath)
    {
      if (Diagram.ModelService.RootModel != null)
        DiagramLayoutSerializer.Save(Diagram.ModelService.RootModel, viewFilePath);
    }

    // Shapes for new classes, laid out.
    public void AddClasses(IEnumerable<Class> classes)
    {
      if (Diagram.ModelService.RootModel == null)
        Load(null);
      AddDomainClasses(classes.Cast<BaseClass>().ToList(), true);
    }

    // Adds shapes for the classes (and complex types) with their member rows, and the connectors
    // of their associations and inheritances whose both ends are on the diagram; with layout the
    // new shapes are placed by the diagram's layout. Returns every element that got a view model.
    public List<ModelObjectBase> AddDomainClasses(List<BaseClass> classes, bool layout)
    {
      List<object> added = AddDomainElements(classes.Cast<object>());
      foreach (BaseClass cls in classes)
      {
        added.AddRange(AddDomainElements(cls.Properties.Cast<object>()));
        added.AddRange(AddDomainElements(cls.RelationProperties.Cast<object>()));
      }
      added.AddRange(AddDomainElements(contextModel.Associations.Where(CheckAssociationVisibility).Cast<object>()));
      added.AddRange(AddDomainElements(contextModel.Inheritances.Where(CheckInheritanceVisibility).Cast<object>()));
      if (layout)
        Layout(added.Where(o => o is BaseClass));
      return added.OfType<ModelObjectBase>().ToList();
    }

    public List<object> AddDomainEnumTypes(List<EnumType> enumTypes)
    {
      List<object> added = AddDomainElements(enumTypes.Cast<object>());
      foreach (EnumType enumType in enumTypes)
        added.AddRange(AddDomainElements(enumType.Members.Cast<object>()));
      return added;
    }

    // A connector is shown only when the shapes at both of its ends are on the diagram.
    public bool CheckAssociationVisibility(Association association)
    {
      return GetViewModel(association.Parent.RelationClass) != null && GetViewModel(association.Child.RelationClass) != null;
    }

    public bool CheckInheritanceVisibility(Inheritance inheritance)
    {
      return GetViewModel(inheritance.BaseClass) != null && GetViewModel(inheritance.DerivedClass) != null;
    }

    // Keeps the diagram in step with the model: new members of shown shapes get rows, new
    // associations and inheritances between shown shapes get connectors, and removed elements lose
    // their shapes, rows and connectors.
    protected override void OnListChanged(DomModelCollectionChangedEventArgs e)
    {
      if (Diagram.ModelService.RootModel == null)
        return;
      NotifyCollectionChangedEventArgs change = e.CollectionChangedArgs;
      if (change.OldItems != null && (change.Action == NotifyCollectionChangedAction.Remove || change.Action == NotifyCollectionChangedAction.Replace))
        foreach (object item in change.OldItems)
        {
          IModel shape = item is BaseClass || item is EnumType ? GetViewModel(item) : null;
          if (shape != null)
            deletedShapes[item] = shape;
          RemoveDomainElement(item);
          Association removed = item as Association;
          if (removed != null)
          {
            RemoveDomainElement(removed.Parent);
            RemoveDomainElement(removed.Child);
          }
        }
      if (change.NewItems != null && (change.Action == NotifyCollectionChangedAction.Add || change.Action == NotifyCollectionChangedAction.Replace))
        foreach (object item in change.NewItems)
        {
          IModel shape;
          if (deletedShapes.TryGetValue(item, out shape) && deletedShapes.Remove(item) && GetViewModel(item) == null)
            Diagram.ModelService.RootModel.AddChild(shape);
          if (item is Property || item is RelationProperty || item is EnumTypeMember)
            AddDomainElements(new[] { item });
          else if (item is Association)
          {
            // The navigation properties of its ends go into the shapes of their classes.
            Association association = (Association)item;
            AddDomainElements(new object[] { association.Parent, association.Child });
            if (CheckAssociationVisibility(association))
              AddDomainElements(new[] { item });
          }
          else if (item is Inheritance && CheckInheritanceVisibility((Inheritance)item))
            AddDomainElements(new[] { item });
        }
    }

    // A changed element is redrawn with its rows.
    protected override void OnPropertyChanged(DomModelPropertyChangedEventArgs e)
    {
      if (Diagram.ModelService.RootModel == null)
        return;
      IModel viewModel = GetViewModel(e.Owner);
      Controller controller = viewModel == null ? null : Diagram.ControllerService.GetControllerForModel(viewModel);
      if (controller != null)
        controller.Refresh(true);
    }

    private void RemoveOrphans(IModel model)
    {
      foreach (IModel child in model.Children.ToArray())
      {
        if (child is IOidHolder && GetDomainModel(child) == null)
          ((Model)model).RemoveChild(child, false);
        else
          RemoveOrphans(child);
      }
    }

    // Follows every view model of the tree (and those added later) to report layout changes.
    private void Attach(IModel model)
    {
      model.Changed -= OnModelChanged;
      model.Changed += OnModelChanged;
      foreach (IModel child in model.Children)
        Attach(child);
    }

    private void OnModelChanged(object sender, ModelChangeEventArgs e)
    {
      if (e.Changes.GetChange("Children") != null)
        Attach(e.Model);
      Changed?.Invoke(this, EventArgs.Empty);
    }

    // Selection-based highlighting: the selected shapes and connectors mark what relates to them,
    // and unmark it when they are deselected; with several selected only when the options allow it.
    private void OnSelectionChanged(object sender, EventArgs e)
    {
      List<IAssignDerivedController> selected = Diagram.ControllerService.SelectionService.Selections.OfType<IAssignDerivedController>().ToList();
      EdDiagramOptions options = Diagram.GetService<EdDiagramOptions>();
      if (selected.Count > 1 && (options == null || !options.EnableMultipleSelectionBasedHighlighting))
        selected.Clear();
      foreach (IAssignDerivedController controller in assigned.Except(selected).ToList())
        controller.RefreshDerivedControllers(false);
      foreach (IAssignDerivedController controller in selected)
        controller.RefreshDerivedControllers(true);
      assigned.Clear();
      assigned.AddRange(selected);
    }

    protected override IModel GetParentViewModel(object domainElement)
    {
      RelationProperty relationProperty = domainElement as RelationProperty;
      if (relationProperty != null)
      {
        return GetViewModel(relationProperty.ParentClass);
      }
      Property property = domainElement as Property;
      if (property != null)
        return GetViewModel(property.ParentClass);
      EnumTypeMember member = domainElement as EnumTypeMember;
      if (member != null)
        return GetViewModel(member.ParentEnum);
      return base.GetParentViewModel(domainElement);
    }
  }
}
