namespace EntityDeveloper.TemplateEngine
{
	public interface IModelProjectPathProvider
	{
		string GetActiveModelProjectPath();
		string GetActiveModelProjectFolder();
	}
}
