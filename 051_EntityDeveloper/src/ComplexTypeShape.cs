/*
 * Drives the diagram shape of a class. It builds and fills an inheritance label and icon inside
 * the shape, and routes relation-property commands to another controller. It also shows or hides
 * every diagram element linked to the class. Linked elements are found in two steps: the diagram's
 * sync service maps a model object to its view model, and the controller service maps that view
 * model to its controller. A null at either step skips that element. The label and icon exist only
 * when colored shapes are on; PopulateInnerShapes creates them before FillShape updates them.
 */
namespace EntityDeveloper
{
    using System;
    using System.Drawing;
    using Devart.Diagram;

  internal class ClassController : ModelController
  {
    public ClassController(ControllerService controllerService, IModel model) : base(controllerService, model)
    {
      RegisterAdditionalActions(new Type[] { typeof(ClassExtraActionOne), typeof(ClassExtraActionTwo) });
      RegisterAdditionalActions(new Type[] { typeof(ClassExtraActionThree) });
      RegisterAdditionalActions(new Type[] { typeof(ClassExtraActionFour) });
      RegisterAdditionalActions(new Type[] { typeof(ClassExtraActionFive) });
    }
    
    public Class CurrentClass
    {
      [System.Diagnostics.DebuggerNonUserCode]
      get { return (Class)this.Class; }
    }

    /// <summary>
    /// Builds the add-property action for this class and passes through whether the new property
    /// should be selected once added.
    /// </summary>
    protected internal override Devart.Diagram.Action CreateAction(bool selectOnAdd)
    {
      AddPropertyAction2 action = new AddPropertyAction2(ControllerService);
      action.SelectOnAdd = selectOnAdd;
      return action;
    }

    protected override void RegisterCommandHandlers()
    {
      base.RegisterCommandHandlers();
      this.CommandHandlers.Add(new ClassCommandHandler(this, this.ControllerService));
    }

