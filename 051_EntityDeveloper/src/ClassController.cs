/*
 * Controls the diagram shape for a class model. It registers extra action types, adds a class
 * command handler, and, when the skin shows shape labels, adds an icon and a text label inside the
 * template shape. On each update it fills that label with "abstract" or with the base class name.
 * When related objects are hidden or shown, UpdateRelatedViewModels maps each related model object
 * to its view model through DiagramSyncService, then to that view model's controller, sets or
 * hides the shape, and refreshes it. Add-child commands for relation properties are passed on to
 * the controller of the class's RelationProperties view model. CreateShapes must run before
 * UpdateShapes, because UpdateShapes uses the two label shapes that CreateShapes creates.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Devart.Diagram;

namespace EntityDeveloper
{
    internal class ClassController : ShapeControllerBase
    {
        /// <summary>
        /// Created in CreateShapes only when Skin.ShowShapeLabel is true; UpdateShapes reads these
        /// two fields under the same flag.
        /// </summary>
        private TransparentImageShape iconShape;
        private LabelShape textShape;
        /// <summary>
        /// Both bitmaps are loaded from ImageResources on first use and cached for the controller's
        /// lifetime.
        /// </summary>
        private Bitmap icon;
        private Bitmap inheritanceIcon;

        #region .ctor

        public ClassController(ControllerService controllerService, IModel model) : base(controllerService, model)
        {
            // Five action types are passed in four calls, the first call with two types.
            RegisterAdditionalActions(new[] { typeof(ClassAdditionalActionOne), typeof(ClassAdditionalActionTwo) });
            RegisterAdditionalActions(new[] { typeof(ClassAdditionalActionThree) });
            RegisterAdditionalActions(new[] { typeof(ClassAdditionalActionFour) });
            RegisterAdditionalActions(new[] { typeof(ClassAdditionalActionFive) });
        }

        #endregion

        #region Methods

        protected internal override Action CreateAction(bool showTextEditor)
        {
            // showTextEditor becomes IsRepeatable; when it is false,
            // AddPropertyAction2.InternalExecute follows a successful add with EditAction.
            return new AddPropertyAction2(this.ControllerService) { IsRepeatable = showTextEditor };
        }

        protected override void AddCommandHandlers()
        {
            base.AddCommandHandlers();
            // The base handlers are added first, and ClassCommandHandler is appended after them.
            CommandHandlers.Add(new ClassCommandHandler(this, ControllerService));
        }

        protected override void UpdateRelatedViewModels(bool hide)
        {
            // A null view model means the related object has no view model on this diagram, so
            // every block below skips it.
            var diagramSync = this.ControllerService.Diagram.GetService<DiagramSyncService>();
            // For each child association, the child's RelationClass gets IsAssign = hide, the
            // association line is hidden, the parent end's element is hidden, and so is each
            // property of the child end. Each controller is cast without a type check, so its type
            // must match the cast or an InvalidCastException is thrown.
            foreach (Association assoc in this.ClassModel.ChildAssociations)
            {
                var classViewModel = diagramSync.GetViewModel(assoc.Child.RelationClass);
                if (classViewModel != null)
                {
                    var controller = ControllerService.GetControllerForModel(classViewModel);
                    if (controller != null)
                    {
                        ((ShapeControllerBase)controller).IsAssign = hide;
                        controller.Refresh(true);
                    }
                }

                var assocViewModel = diagramSync.GetViewModel(assoc);
                if (assocViewModel != null)
                {
                    var controller = ControllerService.GetControllerForModel(assocViewModel);
                    if (controller != null)
                    {
                        ((AssociationController)controller).HideAssociation(hide);
                        controller.Refresh(true);
                    }
                }

                var parentViewModel = diagramSync.GetViewModel(assoc.Parent);
                if (parentViewModel != null)
                {
                    var controller = ControllerService.GetControllerForModel(parentViewModel);
                    if (controller != null)
                    {
                        ((ElementController)controller).HideShape(hide);
                        controller.Refresh(true);
                    }
                }

                foreach (Property property in assoc.Child.Properties)
                {
                    var propertyViewModel = diagramSync.GetViewModel(property);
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

            // Mirrors the loop above for parent associations, with the roles swapped: the parent's
            // RelationClass is marked, and the child end and the parent end's properties are
            // hidden.
            foreach (Association assoc in this.ClassModel.ParentAssociations)
            {
                var classViewModel = diagramSync.GetViewModel(assoc.Parent.RelationClass);
                if (classViewModel != null)
                {
                    var controller = ControllerService.GetControllerForModel(classViewModel);
                    if (controller != null)
                    {
                        ((ShapeControllerBase)controller).IsAssign = hide;
                        controller.Refresh(true);
                    }
                }

                var assocViewModel = diagramSync.GetViewModel(assoc);
                if (assocViewModel != null)
                {
                    var controller = ControllerService.GetControllerForModel(assocViewModel);
                    if (controller != null)
                    {
                        ((AssociationController)controller).HideAssociation(hide);
                        controller.Refresh(true);
                    }
                }

                var parentViewModel = diagramSync.GetViewModel(assoc.Child);
                if (parentViewModel != null)
                {
                    var controller = ControllerService.GetControllerForModel(parentViewModel);
                    if (controller != null)
                    {
                        ((ElementController)controller).HideShape(hide);
                        controller.Refresh(true);
                    }
                }

                foreach (Property property in assoc.Parent.Properties)
                {
                    var propertyViewModel = diagramSync.GetViewModel(property);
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


            // Only properties whose type is a complex or enum type are taken; the shape of that
            // type gets IsAssign = hide.
            foreach (var complexTypeProperty in
                this.ClassModel.Properties.Where(p => p.IsComplexType || p.IsEnumType))
            {
                // The cast to object makes the call bind to a GetViewModel overload that takes
                // object.
                var classViewModel = diagramSync.GetViewModel((object)complexTypeProperty.Type);
                if (classViewModel != null)
                {
                    var controller = ControllerService.GetControllerForModel(classViewModel);
                    if (controller != null)
                    {
                        ((ShapeObjectControllerBase)controller).IsAssign = hide;
                        controller.Refresh(true);
                    }
                }
            }

            // Each inheritance that derives from this class marks the derived class's shape and
            // hides the inheritance line.
            foreach (Inheritance inheritance in this.ClassModel.DerivedInheritances)
            {
                var classViewModel = diagramSync.GetViewModel(inheritance.DerivedClass);
                if (classViewModel != null)
                {
                    var controller = ControllerService.GetControllerForModel(classViewModel);
                    if (controller != null)
                    {
                        ((ShapeControllerBase)controller).IsAssign = hide;
                        controller.Refresh(true);
                    }
                }

                var inheritanceViewModel = diagramSync.GetViewModel(inheritance);
                if (inheritanceViewModel != null)
                {
                    var controller = ControllerService.GetControllerForModel(inheritanceViewModel);
                    if (controller != null)
                    {
                        ((InheritanceController)controller).HideInheritance(hide);
                        controller.Refresh(true);
                    }
                }
            }
            {
                // BaseInheritance is null when the class has no base, and then nothing is done.
                if (this.ClassModel.BaseInheritance != null)
                {
                    var classViewModel =
                        diagramSync.GetViewModel(this.ClassModel.BaseInheritance.BaseClass);
                    if (classViewModel != null)
                    {
                        var controller = ControllerService.GetControllerForModel(classViewModel);
                        if (controller != null)
                        {
                            ((ShapeControllerBase)controller).IsAssign = hide;
                            controller.Refresh(true);
                        }
                    }

                    var inheritanceViewModel = diagramSync.GetViewModel(
                        this.ClassModel.BaseInheritance);
                    if (inheritanceViewModel != null)
                    {
                        var controller = ControllerService.GetControllerForModel(inheritanceViewModel);
                        if (controller != null)
                        {
                            ((InheritanceController)controller).HideInheritance(hide);
                            controller.Refresh(true);
                        }
                    }
                }
            }
        }

        protected override void CreateShapes(IShape target, IShape templateShape,
            IShape templateShadow)
        {
            // The base call runs first so the template shape is built before the child shapes are
            // added to it.
            base.CreateShapes(target, templateShape, templateShadow);

            var mu = MeasurementUnits.PixelUnit;

            // Without this flag no label shapes exist; UpdateShapes checks the same flag before
            // using them.
            if (Skin.ShowShapeLabel)
            {
                iconShape = new TransparentImageShape(this.ControllerService.ViewService, this);
                // BeginUpdate and EndUpdate bracket the property changes so they are applied as
                // one batch.
                iconShape.BeginUpdate();
                ((ITreeItem<IShape>)templateShape).AddChild(iconShape);
                iconShape.Image = InheritanceIcon;
                iconShape.VisibilityMode = VisibilityMode.Detail;
                // The 16×16 icon sits at x = 5, so it ends at x = 21, which is where the text
                // label starts.
                iconShape.Location = new PointD(5, 20, mu);
                iconShape.Size = new SizeD(16, 16, mu);
                iconShape.AnchorStyles = AnchorStyles.Top | AnchorStyles.Left;
                iconShape.MakeTransparent();
                iconShape.EndUpdate();

                textShape = new LabelShape(this.ControllerService.ViewService, this);
                textShape.BeginUpdate();

                textShape.VisibilityMode = VisibilityMode.Detail;
                textShape.Location = new PointD(21, 22, mu);
                // The width is the template width minus 27 px. For a 200 px shape: 200 − 27 = 173,
                // so the label spans x = 21 to 194 and leaves a 6 px right margin. The right
                // anchor keeps that margin when the shape is resized.
                textShape.Size = new SizeD(templateShape.Size.Width - new Dimension(27, mu), new Dimension(16, mu));
                textShape.AnchorStyles = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                textShape.Font = new Font("Tahoma", 7f);
                // The label area shows a move cursor instead of a text cursor.
                textShape.Cursor = DiagramCursors.SizeAll;

                ((ITreeItem<IShape>)templateShape).AddChild(textShape);
                textShape.EndUpdate();
            }
        }

        protected override void UpdateShapes(IShape shape)
        {
            base.UpdateShapes(shape);

            if (Skin.ShowShapeLabel)
            {
                iconShape.BeginUpdate();
                textShape.BeginUpdate();

                // The icon and visibility are reset on every update, so the state left by the
                // previous update does not carry over.
                iconShape.Image = null;
                textShape.Visible = true;

                // Abstract is checked first, so an abstract class that also has a base shows
                // "abstract" and not the base name. The text is the enum value's name in lower
                // case, moved to x = 5 because no icon is drawn.
                if (ClassModel.InheritanceModifier == ClassInheritanceModifier.Abstract)
                {
                    textShape.Text = ClassModel.InheritanceModifier.ToString().ToLower();
                    textShape.Location = new PointD(5, 22, MeasurementUnits.PixelUnit);
                }
                else if (ClassModel.BaseClass != null)
                {
                    // A base class shows the inheritance icon with the base's name next to it, at
                    // x = 21, just right of the icon.
                    iconShape.Image = InheritanceIcon;
                    textShape.Text = ((ModelObjectBase)ClassModel.BaseClass).Name;
                    textShape.Location = new PointD(21, 22, MeasurementUnits.PixelUnit);
                }
                else
                    textShape.Visible = false;

                textShape.EndUpdate();
                iconShape.EndUpdate();
            }

            // The second child is refreshed only when at least two children exist, which avoids an
            // index out of range.
            if (Children.Count > 1)
                Children[1].Refresh();

            // Derived classes display this class's name as their base, so their controllers are
            // refreshed after this one updates.
            UpdateDerivedClasses();
        }

        private void UpdateDerivedClasses()
        {
            foreach (Class derivedClass in ClassModel.DerivedClasses)
            {
                var diagramSync = this.ControllerService.Diagram.GetService<DiagramSyncService>();
                var classViewModel = diagramSync.GetViewModel(derivedClass);
                if (classViewModel != null)
                {
                    var controller = ControllerService.GetControllerForModel(classViewModel);
                    if (controller != null)
                        controller.Refresh(true);
                }
            }
        }

        protected override Bitmap GetIcon()
        {
            // ??= style lazy load: the first call reads ImageResources.ClassIcon, and later calls
            // return the cached bitmap.
            return this.icon ?? (this.icon = ImageResources.ClassIcon);
        }

        protected override Documentation GetDocumentation()
        {
            // Documentation is read through the BaseClass type of the model.
            return ((BaseClass)ClassModel).Documentation;
        }

        protected internal override Color GetShapeColor()
        {
            return ClassModel.ShapeColor;
        }

        protected internal override void SetShapeColor(Color value)
        {
            ClassModel.ShapeColor = value;
        }

        #endregion

        #region Properties

        public Class ClassModel
        {
            // Casts the base model to Class; a controller built for another model type would throw
            // InvalidCastException here.
            get { return (Class)base.Class; }
        }

        #endregion

        #region Private

        private Bitmap InheritanceIcon
        {
            get { return inheritanceIcon ?? (inheritanceIcon = ImageResources.BaseClassIcon); }
        }

        protected override void OnCommandExecute(object sender, CommandExecuteEventArgs args)
        {
            // Commands other than AddChildCommand are neither handled here nor passed to the base.
            var command = args.Command as AddChildCommand;
            if (command != null)
            {
                // A relation-property child is executed by the controller of the class view
                // model's RelationProperties, not by this controller.
                if (command.Child is RelationPropertyVwModel)
                {
                    var ctrl =
                        ControllerService.GetControllerForModel(((ClassVwModel)Model).RelationProperties);
                    ctrl.Execute(command);
                }
                else
                    base.OnCommandExecute(sender, args);
            }
        }

        protected override void OnCommandValidate(object sender, CommandValidateEventArgs args)
        {
            // Base validation runs first; the RelationProperties controller is asked only when the
            // base does not support the command.
            base.OnCommandValidate(sender, args);
            if (args.IsSupported)
                return;
            var ctrl =
                ControllerService.GetControllerForModel(((ClassVwModel)Model).RelationProperties);
            // A missing RelationProperties controller leaves the command unsupported.
            args.IsSupported = ctrl != null && ctrl.IsCommandSupported(args.Command);
        }

        #endregion
    }
}
