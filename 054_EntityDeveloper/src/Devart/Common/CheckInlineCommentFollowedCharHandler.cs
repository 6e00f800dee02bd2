/*
 * Callback given an inline comment and one character; it returns a bool decision.
 */
namespace Devart.Common
{
	public delegate bool CheckInlineCommentFollowedCharHandler(string inlineComment, char ch);
}
