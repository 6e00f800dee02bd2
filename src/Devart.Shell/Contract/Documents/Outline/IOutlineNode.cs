using System.Collections.Generic;

namespace Devart.Shell
{
    public interface IOutlineNode
    {
        string Text { get; }
        int ImageIndex { get; }
        TextSpan TextSpan { get; }
        IOutlineNode Parent { get; }
        /// <summary>
        /// HasChildren lets callers test for children without enumerating Nodes.
        /// </summary>
        bool HasChildren { get; }
        IEnumerable<IOutlineNode> Nodes { get; }
        VisibilityState Visibility { get; }
    }
}
