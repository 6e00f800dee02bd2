/*
 * Models one association between two entity classes, with a first end (Parent, shown as End 1) and
 * a second end (Child, shown as End 2), each an EntityRelationProperty that is pointed back at
 * this association. The two end multiplicities drive most of the logic: OnDelete is forced to None
 * when both ends are Many, GetCardinality folds them into OneOrOne, ManyOrMany or None, and
 * CheckAssociation uses that cardinality to decide which key-property checks apply.
 * CheckAssociation either throws on the first problem or collects messages, depending on its
 * validator flag. Join table name and schema are plain settings that raise change notifications,
 * and a default join table name is built from the two end names.
 */
namespace EntityDeveloper.EntityFrameworkCore {
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.Serialization;
    using EntityDeveloper.Mapping;
    
    /// <summary>
    /// IsReference makes data contract serialization write an object reached along several paths
    /// once and restore it as one instance, and KnownType lets the serializer handle
    /// EntityDeleteBehavior values.
    /// </summary>
    [KnownType(typeof(EntityDeleteBehavior))]
    [DataContract(IsReference = true)]
    public class EntityAssociation : Association {
        /// <summary>
        /// Serialized under short data contract names, so renaming a Name breaks reading data saved
        /// with the old name.
        /// </summary>
        [DataMember(Name = "eo")]
        private string joinTable;
        [DataMember(Name = "ep")]
        private string joinTableSchema;
        /// <summary>
        /// Stored delete action; the OnDelete getter reports None instead when both ends are Many,
        /// without clearing this field.
        /// </summary>
        [DataMember(Name = "c")]
        private EntityDeleteBehavior onDelete;
        
        /// <summary>
        /// Creates two fresh ends tied to this association; End 1 starts as One and constrained,
        /// while End 2 keeps the defaults EntityRelationProperty gives it.
        /// </summary>
        public EntityAssociation() {
            EntityRelationProperty parent = new EntityRelationProperty(this);
            EntityRelationProperty child = new EntityRelationProperty(this);
            this.parent = parent;
            this.child = child;
            parent.Multiplicity = Multiplicity.One;
            parent.Constrained = true;
        }
        
        /// <summary>
        /// Points both supplied ends at this association before storing them. When the child end is
        /// constrained, the parent's Constrained flag is cleared so the two are not constrained
        /// together; a constrained parent with an unconstrained child is left as given.
        /// </summary>
        public EntityAssociation(EntityRelationProperty parent, EntityRelationProperty child) {
            parent.Association = this;
            this.parent = parent;
            child.Association = this;
            this.child = child;
            if (child.Constrained) {
                parent.Constrained = false;
            }
        }
        
        [DisplayName("End 1")]
        [TypeConverter(typeof(EntityRelationPropertyConverter))]
        public EntityRelationProperty Parent {
            get {
                return ((EntityRelationProperty)(base.Parent));
            }
        }
        
        [DisplayName("End 2")]
        [TypeConverter(typeof(EntityRelationPropertyConverter))]
        public EntityRelationProperty Child {
            get {
                return ((EntityRelationProperty)(base.Child));
            }
        }
        
        [Browsable(false)]
        public new Documentation Documentation {
            get {
                return base.Documentation;
            }
        }
        
        /// <summary>
        /// Repaint makes a property grid redraw every row after a change, and DefaultValue None
        /// lets it mark other values as modified.
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("Specifies an action to be taken when you delete an entity that has a relationship to " +
            "another entity.")]
        [DisplayName("On Delete")]
        [Category("General")]
        [DefaultValue(EntityDeleteBehavior.None)]
        public EntityDeleteBehavior OnDelete {
            get {
                // The stored value is masked for many-to-many, e.g. both ends Many with a stored
                // non-None action still reads as None; changing a multiplicity back restores the
                // stored value.
                if (((this.Parent.Multiplicity == Multiplicity.Many) 
                            && (this.Child.Multiplicity == Multiplicity.Many))) {
                    return EntityDeleteBehavior.None;
                }
                return this.onDelete;
            }
            set {
                // Equal values are ignored, so no change notifications fire for them.
                if ((value != this.onDelete)) {
                    // Only a non-None value is rejected on many-to-many; assigning None there
                    // passes and is stored.
                    if (((value != EntityDeleteBehavior.None) 
                                && ((this.Parent.Multiplicity == Multiplicity.Many) 
                                && (this.Child.Multiplicity == Multiplicity.Many)))) {
                        throw new EDApplicationException("Cannot set On Delete property for Many To Many association.");
                    }
                    // Changing is raised before the field is written and Changed after it, so
                    // handlers can observe the old and then the new value.
                    this.SendPropertyChanging("OnDelete");
                    this.onDelete = value;
                    this.SendPropertyChanged("OnDelete");
                }
            }
        }
        
