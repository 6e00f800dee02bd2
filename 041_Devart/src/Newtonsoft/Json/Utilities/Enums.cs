/*
 * Cache-strength and text-casing modes, each numbered from zero.
 */
namespace Newtonsoft.Json.Utilities
{
	internal enum CacheMode : int
	{
		None = 0,
		Weak = 1,
		Strong = 2,
		Pinned = 3,
	}

	internal enum Casing : int
	{
		Default = 0,
		Upper = 1,
		Lower = 2,
		Title = 3,
	}
}
