namespace EntityDeveloper.UpdatingServices.Database
{
	/// <summary>
	/// Represent the type of database object.
	/// </summary>
	public enum DbObjectType
	{
		/// <summary>
		/// Values are sequential codes, not flags, so they must not be combined.
		/// </summary>
		Unknown = 0x0000,

		Table = 0x0001,
		View = 0x0002,
		Column = 0x0003,
		PrimaryKey = 0x0004,
		UniqueKey = 0x0005,
		ForeignKey = 0x0006,
		Trigger = 0x0007,
		Sequence = 0x0008,
	}
}
