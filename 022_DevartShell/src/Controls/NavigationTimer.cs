/*
 * A Windows Forms timer registered with the given component container that also stores one
 * navigation history item, which can be read and replaced.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Devart.Shell.Controls
{
	internal class NavigationTimer : System.Windows.Forms.Timer
	{
		private NavigationHistoryItem navigationItem;

		public NavigationTimer(IContainer container)
			: base(container)
		{}

		public NavigationHistoryItem NavigationItem
		{
			get {return navigationItem;}
			set {navigationItem = value;}
		}
	}
}
