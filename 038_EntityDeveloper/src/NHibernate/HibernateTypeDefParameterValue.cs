/*
 * A named string value belonging to a type definition, with change notifications around each edit.
 * Name changes are checked for emptiness and for duplicates among the parent's
 * DefaultParameterValues before anything is announced or stored. A rejected name raises
 * EDApplicationException and leaves the old name in place.
 */
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace EntityDeveloper.NHibernate
{
	[DataContract]
	public class HibernateTypeDefParameterValue : NotifiedPropertyObjectBase
	{
		#region Properties
		[DataMember]
		private string name;
		[MergableProperty(false)]
		[DisplayName("Name")]
		[Category("General")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				// Assigning the current name again skips CheckName, so an item never clashes with
				// itself.
				if(name != value)
				{
					CheckName(value);
					SendPropertyChanging("Name");
					name = value;
					SendPropertyChanged("Name");
				}
			}
		}
		
		[DataMember]
		private string value;
		[Category("General")]
		[Browsable(true)]
		[MergableProperty(false)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DisplayName("Value")]
		public string Value
		{
			get
			{
				return value;
			}
			set
			{
				// Value has no validation; null and empty strings are accepted.
				if(this.value != value)
				{
					SendPropertyChanging("Value");
					this.value = value;
					SendPropertyChanged("Value");
				}
			}
		}

		#endregion

		private void CheckName(string value)
		{
			if(string.IsNullOrEmpty(value))
			{
				throw new EDApplicationException(string.Format("The value of the property '{0}' cannot be empty.", "Name"));
			}

			// The duplicate check needs a parent; without one only emptiness is enforced.
			if(Parent != null && Parent.DefaultParameterValues.Any(p => p.Name == value))
			{
				throw new EDApplicationException(string.Format("An item named '{0}' already exists. Please choose a different name.", value));
			}
		}

		private HibernateTypeDef parent;
		[DataMember]
		[Browsable(false)]
		public HibernateTypeDef Parent
		{
			get
			{
				return parent;
			}
			private set
			{
				parent = value;
			}
		}

		public HibernateTypeDefParameterValue(HibernateTypeDef parent)
		{
			Parent = parent;
		}

		public override string ToString()
		{
			return name;
		}
	}
}
