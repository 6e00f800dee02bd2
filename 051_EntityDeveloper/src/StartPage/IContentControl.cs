using System.Windows.Forms;
using EntityDeveloper.NetShell;

namespace EntityDeveloper.StartPage
{
	/// <summary>
	/// Implements control for work with text of starting page content.
	/// </summary>
	internal interface IContentControl
	{
		/// <summary>
		/// Fills control with content.
		/// </summary>
		/// <remarks>For details see the implementing class.</remarks>
		void Fill();
		
		/// <summary>
		/// Gets minimal size of the content control.
		/// </summary>
		System.Drawing.Size MinimalSize { get; }
		
		/// <summary>
		/// Gets or sets frame control.
		/// </summary>
		IFrameControl Frame { get; set; }
	}
}
