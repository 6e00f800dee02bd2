using System;

namespace EntityDeveloper.UpdatingServices.Database
{
	// What a server can change in place. The defaults fit a server that alters and renames
	// tables and columns; vendors narrow them.
	public abstract class SqlRules
	{
		protected SqlRules(Version serverVersion)
		{
			ServerVersion = serverVersion;
		}

		protected Version ServerVersion { get; private set; }

		public virtual bool CanRenameTable()
		{
			return true;
		}

		public virtual bool CanRenameColumn(DbColumnDifference difference)
		{
			return true;
		}

		public virtual bool CanAlterColumn(DbColumnDifference difference)
		{
			return true;
		}

		// A column can't change while keys use it, so an altered column takes down the keys that
		// depend on it and brings them back after the change.
		public virtual bool ActionAffectsDepencecy(ScriptAction action)
		{
			return action.Type == ScriptActionType.Alter && action.ObjectType == DbObjectType.Column;
		}
	}
}
