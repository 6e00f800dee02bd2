/*
 * Drives the diagram shape of an entity class. It registers the extra actions and a command
 * handler the shape supports, and builds a header line that shows either "abstract" or the base
 * class name with an icon. It sends add-child commands for relation properties to the controller
 * of the relation-properties view model. SyncViewModels visits every related element: associated
 * classes, association lines and their ends, end properties, complex or enum property types, and
 * derived and base inheritances. It pushes the same assign flag into each element's controller and
 * refreshes it. BuildShapes creates the icon and label that UpdateShapes later changes, and both
 * do so only when Skin.i() returns true.
 */
namespace EntityDeveloper
{
    using Devart.Diagram;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    internal class ClassShapeController : EntityControllerBase
    {
        /// <summary>
        /// Icon caches are static, so every instance shares them; each stays null until its getter
        /// first runs.
        /// </summary>
        private static Bitmap iconBitmap;
        private static Bitmap baseClassBitmap;
        /// <summary>
        /// Set only by BuildShapes when Skin.i() is true, and stays null otherwise. UpdateShapes
        /// uses these fields only under the same test.
        /// </summary>
        private TransparentImageShape imgView;
        private LabelShape baseLbl;

        public ClassShapeController(ControllerService controllerService, IModel associationModel) : base(controllerService, associationModel)
        {
            // Each call adds action types that this shape supports beyond those of
            // EntityControllerBase.
            base.RegisterAdditionalActions(new Type[] { typeof(ClassAttributesAction), typeof(AssociationAction) });
            base.RegisterAdditionalActions(new Type[] { typeof(InheritanceAction) });
            base.RegisterAdditionalActions(new Type[] { typeof(PropertyAction) });
            base.RegisterAdditionalActions(new Type[] { typeof(ComplexTypeAction) });
        }

        public Class ModelClass
        {
            get
            {
                return (Class) base.Class;
            }
        }

        /// <summary>
        /// Each call returns a new ClassSyncAction, passing the caller's assign flag to it through
        /// a(assign).
        /// </summary>
        protected internal override Devart.Diagram.Action CreateAction(bool assign)
        {
            ClassSyncAction action = new ClassSyncAction(base.ControllerService);
            action.a(assign);
            return action;
        }

        protected override void RegisterCommandHandlers()
        {
            base.RegisterCommandHandlers();
            base.CommandHandlers.Add(new ClassCommandHandler(this, base.ControllerService));
        }

        /// <summary>
        /// Every block repeats one pattern: find the view model through DiagramSyncService, skip if
        /// there is none, find its controller, skip if there is none, then set the assign flag and
        /// call Refresh(true). The casts expect the controller type that matches each model kind,
        /// and any other controller type raises InvalidCastException.
        /// </summary>
        protected override void SyncViewModels(bool assign)
        {
            DiagramSyncService service = base.ControllerService.Diagram.GetService<DiagramSyncService>();
            // For an association where this class is the parent, the element synced is the class
            // at the child end.
            foreach (Association association in this.ModelClass.ChildAssociations)
            {
                IModel viewModel = service.GetViewModel(association.Child.RelationClass);
                if (viewModel != null)
                {
                    Devart.Diagram.Controller controllerForModel = base.ControllerService.GetControllerForModel(viewModel);
                    if (controllerForModel != null)
                    {
                        ((EntityControllerBase) controllerForModel).IsAssign = assign;
                        controllerForModel.Refresh(true);
                    }
                }
                IModel model2 = service.GetViewModel(association);
                if (model2 != null)
                {
                    Devart.Diagram.Controller controller = base.ControllerService.GetControllerForModel(model2);
                    if (controller != null)
                    {
                        ((AssociationController) controller).b(assign);
                        controller.Refresh(true);
                    }
                }
                // The association's parent end is synced here, and its child end's properties are
                // synced below.
                IModel model3 = service.GetViewModel(association.Parent);
                if (model3 != null)
                {
                    Devart.Diagram.Controller controller2 = base.ControllerService.GetControllerForModel(model3);
                    if (controller2 != null)
                    {
                        ((AssignableController) (TypeController) controller2).a(assign);
                        controller2.Refresh(true);
                    }
                }
                // The properties synced belong to association.Child, the association end, not to
                // the class at that end.
                foreach (Property property in association.Child.Properties)
                {
                    IModel model4 = service.GetViewModel(property);
                    if (model4 != null)
                    {
                        Devart.Diagram.Controller controller3 = base.ControllerService.GetControllerForModel(model4);
                        if (controller3 != null)
                        {
                            ((AssignableController) (PropertyViewController) controller3).a(assign);
                            controller3.Refresh(true);
                        }
                    }
                }
            }
            // Mirrors the child loop for associations where this class is the child: it syncs the
            // parent-end class, the line, the child end and the parent end's properties.
            using (IEnumerator<Association> enumerator = this.ModelClass.ParentAssociations.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Association current = enumerator.Current;
                    IModel model = service.GetViewModel(current.Parent.RelationClass);
                    if (model != null)
                    {
                        Devart.Diagram.Controller controller = base.ControllerService.GetControllerForModel(model);
                        if (controller != null)
                        {
                            ((EntityControllerBase) controller).IsAssign = assign;
                            controller.Refresh(true);
                        }
                    }
                    IModel model2 = service.GetViewModel(current);
                    if (model2 != null)
                    {
                        Devart.Diagram.Controller controller2 = base.ControllerService.GetControllerForModel(model2);
                        if (controller2 != null)
                        {
                            ((AssociationController) controller2).b(assign);
                            controller2.Refresh(true);
                        }
                    }
                    IModel model3 = service.GetViewModel(current.Child);
                    if (model3 != null)
                    {
                        Devart.Diagram.Controller controller3 = base.ControllerService.GetControllerForModel(model3);
                        if (controller3 != null)
                        {
                            ((AssignableController) (TypeController) controller3).a(assign);
                            controller3.Refresh(true);
                        }
                    }
                    using (IEnumerator<Property> enumerator2 = current.Parent.Properties.GetEnumerator())
                    {
                        while (enumerator2.MoveNext())
                        {
                            IModel model4;
                            Devart.Diagram.Controller controller4;
                            Property current2 = enumerator2.Current;
                            model4 = service.GetViewModel(current2);
                            // A property with no view model is skipped, so the rest of the loop
                            // still runs.
                            if (model4 == null)
                            {
                                continue;
                            }
                            controller4 = base.ControllerService.GetControllerForModel(model4);
                            if (controller4 != null)
                            {
                                ((AssignableController) (PropertyViewController) controller4).a(assign);
                                controller4.Refresh(true);
                            }
                        }
                    }
                }
            }
            // Only properties of complex or enum type are used, and the shape synced is found from
            // the property's type, not from the property. An Int32 property, for example, is
            // skipped.
            using (IEnumerator<Property> enumerator3 = this.ModelClass.Properties.GetEnumerator())
            {
                while (enumerator3.MoveNext())
                {
                    IModel model7;
                    Devart.Diagram.Controller controller7;
                    Property property2 = enumerator3.Current;
                    if (!property2.IsComplexType && !property2.IsEnumType)
                    {
                        continue;
                    }
                    model7 = service.GetViewModel((object) property2.Type);
                    if (model7 == null)
                    {
                        continue;
                    }
                    controller7 = base.ControllerService.GetControllerForModel(model7);
                    if (controller7 != null)
                    {
                        ((EntityControllerBase) controller7).IsAssign = assign;
                        controller7.Refresh(true);
                    }
                }
            }
            // Each derived class shape and the inheritance line that leads to it get the flag.
            using (IEnumerator<Inheritance> enumerator4 = this.ModelClass.DerivedInheritances.GetEnumerator())
            {
                while (enumerator4.MoveNext())
                {
                    IModel model8;
                    Devart.Diagram.Controller controller8;
                    IModel model9;
                    Devart.Diagram.Controller controller9;
                    Inheritance inheritance = enumerator4.Current;
                    model8 = service.GetViewModel(inheritance.DerivedClass);
                    if (model8 != null)
                    {
                        controller8 = base.ControllerService.GetControllerForModel(model8);
                        if (controller8 != null)
                        {
                            ((EntityControllerBase) controller8).IsAssign = assign;
                            controller8.Refresh(true);
                        }
                    }
                    model9 = service.GetViewModel(inheritance);
                    if (model9 != null)
                    {
                        controller9 = base.ControllerService.GetControllerForModel(model9);
                        if (controller9 != null)
                        {
                            ((InheritanceController) controller9).b(assign);
                            controller9.Refresh(true);
                        }
                    }
                }
            }
            // BaseInheritance is null when the class has no base, and in that case this block does
            // nothing.
            if (this.ModelClass.BaseInheritance != null)
            {
                IModel model10 = service.GetViewModel(this.ModelClass.BaseInheritance.BaseClass);
                if (model10 != null)
                {
                    Devart.Diagram.Controller controller10 = base.ControllerService.GetControllerForModel(model10);
                    if (controller10 != null)
                    {
                        ((EntityControllerBase) controller10).IsAssign = assign;
                        controller10.Refresh(true);
                    }
                }
                // model10 is reused for the inheritance line after the base class shape has been
                // handled.
                model10 = service.GetViewModel(this.ModelClass.BaseInheritance);
                if (model10 != null)
                {
                    Devart.Diagram.Controller controller11 = base.ControllerService.GetControllerForModel(model10);
                    if (controller11 != null)
                    {
                        ((InheritanceController) controller11).b(assign);
                        controller11.Refresh(true);
                    }
                }
            }
        }

