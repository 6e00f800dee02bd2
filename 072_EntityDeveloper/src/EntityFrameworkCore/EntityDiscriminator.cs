/*
 * Holds the discriminator settings of an entity class for display and editing in a property grid:
 * its owning class, a column created for discriminator use, and a data type. It also adds a string
 * converter for associations that accepts text input only for one-to-one associations.
 * EntityDiscriminator raises change notifications around edits of Type and reaches the model only
 * through its owner. Its three data fields are marked for data-contract serialization.
 */
using System;

using System.ComponentModel;
using System.Xml.Serialization;

using System.CodeDom;
using System.Data.Common;
using System.Runtime.Serialization;

using EntityDeveloper.Core.Design;
using System.Drawing.Design;
using System.ComponentModel.Design;
using EntityDeveloper.Common.Interfaces;
using EntityDeveloper.Common.HelperClasses;

namespace EntityDeveloper.EntityFrameworkCore
{
	internal class AssociationTypeConverter : StringConverter
	{

		public AssociationTypeConverter()
		{

		}


		/// <summary>
		/// A null context always refuses conversion. Otherwise context.Instance is cast directly to
		/// Association, so the converter may only be attached to properties of Association objects,
		/// or the cast throws. Text conversion is left to the StringConverter base only when both
		/// ends have multiplicity One.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (context != null)
			{
				Association association = (Association)context.Instance;
				if (association.Parent.Multiplicity == Multiplicity.One &&
					association.Child.Multiplicity == Multiplicity.One)
					return base.CanConvertFrom(context, sourceType);
			}

			return false;
		}
	}

	/// <summary>
	/// Class EntityDiscriminator
	/// </summary>
	[DataContract]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class EntityDiscriminator : NotifiedPropertyObjectBase, IModelAccessor
	{
		/// <summary>
		/// Default initializer
		/// </summary>
		/// <param name="owner">Owner</param>
		public EntityDiscriminator(EntityClass owner)
		{
			// Each discriminator creates its own column with discriminator usage and makes itself
			// that column's owner. Type starts as Int32, which matches the DefaultValue attribute,
			// so the grid treats the initial value as the default.
			this.ownerRef = owner;
			this.columnRef = new EntityColumn(EntityColumnUsage.Discriminator);
			this.columnRef.Owner = this;
			this.type = EntityDataType.Int32;
		}

		/// <summary>
		/// Owner
		/// </summary>
		[Browsable(false)]
		public EntityClass Owner
		{
			get { return ownerRef; }
		}

		/// <summary>
		/// Column
		/// </summary>
		[Editor(typeof(ColumnEditor), typeof(UITypeEditor))]
		[MergableProperty(false)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DisplayName("Column")]
		[Description("The discriminator column.")]
		[Category("General")]
		public EntityColumn Column
		{
			get { return columnRef; }
		}

		/// <summary>
		/// Discriminator type
		/// </summary>
		[Category("General")]
		[Description("Type of the discriminator column.")]
		[TypeConverter(typeof(EntityDataTypeConverter))]
		[DefaultValue(EntityDataType.Int32)]
		[DisplayName("Type")]
		public EntityDataType Type
		{
			get { return type; }
			set
			{
				// Only a real change notifies. SendPropertyChanging and SendPropertyChanged
				// surround the assignment, so listeners are told before the old value is replaced
				// and again after the new value is in place.
				if (value != type)
				{
					SendPropertyChanging("Type");
					type = value;
					SendPropertyChanged("Type");
				}
			}
		}

		/// <summary>
		/// Object state description
		/// </summary>
		/// <returns>Object name</returns>
		public override string ToString()
		{
			// Returns the column's text, so the expandable entry in the property grid shows the
			// column rather than the type name.
			return columnRef.ToString();
		}

		/// <summary>
		/// model.
		/// </summary>
		public ContextModel Model
		{
			get
			{
				// A discriminator without an owner has no model and returns null instead of
				// throwing.
				if (Owner != null)
					return Owner.Model;
				return null;
			}
		}

		#region data
		/// <summary>
		/// Owner
		/// </summary>
		[DataMember]
		private EntityClass ownerRef;
		/// <summary>
		/// Column
		/// </summary>
		[DataMember]
		private EntityColumn columnRef;
		/// <summary>
		/// Discriminator type
		/// </summary>
		[DataMember]
		private EntityDataType type;
		#endregion data
	}
}
