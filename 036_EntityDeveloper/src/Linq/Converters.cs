/*
 * Type converters for a property editor that allow conversion only when the selected object, or
 * every object in a selected collection, is a Property that is not a complex type. Each class
 * keeps its own identical copy of the Check test and applies it to the descriptor context's
 * Instance. A null context is always refused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace EntityDeveloper.Linq
{
	class SimplePropertyBooleanConverter : BooleanConverter
	{
		/// <summary>
		/// Accepts a single Property, or an enumerable whose items are all Property objects; any
		/// other instance, including null, returns false. An empty enumerable collects nothing, so
		/// it passes. For example, two Properties where the second has IsComplexType set gives
		/// false.
		/// </summary>
		private bool Check(object instance)
		{
			List<Property> properties = new List<Property>();

			if (instance is Property)
				properties.Add((Property)instance);
			else if (instance is System.Collections.IEnumerable)
			{
				// A single non-Property item rejects the whole selection at once, before any
				// complex-type test runs.
				foreach (object item in (System.Collections.IEnumerable)instance)
				{
					if (item is Property)
						properties.Add((Property)item);
					else
						return false;
				}
			}
			else
				return false;

			foreach (Property property in properties)
				if (property.IsComplexType)
					return false;

			return true;
		}

		/// <summary>
		/// sourceType is never consulted, so the answer depends only on what is selected.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return context != null && Check(context.Instance);
		}

		/// <summary>
		/// The standard Boolean values are offered under the same condition as conversion.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return context != null && Check(context.Instance);
		}
	}

	class SimplePropertyStringConverter : StringConverter
	{
		/// <summary>
		/// Same test as SimplePropertyBooleanConverter.Check, so a change to one copy must be
		/// repeated in the others.
		/// </summary>
		private bool Check(object instance)
		{
			List<Property> properties = new List<Property>();

			if (instance is Property)
				properties.Add((Property)instance);
			else if (instance is System.Collections.IEnumerable)
			{
				foreach (object item in (System.Collections.IEnumerable)instance)
				{
					if (item is Property)
						properties.Add((Property)item);
					else
						return false;
				}
			}
			else
				return false;

			foreach (Property property in properties)
				if (property.IsComplexType)
					return false;

			return true;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return context != null && Check(context.Instance);
		}
	}

	class SimplePropertyStringSourceConverter : StringConverter
	{
		/// <summary>
		/// Same selection test as in the other two converters.
		/// </summary>
		private bool Check(object instance)
		{
			List<Property> properties = new List<Property>();

			if (instance is Property)
				properties.Add((Property)instance);
			else if (instance is System.Collections.IEnumerable)
			{
				foreach (object item in (System.Collections.IEnumerable)instance)
				{
					if (item is Property)
						properties.Add((Property)item);
					else
						return false;
				}
			}
			else
				return false;

			foreach (Property property in properties)
				if (property.IsComplexType)
					return false;

			return true;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return context != null && Check(context.Instance);
		}
	}
}