    /// <summary>
    /// Uses isShow to show or hide everything linked to this class: each association's relation
    /// class, line, opposite-end role and end properties, the types of complex or enum properties,
    /// derived classes and their inheritance lines, and the base class with its line. Classes are
    /// toggled through IsAssign and links or members through ShowElement or ShowRole, and each
    /// changed controller is refreshed at once.
    /// </summary>
    protected override void RefreshRelatedControllers(bool isShow)
    {
      DiagramSyncService diagramSyncService = ControllerService.Diagram.GetService<DiagramSyncService>();

      // For each child association, the Child end supplies the relation class and properties,
      // while the role that is toggled belongs to the Parent end; the parent-association loop
      // below mirrors this with the ends swapped.
      foreach (Association association in CurrentClass.ChildAssociations)
      {
        IModel assoicationClassModel = diagramSyncService.GetViewModel(association.Child.RelationClass);
        if (assoicationClassModel != null)
        {
          // Each controller found is cast to the type expected for its element, so a controller of
          // another type raises InvalidCastException.
          Controller assoicationClassController = ControllerService.GetControllerForModel(assoicationClassModel);
          if (assoicationClassController != null)
          {
            ((ModelController)assoicationClassController).IsAssign = isShow;
            assoicationClassController.Refresh(true);
          }
        }

        IModel associationModel = diagramSyncService.GetViewModel(association);
        if (associationModel != null)
        {
          Controller associationController = ControllerService.GetControllerForModel(associationModel);
          if (associationController != null)
          {
            ((AssociationController)associationController).ShowElement(isShow);
            associationController.Refresh(true);
          }
        }

        IModel parentModel = diagramSyncService.GetViewModel(association.Parent);
        if (parentModel != null)
        {
          Controller parentController = ControllerService.GetControllerForModel(parentModel);
          if (parentController != null)
          {
            ((RelationController)parentController).ShowRole(isShow);
            parentController.Refresh(true);
          }
        }

        foreach (Property property in association.Child.Properties)
        {
          IModel propertyModel = diagramSyncService.GetViewModel(property);
          if (propertyModel != null)
          {
            Controller propertyController = ControllerService.GetControllerForModel(propertyModel);
            if (propertyController != null)
            {
              ((PropertyController)propertyController).ShowElement(isShow);
              propertyController.Refresh(true);
            }
          }
        }
      }
      
      
      foreach (Association association in CurrentClass.ParentAssociations)
      {
        IModel assoicationClassModel = diagramSyncService.GetViewModel(association.Parent.RelationClass);
        if (assoicationClassModel != null)
        {
          Controller assoicationClassController = ControllerService.GetControllerForModel(assoicationClassModel);
          if (assoicationClassController != null)
          {
            ((ModelController)assoicationClassController).IsAssign = isShow;
            assoicationClassController.Refresh(true);
          }
        }
        IModel associationModel = diagramSyncService.GetViewModel(association);
        if (associationModel != null)
        {
          Controller associationController = ControllerService.GetControllerForModel(associationModel);
          if (associationController != null)
          {
            ((AssociationController)associationController).ShowElement(isShow);
            associationController.Refresh(true);
          }
        }

        IModel childModel = diagramSyncService.GetViewModel(association.Child);
        if (childModel != null)
        {
          Controller childController = ControllerService.GetControllerForModel(childModel);
          if (childController != null)
          {
            ((RelationController)childController).ShowRole(isShow);
            childController.Refresh(true);
          }
        }

        foreach (Property property in association.Parent.Properties)
        {
          IModel propertyModel = diagramSyncService.GetViewModel(property);
          if (propertyModel != null)
          {
            Controller propertyController = ControllerService.GetControllerForModel(propertyModel);
            if (propertyController != null)
            {
              ((PropertyController)propertyController).ShowElement(isShow);
              propertyController.Refresh(true);
            }
          }
        }
      }


      foreach (Property property in CurrentClass.Properties)
      {
        // Only properties of complex or enum type have their type's view model looked up; all
        // other properties are skipped.
        if (property.IsComplexType || property.IsEnumType)
        {    
          IModel typeModel = diagramSyncService.GetViewModel(property.Type);
          if (typeModel != null)
          {
            Controller typeController = ControllerService.GetControllerForModel(typeModel);
            if (typeController != null)
            {
              ((ModelController)typeController).IsAssign = isShow;
              typeController.Refresh(true);
            }
          }
        }
      }

      foreach (Inheritance inheritance in CurrentClass.DerivedInheritances)
      {
        IModel derivedModel = diagramSyncService.GetViewModel(inheritance.DerivedClass);
        if (derivedModel != null)
        {
          Controller derivedController = ControllerService.GetControllerForModel(derivedModel);
          if (derivedController != null)
          {
            ((ModelController)derivedController).IsAssign = isShow;
            derivedController.Refresh(true);
          }
        }

        IModel inheritanceModel = diagramSyncService.GetViewModel(inheritance);
        if (inheritanceModel != null)
        {
          Controller inheritanceController = ControllerService.GetControllerForModel(inheritanceModel);
          if (inheritanceController != null)
          {
            ((InheritanceController)inheritanceController).ShowElement(isShow);
            inheritanceController.Refresh(true);
          }
        }
      }

      // BaseInheritance is a single reference, so the base class and its inheritance line are
      // toggled once, or not at all when it is null.
      if (CurrentClass.BaseInheritance != null)
      {
        IModel baseModel = diagramSyncService.GetViewModel(CurrentClass.BaseInheritance.BaseClass);
        if (baseModel != null)
        {
          Controller baseController = ControllerService.GetControllerForModel(baseModel);
          if (baseController != null)
          {
            ((ModelController)baseController).IsAssign = isShow;
            baseController.Refresh(true);
          }
        }

        IModel inheritanceModel = diagramSyncService.GetViewModel(CurrentClass.BaseInheritance);
        if (inheritanceModel != null)
        {
          Controller inheritanceController = ControllerService.GetControllerForModel(inheritanceModel);
          if (inheritanceController != null)
          {
            ((InheritanceController)inheritanceController).ShowElement(isShow);
            inheritanceController.Refresh(true);
          }
        }
      }
    }

