/*
 * Static helpers that link the domain model and the diagram through the diagram's
 * DiagramSyncService, which maps between domain objects and view models. Selected view models are
 * turned back into domain objects. Adding classes and enum types can first widen the set with
 * related objects. The objects are then inserted, laid out, selected and scrolled to inside one
 * undoable transaction. Other helpers scroll a domain object's controller into view, and add or
 * delete the shape of an association or inheritance so that it matches what the sync service
 * reports as visible.
 */
using System;
using System.Collections.Generic;
using Devart.Diagram;
using System.Linq;
using Ctrl = Devart.Diagram.Controller;

namespace EntityDeveloper
{
  static class DiagramUtils
  {
    /// <summary>
    /// Returns the domain object for each selected view model, in selection order; when the
    /// selection service reports null, an empty array is returned instead.
    /// </summary>
    public static object[] GetSelectedObjects(Diagram diagram)
    {
      IModel[] models = diagram.ControllerService.SelectionService.ModelSelections;
      if (models != null)
      {
        DiagramSyncService syncService = diagram.GetService<DiagramSyncService>();
        return Array.ConvertAll(models, model => syncService.GetDomainModel(model));
      }
      return new object[0];
    }

    /// <summary>
    /// Returns false at once when both lists are empty; otherwise it returns the transaction
    /// delegate's result. With withRelated set, the caller's own lists are extended in place, so
    /// the caller sees the related objects as well.
    /// </summary>
    public static bool AddOnDiagram(Diagram diagram, ContextModel model,
      List<BaseClass> addedClasses, List<EnumType> addedEnumTypes, bool withRelated)
    {
      if (addedClasses.Count == 0 && addedEnumTypes.Count == 0)
        return false;

      List<ModelObjectBase> addedObjects = new List<ModelObjectBase>();
      ModelDiagramSyncService syncService = diagram.ControllerService.GetService<DiagramSyncService>()
        as ModelDiagramSyncService;
      ModelUtils.CheckArgumentNull(syncService, "syncService");
      // This must run before the transaction, because the delegate reads both lists when it adds
      // their contents.
      if (withRelated)
        RetriveRelatedObjects(model, addedClasses, addedEnumTypes);

      return Services.GetUndoHelper(model).ExecuteInTransaction("Add On Diagram",
        delegate
        {
          if (addedClasses.Count > 0)
            addedObjects.AddRange(syncService.AddDomainClasses(addedClasses, false));
          if (addedEnumTypes.Count > 0)
            addedObjects.AddRange(syncService.AddDomainEnumTypes(addedEnumTypes).OfType<ModelObjectBase>());

          // Keeps only kinds that get their own shape: classes (or any BaseClass, complex types
          // included, when the model descriptor supports complex types), associations,
          // inheritances and enum types. Other returned objects are dropped before layout and
          // selection.
          addedObjects = addedObjects.Where(o => (Services.GetModelDescriptor(model).IsComplexTypeSupported ?
            o is BaseClass : o is Class) || o is Association ||
              o is Inheritance || o is EnumType).ToList();
          LayoutService layoutService = diagram.ControllerService.GetService<LayoutService>();
          try
          {
            // A missing native library behind the layout engine is ignored, so the objects stay
            // added even when no layout runs.
            layoutService.IncrementalLayout(addedObjects.Select(o => syncService.GetViewModel(o)).ToArray());
          }
          catch (DllNotFoundException) { }

          if (addedObjects.Count > 0)
          {
            Services.GetSelectionService(model).SelectObjects(null, addedObjects.ToArray());
            if (!(addedObjects.First() is Property))
            {
              diagram.ControllerService.SelectionService.FocusedController =
                diagram.ControllerService.SelectionService.PrimarySelection;
              diagram.ControllerService.EnsureControllerVisibility(
                diagram.ControllerService.SelectionService.PrimarySelection, true);
            }
          }
          // The ShowAllAction, run with 1F, zooms to fit only when the diagram options have
          // AutoScale on.
          if (diagram.GetService<Options.Diagram.EdDiagramOptions>().AutoScale)
          {
            diagram.ControllerService.InteractionService.ActionService.GetAction<ShowAllAction>().Execute(1F);
          }
          return true;
        });
    }

