using System.Drawing;

namespace Devart.Shell
{
    // A text range from Start to End, in (column, line) points.
    public class TextSpan
    {
        public TextSpan()
        {
        }

        // From a start column and line, a width in columns and a height in lines.
        public TextSpan(int left, int top, int width, int height)
            : this(new Point(left, top), new Point(left + width, top + height))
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
        public int Right { get { return End.X; } set { End = new Point(value, End.Y); } }
        public int Bottom { get { return End.Y; } set { End = new Point(End.X, value); } }
        public Size Size { get { return new Size(End.X - Start.X, End.Y - Start.Y); } }
        public bool IsEmpty { get { return Start == End; } }

        public Rectangle ToRect()
        {
            return new Rectangle(Start, new Size(End.X - Start.X, End.Y - Start.Y));
        }
    }
}
