using System;
using System.Runtime.InteropServices;

namespace Devart.Common
{
  // A fixed-size buffer of Unicode characters holding NUL-terminated strings one after another,
  // copied to and from unmanaged memory for Win32 calls.
  public sealed class CharBuffer
  {
    private readonly char[] buffer;
    private int offset;

    private CharBuffer(int size)
    {
      buffer = new char[size];
    }

    public static CharBuffer CreateBuffer(int size)
    {
      return new CharBuffer(size);
    }

    public IntPtr AllocCoTaskMem()
    {
      // Two bytes per UTF-16 char. The block holds the whole buffer, including unused slots, and
      // the caller frees it with Marshal.FreeCoTaskMem.
      IntPtr result = Marshal.AllocCoTaskMem(buffer.Length * 2);
      Marshal.Copy(buffer, 0, result, buffer.Length);
      return result;
    }

    public void PutCoTaskMem(IntPtr ptr)
    {
      // Reads back exactly buffer.Length chars and rewinds, so the next GetString starts at the
      // first string.
      Marshal.Copy(ptr, buffer, 0, buffer.Length);
      offset = 0;
    }

    public void PutString(string s)
    {
      // One slot is always kept for the terminator. With size 10 and offset 0, a 12-char string
      // copies 9 chars plus NUL.
      int count = Math.Min(s.Length, buffer.Length - offset - 1);
      s.CopyTo(0, buffer, offset, count);
      offset += count;
      buffer[offset++] = '\0';
    }

    public string GetString()
    {
      int start = offset;
      while (offset < buffer.Length && buffer[offset] != '\0')
        offset++;
      string result = new string(buffer, start, offset - start);
      // Steps past the NUL. At the end of the buffer offset stays at Length, so later calls return
      // empty strings.
      if (offset < buffer.Length)
        offset++;
      return result;
    }
  }
}
