using System.ComponentModel;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Represents event data for the <see cref="CategoryListView.ItemDelete"/> event.
	/// </summary>
	public class CategoryItemDeleteEventArgs : CancelEventArgs
	{
		/// <summary>
		/// Handlers set Cancel to true to keep the item; the view removes it only when Cancel stays
		/// false.
		/// </summary>
		private ItemInfo item;

		/// <summary>
		/// Initializes a new instance of the <see cref="CategoryItemDeleteEventArgs"/> class.
		/// </summary>
		/// <param name="item">The item to be deleted.</param>
		/// <param name="cancel">if set to <c>true</c> deletion of the item is canceled.</param>
		public CategoryItemDeleteEventArgs(ItemInfo item, bool cancel)
			: base(cancel)
		{
			this.item = item;
		}

		/// <summary>
		/// Gets the item that is to be deleted.
		/// </summary>
		/// <value>The item that is to be deleted.</value>
		public ItemInfo Item { get { return item; } }
	}
}
