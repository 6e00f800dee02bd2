using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Devart.Diagram;

namespace EntityDeveloper
{
  // A member row of a shape. While a related shape is selected the row is marked (IsAssign): its
  // name is drawn bold in the assign colour.
  internal abstract class ElementController : Controller
  {
    protected ElementController(ControllerService controllerService, IModel model) : base(controllerService, model) { }

    public bool IsAssign { get; set; }

    public void SetIsAssign(bool value)
    {
      IsAssign = value;
    }

    // Called with the selection-based highlighting state of the shape this row relates to.
    public void HideShape(bool hide)
    {
      IsAssign = hide;
    }
  }

  // A member row: an icon and an in-place editable name, selectable and movable between shapes.
  internal abstract class PropertyControllerBase : ElementController, IInlineEditableController, IKeyboardHandlerController
  {
    /// <summary>
    /// Set by CreateShape. Subclasses give it an image after base.CreateShape returns.
    /// </summary>
    protected TransparentImageShape icon;
    private TextBoxController edName;

    protected PropertyControllerBase(ControllerService controllerService, IModel model) : base(controllerService, model) { }

    public abstract string Name { get; set; }

    public TextBoxController EdName
    {
      get { return edName; }
    }

    protected virtual Color ForeColor
    {
      get { return Color.Black; }
    }

    // The action that edits the row's element, or null when the row has none.
    protected internal abstract Type GetPropertyEditAction();

    protected virtual Type[] GetAdditionalSupportedActions()
    {
      return new Type[0];
    }

    protected override IShape CreateShape()
    {
      PanelShape panel = new PanelShape(ControllerService.ViewService, this);
      // BeginUpdate and EndUpdate bracket the setup, so the icon and name are added as one change.
      panel.BeginUpdate();
      panel.Size = Model.Size;
      panel.AlignStyle = ShapeAlignStyle.Top;
      panel.Color = Color.Transparent;
      panel.Cursor = DiagramCursors.SizeAll;

      icon = new TransparentImageShape(ControllerService.ViewService, this);
      icon.Location = new PointD(5, 1);
      icon.Size = new SizeD(16, 16);
      icon.AnchorStyles = AnchorStyles.Top | AnchorStyles.Left;
      icon.Cursor = DiagramCursors.SizeAll;
      panel.AddChild(icon);

      edName = new TextBoxController(ControllerService);
      edName.Shape.Location = new PointD(23, 1);
      // The name box starts 2 after the 16-wide icon at 5 and stops 2 short of the right edge. For
      // a panel 150 wide it runs from 23 and is 125 wide. The right anchor makes it widen with the
      // panel.
      edName.Shape.Size = new SizeD(panel.Size.Width - new Dimension(25), new Dimension(16));
      edName.Shape.AnchorStyles = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      edName.Shape.Cursor = DiagramCursors.SizeAll;
      edName.EnableEllipsis = true;
      edName.Parent = this;
      edName.Init();
      edName.SetHostShape(panel);
      panel.EndUpdate();
      return panel;
    }

    protected override void FillShape(IShape shapeToFill)
    {
      base.FillShape(shapeToFill);
      // FillShape can be called for other shapes; only this row's panel is refreshed.
      if (shapeToFill != Shape)
        return;
      edName.Text = Name;
      edName.ForeColor = IsAssign ? ContextController.AssignObjectColor : ForeColor;
      Font font = edName.Font ?? Control.DefaultFont;
      // A new Font is built on each fill from the current one, with Control.DefaultFont when none
      // is set.
      edName.Font = new Font(font, IsAssign ? FontStyle.Bold : FontStyle.Regular);
    }

    protected override void RegisterCommandHandlers()
    {
      base.RegisterCommandHandlers();
      CommandHandlers.Add(new SelectCommandHandler(this, ControllerService));
      // This runs alongside SelectCommandHandler to pass the row's selection on to the model.
      CommandHandlers.Add(new AnonymousCommandHandler(this, ControllerService, new[] { typeof(SelectCommand) }, null, OnSelect));
      CommandHandlers.Add(new PropertyFocusCommandHandler(this, ControllerService));
      CommandHandlers.Add(new PropertyKeyCommandHandler(this, ControllerService));
      CommandHandlers.Add(new ValidNameCommandHandler(this, ControllerService));
      CommandHandlers.Add(new AnonymousCommandHandler(this, ControllerService, new[] { typeof(DomainDeleteCommand) }, null, OnDelete));
      var dblClick = new AnonymousCommandHandler(this, ControllerService, new[] { typeof(MouseDoubleClickCommand) }, null);
      dblClick.CommandExecute += OnDblClickExecute;
      CommandHandlers.Add(dblClick);
      Type editAction = GetPropertyEditAction();
      // The edit action is registered only when the row has one.
      RegisterAdditionalActions(editAction != null ? new[] { editAction } : new Type[0]);
      RegisterAdditionalActions(GetAdditionalSupportedActions());
    }

