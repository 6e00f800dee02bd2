/*
 * Bundles per-domain services: object-to-identity lookup both ways, object deletion, and creation
 * of walkers.
 */
namespace Devart.ObjectModel
{
	public interface IActionService
	{
		void DeleteObject(object o);
	}

	public interface IDomainServices
	{
		IOidProvider OidProvider { get; }

		IActionService ActionService { get; }

		IWalker CreateWalker();
	}

	public interface IOidProvider
	{
		Oid GetOid(object o);

		object GetObject(Oid oid);
	}
}
