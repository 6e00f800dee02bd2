using System.Drawing;

namespace Devart.Shell
{
    // A text range from Start to End, in (column, line) points.
    public class TextSpan
    {
        public TextSpan()
        {
        }

        public TextSpan(Point start, Point end)
        {
            Start = start;
            End = end;
        }

        public Point Start { get; set; }
        public Point End { get; set; }
        public int Top { get { return Start.Y; } }
        public int Left { get { return Start.X; } }
        public bool IsEmpty { get { return Start == End; } }

        public Rectangle ToRect()
        {
            return new Rectangle(Start, new Size(End.X - Start.X, End.Y - Start.Y));
        }
    }
}