        /// <summary>
        /// The base builds the header and body first, so headerShape already has its size when the
        /// new label takes its width from it. The icon sits at 5,20 px and is 16 px square. The
        /// label starts at x=21, just right of the icon. With a 150 px header the label is
        /// 150-27=123 px wide. Its right anchor lets it stretch when the header resizes.
        /// </summary>
        protected override void BuildShapes(IShape shape, IShape headerShape, IShape bodyShape)
        {
            base.BuildShapes(shape, headerShape, bodyShape);
            MeasurementUnit pixelUnit = MeasurementUnits.PixelUnit;
            if (Skin.i())
            {
                this.imgView = new TransparentImageShape(base.ControllerService.ViewService, this);
                this.imgView.BeginUpdate();
                headerShape.AddChild(this.imgView);
                this.imgView.Image = this.BaseClassIcon;
                // The icon and label show only while the shape is selected or hovered.
                this.imgView.VisibilityMode = VisibilityMode.WhenSelectedOrMouseOver;
                this.imgView.Location = new PointD(5.0, 20.0, pixelUnit);
                this.imgView.Size = new SizeD(16.0, 16.0, pixelUnit);
                this.imgView.AnchorStyles = AnchorStyles.Top | AnchorStyles.Left;
                this.imgView.MakeTransparent();
                this.imgView.EndUpdate();
                this.baseLbl = new LabelShape(base.ControllerService.ViewService, this);
                this.baseLbl.BeginUpdate();
                this.baseLbl.VisibilityMode = VisibilityMode.WhenSelectedOrMouseOver;
                this.baseLbl.Location = new PointD(21.0, 22.0, pixelUnit);
                this.baseLbl.Size = new SizeD(headerShape.Size.Width - new Dimension(27.0, pixelUnit), new Dimension(16.0, pixelUnit));
                this.baseLbl.AnchorStyles = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
                this.baseLbl.Font = new Font("Tahoma", 7f);
                this.baseLbl.Cursor = DiagramCursors.SizeAll;
                headerShape.AddChild(this.baseLbl);
                this.baseLbl.EndUpdate();
            }
        }

