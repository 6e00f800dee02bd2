/*
 * Reports the active model project's path and folder to the template engine.
 */
namespace EntityDeveloper.TemplateEngine
{
	[System.Runtime.InteropServices.Guid("704F4048-C593-44AE-ACC2-B42D1CF74908")]
	public interface IModelProjectPathProvider
	{
		string GetActiveModelProjectPath();
		string GetActiveModelProjectFolder();
	}
}
