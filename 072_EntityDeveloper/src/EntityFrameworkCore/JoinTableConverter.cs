/*
 * Supports choosing a property's join table in a property grid. The converter displays a join
 * table by its qualified Name and null as "(None)". The selector editor lists "(None)" plus every
 * join table of the property's class and preselects the current one. GetBaseClass works out that
 * class and the current table for one property or for a multi-selection, whose items must all
 * belong to one class.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Collections;
using EntityDeveloper.Common.Modeling;
using System.Globalization;
using System.Linq;

namespace EntityDeveloper.EntityFrameworkCore
{
	class JoinTableConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				return true;
			}
			
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				if (value == null)
				{
					return "(None)";
				}
				if (value is EntityJoinTable)
				{
					return value.ToString();
				}
			}
			
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	class JoinTableSelectorEditor : ObjectSelectorEditor
	{
		protected override void FillTreeWithData(Selector selector, ITypeDescriptorContext context, IServiceProvider provider)
		{
			base.FillTreeWithData(selector, context, provider);

			SelectorNode selectorNode = selector.AddNode("(None)", null, null);

			if (context != null)
			{
				EntityJoinTable joinTable;
				EntityClass baseClass = this.GetBaseClass(context.Instance, out joinTable);
				
				if (baseClass != null)
				{
					if (joinTable == null)
					{
						selector.SelectedNode = selectorNode;
					}
					
					foreach (EntityJoinTable item in baseClass.JoinTables)
					{
						selectorNode = selector.AddNode(item.Name, item, null);

						if (item == joinTable)
						{
							selector.SelectedNode = selectorNode;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the class whose join tables are offered, and through entityJoinTable the table
		/// to preselect; returns null when no single class can be resolved.
		/// </summary>
		EntityClass GetBaseClass(object instance, out EntityJoinTable entityJoinTable)
		{
			entityJoinTable = null;

			EntityClass entityClass = null;

			if (instance is EntityProperty)
			{
				EntityProperty entityProperty = (EntityProperty)instance;
				
				entityClass = entityProperty.ParentClass as EntityClass;
				entityJoinTable = (entityProperty).JoinTable;
			}
			else if (instance is ICollection)
			{
				// Example: two properties of one class with the same join table give that class
				// and table. With different tables the class stays but the table becomes null, so
				// "(None)" is preselected. Properties of different classes give null, so only
				// "(None)" is listed and nothing is selected.
				foreach (ModelObjectBase modelObject in ((ICollection)instance).OfType<ModelObjectBase>())
				{
					if (entityClass == null)
					{
						entityClass = this.GetBaseClass(modelObject, out entityJoinTable);
					}
					else
					{
						EntityJoinTable localTable;
						
						if (
							entityClass == this.GetBaseClass(modelObject, out localTable))
						{
							if (localTable != entityJoinTable)
							{
								entityJoinTable = null;
							}
						}
						else
						{
							entityClass = null;
							entityJoinTable = null;
							break;
						}
					}
				}
			}

			return entityClass;
		}
	}
}