    protected virtual void OnDblClickExecute(object sender, CommandExecuteEventArgs e)
    {
      MouseDoubleClickCommand command = (MouseDoubleClickCommand)e.Command;
      Type editAction = GetPropertyEditAction();
      // A double-click already handled, or on a row with no edit action, is left alone. Marking it
      // handled keeps other handlers off it.
      if (command.Handled || editAction == null)
        return;
      ControllerService.InteractionService.ActionService.GetAction(editAction).Execute(this);
      command.Handled = true;
    }

    // A selected row selects its element in the model's other views.
    private void OnSelect(object sender, CommandExecuteEventArgs e)
    {
      // Only selecting is passed on; deselecting is not.
      if (((SelectCommand)e.Command).On)
        ModelActions.SelectInModel(ControllerService, ModelActions.GetDomainObject(ControllerService, this) as ModelObjectBase);
    }

    // Renames the row's element when the in-place edit really changed the name.
    protected void OnSetRowName(object sender, CommandExecuteEventArgs e)
    {
      SetTextCommand command = e.Command as SetTextCommand;
      if (command != null && Name != command.Text)
        Name = command.Text;
    }

    private void OnDelete(object sender, CommandExecuteEventArgs e)
    {
      DomainDeleteCommand command = (DomainDeleteCommand)e.Command;
      DiagramSyncService syncService = ControllerService.Diagram.GetService<DiagramSyncService>();
      // Deletion goes through the model's action service rather than the diagram, carrying the
      // command's DeleteWithStorage choice.
      syncService.NotificationMediator.DomainServices.ActionService.DeleteObject(
        new DeleteActionObject(syncService.GetDomainModel(Model), command.DeleteWithStorage));
    }

    public IInlineEditorController GetInlineEditorController()
    {
      return edName;
    }

    public Type GetKeyboardHandlerType()
    {
      return typeof(VSListKeyboardHandler);
    }
  }

  // The row of a scalar, complex-typed or enum-typed property.
  internal class PropertyController : PropertyControllerBase
  {
    /// <summary>
    /// Loaded on first use and shared by every row of this type.
    /// </summary>
    private static Bitmap propertyIcon;
    private static Bitmap keyIcon;

    public PropertyController(ControllerService controllerService, IModel model) : base(controllerService, model) { }

    public Property Property
    {
      get { return (Property)ControllerService.Diagram.GetService<DiagramSyncService>().GetDomainModel(Model); }
    }

    public override string Name
    {
      get { return Property.Name; }
      set { Property.Name = value; }
    }

    protected override IShape CreateShape()
    {
      IShape shape = base.CreateShape();
      icon.BeginUpdate();
      // Primary keys get the key icon. The icon is chosen only here, never in FillShape.
      icon.Image = Property.PrimaryKey ? (keyIcon ?? (keyIcon = ImageResources.KeyPropertyIcon)) : (propertyIcon ?? (propertyIcon = ImageResources.PropertyIcon));
      icon.MakeTransparent();
      icon.EndUpdate();
      return shape;
    }

    protected override void FillShape(IShape shapeToFill)
    {
      base.FillShape(shapeToFill);
      if (shapeToFill == Shape)
        shapeToFill.HintText = string.Format("Property: {0}", Property.Name);
    }

    public override InteractionHandler GetInteractionHandler(Command command)
    {
      // The same move handler is returned whatever the command.
      return new PropertyMoveInteractionHandler(this, ControllerService);
    }

    protected override void RegisterCommandHandlers()
    {
      base.RegisterCommandHandlers();
      // The in-place editor's SetTextCommand renames the property. EditAction is listed with it.
      CommandHandlers.Add(new AnonymousCommandHandler(this, ControllerService, new[] { typeof(SetTextCommand) }, new[] { typeof(EditAction) }, OnSetRowName));
    }

    protected internal override Type GetPropertyEditAction()
    {
      return typeof(ShapeObjectEditAction);
    }
  }

