/*
 * View model for a complex type shape that keeps a RelationPropertiesVwModel in its second child
 * slot. The constructor adds that child. OnDeserialize removes it before base deserialization, and
 * OnDeserialized adds a fresh one only if the slot is empty afterwards.
 */
using Devart.Diagram;

namespace EntityDeveloper
{
    /// <summary>
    /// Represents complex type model.
    /// </summary>
    public class ComplexTypeVwModel : ShapeObjectVwModel
    {
        public ComplexTypeVwModel()
        {
            this.AddChild(new RelationPropertiesVwModel());
        }
        public ComplexTypeVwModel(Devart.ObjectModel.Oid oid) : this()
        {
            this.Oid = oid;
        }

        #region Fields

        public RelationPropertiesVwModel RelationProperties
        {
            get
            {
                if (this.Children.Count > 1)
                    return this.Children[1] as RelationPropertiesVwModel;
                return null;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// The null check is needed because the getter yields null when the slot is empty or holds
        /// another type.
        /// </summary>
        public void RemoveRelationProperties()
        {
            if (RelationProperties != null)
                this.RemoveChild(RelationProperties, true);
        }

        public override void OnDeserialize()
        {
            RemoveRelationProperties();
            base.OnDeserialize();
        }

        /// <summary>
        /// Adds a new child only when deserialization left none at index 1, so an existing one is
        /// kept and never duplicated.
        /// </summary>
        public override void OnDeserialized()
        {
            if (this.RelationProperties == null)
                this.AddChild(new RelationPropertiesVwModel());
            base.OnDeserialized();
        }

        #endregion
    }
}
