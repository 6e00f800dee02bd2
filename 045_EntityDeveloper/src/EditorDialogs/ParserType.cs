/*
 * The template, query and text syntaxes that an editor parser can be set to.
 */
namespace EntityDeveloper.EditorDialogs
{
	public enum ParserType
	{
		CSharpTemplate,
		VbTemplate,
		CSharpLing,
		VbLinq,
		EntitySQL,
		SQL,
		TextTemplate,
	}
}
