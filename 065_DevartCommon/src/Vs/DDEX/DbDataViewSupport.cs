/*
 * Data-view support whose resource text is run through macros before it is handed out. The
 * constructor parses a string such as "$A=x;$B=y" into key-value pairs. GetSupportStream replaces
 * each key in the loaded resource and returns the result as a new stream.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.VisualStudio.Data;

namespace Devart.Common.Vs.DDEX
{
	internal class DbDataViewSupport : DataViewSupport
	{
		private readonly Dictionary<string, string> _macros;

		public DbDataViewSupport(string baseName, System.Reflection.Assembly assembly, string macros)
			: base(baseName, assembly)
		{
			_macros = new Dictionary<string, string>();
			if (!String.IsNullOrEmpty(macros))
			{
				// Any definition without exactly one '=' throws, including the empty one left by a
				// trailing ';'. A repeated key throws from Dictionary.Add.
				foreach (string definition in macros.Split(macrosSeparator))
				{
					string[] parts = definition.Split(macrosKeySepatator);
					if (parts.Length != 2)
						throw new ArgumentException("macros");

					_macros.Add(parts[0], parts[1]);
				}
			}
		}

		public override System.IO.Stream GetSupportStream(CultureInfo culture)
		{
			Stream stream = base.GetSupportStream(culture);
			using (stream)
			{
				string text = new StreamReader(stream).ReadToEnd();
				foreach (KeyValuePair<string, string> k in _macros)
				{
					text = text.Replace(k.Key, k.Value);
				}

				MemoryStream result = new MemoryStream(text.Length);
				// The writer is only flushed, not disposed, because disposing it would close the
				// returned MemoryStream. The seek rewinds the stream for the reader.
				StreamWriter sw = new StreamWriter(result);
				sw.Write(text);
				sw.Flush();
				result.Seek(0, SeekOrigin.Begin);
				return result;
			}
		}

		private static char[] macrosSeparator = { ';' };
		private static char[] macrosKeySepatator = { '=' };
	}
}
