/*
 * Two delegates for template includes: one returns the resolved text, and one opens an include.
 */
namespace EntityDeveloper.TemplateEngine
{
	public delegate string TemplateTextResolveEventHandler(object sender, TemplateTextResolveEventArgs args);
}

namespace EntityDeveloper.NetShell
{
	public delegate void OpenTemplateIncludeEventHandler(object sender, OpenTemplateIncludeEventArgs args);
}
