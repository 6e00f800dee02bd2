/*
 * Controls a diagram shape for a model object, such as a class, complex type or enum type, shown
 * with a header and a collapsible body of child shapes. CreateOuterShape and PopulateInnerShapes
 * build the shape tree: an icon, a name text box and a collapse button in the fixed header, and a
 * body panel whose host panel receives child shapes. FillShape repaints these parts on each
 * refresh from the skin, the domain object's validity and the IsAssign flag. Registered command
 * handlers pass delete, rename and add-child requests to the domain layer or to the child
 * properties controller. UpdateSize fits the model's height to the header, footer and children.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Devart.Diagram;
using Devart.Shell.Utils;
using EntityDeveloper.Options.Diagram;

namespace EntityDeveloper {
  internal abstract class ShapeObjectControllerBase : CollapsableControllerBase, IPortHostController, IInlineEditableController, IKeyboardHandlerController, IAutoSizeController, IAssignDerivedController {
    public ShapeObjectControllerBase(ControllerService controllerService, IModel model) : base(controllerService, model) { }

    /// <summary>
    /// Applied when Class.IsValid is false: FillShape uses the red for the title text, and
    /// PanelColor returns the grey in place of PanelDefaultColor.
    /// </summary>
    private static Color notValidFontColor = Color.Red;
    private static Color notValidBkColor = Color.FromArgb(200, 200, 200);

    private TextBoxController edName;
    private CollapseButtonController collapseButton;
    private PanelShape hostPanel;
    private PanelShape bottomPanel;
    /// <summary>
    /// Set in PopulateInnerShapes from the skin border width; header children and the collapse
    /// button are shifted by it, and it is stored as a PointD in anchorOffsets.
    /// </summary>
    private Dimension anchorOffset;
    /// <summary>
    /// Inset of the body panel on every side inside the collapsed shape; CalculateMaxSize also adds
    /// it twice to the height.
    /// </summary>
    private Dimension bodyAnchorOffset;
    private PointD anchorOffsets;
    protected PanelShape topPanel;
    private DashedBorderPanelShape bodyPanel;
    /// <summary>
    /// Cached shadow rectangle for the expanded hover-header layout. FillShape computes it only
    /// while it is Empty, and ModelChanged resets it on a size change so it is rebuilt for the new
    /// size.
    /// </summary>
    private RectangleF shadowBounds = RectangleF.Empty;
    private TransparentImageShape shapeIcon;
    /// <summary>
    /// Last assign state applied by RefreshDerivedControllers; comparing against it skips repeat
    /// refreshes for an unchanged state.
    /// </summary>
    private bool isAssignDerivedControllers = false;
    private Options.Diagram.EdDiagramOptions options;

    /// <summary>
    /// Resolves the domain object through the DiagramSyncService on every access rather than
    /// caching it.
    /// </summary>
    public ModelObjectBase Class {
      get {
        var domainService = ControllerService.Diagram.GetService<DiagramSyncService>();
        return (ModelObjectBase)domainService.GetDomainModel(Model);
      }
    }

    /// <summary>
    /// Outside selection-based highlighting the call is ignored entirely, and the stored flag stays
    /// unchanged.
    /// </summary>
    void IAssignDerivedController.RefreshDerivedControllers(bool assign) {
      //if in the mode of "highlight selected type" and assigned state changed
      if (Options.SelectionBasedHighlighting && isAssignDerivedControllers != assign) {
        isAssignDerivedControllers = assign;
        RefreshDerivedControllersInternal(assign);
      }
    }

    /// <summary>
    /// Fetched from the diagram's services on first use and cached in the options field afterwards.
    /// </summary>
    public EntityDeveloper.Options.Diagram.EdDiagramOptions Options {
      get {
        if (options == null) {
          options = ControllerService.Diagram.GetService<EntityDeveloper.Options.Diagram.EdDiagramOptions>();
        }
        return options;
      }
    }

    /// <summary>
    /// No-op by default; derived controllers override it to refresh the controllers that depend on
    /// this one.
    /// </summary>
    protected virtual void RefreshDerivedControllersInternal(bool assign) { }

    public Color PanelColor {
      get {
        if (Class.IsValid) {
          return PanelDefaultColor;
        } else {
          return notValidBkColor;
        }
      }
    }

    #region Controller creation

    /// <summary>
    /// Only the Select response gets a shape, a rounded focus frame with a transparent color; every
    /// other response yields null.
    /// </summary>
    public override IShape CreateResponse(Response response) {
      if (response == Response.Select)
        return new RoundRectFocusResponse(ControllerService.ViewService, this) { Color = Color.Transparent };
      return null;
    }

    /// <summary>
    /// The name editor always comes first in tab order. When the model is collapsed, or the base
    /// returns null, it is the only stop.
    /// </summary>
    public override Controller[] GetTabList(bool withSubChildren) {
      Controller[] controllers = base.GetTabList(withSubChildren);
      if (((ICollapsableModel)Model).IsCollapsed || controllers == null)
        return new Controller[] { edName };
      return new Controller[] { edName }.Concat(controllers).ToArray();
    }

    /// <summary>
    /// The host panel takes focus only with a hover-header skin and an expanded model; otherwise
    /// the whole outer shape does.
    /// </summary>
    public IShape GetFocusingShape() {
      if (!Skin.HoverHeader || ((ICollapsableModel)Model).IsCollapsed)
        return Shape;

      return hostPanel;
    }

    protected override void RegisterCommandHandlers() {
      base.RegisterCommandHandlers();

      CommandHandlers.Add(new FocusCommandHandler(this, ControllerService));
      CommandHandlers.Add(new BaseClassKeyCommandHandler(this, ControllerService));
      CommandHandlers.Add(new AddBaseClassCommentCommandHandler(this, ControllerService));
      CommandHandlers.Add(new SetShapeColorCommandHandler(this, ControllerService));
      CommandHandlers.Add(new LinkTargetCommandHandler(this, ControllerService, new Type[] { typeof(AssociationVwModel), typeof(InheritanceVwModel) }));

      var deleteHandler = new AnonymousCommandHandler(this, ControllerService, new Type[] { typeof(DomainDeleteCommand) }, null);
      CommandHandlers.Add(deleteHandler);
      deleteHandler.CommandExecute += new CommandExecuteEventHandler(OnDelete);

      // The add-child handler is keyed on the runtime type of the action returned by
      // GetAddChildAction(true).
      Type type = GetAddChildAction(true).GetType();
      if (type != null) {
        var addChildHandler = new AnonymousCommandHandler(this, ControllerService, new Type[] { typeof(AddChildCommand) }, new Type[] { GetAddChildAction(true).GetType() });
        CommandHandlers.Add(addChildHandler);
        addChildHandler.CommandExecute += new CommandExecuteEventHandler(OnAddChild);
        addChildHandler.CommandValidate += new CommandValidateEventHandler(OnAddChildValidate);
      }

      CommandHandlers.Add(new AnonymousCommandHandler(this, ControllerService, new Type[] { typeof(SetTextCommand) }, new Type[] { typeof(EditAction) }, OnSetNameExecute));
      CommandHandlers.Add(new ValidNameCommandHandler(this, ControllerService));

      CommandHandlers.Add(new AnonymousCommandHandler(
         this, ControllerService,
         new Type[] { typeof(MouseDoubleClickCommand) },
         new Type[] { typeof(ShapeObjectEditAction) },
         new CommandExecuteEventHandler(OnDblClickExecute)));

      // Takes the first SelectCommand handler, which the base registration must already have
      // added, and sets BoundResize on it.
      var selectHandlers = CommandHandlers.GetHandlers(typeof(SelectCommand));
      ((SelectCommandHandler)selectHandlers[0]).BoundResize = true;

      base.RegisterAdditionalActions(new Type[] {
        typeof(CutAction),
        typeof(CopyAction),
        typeof(EdPasteAction)
      });

      base.RegisterAdditionalActions(new Type[] {
        typeof(DeleteFromDiagramAction)
      });

      base.RegisterAdditionalActions(new Type[] {
        typeof(IncludeRelatedToDiagramAction)
      });
    }

    /// <summary>
    /// The header height is 35 when the skin shows a shape label and 22 otherwise. The corner
    /// radius is 9 unless the skin uses a simple border.
    /// </summary>
    protected override IShape CreateOuterShape() {
      ((ShapeObjectVwModel)Model).FixedHeight = new Dimension(Skin.ShowShapeLabel ? 35 : 22);

      return new CustomShadowPanelShape(ControllerService.ViewService, this) {
        RoundRadius = Skin.IsSimpleBorder ? Dimension.Empty : new Dimension(9),
        Cursor = DiagramCursors.SizeAll
      };

    }

    protected override void PopulateInnerShapes(IShape outerShape, IShape fixedShape, IShape collapsedShape) {
      var halfBorderWidth = Skin.BorderWidth / 2f;
      // Half-pixel alignment for the border. A width of 1 gives 1 - 0.5 + 0 = 0.5 and a width of 3
      // gives 1 - 1.5 + 1 = 0.5. A width of 2 gives 1 - 1 + 1 = 1, which the next check turns into
      // Empty.
      anchorOffset = new Dimension(1 - halfBorderWidth + (float)Math.Floor(halfBorderWidth));
      if (anchorOffset.Value == 1) {
        anchorOffset = Dimension.Empty;
      }
      // With a hover header or no offset, the body is inset by twice the offset, so 0.5 becomes 1.
      // Otherwise it sits one unit further out, so 0.5 becomes -0.5.
      if (Skin.HoverHeader || anchorOffset.IsEmpty) {
        bodyAnchorOffset = 2 * anchorOffset;
      } else {
        bodyAnchorOffset = anchorOffset - new Dimension(1);
      }
      anchorOffsets = new PointD(anchorOffset, anchorOffset);

      // The BeginUpdate calls on both host shapes are matched by the EndUpdate calls at the end of
      // the method. Each child shape is likewise configured between its own BeginUpdate and
      // EndUpdate.
      fixedShape.BeginUpdate();
      collapsedShape.BeginUpdate();
      fixedShape.Cursor = DiagramCursors.SizeAll;
      fixedShape.SelectionMode = ShapeSelectionMode.Bounds;
      fixedShape.SelectionThreshold = 0.5f;

      collapseButton = new CollapseButtonController(ControllerService, this);
      collapseButton.Shape.BeginUpdate();
      collapseButton.Shape.VisibilityMode = VisibilityMode.Hide;
      // Placed 19 units from the right edge and 2 from the top, plus the offset. The top-right
      // anchor keeps it at the right edge when the shape is resized.
      collapseButton.Shape.Location = new PointD(fixedShape.Size.Width - new Dimension(19) - anchorOffset, new Dimension(2) + anchorOffset);
      collapseButton.Shape.AnchorStyles = AnchorStyles.Top | AnchorStyles.Right;
      collapseButton.Parent = this;
      collapseButton.Init();
      collapseButton.SetHostShape(fixedShape);
      collapseButton.Shape.EndUpdate();

      int titleRightPaddingLimit = 24;

      edName = new TextBoxController(ControllerService);
      edName.Shape.BeginUpdate();
      edName.Shape.VisibilityMode = VisibilityMode.Hide;
      edName.Shape.Location = new PointD(25, 2) + anchorOffsets;
      // The width leaves 22 + 24 = 46 units for the icon on the left and the collapse button on
      // the right. Ellipsis truncates long names instead of letting them overlap the button.
      edName.Shape.Size = new SizeD(fixedShape.Size.Width - new Dimension(22 + titleRightPaddingLimit), new Dimension(16));
      edName.Shape.AnchorStyles = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      edName.EnableEllipsis = true;
      Devart.Shell.Utils.WinUtils.FixFPU();
      edName.Font = Skin.TitleFont;

      edName.Parent = this;
      edName.Shape.Cursor = DiagramCursors.SizeAll;
      edName.Init();
      edName.SetHostShape(fixedShape);
      edName.Shape.EndUpdate();

      shapeIcon = new TransparentImageShape(ControllerService.ViewService, this);
      shapeIcon.BeginUpdate();
      shapeIcon.Image = IconBitmap;
      shapeIcon.VisibilityMode = VisibilityMode.Hide;
      // The icon sits at 5,3 and is 16x16, so its right edge at 21 falls just left of the name box
      // starting at 25.
      shapeIcon.Location = new PointD(5, 3) + anchorOffsets;
      shapeIcon.Size = new SizeD(16, 16);
      shapeIcon.Cursor = DiagramCursors.SizeAll;
      shapeIcon.AnchorStyles = AnchorStyles.Top | AnchorStyles.Left;
      shapeIcon.MakeTransparent();
      fixedShape.AddChild(shapeIcon);
      shapeIcon.EndUpdate();

      bodyPanel = new DashedBorderPanelShape(ControllerService.ViewService, this);
      bodyPanel.Location = new PointD(bodyAnchorOffset, bodyAnchorOffset);
      // The body is shrunk by twice the inset so that it stays centered inside the collapsed
      // shape.
      bodyPanel.Size = collapsedShape.Size - new SizeD(2 * bodyAnchorOffset, 2 * bodyAnchorOffset);
      bodyPanel.AnchorStyles = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

      collapsedShape.AddChild(bodyPanel);

      bottomPanel = new PanelShape(ControllerService.ViewService, this);
      bottomPanel.BeginUpdate();
      bottomPanel.Size = new SizeD(100, Skin.HoverHeader ? 13 : 11);
      bottomPanel.AlignStyle = ShapeAlignStyle.Bottom;
      bottomPanel.Cursor = DiagramCursors.SizeAll;
      bodyPanel.AddChild(bottomPanel);
      collapsedShape.AddChild(bottomPanel);
      bottomPanel.EndUpdate();

      // Hover-header skins round the body corners and reserve a transparent 9-unit strip at the
      // top. Other skins use square body corners with no top strip.
      if (Skin.HoverHeader) {
        bodyPanel.RoundRadius = Skin.IsSimpleBorder ? Dimension.Empty : new Dimension(9);

        topPanel = new PanelShape(ControllerService.ViewService, this);
        topPanel.Size = new SizeD(100, 9);
        topPanel.AlignStyle = ShapeAlignStyle.Top;
        topPanel.Cursor = DiagramCursors.SizeAll;
        topPanel.Color = Color.Transparent;
        bodyPanel.AddChild(topPanel);
      } else {
        bodyPanel.RoundRadius = Dimension.Empty;
      }

      // Fills the space left between the top and bottom strips; AddChildShape places every child
      // controller's shape here.
      hostPanel = new PanelShape(ControllerService.ViewService, this);
      hostPanel.BeginUpdate();
      hostPanel.Size = new SizeD(100, 10);
      hostPanel.AlignStyle = ShapeAlignStyle.Fill;
      hostPanel.Color = Color.Transparent;
      bodyPanel.AddChild(hostPanel);
      hostPanel.EndUpdate();

      collapsedShape.HintText = "";
      collapsedShape.SelectionMode = ShapeSelectionMode.Bounds;
      collapsedShape.SelectionThreshold = 0.5f;

      fixedShape.EndUpdate();
      collapsedShape.EndUpdate();
    }

    protected abstract Bitmap IconBitmap { get; }

    protected abstract Documentation GetDocumentation();

    protected override void AddChildShape(Controller childController) {
      hostPanel.AddChild(childController.Shape);
    }

    /// <summary>
    /// Title color, text and font are refreshed on every fill. A bold copy of the title font marks
    /// the assigned state.
    /// </summary>
    protected override void FillShape(IShape shapeToFill) {
      if (Class.IsValid) {
        edName.Shape.ForeColor = Skin.TitleColor;
      } else {
        edName.Shape.ForeColor = ShapeObjectControllerBase.notValidFontColor;
      }
      edName.Text = Class.Name;
      edName.Font = IsAssign ? new Font(Skin.TitleFont, FontStyle.Bold) : Skin.TitleFont;


      shapeIcon.BeginUpdate();
      shapeIcon.Image = IconBitmap;
      shapeIcon.EndUpdate();

      base.FillShape(shapeToFill);

      // The panel colors, pens and shadow below apply only when the outer shape itself is being
      // filled.
      if (shapeToFill != Shape) return;

      var shape = (CustomShadowPanelShape)Shape;

      // A constant body color overrides both the validity-based PanelColor and the assign state.
      if (Skin.BodyColorConstant) {
        bodyPanel.GradientColor1 = Color.WhiteSmoke;
        bodyPanel.GradientColor2 = Color.WhiteSmoke;
      } else {
        bodyPanel.GradientColor1 = PanelColor;
        bodyPanel.GradientColor2 = IsAssign ? PanelColor : Color.White;
      }

      bodyPanel.GradientAngle = 90;

      // This local shadows the field: it is the fixed header shape, while this.bottomPanel is the
      // footer strip.
      var bottomPanel = (PanelShape)FixedShape;

      shape.Color = Color.FromArgb(243, 247, 252);

      var penColor = Skin.IsBorderColorConstant ? Color.DarkGray : PanelColor;
      var pen = ControllerService.ViewService.Palette.GetInsetPenPx(penColor, Skin.BorderWidth);
      // In the assigned state the border uses the context's assign color; otherwise it uses the
      // same pen as the normal border.
      var selectedPen = IsAssign ? ControllerService.ViewService.Palette.GetInsetPenPx(ContextController.AssignObjectColor, Skin.BorderWidth) : pen;
      if (Skin.HoverHeader) {
        this.bottomPanel.Color = Color.Transparent;
        bodyPanel.Pen = selectedPen;
        bodyPanel.BorderBackPen = null;

        // When collapsed, the header carries the gradient and the outer border with no shadow.
        // When expanded, the outer border is transparent and a shadow is drawn under the body.
        if (((ShapeObjectVwModel)Model).IsCollapsed) {
          bottomPanel.GradientColor1 = PanelColor;
          bottomPanel.GradientColor2 = IsAssign ? PanelColor : Color.White;
          bottomPanel.GradientAngle = Skin.GradientAngle;
          shape.Pen = selectedPen;
          shape.BorderBackPen = null;
          shape.ShadowBounds = RectangleF.Empty;
        } else {
          bottomPanel.Color = Color.Transparent;
          shape.Pen = ControllerService.ViewService.Palette.GetCenterPenPx(Color.Transparent, Skin.BorderWidth);
          if (shadowBounds.IsEmpty) {
            float outerHeight = ((ShapeObjectVwModel)Model).FixedHeight.ToFloat(ControllerService.MeasureConverter);
            float anchor = anchorOffset.ToFloat(ControllerService.MeasureConverter);

            // With a header height of 22 and an offset of 0.5, the shadow starts at y 22.5. It is
            // 1 unit narrower than SelectBounds, and its height is SelectBounds height minus 23.
            shadowBounds = new RectangleF(0, outerHeight + anchor, Shape.SelectBounds.Width - 2 * anchor, Shape.SelectBounds.Height - outerHeight - 2 * anchor);
          }
          shape.ShadowBounds = shadowBounds;
        }
      } else {
        // Without a hover header, the outer shape takes the border. Header and footer get
        // gradients, which are flattened to a single color when assigned or when the skin disables
        // gradients.
        shape.Pen = selectedPen;

        shape.BorderBackPen = null;
        shape.ShadowBounds = RectangleF.Empty;
        bottomPanel.GradientColor1 = PanelColor;
        bottomPanel.GradientColor2 = IsAssign || Skin.NotGradientColors ? PanelColor : Color.White;
        bottomPanel.GradientAngle = Skin.GradientAngle;

        this.bottomPanel.GradientColor1 = PanelColor;
        this.bottomPanel.GradientColor2 = IsAssign || Skin.NotGradientColors ? PanelColor : Color.White;
        this.bottomPanel.GradientAngle = 240;
      }
      shapeToFill.HintText = GetHint();
    }

    public override bool Execute(Command command) {
      // The hint is rebuilt on mouse enter so that it reflects the current name and documentation.
      if (command is MouseEnterCommand && Shape != null) {
        Shape.HintText = GetHint();
      }

      return base.Execute(command);
    }

    /// <summary>
    /// Produces "Class: Name", "Complex Type: Name" or "Enum Type: Name" followed by a newline. A
    /// "Documentation:" line is appended only when the documentation text is non-empty.
    /// </summary>
    private string GetHint() {
      string result = string.Format("{0}: {1}",
        (this is ComplexTypeController) ? "Complex Type" : ((this is EnumTypeController) ? "Enum Type" : "Class"),
        Class.Name) + Environment.NewLine;
      if (!string.IsNullOrEmpty(GetDocumentation().ToString()))
        result += "Documentation: " + GetDocumentation().ToString();

      return result;
    }

    protected override void ModelChanged(object sender, ModelChangeEventArgs e) {
      // Only a Size change invalidates the cached shadow; other changes keep it.
      if (e.Changes.GetChange("Size") != null) {
        shadowBounds = RectangleF.Empty;
      }

      base.ModelChanged(sender, e);
    }

    /// <summary>
    /// Sums the header height, footer height, border width and twice the body inset, then adds each
    /// child: FixedHeight if the child is collapsed, otherwise its MaxSize height. With a header of
    /// 22, a footer of 11, a border of 1 and an inset of -0.5, the shape itself contributes 33. The
    /// top strip is added only for hover headers, the only case where it exists. The width stays
    /// the model's current MaxSize width.
    /// </summary>
    private SizeD CalculateMaxSize() {
      var borderWidth = new Dimension(((PanelShape)Shape).Pen.Width, ControllerService.Options.PageOptions.MeasurementUnit);
      var height = ((ICollapsableModel)Model).FixedHeight + bottomPanel.Size.Height + borderWidth + bodyAnchorOffset * 2;
      if (Skin.HoverHeader) {
        height += borderWidth + topPanel.Size.Height;
      }
      foreach (Model child in Model.Children) {
        var childCollapsable = child as ICollapsableModel;
        if (childCollapsable != null && childCollapsable.IsCollapsed) {
          height += childCollapsable.FixedHeight;
        } else {
          height += child.MaxSize.Height;
        }
      }

      return new SizeD(Model.MaxSize.Width, height);
    }
    #endregion
    #region Processing of state

    /// <summary>
    /// Drives the bold title, the flattened gradients and the assign-colored border in FillShape.
    /// </summary>
    public bool IsAssign { get; set; }

    protected ShapeSkin Skin {
      get { return ControllerService.ViewService.GetService<ShapeSkin>(); }
    }

    protected internal abstract Color PanelDefaultColor { get; set; }

    /// <summary>
    /// Deletes the domain object through the action service rather than only removing the shape;
    /// the command's DeleteWithStorage flag is passed on.
    /// </summary>
    private void OnDelete(object sender, CommandExecuteEventArgs e) {
      DomainDeleteCommand command = e.Command as DomainDeleteCommand;
      if (command != null) {
        var domainService = ControllerService.Diagram.GetService<DiagramSyncService>();
        var deleteAction = new DeleteActionObject(Class, command.DeleteWithStorage);
        domainService.NotificationMediator.DomainServices.ActionService.DeleteObject(deleteAction);
      }
    }

    /// <summary>
    /// Assigns only when the text differs, so an unchanged name causes no domain change.
    /// </summary>
    private void OnSetNameExecute(object sender, CommandExecuteEventArgs e) {
      SetTextCommand command = e.Command as SetTextCommand;
      if (command != null && Class.Name != command.Text)
        Class.Name = command.Text;
    }

    protected internal abstract Devart.Diagram.Action GetAddChildAction(bool showEditor);

    /// <summary>
    /// Forwards the command to the controller of the view model's Properties model. Nothing happens
    /// if the model is not a ShapeObjectVwModel or no such controller exists.
    /// </summary>
    protected virtual void OnAddChild(object sender, CommandExecuteEventArgs e) {
      var command = e.Command as AddChildCommand;
      if (command != null) {
        Controller child = null;
        if (Model is ShapeObjectVwModel) {
          child = ControllerService.GetControllerForModel((IModel)((ShapeObjectVwModel)Model).Properties);
        }
        if (child != null) {
          child.Execute(command);
        }
      }
    }

    /// <summary>
    /// Validation can only narrow support: an already unsupported command stays unsupported, and
    /// otherwise support depends on the properties controller.
    /// </summary>
    protected virtual void OnAddChildValidate(object sender, CommandValidateEventArgs e) {
      if (!e.IsSupported) return;
      Controller child = null;
      if (Model is ShapeObjectVwModel) {
        child = ControllerService.GetControllerForModel((IModel)((ShapeObjectVwModel)Model).Properties);
      }
      e.IsSupported = child != null && child.IsCommandSupported(e.Command);
    }

    #endregion

    private void OnDblClickExecute(object sender, CommandExecuteEventArgs e) {
      // The Handled flag stops the edit action from running when another handler has already
      // consumed the double click.
      if (!((MouseDoubleClickCommand)e.Command).Handled) {
        Devart.Diagram.Action action = ControllerService.InteractionService.ActionService.GetAction<ShapeObjectEditAction>();
        action.Execute(this);
        ((MouseDoubleClickCommand)e.Command).Handled = true;
      }
    }

    #region IPortHostController Members

    public bool IsFinalPortHost() {
      return true;
    }

    #endregion
    #region IInlineEditableController Members

    /// <summary>
    /// Inline editing of this shape always edits the name text box.
    /// </summary>
    public IInlineEditorController GetInlineEditorController() {
      return edName;
    }

    #endregion
    #region IKeyboardHandlerController Members

    /// <summary>
    /// The list keyboard handler is supplied only while the controller is not focused; null is
    /// returned when it is focused.
    /// </summary>
    public Type GetKeyboardHandlerType() {
      if (!IsFocused)
        return typeof(VSListKeyboardHandler);
      return null;
    }

    #endregion
    #region IAutoSizeController Members

    /// <summary>
    /// Recalculation runs inside BeginUpdate and EndUpdate. Minimum and maximum heights are both
    /// set to the computed height, so the height is locked to the content while the minimum width
    /// is kept.
    /// </summary>
    public void UpdateSize(Controller child) {
      Model.BeginUpdate();

      var maxSize = CalculateMaxSize();
      Model.MinSize = new SizeD(Model.MinSize.Width, maxSize.Height);
      Model.MaxSize = maxSize;

      // Size is written only when the height actually differs, which avoids a redundant Size
      // change.
      if (Model.Size.Height != maxSize.Height) {
        Model.Size = new SizeD(Model.Size.Width, maxSize.Height);
      }

      Model.EndUpdate();
    }

    #endregion
  }
}
