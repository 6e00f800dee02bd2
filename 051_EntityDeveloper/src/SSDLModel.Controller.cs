/*
 * Diagram controller for an enum type shape that exposes the enum model's documentation and shape
 * color, supplies AddEnumMemberAction as its add action, and caches a shared icon. PropagateAssign
 * finds each class and complex type in the model that has a property typed by this enum. It then
 * sets the assign state on that owner's controller and on each matching property's controller and
 * refreshes them. Both controllers are reached through the view models kept by DiagramSyncService.
 */
using System;
using System.Drawing;
using System.Linq;
using Devart.Diagram;
using EntityDeveloper.Common;
using EntityDeveloper.ModelServices;
using EntityDeveloper.Studio;
using EntityDeveloper.Studio.Model;

namespace EntityDeveloper
{
  internal class EnumTypeController : EntityControllerBase
  {
    /// <summary>
    /// Static, so all enum controllers share one icon, filled on first access to Icon.
    /// </summary>
    private static Bitmap iconCache;

    public EnumTypeController(ControllerService service, IModel model) : base(service, model)
    {
    }

    public EnumType EnumModel
    {
      get { return (EnumType)base.Class; }
    }

    protected override void RegisterHandlers() {
      base.RegisterHandlers();
      CommandHandlers.Add(new ComplexTypeCommandHandler(this, ControllerService));
    }

    protected override void PropagateAssign(bool isAssign)
    {
      DiagramSyncService syncService = ControllerService.Diagram.GetService<DiagramSyncService>();
      // Union merges classes and complex types and drops duplicates, and only owners with at least
      // one property whose type is this enum remain.
      foreach (BaseClass ownerClass in Enumerable.Where(Enumerable.Union(Enumerable.OfType<BaseClass>(EnumModel.Model.Classes), Enumerable.OfType<BaseClass>(EnumModel.Model.ComplexTypes)), new Func<BaseClass, bool>(HasPropertyOfThisType)))
      {
        IModel classViewModel = syncService.GetViewModel(ownerClass);
        // Owners with no view model or no controller are skipped, but their matching properties
        // are still visited by the loop below.
        if (classViewModel != null)
        {
          Controller classController = ControllerService.GetControllerForModel(classViewModel);
          if (classController != null)
          {
            ((EntityControllerBase)classController).IsAssign = isAssign;
            classController.Refresh(true);
          }
        }
        foreach (Property property in Enumerable.Where(ownerClass.Properties, (Property p) => p.Type == EnumModel))
        {
          IModel propertyViewModel = syncService.GetViewModel(property);
          if (propertyViewModel != null)
          {
            Controller propertyController = ControllerService.GetControllerForModel(propertyViewModel);
            if (propertyController != null)
            {
              ((AssignableController)(PropertyViewController)propertyController).a(isAssign);
              propertyController.Refresh(true);
            }
          }
        }
      }
    }

    protected override Bitmap Icon
    {
      get { return iconCache ?? (iconCache = IconResources.g()); }
    }

    /// <summary>
    /// The openEditor flag is ignored; the returned action has no such switch.
    /// </summary>
    protected internal override Devart.Diagram.Action CreateAction(bool openEditor)
    {
      return new AddEnumMemberAction(ControllerService);
    }

    protected override Documentation Documentation()
    {
      return EnumModel.Documentation;
    }

    protected internal override Color ShapeColor
    {
      get { return EnumModel.ShapeColor; }
      set { EnumModel.ShapeColor = value; }
    }

    private bool HasPropertyOfThisType(BaseClass ownerClass)
    {
      return Enumerable.Any(ownerClass.Properties, new Func<Property, bool>(IsOfThisType));
    }

    private bool IsOfThisType(Property property)
    {
      return property.Type == EnumModel;
    }
  }
}
