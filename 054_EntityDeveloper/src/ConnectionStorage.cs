/*
 * Storage locations for a connection; ModelFile is an alias equal to Model (0).
 */
namespace EntityDeveloper
{
	public enum ConnectionStorage
	{
		Model = 0,
		ModelFile = Model,
		EntityDeveloper = 1,
		EnvironmentVariable = 2
	}
}
