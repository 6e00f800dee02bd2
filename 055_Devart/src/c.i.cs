/*
 * Computes a 32-bit FNV-1a hash over the string's UTF-16 chars, returning 0 for null.
 */
#pragma warning disable 649

using System.Runtime.CompilerServices;

using Devart.Common;

internal sealed class Fnv1aHasher
{
	internal static uint ComputeFnv1aHash(string s)
	{
		uint result = 0;
		if (s != null)
		{
			result = 2166136261u;
			foreach (char c in s)
			{
				result = ((c ^ result) * 16777619u);
			}
		}
		return result;
	}
}
