using System;
using System.ComponentModel;
using System.Globalization;
using Microsoft.Win32;

namespace Devart.Shell.Utils
{
	// The values of one registry key: numbers, flags and enums as DWORD, the rest as invariant text.
	public class RegistryStorage : IObjectStorage
	{
		private readonly RegistryKey key;

		public RegistryStorage(RegistryKey key)
		{
			this.key = key;
		}

		public object GetValue(string name)
		{
			return key.GetValue(name);
		}

		public void SetValue(string name, object value)
		{
			if (value is int || value is bool || value is Enum)
				key.SetValue(name, Convert.ToInt32(value, CultureInfo.InvariantCulture), RegistryValueKind.DWord);
			else if (value != null)
				key.SetValue(name, TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value));
		}
	}
}
