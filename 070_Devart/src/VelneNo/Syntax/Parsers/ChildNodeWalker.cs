/*
 * Visits syntax nodes through SyntaxVisitorBase, accepting more nodes than the base, redirecting
 * one node's target to the context, and recursing into some nodes' children.
 */
namespace VelneNo.Syntax.Parsers
{
    internal class ChildNodeWalker : SyntaxVisitorBase
    {
        public ChildNodeWalker(bool enabled, ParseContext context) : base(enabled, context)
        {
        }

        protected override bool Accepts(SyntaxNode node)
        {
            bool flag;
            // A node the base rejects still passes when j() returns null.
            if (!base.Accepts(node))
            {
                flag = node.j() == null;
            }
            else
            {
                flag = true;
            }
            return flag;
        }

        protected override SyntaxNode ResolveTarget(ParseContext context, SyntaxNode node)
        {
            return (node == this.p().c()) ? context.c() : base.ResolveTarget(context, node);
        }

        protected override void VisitNode(OutputSink sink, SyntaxNode node, string text, EmitOptions options)
        {
            // Base output is written first; the c call and child visits follow it.
            base.VisitNode(sink, node, text, options);
            if ((node.l() & NodeFlags.f) != 0)
            {
                this.c(sink, node, text, options);
            }
            // Each child goes back through this override, so nested matches recurse further.
            if ((node.i() == 8) && node.s())
            {
                foreach (SyntaxNode child in node.p())
                {
                    this.VisitNode(sink, child, text, options);
                }
            }
        }
    }
}