        [TypeConverter(typeof(AssociationTypeConverter))]
        [Description("Name of a join table for the many-to-many association.")]
        [Category("Join Table")]
        [DisplayName("Join Table")]
        [MergableProperty(false)]
        public string JoinTable {
            get {
                return this.joinTable;
            }
            set {
                // Any string, null included, is accepted; notifications are sent only when the
                // value actually differs.
                if ((value != this.joinTable)) {
                    this.SendPropertyChanging("JoinTable");
                    this.joinTable = value;
                    this.SendPropertyChanged("JoinTable");
                }
            }
        }
        
        [TypeConverter(typeof(AssociationTypeConverter))]
        [DisplayName("Join Table Schema")]
        [Category("Join Table")]
        [Description("Schema of a join table for the many-to-many or mapped association.")]
        [MergableProperty(false)]
        public string JoinTableSchema {
            get {
                return this.joinTableSchema;
            }
            set {
                if ((value != this.joinTableSchema)) {
                    this.SendPropertyChanging("JoinTableSchema");
                    this.joinTableSchema = value;
                    this.SendPropertyChanged("JoinTableSchema");
                }
            }
        }
        
        /// <summary>
        /// Worked cases: One/ZeroOrOne with One/ZeroOrOne gives OneOrOne, Many with Many gives
        /// ManyOrMany, and mixed pairs such as One with Many or Many with One stay None.
        /// </summary>
        internal Cardinality GetCardinality() {
            Cardinality cardinality = Cardinality.None;
            if (((this.Parent.Multiplicity == Multiplicity.One) 
                        || (this.Parent.Multiplicity == Multiplicity.ZeroOrOne))) {
                if (((this.Child.Multiplicity == Multiplicity.One) 
                            || (this.Child.Multiplicity == Multiplicity.ZeroOrOne))) {
                    cardinality = Cardinality.OneOrOne;
                }
            }
            else {
                if ((this.Child.Multiplicity == Multiplicity.Many)) {
                    cardinality = Cardinality.ManyOrMany;
                }
            }
            return cardinality;
        }
        
        protected override Validator CreateValidator() {
            return new EmptyValidator(this);
        }
        
