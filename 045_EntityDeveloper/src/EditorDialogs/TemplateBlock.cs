/*
 * Kinds of block a template can hold; the enum is internal to this assembly.
 */
namespace EntityDeveloper.EditorDialogs
{
	enum TemplateBlock
	{
		Definition,
		Statement,
		Expression,
		Method
	}
}
