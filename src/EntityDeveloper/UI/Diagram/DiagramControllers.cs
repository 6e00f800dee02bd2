using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Devart.Diagram;

namespace EntityDeveloper
{
  // The controller of each kind of view model on a model diagram.
  internal static class DiagramControllers
  {
    /// <summary>
    /// The same thirteen view model types are listed in DiagramLayoutSerializer.knownTypes. A new
    /// kind needs an entry in both.
    /// </summary>
    public static void Register(ControllerService controllerService)
    {
      controllerService.RegisterController(typeof(ContextVwModel), typeof(ContextController));
      controllerService.RegisterController(typeof(ClassVwModel), typeof(ClassController));
      controllerService.RegisterController(typeof(ComplexTypeVwModel), typeof(ComplexTypeController));
      controllerService.RegisterController(typeof(EnumTypeVwModel), typeof(EnumTypeController));
      controllerService.RegisterController(typeof(PropertiesVwModel), typeof(PropertiesController));
      controllerService.RegisterController(typeof(RelationPropertiesVwModel), typeof(RelationPropertiesController));
      controllerService.RegisterController(typeof(PropertyVwModel), typeof(PropertyController));
      controllerService.RegisterController(typeof(RelationPropertyVwModel), typeof(RelationPropertyController));
      controllerService.RegisterController(typeof(EnumTypeMemberVwModel), typeof(EnumTypeMemberController));
      controllerService.RegisterController(typeof(AssociationVwModel), typeof(AssociationController));
      controllerService.RegisterController(typeof(InheritanceVwModel), typeof(InheritanceController));
      controllerService.RegisterController(typeof(NoteVwModel), typeof(NoteController));
      controllerService.RegisterController(typeof(StampVwModel), typeof(StampController));
    }
  }

  // The connector from a derived class to its base class, ending in a hollow triangle at the base.
  internal class InheritanceController : LinkController, IAssignDerivedController
  {
    public InheritanceController(ControllerService controllerService, IModel model) : base(controllerService, model) { }

    public Inheritance Inheritance
    {
      // Looked up through the sync service on every access.
      get { return (Inheritance)ModelActions.GetDomainObject(ControllerService, this); }
    }

    public bool IsAssign { get; set; }

    // Called with the selection-based highlighting state of a class at one of its ends.
    public void HideInheritance(bool hide)
    {
      // The pen colour is chosen from IsAssign in FillShape, so the change shows at the next
      // refresh.
      IsAssign = hide;
    }

    // A selected inheritance marks the shapes of its two classes.
    void IAssignDerivedController.RefreshDerivedControllers(bool assign)
    {
      DiagramSyncService syncService = ModelActions.GetSyncService(ControllerService);
      // Both ends are marked. An end with no view model on this diagram, or with a controller that
      // is not a shape controller, is skipped.
      foreach (Class cls in new[] { Inheritance.BaseClass, Inheritance.DerivedClass })
      {
        IModel viewModel = syncService.GetViewModel(cls);
        Controller controller = viewModel == null ? null : ControllerService.GetControllerForModel(viewModel);
        if (controller is ShapeObjectControllerBase)
        {
          ((ShapeObjectControllerBase)controller).IsAssign = assign;
          controller.Refresh(true);
        }
      }
    }

    protected override IShape CreateShape()
    {
      LinkShape shape = (LinkShape)base.CreateShape();
      // The In end carries the triangle.
      shape.InDecoration = new InheritanceDecoration(ControllerService.ViewService);
      return shape;
    }

    protected override void FillShape(IShape shapeToFill)
    {
      base.FillShape(shapeToFill);
      // Only the shape this controller owns gets the pen and hint text.
      if (shapeToFill == Shape)
      {
        // A highlighted inheritance is drawn 1 pixel wide in AssignObjectColor, otherwise in
        // black.
        LinkShape.Pen = ControllerService.ViewService.Palette.GetCenterPenPx(IsAssign ? ContextController.AssignObjectColor : Color.Black, 1);
        shapeToFill.HintText = string.Format("Inheritance: {0} -> {1}", Inheritance.DerivedClass.Name, Inheritance.BaseClass.Name);
      }
    }

