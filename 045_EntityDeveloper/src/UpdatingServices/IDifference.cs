namespace EntityDeveloper.UpdatingServices
{
	/// <summary>
	/// The base interface for difference between two objects.
	/// </summary>
	public interface IDifference
	{
		/// <summary>
		/// Indicates whether Source and Target are equal.
		/// </summary>
		bool Empty { get; }

		/// <summary>
		/// The source object.
		/// </summary>
		DbObject Source { get; }

		/// <summary>
		/// The target object.
		/// </summary>
		DbObject Target { get; }
	}
}
