using System.Drawing;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Provides storage for small and large images sets.
	/// </summary>
	public class ImagePair
	{
		/// <summary>
		/// Plain storage; the images are kept by reference.
		/// </summary>
		private Image smallImage;
		/// <summary>
		/// Gets or sets the small image.
		/// </summary>
		/// <value>The small image.</value>
		public virtual Image SmallImage
		{
			get
			{
				return smallImage;
			}
			set
			{
				smallImage = value;
			}
		}
		private Image largeImage;
		/// <summary>
		/// Gets or sets the large image.
		/// </summary>
		/// <value>The large image.</value>
		public virtual Image LargeImage
		{
			get
			{
				return largeImage;
			}
			set
			{
				largeImage = value;
			}
		}
	}
}
