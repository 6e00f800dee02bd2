/*
 * Reports whether the runtime's operating-system platform is Unix.
 */
using System;

namespace Devart.Data.Salesforce
{
	internal static class PlatformHelper
	{
		internal static bool IsUnixPlatform()
		{
			return Environment.OSVersion.Platform == PlatformID.Unix;
		}
	}
}
