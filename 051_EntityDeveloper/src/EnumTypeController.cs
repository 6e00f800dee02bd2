/*
 * Diagram controller for enum type shapes: it exposes the model as an EnumType and supplies its
 * icon, documentation, panel colour and an action that adds enum members. When derived controllers
 * are refreshed, it finds each class or complex type that has a property of this enum type. It
 * then refreshes the controller of that type's shape and of each such property, passing the assign
 * flag down.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using EntityDeveloper;
using Devart.Diagram;
using Devart.Diagram.Theme;
using System.Windows.Forms;

namespace EntityDeveloper
{
    internal class EnumTypeController : ShapeObjectControllerBase
    {
        public EnumTypeController(ControllerService controllerService, Devart.Diagram.IModel model)
          : base(controllerService, model)
        {
        }

        public EnumType Class
        {
            get
            {
                return (EnumType)base.Class;
            }
        }

        protected override void RegisterCommandHandlers()
        {
            base.RegisterCommandHandlers();
            CommandHandlers.Add(new SelectEnumOrComplexTypeCommandHandler(this, ControllerService));
        }

        protected override void RefreshDerivedControllersInternal(bool assign)
        {
            var diagramSyncService = ControllerService.Diagram.GetService<DiagramSyncService>();
            // Only types with at least one property typed as this enum are visited; Union also
            // drops an object listed in both collections, so it is refreshed once.
            foreach (BaseClass baseClass in this.Class.Model.Classes.OfType<BaseClass>().Union(this.Class.Model.ComplexTypes.OfType<BaseClass>()).Where(c => c.Properties.Any(p => p.Type == this.Class)))
            {
                // A null view model means the type has no shape here; its own refresh is skipped,
                // but its properties are still checked below.
                IModel @class = diagramSyncService.GetViewModel(baseClass);
                if (@class != null)
                {
                    Controller controller = ControllerService.GetControllerForModel(@class);
                    if (controller != null)
                    {
                        ((ShapeObjectControllerBase)controller).IsAssign = assign;
                        controller.Refresh(true);
                    }
                }
                foreach (Property property in baseClass.Properties.Where(p => p.Type == this.Class))
                {
                    var m = diagramSyncService.GetViewModel(property);
                    if (m != null)
                    {
                        Controller controller = ControllerService.GetControllerForModel(m);
                        if (controller != null)
                        {
                            ((PropertyController)controller).IsAssign = assign;
                            controller.Refresh(true);
                        }
                    }
                }
            }
        }

        private static Bitmap iconBitmap;
        protected override Bitmap IconBitmap
        {
            get
            {
                // The static cache loads the themed icon once and shares it across all enum
                // controllers.
                if (iconBitmap == null)
                {
                    iconBitmap = ThemedImages.EnumType;
                }
                return iconBitmap;
            }
        }

        protected internal override Devart.Diagram.Action GetAddChildAction(bool showEditor)
        {
            return new AddEnumMemberAction(ControllerService);
        }

        protected override Documentation GetDocumentation()
        {
            return Class.Documentation;
        }

        protected internal override Color PanelDefaultColor
        {
            get
            {
                return Class.ShapeColor;
            }
            set
            {
                // The colour is written to the EnumType model, so it stays with the model rather
                // than with this controller.
                Class.ShapeColor = value;
            }
        }
    }
}
