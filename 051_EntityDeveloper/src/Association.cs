/*
 * Models an association between a parent class and a child class. Each side is a RelationProperty
 * that lists the properties being matched. CheckAssociation validates an association either by
 * throwing on the first problem or by collecting every message, while GetWarnings and IsGenerate
 * report whether both classes have primary keys. Name is filled in lazily from the two class names
 * and made unique against the other associations of the attached ContextModel. ChildParentMatch
 * pairs child and parent properties by position and relies on the equal counts and distinct
 * properties that CheckAssociation verifies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace EntityDeveloper
{
    /// <summary>
    /// Represents a database association between two Class elements
    /// </summary>
    public class Association: ModelObjectBase
    {
        private Cardinality cardinality;
        private bool unique;
        private RelationProperty parent;
        private RelationProperty child;
        /// <summary>
        /// Backing field for Name. The exact empty string means no name has been set yet, and the
        /// getter replaces it with a generated one.
        /// </summary>
        private string name;
        /// <summary>
        /// Source of the association list used by IsUniqueName. While it is null, every candidate
        /// name counts as unique.
        /// </summary>
        private ContextModel contextModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="Association"/> class.
        /// </summary>
        public Association(): base()
        {
            
            this.cardinality = Cardinality.OneToMany;
            this.name = string.Empty;
            this.unique = false;

            // Both sides are created here and never replaced, since Parent and Child have no
            // setter, so callers can use them without null checks.
            parent = new RelationProperty(this);
            child = new RelationProperty(this);
        }

        /// <summary>
        /// Check the validity of given association.
        /// </summary>
        /// <param name="association">The association.</param>
        /// <param name="throwException">if if set to <c>true</c> [throw exception] if not valid.</param>
        public static List<string> CheckAssociation(Association association, bool throwException, bool checkPropertiesType)
        {
            // Every check below follows the same pattern. With throwException set, the first
            // failing check throws InvalidOperationException and the later checks never run;
            // otherwise each failure appends its message and all checks run.
            List<string> warnings = new List<string>();
            
            // Reading association.Name for a message can start name generation in the Name getter,
            // so validation may store a generated name as a side effect.
            if (association.Parent.RelationClass == null)
            {
                if (throwException)
                {
                    throw new InvalidOperationException("Invalid association '" + association.Name + "'. A parent class must be specified.");
                }
                else
                {
                    warnings.Add("Invalid association '" + association.Name + "'. A parent class must be specified.");
                }
            }
            if (association.Child.RelationClass == null)
            {
                if (throwException)
                {
                    throw new InvalidOperationException("Invalid association '" + association.Name + "'. A child class must be specified.");
                }
                else
                {
                    warnings.Add("Invalid association '" + association.Name + "'. A child class must be specified.");
                }
            }

            if (association.Parent.Properties.Count == 0)
            {
                if (throwException)
                {
                    throw new InvalidOperationException("Invalid association '" + association.Name + "'. At least one Parent property must be specified.");
                }
                else
                {
                    warnings.Add("Invalid association '" + association.Name + "'. At least one Parent property must be specified.");
                }
            }
            if (association.Child.Properties.Count == 0)
            {
                if (throwException)
                {
                    throw new InvalidOperationException("Invalid association '" + association.Name + "'. At least one Child property must be specified.");
                }
                else
                { 
                    warnings.Add("Invalid association '" + association.Name + "'. At least one Child property must be specified.");
                }
            }

            // Counts are compared even when one side is empty, so an association with no parent
            // properties and two child properties reports both the empty-side message and this
            // one.
            if (association.Parent.Properties.Count != association.Child.Properties.Count)
            {
                if (throwException)
                {
                    throw new InvalidOperationException("Invalid association '" + association.Name + "'. The number of Child properties must be same as number of Parent properties.");
                }
                else
                {
                    warnings.Add("Invalid association '" + association.Name + "'. The number of Child properties must be same as number of Parent properties.");
                }

            }

            // The name is checked after the messages above have already read it, so a name
            // generated during those reads is the one tested here.
            if (!NamesValidator.IsValidIdentifier(association.Name))
            {
                if (throwException)
                {
                    throw new InvalidOperationException(string.Format("Invalid association name '{0}'.", association.Name));
                }
                else
                {
                    warnings.Add(string.Format("Invalid association name '{0}'.", association.Name));
                }
            }

            // Fails only when neither side is marked for generation; one generated side is enough.
            if (!association.Child.Generate && !association.Parent.Generate)
            {
                if (throwException)
                {
                    throw new InvalidOperationException("Invalid association '" + association.Name + "'. The Generate property not specified.");
                }
                else
                {
                    warnings.Add("Invalid association '" + association.Name + "'. The Generate property not specified.");
                }
            }

            // Pairwise scan with j starting after i, so each pair is compared once with ==. A
            // property listed three times matches on three pairs and yields three messages.
            for (int i = 0; i < association.Parent.Properties.Count; i++)
            {
                for (int j = i+1; j < association.Parent.Properties.Count; j++)
                {
                    if (association.Parent.Properties[j] == association.Parent.Properties[i])
                    {
                        if (throwException)
                        {
                            throw new InvalidOperationException("Invalid association '" + association.Name + "'. The some property is listed more than once: '" + association.Parent.Properties[i].Name + "'");
                        }
                        else
                        {
                            warnings.Add("Invalid association '" + association.Name + "'. The some property is listed more than once: '" + association.Parent.Properties[i].Name + "'");
                        }
                    }
                }
            }
            for (int i = 0; i < association.Child.Properties.Count; i++)
            {
                for (int j = i+1; j < association.Child.Properties.Count; j++)
                {
                    if (association.Child.Properties[j] == association.Child.Properties[i])
                    {
                        if (throwException)
                        {
                            throw new InvalidOperationException("Invalid association '" + association.Name + "'. The some property is listed more than once: '" + association.Child.Properties[i].Name + "'");
                        }
                        else
                        {
                            warnings.Add("Invalid association '" + association.Name + "'. The some property is listed more than once: '" + association.Child.Properties[i].Name + "'");
                        }

                    }
                }
            }

            // Types are compared position by position, so the first parent property must match the
            // first child property, and so on. The loop stops at the shorter list, leaving extra
            // properties on one side to the count check above.
            if (checkPropertiesType)
            {
                for (int i = 0; i < association.Child.Properties.Count && i < association.Parent.Properties.Count; i++)
                {
                    if (association.Child.Properties[i].Type != association.Parent.Properties[i].Type)
                    {
                        if (throwException)
                        {
                            throw new InvalidOperationException("Invalid association '" + association.Name + "'. Properties do not have matching types: '" + association.Parent.Properties[i].Name + "', '" + association.Child.Properties[i].Name + "'");
                        }
                        else
                        {
                            warnings.Add("Invalid association '" + association.Name + "'. Properties do not have matching types: '" + association.Parent.Properties[i].Name + "', '" + association.Child.Properties[i].Name + "'");
                        }
                    }
                }
            }

            return warnings;
        }

        /// <summary>
        /// Same as the full check with the property type comparison switched on.
        /// </summary>
        public static List<string> CheckAssociation(Association association, bool throwException)
        {
            return CheckAssociation(association, throwException, true);
        }

        /// <summary>
        /// Unlike CheckAssociation, this never throws. A side whose class is not set is skipped,
        /// and each side whose class lacks a primary key adds one message.
        /// </summary>
        public List<string> GetWarnings()
        {
            
            List<string> warnings = new List<string>();
            
            if ((Parent.RelationClass != null) && (!Parent.RelationClass.IsContainPrimaryKey))
            {
                warnings.Add(string.Format("The Type element '{0}' contains the Association element '{1}' but does not have a primary key.  No code will be generated for the association.", Parent.RelationClass.Name, this.Name));
            }

            if ((Child.RelationClass != null) && (!Child.RelationClass.IsContainPrimaryKey))
            {
                warnings.Add(string.Format("The Type element '{0}' contains the Association element '{1}' but does not have a primary key.  No code will be generated for the association.", Child.RelationClass.Name, this.Name));
            }
            
            return warnings;
        }

        /// <summary>
        /// The Name property indentifies the association. 
        /// </summary>
        /// <value>String that identifies the Association element.</value>
        [Browsable(false)]
        public override string Name
        {
            get 
            {
                // Only the exact empty string triggers generation. The result is stored, so
                // renaming either class later does not change a name that was already generated.
                if (name == string.Empty)
                {
                    // With either class missing no name can be built, so the empty string is
                    // returned and generation waits for a later read.
                    if ((Parent.RelationClass != null) && (Child.RelationClass != null))
                    {
                        name = GenerateUniqueName(Parent.RelationClass.Name + "_" + Child.RelationClass.Name);
                    }
                }

                return name;
            }

            set
            {
                name = value;
            }

        }

        /// <summary>
        /// Compares against the raw name field of the other associations rather than their Name
        /// property, so the check cannot start name generation on them. Associations with no stored
        /// name are ignored.
        /// </summary>
        private bool IsUniqueName(string name)
        {
            if (ContextModel != null)
            {
                foreach (Association association in ContextModel.Associations)
                {
                    if (association != this)
                    {
                        if (!string.IsNullOrEmpty(association.name))
                        {
                            if (association.name == name)
                                return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Tries the base name first, then appends 1, 2, 3 and so on until no other association
        /// uses it. For example, with Order_Line and Order_Line1 already taken, the result is
        /// Order_Line2.
        /// </summary>
        private string GenerateUniqueName(string name)
        {
            string result = name;
            int suffix = 1;

            while (!IsUniqueName(result))
            {
                result = name + suffix++;
            }

            return result;
        }

        /// <summary>
        /// The Cardinality property controls whether an association is 1:1 or 1:n. 
        /// </summary>
        /// <value>Cardinality enumeration value for the Association element.</value>
        [DefaultValue(Cardinality.OneToMany)]
        [Category("Association")]
        [Description("Controls whether an association is One or Many.")]
        [DisplayName("Cardinality")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public Cardinality Cardinality
        {
            get { return cardinality; }
            set 
            {
                // Notifications fire only on a real change: the changing event before the field
                // update and the changed event after it.
                if (cardinality != value)
                {
                    SendPropertyChanging("Cardinality");
                    cardinality = value;
                    SendPropertyChanged("Cardinality");
                }
            }
        }

		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(false)]
        [Browsable(false)]
        public bool Unique
        {
            get { return unique; }
            set
            {
                // Same notification pattern as Cardinality: nothing is raised when the value is
                // unchanged.
                if (unique != value)
                {
                    SendPropertyChanging("Unique");
                    unique = value;
                    SendPropertyChanged("Unique");
                }
            }
        }

        /// <summary>
        /// Gets the parent property.
        /// </summary>
        /// <value>The parent relation property.</value>
        [MergableProperty(false)]
        [DisplayName("Parent Property")]
        [Description("The property on the child class that references the associated parent class.")]
        [Category("Association")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public RelationProperty Parent
        {
            get
            {
                return parent;
            }
        }

        /// <summary>
        /// Gets the child property.
        /// </summary>
        /// <value>The child relation property.</value>
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Association")]
        [Browsable(true)]
        [Description("The property on the parent that is a collection or reference to child records on the foreign key side of the association.")]
        [MergableProperty(false)]
        [DisplayName("Child Property")]
        public RelationProperty Child
        {
            get
            {
                return child;
            }
        }

        /// <summary>
        /// Gets or sets the ContextModel.
        /// </summary>
        /// <value>The ContextModel.</value>
        [Browsable(false)]
        internal ContextModel ContextModel
        {
            get { return contextModel; }
            set { contextModel = value; }
        }

        [Browsable(false)]
        public bool IsGenerate
        {
            get
            {
                // True only when both classes are set and both contain a primary key; whenever it
                // is true, GetWarnings returns an empty list.
                if (Parent.RelationClass != null && Child.RelationClass != null)
                {
                    if (Parent.RelationClass.IsContainPrimaryKey && Child.RelationClass.IsContainPrimaryKey)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        [Browsable(false)]
        public Dictionary<Property, Property> ChildParentMatch
        {
            get
            {
                // Pairs properties by index with the parent count as the bound, so it needs the
                // rules CheckAssociation enforces. A shorter child list runs the index past its
                // end, and a child property repeated as a key makes Dictionary.Add throw.
                int count = parent.Properties.Count;
                Dictionary<Property, Property> dictionary = new Dictionary<Property, Property>(count);
                for (int i = 0; i < count; i++)
                {
                    // Each child property maps to the parent property at the same position; for
                    // example, child [OrderId] with parent [Id] gives the single entry OrderId to
                    // Id.
                    dictionary.Add(child.Properties[i], parent.Properties[i]);
                }

                return dictionary;
            }
        }

    }
}
