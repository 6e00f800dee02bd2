/*
 * Declares selecting one object or an array of objects.
 */
namespace EntityDeveloper.ModelServices
{
	public interface ISelectionProvider
	{
		#region methods
		void SelectObject(object obj);

		void SelectObjects(object[] objects);
		#endregion
	}
}
