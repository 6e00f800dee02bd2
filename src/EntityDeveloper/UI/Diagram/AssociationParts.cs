using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Devart.Diagram;
using EntityDeveloper.Storage;

namespace EntityDeveloper
{
  // Shows a multiplicity as the sign drawn at an association end: "1", "0..1" or "*".
  public class MultiplicityConverter : EnumConverter
  {
    public MultiplicityConverter() : base(typeof(Multiplicity)) { }

    public static string ToString(Multiplicity multiplicity)
    {
      switch (multiplicity)
      {
        case Multiplicity.One: return "1";
        case Multiplicity.ZeroOrOne: return "0..1";
        default: return "*";
      }
    }

    // The text an editor lists for a multiplicity: its sign and its name.
    public static string Description(Multiplicity multiplicity)
    {
      switch (multiplicity)
      {
        case Multiplicity.One: return "1 (One)";
        case Multiplicity.ZeroOrOne: return "0..1 (Zero or One)";
        case Multiplicity.OneToMany: return "1..* (One or Many)";
        default: return "* (Many)";
      }
    }

    // The multiplicity a model file writes as "1", "0..1", "*" or "1..*".
    public static Multiplicity Parse(string value)
    {
      switch (value)
      {
        case "1": return Multiplicity.One;
        case "0..1": return Multiplicity.ZeroOrOne;
        case "*": return Multiplicity.Many;
        case "1..*": return Multiplicity.OneToMany;
        default: throw new System.FormatException("'" + value + "' is not a multiplicity.");
      }
    }
  }

  // The diamond drawn at an association end of a one-to-one association, with its multiplicity
  // sign.
  internal class DiamondSignedDecoration : SignedDecoration
  {
    public DiamondSignedDecoration(ViewService viewService, string sign)
      : base(viewService, sign)
    {
      Size = new SizeD(12, 8, MeasurementUnits.PixelUnit);
    }

    protected override PointF[] GetDecorationPoints()
    {
      SizeF size = Size.ToSizeF(MeasureConverter);
      return new[]
      {
        new PointF(0, 0),
        new PointF(-size.Width / 2, -size.Height / 2),
        new PointF(-size.Width, 0),
        new PointF(-size.Width / 2, size.Height / 2)
      };
    }
  }

  // Selects in the storage model the tables behind an association (its foreign key).
  internal class SelectStorageAction : Action
  {
    public SelectStorageAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Select Storage"; } }

    public override bool IsEnabled(Controller controller)
    {
      return StorageActions.GetProvider(controllerService, controller) != null;
    }

    protected override bool InternalExecute(Controller controller)
    {
      StorageActions.GetProvider(controllerService, controller).FindAndSelectStorageObjects(StorageActions.GetElements(controllerService, controller));
      return true;
    }
  }

  // Creates the storage (tables, foreign keys) and the mapping of an association.
  internal class CreateStorageAction : Action
  {
    public CreateStorageAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Create Storage and Mapping"; } }

    public override bool IsEnabled(Controller controller)
    {
      return StorageActions.GetProvider(controllerService, controller) != null;
    }

    protected override bool InternalExecute(Controller controller)
    {
      StorageActions.GetProvider(controllerService, controller).CreateStorageAndMapping(StorageActions.GetElements(controllerService, controller));
      return true;
    }
  }

  internal static class StorageActions
  {
    // The storage action provider of a model that has a storage part; null for other models.
    public static IStorageActionProvider GetProvider(ControllerService controllerService, Controller controller)
    {
      IStorageModelProvider provider = ModelActions.GetContextModel(controllerService, controller) as IStorageModelProvider;
      return provider != null && provider.StorageModel != null ? provider.StorageModel.ActionProvider : null;
    }

    // The model elements of the selected shapes (or just the controller's when it is not selected).
    public static List<ModelObjectBase> GetElements(ControllerService controllerService, Controller controller)
    {
      List<ModelObjectBase> elements = new List<ModelObjectBase>();
      Controller[] controllers = controllerService.SelectionService.IsSelected(controller) ? controllerService.SelectionService.Selections : new[] { controller };
      foreach (Controller c in controllers)
      {
        ModelObjectBase element = ModelActions.GetDomainObject(controllerService, c) as ModelObjectBase;
        if (element != null)
          elements.Add(element);
      }
      return elements;
    }
  }

  // Moves a navigation property out of its class into a new class (the same migration as dropping
  // it on the empty diagram), and shows the new class.
  internal class MigratePropertyAction : Action
  {
    public MigratePropertyAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Migrate Property..."; } }

    public override bool IsEnabled(Controller controller)
    {
      return ModelActions.GetDomainObject(controllerService, controller) is RelationProperty;
    }

    protected override bool InternalExecute(Controller controller)
    {
      RelationProperty property = (RelationProperty)ModelActions.GetDomainObject(controllerService, controller);
      ContextModel model = property.Model;
      ModelDiagramSyncService syncService = ModelActions.GetSyncService(controllerService) as ModelDiagramSyncService;
      return Services.GetUndoHelper(model).ExecuteInTransaction("Properties migration", () =>
      {
        BaseClass targetClass;
        bool createShapeObject;
        if (!Services.GetActionProvider(model).MoveProperties(new List<ModelObjectBase> { property }, out targetClass, out createShapeObject))
          return false;
        if (createShapeObject && targetClass != null && syncService != null)
          syncService.AddDomainClasses(new List<BaseClass> { targetClass }, true);
        return true;
      });
    }
  }
}
