// System
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

// Entity Developer
using Devart.Diagram;

namespace EntityDeveloper
{
    internal class ComplexTypeController : ClassController
    {
        /// <summary>
        /// Shared by every instance and filled on the first Icon request.
        /// </summary>
        private static Bitmap icon;

        public ComplexTypeController(ControllerService controllerService, IModel model) : base(controllerService, model)
        {
            // Adds the association and property actions to the ones the base class registers.
            this.RegisterAdditionalActions(new Type[] { typeof(AssociationAction) });
            this.RegisterAdditionalActions(new Type[] { typeof(PropertyAction) });
        }

        public ComplexType ClassModel
        {
            get { return (ComplexType)Class; }
        }

        protected override void OnShapeAdded(IShape shape)
        {
            base.OnShapeAdded(shape);
            // After the base handling, the second child is refreshed when at least two children
            // exist. With zero or one child, nothing more happens.
            if (Children.Count > 1)
            {
                Children[1].Refresh();
            }
        }


        protected override void RegisterCommandHandlers()
        {
            base.RegisterCommandHandlers();
            CommandHandlers.Add(new ComplexTypeCommandHandler(this, ControllerService));
        }

        /// <summary>
        /// Sets or clears the assign mark on every diagram element tied to this complex type. That
        /// covers the classes at the far end of its associations, those associations and their
        /// ends, and each class or complex type that has a property of this type, along with those
        /// properties. Elements with no view model or controller are skipped, and each marked
        /// controller is refreshed at once.
        /// </summary>
        protected override void ApplyAssignToRelations(bool mode)
        {

            DiagramSyncService syncService = ControllerService.Diagram.GetService<DiagramSyncService>();
            foreach(Association association in ClassModel.Model.Associations)
            {
                // When this type is the parent end, the class at the child end is marked. The next
                // block handles the mirror case. A self-association takes both branches.
                if(association.Parent.RelationClass == this.ClassModel)
                {
                    IModel associationModel = syncService.GetViewModel(association.Child.RelationClass);
                    if(associationModel != null)
                    {
                        Controller controller = ControllerService.GetControllerForModel(associationModel);
                        if(controller != null)
                        {
                            ((ClassController)controller).IsAssign = mode;
                            controller.Refresh(true);
                        }
                    }
                }
                if(association.Child.RelationClass == this.ClassModel)
                {
                    IModel associationModel = syncService.GetViewModel(association.Parent.RelationClass);
                    if(associationModel != null)
                    {
                        Controller controller = ControllerService.GetControllerForModel(associationModel);
                        if(controller != null)
                        {
                            ((ClassController)controller).IsAssign = mode;
                            controller.Refresh(true);
                        }
                    }
                }
                // The association itself and its parent and child ends each have their own view
                // model. All three are marked whenever this type sits at either end.
                if(association.Parent.RelationClass == this.ClassModel
                    || association.Child.RelationClass == this.ClassModel)
                {
                    IModel associationModel = syncService.GetViewModel(association);
                    if(associationModel != null)
                    {
                        Controller controller = ControllerService.GetControllerForModel(associationModel);
                        if(controller != null)
                        {
                            ((AssociationController)controller).Assign(mode);
                            controller.Refresh(true);
                        }
                    }

                    associationModel = syncService.GetViewModel(association.Parent);
                    if(associationModel != null)
                    {
                        Controller controller = ControllerService.GetControllerForModel(associationModel);
                        if(controller != null)
                        {
                            ((ShapeController)(ControllerWrapper)controller).Assign(mode);
                            controller.Refresh(true);
                        }
                    }

                    associationModel = syncService.GetViewModel(association.Child);
                    if(associationModel != null)
                    {
                        Controller controller = ControllerService.GetControllerForModel(associationModel);
                        if(controller != null)
                        {
                            ((ShapeController)(ControllerWrapper)controller).Assign(mode);
                            controller.Refresh(true);
                        }
                    }
                }
            }

            // Union removes duplicates, so a type listed in both Classes and ComplexTypes is
            // visited once. Only types with at least one property of this complex type are kept.
            IEnumerable<BaseClass> baseTypes =
                ClassModel.Model.Classes.OfType<BaseClass>()
                .Union(ClassModel.Model.ComplexTypes.OfType<BaseClass>())
                .Where(e => HasProperties(e));
            foreach(BaseClass cl in baseTypes)
            {
                IModel clModel = syncService.GetViewModel(cl);
                if(clModel != null)
                {
                    Controller controller = ControllerService.GetControllerForModel(clModel);
                    if(controller != null)
                    {
                        ((ClassController)controller).IsAssign = mode;
                        controller.Refresh(true);
                    }
                }

                // Only the properties whose type is this complex type are marked, not every
                // property of the class.
                foreach(Property property in cl.Properties.Where(p => IsAssociatedType(p)))
                {
                    IModel propertyModel = syncService.GetViewModel(property);
                    if(propertyModel != null)
                    {
                        Controller controller = ControllerService.GetControllerForModel(propertyModel);
                        if(controller != null)
                        {
                            ((ShapeController)(PropertyControllerCast)controller).Assign(mode);
                            controller.Refresh(true);
                        }
                    }
                }
            }
        }

