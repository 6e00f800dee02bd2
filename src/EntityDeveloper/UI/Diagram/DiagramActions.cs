using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Devart.Diagram;

namespace EntityDeveloper
{
  internal static class DiagramControllerExtensions
  {
    public static EnumType GetEnumType(this EnumTypeController controller)
    {
      // The enum type is exposed through the controller's Class property.
      return controller.Class;
    }

    public static void SetIsAssign(this AssociationController controller, bool assign)
    {
      controller.IsAssign = assign;
    }

    // Called with the selection-based highlighting state of the shape the connector relates to.
    public static void HideAssociation(this AssociationController controller, bool hide)
    {
      controller.IsAssign = hide;
    }
  }

  // Opens the editor dialog of the element behind a shape or member row.
  internal class ShapeObjectEditAction : Action
  {
    public ShapeObjectEditAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Edit..."; } }

    public override bool IsEnabled(Controller controller)
    {
      object element = ModelActions.GetDomainObject(controllerService, controller);
      // A BaseClass that is neither Class nor ComplexType enables the command, but InternalExecute
      // opens nothing for it and returns false.
      return element is BaseClass || element is EnumType || element is Property || element is EnumTypeMember;
    }

    protected override bool InternalExecute(Controller controller)
    {
      object element = ModelActions.GetDomainObject(controllerService, controller);
      ModelDialogProvider dialogProvider = Services.GetDialogProvider(ModelActions.GetContextModel(controllerService, controller));
      if (element is Class)
        return dialogProvider.ShowClassEditor((Class)element);
      if (element is ComplexType)
        return dialogProvider.ShowComplexTypeEditor((ComplexType)element);
      if (element is EnumType)
        return dialogProvider.ShowEnumTypeEditor((EnumType)element);
      if (element is EnumTypeMember)
        return dialogProvider.ShowEnumTypeMemberEditor((EnumTypeMember)element);
      if (element is Property)
        return dialogProvider.ShowPropertyEditor((Property)element);
      return false;
    }
  }

  // Opens the model settings of the diagram's model.
  internal class ContextEditAction : Action
  {
    public ContextEditAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Model Settings..."; } }

    public override bool IsEnabled(Controller controller)
    {
      return ModelActions.GetContextModel(controllerService, controller) != null;
    }

    protected override bool InternalExecute(Controller controller)
    {
      // Relies on IsEnabled having found a context model.
      return Services.GetDialogProvider(ModelActions.GetContextModel(controllerService, controller)).ShowModelSettingsDialog();
    }
  }

  // Opens the association editor of a connector.
  internal class AssociationEditAction : Action
  {
    public AssociationEditAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Edit..."; } }

    public override bool IsEnabled(Controller controller)
    {
      return controller is AssociationController;
    }

    protected override bool InternalExecute(Controller controller)
    {
      // The cast relies on IsEnabled admitting only AssociationController.
      Association association = ((AssociationController)controller).Association;
      return Services.GetDialogProvider(association.Model).ShowAssociationEditor(association);
    }
  }

  // Takes shapes off the diagram; the model elements stay in the model.
  internal class DeleteFromDiagramAction : DeleteAction
  {
    public DeleteFromDiagramAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Remove from Diagram"; } }
  }

  // Adds to the diagram the elements related to a shape's class, complex type or enum type: the
  // types of its properties, the classes at the other end of its associations, its base and
  // derived classes and the types that use it.
  internal class IncludeRelatedToDiagramAction : Action
  {
    public IncludeRelatedToDiagramAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Include Related"; } }

    public override bool IsEnabled(Controller controller)
    {
      object element = ModelActions.GetDomainObject(controllerService, controller);
      return element is BaseClass || element is EnumType;
    }

    protected override bool InternalExecute(Controller controller)
    {
      object element = ModelActions.GetDomainObject(controllerService, controller);
      List<BaseClass> classes = new List<BaseClass>();
      List<EnumType> enumTypes = new List<EnumType>();
      if (element is BaseClass)
        classes.Add((BaseClass)element);
      else
        enumTypes.Add((EnumType)element);
      return DiagramUtils.AddOnDiagram(controllerService.Diagram, ModelActions.GetContextModel(controllerService, controller), classes, enumTypes, true);
    }
  }

  // Pastes what was copied on a diagram of the same model: elements not yet on this diagram get
  // their shapes, notes and stamps are copied.
  internal class EdPasteAction : Action
  {
    public EdPasteAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Paste"; } }

