using System.Reflection;
namespace Helpers
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal class SupportHelper
	{
		/// <summary>
		/// Has no effect for any code value; RunCommand passes 2.
		/// </summary>
		public static void Notify(int code)
		{
		}

		/// <summary>
		/// Returns true for every code.
		/// </summary>
		public static bool IsSupported(int code)
		{
			return true;
		}
	}
}
