/*
 * Where a like pattern applies: none, start, contains or end.
 */
namespace Devart.Common.Entity
{
	internal enum LikeType
	{
		None,
		StartsWith,
		Contains,
		EndsWith
	}
}
