/*
 * Inheritance link between two entity classes, with validation through StreamValidationCache.
 * Constructing it with a derived class takes the entity key away from that class, because the key
 * is inherited. CheckInheritance extends the base checks by reporting every derived property whose
 * name repeats one in the base class, and GetWarnings reports nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using EntityDeveloper.EntityFramework.Generator;

namespace EntityDeveloper.EntityFramework
{
	[DataContract(IsReference = true)]
	public class EntityInheritance : Inheritance
	{
		public EntityInheritance()
		{
		}

		protected override Validator CreateValidator()
		{
			return new StreamValidationCache(this);
		}

		#region ClassInheritance Members

		/// <summary>
		/// Joining a derived class clears the key flag on its key properties, which stay
		/// non-nullable, since the key comes from the base class.
		/// </summary>
		public EntityInheritance(EntityClass baseClass, EntityClass derivedClass) : this()
		{
			this.baseClass = baseClass;
			this.derivedClass = derivedClass;

			// A null derived class is allowed here and simply skips the key clearing.
			if (derivedClass != null)
			{
				foreach (EntityProperty p in derivedClass.Properties)
				{
					if (p.PrimaryKey)
					{
						p.PrimaryKey = false;
						p.Nullable = false;
					}
				}
			}
		}

		public override List<string> GetWarnings()
		{
			// A new empty list is returned on each call, so callers may add to it without
			// affecting anything else.
			return new List<string>();
		}

		public override List<string> CheckInheritance(bool validator)
		{
			List<string> result = base.CheckInheritance(validator);

			// Compares every pair of names in both classes, so both classes must be set before
			// this is called. With Id in both and Name only in the base, exactly one message about
			// Id is added.
			foreach (Property basedProp in baseClass.Properties)
				foreach (Property derivedProp in derivedClass.Properties)
					if (basedProp.Name == derivedProp.Name)
						result.Add(string.Format("A member named '{0}' cannot be defined in class '{1}'. " +
							"It is defined in ancestor class '{2}'.", derivedProp.Name, derivedClass.Name, baseClass.Name));

			return result;
		}
		#endregion
	}
}
