/*
 * Describes one filter parameter as a name and a type string, with a back reference to its owning
 * filter definition. The name setter uses that reference to keep parameter names unique within the
 * owner's Parameters list.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;


namespace EntityDeveloper.NHibernate
{
	[DataContract]
	public class HibernateFilterDefParameter : NotifiedPropertyObjectBase
	{
		[DataMember]
		private string name;

		[DataMember]
		private string type;

		/// <summary>
		/// Serialized through the Parent property's DataMember rather than through this field.
		/// </summary>
		HibernateFilterDef parent;

		public HibernateFilterDefParameter(HibernateFilterDef parent)
		{
			Parent = parent;
		}

		[DisplayName("Name")]
		[Category("General")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[MergableProperty(false)]
		[Browsable(true)]
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				// Reassigning the current name skips the check, which would otherwise match this
				// parameter in its owner's list and throw.
				if (name != value)
				{
					CheckUniqueness(value);

					SendPropertyChanging("Name");
					name = value;
					SendPropertyChanged("Name");
				}
			}
		}

		[DisplayName("Type")]
		[Category("General")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[MergableProperty(false)]
		[Browsable(true)]
		public string Type
		{
			get
			{
				return type;
			}
			set
			{
				if (type != value)
				{
					SendPropertyChanging("Type");
					type = value;
					SendPropertyChanged("Type");
				}
			}
		}

		/// <summary>
		/// Throws for a null or empty name and, when Parent is set, for any name already found
		/// (case-sensitive) in Parent.Parameters; it does not require this object to be in that
		/// list.
		/// </summary>
		void CheckUniqueness(string value)
		{
			if (string.IsNullOrEmpty(value))
				throw new EDApplicationException(string.Format("The value of the property '{0}' cannot be empty.", "Name"));

			if (Parent != null && Parent.Parameters.Any((x) => x.Name == value))
				throw new EDApplicationException(string.Format("An item named '{0}' already exists. Please choose a different name.", value));
		}

		[Browsable(false)]
		[DataMember]
		public HibernateFilterDef Parent
		{
			get { return parent; }
			// Private, so the owner is fixed by the constructor or by deserialization.
			private set { parent = value; }
		}

		public override string ToString()
		{
			return name;
		}
	}
}
