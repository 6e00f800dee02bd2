using System.Collections.Generic;
using Devart.Diagram;

namespace EntityDeveloper
{
  // The extra menu entries of class and complex type shapes. ClassController registers them as
  // ClassAdditionalActionOne..Five and ComplexTypeController as ClassExtraActionTwo/Three; the same
  // places in the other class and complex type controllers of the part name them
  // ClassAttributesAction, AssociationAction, InheritanceAction, PropertyAction and
  // ComplexTypeAction, which is what they do here.

  // Edits the attributes of the shape's class.
  internal class ClassAdditionalActionOne : Action
  {
    public ClassAdditionalActionOne(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Attributes..."; } }

    public override bool IsEnabled(Controller controller)
    {
      return ModelActions.GetDomainObject(controllerService, controller) is AttributedModelObject;
    }

    protected override bool InternalExecute(Controller controller)
    {
      AttributedModelObject element = (AttributedModelObject)ModelActions.GetDomainObject(controllerService, controller);
      return Services.GetDialogProvider(element.Model).ShowAttributesEditor(new List<AttributedModelObject> { element }, true);
    }
  }

  internal class ClassAdditionalActionTwo : AddAssociationAction
  {
    public ClassAdditionalActionTwo(ControllerService controllerService) : base(controllerService) { }
  }

  internal class ClassAdditionalActionThree : AddInheritanceAction
  {
    public ClassAdditionalActionThree(ControllerService controllerService) : base(controllerService) { }
  }

  // Adds a property to the shape's class (the shape's own add-member action, from the menu).
  internal class ClassAdditionalActionFour : Action
  {
    public ClassAdditionalActionFour(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Add Property..."; } }

    public override bool IsEnabled(Controller controller)
    {
      return controller is ShapeObjectControllerBase;
    }

    protected override bool InternalExecute(Controller controller)
    {
      return ((ShapeObjectControllerBase)controller).GetAddChildAction(true).Execute(controller);
    }
  }

  internal class ClassAdditionalActionFive : AddComplexTypeAction
  {
    public ClassAdditionalActionFive(ControllerService controllerService) : base(controllerService) { }
  }

  internal class ClassExtraActionTwo : AddAssociationAction
  {
    public ClassExtraActionTwo(ControllerService controllerService) : base(controllerService) { }
  }

  internal class ClassExtraActionThree : AddInheritanceAction
  {
    public ClassExtraActionThree(ControllerService controllerService) : base(controllerService) { }
  }
}
