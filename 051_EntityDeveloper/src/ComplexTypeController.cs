/*
 * Drives the diagram shape of a complex type. It reads and writes the type's shape colour and
 * documentation, supplies its icon, and creates the add-property action. The constructor registers
 * two extra context actions, and RegisterCommandHandlers adds a model command handler.
 * SyncAssociationViews looks up the views that depend on this type, sets their assign flag and
 * redraws them: the associations that touch the type, the classes on their other end, their
 * relation-property ends, and any class or complex type with a property of this type. A
 * relation-property child command is forwarded to the RelationProperties compartment's controller,
 * and ValidateCommand uses that controller when the base does not support a command.
 */
using System;
using System.Linq;
using System.Drawing;
using Devart.Diagram;

namespace EntityDeveloper
{
    internal class ComplexTypeController : ModelController
    {
        /// <summary>
        /// Static, so one bitmap is shared by every complex-type controller; Icon fills it on first
        /// use.
        /// </summary>
        static Bitmap complexTypeIcon;

        public ComplexTypeController(ControllerService controllerService, IModel model)
            : base(controllerService, model)
        {
            this.RegisterAdditionalActions(new[] { typeof(ClassExtraActionTwo) });
            this.RegisterAdditionalActions(new[] { typeof(ClassExtraActionThree) });
        }

        /// <summary>
        /// The cast throws if Class holds anything other than a ComplexType.
        /// </summary>
        public ComplexType GetComplexType()
        {
            return (ComplexType)Class;
        }

        /// <summary>
        /// After the base fills the shape, the second child is refreshed when there is one; with
        /// fewer than two children nothing extra happens.
        /// </summary>
        protected override void FillShape(IShape shapeToFill)
        {
            base.FillShape(shapeToFill);

            if (this.Children.Count > 1)
                this.Children[1].Refresh();
        }

        protected override void RegisterCommandHandlers()
        {
            base.RegisterCommandHandlers();
            this.CommandHandlers.Add(new ModelControllerCommandHandler(this, this.ControllerService));
        }

        /// <summary>
        /// Each lookup goes from model object to view model through DiagramSyncService, then to a
        /// controller through ControllerService. An object with no view model or controller on this
        /// diagram is skipped, and every controller that is found gets the assign flag and a forced
        /// refresh.
        /// </summary>
        protected override void SyncAssociationViews(bool assign)
        {
            DiagramSyncService syncService = this.ControllerService.Diagram.GetService<DiagramSyncService>();
            foreach (var item in this.GetComplexType().Model.Associations)
            {
                // This type is the parent end, so the class on the child end is flagged.
                if (item.Parent.RelationClass == this.GetComplexType())
                {
                    IModel iModel = syncService.GetViewModel(item.Child.RelationClass);
                    if (iModel != null)
                    {
                        Controller controller = ControllerService.GetControllerForModel(iModel);
                        if (controller != null)
                        {
                            ((ShapeObjectControllerBase)controller).IsAssign = assign;
                            controller.Refresh(true);
                        }
                    }
                }
                // This is the reverse case: the parent's class is flagged. A self-association
                // passes both checks, so the same controller is set and refreshed twice.
                if (item.Child.RelationClass == this.GetComplexType())
                {
                    IModel vwModelForProperty = syncService.GetViewModel(item.Parent.RelationClass);
                    if (vwModelForProperty != null)
                    {
                        Controller controllerForModel1 = ControllerService.GetControllerForModel(vwModelForProperty);
                        if (controllerForModel1 != null)
                        {
                            ((ShapeObjectControllerBase)controllerForModel1).IsAssign = assign;
                            controllerForModel1.Refresh(true);
                        }
                    }
                }
                // Any association touching this type also flags its own connector and both
                // relation-property ends. The casts require those view models to map to an
                // AssociationController and to RelationPropertyController instances.
                if (item.Parent.RelationClass == this.GetComplexType() || item.Child.RelationClass == this.GetComplexType())
                {
                    IModel vwModelForProperty = syncService.GetViewModel(item);
                    if (vwModelForProperty != null)
                    {
                        Controller controllerForModel1 = ControllerService.GetControllerForModel(vwModelForProperty);
                        if (controllerForModel1 != null)
                        {
                            ((AssociationController)controllerForModel1).SetIsAssign(assign);
                            controllerForModel1.Refresh(true);
                        }
                    }
                    vwModelForProperty = syncService.GetViewModel(item.Parent);
                    if (vwModelForProperty != null)
                    {
                        Controller controllerForModel1 = ControllerService.GetControllerForModel(vwModelForProperty);
                        if (controllerForModel1 != null)
                        {
                            ((RelationPropertyController)controllerForModel1).SetIsAssign(assign);
                            controllerForModel1.Refresh(true);
                        }
                    }
                    vwModelForProperty = syncService.GetViewModel(item.Child);
                    if (vwModelForProperty != null)
                    {
                        Controller controllerForModel1 = ControllerService.GetControllerForModel(vwModelForProperty);
                        if (controllerForModel1 != null)
                        {
                            ((RelationPropertyController)controllerForModel1).SetIsAssign(assign);
                            controllerForModel1.Refresh(true);
                        }
                    }
                }
            }
            // Union drops duplicate entries from the two collections. UsesComplexType keeps only
            // the classes and complex types that have at least one property typed as this complex
            // type.
            foreach (var item in this.GetComplexType().Model.Classes.OfType<BaseClass>().Union(GetComplexType().Model.ComplexTypes.OfType<BaseClass>()).Where(UsesComplexType))
            {
                IModel iModel = syncService.GetViewModel(item);
                if (iModel != null)
                {
                    Controller controller = ControllerService.GetControllerForModel(iModel);
                    if (controller != null)
                    {
                        ((ShapeObjectControllerBase)controller).IsAssign = assign;
                        controller.Refresh(true);
                    }
                }
                // Only the properties whose type is this complex type have their property views
                // flagged, not every property of the owner.
                foreach (var item1 in item.Properties.Where(IsComplexTypeProperty))
                {
                    IModel vwModelForProperty = syncService.GetViewModel(item1);
                    if (vwModelForProperty != null)
                    {
                        Controller controllerForModel1 = ControllerService.GetControllerForModel(vwModelForProperty);
                        if (controllerForModel1 != null)
                        {
                            ((PropertyController)controllerForModel1).SetIsAssign(assign);
                            controllerForModel1.Refresh(true);
                        }
                    }
                }
            }
        }

