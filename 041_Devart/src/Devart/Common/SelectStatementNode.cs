/*
 * Base node for a piece of SQL text. StartPosition and EndPosition are inclusive character offsets
 * into the source, and -1 means unset. The modified flag decides whether the original span still
 * stands or whether ToString must produce new text.
 */
namespace Devart.Common
{
    internal class SelectStatementNode
    {
        private bool modified;

        internal int StartPosition = -1;
        internal int EndPosition = -1;

        public SelectStatementNode()
        {
        }

        internal void MarkModified()
        {
            modified = true;
        }

        internal void ClearModified()
        {
            modified = false;
        }

        /// <summary>
        /// Unset positions stay -1, so shifting never turns them into real offsets.
        /// </summary>
        internal void ShiftPositions(int delta)
        {
            if (StartPosition != -1)
                StartPosition += delta;
            if (EndPosition != -1)
                EndPosition += delta;
        }

        internal virtual string Render(string text)
        {
            return ToString();
        }

        /// <summary>
        /// While current, the length is the source span, e.g. 10..19 gives 10. Otherwise it is the
        /// length of the rendered text.
        /// </summary>
        internal int Length
        {
            get
            {
                if (Current)
                    return EndPosition - StartPosition + 1;
                return ToString().Length;
            }
        }

        internal bool Current
        {
            get
            {
                if (!modified)
                    return Binded;
                return false;
            }
        }

        internal bool Binded
        {
            get { return StartPosition != -1; }
        }

        /// <summary>
        /// A marker has a start position but no end.
        /// </summary>
        internal bool Marker
        {
            get
            {
                if (StartPosition != -1)
                    return EndPosition == -1;
                return false;
            }
        }
    }
}