        /// <summary>
        /// With validator true each failed check appends a message and the list is returned; with
        /// validator false the first failed check throws EDApplicationException and any returned
        /// list is empty. checkProperties enables the checks on end key properties (presence, equal
        /// counts, matching types, join column names), while end classes, version, name, Generate
        /// and duplicate checks always run.
        /// </summary>
        public override List<string> CheckAssociation(bool validator, bool checkProperties) {
            List<string> result = new List<string>();
            if ((this.Parent.RelationClass == null)) {
                if (!validator) {
                    throw new EDApplicationException(string.Format("Invalid association \'{0}\'. A End 1 must be specified.", this.Name));
                }
                result.Add(string.Format("Invalid association \'{0}\'. A End 1 class must be specified.", this.Name));
            }
            if ((this.Child.RelationClass == null)) {
                if (!validator) {
                    throw new EDApplicationException(string.Format("Invalid association \'{0}\'. A End 2 must be specified.", this.Name));
                }
                result.Add(string.Format("Invalid association \'{0}\'. A End 2 class must be specified.", this.Name));
            }
            // Applies only when the model is an EntityContextModel targeting Entity Framework Core
            // 3 or earlier; with no such model the check is skipped.
            if ((((this.ContextModel != null) 
                        && (this.ContextModel.Settings.EntityFrameworkCoreVersion <= EntityFrameworkCoreVersion.Version3)) 
                        && ((this.Parent.Multiplicity == Multiplicity.Many) 
                        && (this.Child.Multiplicity == Multiplicity.Many)))) {
                if (!validator) {
                    throw new EDApplicationException(string.Format("Invalid association \'{0}\'. Many-to-many associations without an entity class to rep" +
                                "resent the join table are not supported by Entity Framework Core 1, 2, and 3.", this.Name));
                }
                result.Add(string.Format("Invalid association \'{0}\'. Many-to-many associations without an entity class to represent" +
                            " the join table are not supported by Entity Framework Core 1, 2, and 3.", this.Name));
            }
            if (checkProperties) {
                // In throwing mode an empty End 1 list is tolerated for many-to-many, where
                // GetCardinality returns ManyOrMany.
                if ((this.Parent.Properties.Count == 0)) {
                    if (!validator) {
                        if ((this.GetCardinality() != Cardinality.ManyOrMany)) {
                            throw new EDApplicationException(string.Format("Invalid association \'{0}\'. At least one End1 property must be specified.", this.Name));
                        }
                    }
                    else {
                        result.Add(string.Format("Invalid association \'{0}\'. At least one End1 property must be specified.", this.Name));
                    }
                }
            }
            if (checkProperties) {
                // Same presence rule for End 2, including the many-to-many exemption in throwing
                // mode.
                if ((this.Child.Properties.Count == 0)) {
                    if (!validator) {
                        if ((this.GetCardinality() != Cardinality.ManyOrMany)) {
                            throw new EDApplicationException(string.Format("Invalid association \'{0}\'. At least one End2 property must be specified.", this.Name));
                        }
                    }
                    else {
                        result.Add(string.Format("Invalid association \'{0}\'. At least one End2 property must be specified.", this.Name));
                    }
                }
            }
            if (checkProperties) {
                // Counts must match for every cardinality other than ManyOrMany, e.g. two End 1
                // properties against one End 2 property on a One-to-Many association is reported.
                if (((this.GetCardinality() != Cardinality.ManyOrMany) 
                            && (this.Parent.Properties.Count != this.Child.Properties.Count))) {
                    if (!validator) {
                        throw new EDApplicationException(string.Format("Invalid association \'{0}\'. The number of End2 properties must be same as number of End1 properties.", this.Name));
                    }
                    else {
                        result.Add(string.Format("Invalid association \'{0}\'. The number of End2 properties must be same as number of End1 properties.", this.Name));
                    }
                }
            }
            // The association name itself must be a valid identifier under NamesValidator.
            if (!NamesValidator.IsValidIdentifier(this.Name)) {
                if (!validator) {
                    throw new EDApplicationException(string.Format("Invalid association name \'{0}\'.", this.Name));
                }
                else {
                    result.Add(string.Format("Invalid association name \'{0}\'.", this.Name));
                }
            }
            // Reported only when neither end has Generate set; one generating end is enough.
            if ((!this.Child.Generate && !this.Parent.Generate)) {
                if (!validator) {
                    throw new EDApplicationException(string.Format("Invalid association \'{0}\'. The Generate property not specified.", this.Name));
                }
                else {
                    result.Add(string.Format("Invalid association \'{0}\'. The Generate property not specified.", this.Name));
                }
            }
            // Compares every pair i < j with ==, so [A, B, A] matches at i = 0, j = 2; a property
            // listed three times gives one hit per matching pair.
            for (int i = 0; (i 
                        < this.Parent.Properties.Count); i++) {
                for (int j = (i + 1); (j < this.Parent.Properties.Count); j++) {
                    if ((this.Parent.Properties[j] == this.Parent.Properties[i])) {
                        if (!validator) {
                            throw new EDApplicationException(string.Format("Invalid association \'{0}\'. The some property is listed more than once:" +
                                        " \'{1}\'", this.Name, this.Parent.Properties[i].Name));
                        }
                        else {
                            result.Add(string.Format("Invalid association \'{0}\'. The some property is listed more than once: \'{1}\'", this.Name, this.Parent.Properties[i].Name));
                        }
                    }
                }
            }
            // Same pairwise duplicate scan for the End 2 properties.
            for (int i = 0; (i 
                        < this.Child.Properties.Count); i++) {
                for (int j = (i + 1); (j < this.Child.Properties.Count); j++) {
                    if ((this.Child.Properties[j] == this.Child.Properties[i])) {
                        if (!validator) {
                            throw new EDApplicationException(string.Format("Invalid association \'{0}\'. The some property is listed more than once:" +
                                        " \'{1}\'", this.Name, this.Child.Properties[i].Name));
                        }
                        else {
                            result.Add(string.Format("Invalid association \'{0}\'. The some property is listed more than once: \'{1}\'", this.Name, this.Child.Properties[i].Name));
                        }
                    }
                }
            }
            if (checkProperties) {
                if ((this.GetCardinality() != Cardinality.ManyOrMany)) {
                    // Properties are paired by position; an index past End 1's count is skipped
                    // because unequal counts are reported above, and object.Equals treats two null
                    // types as equal.
                    for (int i = 0; (i 
                                < this.Child.Properties.Count); i++) {
                        // E.g. End 1 [Id] and End 2 [OrderId] fail at i = 0 when their Type values
                        // differ.
                        if (((i < this.Parent.Properties.Count) 
                                    && !object.Equals(this.Child.Properties[i].Type, this.Parent.Properties[i].Type))) {
                            if (!validator) {
                                throw new EDApplicationException(string.Format("Invalid association \'{0}\'. Properties do not have matching types: \'{1}" +
                                            "\', \'{2}\'", this.Name, this.Parent.Properties[i].Name, this.Child.Properties[i].Name));
                            }
                            else {
                                result.Add(string.Format("Invalid association \'{0}\'. Properties do not have matching types: \'{1}\', \'{2}\'", this.Name, this.Parent.Properties[i].Name, this.Child.Properties[i].Name));
                            }
                        }
                    }
                }
                else {
                    // For many-to-many, each end's property is checked by the column name it uses
                    // under a mapping key built for that end, because those names become property
                    // names in generated mapping.
                    string messageFormat = "Invalid association \'{0}\'. The name \'{1}\' is not valid for join table primary key colu" +
                        "mn, because this name will be used as a property name and cause a " +
                        "compilation error when configuring mapping for a many-to-many associati" +
                        "on.";
                    foreach (EntityProperty property in this.Parent.Properties) {
                        // Both the column lookup and the used name take a PropertyMappingKey with
                        // a null first argument and this end as the second.
                        string propertyName = property.GetColumn(new PropertyMappingKey(null, this.Parent)).GetUsedName(new PropertyMappingKey(null, this.Parent));
                        if (!NamesValidator.IsValidIdentifier(propertyName)) {
                            if (!validator) {
                                throw new EDApplicationException(string.Format(messageFormat, this.Name, propertyName));
                            }
                            else {
                                result.Add(string.Format(messageFormat, this.Name, propertyName));
                            }
                        }
                    }
                    foreach (EntityProperty property in this.Child.Properties) {
                        // Same column-name check for End 2, with the key built for the child end.
                        string propertyName = property.GetColumn(new PropertyMappingKey(null, this.Child)).GetUsedName(new PropertyMappingKey(null, this.Child));
                        if (!NamesValidator.IsValidIdentifier(propertyName)) {
                            if (!validator) {
                                throw new EDApplicationException(string.Format(messageFormat, this.Name, propertyName));
                            }
                            else {
                                result.Add(string.Format(messageFormat, this.Name, propertyName));
                            }
                        }
                    }
                }	
            }
            return result;
        }
        