    protected override void RegisterCommandHandlers()
    {
      base.RegisterCommandHandlers();
      // This delete removes the inheritance from the model. Removal from the diagram only stays
      // available through DeleteFromDiagramAction.
      CommandHandlers.Add(new AnonymousCommandHandler(this, ControllerService, new[] { typeof(DomainDeleteCommand) }, null, OnDelete));
      var dblClick = new AnonymousCommandHandler(this, ControllerService, new[] { typeof(MouseDoubleClickCommand) }, new[] { typeof(InheritanceEditAction) });
      dblClick.CommandExecute += delegate(object sender, CommandExecuteEventArgs e)
      {
        ControllerService.InteractionService.ActionService.GetAction<InheritanceEditAction>().Execute(this);
      };
      CommandHandlers.Add(dblClick);
      RegisterAdditionalActions(typeof(DeleteFromDiagramAction));
    }

    private void OnDelete(object sender, CommandExecuteEventArgs e)
    {
      ModelActions.GetSyncService(ControllerService).NotificationMediator.DomainServices.ActionService.DeleteObject(
        new DeleteActionObject(Inheritance, ((DomainDeleteCommand)e.Command).DeleteWithStorage));
    }

    private class InheritanceDecoration : PathDecoration
    {
      public InheritanceDecoration(ViewService viewService) : base(viewService)
      {
        // 12 wide along the link and 10 across. The white brush keeps the triangle hollow over the
        // line.
        Size = new SizeD(12, 10, MeasurementUnits.PixelUnit);
        Brush = Brushes.White;
      }

      protected override GraphicsPath CreateDecoration()
      {
        SizeF size = Size.ToSizeF(MeasureConverter);
        GraphicsPath path = new GraphicsPath();
        // With 12 x 10 the points are (0,0), (-12,-5) and (-12,5). The tip sits at the link's end
        // point and the base lies 12 back along the link.
        path.AddPolygon(new[] { new PointF(0, 0), new PointF(-size.Width, -size.Height / 2), new PointF(-size.Width, size.Height / 2) });
        return path;
      }
    }
  }

  // Opens the inheritance editor of a connector.
  internal class InheritanceEditAction : Devart.Diagram.Action
  {
    public InheritanceEditAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Edit..."; } }

    public override bool IsEnabled(Controller controller)
    {
      return controller is InheritanceController;
    }

    protected override bool InternalExecute(Controller controller)
    {
      Inheritance inheritance = ((InheritanceController)controller).Inheritance;
      return Services.GetDialogProvider(inheritance.Model).ShowInheritanceEditor(inheritance);
    }
  }

  // The model stamp: a framed box with the model's name.
  internal class StampController : Controller
  {
    private LabelShape label;

    public StampController(ControllerService controllerService, IModel model) : base(controllerService, model) { }

    protected override IShape CreateShape()
    {
      PanelShape panel = new PanelShape(ControllerService.ViewService, this);
      panel.Size = Model.Size;
      panel.Color = Color.WhiteSmoke;
      panel.Pen = ControllerService.ViewService.Palette.GetInsetPenPx(Color.DarkGray, 1);
      panel.Cursor = DiagramCursors.SizeAll;
      label = new LabelShape(ControllerService.ViewService, this);
      label.Location = new PointD(5, 5);
      // The label is inset by 5 on every side: a 200 x 60 stamp gets a 190 x 50 label at (5, 5).
      // The anchors keep that margin when the stamp is resized.
      label.Size = new SizeD(panel.Size.Width - new Dimension(10), panel.Size.Height - new Dimension(10));
      label.AnchorStyles = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      label.Font = new Font("Tahoma", 10f, FontStyle.Bold);
      label.Cursor = DiagramCursors.SizeAll;
      panel.AddChild(label);
      return panel;
    }

    protected override void FillShape(IShape shapeToFill)
    {
      base.FillShape(shapeToFill);
      ContextController root = ControllerService.RootController as ContextController;
      // Set only when the root is a ContextController with a model; otherwise the label keeps its
      // previous text.
      if (shapeToFill == Shape && root != null && root.ContextModel != null)
        label.Text = root.ContextModel.Name;
    }

    protected override void RegisterCommandHandlers()
    {
      base.RegisterCommandHandlers();
      CommandHandlers.Add(new SelectCommandHandler(this, ControllerService) { BoundResize = true });
      CommandHandlers.Add(new MoveCommandHandler(this, ControllerService));
      CommandHandlers.Add(new ResizeCommandHandler(this, ControllerService));
      CommandHandlers.Add(new DeleteCommandHandler(this, ControllerService));
      RegisterAdditionalActions(typeof(CutAction), typeof(CopyAction), typeof(EdPasteAction), typeof(DeleteFromDiagramAction));
    }

    public override InteractionHandler GetInteractionHandler(Command command)
    {
      ResizeCommand resizeCommand = command as ResizeCommand;
      if (resizeCommand != null)
        return new ResizeInteractionHandler(this, ControllerService, resizeCommand);
      // Every command other than resize is handled as a move.
      return new MoveInteractionHandler(this, ControllerService);
    }
  }

