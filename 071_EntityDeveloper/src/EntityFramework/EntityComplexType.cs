/*
 * An Entity Framework complex type that validates itself through StreamValidationCache and adds
 * its own checks on property removal and on naming. When a property is removed successfully,
 * RemoveProperty scans every class in the model. It drops each table column mapping that refers to
 * the removed property, or that runs through it when the property is itself of complex type. It
 * then strips the property's references from any insert, update or delete function mapping.
 * ValidateName runs the base checks first and then rejects a few further names.
 */
using System;
using System.Collections.Generic;
using EntityDeveloper.EntityFramework.Mapping;
using System.ComponentModel;
using System.Runtime.Serialization;
using EntityDeveloper.EntityFramework.Generator;

namespace EntityDeveloper.EntityFramework
{
	[DataContract(IsReference = true)]
	public class EntityComplexType : ComplexType
	{
		#region Base class implementation

		protected override Validator CreateValidator()
		{
			return new StreamValidationCache(this);
		}

		public override bool RemoveProperty(Property property)
		{
			// When the base removal fails, nothing in the model is touched and false is returned,
			// so the mappings are cleaned only for a property that is really gone.
			if (!base.RemoveProperty(property))
				return false;

			foreach (EntityClass classModel in property.ParentClass.Model.Classes)
			{
				foreach (EntityTableMapping tm in classModel.ClassMapping.TableMappings)
				{
					// Iterates backwards because entries are removed inside the loop, and removing
					// at index i leaves the lower indexes that are still to be visited where they
					// were.
					for (int i = tm.ColumnMappings.Count - 1; i >= 0; i--)
					{
						if (tm.ColumnMappings[i].Property == property)
						{
							tm.ColumnMappings.Remove(tm.ColumnMappings[i]);
						}
						else if (property.IsComplexType)
						{
							// A property of complex type can also sit in a mapping's parent path,
							// meaning the mapping targets a member nested inside it, so such
							// mappings are dropped as well.
							foreach (Property p in tm.ColumnMappings[i].ParentProperties)
								if (p == property)
									tm.ColumnMappings.Remove(tm.ColumnMappings[i]);
						}
					}
				}

				// Function mappings are only cleaned when a function is assigned to them.
				if (classModel.InsertMethodMapping.Function != null)
					classModel.InsertMethodMapping.RemovePropertyReferences(property);

				if (classModel.UpdateMethodMapping.Function != null)
					classModel.UpdateMethodMapping.RemovePropertyReferences(property);

				if (classModel.DeleteMethodMapping.Function != null)
					classModel.DeleteMethodMapping.RemovePropertyReferences(property);
			}
			return true;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Name of the complex type.
		/// </summary>
		[Description("Name of the complex type."), Category("General")]
		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				base.Name = value;
			}
		}

		#endregion

		#region Base class implementation

		public override void ValidateName(string name)
		{
			base.ValidateName(name);

			// Array.IndexOf compares names exactly, so "Int32" or "_Address" is rejected while
			// "int32" passes this check.
			if (name.StartsWith("_") || Array.IndexOf(Enum.GetNames(typeof(EntityDataType)), name) != -1)
			{
				throw new EDApplicationException(string.Format(
					"The value for the property '{0}' is not valid.", "Name"));
			}
		}
		#endregion
	}
}
