/*
 * Describes a named custom type for NHibernate mappings, holding a short name, a full type name
 * and a collection of default parameter values, all raising change notifications. The name is
 * checked against the TypeDefs of the owning model, so a type def stays unique by name only while
 * its Model is set. The field values and the validity flag are serialized by data contract; the
 * owner model and the validator are not, so the validator is rebuilt after deserialization.
 */
namespace EntityDeveloper.NHibernate
{
	using System;
	using System.Linq;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing.Design;
	using System.Collections.ObjectModel;
	using System.Runtime.Serialization;
	using Devart.ObjectModel;
	using EntityDeveloper.Common;

	/// <summary>Represents custom type used in NHibernate mappings.</summary>
	[DataContract(IsReference = true), KnownType(typeof(HibernateTypeDefParameterValue)), KnownType(typeof(Devart.ObjectModel.ObservableCollection<HibernateTypeDefParameterValue>))]
	public class HibernateTypeDef : NotifiedPropertyObjectBase, IValidable, IModelAccessor
	{
		/// <exclude />
		[DataMember]
		private string name;
		/// <exclude />
		[DataMember]
		private string fullTypeName;
		/// <exclude />
		[DataMember]
		private Collection<HibernateTypeDefParameterValue> defaultParameterValues;
		/// <exclude />
		[DataMember]
		private bool isValid = true;
		/// <exclude />
		private Validator validator;
		/// <exclude />
		private HibernateContextModel ownerModel;

		#region Serialization

		/// <exclude />
		public HibernateTypeDef(HibernateContextModel model)
		{
			// Model is assigned before any Name is set, so later renames can be checked for
			// duplicates in the model's TypeDefs.
			Model = model;
			// The collection is exposed only through a getter, so callers change its contents but
			// never replace it.
			defaultParameterValues = new Devart.ObjectModel.ObservableCollection<HibernateTypeDefParameterValue>();
			this.validator = this.InitValidator();
		}

		/// <exclude />
		[OnDeserialized]
		private void SetValuesOnDeserialized(StreamingContext context)
		{
			// Deserialization does not run the constructor, so without this the validator would
			// stay null.
			this.validator = this.InitValidator();
		}
		#endregion Serialization

		#region IValidable Members

		/// <exclude />
		private Validator InitValidator()
		{
			return new NoOpValidator(this);
		}

		private void VerifyName(string value)
		{
			// Both null and "" are rejected before any change notification is raised.
			if (string.IsNullOrEmpty(value))
				throw new EDApplicationException(string.Format("The value of the property '{0}' cannot be empty.", "Name"));
			// Comparison is case-sensitive: with "Money" already present, "Money" throws but
			// "money" passes; with no Model, any non-empty name is accepted.
			if (Model != null && Model.TypeDefs.Any(_ => _.Name == value))
				throw new EDApplicationException(string.Format("An item named '{0}' already exists. Please choose a different name.", value));
		}

		/// <exclude />
		[MergableProperty(false)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Browsable(true)]
		[Category("General")]
		[Description("The short name of the type.")]
		[DisplayName("Name")]
		public string Name
		{
			get { return name; }
			set
			{
				// Returning early here also keeps an unchanged name from failing the duplicate
				// check against itself.
				if (name == value) return;

				this.VerifyName(value);

				// Changing fires before the write and Changed after; a name rejected by VerifyName
				// raises neither.
				SendPropertyChanging("Name");
				name = value;
				SendPropertyChanged("Name");
			}
		}

		/// <exclude />
		[DisplayName("Full Type Name")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
		[Browsable(true)]
		[Description("The fully qualified name of the type.")]
		[Category("General")]
		public string FullTypeName
		{
			get { return fullTypeName; }
			set
			{
				// No check is made, so any value, including null, is stored; GetNullableType in
				// HibernateModelDescriptor substitutes this value for a matching Name and cuts it
				// at the first comma.
				if (fullTypeName == value) return;

				SendPropertyChanging("FullTypeName");
				fullTypeName = value;
				SendPropertyChanged("FullTypeName");
			}
		}

		/// <exclude />
		[Category("General")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("Default parameter values if the type is parameterized.")]
		[DisplayName("Default Parameter Values")]
		[Editor(typeof(DefaultParameterValuesEditor), typeof(UITypeEditor))]
		[MergableProperty(false)]
		[Browsable(true)]
		public Collection<HibernateTypeDefParameterValue> DefaultParameterValues
		{
			get { return defaultParameterValues; }
		}

		[Browsable(false)]
		public HibernateContextModel Model
		{
			get { return this.ownerModel; }
			set { this.ownerModel = value; }
		}

		/// <exclude />
		[Browsable(false)]
		public bool IsValid
		{
			get { return this.isValid; }
			// Only IValidable.SetIsValid changes this; it starts as true.
			private set
			{
				if (this.isValid == value) return;

				SendPropertyChanging("IsValid");
				this.isValid = value;
				SendPropertyChanged("IsValid");
			}
		}

		/// <exclude />
		Validator IValidable.Validator
		{
			get { return this.validator; }
		}

		/// <exclude />
		void IValidable.SetIsValid(bool value)
		{
			IsValid = value;
		}
		#endregion IValidable Members

		/// <summary>Returns a string that represents the current object.</summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString()
		{
			// Returns null until a name is assigned.
			return name;
		}

		ContextModel IModelAccessor.Model
		{
			get { return Model; }
		}
	}
}
