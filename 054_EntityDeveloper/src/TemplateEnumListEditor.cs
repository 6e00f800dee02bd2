/*
 * Adapts the base enum list editor to template properties. When the edited instance is a
 * ModelTemplate, EditValue finds the ObjectPropertyValue whose property name matches the grid's
 * property. If that value is stored as an int, it converts it to the property's enum type. It then
 * hands the base editor a context wrapper whose Instance is that property value. GetItems grows
 * the list box to fit its items, capped at a quarter of the screen's working area, and the
 * drop-down hook does nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.Common.Design;
using System.Linq;

namespace EntityDeveloper
{
	public class TemplateEnumListEditor : EnumListEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			ModelTemplate template = context.Instance as ModelTemplate;
			if (template == null)
				return base.EditValue(context, provider, value);

			TypeDescriptorContextWrapper wr = new TypeDescriptorContextWrapper(context);

			string propertyName = context.PropertyDescriptor.Name;
			// Matches by name only; if names repeat, the first match wins.
			ObjectPropertyValue propertyValue = template.Properties.Where(p => p.Property.Name == propertyName).FirstOrDefault();

			// A missing property raises an exception instead of falling back to the base editor.
			if (propertyValue == null)
				throw new Exception(string.Format("Property '{0}' not found.", propertyName));

			Type objectType = propertyValue.Value.GetType();
			// A stored int such as 3 becomes the member with value 3 of the property's enum type,
			// so the base editor sees an enum.
			if (!objectType.IsEnum && objectType == typeof(int))
				propertyValue.Value = Enum.ToObject(propertyValue.Property.PropertyType, (int)(propertyValue.Value));

			// Only Instance differs; every other wrapper member still forwards to the original
			// context.
			wr.Instance = propertyValue;

			return base.EditValue(wr, provider, value);
		}

		protected override void GetItems(object instance, CheckedListBox listBox)
		{
			base.GetItems(instance, listBox);

			int itemCount = listBox.Items.Count;
			if (itemCount == 0)
				return;

			int itemHeight = listBox.GetItemHeight(0);
			int listBoxHeight = itemHeight*itemCount;

			// Example: 20 items of 16 px need 320 px. A 1080 px working area caps this at 270, so
			// the height becomes 270. The box never shrinks.
			if (listBoxHeight > listBox.Height)
				listBox.Height = Math.Max(listBox.Height, Math.Min(Screen.FromControl(listBox).WorkingArea.Height / 4, listBoxHeight));
		}

		protected override void SetCheckedStateOnDroppingDown(ref object value)
		{
		}
	}

	/// <summary>
	/// Instance is copied at construction, so it can be overwritten without touching the wrapped
	/// context.
	/// </summary>
	class TypeDescriptorContextWrapper : ITypeDescriptorContext
	{
		private ITypeDescriptorContext context;

		public TypeDescriptorContextWrapper(ITypeDescriptorContext context)
		{
			this.context = context;
			this.Instance = context.Instance;
		}

		public IContainer Container
		{
			get { return context.Container; }
		}

		public object Instance { get; set; }

		public void OnComponentChanged()
		{
			context.OnComponentChanged();
		}

		public bool OnComponentChanging()
		{
			return context.OnComponentChanging();
		}

		public PropertyDescriptor PropertyDescriptor
		{
			get { return context.PropertyDescriptor; }
		}

		public object GetService(Type serviceType)
		{
			return context.GetService(serviceType);
		}
	}
}
