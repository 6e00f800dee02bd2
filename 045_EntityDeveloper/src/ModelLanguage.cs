/*
 * Model code language; CSharp and VisualBasic alias CS and VB.
 */
namespace EntityDeveloper
{
	public enum ModelLanguage
	{
		CS,
		VB,
		Unknown,
		CSharp = CS,
		VisualBasic = VB
	}
}
