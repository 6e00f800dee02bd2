/*
 * Node that passes mode and value to EntityNodeBase, then hands itself to visitors and resolvers
 * so each picks its handling by node type.
 */
namespace Devart.Common.Entity
{
  internal class CollectionEntityNode : EntityNodeBase
  {
    public CollectionEntityNode(EntityMode mode, EntityValue value)
      : base(mode, value)
    {
    }

    public override void Accept3(IEntityVisitor visitor)
    {
      visitor.a(this);
    }

    public override TResultType Accept<TResultType>(IResultVisitor<TResultType> visitor)
    {
      // Passing this selects, at compile time, the visitor overload that takes
      // CollectionEntityNode.
      return visitor.a(this);
    }

    public override EntityValue Resolve(IValueVisitor resolver)
    {
      return resolver.a(this);
    }
  }
}
