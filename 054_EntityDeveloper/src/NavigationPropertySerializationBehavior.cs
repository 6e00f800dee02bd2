/*
 * Navigation property serialization choices, where All is 0 and so the enum default.
 */
namespace EntityDeveloper
{
	public enum NavigationPropertySerializationBehavior
	{
		All = 0x0,
		OneEnd = 0x1,
		ManyEnd = 0x2,
		None = 0x4
	}
}
