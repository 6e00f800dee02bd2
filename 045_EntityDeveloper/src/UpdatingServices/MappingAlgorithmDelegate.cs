/*
 * Delegates that match two database objects under comparison options, or compute their difference.
 */
namespace EntityDeveloper.UpdatingServices
{
	public delegate bool MappingAlgorithmDelegate<T>(T source, T dest, ComparisonOptions comparisonOptions) where T : DbObject;
	public delegate T2 DbObjectGetDifferenceDelegate<T, T2>(T source, T dest, ComparisonOptions comparisonOptions) where T : DbObject;
}
