/*
 * Pairs an update action type with its source object; a source that implements IList, such as an
 * array or a List, marks a group action.
 */
using System.Collections;

namespace EntityDeveloper
{
  public class UpdateAction
  {
    private UpdateActionType actionType;
    private object source;

    public UpdateAction(UpdateActionType actionType, object source)
    {
      this.actionType = actionType;      
      this.source = source;
    }

    public UpdateActionType ActionType
    {
      get { return this.actionType; }
    }

    public object Source
    {
      get { return this.source; }
    }

    public bool IsGroupAction
    {
      get { return this.source is IList; }
    }
  }
}