    public override bool IsEnabled(Controller controller)
    {
      // Enabled whenever anything was copied, from this model or another.
      return CopyAction.CopiedModels != null && CopyAction.CopiedModels.Length > 0;
    }

    protected override bool InternalExecute(Controller controller)
    {
      ModelDiagramSyncService syncService = ModelActions.GetSyncService(controllerService) as ModelDiagramSyncService;
      Controller root = controllerService.RootController;
      if (syncService == null || root == null)
        return false;
      IModel[] copied = CopyAction.CopiedModels;
      // Classes copied on a diagram of another model are pasted into this one as copies, with the
      // storage objects they carry (ModelActionProvider.CopyObjects/PasteObjects), and shown here.
      ModelDiagramSyncService sourceSync = CopyAction.CopiedFrom == null ? null : ModelActions.GetSyncService(CopyAction.CopiedFrom) as ModelDiagramSyncService;
      // Models are compared by reference.
      if (sourceSync != null && sourceSync.ContextModel != syncService.ContextModel)
      {
        // Only Class elements cross between models; enum types, notes and stamps copied from there
        // are dropped.
        List<object> sourceClasses = copied.Select(m => sourceSync.GetDomainModel(m)).OfType<Class>().Cast<object>().ToList();
        if (sourceClasses.Count == 0)
          return false;
        CopiedObjectInfo[] pasted = Services.GetActionProvider(sourceSync.ContextModel).CopyObjects(sourceClasses);
        // Shapes are added only if PasteObjects succeeded, since && skips AddOnDiagram otherwise.
        return Services.GetActionProvider(syncService.ContextModel).PasteObjects(pasted, true) &&
          DiagramUtils.AddOnDiagram(controllerService.Diagram, syncService.ContextModel, pasted.Select(o => o.ModelObject).OfType<BaseClass>().ToList(), new List<EnumType>(), false);
      }
      List<BaseClass> classes = new List<BaseClass>();
      List<EnumType> enumTypes = new List<EnumType>();
      List<IModel> plain = new List<IModel>();
      foreach (IModel model in copied)
      {
        object element = syncService.GetDomainModel(model);
        // A null view model means the element has no shape on this diagram yet. Elements already
        // shown are skipped so they do not get a second shape.
        if (element is BaseClass && syncService.GetViewModel(element) == null)
          classes.Add((BaseClass)element);
        else if (element is EnumType && syncService.GetViewModel(element) == null)
          enumTypes.Add((EnumType)element);
        else if (element == null && (model is NoteVwModel || model is StampVwModel))
          plain.Add(model);
      }
      bool done = false;
      if (classes.Count > 0 || enumTypes.Count > 0)
        done = DiagramUtils.AddOnDiagram(controllerService.Diagram, syncService.ContextModel, classes, enumTypes, false);
      if (plain.Count > 0)
      {
        // Clones are pasted, so the copied view models are never put on the diagram themselves.
        PasteCommand command = new PasteCommand(plain.Select(CloneNote).ToArray());
        if (root.IsCommandSupported(command))
          done |= root.Execute(command);
      }
      return done;
    }

    private static IModel CloneNote(IModel model)
    {
      NoteVwModel note = model as NoteVwModel;
      IModel copy;
      if (note != null)
        copy = new NoteVwModel { Text = note.Text, Hyperlink = note.Hyperlink, HyperlinkText = note.HyperlinkText, RelativePath = note.RelativePath, BackgroundColor = note.BackgroundColor };
      else
        copy = new StampVwModel();
      copy.Size = model.Size;
      // The offset keeps the copy from hiding the original exactly: (100, 50) becomes (120, 70).
      copy.Location = model.Location + new PointD(20, 20);
      return copy;
    }
  }

  // Selects the shape of the class a navigation property leads to.
  internal class SelectRelationClassAction : Action
  {
    public SelectRelationClassAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Select Related Class"; } }

    public override bool IsEnabled(Controller controller)
    {
      return controller is RelationPropertyController && GetTarget(controller) != null;
    }

    protected override bool InternalExecute(Controller controller)
    {
      Controller target = GetTarget(controller);
      if (target == null)
        return false;
      controllerService.SelectionService.SetSelection(target);
      controllerService.SelectionService.FocusedController = target;
      controllerService.EnsureControllerVisibility(target, false);
      return true;
    }

