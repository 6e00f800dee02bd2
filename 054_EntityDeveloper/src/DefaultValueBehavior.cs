/*
 * Three options for default values: literal or expression (0), literal only, or none.
 */
namespace EntityDeveloper
{
	public enum DefaultValueBehavior
	{
		LiteralOrExpression = 0,
		Literal = 1,
		None = 2
	}
}
