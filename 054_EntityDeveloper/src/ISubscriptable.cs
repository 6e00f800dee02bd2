/*
 * Declares adding and removing listeners, each passed as an untyped object.
 */
using Devart.Common;

namespace EntityDeveloper
{
	public interface ISubscriptable
	{
		#region methods
		void AddListener(object listener);

		void RemoveListener(object listener);
		#endregion
	}
}