    private Controller GetTarget(Controller controller)
    {
      RelationProperty property = ModelActions.GetDomainObject(controllerService, controller) as RelationProperty;
      if (property == null || property.Association == null)
        return null;
      // The navigation property leads to the class at the other end of its association.
      RelationProperty otherEnd = property.Association.Parent == property ? property.Association.Child : property.Association.Parent;
      IModel viewModel = ModelActions.GetSyncService(controllerService).GetViewModel(otherEnd.RelationClass);
      // Null when the related class has no shape on this diagram, which also disables the action.
      return viewModel == null ? null : controllerService.GetControllerForModel(viewModel);
    }
  }

  // Selects the connector of the association a navigation property belongs to.
  internal class SelectAssociationAction : Action
  {
    public SelectAssociationAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Select Association"; } }

    public override bool IsEnabled(Controller controller)
    {
      return controller is RelationPropertyController && GetTarget(controller) != null;
    }

    protected override bool InternalExecute(Controller controller)
    {
      Controller target = GetTarget(controller);
      if (target == null)
        return false;
      controllerService.SelectionService.SetSelection(target);
      controllerService.SelectionService.FocusedController = target;
      controllerService.EnsureControllerVisibility(target, false);
      return true;
    }

    private Controller GetTarget(Controller controller)
    {
      RelationProperty property = ModelActions.GetDomainObject(controllerService, controller) as RelationProperty;
      IModel viewModel = property == null ? null : ModelActions.GetSyncService(controllerService).GetViewModel(property.Association);
      // Null when the association has no connector on this diagram.
      return viewModel == null ? null : controllerService.GetControllerForModel(viewModel);
    }
  }

  // Places a new note (or the model stamp) on the diagram and starts editing it.
  internal class AddNoteAction : Action
  {
    public AddNoteAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Add Note"; } }

    public override bool IsEnabled(Controller controller)
    {
      // AddToCanvas needs the root controller.
      return controllerService.RootController != null;
    }

    protected override bool InternalExecute(Controller controller)
    {
      return DiagramModels.AddToCanvas(controllerService, new NoteVwModel(), true);
    }
  }

  internal class AddStampAction : Action
  {
    public AddStampAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Add Stamp"; } }

    public override bool IsEnabled(Controller controller)
    {
      return controllerService.RootController != null;
    }

    protected override bool InternalExecute(Controller controller)
    {
      return DiagramModels.AddToCanvas(controllerService, new StampVwModel(), false);
    }
  }

  // Sets the hyperlink of a note.
  internal class SetHyperlinkAction : Action
  {
    public SetHyperlinkAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Hyperlink..."; } }

    public override bool IsEnabled(Controller controller)
    {
      return controller != null && controller.Model is NoteVwModel;
    }

    protected override bool InternalExecute(Controller controller)
    {
      NoteVwModel note = (NoteVwModel)controller.Model;
      using (HyperlinkEditor editor = new HyperlinkEditor())
      {
        editor.Hyperlink = note.Hyperlink;
        editor.HyperlinkText = note.HyperlinkText;
        // On cancel the note is left unchanged and false is returned.
        if (editor.ShowDialog() != DialogResult.OK)
          return false;
        note.BeginUpdate();
        note.Hyperlink = editor.Hyperlink;
        note.HyperlinkText = editor.HyperlinkText;
        note.EndUpdate();
      }
      // Redraws the shape so it shows the new link.
      controller.Refresh();
      return true;
    }
  }

  internal static class DiagramModels
  {
    // Puts a diagram-only model (note, stamp) on the canvas near the top left of the view, selects
    // it and, when asked, starts editing its text.
    public static bool AddToCanvas(ControllerService controllerService, IModel model, bool edit)
    {
      Controller root = controllerService.RootController;
      // Every new note or stamp is placed at the same point, (20, 20).
      model.Location = new PointD(20, 20);
      AddChildCommand command = new AddChildCommand(model);
      // The command path is used when the root supports it; otherwise the model is added to the
      // root model directly. Either way the root must not be null.
      if (root.IsCommandSupported(command))
        root.Execute(command);
      else
        ((Model)root.Model).AddChild(model);
      Controller controller = controllerService.GetControllerForModel(model);
      // False when no controller was created for the model, even though it was already added.
      if (controller == null)
        return false;
      controllerService.SelectionService.SetSelection(controller);
      controllerService.SelectionService.FocusedController = controller;
      if (edit)
        controllerService.InteractionService.ActionService.ExecuteAction<EditAction>(controller);
      return true;
    }
  }
}
