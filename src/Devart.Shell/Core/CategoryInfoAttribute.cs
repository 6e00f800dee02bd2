using System;

namespace Devart.Shell
{
	// Declares a category of the options grid on an option group class; options join it with
	// [Category(id)] on their properties.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class CategoryInfoAttribute : Attribute
	{
		private readonly string id;
		private readonly string name;

		public CategoryInfoAttribute(string id, string name)
		{
			this.id = id;
			this.name = name;
			ImageId = -1;
		}

		public string Id
		{
			get { return id; }
		}

		public string Name
		{
			get { return name; }
		}

		public string Description { get; set; }

		public int ImageId { get; set; }

		public int Position { get; set; }
	}
}
