using System.Windows.Forms;
using System.Drawing;

namespace EntityDeveloper.StartPage
{
	/// <summary>
	/// Implements control for displaying content borders.
	/// </summary>
	internal interface IFrameControl
	{
		/// <summary>
		/// Paints the frame background of control within bounds, shifted by offset.
		/// </summary>
		void DrawBackground(Control control, Graphics g, Rectangle bounds, Point offset);
	}
}
