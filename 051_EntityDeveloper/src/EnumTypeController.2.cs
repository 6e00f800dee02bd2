/*
 * Drives the diagram shape of an enum type: colour, documentation and icon come from the
 * underlying EnumType, and the add action it creates adds enum members. SyncModelViews finds each
 * class or complex type that has a property of this enum type. It sets the assign flag on that
 * type's shape controller and on the controllers of those properties, refreshing each one.
 */
using System;
using System.Linq;
using System.Drawing;
using Devart.Diagram;
using EntityDeveloper.Service;
using EntityDeveloper.ModelTools.Shapes;

namespace EntityDeveloper
{
    internal class EnumTypeController : ModelController
    {
        /// <summary>
        /// Static cache shared by all enum-type controllers, filled on the first Icon call.
        /// </summary>
        static Bitmap enumTypeIcon;

        public EnumTypeController(ControllerService controllerService, IModel model)
            : base(controllerService, model)
        {
        }

        public EnumType GetEnumType()
        {
            // The cast throws if Class holds anything other than an EnumType.
            return (EnumType)Class;
        }

        protected override void RegisterCommandHandlers()
        {
            base.RegisterCommandHandlers();
            this.CommandHandlers.Add(new ModelControllerCommandHandler(this, this.ControllerService));
        }

        /// <summary>
        /// Each model object is mapped to its view model by DiagramSyncService and then to a
        /// controller, and objects with no view on this diagram are skipped. Union removes
        /// duplicates across the two collections. The casts require a class controller to be a
        /// ModelController and a property controller to be a PropertyController.
        /// </summary>
        protected override void SyncModelViews(bool assign)
        {
            DiagramSyncService syncService = this.ControllerService.Diagram.GetService<DiagramSyncService>();

            foreach (var item in GetEnumType().Model.Classes.OfType<BaseClass>().Union(GetEnumType().Model.ComplexTypes.OfType<BaseClass>())
                .Where(UsesEnumType))
            {
                IModel iModel = syncService.GetViewModel(item);
                if (iModel != null)
                {
                    Controller controller = ControllerService.GetControllerForModel(iModel);
                    if (controller != null)
                    {
                        ((ModelController)controller).IsAssign = assign;
                        controller.Refresh(true);
                    }
                }
                // Only properties typed as this enum are flagged, not every property of the class.
                foreach (var item1 in item.Properties.Where(IsEnumTypeProperty))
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
            return enumTypeIcon ?? (enumTypeIcon = ClassIcons.GetEnumTypeIcon());
        }

        /// <summary>
        /// Always returns a new AddEnumMemberAction, which opens the edit action after each
        /// successful add.
        /// </summary>
        protected internal override Devart.Diagram.Action CreateAction(bool editAfterAdd)
        {
            return new AddEnumMemberAction(this.ControllerService);
        }

        protected override Documentation GetDocumentation()
        {
            return GetEnumType().Documentation;
        }

        protected internal override Color GetShapeColor()
        {
            return GetEnumType().ShapeColor;
        }

        protected internal override void SetShapeColor(Color value)
        {
            GetEnumType().ShapeColor = value;
        }

        /// <summary>
        /// Any over an empty property list is false, so a type with no properties is never
        /// included.
        /// </summary>
        private bool UsesEnumType(BaseClass baseClass)
        {
            return baseClass.Properties.Any(HasEnumType);
        }

        private bool HasEnumType(Property property)
        {
            return property.Type == this.GetEnumType();
        }

        private bool IsEnumTypeProperty(Property property)
        {
            return property.Type == this.GetEnumType();
        }
    }
}
