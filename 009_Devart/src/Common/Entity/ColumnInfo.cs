/*
 * Holds metadata for one column: callers set primary-key, identity, computed and default-value
 * facts, IsExpression is derived from them, and visitors receive the column through the EntityBase
 * overloads.
 */
namespace Devart.Common.Entity
{
    internal class ColumnInfo : EntityBase
    {
        private bool isPrimaryKey;
        private bool isIdentity;
        private bool isComputed;
        private string defaultValue;
        
        public ColumnInfo(string name, MetaSource source) : base(name, (SqlExpression)source)
        {
        }

        public bool IsPrimaryKey
        {
            set { isPrimaryKey = value; }
            get { return isPrimaryKey; }
        }

        public bool IsIdentity
        {
            set { isIdentity = value; }
            get { return isIdentity; }
        }

        public bool IsComputed
        {
            set { isComputed = value; }
            get { return isComputed; }
        }
        
        public string DefaultValue
        {
            set { defaultValue = value; }
            get { return defaultValue; }
        }
        
        /// <summary>
        /// True for identity or computed columns; a plain primary key gives false.
        /// </summary>
        public bool IsExpression
        {
            get { return IsIdentity || IsComputed; }
        }
        
        public MetaSource Instance
        {
            // The cast goes through object, so a base Instance that is not a MetaSource throws
            // InvalidCastException.
            get { return (MetaSource)(object)base.Instance; }
        }

        public override void Accept(SqlTreeVisitor visitor)
        {
            // The EntityBase cast makes overload resolution choose Visit(EntityBase).
            visitor.Visit((EntityBase)this);
        }

        public override TResultType Accept<TResultType>(IEntityVisitor<TResultType> visitor)
        {
            return visitor.Visit((EntityBase)this);
        }
    }
}