    /// <summary>
    /// When colored shapes are on, adds an icon and an inheritance label to the fixed shape.
    /// Otherwise neither child shape is created here, and FillShape does not touch them either.
    /// </summary>
    protected override void PopulateInnerShapes(IShape outerShape, IShape fixedShape, IShape collapsedShape)
    {
      base.PopulateInnerShapes(outerShape, fixedShape, collapsedShape);

      MeasurementUnit unit = MeasurementUnits.PixelUnit;

      if (Skin.ColorShapes())
      { 
        iconShape = new TransparentImageShape(ControllerService.ViewService, this);
        iconShape.BeginUpdate();
        fixedShape.AddChild(iconShape);
        iconShape.Image = IconColorImage;
        iconShape.VisibilityMode = VisibilityMode.VisibleOnMouseOver;
        // Pixel layout: the 16x16 icon spans x 5 to 21, and the label starts at x 21, right beside
        // it.
        iconShape.Location = new PointD(5.0, 20.0, unit);
        iconShape.Size = new SizeD(16.0, 16.0, unit);
        iconShape.AnchorStyles = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
        iconShape.MakeTransparent();
        iconShape.EndUpdate();

        inheritanceShape = new LabelShape(ControllerService.ViewService, this);
        inheritanceShape.BeginUpdate();
        inheritanceShape.VisibilityMode = VisibilityMode.VisibleOnMouseOver;
        inheritanceShape.Location = new PointD(21.0, 22.0, unit);
        // The label width is the fixed shape's width less 27 px, which leaves 6 px on the right.
        // For example, a 150 px shape gives a 123 px label spanning x 21 to 144. The Left and
        // Right anchors let the label stretch with the shape.
        inheritanceShape.Size = new SizeD(fixedShape.Size.Width - new Dimension(27.0, unit), new Dimension(16.0, unit));
        inheritanceShape.AnchorStyles = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        inheritanceShape.Font = new Font("Tahoma", 7.0f);
        inheritanceShape.Cursor = DiagramCursors.SizeAll;
        fixedShape.AddChild(inheritanceShape);
        inheritanceShape.EndUpdate();
      }
    }

    /// <summary>
    /// Sets the label and icon from the class. An abstract class shows the word abstract with no
    /// icon, a class with a base class shows the icon and the base class name, and any other class
    /// hides the label. This step relies on PopulateInnerShapes having created both child shapes
    /// under the same colored-shapes check.
    /// </summary>
    protected override void FillShape(IShape shapeToFill)
    {
      base.FillShape(shapeToFill);

      if (Skin.ColorShapes())
      {
        iconShape.BeginUpdate();
        inheritanceShape.BeginUpdate();
        iconShape.Image = null;
        inheritanceShape.Visible = true;
        // Abstract is checked first, so an abstract class that also has a base class shows only
        // abstract.
        if (CurrentClass.InheritanceModifier == ClassInheritanceModifier.Abstract)
        {
          // The lowercased enum name becomes the label text, and the label moves to x 5 to fill
          // the empty icon slot.
          inheritanceShape.Text = CurrentClass.InheritanceModifier.ToString().ToLower();
          inheritanceShape.Location = new PointD(5.0, 22.0, MeasurementUnits.PixelUnit);
        }
        else if (CurrentClass.BaseClass != null)
        {
          iconShape.Image = IconColorImage;
          inheritanceShape.Text = CurrentClass.BaseClass.Name;
          inheritanceShape.Location = new PointD(21.0, 22.0, MeasurementUnits.PixelUnit);
        }
        else
          inheritanceShape.Visible = false;
        
        inheritanceShape.EndUpdate();
        iconShape.EndUpdate();
      }

      if (this.Children.Count > 1)
      {
        this.Children[1].Refresh();
      }
      // Derived classes show this class's name in their inheritance label, so each of their
      // controllers is refreshed as well.
      this.RefreshDerivedClasses();
    }

