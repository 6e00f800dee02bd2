/*
 * Controls the diagram shape for an enum type. When related objects are hidden or shown, it finds
 * every class and complex type in the enum's model that has a property of this enum type. It marks
 * that type's shape with IsAssign and hides each such property, resolving view models through
 * DiagramSyncService and controllers through ControllerService. It also supplies the enum's icon,
 * documentation, shape color, and the AddEnumMemberAction.
 */
using System.Drawing;
using System.Linq;
using Devart.Diagram;

namespace EntityDeveloper
{
    internal class EnumController : ShapeControllerBase
    {
        private Bitmap icon;

        #region .ctor

        public EnumController(ControllerService controllerService, IModel model) : base(controllerService, model)
        {
        }

        #endregion

        #region Methods

        protected override void AddCommandHandlers()
        {
            base.AddCommandHandlers();
            CommandHandlers.Add(new EnumCommandHandler(this, ControllerService));
        }

        protected override void UpdateRelatedViewModels(bool hide)
        {
            var diagramSync = ControllerService.Diagram.GetService<DiagramSyncService>();
            // Union merges classes and complex types and drops duplicates. The Where filter keeps
            // only types that have at least one property of this enum type.
            foreach (var type in
                EnumModel.Model.Classes.OfType<BaseClass>().Union(EnumModel.Model.ComplexTypes.OfType<BaseClass>())
                    .Where(ClassHasPropertyWithEnumType))
            {
                // A null view model means the type is not on this diagram; its properties are
                // still checked below.
                var classViewModel = diagramSync.GetViewModel(type);
                if (classViewModel != null)
                {
                    var controller = ControllerService.GetControllerForModel(classViewModel);
                    if (controller != null)
                    {
                        ((ShapeControllerBase)controller).IsAssign = hide;
                        controller.Refresh(true);
                    }
                }

                // Only the properties typed with this enum are hidden; the type's other properties
                // are left alone.
                foreach (Property propertyType in type.Properties.Where(PropertyHasEnumType))
                {
                    var propertyViewModel = diagramSync.GetViewModel(propertyType);
                    if (propertyViewModel != null)
                    {
                        var controller = ControllerService.GetControllerForModel(propertyViewModel);
                        if (controller != null)
                        {
                            ((ElementController)controller).HideShape(hide);
                            controller.Refresh(true);
                        }
                    }
                }
            }
        }

        protected override Bitmap GetIcon()
        {
            return icon ?? (icon = ImageResources.EnumIcon);
        }

        protected internal override Action CreateAction(bool showTextEditor)
        {
            // showTextEditor is not used; the same member action is returned either way.
            return new AddEnumMemberAction(ControllerService);
        }

        protected override Documentation GetDocumentation()
        {
            return EnumModel.Documentation;
        }

        protected internal override Color GetShapeColor()
        {
            return EnumModel.ShapeColor;
        }

        protected internal override void SetShapeColor(Color value)
        {
            EnumModel.ShapeColor = value;
        }

        #endregion

        #region Properties

        public EnumType EnumModel
        {
            // Casts the base model to EnumType; any other model type throws InvalidCastException.
            get { return (EnumType)base.Class; }
        }

        #endregion

        #region Private methods

        private bool ClassHasPropertyWithEnumType(BaseClass c)
        {
            return c.Properties.Any(PropertyHasEnumType);
        }

        private bool PropertyHasEnumType(Property p)
        {
            // Both filters above rely on this comparison of the property's type with this
            // controller's enum.
            return p.Type == EnumModel;
        }

        #endregion
    }
}
