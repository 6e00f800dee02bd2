/*
 * Copies the rest of one stream into another in 16 KB chunks until Read returns zero.
 */
using Newtonsoft.Json.Linq;
using System.IO;
using System.Runtime.CompilerServices;

namespace Devart.Data.Salesforce
{
	internal static class StreamExtensions
	{
		public static void CopyTo(this Stream source, Stream destination)
		{
			byte[] array = new byte[16384];
			int count;
			while ((count = source.Read(array, 0, array.Length)) > 0)
			{
				destination.Write(array, 0, count);
			}
		}
	}
}
