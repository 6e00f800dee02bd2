/*
 * Static helpers for the SSH wire format: the version banner, big-endian 32-bit integers in
 * buffers and streams, exact stream reads and string lookup in an array.
 */
using System.IO;

namespace Devart.Security.Ssh
{
	internal class SshBinary
	{
		public static string GetVersionString(SshVersion version)
		{
			// Any version other than Ssh1 gets the 2.0 banner.
			if (version != SshVersion.Ssh1)
				return "SSH-2.0-Devart_1.0";

			return "SSH-1.5-Devart_1.0";
		}

		public static int ReadInt32FromStream(Stream stream)
		{
			byte[] buffer = new byte[4];
			ReadExactly(stream, buffer, 0, buffer.Length);
			return ReadInt32(buffer, 0);
		}

		public static int ReadInt32(byte[] buffer, int offset)
		{
			// Big-endian: bytes 00 00 01 02 give 258, and a first byte of 0x80 or more gives a
			// negative int.
			return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
		}

		public static void WriteInt32(byte[] buffer, int offset, int value)
		{
			buffer[offset]     = (byte)((value >> 24) & 0xFF);
			buffer[offset + 1] = (byte)((value >> 16) & 0xFF);
			buffer[offset + 2] = (byte)((value >> 8) & 0xFF);
			buffer[offset + 3] = (byte)(value & 0xFF);
		}

		public static void WriteInt32ToStream(Stream stream, int value)
		{
			byte[] buffer = new byte[4];
			WriteInt32(buffer, 0, value);
			stream.Write(buffer, 0, buffer.Length);
		}

		public static void ReadExactly(Stream stream, byte[] buffer, int offset, int count)
		{
			// Stream.Read may return fewer bytes than asked, so reads repeat until count bytes
			// arrive. A read that returns nothing while bytes remain throws EndOfStreamException.
			do
			{
				int read = stream.Read(buffer, offset, count);
				if (read <= 0 && count > 0)
					throw new EndOfStreamException();

				count -= read;
				offset += read;
			}
			while (count > 0);
		}

		public static bool ContainsString(string[] values, string value)
		{
			foreach (string item in values)
			{
				if (item == value)
					return true;
			}

			return false;
		}
	}
}
