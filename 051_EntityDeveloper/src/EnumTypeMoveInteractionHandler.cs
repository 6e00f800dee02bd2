/*
 * Handles dragging enum members on the diagram, to reorder them or move them into another enum.
 * Init records the dragged members before the drag, ordered by index. On mouse up, ValidateMove
 * resolves the drop target to an enum or member controller. The members are then moved through the
 * model's action provider and reselected. Domain objects are looked up from view models by their
 * Oid through the sync service's OidProvider.
 */
using System;
using System.Collections.Generic;
using Devart.Diagram;
using System.Linq;

namespace EntityDeveloper
{
  class EnumTypeMoveInteractionHandler : MoveInteractionHandler
  {
    private List<EnumTypeMember> movableMembers;
    private ContextModel contextModel;

    public EnumTypeMoveInteractionHandler(Controller controller, ControllerService controllerService)
      : base(controller, controllerService)
    {
      movableMembers = new List<EnumTypeMember>();
      var syncSvc = this.ControllerService.Diagram.GetService<DiagramSyncService>();
      // The context model is read once from the dragged member's parent enum, so the controller's
      // model must map to an EnumTypeMember.
      this.contextModel = ((EnumTypeMember)syncSvc.GetDomainModel(controller.Model)).ParentEnum.Model;
    }

    public override void Init()
    {
      base.Init();
      Controller[] movableControllers = GetMovableControllers();
      // Sorting by index keeps the members in their diagram order when they are moved together.
      Array.Sort(movableControllers, new Devart.Diagram.IndexComparer<Controller>());
      movableMembers.Clear();
      movableMembers.AddRange(Array.ConvertAll(movableControllers,
        c => (EnumTypeMember)GetObjectByModel(c.Model)));
    }

    protected override void OnMouseUp(DiagramMouseEventArgs e)
    {
      try
      {
        // ValidateMove may replace a text box drop target with its parent, so NewParent is only
        // read after that call.
        if (NewParent != null && ValidateMove(((InteractionEventArgs)e).Shape.Controller))
        {
          if (!(NewParent is ContextController)) // reorder on root controller not allowed
          {
            // Index stays -1 when the drop lands on the enum itself or on its members list;
            // dropping on a member passes that member's index instead.
            int index = -1;
            EnumType newEnum = null;
            if (NewParent.Model is EnumTypeMemberVwModel)
            {
              newEnum = ((EnumTypeMember)GetObjectByModel(NewParent.Model)).ParentEnum;
              index = NewParent.Model.Index;
            }
            else if (NewParent.Model is EnumTypeVwModel)
              newEnum = (EnumType)GetObjectByModel(NewParent.Model);
            else if (NewParent.Model is PropertiesVwModel)
              newEnum = GetObjectByModel(NewParent.Parent.Model) as EnumType;
            if (newEnum == null)
              return;
            ActionProvider.MoveEnumTypeMembers(movableMembers, newEnum, index);
            var syncSvc = this.ControllerService.Diagram.GetService<DiagramSyncService>();
            // The members are reselected through their view models, and the first one gets the
            // focus.
            var viewModels = movableMembers.ConvertAll(p => syncSvc.GetViewModel(p)).ToArray();
            ControllerService.SelectionService.ModelSelections = viewModels;
            if(viewModels.Length > 0)
              ControllerService.SelectionService.FocusedController = ControllerService.GetControllerForModel(viewModels[0]);
            return;
          }
        }
      }
      finally
      {
        // Close runs on every path, including the early returns and drops that move nothing.
        Close();
      }
    }

    protected override bool ValidateMove(Controller parent)
    {
      bool valid = base.ValidateMove(parent);
      if (valid)
      {
        if (NewParent is TextBoxController)
          NewParent = ((TreeItem<Controller, Controller>)NewParent).Parent;
        valid = NewParent is EnumTypeMemberController || NewParent is EnumTypeController;
      }
      return valid;
    }

    private ModelActionProvider ActionProvider
    {
      get { return Services.GetActionProvider(contextModel); }
    }
    /// <summary>
    /// Returns null for a model that carries no Oid.
    /// </summary>
    private object GetObjectByModel(Devart.Diagram.IModel model)
    {
      IOidHolder oidHolder = model as IOidHolder;
      if (oidHolder != null)
      {
        DiagramSyncService syncService = ((ServiceProviderBase)ControllerService)
          .GetService<DiagramSyncService>();
        ModelUtils.CheckArgumentNull(syncService, "syncService");
        return syncService.DomainServices.OidProvider.GetObject(oidHolder.Oid);
      }
      return null;
    }
  }
}
