using System.Collections.Generic;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Provides information about an item.
	/// </summary>
	public class ItemInfo
	{
		/// <summary>
		/// Defines the images for the item.
		/// </summary>
		protected ImagePair images;
		/// <summary>
		/// Defines the item name.
		/// </summary>
		public string Name;
		/// <summary>
		/// Defines the display name of the item.
		/// </summary>
		public string DisplayName;
		/// <summary>
		/// Defines the description of the item.
		/// </summary>
		public string Description;
		/// <summary>
		/// Gets the images for the item.
		/// </summary>
		/// <value>The images for the item.</value>
		public virtual ImagePair Images
		{
			get
			{
				// The pair is created on first access, so Images is never null, though its images
				// may be.
				if (images == null)
					images = new ImagePair();
				return images;
			}
		}
		/// <summary>
		/// Defines the order for comparison.
		/// </summary>
		public int DisplayOrder = -1;
	}
	/// <summary>
	/// Provides information about a group.
	/// </summary>
	public class GroupInfo : ItemInfo
	{
		/// <summary>
		/// The list of items within the group.
		/// </summary>
		/// <value>The list of items within the group.</value>
		public virtual IList<ItemInfo> Items
		{
			get { return items; }
		}
		/// <summary>
		/// Defines list of items.
		/// </summary>
		protected List<ItemInfo> items = new List<ItemInfo>();
	}
}
