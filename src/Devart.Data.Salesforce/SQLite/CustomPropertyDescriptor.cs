// Own code: the property descriptor of one connection-string key (SQLiteConnectionStringBuilder's property table)
// and the null test of the internal SQLite functions (SQLiteValueHelper).
using System;
using System.ComponentModel;
using System.Data.Common;

namespace Devart.Data.SQLite
{
	// The value of the key of the name given, read and written through the builder.
	internal sealed class CustomPropertyDescriptor : PropertyDescriptor
	{
		private readonly Type componentType;
		private readonly Type propertyType;
		private readonly bool isReadOnly;

		public CustomPropertyDescriptor(string name, Type componentType, Type propertyType, bool isReadOnly, Attribute[] attributes)
			: base(name, attributes)
		{
			this.componentType = componentType;
			this.propertyType = propertyType;
			this.isReadOnly = isReadOnly;
		}

		public bool IsObsolete { get; set; }

		public override Type ComponentType { get { return componentType; } }
		public override Type PropertyType { get { return propertyType; } }
		public override bool IsReadOnly { get { return isReadOnly; } }

		public override bool CanResetValue(object component)
		{
			return ((DbConnectionStringBuilder)component).ShouldSerialize(Name);
		}

		public override object GetValue(object component)
		{
			object value;
			return ((DbConnectionStringBuilder)component).TryGetValue(Name, out value) ? value : null;
		}

		public override void ResetValue(object component)
		{
			((DbConnectionStringBuilder)component).Remove(Name);
		}

		public override void SetValue(object component, object value)
		{
			((DbConnectionStringBuilder)component)[Name] = value;
		}

		public override bool ShouldSerializeValue(object component)
		{
			return ((DbConnectionStringBuilder)component).ShouldSerialize(Name);
		}
	}

	internal static class SQLiteValueHelper
	{
		internal static bool IsNull(object value)
		{
			return value == null || value is DBNull;
		}
	}
}