        protected override Bitmap Icon()
        {
            // The null-coalescing assignment loads the icon once and returns the cached bitmap on
            // later calls.
            return complexTypeIcon ?? (complexTypeIcon = ClassIcons.GetComplexTypeIcon());
        }

        /// <summary>
        /// editAfterAdd is handed to the property action, so the caller decides whether editing
        /// follows the add.
        /// </summary>
        protected internal override Devart.Diagram.Action CreateAction(bool editAfterAdd)
        {
            var addPropertyAction = new AddPropertyAction(this.ControllerService);
            addPropertyAction.SetEditAfterAdd(editAfterAdd);
            return addPropertyAction;
        }

        protected override Documentation GetDocumentation()
        {
            return GetComplexType().Documentation;
        }

        protected internal override Color GetShapeColor()
        {
            return this.GetComplexType().ShapeColor;
        }

        protected internal override void SetShapeColor(Color value)
        {
            this.GetComplexType().ShapeColor = value;
        }

        /// <summary>
        /// Only AddChildCommand is acted on here, and any other command does nothing. A
        /// relation-property child goes to the RelationProperties controller when that view model
        /// exists; every other child goes to the base.
        /// </summary>
        protected override void ExecuteCommand(object sender, CommandExecuteEventArgs e)
        {
            AddChildCommand addChildCommand = e.Command as AddChildCommand;
            if (addChildCommand != null)
            {
                if (addChildCommand.Child is RelationPropertyVwModel && ((ComplexTypeVwModel)Model).RelationProperties != null)
                    ControllerService.GetControllerForModel(((ComplexTypeVwModel)Model).RelationProperties).Execute(addChildCommand);
                else
                    base.ExecuteCommand(sender, e);
            }
        }
        /// <summary>
        /// A command the base already supports stays supported. Otherwise support comes from the
        /// RelationProperties controller, and it is false when that view model or its controller is
        /// missing.
        /// </summary>
        protected override void ValidateCommand(object sender, CommandValidateEventArgs e)
        {
            base.ValidateCommand(sender, e);

            if (e.IsSupported)
                return;

            Controller controller = null;
            if (((ComplexTypeVwModel)Model).RelationProperties != null)
                controller = ControllerService.GetControllerForModel(((ComplexTypeVwModel)Model).RelationProperties);
            e.IsSupported = controller != null && controller.IsCommandSupported(e.Command);
        }

        /// <summary>
        /// Any over an empty property list is false, so a class with no properties never counts as
        /// using this type.
        /// </summary>
        private bool UsesComplexType(BaseClass baseClass)
        {
            return baseClass.Properties.Any(HasComplexType);
        }

        private bool HasComplexType(Property property)
        {
            return property.Type == this.GetComplexType();
        }

        /// <summary>
        /// Uses the same type test as HasComplexType, but here it picks single properties rather
        /// than whole classes.
        /// </summary>
        private bool IsComplexTypeProperty(Property property)
        {
            return property.Type == this.GetComplexType();
        }
    }
}
