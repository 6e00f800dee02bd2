/*
 * Attribute that carries an EntityPropertyKind. Two instances are equal when their kinds match,
 * and the hash code comes from the kind, so equal attributes hash alike.
 */
using System;

namespace EntityDeveloper.EntityFrameworkCore
{
	public class PropertyKindAttribute : Attribute
	{
		private EntityPropertyKind _kind;

		public PropertyKindAttribute(EntityPropertyKind kind)
		{
			_kind = kind;
		}

		public EntityPropertyKind Kind
		{
			get { return _kind; }
		}

		public override bool Equals(object obj)
		{
			// The as cast also accepts subclass instances, so a derived attribute with the same
			// Kind counts as equal.
			PropertyKindAttribute propKind = obj as PropertyKindAttribute;
			return propKind != null && propKind.Kind == this.Kind;
		}

		public override int GetHashCode()
		{
			return _kind.GetHashCode();
		}
	}
}