  // The row of an enum member.
  internal class EnumTypeMemberController : PropertyControllerBase
  {
    private static Bitmap memberIcon;

    public EnumTypeMemberController(ControllerService controllerService, IModel model) : base(controllerService, model) { }

    public EnumTypeMember Member
    {
      get { return (EnumTypeMember)ControllerService.Diagram.GetService<DiagramSyncService>().GetDomainModel(Model); }
    }

    public override string Name
    {
      get { return Member.Name; }
      set { Member.Name = value; }
    }

    protected override IShape CreateShape()
    {
      IShape shape = base.CreateShape();
      icon.BeginUpdate();
      icon.Image = memberIcon ?? (memberIcon = ImageResources.EnumMemberIcon);
      icon.MakeTransparent();
      icon.EndUpdate();
      return shape;
    }

    public override InteractionHandler GetInteractionHandler(Command command)
    {
      return new EnumTypeMoveInteractionHandler(this, ControllerService);
    }

    protected override void RegisterCommandHandlers()
    {
      base.RegisterCommandHandlers();
      CommandHandlers.Add(new AnonymousCommandHandler(this, ControllerService, new[] { typeof(SetTextCommand) }, new[] { typeof(EditAction) }, OnSetRowName));
    }

    protected internal override Type GetPropertyEditAction()
    {
      return typeof(ShapeObjectEditAction);
    }
  }

  // The list of member rows inside a shape; its height follows its rows, and a row added through
  // AddChildCommand goes into its model.
  internal class PropertiesController : Controller, IAutoSizeController
  {
    public PropertiesController(ControllerService controllerService, IModel model) : base(controllerService, model) { }

    protected override IShape CreateShape()
    {
      PanelShape panel = new PanelShape(ControllerService.ViewService, this);
      panel.AlignStyle = ShapeAlignStyle.Top;
      panel.Color = Color.Transparent;
      panel.Cursor = DiagramCursors.SizeAll;
      return panel;
    }

    public override Type[] SupportedCommands()
    {
      return new[] { typeof(AddChildCommand) };
    }

    protected override void ExecuteCommand(object sender, CommandExecuteEventArgs e)
    {
      AddChildCommand command = e.Command as AddChildCommand;
      if (command == null)
      {
        base.ExecuteCommand(sender, e);
        return;
      }
      // A negative or too-large index appends; otherwise the row is inserted at that index. With 3
      // rows, index 3 appends and index 1 makes it the second row.
      if (command.Index < 0 || command.Index >= Model.Children.Count)
        ((Model)Model).AddChild(command.Child);
      else
        ((Model)Model).InsertChild(command.Index, command.Child);
      UpdateSize(this);
    }

    protected override void ValidateCommand(object sender, CommandValidateEventArgs e)
    {
      // Only AddChildCommand is accepted, and only on a concrete Model, because ExecuteCommand
      // casts to it.
      e.IsSupported = e.Command is AddChildCommand && Model is Model;
    }

    protected override void OnInitialized()
    {
      base.OnInitialized();
      UpdateSize(this);
    }

    protected override void FillShape(IShape shapeToFill)
    {
      base.FillShape(shapeToFill);
      if (shapeToFill == Shape)
        shapeToFill.Size = new SizeD(shapeToFill.Size.Width, Model.MaxSize.Height);
    }

    protected override void ModelChanged(object sender, ModelChangeEventArgs e)
    {
      base.ModelChanged(sender, e);
      if (e.Changes.GetChange("Children") != null)
        UpdateSize(this);
    }

    // The list is as high as its rows; the shape holding it is resized to fit.
    public void UpdateSize(Controller child)
    {
      // The total of the row heights: three rows 18 high give 54, and no rows give
      // Dimension.Empty. Min, max and size all get it, so the list can't be stretched.
      Dimension height = Model.Children.Aggregate(Dimension.Empty, (h, m) => h + m.Size.Height);
      Model.BeginUpdate();
      Model.MinSize = new SizeD(Model.MinSize.Width, height);
      Model.MaxSize = new SizeD(Model.MaxSize.Width, height);
      Model.Size = new SizeD(Model.Size.Width, height);
      Model.EndUpdate();
      IAutoSizeController owner = Parent as IAutoSizeController;
      if (owner != null)
        owner.UpdateSize(this);
    }
  }

  // The navigation property rows of a class or complex type, drawn under its properties.
  internal class RelationPropertiesController : PropertiesController
  {
    public RelationPropertiesController(ControllerService controllerService, IModel model) : base(controllerService, model) { }
  }
}
