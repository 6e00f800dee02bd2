/*
 * Method mapping for Data Access classes that reports itself empty whatever its parent class or
 * behavior.
 */
namespace EntityDeveloper.DataAccess
{
	public class DataAccessClassMethodMapping : ClassMethodMapping
	{
		public DataAccessClassMethodMapping(Class parentClass, ClassMethodMappingBehavior behavior)
			: base(parentClass, behavior)
		{
		}

		public override bool IsEmpty
		{
			get { return true; }
		}
		
	}
}
