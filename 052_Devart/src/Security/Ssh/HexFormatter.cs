using System.Text;

namespace Devart.Security.Ssh
{
	internal class HexFormatter
	{
		public static string ToHexString(byte[] data)
		{
			return ToHexStringSegment(data, 0, data.Length);
		}

		/// <summary>
		/// Formats bytes as hex, with a space after each group of four bytes.
		/// </summary>
		public static string ToHexStringSegment(byte[] data, int offset, int count)
		{
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < count; i++)
			{
				builder.Append(data[offset + i].ToString("X2"));
				if (i % 4 == 3)
					builder.Append(' ');
			}

			return builder.ToString();
		}
	}
}
