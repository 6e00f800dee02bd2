
using EntityDeveloper.Options;

namespace EntityDeveloper.TemplateEngine
{
	/// <summary>
	/// Represent the kind of a template output item in the project system.
	/// </summary>
	public enum OutputProjectItemType
	{
		Solution,
		Group,
		Project,
		Folder
	}
}