        /// <summary>
        /// No warnings are produced here; each call returns a new empty list.
        /// </summary>
        public override List<string> GetWarnings() {
            return new List<string>();
        }
        
        /// <summary>
        /// Built from the end names, not the class names; e.g. ends named Orders and Products give
        /// Orders_Products when GetValidName leaves both unchanged.
        /// </summary>
        public string GetDefaultJoinTableName() {
            return this.BuildJoinTableName(this.Parent.Name, this.Child.Name);
        }
        
        /// <summary>
        /// Each part goes through GetValidName with the model's DbObjectMemberRules separately, and
        /// the underscore is added afterwards, so the separator itself is never altered by those
        /// rules.
        /// </summary>
        internal string BuildJoinTableName(string parentName, string childName) {
            return ((NamesValidator.GetValidName(parentName, base.Model.Settings.ModelFirstSettings.DbObjectMemberRules) 
                        + ("_" + NamesValidator.GetValidName(childName, base.Model.Settings.ModelFirstSettings.DbObjectMemberRules))));
        }
        
        [Browsable(false)]
        public override bool CanBeConvertedToInheritance() {
            // Adds two conditions to the base test: at least one end must be One, and the class on
            // the chosen end must not already have a base inheritance.
            if (!base.CanBeConvertedToInheritance()) {
                return false;
            }
            if (((this.Parent.Multiplicity != Multiplicity.One) 
                        && (this.Child.Multiplicity != Multiplicity.One))) {
                return false;
            }
            // The chosen end is End 2 unless End 2 is constrained, then End 1; e.g. a constrained
            // One parent with an unconstrained ZeroOrOne child checks the child's class.
            EntityRelationProperty manyProperty = this.Child;
            if (manyProperty.Constrained) {
                manyProperty = this.Parent;
            }
            return (((EntityClass)(manyProperty.RelationClass)).BaseInheritance == null);
        }
        
        [Browsable(false)]
        private EntityContextModel ContextModel {
            get {
                return (this.contextModel as EntityContextModel);
            }
        }
    }
}
