using System;
using System.Linq;

namespace Devart.Data.Linq
{
  // An immutable binary value of an entity (a varbinary or image column).
  [Serializable]
  public sealed class Binary : IEquatable<Binary>
  {
    private readonly byte[] bytes;

    public Binary(byte[] value)
    {
      // Null becomes an empty array, so new Binary(null) equals new Binary(new byte[0]). The copy
      // keeps later changes to the caller's array out.
      bytes = value == null ? new byte[0] : (byte[])value.Clone();
    }

    public int Length { get { return bytes.Length; } }

    public byte[] ToArray()
    {
      return (byte[])bytes.Clone();
    }

    public bool Equals(Binary other)
    {
      return other != null && bytes.SequenceEqual(other.bytes);
    }

    public override bool Equals(object obj)
    {
      return Equals(obj as Binary);
    }

    public override int GetHashCode()
    {
      // For bytes {1, 2}: (17 * 31 + 1) * 31 + 2 = 16370. Longer values wrap around on overflow.
      return bytes.Aggregate(17, (h, b) => h * 31 + b);
    }

    public static implicit operator Binary(byte[] value)
    {
      return new Binary(value);
    }
  }
}