    protected override Bitmap Icon
    {
      get
      {
        // The bitmap is held in a static field, so it is loaded once and shared by every class
        // controller.
        if (shapeImage == null)
        {
          shapeImage = ClassIcons.ClassImage();
        }
        return shapeImage;
      }
    }

    /// <summary>
    /// Refreshes the controller of each derived class that has both a view model and a controller
    /// on this diagram; a derived class lacking either is skipped.
    /// </summary>
    private void RefreshDerivedClasses()
    {
      foreach (Class derivedClass in CurrentClass.DerivedClasses)
      {
        IModel viewModel = ControllerService.Diagram.GetService<DiagramSyncService>().GetViewModel(derivedClass);
        if (viewModel != null)
        {
          Controller controller = ControllerService.GetControllerForModel(viewModel);
          if (controller != null)
          {
            controller.Refresh(true);
          }
        }
      }
    }

    protected override Documentation GetDocumentation()
    {
      return CurrentClass.Documentation;
    }

    [System.Diagnostics.DebuggerNonUserCode]
    protected internal override Color GetShapeColor()
    {
      return CurrentClass.ShapeColor;
    }

    [System.Diagnostics.DebuggerNonUserCode]
    protected internal override void SetShapeColor(Color value)
    {
      CurrentClass.ShapeColor = value;
    }

    /// <summary>
    /// An AddChildCommand whose child is a relation property view model is redirected to the
    /// controller of the class view model's relation-properties model. Other AddChildCommands go to
    /// the base handler, and commands of any other type get no handling here.
    /// </summary>
    protected override void ExecuteCommand(object sender, CommandExecuteEventArgs e)
    {
      AddChildCommand addChildCommand = e.Command as AddChildCommand;
      if (addChildCommand != null)
      {
        if (addChildCommand.Child is RelationPropertyVwModel)
        {
          Controller controller = ControllerService.GetControllerForModel((IModel)((ClassVwModel)Model).RelationProperties);
          controller.Execute(addChildCommand);
          return;
        }

        base.ExecuteCommand(sender, e);
      }
    }

    /// <summary>
    /// A command the base does not support is checked against the relation-properties controller,
    /// so the class shape also accepts commands only that controller handles. If no such controller
    /// exists, the command stays unsupported.
    /// </summary>
    protected override void ValidateCommand(object sender, CommandValidateEventArgs e)
    {
      base.ValidateCommand(sender, e);
      if (e.IsSupported)
      {
        return;
      }

      Controller controller = ControllerService.GetControllerForModel((IModel)((ClassVwModel)Model).RelationProperties);
      e.IsSupported = controller != null && controller.IsCommandSupported(e.Command);
    }

// ---------- private fields -------------
    private TransparentImageShape iconShape;
    /// <summary>
    /// The icon and label child shapes are assigned only by PopulateInnerShapes when colored shapes
    /// are on.
    /// </summary>
    private LabelShape inheritanceShape;
    /// <summary>
    /// These static bitmaps are shared by all instances and are loaded lazily by Icon and
    /// IconColorImage.
    /// </summary>
    private static System.Drawing.Bitmap shapeImage;
    private static System.Drawing.Bitmap iconImage;
    /// <summary>
    /// Lazily loads the image shown beside the base class name; PopulateInnerShapes also assigns it
    /// to every new colored icon until FillShape resets it.
    /// </summary>
    private Bitmap IconColorImage
    {
      get
      {
        if (iconImage == null)
        {
          iconImage = ClassIcons.BaseClassImage();
        }
        return iconImage;
      }
    }
  }
}