        /// <summary>
        /// There are three cases. An abstract class shows the modifier name in lower case, Abstract
        /// giving "abstract", at x=5 with no icon. A class with a base shows the icon and the base
        /// name at x=21. Any other class hides the label. The image is cleared first, so only the
        /// base-class case shows an icon. An abstract class shows "abstract" even when it has a
        /// base.
        /// </summary>
        protected override void UpdateShapes(IShape shape)
        {
            base.UpdateShapes(shape);
            if (Skin.i())
            {
                this.imgView.BeginUpdate();
                this.baseLbl.BeginUpdate();
                this.imgView.Image = null;
                this.baseLbl.Visible = true;
                if (this.ModelClass.InheritanceModifier == ClassInheritanceModifier.Abstract)
                {
                    this.baseLbl.Text = this.ModelClass.InheritanceModifier.ToString().ToLower();
                    this.baseLbl.Location = new PointD(5.0, 22.0, MeasurementUnits.PixelUnit);
                }
                else if (this.ModelClass.BaseClass != null)
                {
                    this.imgView.Image = this.BaseClassIcon;
                    this.baseLbl.Text = this.ModelClass.BaseClass.Name;
                    this.baseLbl.Location = new PointD(21.0, 22.0, MeasurementUnits.PixelUnit);
                }
                else
                {
                    this.baseLbl.Visible = false;
                }
                this.baseLbl.EndUpdate();
                this.imgView.EndUpdate();
            }
            // The second child is refreshed only when it exists, so that an index out of range
            // cannot occur.
            if (base.Children.Count > 1)
            {
                base.Children[1].Refresh();
            }
            // A derived class shape that uses this controller shows this class's name as its base
            // label, so refreshing derived shapes keeps that text current after a rename.
            this.RefreshDerivedClasses();
        }

