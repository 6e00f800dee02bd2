/*
 * Three pattern-match operator kinds: LIKE, ILIKE and SIMILAR TO.
 */
namespace Devart.Common.Entity
{
	internal enum LikeKind
  {
    Like,
    ILike,
    SimilarTo
  }
}
