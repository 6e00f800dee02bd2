/*
 * Draws and manages the diagram link for an association between two entity ends. The domain
 * Association comes from the link's view model through a diagram sync service that is fetched
 * lazily. FillShape picks a dashed pen and two multiplicity decorations based on the highlight
 * state and whether the association is valid, and it also sets the hover hint. The controller
 * subscribes to property changes on both ends when initialized and unsubscribes when finishing.
 * Each change re-resolves which view models the link should join, then either relinks or repaints.
 * When selection-based highlighting is on, the controllers of both ends' classes and properties
 * are marked or unmarked together.
 */
namespace EntityDeveloper {
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Linq;
  
  using Devart.Diagram;
  
  using EntityDeveloper.Options.Diagram;
  
  internal class AssociationController : LinkController, IAssignDerivedController {
    public AssociationController(ControllerService controllerService, IModel model)
      : base(controllerService, model) {
    }
    
    /// <summary>
    /// Nothing is cached here: each access looks the domain object up again and casts it, so it
    /// throws if the model does not map to an Association.
    /// </summary>
    public Association Association {
      get {
        return (Association)SyncService.GetDomainModel(Model); 
      }
    }

    /// <summary>
    /// Holds the last state pushed to the derived controllers, so a repeated request with the same
    /// value does nothing.
    /// </summary>
    private bool isAssignDerivedControllers;
    private DiagramSyncService syncService;

    private DiagramSyncService SyncService {
      get {
        if (syncService == null) {
          syncService = ControllerService.Diagram.GetService<DiagramSyncService>();
        }
        return syncService;
      }
    }

    private EdDiagramOptions options;

    public EdDiagramOptions Options {
      get {
        if (options == null)
        {
          options = ControllerService.Diagram.GetService<EdDiagramOptions>();
        }
        return options;
      }
    }

