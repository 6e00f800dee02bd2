/*
 * Drives the diagram shape of a complex type. The model keeps no direct lists of this type's
 * links, so SyncViewModels scans every association in the model and keeps those with this type at
 * either end. It also scans all classes and complex types for properties whose type is this
 * complex type. It pushes the assign flag into each related controller and refreshes it. Command
 * routing matches the class controller, but it checks that a relation-properties view model exists
 * before using it.
 */
namespace EntityDeveloper
{
    using Devart.Diagram;
    using System;
    using System.Drawing;
    using System.Linq;

    internal class ComplexTypeShapeController : EntityControllerBase
    {
        private static Bitmap iconBitmap;

        /// <summary>
        /// Only association and inheritance actions are added here.
        /// </summary>
        public ComplexTypeShapeController(ControllerService controllerService, IModel associationModel) : base(controllerService, associationModel)
        {
            base.RegisterAdditionalActions(new Type[] { typeof(AssociationAction) });
            base.RegisterAdditionalActions(new Type[] { typeof(InheritanceAction) });
        }

        public ComplexType ModelClass
        {
            get
            {
                return (ComplexType) base.Class;
            }
        }

        protected override void UpdateShapes(IShape shape)
        {
            base.UpdateShapes(shape);
            // The second child is refreshed only when it exists.
            if (base.Children.Count > 1)
            {
                base.Children[1].Refresh();
            }
        }

        protected override void RegisterCommandHandlers()
        {
            base.RegisterCommandHandlers();
            base.CommandHandlers.Add(new ComplexTypeCommandHandler(this, base.ControllerService));
        }

        protected override void SyncViewModels(bool assign)
        {
            DiagramSyncService service = base.ControllerService.Diagram.GetService<DiagramSyncService>();
            // Scans all model associations, so the work grows with model size rather than with
            // this type's links. If this type is at both ends, the first two blocks each refresh
            // this type's own controller.
            foreach (Association association in ((BaseClass) this.ModelClass).Model.Associations)
            {
                if (association.Parent.RelationClass == this.ModelClass)
                {
                    IModel model = service.GetViewModel(association.Child.RelationClass);
                    if (model != null)
                    {
                        Devart.Diagram.Controller controllerForModel = base.ControllerService.GetControllerForModel(model);
                        if (controllerForModel != null)
                        {
                            ((EntityControllerBase) controllerForModel).IsAssign = assign;
                            controllerForModel.Refresh(true);
                        }
                    }
                }
                if (association.Child.RelationClass == this.ModelClass)
                {
                    IModel model3 = service.GetViewModel(association.Parent.RelationClass);
                    if (model3 != null)
                    {
                        Devart.Diagram.Controller controller3 = base.ControllerService.GetControllerForModel(model3);
                        if (controller3 != null)
                        {
                            ((EntityControllerBase) controller3).IsAssign = assign;
                            controller3.Refresh(true);
                        }
                    }
                }
                // The line and both ends are synced once per matching association, even when both
                // ends match.
                if ((association.Parent.RelationClass == this.ModelClass) || (association.Child.RelationClass == this.ModelClass))
                {
                    IModel model5 = service.GetViewModel(association);
                    if (model5 != null)
                    {
                        Devart.Diagram.Controller controller5 = base.ControllerService.GetControllerForModel(model5);
                        if (controller5 != null)
                        {
                            ((AssociationController) controller5).b(assign);
                            controller5.Refresh(true);
                        }
                    }
                    // model5 is reused for the parent end and then the child end after the line is
                    // handled.
                    model5 = service.GetViewModel(association.Parent);
                    if (model5 != null)
                    {
                        Devart.Diagram.Controller controller6 = base.ControllerService.GetControllerForModel(model5);
                        if (controller6 != null)
                        {
                            ((AssignableController) (TypeController) controller6).a(assign);
                            controller6.Refresh(true);
                        }
                    }
                    model5 = service.GetViewModel(association.Child);
                    if (model5 != null)
                    {
                        Devart.Diagram.Controller controller7 = base.ControllerService.GetControllerForModel(model5);
                        if (controller7 != null)
                        {
                            ((AssignableController) (TypeController) controller7).a(assign);
                            controller7.Refresh(true);
                        }
                    }
                }
            }
            // Classes and complex types are merged as BaseClass, with duplicates removed by Union.
            // Only owners with at least one property typed as this complex type are kept. For
            // example, a class with an Address property of this type gets its shape synced.
            foreach (BaseClass class2 in from baseClass in ((BaseClass) this.ModelClass).Model.Classes.OfType<BaseClass>().Union<BaseClass>(((BaseClass) this.ModelClass).Model.ComplexTypes.OfType<BaseClass>())
                where this.HasPropertyOfThisType(baseClass)
                select baseClass)
            {
                IModel base4 = service.GetViewModel(class2);
                if (base4 != null)
                {
                    Devart.Diagram.Controller controller8 = base.ControllerService.GetControllerForModel(base4);
                    if (controller8 != null)
                    {
                        ((EntityControllerBase) controller8).IsAssign = assign;
                        controller8.Refresh(true);
                    }
                }
                // The properties are filtered again, so only those typed as this complex type are
                // synced, not every property of the owner.
                foreach (Property property in from pr in class2.Properties
                    where this.IsPropertyOfThisType(pr)
                    select pr)
                {
                    base4 = service.GetViewModel(property);
                    if (base4 != null)
                    {
                        Devart.Diagram.Controller controller9 = base.ControllerService.GetControllerForModel(base4);
                        if (controller9 != null)
                        {
                            ((AssignableController) (PropertyViewController) controller9).a(assign);
                            controller9.Refresh(true);
                        }
                    }
                }
            }
        }

