/*
 * Holds one named filter definition in a Hibernate context model: a name, a condition text and a
 * list of parameters. These are stored as data contract members and shown in a property grid. A
 * rename first passes a check against the model's other filters, and only then are the change
 * notifications sent. An empty or clashing name therefore throws, keeps the old name and raises no
 * events.
 */
using System.Linq;
using Devart.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;

namespace EntityDeveloper.NHibernate
{
	/// <summary>
	/// IsReference keeps shared references as single objects in the serialized graph, so parameters
	/// whose Parent points back here do not duplicate this definition.
	/// </summary>
	[DataContract(IsReference = true)]
	[KnownType(typeof(Devart.ObjectModel.ObservableCollection<HibernateFilterDefParameter>))]
	[KnownType(typeof(HibernateFilterDefParameter))]
	public class HibernateFilterDef : NotifiedPropertyObjectBase
	{
		[DataMember]
		private string name;

		[DataMember]
		private string condition;

		[DataMember]
		private Collection<HibernateFilterDefParameter> parameters;

		/// <summary>
		/// Not a data member, so after deserialization this stays null until assigned, and the
		/// uniqueness check then skips the clash test.
		/// </summary>
		private HibernateContextModel model;

		public HibernateFilterDef(HibernateContextModel model)
		{
			Model = model;
			// The concrete collection type matches the KnownType declared on the class, which the
			// serializer needs to handle the Collection-typed field.
			parameters = new Devart.ObjectModel.ObservableCollection<HibernateFilterDefParameter>();
		}

		/// <summary>
		/// Throws for a null or empty name, or when any filter in Model.Filters already has the
		/// same name; string == is ordinal and case-sensitive, so "F1" and "f1" can coexist.
		/// </summary>
		void CheckUniqueness(string value)
		{
			if (string.IsNullOrEmpty(value))
				throw new EDApplicationException(string.Format("The value of the property '{0}' cannot be empty.", "Name"));

			if (Model != null && Model.Filters.Any((x) => x.Name == value))
				throw new EDApplicationException(string.Format("An item named '{0}' already exists. Please choose a different name.", value));
		}

		[DisplayName("Name")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("General")]
		[MergableProperty(false)]
		[Browsable(true)]
		public string Name
		{
			get { return name; }
			set
			{
				// Setting the current name again skips the check, which would otherwise find this
				// very filter in Model.Filters and throw.
				if (name != value)
				{
					CheckUniqueness(value);

					SendPropertyChanging("Name");
					name = value;
					SendPropertyChanged("Name");
				}
			}
		}

		[DisplayName("Condition")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Browsable(true)]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("General")]
		[MergableProperty(false)]
		public string Condition
		{
			get { return condition; }
			set
			{
				if (condition != value)
				{
					SendPropertyChanging("Condition");
					condition = value;
					SendPropertyChanged("Condition");
				}
			}
		}

		[Description("Parameters of the filter.")]
		[Browsable(true)]
		[DisplayName("Parameters")]
		[Editor(typeof(HibernateFilterDefParameterCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("General")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[MergableProperty(false)]
		public Collection<HibernateFilterDefParameter> Parameters
		{
			// No setter; callers add and remove parameters through the returned collection itself.
			get { return parameters; }
		}

		[Browsable(false)]
		public HibernateContextModel Model
		{
			get { return model; }
			set { model = value; }
		}

		public override string ToString()
		{
			return name;
		}
	}
}
