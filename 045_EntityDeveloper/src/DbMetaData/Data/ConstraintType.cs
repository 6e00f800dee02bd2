/*
 * Database constraint kinds with explicit numbers, so reordering the members keeps their values.
 */
namespace EntityDeveloper.DbMetaData.Data
{
	public enum ConstraintType
	{
		Unknown = 0,
		PrimaryKey = 1,
		Unique = 2,
		Check = 3,
		ForeignKey = 4,
	}
}
