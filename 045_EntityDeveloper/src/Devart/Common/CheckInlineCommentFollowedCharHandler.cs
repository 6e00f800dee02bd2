/*
 * A callback type that takes an inline comment string and a single character and returns a
 * boolean.
 */
using System;

namespace Devart.Common
{
  public delegate bool CheckInlineCommentFollowedCharHandler(String inlineComment, Char ch);
}
