/*
 * Describes one step of a database script: its action type, category, the database object it
 * applies to, and an optional difference. The public constructors fix the action type: Create,
 * Drop or Comment from an object, and Rename or Alter from a difference. All of them pass through
 * the protected constructor, which derives ObjectType from the object's runtime type.
 */
using System;

namespace EntityDeveloper.UpdatingServices.Database {
  public class ScriptAction {
    private ScriptActionType actionType;
    /// <summary>
    /// Category starts as None and is only changed through the internal setter.
    /// </summary>
    private ScriptActionCategory actionCategory = ScriptActionCategory.None;

    private DbObject obj;
    private DifferenceBase diff;
    private DbObjectType objectType;

    /// <summary>
    /// The allowed-type check runs after the chained constructor, so an object of unknown kind is
    /// rejected first by DetectObjectType. Any action type other than Drop, Create or Comment then
    /// throws ArgumentException.
    /// </summary>
    public ScriptAction(ScriptActionType actionType, DbObject obj): this(actionType, obj, null) {
      if (actionType != ScriptActionType.Drop && actionType != ScriptActionType.Create && actionType != ScriptActionType.Comment) {
        throw new ArgumentException(string.Format("Wrong type of action '{0}'.", (int)actionType));
      }
    }

    /// <summary>
    /// A rename applies to the Target side of the difference, so diff must implement IDifference.
    /// </summary>
    public ScriptAction(DifferenceBase diff): this(ScriptActionType.Rename, ((IDifference)diff).Target, diff) {
    }

    public ScriptAction(DbObject obj, DifferenceBase diff): this(ScriptActionType.Alter, obj, diff) {
    }

    protected ScriptAction(ScriptActionType actionType, DbObject obj, DifferenceBase diff) {
      this.actionType = actionType;
      this.obj = obj;
      this.diff = diff;

      this.objectType = DetectObjectType(obj);
    }

    #region Properties

    public ScriptActionType Type {
      get { return this.actionType; }
      internal set { this.actionType = value; }
    }

    public ScriptActionCategory Category {
      get { return this.actionCategory; }
      internal set { this.actionCategory = value; }
    }

    public DbObject Object {
      get { return this.obj; }
      internal set { this.obj = value; }
    }

    public DbObjectType ObjectType {
      get { return this.objectType; }
      internal set { this.objectType = value; }
    }

    /// <summary>
    /// Gets the difference.
    /// </summary>
    public DifferenceBase Difference {
      get { return this.diff; }
      internal set { this.diff = value; }
    }

    #endregion
    
    #region Helpers

    /// <summary>
    /// Checks run in this order and the first match wins. An object of none of these types throws
    /// ArgumentException, and a null object fails when GetType is called on it.
    /// </summary>
    private static DbObjectType DetectObjectType(DbObject obj) {
      if (obj is DbTable) return DbObjectType.Table;
      if (obj is DbView) return DbObjectType.View;
      if (obj is DbColumn) return DbObjectType.Column;
      if (obj is DbPrimaryKey) return DbObjectType.PrimaryKey;
      if (obj is DbUniqueKey) return DbObjectType.UniqueKey;
      if (obj is DbForeignKey) return DbObjectType.ForeignKey;

      throw new ArgumentException(string.Format("Unknown type of object '{0}'.", obj.GetType()));
    }

    #endregion
  }
}