        protected override Bitmap Icon
        {
            get
            {
                if (ComplexTypeShapeController.iconBitmap == null)
                {
                    ComplexTypeShapeController.iconBitmap = IconResources.h();
                }
                return ComplexTypeShapeController.iconBitmap;
            }
        }

        /// <summary>
        /// Each call returns a new ComplexTypeSyncAction, passing the assign flag to it through
        /// a(assign).
        /// </summary>
        protected internal override Devart.Diagram.Action CreateAction(bool assign)
        {
            ComplexTypeSyncAction action = new ComplexTypeSyncAction(base.ControllerService);
            action.a(assign);
            return action;
        }

        protected override Documentation GetDocumentation()
        {
            return this.ModelClass.Documentation;
        }

        protected internal override Color Color
        {
            get
            {
                return this.ModelClass.ShapeColor;
            }
            set
            {
                this.ModelClass.ShapeColor = value;
            }
        }

        protected override void ExecuteCommand(object sender, CommandExecuteEventArgs e)
        {
            AddChildCommand command = e.Command as AddChildCommand;
            if (command != null)
            {
                // A relation-property child is routed to its controller only when a
                // RelationProperties view model exists. Otherwise the base handles it.
                if (!(command.Child is RelationPropertyVwModel) || (((ComplexTypeVwModel) base.Model).RelationProperties == null))
                {
                    base.ExecuteCommand(sender, e);
                }
                else
                {
                    Devart.Diagram.Controller controllerForModel = base.ControllerService.GetControllerForModel(((ComplexTypeVwModel) base.Model).RelationProperties);
                    controllerForModel.Execute(command);
                }
            }
            else
            {
                // Commands other than add-child always go to the base.
                base.ExecuteCommand(sender, e);
            }
        }

        protected override void ValidateCommand(object sender, CommandValidateEventArgs e)
        {
            base.ValidateCommand(sender, e);
            // Only a command the base rejects is checked here. With no RelationProperties view
            // model the controller stays null, and the command stays unsupported.
            if (!e.IsSupported)
            {
                Devart.Diagram.Controller controllerForModel = null;
                if (((ComplexTypeVwModel) base.Model).RelationProperties != null)
                {
                    controllerForModel = base.ControllerService.GetControllerForModel(((ComplexTypeVwModel) base.Model).RelationProperties);
                }
                e.IsSupported = (controllerForModel != null) && controllerForModel.IsCommandSupported(e.Command);
            }
        }

        private bool HasPropertyOfThisType(BaseClass baseClass)
        {
            // Any stops at the first property that matches.
            return baseClass.Properties.Any<Property>(new Func<Property, bool>(this.ReferencesThisType));
        }

        private bool IsPropertyOfThisType(Property property)
        {
            // Compares the property's Type with this complex type using ==. ReferencesThisType
            // applies the same test.
            return (property.Type == this.ModelClass);
        }

        private bool ReferencesThisType(Property property)
        {
            return (property.Type == this.ModelClass);
        }
    }
}
