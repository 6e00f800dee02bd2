/*
 * Adds a new member to the enum type shown by an EnumTypeController and selects it, and after a
 * true base result runs EditAction; the action is captioned "Add Member".
 */
using Devart.Diagram;
using EntityDeveloper.Common;
using EntityDeveloper.ModelServices;
using EntityDeveloper.Studio;
using EntityDeveloper.Studio.Model;

namespace EntityDeveloper
{
  internal class AddEnumMemberAction : PrimarySelectionAction<EnumTypeController>
  {
    public AddEnumMemberAction(ControllerService service) : base(service)
    {
    }

    protected override bool TryAddMember(EnumTypeController controller, ContextModel context, ModelActionProvider actionProvider, ModelDialogProvider dialogProvider)
    {
      EnumType enumType = controller.EnumModel;
      // The member comes from the action provider; when it returns null nothing is selected and
      // TryAddMember reports false.
      EnumTypeMember member = actionProvider.AddNewEnumTypeMember(enumType);
      if (member != null)
        Services.GetSelectionService(context).SelectObject(null, (object)member);
      return member != null;
    }

    protected override bool InternalExecute(Controller controller)
    {
      bool executed = base.InternalExecute(controller);
      // Unlike the property actions, there is no OpenEditor switch here: every run that base
      // execution reports as true is followed by EditAction.
      if (executed)
      {
        controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
      }
      return executed;
    }

    public override string Caption
    {
      get { return "Add Member"; }
    }
  }
}
