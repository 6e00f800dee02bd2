/*
 * Lower, upper or no letter case, as a provider's original case setting.
 */
namespace EntityDeveloper
{
	public enum ProviderOriginalCase
	{
		Lower,
		Upper,
		None,
	}
}
