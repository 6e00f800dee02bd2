/*
 * Extends the base tree walker: nodes with no owner are skipped, the tree's root resolves to the
 * context's root, and a visited node is descended into when it is flagged expandable or is of kind
 * 8.
 */
namespace VelneNo.Syntax.Parsers
{
	internal class ChildWalker : TreeWalkerBase
	{
		public ChildWalker(bool enabled, WalkContext context) : base(enabled, context)
		{
		}

		protected override bool IsSkipped(SyntaxNode node)
		{
			return base.IsSkipped(node) || node.GetOwner() == null;
		}

		protected override SyntaxNode ResolveRoot(WalkContext context, SyntaxNode node)
		{
			if (node == GetTree().GetRoot())
			{
				return context.GetRoot(); 
			}
			return base.ResolveRoot(context, node);
		}

		protected override void VisitNode(NodeSink sink, SyntaxNode node, string text, WalkOptions options)
		{
			base.VisitNode(sink, node, text, options);
			if ((node.GetFlags() & NodeFlags.Expandable) != 0)
			{
				this.VisitChildren(sink, node, text, options);
			}
			// This check runs separately from the expandable check, so a node that meets both
			// conditions has its children walked twice.
			if (node.GetKind() == 8 && node.HasChildren())
			{
				foreach (SyntaxNode child in node.GetChildren())
				{
					this.VisitNode(sink, child, text, options);
				}
			}
		}
	}
}