    /// <summary>
    /// Collects related objects without duplicates and appends them to the caller's lists only at
    /// the end. It goes one level deep: objects found here are not scanned for their own relations.
    /// Example: adding enum E also adds every class or complex type that has a property of type E.
    /// Adding class A, which has a complex property of type C, a relation to B and base class P,
    /// adds C, B and P.
    /// </summary>
    private static void RetriveRelatedObjects(ContextModel model,
      List<BaseClass> addedClasses, List<EnumType> addedEnumTypes)
    {
      List<BaseClass> addingClasses = new List<BaseClass>();
      List<EnumType> addingEnumTypes = new List<EnumType>();
      IEnumerable<BaseClass> elements = model.Classes.OfType<BaseClass>()
        .Union(model.ComplexTypes.OfType<BaseClass>());
      // First pass: any class or complex type in the model that uses an added complex type or enum
      // type as a property type is pulled in.
      foreach (BaseClass domainElement in elements)
      {
        foreach (Property property in domainElement.Properties)
        {
          if (property.IsComplexType && addedClasses.Contains((BaseClass)property.Type) ||
              property.IsEnumType && addedEnumTypes.Contains((EnumType)property.Type))
          {
            if (!addedClasses.Contains(domainElement) && !addingClasses.Contains(domainElement))
              addingClasses.Add(domainElement);
          }
        }
      }

      // Second pass, over the originally added classes: their complex and enum property types,
      // their relation targets and, for a Class, both its base and derived classes found through
      // the model's inheritances.
      foreach (BaseClass domainElement in addedClasses)
      {
        foreach (Property property in domainElement.Properties)
        {
          if (property.IsComplexType)
          {
            if (!addedClasses.Contains((BaseClass)property.Type) && !addingClasses.Contains((BaseClass)property.Type))
              addingClasses.Add((BaseClass)property.Type);
          }
          else if (property.IsEnumType && !addedEnumTypes.Contains((EnumType)property.Type) && !addingEnumTypes.Contains((EnumType)property.Type))
            addingEnumTypes.Add((EnumType)property.Type);
        }
        foreach (RelationProperty associationEnd in domainElement.RelationProperties)
        {
          if (!addedClasses.Contains(associationEnd.RelationClass) && !addingClasses.Contains(associationEnd.RelationClass))
            addingClasses.Add(associationEnd.RelationClass);
        }

        if (domainElement is Class)
        {
          foreach (Inheritance inheritance in model.Inheritances)
          {
            if (inheritance.DerivedClass == (Class)domainElement)
              if (!addedClasses.Contains(inheritance.BaseClass) && !addingClasses.Contains(inheritance.BaseClass))
                addingClasses.Add(inheritance.BaseClass);
            if (inheritance.BaseClass == (Class)domainElement)
              if (!addedClasses.Contains(inheritance.DerivedClass) && !addingClasses.Contains(inheritance.DerivedClass))
                addingClasses.Add(inheritance.DerivedClass);
          }
        }
      }
      // Appending only after both passes keeps the foreach over addedClasses from seeing its list
      // modified, which would throw.
      addedClasses.AddRange(addingClasses);
      addedEnumTypes.AddRange(addingEnumTypes);
    }

    /// <summary>
    /// Does nothing for a null object, or for one that has no view model on this diagram.
    /// </summary>
    public static void EnsureVisibility(Diagram diagram, ModelObjectBase model)
    {
      if (model != null)
      {
        IModel viewModel = diagram.ControllerService.GetService<DiagramSyncService>().GetViewModel(model);
        if (viewModel != null)
        {
          Ctrl controller = diagram.ControllerService.GetControllerForModel(viewModel);
          diagram.ControllerService.EnsureControllerVisibility(controller, false);
        }
      }
    }

    /// <summary>
    /// Makes the association's shape match the sync service's visibility check. The association is
    /// added when it should be shown and has no view model. Its controller is deleted through
    /// DeleteAction when it should be hidden but still has one.
    /// </summary>
    public static void CheckAssociationVisibility(Diagram diagram, Association association)
    {
      ModelDiagramSyncService syncService = diagram.GetService<DiagramSyncService>()
        as ModelDiagramSyncService;
      IModel viewModel = syncService.GetViewModel(association);
      if (syncService.CheckAssociationVisibility(association))
      {
        if (viewModel == null)
          syncService.AddDomainElements(new object[] { association });
      }
      else if (viewModel != null)
      {
        Ctrl controller = diagram.ControllerService.GetControllerForModel(viewModel);
        if (controller != null)
          new DeleteAction(diagram.ControllerService).Execute(controller);
      }
    }

    /// <summary>
    /// Same logic as CheckAssociationVisibility, applied to an inheritance.
    /// </summary>
    public static void CheckInheritanceVisibility(Diagram diagram, Inheritance inheritance)
    {
      ModelDiagramSyncService syncService = diagram.GetService<DiagramSyncService>()
        as ModelDiagramSyncService;
      IModel viewModel = syncService.GetViewModel(inheritance);
      if (syncService.CheckInheritanceVisibility(inheritance))
      {
        if (viewModel == null)
          syncService.AddDomainElements(new object[] { inheritance });
      }
      else if (viewModel != null)
      {
        Ctrl controller = diagram.ControllerService.GetControllerForModel(viewModel);
        if (controller != null)
          new DeleteAction(diagram.ControllerService).Execute(controller);
      }
    }
  }
}