  // Keys on the empty diagram: Insert adds a class, F2 or Return opens the model settings; the rest
  // (arrows, Tab) move the focus over the shapes like a list.
  internal class ContextKeyboardHandler : VSListKeyboardHandler
  {
    public ContextKeyboardHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override void OnKeyDown(KeyEventArgs e)
    {
      ActionService actions = ControllerService.InteractionService.ActionService;
      if (e.KeyCode == Keys.Insert)
      {
        actions.GetAction<AddClassAction>().Execute(Controller);
        e.Handled = true;
        // Returning here keeps the base list handler from acting on the same key.
        return;
      }
      if (e.KeyCode == Keys.F2 || e.KeyCode == Keys.Return)
      {
        actions.GetAction<ContextEditAction>().Execute(Controller);
        e.Handled = true;
        return;
      }
      base.OnKeyDown(e);
    }
  }

  // The icons of the shapes and member rows, drawn once on a transparent 16x16 bitmap.
  internal static class ImageResources
  {
    /// <summary>
    /// Every access draws a new bitmap, which the caller owns.
    /// </summary>
    public static Bitmap ClassIcon { get { return Box(Color.FromArgb(255, 236, 170), Color.FromArgb(180, 130, 30), false); } }
    public static Bitmap BaseClassIcon { get { return Arrow(); } }
    public static Bitmap PropertyIcon { get { return Row(Color.FromArgb(70, 120, 200), false); } }
    public static Bitmap KeyPropertyIcon { get { return Row(Color.FromArgb(200, 160, 20), true); } }
    public static Bitmap EnumMemberIcon { get { return Row(Color.FromArgb(200, 120, 0), false); } }

    public static Bitmap Box(Color fill, Color border, bool twoRows)
    {
      Bitmap bmp = new Bitmap(16, 16);
      using (Graphics g = Graphics.FromImage(bmp))
      {
        g.Clear(Color.Transparent);
        // DrawRectangle covers width + 1 pixels, so the frame spans x 1 to 14 and y 2 to 13. The
        // line at y 5 splits off a top band, and with twoRows a second line at y 9 follows.
        Rectangle frame = new Rectangle(1, 2, 13, 11);
        // At 90 degrees the gradient runs from white at the top to the fill colour at the bottom.
        using (LinearGradientBrush brush = new LinearGradientBrush(frame, Color.White, fill, 90f))
          g.FillRectangle(brush, frame);
        using (Pen pen = new Pen(border))
        {
          g.DrawRectangle(pen, frame);
          g.DrawLine(pen, 1, 5, 14, 5);
          if (twoRows)
            g.DrawLine(pen, 1, 9, 14, 9);
        }
      }
      return bmp;
    }

    private static Bitmap Arrow()
    {
      Bitmap bmp = new Bitmap(16, 16);
      using (Graphics g = Graphics.FromImage(bmp))
      {
        g.Clear(Color.Transparent);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        using (Pen pen = new Pen(Color.FromArgb(60, 60, 60)))
        {
          g.DrawLine(pen, 8, 14, 8, 6);
          // Filled before the outline is drawn, so the outline stays on top.
          g.FillPolygon(Brushes.White, new[] { new Point(8, 1), new Point(3, 7), new Point(13, 7) });
          g.DrawPolygon(pen, new[] { new Point(8, 1), new Point(3, 7), new Point(13, 7) });
        }
      }
      return bmp;
    }

    private static Bitmap Row(Color color, bool key)
    {
      Bitmap bmp = new Bitmap(16, 16);
      using (Graphics g = Graphics.FromImage(bmp))
      {
        g.Clear(Color.Transparent);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        using (SolidBrush brush = new SolidBrush(color))
        {
          if (key)
          {
            // A key: a round head at the left, a shaft from x 7 to 14 at y 7 to 8, and a bit
            // hanging below it at x 12.
            g.FillEllipse(brush, 1, 4, 7, 7);
            g.FillRectangle(brush, 7, 7, 8, 2);
            g.FillRectangle(brush, 12, 9, 2, 3);
          }
          else
            g.FillRectangle(brush, 3, 5, 10, 6);
        }
      }
      return bmp;
    }
  }

  internal static class ClassIcons
  {
    public static Bitmap GetComplexTypeIcon()
    {
      return ImageResources.Box(Color.FromArgb(200, 230, 200), Color.FromArgb(60, 130, 60), true);
    }
  }
}
