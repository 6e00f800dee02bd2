/*
 * Stores a table column's key, identity and computed flags plus its default value, and passes
 * visitors through to their EntityElement overloads.
 */
#region Using Directives


#endregion

namespace Devart.Common.Entity
{
	internal class ColumnMetadata : EntityElement
	{
		private bool isPrimaryKey;
		private bool isIdentity;
		private bool isComputed;
		private string defaultValue;
		public ColumnMetadata(string name, TableMetadata instance)
			: base(name, instance)
		{
		}
		public bool IsPrimaryKey
		{
			get { return isPrimaryKey; }
			set { isPrimaryKey = value; }
		}
		public bool IsIdentity
		{
			get { return isIdentity; }
			set { isIdentity = value; }
		}
		public bool IsComputed
		{
			get { return isComputed; }
			set { isComputed = value; }
		}
		public string DefaultValue
		{
			get { return defaultValue; }
			set { defaultValue = value; }
		}
		/// <summary>
		/// True when identity or computed is set; for example, identity true and computed false
		/// gives true.
		/// </summary>
		public bool IsExpression
		{
			get { return IsIdentity || IsComputed; }
		}
		/// <summary>
		/// The constructor passes a TableMetadata to the base, and this cast recovers that type.
		/// </summary>
		public new TableMetadata Instance
		{
			get { return (TableMetadata)(object)base.Instance; }
		}
		/// <summary>
		/// Both visitor entry points upcast to EntityElement, so overload resolution picks the
		/// visitor's EntityElement overload.
		/// </summary>
		public override void Visit(IEntityVisitor visitor)
		{
			visitor.Visit((EntityElement)this);
		}
		public override TResultType Accept<TResultType>(IResultVisitor<TResultType> visitor)
		{
			return visitor.Visit((EntityElement)this);
		}
	}
}