        protected override Bitmap Icon
        {
            get
            {
                // Loaded once and then reused by every ComplexTypeController.
                if (icon == null)
                    icon = ImageResources.GetComplexTypeImage();
                return icon;
            }
        }

        protected internal override Devart.Diagram.Action CreateAddPropertyAction(bool isNullable)
        {
            // Each call returns a new action carrying the requested nullability. That action may
            // then chain into EditAction.
            AddPropertyAction action = new AddPropertyAction(ControllerService);
            action.IsNullable = isNullable;
            return action;
        }

        protected override Documentation GetDocumentation()
        {
            return ClassModel.Documentation;
        }

        protected internal override Color ShapeColor
        {
            get { return ClassModel.ShapeColor; }
            set { ClassModel.ShapeColor = value; }
        }

        protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
        {
            // Only AddChildCommand is handled here. For any other command, this method does
            // nothing and does not call the base handler.
            AddChildCommand command = e.Command as AddChildCommand;
            if (command != null)
            {
                ComplexTypeVwModel viewModel = (ComplexTypeVwModel)Model;
                // Relation-property children go to the controller of the RelationProperties view
                // model instead of this controller. The base handler is then skipped.
                if (command.Child is RelationPropertyVwModel && viewModel.RelationProperties != null)
                {
                    Controller controller = ControllerService.GetControllerForModel(viewModel.RelationProperties);
                    controller.Execute(command);
                    return;
                }
                base.OnCommandExecuted(sender, e);
            }
        }

        protected override void OnCommandValidating(object sender, CommandValidateEventArgs e)
        {
            // The base check comes first. The RelationProperties controller is asked only when the
            // base does not support the command.
            base.OnCommandValidating(sender, e);
            if (e.IsSupported)
                return;

            Controller controller = null;
            ComplexTypeVwModel viewModel = (ComplexTypeVwModel)Model;
            if (viewModel.RelationProperties != null)
                controller = ControllerService.GetControllerForModel(viewModel.RelationProperties);
            // Reported as unsupported when there is no RelationProperties view model or no
            // controller for it.
            e.IsSupported = controller != null && controller.IsCommandSupported(e.Command);
        }

        private bool HasProperties(BaseClass baseClass)
        {
            // Used to filter the classes and complex types that refer to this complex type through
            // at least one property.
            return baseClass.Properties.Any(p => IsAssociatedType(p));
        }

        private bool IsAssociatedType(Property property)
        {
            // Compares the property's type with the complex type this controller shows.
            return property.Type == this.ClassModel;
        }
    }
}
