using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using Microsoft.Win32;

namespace Devart.Shell.Utils
{
	// An option group whose options are declared with AddOption: a name and a default value, whose
	// type is the type the value is read back as. In the registry an option is a value of the
	// group's key (numbers, flags and enums as DWORD, the rest as invariant text); in XML it is an
	// element named after the option holding the invariant text.
	public class SimpleOptionGroup : IOptionGroup, ICloneable
	{
		private readonly List<string> names = new List<string>();
		private readonly Dictionary<string, object> defaults = new Dictionary<string, object>();
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		protected void AddOption(string optionName, object defaultValue)
		{
			if (!defaults.ContainsKey(optionName))
				names.Add(optionName);
			defaults[optionName] = defaultValue;
			values[optionName] = defaultValue;
		}

		protected void ChangeDefaultValue(string optionName, object defaultValue)
		{
			CheckOption(optionName);
			defaults[optionName] = defaultValue;
			values[optionName] = defaultValue;
		}

		private void CheckOption(string optionName)
		{
			if (optionName == null || !defaults.ContainsKey(optionName))
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Unknown option \"{0}\".", optionName), "optionName");
		}

		private object Convert(string optionName, object value)
		{
			object defaultValue = defaults[optionName];
			if (value == null || defaultValue == null)
				return value;
			Type type = defaultValue.GetType();
			if (type.IsInstanceOfType(value))
				return value;
			if (type.IsEnum)
				return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, value);
			if (type == typeof(bool) && value is int)
				return (int)value != 0;
			if (value is string)
				return TypeDescriptor.GetConverter(type).ConvertFromInvariantString((string)value);
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		private static string ToText(object value)
		{
			return value == null ? null : TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
		}

		public virtual void SetDefaults()
		{
			foreach (string name in names)
				values[name] = defaults[name];
		}

		public virtual void Load(RegistryKey key)
		{
			Load(new RegistryStorage(key));
		}

		public virtual void Load(IObjectStorage storage)
		{
			foreach (string name in names)
			{
				object stored = storage.GetValue(name);
				if (stored == null)
					continue;
				try
				{
					values[name] = Convert(name, stored);
				}
				catch (Exception ex)
				{
					Tracer.WriteException(ex);
				}
			}
		}

		public virtual void Save(RegistryKey key)
		{
			Save(new RegistryStorage(key), true);
		}

		// Writes the options into the storage; without saveDefaultValues an option still at its
		// default value is not written.
		public virtual void Save(IObjectStorage storage, bool saveDefaultValues)
		{
			foreach (string name in names)
				if (saveDefaultValues || !Equals(values[name], defaults[name]))
					storage.SetValue(name, values[name]);
		}

		// Reads option elements up to the end of the enclosing element, which is left unread.
		public virtual void Load(XmlReader xmlIn)
		{
			while (xmlIn.MoveToContent() == XmlNodeType.Element)
			{
				string name = XmlConvert.DecodeName(xmlIn.LocalName);
				string text = xmlIn.ReadElementString();
				if (defaults.ContainsKey(name))
					values[name] = Convert(name, text);
			}
		}

		public virtual void Save(XmlWriter xmlOut)
		{
			foreach (string name in names)
				if (values[name] != null)
					xmlOut.WriteElementString(XmlConvert.EncodeLocalName(name), ToText(values[name]));
		}

		public virtual object GetDefaultValue(string optionName)
		{
			CheckOption(optionName);
			return defaults[optionName];
		}

		public virtual object GetValue(string optionName)
		{
			CheckOption(optionName);
			return values[optionName];
		}

		public virtual void SetValue(string optionName, object value)
		{
			CheckOption(optionName);
			values[optionName] = Convert(optionName, value);
		}

		public virtual bool IsOptionSupported(string optionName)
		{
			return optionName != null && defaults.ContainsKey(optionName);
		}

		public virtual void CopyTo(IOptionGroup optionGroup)
		{
			foreach (string name in names)
				if (optionGroup.IsOptionSupported(name))
					optionGroup.SetValue(name, values[name]);
		}

		// A new group of the same type holding this group's values.
		public virtual object Clone()
		{
			IOptionGroup copy = (IOptionGroup)Activator.CreateInstance(GetType(), true);
			CopyTo(copy);
			return copy;
		}
	}
}
