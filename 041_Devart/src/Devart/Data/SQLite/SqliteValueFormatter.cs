/*
 * Converts native SQLite text and blob buffers into managed strings and byte arrays, and managed
 * strings into null-terminated UTF-8. Lengths are passed in bytes, and -1 or a terminator scan
 * stands for a C-style string. Subclasses supply IsUtf16 and StorageFormat. PtrToText uses IsUtf16
 * to pick the UTF-16 or UTF-8 decoder, and the date and time writers use StorageFormat to emit
 * either a tick count or formatted invariant-culture text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Devart.Data.SQLite
{
  /// <summary>
  /// Converts values between native SQLite buffers and their text and binary representations.
  /// </summary>
  internal abstract class SqliteValueFormatter
  {
    public abstract bool IsUtf16 { get; }

    public abstract DateTimeFormatMode StorageFormat { get; }

    /// <summary>
    /// Converts a string to a null terminated utf-8 byte array.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <returns></returns>
    public static byte[] StringToUtf8Bytes(string text)
    {
      if (text == null)
        return null;

      // The extra byte holds the terminating zero, so "abc" yields four bytes, the last of them 0.
      int b = Encoding.UTF8.GetByteCount(text) + 1;
      byte[] bytes = new byte[b];
      b = Encoding.UTF8.GetBytes(text, 0, text.Length, bytes, 0);
      bytes[b] = 0;
      return bytes;
    }

    public static string PtrToUtf8String(nint ptr, int length)
    {
      if (length == 0 || ptr == System.IntPtr.Zero)
        return string.Empty;

      // With -1 the loop counts bytes up to the first zero byte. Starting from -1, the first pass
      // checks offset 0, so "ab" followed by a zero gives a length of 2.
      if (length == -1)
        do
        {
          length++;
        } while (System.Runtime.InteropServices.Marshal.ReadByte(ptr, length) != 0);

      byte[] encodedBytes = new byte[length];
      System.Runtime.InteropServices.Marshal.Copy(ptr, encodedBytes, 0, length);

      return System.Text.Encoding.UTF8.GetString(encodedBytes, 0, length);
    }

    public static string PtrToUtf8CString(nint ptr)
    {
      return PtrToUtf8String(ptr, -1);
    }

    public static string PtrToUnicodeZ(nint ptr)
    {
      if (System.IntPtr.Zero == ptr)
        return string.Empty;

      byte current;
      byte previous = 0;
      int offset = 0;

      offset = 0;
      while (offset < System.Int32.MaxValue)
      {
        current = System.Runtime.InteropServices.Marshal.ReadByte(ptr, offset);
        // The loop stops at an aligned UTF-16 null; the offset check makes sure both zero bytes
        // belong to the same character.
        if (current == 0 && previous == 0 && (offset & 1) == 1)
        {
          break;
        }
        previous = current;
        offset++;
      }

      // offset is the index of the second terminator byte, so it equals twice the character count
      // plus one. For "A" followed by a UTF-16 null it is 3, and halving it gives 1 character.
      return PtrToUnicodeString(ptr, offset);
    }

    /// <summary>
    /// Reads a Unicode string of the given length in bytes from a native pointer.
    /// </summary>
    /// <param name="ptr">The pointer.</param>
    /// <param name="length">The length in bytes.</param>
    /// <returns></returns>
    public static string PtrToUnicodeString(nint ptr, int length)
    {
      if (System.IntPtr.Zero == ptr)
        return string.Empty;

      if (length <= 0)
        return "";

      // The byte length is halved to a character count, and an odd trailing byte is dropped.
      return System.Runtime.InteropServices.Marshal.PtrToStringUni(ptr, length / 2);
    }

    /// <summary>
    /// Returns null for a zero length or a null pointer. Otherwise the copy has one extra,
    /// zero-valued byte at the end, so it stays null-terminated.
    /// </summary>
    public static byte[] PtrToBytes(nint ptr, int length)
    {
      if (length == 0 || ptr == System.IntPtr.Zero)
        return null;

      if (length == -1)
        do
        {
          length++;
        } while (System.Runtime.InteropServices.Marshal.ReadByte(ptr, length) != 0);

      if (length == 0)
        return null;

      byte[] encodedBytes = new byte[length + 1];
      System.Runtime.InteropServices.Marshal.Copy(ptr, encodedBytes, 0, length);

      return encodedBytes;
    }

    public byte[] DateTimeToBytes(System.DateTime value)
    {
      return StringToUtf8Bytes(this.DateTimeToText(value));
    }

    public byte[] TimeSpanToBytes(System.TimeSpan value)
    {
      return StringToUtf8Bytes(this.TimeSpanToText(value));
    }

    public string DateTimeToText(System.DateTime value)
    {
      // Ticks mode writes the raw tick count. Any other mode writes DateTimeFormats[0], which has
      // six fractional digits, so the seventh tick digit is not written.
      if (this.StorageFormat == DateTimeFormatMode.Ticks)
        return value.Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture);
      else
        return value.ToString(DateTimeFormats[0], System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Only the first entry is used for formatting here.
    /// </summary>
    public static string[] DateTimeFormats = new String[] {
      "yyyy-MM-dd HH:mm:ss.ffffff",    // Full Precision
      "yyyy-MM-dd HH:mm:ss.fffff",
      "yyyy-MM-dd HH:mm:ss.ffff",
      "yyyy-MM-dd HH:mm:ss.fff",
      "yyyy-MM-dd HH:mm:ss.ff",
      "yyyy-MM-dd HH:mm:ss.f",
      "yyyy-MM-dd HH:mm:ss",
      "yyyy-MM-dd HH:mm",
      "yyyyMMddHHmmss",
      "yyyyMMddHHmm",
      "yyyyMMddTHHmmssffffff",
      "yyyy-MM-dd",
      "yy-MM-dd",
      "yyyyMMdd",
      "HH:mm:ss",
      "HH:mm",
      "THHmmss",
      "THHmm",
      "yyyy-MM-dd HH:mm:ss.fff",
      "yyyy-MM-ddTHH:mm",
      "yyyy-MM-ddTHH:mm:ss",
      "yyyy-MM-ddTHH:mm:ss.fff",
      "yyyy-MM-ddTHH:mm:ss.ffffff",
      "HH:mm:ss.fff",
      "yyyy-MM-dd HH:mm:ss.fffffff" };

    public static string[] TimeFormats = new String[] {
      "HH:mm:ss.ffffff",    // Full Precision
      "HH:mm:ss.fffff",
      "HH:mm:ss.ffff",
      "HH:mm:ss.fff",
      "HH:mm:ss.ff",
      "HH:mm:ss.f",
      "HH:mm:ss",
      "HH:mm",
      "THHmmss",
      "THHmm" 
    };
    public string TimeSpanToText(System.TimeSpan value)
    {
      // In Ticks mode a one-second span becomes "10000000".
      if (this.StorageFormat == DateTimeFormatMode.Ticks)
        return value.Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture);
      // The text is a time of day, as a Time is read back; a span outside [0, 1 day) is refused as
      // SqliteTypeConverter refuses it.
      else if (value < System.TimeSpan.Zero || value.Days != 0)
        throw new System.OverflowException("Value was either too large or too small for a Time.");
      else
        return new System.DateTime(value.Ticks).ToString(TimeFormats[0], System.Globalization.CultureInfo.InvariantCulture);
    }

    public string PtrToText(nint ptr, int length)
    {
      if (this.IsUtf16)
        return PtrToUnicodeString(ptr, length);
      else
        return PtrToUtf8String(ptr, length);
    }

    protected SqliteValueFormatter()
    {
    }
  }
}
