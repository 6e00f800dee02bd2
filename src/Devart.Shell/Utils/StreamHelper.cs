using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Devart.Shell.Utils
{
  // Binary read/write of the shell's cache streams. Strings and images carry an int length;
  // -1 (strings) or 0 (images) stands for null.
  public static class StreamHelper
  {
    private static byte[] ReadBytes(Stream stream, int count)
    {
      byte[] buffer = new byte[count];
      int offset = 0;
      while (offset < count)
      {
        // Read may return fewer bytes than asked for. The end of the stream before count bytes
        // throws EndOfStreamException.
        int read = stream.Read(buffer, offset, count - offset);
        if (read <= 0)
          throw new EndOfStreamException();
        offset += read;
      }
      return buffer;
    }

    /// <summary>
    /// BitConverter uses the machine's byte order, so files are read back correctly only on a
    /// machine with the same order.
    /// </summary>
    public static void WriteInt(Stream stream, int value) { stream.Write(BitConverter.GetBytes(value), 0, 4); }

    public static int ReadInt(Stream stream) { return BitConverter.ToInt32(ReadBytes(stream, 4), 0); }

    /// <summary>
    /// The value is cut to 16 bits: 70000 is written as 4464.
    /// </summary>
    public static void WriteShort(Stream stream, int value) { stream.Write(BitConverter.GetBytes((short)value), 0, 2); }

    public static short ReadShort(Stream stream) { return BitConverter.ToInt16(ReadBytes(stream, 2), 0); }

    public static void WriteBool(Stream stream, bool value) { stream.WriteByte(value ? (byte)1 : (byte)0); }

    public static bool ReadBool(Stream stream) { return ReadBytes(stream, 1)[0] != 0; }

    public static void WriteGuid(Stream stream, Guid value) { stream.Write(value.ToByteArray(), 0, 16); }

    public static Guid ReadGuid(Stream stream) { return new Guid(ReadBytes(stream, 16)); }

    public static void WriteString(Stream stream, string value)
    {
      if (value == null)
      {
        // -1 marks null. An empty string is written with length 0 and reads back as "", not null.
        WriteInt(stream, -1);
        return;
      }
      // The length counts UTF-8 bytes, not characters: "é" counts 2.
      byte[] bytes = Encoding.UTF8.GetBytes(value);
      WriteInt(stream, bytes.Length);
      stream.Write(bytes, 0, bytes.Length);
    }

    public static string ReadString(Stream stream)
    {
      int length = ReadInt(stream);
      return length < 0 ? null : Encoding.UTF8.GetString(ReadBytes(stream, length));
    }

    public static void WriteImage(Stream stream, Image image)
    {
      if (image == null)
      {
        // 0 marks null; ReadStream treats any length of 0 or less as no data.
        WriteInt(stream, 0);
        return;
      }
      using (MemoryStream data = new MemoryStream())
      {
        image.Save(data, ImageFormat.Png);
        WriteInt(stream, (int)data.Length);
        data.WriteTo(stream);
      }
    }

    public static MemoryStream ReadStream(Stream stream)
    {
      int length = ReadInt(stream);
      // A length of 0 or less gives null, so an empty stream written by WriteStream reads back as
      // null.
      return length <= 0 ? null : new MemoryStream(ReadBytes(stream, length));
    }

    // Writes all of data (from its start) after its length; ReadStream reads it back.
    public static void WriteStream(Stream stream, Stream data)
    {
      // data must be seekable. Position is reset so that bytes before the current position are
      // written too.
      WriteInt(stream, (int)data.Length);
      data.Position = 0;
      data.CopyTo(stream);
    }

    // A blittable structure as its raw bytes (Marshal layout).
    public static void WriteStructure(Stream stream, object value)
    {
      // The size comes from the marshalled layout, not the managed one; ReadStructure reads the
      // same count for the type.
      byte[] bytes = new byte[Marshal.SizeOf(value)];
      GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
      try { Marshal.StructureToPtr(value, handle.AddrOfPinnedObject(), false); }
      finally { handle.Free(); }
      stream.Write(bytes, 0, bytes.Length);
    }

    public static object ReadStructure(Stream stream, Type type)
    {
      GCHandle handle = GCHandle.Alloc(ReadBytes(stream, Marshal.SizeOf(type)), GCHandleType.Pinned);
      try { return Marshal.PtrToStructure(handle.AddrOfPinnedObject(), type); }
      finally { handle.Free(); }
    }

    public static Image ReadImage(Stream stream)
    {
      MemoryStream data = ReadStream(stream);
      // The MemoryStream is left open because GDI+ needs the source stream for the image's whole
      // lifetime.
      return data == null ? null : Image.FromStream(data);
    }
  }
}
