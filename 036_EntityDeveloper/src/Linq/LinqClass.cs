/*
 * Extends the shared class model for LINQ to SQL. A class records the name of its database object,
 * a view flag and an XML id. Its insert, update and delete method mappings are exposed typed as
 * LinqClassMethodMapping. The factory overrides make the base build LINQ validators and method
 * mappings, and the typed getters cast back to those. The inheritance helpers scan the model's
 * inheritances to find the base inheritance, direct and transitive children, and the discriminator
 * properties this class owns. Removing a property also strips it from each mapping that has a
 * method.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;

namespace EntityDeveloper.Linq
{
	[DataContract(IsReference = true)]
	public class LinqClass : Class
	{
		#region Ctor
		/// <summary>
		/// Source starts as an empty string rather than null, which equals its DefaultValue of "",
		/// so a property grid treats a new class's source as unchanged.
		/// </summary>
		public LinqClass()
		{
      this.source = "";
		}
		#endregion

		#region Fields
		/// <summary>
		/// Only source is marked as a data member; isView and xmlID are left out by the data
		/// contract serializer.
		/// </summary>
		[DataMember]
		private string source;
    private bool isView;
    private string xmlID = string.Empty;
		#endregion

        #region Public overrides
        protected override Validator CreateValidator()
        {
            return new LinqValidator(this);
        }

        protected override ClassMethodMapping CreateClassMethodMapping(ClassMethodMappingBehavior behavior)
        {
            return new LinqClassMethodMapping(this, behavior);
        }

        /// <summary>
        /// When the base refuses the removal, this returns false and leaves the mappings alone.
        /// Otherwise, if the class belongs to a context model, each mapping with a method drops
        /// argument entries and the return binding that point at the removed property.
        /// </summary>
        public override bool RemoveProperty(Property property)
        {
            if (!base.RemoveProperty(property))
                return false;
            if (contextModel != null)
                foreach (LinqClassMethodMapping mapping in MethodMappings)
                {
                    if (mapping.Method != null)
                        mapping.RemoveProperty((LinqProperty)property);
                }
            return true;
        }
        #endregion


	    #region Public properties

		[DisplayName("Source")]
		[MergableProperty(false)]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("General")]
		[DefaultValue("")]
		[Description("Name of the database object.")]
		public string Source
		{
			get { return source;  }
			// SendPropertyChanging and SendPropertyChanged run only on a real change, in that
			// order around the assignment.
			set
			{
				if (source != value)
				{
					SendPropertyChanging("Source");
					source = value;
					SendPropertyChanged("Source");
				}
			}
		}

        [DisplayName("Insert")]
        [MergableProperty(false)]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Stored Procedure Mapping")]
        [Editor(typeof(ClassBehaviorEditor), typeof(UITypeEditor))]
        [Description("Method to use for inserting records.")]
        public new LinqClassMethodMapping InsertMethodMapping
        {
            // The cast relies on the base mapping having been built by CreateClassMethodMapping
            // above; the Update and Delete getters rely on the same.
            get
            {
                return (LinqClassMethodMapping)base.InsertMethodMapping;
            }
        }

        [DisplayName("Update")]
        [MergableProperty(false)]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Stored Procedure Mapping")]
        [Editor(typeof(ClassBehaviorEditor), typeof(UITypeEditor))]
        [Description("Method to use for updating records.")]
        public new LinqClassMethodMapping UpdateMethodMapping
        {
            get
            {
                return (LinqClassMethodMapping)base.UpdateMethodMapping;
            }
        }

        [DisplayName("Delete")]
        [MergableProperty(false)]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Stored Procedure Mapping")]
        [Editor(typeof(ClassBehaviorEditor), typeof(UITypeEditor))]
        [Description("Method to use for deleting records.")]
        public new LinqClassMethodMapping DeleteMethodMapping
        {
            get
            {
                return (LinqClassMethodMapping)base.DeleteMethodMapping;
            }
        }
	    #endregion

		#region Properties

		[Browsable(false)]
		public LinqInheritance FirstDerivedInheritance
		{
			get
			{
				// Returns null when there are no derived inheritances, and also when the first one
				// is not a LinqInheritance, because of the as cast.
				if (DerivedInheritances.Count == 0)
                    return null;
				return DerivedInheritances[0] as LinqInheritance;
			}
		}
        [Browsable(false)]
        internal System.Collections.ObjectModel.Collection<LinqProperty> InheritancesDiscriminatorProperties
        {
            get
            {
                // A new collection is built on every read, so adding to the result does not change
                // the model.
                System.Collections.ObjectModel.Collection<LinqProperty> discriminators = new Devart.ObjectModel.ObservableCollection<LinqProperty>();
                if (Model != null)
                {
                    foreach (LinqInheritance inheritance in Model.Inheritances)
                    {
                        // The test only checks where the discriminator property lives, not which
                        // class is the base, so every model inheritance whose discriminator sits
                        // on this class is included.
                        if (inheritance.DiscriminatorProperty.ParentClass == this)
                            discriminators.Add(inheritance.DiscriminatorProperty);
                    }
                }
                return discriminators;
            }
        }
        [Browsable(false)]
        internal bool IsView
        {
            get { return isView; }
            set { isView = value; }
        }
        [Browsable(false)]
        internal string XmlID
        {
            get { return xmlID; }
            set { xmlID = value; }
        }
        [Browsable(false)]
        public LinqInheritance BaseInheritance
        {
            get
            {
                if (Model != null)
                {
                    // Only the first inheritance whose derived class is this one counts. The
                    // result is null when there is no model or no such inheritance.
                    foreach (Inheritance parentInheritance in Model.Inheritances)
                    {
                        if (parentInheritance.DerivedClass == this)
                            return parentInheritance as LinqInheritance;
                    }
                }
                return null;
            }
        }
        [Browsable(false)]
        public List<LinqInheritance> ChildInheritances
        {
            get
            {
                List<LinqInheritance> list = new List<LinqInheritance>();
                foreach (LinqInheritance inh in DerivedInheritances)
                {
                    list.Add(inh);
                }
                // Direct children come first, then each child's whole subtree in turn. For A with
                // children B and C, where B has child D, the first loop adds A->B and A->C, and
                // the second appends B->D from B, giving A->B, A->C, B->D.
                foreach (LinqInheritance inh in DerivedInheritances)
                {
                    list.AddRange(((LinqClass)inh.DerivedClass).ChildInheritances);
                }
                return list;
            }
        }
		#endregion
	}
}
