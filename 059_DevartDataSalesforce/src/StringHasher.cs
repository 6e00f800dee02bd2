/// <summary>
/// Computes a 32-bit FNV-1a hash over the string's UTF-16 chars; null hashes to zero.
/// </summary>
internal sealed class StringHasher
{
  internal static uint ComputeHash(string s)
  {
    uint result = 0;
    if (s != null)
    {
      result = (uint)2166136261;

      for (int i = 0; i < s.Length; i++)
        result = ((uint)s[i] ^ result) * 16777619;
    }
    return result;
  }
}
