/*
 * View model for an entity shape that adds a RelationPropertiesVwModel child when constructed and
 * reads it back from the second child slot. The Oid constructor chains to the default one, so that
 * child exists before the Oid is set. OnDeserialize detaches the child before base deserialization
 * runs.
 */
using Devart.Diagram;

namespace EntityDeveloper
{
    /// <summary>
    /// Represents entity model.
    /// </summary>
    public class ClassVwModel : ShapeObjectVwModel
    {
        public ClassVwModel()
        {
            this.AddChild(new RelationPropertiesVwModel());
        }
        public ClassVwModel(Devart.ObjectModel.Oid oid) : this()
        {
            this.Oid = oid;
        }

        #region Fields
        /// <summary>
        /// Child model representing class relation properties.
        /// </summary>
        public RelationPropertiesVwModel RelationProperties
        {
            get
            {
                // Returns null when there are fewer than two children or when the second child is
                // some other type.
                if (this.Children.Count > 1)
                    return this.Children[1] as RelationPropertiesVwModel;
                return null;
            }
        }
        #endregion

        public override void OnDeserialize()
        {
            // Runs before the base call, so the constructor-created child is detached before base
            // deserialization proceeds.
            this.RemoveChild(RelationProperties, false);
            base.OnDeserialize();
        }
    }
}
