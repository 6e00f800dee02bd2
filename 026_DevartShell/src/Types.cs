namespace Devart.Shell
{
  #region type ObjectCreator
  /// <summary>
  /// Factory callback that creates an object when it is first needed.
  /// </summary>
  public delegate object ObjectCreator();
  #endregion
}

namespace Devart.Shell
{
	#region type Option Group Names
	/// <summary>
	/// Constants that define known option groups.
	/// </summary>
	internal static class OptionGroups
	{
		/// <summary>
		/// Option group names; these are the keys settings are stored under, so values must stay
		/// stable.
		/// </summary>
		public const string Project = "Project";
		public const string Shell = "Shell";
		public const string Text = "Text";
	}
	#endregion
}
