/*
 * Defines an entity node built from a mode and two values, whose kind can be switched between two
 * ThenBy modes, and which routes itself through three kinds of visitor.
 */
namespace Devart.Common.Entity
{
    using Devart.Common;
    using System.Data.Common;
    using System.Data.Metadata.Edm;

    internal class OrderEntity : EntityBase
    {
        // Methods
        public OrderEntity(EntityMode expressionKind, EntityValue key, EntityValue comparer)
            : base(expressionKind, key, comparer)
        {
        }

        public void ApplyNone()
        {
            // Sets the plain ThenBy mode, while ApplyAll below sets ThenByDescending instead.
            this.SetKind(EntityMode.ThenBy);
        }

        public void ApplyAll()
        {
            this.SetKind(EntityMode.ThenByDescending);
        }

        public override void VisitWith(IEntityVisitor visitor)
        {
            // Passing this with its static type OrderEntity selects each visitor's OrderEntity
            // overload, here and in the two methods below.
            visitor.Visit(this);
        }

        public override TResultType Accept<TResultType>(IResultVisitor<TResultType> visitor)
        {
            return visitor.Visit(this);
        }

        public override EntityValue ToValue(IValueVisitor aliasGenerator)
        {
            return aliasGenerator.Visit(this);
        }
    }
}
