/*
 * Scalar counterpart of CollectionEntityNode: same base, constructor and dispatch, with Accept2 in
 * place of Accept3.
 */
namespace Devart.Common.Entity
{
  internal class ScalarEntityNode : EntityNodeBase
  {
    public ScalarEntityNode(EntityMode mode, EntityValue value)
      : base(mode, value)
    {
    }

    public override void Accept2(IEntityVisitor visitor)
    {
      visitor.a(this);
    }

    public override TResultType Accept<TResultType>(IResultVisitor<TResultType> visitor)
    {
      return visitor.a(this);
    }

    public override EntityValue Resolve(IValueVisitor resolver)
    {
      // The resolver's overload for ScalarEntityNode supplies the returned EntityValue; the node
      // adds nothing.
      return resolver.a(this);
    }
  }
}
