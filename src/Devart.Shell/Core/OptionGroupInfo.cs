using System;
using System.Collections.Generic;
using System.Reflection;

namespace Devart.Shell
{
	// What the options grid shows for an option group class: the categories declared with
	// [CategoryInfo] on the class and the options declared by its public properties that have a
	// [Category]. Read once per class.
	public sealed class OptionGroupInfo
	{
		private static readonly Dictionary<Type, OptionGroupInfo> cache = new Dictionary<Type, OptionGroupInfo>();
		private readonly List<CategoryInfoAttribute> categories = new List<CategoryInfoAttribute>();
		private readonly List<OptionInfo> options = new List<OptionInfo>();

		private OptionGroupInfo(Type type)
		{
			foreach (CategoryInfoAttribute category in type.GetCustomAttributes(typeof(CategoryInfoAttribute), true))
				categories.Add(category);
			PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
			Array.Sort(properties, delegate(PropertyInfo x, PropertyInfo y) { return x.MetadataToken.CompareTo(y.MetadataToken); });
			foreach (PropertyInfo property in properties)
			{
				OptionInfo option = new OptionInfo(property, options.Count);
				if (option.CategoryInfoId == null || property.GetIndexParameters().Length > 0)
					continue;
				option.CategoryInfo = categories.Find(delegate(CategoryInfoAttribute c) { return c.Id == option.CategoryInfoId; });
				options.Add(option);
			}
		}

		public static OptionGroupInfo FromType(Type type)
		{
			lock (cache)
			{
				OptionGroupInfo info;
				if (!cache.TryGetValue(type, out info))
					cache[type] = info = new OptionGroupInfo(type);
				return info;
			}
		}

		// No controller is declared on a group class; the grid uses the group itself when it is
		// an IOptionGroupController.
		public IOptionGroupController Controller
		{
			get { return null; }
		}

		public IList<CategoryInfoAttribute> Categories
		{
			get { return categories; }
		}

		public IList<OptionInfo> Options
		{
			get { return options; }
		}
	}
}
