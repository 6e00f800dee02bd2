
/*
 * Works out which refactoring actions apply to a set of selected model classes, gathers the data
 * each action needs and then runs the one chosen. The constructor takes the model, descriptor and
 * action provider from the first selected class. IsExecutionAllowed calls DetectAvailableOptions,
 * which starts from every action, masks out what the descriptor or the selection rules out, and
 * then runs a detector for each remaining action. Each detector that succeeds fills a property
 * (ExtractedProperties, ComplexTypes, TptConvertibleAssociations, NewTpcBaseClass). Finish later
 * reads the chosen Action and passes the matching data to the action provider, so detection must
 * run before Finish.
 */
namespace EntityDeveloper
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Holds the selection and every result that the pages and Finish share.
    /// </summary>
    internal class TransformWizard : Wizard
    {

        #region Fields 

        /// <summary>
        /// Set by CreateForm. Finish closes it through WizardForm, so Finish needs the form to have
        /// been created first.
        /// </summary>
        private WizardForm form;

        #endregion Fields 

        #region Constructors 

        /// <summary>
        /// Uses the only mode that AddPages and WizardName accept.
        /// </summary>
        public TransformWizard(List<BaseClass> classes) 
            : this(classes, TransformWizardMode.TransformEntities)
        {
        }

        public TransformWizard(List<BaseClass> classes, TransformWizardMode wizardMode)
        {
            if (classes == null)
                throw new ArgumentNullException("entities");

            WizardMode = wizardMode;
            Classes = classes;
            // An empty list makes First throw InvalidOperationException. The model is taken from
            // the first class, so all classes are treated as belonging to that one model.
            Model = Classes.First().Model;
            ModelDescriptor = Services.GetModelDescriptor(Model);
            ActionProvider = Services.GetActionProvider(Model);
        }

        #endregion Constructors 

        #region Methods 

        /// <summary>
        /// Only TransformEntities gets pages (start page, then properties page). Any other mode
        /// throws NotSupportedException.
        /// </summary>
        protected override void AddPages(IList pages)
        {
            switch (WizardMode)
            {
                case TransformWizardMode.TransformEntities:
                    pages.Add(new TransformWizardStartPage(this));
                    pages.Add(new TransformWizardPropertiesPage(this));
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        public override string OwnerCaption { get { return "Entity Developer"; } }

        /// <summary>
        /// Used in the form title. Any mode other than TransformEntities throws, as in AddPages.
        /// </summary>
        public string WizardName
        {
            get
            {
                switch (WizardMode)
                {
                    case TransformWizardMode.TransformEntities:
                        return "Model Refactoring Wizard";
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// The title becomes "Entity Developer: Model Refactoring Wizard".
        /// </summary>
        protected override WizardForm CreateForm()
        {
            form = new WizardForm(this) {ShowIcon = false, Text = String.Format("{0}: {1}", "Entity Developer", WizardName)};
            // With large fonts the minimum size grows from 515x470 to 675x597.
            if (StartupInfo.IsLargeFonts())
            {
                form.MinimumSize = new Size(675, 597);
            }
            else
            {
                form.MinimumSize = new Size(515, 470);
                // With normal fonts the form opens 10 pixels wider than its minimum, at 525.
                form.Width = form.MinimumSize.Width + 10;
            }
            return form;
        }

        internal WizardForm WizardForm { get { return form; } }

        public TransformWizardMode WizardMode { get; set; }
        public ContextModel Model { get; private set; }
        public ModelDescriptor ModelDescriptor { get; private set; }
        public ModelActionProvider ActionProvider { get; private set; }

        /// <summary>
        /// Bit set of the actions still possible after DetectAvailableOptions. It is compared with
        /// TransformAction.None when nothing applies.
        /// </summary>
        public TransformAction EnabledActions { get; set; }

        /// <summary>
        /// The action that Finish runs. Detection changes it only to reset it to None when nothing
        /// is enabled.
        /// </summary>
        public TransformAction Action { get; set; }

        public IList<BaseClass> Classes { get; set; }

        public string NewComplexTypeName { get; set; }

        /// <summary>
        /// Properties of the first selected class shared by all selected classes. Set by
        /// FindCommonExtractableProperties.
        /// </summary>
        public List<Property> ExtractedProperties { get; set; }

        /// <summary>
        /// Candidate complex types whose properties every selected class can supply. Set by
        /// FindExistingComplexTypes on every path.
        /// </summary>
        public IList<ComplexType> ComplexTypes { get; set; }

        /// <summary>
        /// Not filled by detection. Finish reads its Properties and passes it for UseComplexType.
        /// </summary>
        public ComplexType ExistingComplexType { get; set; }

        /// <summary>
        /// Convertible inheritances mapped to their associations. Set only when
        /// DetectTptInheritance succeeds.
        /// </summary>
        public Dictionary<Inheritance, Association> TptConvertibleAssociations { get; set; }

        /// <summary>
        /// Abstract base class built during detection, with the shared keys and the common
        /// properties. Set only when DetectTpcInheritance succeeds.
        /// </summary>
        public Class NewTpcBaseClass { get; set; }

        /// <summary>
        /// Runs three stages in order. First it drops what the model descriptor does not support.
        /// Then it masks by the shape of the selection. Then, for each action still enabled, it
        /// runs that action's detector, and the detector also stores the data Finish needs.
        /// </summary>
        private void DetectAvailableOptions()
        {
            EnabledActions = TransformAction.All;

            // XOR toggles each bit here. Each flag is toggled at most once in this method.
            if (!ModelDescriptor.IsComplexTypeSupported)
            {
                EnabledActions ^= TransformAction.ExtractComplexType;
                EnabledActions ^= TransformAction.UseComplexType;
            }

            if (!ModelDescriptor.IsTptSupported(Model))
                EnabledActions ^= TransformAction.CreateTablePerType;

            if (!ModelDescriptor.IsTpcSupported(Model))
                EnabledActions ^= TransformAction.CreateTablePerConcreteType;

            // Each mask leaves out one of the four actions, so after the three masks only
            // UseComplexType can remain for a single class.
            if (Classes.Count == 1)
            {
                EnabledActions &= TransformAction.CreateTablePerConcreteType | TransformAction.ExtractComplexType | TransformAction.UseComplexType;

                EnabledActions &= TransformAction.CreateTablePerType | TransformAction.ExtractComplexType | TransformAction.UseComplexType;

                EnabledActions &= TransformAction.CreateTablePerType | TransformAction.CreateTablePerConcreteType | TransformAction.UseComplexType;
            }

            // These two masks drop table-per-type and table-per-concrete-type whenever a complex
            // type is selected. That also keeps DetectTpcInheritance from ever seeing a complex
            // type.
            if (Classes.Any(cl => cl is ComplexType))
            {
                EnabledActions &= TransformAction.CreateTablePerConcreteType | TransformAction.ExtractComplexType | TransformAction.UseComplexType;

                EnabledActions &= TransformAction.CreateTablePerType | TransformAction.ExtractComplexType | TransformAction.UseComplexType;
            }

            // Each detector runs only if its flag survived so far. A detector that fails clears
            // only its own flag.
            if ((EnabledActions & TransformAction.ExtractComplexType) != 0 && !FindCommonExtractableProperties())
            {
                EnabledActions &= TransformAction.CreateTablePerType | TransformAction.CreateTablePerConcreteType | TransformAction.UseComplexType;
            }

            if ((EnabledActions & TransformAction.UseComplexType) != 0 && !FindExistingComplexTypes())
            {
                EnabledActions &= TransformAction.CreateTablePerType | TransformAction.CreateTablePerConcreteType | TransformAction.ExtractComplexType;
            }

            if ((EnabledActions & TransformAction.CreateTablePerType) != 0 && !DetectTptInheritance())
            {
                EnabledActions &= TransformAction.CreateTablePerConcreteType | TransformAction.ExtractComplexType | TransformAction.UseComplexType;
            }

            if ((EnabledActions & TransformAction.CreateTablePerConcreteType) != 0 && !DetectTpcInheritance())
            {
                EnabledActions &= TransformAction.CreateTablePerType | TransformAction.ExtractComplexType | TransformAction.UseComplexType;
            }

            // With no action available, Action is reset so that nothing stale stays chosen.
            if (EnabledActions == TransformAction.None)
                Action = TransformAction.None;
        }

        /// <summary>
        /// Picks the common properties to move into a new complex type. Keys are allowed only when
        /// complex types can have keys, and keys and ordinary properties are not kept together.
        /// </summary>
        private bool FindCommonExtractableProperties()
        {
            var properties = GetCommonProperties(ModelDescriptor.IsComplexTypeKeySupported, false);

            if (ModelDescriptor.IsComplexTypeKeySupported)
            {
                var pkProperties = properties.Where(
                    prop => prop.PrimaryKey).ToList();

                if (pkProperties.Count > 0)
                {
                    // Counts every key of the owning class, to tell whether the whole key is
                    // shared or only part of it.
                    int pkCount = pkProperties.First().ParentClass.Properties.Count(
                        prop => prop.PrimaryKey);
                    // A partly shared key is dropped completely. For example, with keys A and B
                    // and only A common, A is removed.
                    if (pkProperties.Count != pkCount)
                        properties.RemoveAll(prop => pkProperties.Contains(prop));
                    else
                    {
                        var ordinaryProperties = properties.Where(
                            prop => !prop.PrimaryKey).ToList();
                        if (ordinaryProperties.Count > 0)
                        {
                            // With the whole key shared, the larger group wins and a tie keeps the
                            // ordinary properties. For example, key Id plus Name and Code gives 2
                            // >= 1, so Id is dropped and Name, Code remain. With no ordinary
                            // properties, the keys stay.
                            if (ordinaryProperties.Count >= pkProperties.Count)
                                properties.RemoveAll(prop => pkProperties.Contains(prop));
                            else
                                properties.RemoveAll(prop => ordinaryProperties.Contains(prop));
                        }
                    }
                }
            }

            ExtractedProperties = properties;
            // Extraction needs at least two properties, so a single shared property disables it.
            return ExtractedProperties.Count > 1;
        }

        /// <summary>
        /// Intersects the removable properties of all selected classes and returns the objects of
        /// the first class. compareMapping adds a source-column check to EqualProperties. Returns
        /// null if Classes is empty.
        /// </summary>
        private List<Property> GetCommonProperties(bool canBePrimaryKey, bool compareMapping)
        {
            List<Property> properties = null;

            foreach (var cl in Classes)
            {
                var clProperties = cl.Properties;

                List<Property> pkProperies = clProperties.Where(
                    prop => prop.CanRemoveFromClass && (canBePrimaryKey || !prop.PrimaryKey)).ToList();

                // The first class seeds the result, and each later class can only shrink it.
                if (properties == null)
                {
                    properties = pkProperies;
                    continue;
                }

                // Walking backwards lets RemoveAt drop unmatched entries without skipping the next
                // one.
                for (int i = properties.Count - 1; i >= 0; i--)
                {
                    var prop = properties[i];
                    bool find = false;
                    foreach (var pkProp in pkProperies)
                    {
                        if (EqualProperties(prop, pkProp, compareMapping))
                        {
                            find = true;
                            // A matched candidate is consumed, so two seed properties cannot both
                            // match one property of another class. Breaking right away keeps the
                            // foreach valid after Remove.
                            pkProperies.Remove(pkProp);
                            break;
                        }
                    }
                    if (!find)
                        properties.RemoveAt(i);
                }
            }

            return properties;
        }

        /// <summary>
        /// Keeps the model's complex types that every selected class could be switched to. A class
        /// qualifies when each complex-type property matches a distinct removable property of the
        /// class by name, type and nullability.
        /// </summary>
        private bool FindExistingComplexTypes()
        {
            var selectedComplexTypes = Classes.OfType<ComplexType>();
            // Only complex types with properties and no relation properties are candidates.
            // Selected complex types are excluded, and the rest are ordered by name.
            var complexTypes = Model.ComplexTypes.Where(
                complex => complex.Properties.Count > 0 && complex.RelationProperties.Count == 0
                    && !selectedComplexTypes.Contains(complex)).OrderBy(
                complex => complex.Name).ToList();

            foreach (var cl in Classes)
            {
                // Stops as soon as no candidate is left, still storing the empty list.
                if (complexTypes.Count == 0)
                {
                    ComplexTypes = complexTypes;
                    return false;
                }

                // Keys are offered for matching only when complex types may contain keys.
                var classProperties = cl.Properties.Where(
                    p => p.CanRemoveFromClass && (ModelDescriptor.IsComplexTypeKeySupported || !p.PrimaryKey)).ToList();

                for (int i = complexTypes.Count - 1; i >= 0; i--)
                {
                    var complexType = complexTypes[i];

                    // A fresh copy for each complex type, so properties consumed for one type stay
                    // available to the next.
                    var availableProperties = classProperties.ToList();

                    foreach (var property in complexType.Properties)
                    {
                        bool found = false;
                        foreach (var classProperty in availableProperties)
                        {
                            if (EqualProperties(property, classProperty, false))
                            {
                                found = true;
                                availableProperties.Remove(classProperty);
                                break;
                            }
                        }
                        // One unmatched property removes the whole complex type.
                        if (!found)
                        {
                            complexTypes.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

            ComplexTypes = complexTypes;
            return complexTypes.Count > 0;
        }

        /// <summary>
        /// Finds associations between selected classes that the action provider can turn into
        /// table-per-type inheritance. It succeeds only if the inheritances involve as many
        /// distinct classes as were selected.
        /// </summary>
        private bool DetectTptInheritance()
        {
            // Only relations whose other end is also selected count. Distinct merges the two ends
            // of one association.
            var associatins = Classes.SelectMany(
                cls => cls.RelationProperties).Where(
                relation => Classes.Contains(relation.RelationClass)).Select(
                relation => relation.Association).Distinct().ToList();

            if (associatins.Count == 0)
                return false;

            var tptInheritances = Services.GetActionProvider(Model).GetTptConvertibleAssociations(associatins);

            if (tptInheritances.Count == 0)
                return false;

            // For example, A, B and C selected with convertible A-B and A-C gives {A, B, C}, which
            // is 3, so it succeeds. Only A-B gives 2, so it fails.
            var classesCount = tptInheritances.Select(item => item.Key.BaseClass).Union(
                tptInheritances.Select(item => item.Key.DerivedClass)).Distinct().Count();

            if(Classes.Count == classesCount)
            {
                TptConvertibleAssociations = tptInheritances;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks that all selected classes have matching keys and at least one common non-key
        /// property. On success it builds the abstract base class for table-per-concrete-type.
        /// </summary>
        private bool DetectTpcInheritance()
        {
            List<Property> identityProperties = null;

            // Complex types never reach this loop, because DetectAvailableOptions masks this
            // action out when one is selected.
            foreach (Class classType in Classes)
            {
                var classProperties = classType.Properties.Where(
                    prop => prop.PrimaryKey).ToList();

                if (identityProperties == null)
                {
                    identityProperties = classProperties.ToList();
                    continue;
                }

                // Key counts must match exactly, so classes with keys (Id) and (Id, Code) fail
                // here.
                if (identityProperties.Count != classProperties.Count)
                    return false;

                foreach (var prop in identityProperties)
                {
                    bool find = false;
                    foreach (var classProperty in classProperties)
                    {
                        // When different column mappings are allowed, the same type and
                        // nullability are enough. Otherwise name, type, nullability and source
                        // column must all agree. Each class key matches at most once.
                        if ((ModelDescriptor.IsTpcDifferentColumnMappingsSupported &&
                            EqualPropertyTypes(prop, classProperty)) || EqualProperties(prop, classProperty, true))
                        {
                            classProperties.Remove(classProperty);
                            find = true;
                            break;
                        }
                    }
                    if (!find)
                        return false;
                }
            }

            // Mappings are compared only when the descriptor does not allow different column
            // mappings.
            var commonProperties = GetCommonProperties(false, !ModelDescriptor.IsTpcDifferentColumnMappingsSupported);
            if (commonProperties.Count == 0)
                return false;

            // The candidate base class is created during detection, before the user picks an
            // action. Its name is the first class name plus "Base", for example Order to
            // OrderBase, passed through NamesValidator.
            var newBaseClass = Model.CreateNewClass();
            newBaseClass.Name = NamesValidator.GetValidClassName(Model, Classes.First().Name + "Base");
            newBaseClass.InheritanceModifier = ClassInheritanceModifier.Abstract;

            // Keys come first, then common properties. Both belong to the first class, and the
            // common list has no keys, so the union adds nothing twice.
            var propertiesForCopy = identityProperties.Union(commonProperties);
            foreach (Property property in propertiesForCopy)
            {
                var cloneProperty = property.Clone();
                cloneProperty.ParentClass = newBaseClass;
                newBaseClass.Properties.Add(cloneProperty);
            }

            NewTpcBaseClass = newBaseClass;

            return true;
        }

        /// <summary>
        /// Name (any case), type and nullability must match. With compareMapping, both properties
        /// must also map to sources with the same name or both have no source.
        /// </summary>
        private bool EqualProperties(Property first, Property second, bool compareMapping)
        {
            if (!EqualPropertyTypes(first, second) || !EqualPropertyNames(first, second))
                return false;

            if (!compareMapping)
                return true;

            var mapableFirst = first as MapableProperty;
            var mapableSecond = second as MapableProperty;

            // Mapping can be compared only between mapable properties, so any other kind throws
            // here.
            if (mapableFirst == null || mapableSecond == null)
                throw new InvalidOperationException();

            if (mapableFirst.PropertyMapping.Source == null &&
                mapableSecond.PropertyMapping.Source == null)
            {
                return true;
            }
            if (mapableFirst.PropertyMapping.Source == null ||
                mapableSecond.PropertyMapping.Source == null)
            {
                return false;
            }
            // String == compares source names ordinally and with case, unlike the property names.
            return mapableFirst.PropertyMapping.Source.Name == mapableSecond.PropertyMapping.Source.Name;
        }

        /// <summary>
        /// Type equality and nullability must both hold, so int and nullable int differ.
        /// </summary>
        private bool EqualPropertyTypes(Property first, Property second)
        {
            return first.Type.Equals(second.Type) && first.Nullable == second.Nullable;
        }

        /// <summary>
        /// Invariant culture, ignoring case, so "Name" and "NAME" match.
        /// </summary>
        private bool EqualPropertyNames(Property first, Property second)
        {
            return String.Equals(first.Name, second.Name, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Runs detection for its side effects and never refuses execution.
        /// </summary>
        public bool IsExecutionAllowed()
        {
            DetectAvailableOptions();
            return true;
        }

        /// <summary>
        /// Runs the chosen action with the data stored by detection and then closes the wizard and
        /// its form. A None or unknown Action throws before anything closes.
        /// </summary>
        public void Finish()
        {
            switch (Action)
            {
                case TransformAction.ExtractComplexType:
                    // The first class gets the new complex type through the move. The others are
                    // switched to it by matching ExtractedProperties, which belong to that first
                    // class. Both run as one undo step.
                    Services.GetUndoHelper(Model).ExecuteInTransaction("Extract Complex Type", () => {
                    var firstClass = Classes.First();

                    ComplexType newComplexType;
                    var extractedProperties = ExtractedProperties.Cast<ModelObjectBase>().ToList();
                    ActionProvider.MovePropertiesExtractingComplexType(extractedProperties, firstClass, NewComplexTypeName, out newComplexType);

                    var classesForComplexProperties = Classes.Where(cls => cls != firstClass);
                    return ActionProvider.TransformClassesUsingComplexType(ExtractedProperties, classesForComplexProperties, newComplexType);
                    });
                    break;
                case TransformAction.UseComplexType:
                    // The complex type's own properties are the match list, so every selected
                    // class is switched to it, including the first class.
                    var complex = ExistingComplexType;
                    ActionProvider.TransformClassesUsingComplexType(complex.Properties, Classes, complex);
                    break;
                case TransformAction.CreateTablePerType:
                    // Uses the map filled by DetectTptInheritance.
                    ActionProvider.TransformAssociationsToTptInheritances(TptConvertibleAssociations);
                    break;
                case TransformAction.CreateTablePerConcreteType:
                    // Uses the base class built by DetectTpcInheritance.
                    ActionProvider.TransformClassesToTpcInheritances(NewTpcBaseClass, Classes);
                    break;
                default: throw new InvalidOperationException(String.Format("Unexpected transform action: '{0}'.", Action));
            }

            // Closes the wizard and then the form stored by CreateForm.
            CloseWizard();
            WizardForm.Close();

        }
        #endregion Methods 

    }
}
