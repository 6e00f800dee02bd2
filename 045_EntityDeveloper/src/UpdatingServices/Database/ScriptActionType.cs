namespace EntityDeveloper.UpdatingServices.Database
{
	/// <summary>
	/// Represent the type of a script action.
	/// </summary>
	public enum ScriptActionType
	{
		/// <summary>
		/// Actions that creates new database objects.
		/// </summary>
		Create = 0x00,

		/// <summary>
		/// Actions that drops existing database objects.
		/// </summary>
		Drop = 0x01,

		/// <summary>
		/// Actions that alters existing database objects.
		/// </summary>
		Alter = 0x02,

		/// <summary>
		/// Actions that renames existing database objects.
		/// </summary>
		Rename = 0x03,

		/// <summary>
		/// The script action that comments database schema object.
		/// </summary>
		Comment = 0x04,
	}
}
