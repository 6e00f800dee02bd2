/*
 * Supports property-grid editing of entity properties and relations. Type converters look at the
 * selected object, or at each item of a multi-selection, to decide whether a value can be edited
 * or offered as a list. A drop-down editor picks a property's data type, and expandable converters
 * hide sub-properties that do not apply to the object shown. DefaultableEnumConverter puts a null
 * "Default" entry at the top of enum lists and labels it with text taken from the owning model,
 * which it locates through FindContextModel. Multiplicity and cardinality attributes mark
 * descriptors, and EntityRelationPropertyConverter compares them with a relation's multiplicity
 * and computed cardinality to decide which descriptors stay visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Linq;
using System.Collections;
using EntityDeveloper.EntityFrameworkCore.Dialogs.PropertyEditors;

namespace EntityDeveloper.EntityFrameworkCore
{
	/// <summary>
	/// Enum converter whose null value means "no explicit value": it is shown as "Default", read
	/// back from any "Default…" text, and listed first among the standard values.
	/// </summary>
	abstract internal class DefaultableEnumConverter : EnumConverter
	{
		/// <summary>
		/// Kept so that GetStandardValues can enumerate the members of the enum the converter was
		/// built for.
		/// </summary>
		private Type _enumType;

		public DefaultableEnumConverter(Type type) : base(type)
		{
			_enumType = type;
		}

		/// <summary>
		/// Any string that begins with "Default" maps back to null. This includes the labelled form
		/// "Default (…)" that ConvertTo produces, so the text shown in the grid round-trips to the
		/// same null value.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
		{
			if ((value is string) &&
				((string)value).StartsWith("Default"))
			{
				return null;
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Only a null value rendered as text gets special handling. Every other conversion,
			// including non-null enum values, goes to EnumConverter.
			if ((destinationType == typeof(String)) && (value == null))
			{
				string defaultName = "Default";
				// With no context, or when no model can be found, the label is plain "Default".
				// Otherwise it becomes, for example, "Default (X)" when FormatContextModel returns
				// X.
				if (context != null)
				{
					EntityContextModel model = FindContextModel(context.Instance);
					if (model != null)
					{
						defaultName += string.Format(" ({0})", FormatContextModel(model));
					}
				}

				return defaultName;
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The array has one extra slot. Index 0 is left null, so the list starts with the
			// default entry, and the members follow in Enum.GetValues order. For a three-member
			// enum the result holds four items: null plus the three members.
			Array values = Enum.GetValues(_enumType);
			object[] results = new object[values.Length + 1];
			for (int i = 0; i < values.Length; i++)
			{
				results[i + 1] = values.GetValue(i);
			}

			return new TypeConverter.StandardValuesCollection(results);
		}

		/// <summary>
		/// Supplies what appears in parentheses after "Default". The result goes through
		/// string.Format, so any object is accepted and its ToString text is used.
		/// </summary>
		protected abstract object FormatContextModel(EntityContextModel model);
		/// <summary>
		/// Finds the context model for a grid instance, which is either a single model object or a
		/// collection when several objects are selected. Returns null when neither route yields a
		/// model.
		/// </summary>
		public static EntityContextModel FindContextModel(object obj)
		{
			if (obj is IModelAccessor)
			{
				// The cast assumes that the accessor's Model is an EntityContextModel. Any other
				// model type makes the cast throw.
				return (EntityContextModel)((IModelAccessor)obj).Model;
			}
			else if (obj is ICollection)
			{
				// OfType skips items that are not ModelObjectBase. Only the first remaining item
				// is consulted through recursion, and an empty result yields null.
				var models = ((ICollection)obj).OfType<ModelObjectBase>();
				if (models.Count() > 0)
				{
					return FindContextModel(models.First());
				}
			}

			return null;
		}

	}

	/// <summary>
	/// Accepts properties that are neither complex parents nor marked for concurrency. The cast
	/// assumes that every property passed in is an EntityProperty.
	/// </summary>
	internal class NonConcurrentKeyConverter : PrimaryKeyConverter
	{

		/// <summary>
		/// The override reports to the base PrimaryKeyConverter whether this property qualifies.
		/// </summary>
		protected override bool CanConvert(Property property)
		{
			EntityProperty EntityProperty = (EntityProperty)property;

			if (EntityProperty.IsComplexParent)
				return false;

			if (EntityProperty.Concurrency)
				return false;

			return true;
		}
	}

	/// <summary>
	/// Accepts only plain properties: not a complex parent, not of a complex type and not part of
	/// the primary key.
	/// </summary>
	internal class NonKeyScalarConverter : PrimaryKeyConverter
	{

		protected override bool CanConvert(Property property)
		{
			EntityProperty EntityProperty = (EntityProperty)property;

			if (EntityProperty.IsComplexParent)
				return false;

			if (EntityProperty.IsComplexType)
				return false;

			if (EntityProperty.PrimaryKey)
				return false;

			return true;
		}
	}

	/// <summary>
	/// Applies the same three exclusions as NonKeyScalarConverter.
	/// </summary>
	internal class NonKeyValueConverter : PrimaryKeyConverter
	{

		protected override bool CanConvert(Property property)
		{
			EntityProperty EntityProperty = (EntityProperty)property;

			if (EntityProperty.IsComplexParent)
				return false;

			if (EntityProperty.IsComplexType)
				return false;

			if (EntityProperty.PrimaryKey)
				return false;

			return true;
		}
	}

	/// <summary>
	/// Allows string editing and a value list only when the selected property, or every property in
	/// a multi-selection, is an alternate-key member that is not a key, a complex parent or a
	/// complex type.
	/// </summary>
	internal class AlternateKeyStringConverter : StringConverter
	{
		/// <summary>
		/// Virtual, so subclasses can change the test. Once the structural exclusions pass, the
		/// AlternateKey flag alone decides.
		/// </summary>
		protected virtual bool IsAlternateKeyProperty(Property property)
		{
			EntityProperty EntityProperty = (EntityProperty)property;

			if (EntityProperty.IsComplexParent)
				return false;

			if (EntityProperty.IsComplexType)
				return false;

			if (EntityProperty.PrimaryKey)
				return false;

			return EntityProperty.AlternateKey;
		}

		private bool CanConvert(object value)
		{
			if (value is Property)
			{
				return IsAlternateKeyProperty((Property)value);
			}
			else if (value is System.Collections.IEnumerable)
			{
				// A collection passes only if each item is a Property that passes. A single
				// non-Property item fails the whole selection, and an empty collection passes
				// because the loop never runs.
				foreach (var item in (System.Collections.IEnumerable)value)
				{
					if (!(item is Property) ||
						!IsAlternateKeyProperty((Property)item))
					{
						return false;
					}
				}

				return true;
			}

			// Any other instance, null included, is rejected.
			return false;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Without a context there is no instance to test, so conversion is refused.
			if (context == null)
			{
				return false;
			}

			return CanConvert(context.Instance);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return CanConvert(context.Instance);
		}
	}

	/// <summary>
	/// Boolean editor that stays enabled only while no selected property has a complex type.
	/// </summary>
	public class ConstructorParameterConverter : BooleanConverter
	{
		/// <summary>
		/// Virtual hook for subclasses to add further conditions on a single property.
		/// </summary>
		protected virtual bool CanConvert(EntityProperty property)
		{
			if (property.IsComplexType)
				return false;

			return true;
		}

		private bool CanConvert(object value)
		{
			if (value is EntityProperty)
			{
				return CanConvert((EntityProperty)value);
			}
			else if (value is System.Collections.IEnumerable)
			{
				// Uses the same rule as AlternateKeyStringConverter: every item must pass, and an
				// empty collection passes.
				foreach (var item in (System.Collections.IEnumerable)value)
				{
					if (!(item is Property) ||
						!CanConvert((EntityProperty)item))
					{
						return false;
					}
				}

				return true;
			}

			return false;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (context == null)
			{
				return false;
			}

			return CanConvert(context.Instance);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return CanConvert(context.Instance);
		}
	}

	/// <summary>
	/// Drop-down editor for a property's data type, backed by EntityDataTypeControl.
	/// </summary>
	public class EntityPropertyTypeEditor : UITypeEditor
	{

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// The editor service exists only when the editor is hosted by an editing surface such
			// as a PropertyGrid. Without it the incoming value is returned unchanged.
			IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (editorService != null)
			{
				// The control gets the property's model and its current type. DropDownControl
				// returns when the drop-down closes, and whatever the control then holds becomes
				// the new value.
				EntityDataTypeControl TypeControl = new EntityDataTypeControl(editorService);
				EntityProperty ClassProperty = (EntityProperty)context.Instance;
				TypeControl.Model = (EntityContextModel)ClassProperty.Model;
				TypeControl.SelectedType = ClassProperty.Type;
				editorService.DropDownControl(TypeControl);

				return TypeControl.SelectedType;
			}

			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Tells the host to show a drop-down arrow instead of a modal button.
			return UITypeEditorEditStyle.DropDown;
		}

	}

	/// <summary>
	/// Offers EntityValueGenerated values only when every selected object is a Property and none of
	/// them has a complex type.
	/// </summary>
	internal class ValueGeneratedConverter : EnumConverter
	{
		public ValueGeneratedConverter() : base(typeof(EntityValueGenerated)) { }

		private bool CanConvert(object value)
		{
			// Properties are gathered first, so that one complex-type pass covers both a single
			// selection and a multi-selection. An empty collection leaves the list empty and
			// passes.
			List<Property> propertyList = new List<Property>();
			if (value is Property)
			{
				propertyList.Add((Property)value);
			}
			else if (value is System.Collections.IEnumerable)
			{
				foreach (var item in (System.Collections.IEnumerable)value)
				{
					if (item is Property)
					{
						propertyList.Add((Property)item);
					}
					else
					{
						// One non-Property item disqualifies the whole selection.
						return false;
					}
				}
			}
			else
			{
				return false;
			}

			foreach (Property property in propertyList)
			{
				if (property.IsComplexType)
				{
					return false;
				}
			}

			return true;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (context == null)
			{
				// Unlike the converters above, a missing context defers to EnumConverter's own
				// answer instead of refusing.
				return base.CanConvertFrom(context, sourceType);
			}

			return CanConvert(context.Instance);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			if (context == null)
			{
				return base.GetStandardValuesSupported(context);
			}

			return CanConvert(context.Instance);
		}
	}

	/// <summary>
	/// Expands an EntityProperty in the grid, showing only the sub-properties that fit its kind and
	/// its parent class.
	/// </summary>
	public class EntityPropertyConverter : ExpandableObjectConverter
	{

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			EntityProperty property = (EntityProperty)value;
			EntityPropertyKind kind = property.Kind;

			PropertyDescriptorCollection descriptors = base.GetProperties(context, value, attributes);
			List<PropertyDescriptor> newDescriptors = new List<PropertyDescriptor>();
			foreach (PropertyDescriptor descriptor in descriptors)
			{
				bool clearProperty = false;

				foreach (object attr in descriptor.Attributes)
				{
					PropertyKindAttribute a = attr as PropertyKindAttribute;
					// A PropertyKindAttribute hides the descriptor when its Kind flags share no
					// bit with the property's Kind. For example, flags 0b0110 against kind 0b0001
					// give 0, so the descriptor is removed.
					if (a != null && (a.Kind & kind) == 0)
					{
						clearProperty = true;
						break;
					}
				}

				// JoinTable appears only when the parent is an EntityClass whose AllowsJoin
				// returns true. A parent of any other type hides it.
				if (!clearProperty && descriptor.Name == "JoinTable")
				{
					EntityClass c = property.ParentClass as EntityClass;
					if (c == null || !c.AllowsJoin())
					{
						clearProperty = true;
					}
				}

				// Column is hidden in every case.
				if (!clearProperty && descriptor.Name == "Column")
				{
				    clearProperty = true;
				}

				if (!clearProperty)
				{
					newDescriptors.Add(descriptor);
				}
			}

			// The remaining descriptors keep the order of the base collection.
			return new PropertyDescriptorCollection(newDescriptors.ToArray());
		}

	}

	public static class EntityPropertyExtensions
	{

		/// <summary>
		/// True only when the type is an EntityDataType that reports itself as spatial. Enum,
		/// complex and other types give false.
		/// </summary>
		public static bool IsSpatialType(this EntityProperty property)
		{
			return property.Type is EntityDataType && ((EntityDataType)property.Type).IsSpatial();
		}

	}

	/// <summary>
	/// Marks a descriptor as belonging to one multiplicity. EntityRelationPropertyConverter drops
	/// the descriptor when the relation's multiplicity differs.
	/// </summary>
	public class MultiplicityAttribute : System.Attribute
	{
		private Multiplicity multiplicity;

		public MultiplicityAttribute(Multiplicity multiplicity)
		{
			this.multiplicity = multiplicity;
		}

		public Multiplicity Multiplicity
		{
			get
			{
				return multiplicity;
			}
		}

		/// <summary>
		/// Equality rests only on the Multiplicity value, so a ManyEndAttribute equals a plain
		/// MultiplicityAttribute(Multiplicity.Many). GetHashCode uses the same value to stay
		/// consistent with Equals.
		/// </summary>
		public override bool Equals(object obj)
		{
			MultiplicityAttribute attr = obj as MultiplicityAttribute;
			return attr != null && attr.Multiplicity == Multiplicity;
		}

		public override int GetHashCode()
		{
			return multiplicity.GetHashCode();
		}

	}

	public class ManyEndAttribute : MultiplicityAttribute
	{
		public ManyEndAttribute() : base(Multiplicity.Many)
	   {
		}
	}

	public class OneEndAttribute : MultiplicityAttribute
	{
		public OneEndAttribute() : base(Multiplicity.One)
	   {
		}
	}

	/// <summary>
	/// Visible sets the sense of the test. True shows the descriptor only for the named
	/// cardinality; false shows it for every cardinality except that one.
	/// </summary>
	public class CardinalityAttribute : System.Attribute
	{
		private Cardinality cardinality;
		private bool visible;

		public CardinalityAttribute(Cardinality cardinality) :
			this(cardinality, true)
		{
		}

		public CardinalityAttribute(Cardinality cardinality, bool visible)
		{
			this.cardinality = cardinality;
			this.visible = visible;
		}

		public Cardinality Cardinality
		{
			get
			{
				return cardinality;
			}
		}

		public bool Visible
		{
			get
			{
				return visible;
			}
		}

		public override bool Equals(object obj)
		{
			CardinalityAttribute attr = obj as CardinalityAttribute;
			return attr != null && attr.Cardinality == Cardinality && attr.Visible == Visible;
		}

		public override int GetHashCode()
		{
			// XOR of both fields keeps the hash consistent with Equals, which compares both
			// fields.
			return cardinality.GetHashCode() ^ visible.GetHashCode();
		}

	}

	public class OneToOneAttribute : CardinalityAttribute
	{
		public OneToOneAttribute() :
			this(true)
		{
		}

		public OneToOneAttribute(bool visible) :
			base(Cardinality.OneToOne, visible)
		{
		}

	}

	public class ManyToManyAttribute : CardinalityAttribute
	{
		public ManyToManyAttribute() :
			this(true)
		{
		}

		public ManyToManyAttribute(bool visible) :
			base(Cardinality.ManyToMany, visible)
		{
		}

	}

	public class EntityRelationPropertyConverter : ExpandableObjectConverter
	{

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			EntityRelationProperty property = (EntityRelationProperty)value;
			EntityRelationProperty oppositeProperty = (EntityRelationProperty)property.OppositeRelationProperty;

			// Cardinality stays Unknown unless the two ends agree. A One end whose opposite is not
			// a many end gives OneToOne; any other end whose opposite is a many end gives
			// ManyToMany. A missing opposite always leaves Unknown.
			Cardinality cardinality = Cardinality.Unknown;
			if (property.Multiplicity == Multiplicity.One)
			{
				if (oppositeProperty != null && !oppositeProperty.IsManyEnd)
				{
					cardinality = Cardinality.OneToOne;
				}
			}
			else
			{
				if (oppositeProperty != null && oppositeProperty.IsManyEnd)
				{
					cardinality = Cardinality.ManyToMany;
				}
			}

			PropertyDescriptorCollection descriptors = base.GetProperties(context, value, attributes);
			List<PropertyDescriptor> newDescriptors = new List<PropertyDescriptor>();
			foreach (PropertyDescriptor descriptor in descriptors)
			{
				bool clearProperty = false;

				// The loop does not break, so any single attribute that mismatches hides the
				// descriptor.
				foreach (Attribute attr in descriptor.Attributes)
				{
					if (attr is MultiplicityAttribute)
					{
						if (((MultiplicityAttribute)attr).Multiplicity != property.Multiplicity)
						{
							clearProperty = true;
						}
					}
					else if (attr is CardinalityAttribute && (((CardinalityAttribute)attr).Cardinality == cardinality) != ((CardinalityAttribute)attr).Visible)
					{
						// The descriptor is hidden when the match result differs from Visible. For
						// example, a OneToOneAttribute(false) on a OneToOne relation gives true !=
						// false, so the descriptor is dropped.
						clearProperty = true;
					}
				}

				if (!clearProperty)
				{
					newDescriptors.Add(descriptor);
				}
			}

			return new PropertyDescriptorCollection(newDescriptors.ToArray());
		}

	}

	public class EntityMultiplicityConverter : MultiplicityConverter
	{

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// Only One and Many are offered, in that order, replacing whatever the base converter
			// would list.
			return new TypeConverter.StandardValuesCollection(new List<object> { Multiplicity.One, Multiplicity.Many });
		}

	}

}
