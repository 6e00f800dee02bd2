using System;
using System.ComponentModel;
using System.Reflection;

namespace Devart.Shell
{
	// An option of a group shown in the options grid, read from a public property of the group
	// class: the property name is the option id, [Category] names its category, [DisplayName],
	// [Description] and [Browsable] give its text and visibility.
	public sealed class OptionInfo
	{
		private readonly PropertyInfo property;
		private readonly int index;
		private CategoryInfoAttribute categoryInfo;

		internal OptionInfo(PropertyInfo property, int index)
		{
			this.property = property;
			this.index = index;
		}

		private T GetAttribute<T>() where T : Attribute
		{
			return (T)Attribute.GetCustomAttribute(property, typeof(T), true);
		}

		public string Id
		{
			get { return property.Name; }
		}

		public Type Type
		{
			get { return property.PropertyType; }
		}

		public string Name
		{
			get { return DisplayText; }
		}

		public string DisplayText
		{
			get
			{
				DisplayNameAttribute attribute = GetAttribute<DisplayNameAttribute>();
				return attribute == null || string.IsNullOrEmpty(attribute.DisplayName) ? property.Name : attribute.DisplayName;
			}
		}

		public string Description
		{
			get
			{
				DescriptionAttribute attribute = GetAttribute<DescriptionAttribute>();
				return attribute == null ? string.Empty : attribute.Description;
			}
		}

		public bool Browsable
		{
			get
			{
				BrowsableAttribute attribute = GetAttribute<BrowsableAttribute>();
				return attribute == null || attribute.Browsable;
			}
		}

		public string CategoryInfoId
		{
			get
			{
				CategoryAttribute attribute = GetAttribute<CategoryAttribute>();
				return attribute == null ? null : attribute.Category;
			}
		}

		public CategoryInfoAttribute CategoryInfo
		{
			get { return categoryInfo; }
			internal set { categoryInfo = value; }
		}

		// Declaration order within the group class.
		internal int Index
		{
			get { return index; }
		}
	}
}
