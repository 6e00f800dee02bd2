/*
 * A property-grid drop-down for choosing a property's type. It lists the entity data types, with
 * spatial ones hidden below Version5, then the model's complex and enum types sorted by name, and
 * preselects the current type. FillTreeWithData stores the edited property in a field that
 * SetValue later reads, so SetValue depends on that call having happened. SetValue applies the
 * change in one undo transaction and rejects invalid choices with an error dialog.
 */
namespace EntityDeveloper.EntityFramework
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.ComponentModel.Design;
	using System.ComponentModel;
	using System.Windows.Forms;

	using Devart.Shell;
	using EntityDeveloper.Exceptions;
	using EntityDeveloper.TemplateEngine;
	using EntityDeveloper.Common;

	class EntityPropertyTypeEditor : ObjectSelectorEditor
	{
		Property property;

		#region overrides
		protected override void FillTreeWithData(Selector selector, ITypeDescriptorContext context, IServiceProvider provider)
		{
			base.FillTreeWithData(selector, context, provider);


			SelectorNode node = null;

			// The property is saved for SetValue, which has no context parameter.
			property = (Property)context.Instance;

			object type = property.Type;

			// The selector is cleared after the base fill, so only the entries added below remain.
			selector.Clear();

			var settings = (EntityModelSettings)property.Model.Settings;
			foreach (EntityDataType t in Enum.GetValues(typeof(EntityDataType)))
			{
				if (t.IsSpatial() && settings.EntityFrameworkVersion < EntityFrameworkVersion.Version5)
					continue;

				node = selector.AddNode(t.ToString(), t, null);
				if (type is EntityDataType && (EntityDataType)type == t)
					selector.SelectedNode = node;
			}

			var list = new List<ModelObjectBase>();
			if (property.ParentClass != null && property.ParentClass.Model != null)
			{
				list.AddRange(property.ParentClass.Model.ComplexTypes.ToArray());
				list.AddRange(property.ParentClass.Model.EnumTypes.ToArray());
			}

			list.Sort((p1, p2) => p1.Name.CompareTo(p2.Name));
			foreach (ModelObjectBase t in list)
			{
				// A complex type cannot be offered as the type of its own property.
				if (t == property.ParentClass)
					continue;
				node = selector.AddNode(t.Name, t, null);
				if (type == t)
					selector.SelectedNode = node;
			}
		}

		public override void SetValue(object value)
		{
			UndoHelper undoHelper = Services.GetUndoHelper(property.Model);
			undoHelper.ExecuteInTransaction("Type change", () =>
				{
					// A complex type is refused for a property that is not a complex parent when
					// it cannot be removed from its class or is a key. Returning false leaves the
					// type unchanged.
					if (value is ComplexType && !property.IsComplexParent)
						if (!((EntityProperty)property).CanRemoveFromClass || ((EntityProperty)property).PrimaryKey)
						{
							string msg = string.Format("The property '{0}' cannot be of complex type.", property.Name);
							ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, msg);
							return false;
						}

					if (value is EnumType && property.PrimaryKey)
					{
						string msg = string.Format("The property '{0}' cannot be of enum type.", property.Name);
						ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, msg);
						return false;
					}

					object state = property.Type;
					property.Type = value;

					((EntityContextModel)property.ParentClass.Model).SyncChangeType(property, state, value);
					// Complex-typed properties are forced non-nullable, and complex or enum types
					// drop any default value.
					if (property.IsComplexType)
						((EntityProperty)property).Nullable = false;
					if (property.IsComplexType || property.IsEnumType)
						((EntityProperty)property).DefaultValue = null;
					return true; // accepted
				}
			);
		}

		public override bool IsDropDownResizable
		{
			get
			{
				return true;
			}
		}
		#endregion overrides
	}
}
