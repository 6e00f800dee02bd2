/*
 * Readable and writable diagram settings: background color, grid on/off and step, auto-scaling and
 * routing preservation.
 */
using System.Drawing;

namespace EntityDeveloper.Options.Diagram
{
	public interface IDiagramOptions
	{
		Color BackgroundColor { get; set; }
        bool GridEnabled { get; set; }
		int GridStep { get; set; }
        bool AutoScale { get; set; }
        bool PreserveRouting { get; set; }
	}
}
