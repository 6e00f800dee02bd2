/*
 * Holds a Data Access class's discriminator: a column created for discriminator use, plus its data
 * type, with change notifications on the type and the owner's model exposed through
 * IModelAccessor. AssociationConverter lets an association accept string input only when both of
 * its ends have Many multiplicity.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Data.SqlTypes;
using System.Runtime.Serialization;
using EntityDeveloper.DataAccess.Dialogs.PropertyEditors;

namespace EntityDeveloper.DataAccess
{
	internal class AssociationConverter : StringConverter
	{
		#region Can Convert

		public AssociationConverter()
		{
		}

		/// <summary>
		/// A null context, or an association with a single-valued end, refuses every conversion;
		/// context.Instance is assumed to be an Association.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (context != null)
			{
				Association association = (Association)context.Instance;

				if (association.Parent.Multiplicity == Multiplicity.Many && association.Child.Multiplicity == Multiplicity.Many)
					return base.CanConvertFrom(context, sourceType);
			}
			return false;
		}

		#endregion
	}

	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DataContract]
	public class DataAccessDiscriminator : NotifiedPropertyObjectBase, IModelAccessor
	{
		[DataMemberAttribute]
		private DataAccessClass owner;
		[DataMemberAttribute]
		private DataAccessColumn column;
		[DataMemberAttribute]
		private DataAccessType type;

		#region .ctor

		/// <summary>
		/// The column is created here and owned by this discriminator. Type starts as Int32, which
		/// matches its DefaultValue attribute, so the property grid treats it as the default.
		/// </summary>
		public DataAccessDiscriminator(DataAccessClass owner)
		{
			this.owner = owner;

			this.column = new DataAccessColumn(DataAccessColumnUsage.Discriminator);
			this.column.Owner = this;
			this.type = DataAccessType.Int32;
		}

		#endregion

		#region Properties

		[Browsable(false)]
		public DataAccessClass Owner
		{
			get { return owner; }
		}

		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("General")]
		[Editor(typeof(DataAccessColumnEditor), typeof(UITypeEditor))]
		[DisplayName("Column")]
		[Description("The discriminator column.")]
		[MergableProperty(false)]
		public DataAccessColumn Column
		{
			get { return column; }
		}

		[Category("General")]
		[DefaultValue(DataAccessType.Int32)]
		[TypeConverter(typeof(DataAccessTypeConverter2))]
		[Description("Type of the discriminator column.")]
		[DisplayName("Type")]
		public new DataAccessType Type
		{
			get { return type; }
			set
			{
				// Setting the same value raises no events; otherwise Changing fires before the
				// assignment and Changed fires after it.
				if (value != type)
				{
					SendPropertyChanging("Type");
					type = value;
					SendPropertyChanged("Type");
				}
			}
		}

		#endregion

		#region Methods 

		public override string ToString()
		{
			// The shown text is the column's own text.
			return column.ToString();
		}

		#endregion

		#region IModelAccessor Members

		public ContextModel Model
		{
			get
			{
				// Null when there is no owner.
				if (Owner != null)
					return Owner.Model;
				return null;
			}
		}

		#endregion

	}
}
