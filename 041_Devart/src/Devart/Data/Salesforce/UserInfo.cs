/*
 * Describes the signed-in user and their organization. It cannot be built or filled outside the
 * assembly, so callers only read values the library has set.
 */
namespace Devart.Data.Salesforce
{
	public sealed class UserInfo
	{
		/// <summary>
		/// The internal constructor leaves every property at its default, false, null or zero,
		/// until the library assigns it.
		/// </summary>
		internal UserInfo()
		{
		}

		public bool AccessibilityMode { get; internal set; }

		public string CurrencySymbol { get; internal set; }

		public string OrganizationId { get; internal set; }

		public bool OrganizationMultiCurrency { get; internal set; }

		public string OrganizationName { get; internal set; }

		public string OrganizationDefaultCurrencyIsoCode { get; internal set; }

		public string ProfileID { get; internal set; }

		public string RoleID { get; internal set; }

		/// <summary>
		/// This is a count of seconds; no expiry time is computed here.
		/// </summary>
		public int SessionSecondsValid { get; internal set; }

		public string UserDefaultCurrencyIsoCode { get; internal set; }

		public string UserEmail { get; internal set; }

		public string UserFullName { get; internal set; }

		public string UserID { get; internal set; }

		public string UserLanguage { get; internal set; }

		public string UserLocale { get; internal set; }

		public string UserName { get; internal set; }

		public string UserTimeZone { get; internal set; }

		public string UserType { get; internal set; }

		public string UserUiSkin { get; internal set; }
	}
}