    /// <summary>
    /// Does nothing unless the option is enabled and the requested state differs from the last one.
    /// For each end it flags, in order, the owning class shape, the end's relation property and
    /// every property, then refreshes each of them. The casts assume those specific controller
    /// types and throw on any other type.
    /// </summary>
    void IAssignDerivedController.RefreshDerivedControllers(bool assign) {
      if (Options.SelectionBasedHighlighting && isAssignDerivedControllers != assign)
      {
        isAssignDerivedControllers = assign;

        // This local copy shadows the field and is fetched directly, not through the lazy
        // property.
        var syncService = ControllerService.Diagram.GetService<DiagramSyncService>();

        {
          var viewModel = syncService.GetViewModel(Association.Parent.ParentClass);
          if (viewModel != null)
          {
            var controller = ControllerService.GetControllerForModel(viewModel);
            if (controller != null)
            {
              ((ShapeObjectControllerBase)controller).IsAssign = assign;
              controller.Refresh(true);
            }
          }

          viewModel = syncService.GetViewModel(Association.Parent);
          if (viewModel != null)
          {
            var controller = ControllerService.GetControllerForModel(viewModel);
            if (controller != null)
            {
              ((RelationPropertyController)controller).IsAssign = assign;
              controller.Refresh(true);
            }
          }

          foreach (var prop in Association.Parent.Properties)
          {
            viewModel = syncService.GetViewModel(prop);
            if (viewModel != null)
            {
              var controller = ControllerService.GetControllerForModel(viewModel);
              if (controller != null)
              {
                ((PropertyController)controller).IsAssign = assign;
                controller.Refresh(true);
              }
            }
          }
        }

        {
          var viewModel = syncService.GetViewModel(Association.Child.ParentClass);
          if (viewModel != null)
          {
            var controller = ControllerService.GetControllerForModel(viewModel);
            if (controller != null)
            {
              ((ShapeObjectControllerBase)controller).IsAssign = assign;
              controller.Refresh(true);
            }
          }

          viewModel = syncService.GetViewModel(Association.Child);
          if (viewModel != null)
          {
            var controller = ControllerService.GetControllerForModel(viewModel);
            if (controller != null)
            {
              ((RelationPropertyController)controller).IsAssign = assign;
              controller.Refresh(true);
            }
          }

          foreach (var prop in Association.Child.Properties)
          {
            viewModel = syncService.GetViewModel(prop);
            if (viewModel != null)
            {
              var controller = ControllerService.GetControllerForModel(viewModel);
              if (controller != null)
              {
                ((PropertyController)controller).IsAssign = assign;
                controller.Refresh(true);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Refuses a request whose flags are exactly SelectEntity; every other request goes to the base
    /// rule.
    /// </summary>
    public override bool CanSelect(SelectFlags selectFlags) {
      return selectFlags != SelectFlags.SelectEntity && base.CanSelect(selectFlags);
    }
    
    /// <summary>
    /// These subscriptions must be balanced by the removals in OnFinishing, otherwise the handler
    /// keeps running after the controller ends.
    /// </summary>
    protected override void OnInitialized() {
      base.OnInitialized();

      Association.Child.PropertyChanged += PropertyChanged;
      Association.Parent.PropertyChanged += PropertyChanged;
    }

    protected override void OnFinishing() {
      // Forcing the stored state to true guarantees the call below sees a change, so the highlight
      // is cleared whatever the previous state was (provided the option is on).
      isAssignDerivedControllers = true;
      ((IAssignDerivedController)this).RefreshDerivedControllers(false);
      
      Association.Child.PropertyChanged -= PropertyChanged;
      Association.Parent.PropertyChanged -= PropertyChanged;

      base.OnFinishing();
    }

    protected override InteractionHandler GetLinkInteractionHandler(LinkCommand command) {
      return new LinkInteractionHandler(
        this, ControllerService, command, true, false);
    }

    protected override void RegisterCommandHandlers() {
      base.RegisterCommandHandlers();
      
      var deleteHandler = new AnonymousCommandHandler(this, ControllerService, typeof(DomainDeleteCommand));
      CommandHandlers.Add(deleteHandler);
      deleteHandler.CommandExecute += OnDelete;

      {
        // A double-click and an activated AssociationEditAction both reach the same handler.
        var command = new AnonymousCommandHandler(
          this, ControllerService, initialTypes: new[] { typeof(MouseDoubleClickCommand) }, activationTypes: new[] { typeof(AssociationEditAction) });
        CommandHandlers.Add(command);
        command.CommandExecute += OnDblClickExecute;
      }      
      {
        var command = new AnonymousCommandHandler(this, ControllerService, typeof(KeyDownCommand));
        CommandHandlers.Add(command);
        command.CommandExecute += OnKeyDownExecute;
      }      
      
      CommandHandlers.Add(new SelectAssociationCommandHandler(this, ControllerService));

      RegisterAdditionalActions(typeof(CutAction), typeof(CopyAction));

      RegisterAdditionalActions(typeof(SelectStorageAction));
      
      RegisterAdditionalActions(typeof(CreateStorageAction));
      
      RegisterAdditionalActions(typeof(DeleteFromDiagramAction));
    }

    /// <summary>
    /// The cast only checks that the base shape is a LinkShape; it throws if it is not.
    /// </summary>
    protected override IShape CreateShape() {
      var linkShape = (LinkShape)base.CreateShape();
      
      return linkShape;
    }

    protected override void FillShape(IShape shapeToFill) {
      base.FillShape(shapeToFill);

      var linkShape = (LinkShape)Shape;

      Pen pen, outerPen;

      // Highlighted links use the 12/6 dash, with the decoration outline in the assign color, or
      // red if invalid. Otherwise the 3/1 dash is used, black if valid and red if invalid.
      if (IsAssign)
      {
        pen = AssignAssociationPen;

        if (Association.IsValid)
        {
          outerPen = ControllerService.ViewService.Palette.GetCenterPenPx(ContextController.AssignObjectColor, 1f);
        }
        else
        {
          outerPen = ControllerService.ViewService.Palette.GetCenterPenPx(Color.Red, 1f);
        }
      }
      else
      {
        if (Association.IsValid)
        {
          pen = AssociationPen;
          outerPen = ControllerService.ViewService.Palette.GetCenterPenPx(Color.Black, 1f);
        }
        else
        {
          pen = RedAssociationPen;
          outerPen = ControllerService.ViewService.Palette.GetCenterPenPx(Color.Red, 1f);
        }
      }

      linkShape.Pen = pen;

      // True only when both ends are Many. In that case the in end gets a diamond instead of an
      // arrow.
      var showOneToOne = Association.Parent.Multiplicity == EntityDeveloper.Multiplicity.Many &&
                         Association.Child.Multiplicity == EntityDeveloper.Multiplicity.Many;

      // A One end is shown as ZeroOrOne when all its properties are Nullable. Because All is true
      // on an empty set, a One end with no properties also shows as ZeroOrOne.
      var parentMult = Association.Parent.Multiplicity;
      if (parentMult == EntityDeveloper.Multiplicity.One)
      {
        if (Association.Parent.Properties.All(p => p.Nullable))
        {
          parentMult = EntityDeveloper.Multiplicity.ZeroOrOne;
        }
      }
      var sign = MultiplicityConverter.ToString(parentMult);

      // The decoration is rebuilt only when it is missing or its sign changed. The cast assumes
      // any existing decoration is a SignedDecoration.
      var needSetOutDecoration = linkShape.OutDecoration == null || ((SignedDecoration)linkShape.OutDecoration).Sign != sign;
      if (needSetOutDecoration)
      {
        linkShape.OutDecoration = new DiamondSignedDecoration(ControllerService.ViewService, sign)
        {
          Brush = new SolidBrush(SystemColors.Window),
          SmoothingMode = SmoothingMode.AntiAlias
        };
      }
      // The pen is set on every fill, so the outline follows validity and highlight changes even
      // when the decoration is reused.
      linkShape.OutDecoration.Pen = outerPen;
      linkShape.OutDecoration.Pen.LineJoin = LineJoin.Bevel;

      var childMult = Association.Child.Multiplicity;
      if (childMult == EntityDeveloper.Multiplicity.One)
      {
        if (Association.Child.Properties.All(p => p.Nullable))
        {
          childMult = EntityDeveloper.Multiplicity.ZeroOrOne;
        }
      }
      sign = MultiplicityConverter.ToString(childMult);

      // The in decoration is also rebuilt whenever the out one was, so the two stay paired.
      if (linkShape.InDecoration == null ||
          needSetOutDecoration ||
          ((SignedDecoration)linkShape.InDecoration).Sign != sign)
      {
        if (showOneToOne)
        {
          linkShape.InDecoration = new DiamondSignedDecoration(ControllerService.ViewService, sign);
        }
        else
        {
          linkShape.InDecoration = new ArrowSignedDecoration(ControllerService.ViewService, sign);
        }

        linkShape.InDecoration.Brush = new SolidBrush(SystemColors.Window);
        linkShape.InDecoration.SmoothingMode = SmoothingMode.AntiAlias;
      }

      linkShape.InDecoration.Pen = outerPen;
      linkShape.InDecoration.Pen.LineJoin = LineJoin.Bevel;

      shapeToFill.HintText = GetHint();
    }

    /// <summary>
    /// On mouse enter the hint is rebuilt before base handling, so it shows current names and
    /// documentation.
    /// </summary>
    public override bool Execute(Command command) {
      if (command is MouseEnterCommand)
      {
        if (Shape != null)
        {
          Shape.HintText = GetHint();
        }
      }
      
      return base.Execute(command);
    }

    /// <summary>
    /// Produces lines such as "Association: A", an optional "Documentation:" line, a blank line,
    /// then "End 1: P" with "Multiplicity: …", and the same for End 2. Multiplicities come straight
    /// from the ends, without the Nullable adjustment FillShape applies. The last line has no
    /// trailing newline, so child documentation is prefixed with one instead.
    /// </summary>
    private string GetHint() {
      var hint = "Association: " + Association.Name + Environment.NewLine;

      if (!string.IsNullOrEmpty(Association.Documentation.ToString()))
      {
        hint += "Documentation: " + Association.Documentation + Environment.NewLine;
      }

      hint += Environment.NewLine;

      hint += "End 1: " + Association.Parent.Name + Environment.NewLine;
      hint += "Multiplicity: " + MultiplicityConverter.ToString(Association.Parent.Multiplicity) + Environment.NewLine;

      if (!string.IsNullOrEmpty(Association.Parent.Documentation.ToString()))
      {
        hint += "Documentation: " + Association.Parent.Documentation + Environment.NewLine;
      }

      hint += Environment.NewLine;

      hint += "End 2: " + Association.Child.Name + Environment.NewLine;
      hint += "Multiplicity: " + MultiplicityConverter.ToString(Association.Child.Multiplicity);

      if (!string.IsNullOrEmpty(Association.Child.Documentation.ToString()))
      {
        hint += Environment.NewLine + "Documentation: " + Association.Child.Documentation;
      }

      return hint;
    }

    /// <summary>
    /// Pens are static and shared by all instances. The 3/1 pattern draws short dashes, and the
    /// highlight pen's 12/6 pattern draws long ones.
    /// </summary>
    private static readonly Pen AssociationPen =
      new Pen(Color.Black, 1f)
      {
        DashStyle = DashStyle.Custom, 
        DashPattern = new[] {3f, 1f},
        LineJoin = LineJoin.Bevel
      };
    
    private static readonly Pen AssignAssociationPen =
      new Pen(ContextController.AssignObjectColor, 1f)
      {
        DashStyle = DashStyle.Custom, 
        DashPattern = new[] {12f, 6f},
        LineJoin = LineJoin.Bevel
      };

    private static readonly Pen RedAssociationPen =
      new Pen(Color.Red, 1f)
      {
        DashStyle = DashStyle.Custom,
        DashPattern = new[] {3f, 1f},
        LineJoin = LineJoin.Bevel
      };

    /// <summary>
    /// Read by FillShape to choose the highlight pens.
    /// </summary>
    public bool IsAssign { get; set; }

    /// <summary>
    /// Any property change on either end re-checks the link's endpoints.
    /// </summary>
    private void PropertyChanged(object sender, PropertyChangedEventArgs e) {
      ValidateInOut();
    }

    /// <summary>
    /// The child end's RelationClass maps to the link's in side, and the parent end's maps to the
    /// out side.
    /// </summary>
    private void ValidateInOut() {
      ILinkableModel inModel = (ILinkableModel)syncService.GetViewModel(Association.Child.RelationClass);
      ILinkableModel outModel = (ILinkableModel)syncService.GetViewModel(Association.Parent.RelationClass);

      // If either class has no view model on this diagram, the link is left untouched.
      if (outModel == null || inModel == null) {
        return;
      }

      ILinkModel link = (ILinkModel)Model;

      // Starts as a no-op carrying the current endpoints. Each side that changed adds its flag and
      // clears its port. For example, if only the parent's relation class moved, only SetOut is
      // sent.
      LinkCommand command = new LinkCommand(LinkCommandType.None, link, link.OutModel, link.OutPort, link.InModel, link.InPort);
      if (outModel != link.OutModel) {
        command.LinkCommandType |= LinkCommandType.SetOut;
        command.OutModel = outModel;
        command.OutPort = null;
      }

      if (inModel != link.InModel) {
        command.LinkCommandType |= LinkCommandType.SetIn;
        command.InModel = inModel;
        command.InPort = null;
      }

      // A relink goes through Execute; when nothing changed the link is only repainted.
      if (command.LinkCommandType != LinkCommandType.None) {
        Execute(command);
        return;
      }
      
      Refresh();
    }

    #region Command Handlers

    /// <summary>
    /// Ignores other command types. It deletes the domain association through the action service
    /// and passes along whether storage is deleted too.
    /// </summary>
    private void OnDelete(object sender, CommandExecuteEventArgs e) {
      var command = e.Command as DomainDeleteCommand;
      if (command == null) {
        return;
      }

      var syncService = ControllerService.Diagram.GetService<DiagramSyncService>();

      syncService.NotificationMediator.DomainServices.ActionService.DeleteObject(new DeleteActionObject(Association, command.DeleteWithStorage));
    }

    /// <summary>
    /// Marking the command handled stops further processing of the double-click.
    /// </summary>
    private void OnDblClickExecute(object sender, CommandExecuteEventArgs e) {
      ControllerService.InteractionService.ActionService.ExecuteAction<AssociationEditAction>();
      ((MouseDoubleClickCommand)e.Command).Handled = true;
    }

    private void OnKeyDownExecute(object sender, CommandExecuteEventArgs e) {
      var command = e.Command as KeyDownCommand;
      // Only the Return key opens the editor; other keys pass through unhandled.
      if (command != null && command.EventArgs.KeyCode == System.Windows.Forms.Keys.Return) {
      
        ControllerService.InteractionService.ActionService.ExecuteAction<AssociationEditAction>();
        ((KeyDownCommand)e.Command).Handled = true;
      }
    }
    
    #endregion
  }
}
