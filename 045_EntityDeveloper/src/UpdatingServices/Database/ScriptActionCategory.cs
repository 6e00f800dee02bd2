namespace EntityDeveloper.UpdatingServices.Database
{
	/// <summary>
	/// Represent the category of a script action.
	/// </summary>
	public enum ScriptActionCategory
	{
		/// <summary>
		/// Although the values look like bits, this enum has no Flags attribute.
		/// </summary>
		None = 0x00,

		/// <summary>
		/// The script action is a part of removing database objects dependencies.
		/// </summary>
		RemoveDependency = 0x01,
		/// <summary>
		/// The script action is a part of restoring in database object dependencies.
		/// </summary>
		RestoreDependency = 0x02,
	}
}