        protected override Bitmap Icon
        {
            get
            {
                // The first call loads the bitmap through IconResources.j(), and later calls reuse
                // the cached one.
                if (ClassShapeController.iconBitmap == null)
                {
                    ClassShapeController.iconBitmap = IconResources.j();
                }
                return ClassShapeController.iconBitmap;
            }
        }

        /// <summary>
        /// Only refreshes the controllers and leaves their assign flags alone. Derived classes
        /// without a view model or controller are skipped.
        /// </summary>
        private void RefreshDerivedClasses()
        {
            foreach (Class class2 in this.ModelClass.DerivedClasses)
            {
                IModel viewModel = base.ControllerService.Diagram.GetService<DiagramSyncService>().GetViewModel(class2);
                if (viewModel != null)
                {
                    Devart.Diagram.Controller controllerForModel = base.ControllerService.GetControllerForModel(viewModel);
                    if (controllerForModel != null)
                    {
                        controllerForModel.Refresh(true);
                    }
                }
            }
        }

        protected override Documentation GetDocumentation()
        {
            return this.ModelClass.Documentation;
        }

        protected internal override Color Color
        {
            get
            {
                // Shape color is stored on the model class, so it is kept with the model and read
                // back on each access.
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
                // Relation-property children go to the controller of the RelationProperties view
                // model, and other add-child commands go to the base.
                if (!(command.Child is RelationPropertyVwModel))
                {
                    base.ExecuteCommand(sender, e);
                }
                else
                {
                    Devart.Diagram.Controller controllerForModel = base.ControllerService.GetControllerForModel(((ClassVwModel) base.Model).RelationProperties);
                    controllerForModel.Execute(command);
                }
            }
        }

        protected override void ValidateCommand(object sender, CommandValidateEventArgs e)
        {
            // The base decides first. Only a command it rejects is offered to the
            // relation-properties controller, matching the routing in ExecuteCommand. If that
            // controller is missing, the command stays unsupported.
            base.ValidateCommand(sender, e);
            if (!e.IsSupported)
            {
                Devart.Diagram.Controller controllerForModel = base.ControllerService.GetControllerForModel(((ClassVwModel) base.Model).RelationProperties);
                e.IsSupported = (controllerForModel != null) && controllerForModel.IsCommandSupported(e.Command);
            }
        }

        /// <summary>
        /// Lazily cached through IconResources.i(), and used both when the icon is built and when
        /// it is updated.
        /// </summary>
        private Bitmap BaseClassIcon
        {
            get
            {
                if (ClassShapeController.baseClassBitmap == null)
                {
                    ClassShapeController.baseClassBitmap = IconResources.i();
                }
                return ClassShapeController.baseClassBitmap;
            }
        }
    }
}
