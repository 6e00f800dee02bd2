/*
 * Checks a Hibernate context model for mapping problems and records each one as an error or
 * warning against the object it concerns. RunValidation first calls ValidateModelObjects for
 * classes, complex types, methods, typeDefs, associations, inheritances and enums, then
 * CheckWarnings for cross-hierarchy column conflicts. ValidateModel does this synchronously and
 * then calls BindErrors, which updates the status and finishes. AsyncValidateModel, the background
 * work handler, runs only RunValidation and does not call BindErrors itself. All findings go to
 * the base class through AddError, AddWarning and their list variants.
 */
namespace EntityDeveloper.NHibernate
{
    using EntityDeveloper.Mapping;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;

    internal class HibernateModelValidator : AsyncModelValidator
    {
        /// <summary>
        /// Same object that was passed to the base constructor, kept with its Hibernate type so its
        /// Hibernate-specific collections can be read without casting.
        /// </summary>
        private HibernateContextModel model;

        public HibernateModelValidator(HibernateContextModel model) : base(model)
        {
            this.model = model;
        }

        /// <summary>
        /// Extends the base list with every inheritance in the model, so inheritances are counted
        /// among the validable objects.
        /// </summary>
        protected override List<IValidable> GetAllValidableObjects()
        {
            List<IValidable> validables = base.GetAllValidableObjects();
            foreach (IValidable inheritance in this.model.Inheritances)
            {
                validables.Add(inheritance);
            }
            return validables;
        }

        /// <summary>
        /// Unlike ValidateModel, this does not call BindErrors; it only fills the error and warning
        /// lists.
        /// </summary>
        protected override void AsyncValidateModel(object sender, DoWorkEventArgs e)
        {
            this.RunValidation();
        }

        /// <summary>
        /// UpdateStatus runs before Finish, so the status reflects the collected results before
        /// validation is marked finished.
        /// </summary>
        protected override void BindErrors()
        {
            base.UpdateStatus();
            base.Finish();
        }

        protected override void ValidateModel()
        {
            this.RunValidation();
            this.BindErrors();
        }

        /// <summary>
        /// Runs every per-object and pairwise check that produces errors. It also adds the warnings
        /// for shared tables and shared columns. Duplicate searches compare each item only with the
        /// items after it, so each pair is examined once.
        /// </summary>
        private void ValidateModelObjects()
        {
            // Each class is compared only with later classes, so a shared table is reported once
            // per pair and attached to the earlier class. For example, three classes on one table
            // give warnings for pairs (0,1), (0,2) and (1,2): class 0 receives two warnings and
            // class 1 receives one.
            for (int i = 0; i < this.model.Classes.Count; i++)
            {
                HibernateClass hibClass = (HibernateClass) this.model.Classes[i];
                string tableName = hibClass.GetUsedTableName();
                for (int j = i + 1; j < this.model.Classes.Count; j++)
                {
                    HibernateClass otherClass = (HibernateClass) this.model.Classes[j];
                    string otherTableName = otherClass.GetUsedTableName();
                    if ((tableName == otherTableName) && (hibClass.Schema == otherClass.Schema))
                    {
                        base.AddWarning(hibClass, string.Format("The classes '{0}' and '{1}' use the same table '{2}'. Use table per hierarchy inheritance to map several classes to the one table.", new object[] { hibClass.Name, otherClass.Name, hibClass.Table }));
                    }
                }
                // A property named like its class is an error because C# does not allow a member
                // to have the same name as its enclosing type.
                for (int k = 0; k < hibClass.Properties.Count; k++)
                {
                    HibernateProperty property = (HibernateProperty) hibClass.Properties[k];
                    if (hibClass.Name == property.Name)
                    {
                        base.AddError(hibClass, string.Format("Class '{0}': The property name '{1}' is not valid. Property name should be different from class name.", hibClass.Name, property.Name));
                    }
                }
                // Key properties of the class. The checks below depend on how many there are.
                Property[] names = (from p in hibClass.Properties
                    where p.PrimaryKey
                    select p).ToArray<Property>();
                Inheritance baseInheritance = hibClass.BaseInheritance;
                Collection<Inheritance> mappingDerivedInheritances = hibClass.DerivedInheritances;
                // A root class (no base inheritance) must have at least one key property, and a
                // derived class must have none. Both conditions are checked independently of
                // inheritance type.
                if ((baseInheritance == null) && (names.Length == 0))
                {
                    base.AddError(hibClass, string.Format("Class '{0}' has no primary key.", hibClass.Name));
                }
                else if ((baseInheritance != null) && (names.Length > 0))
                {
                    base.AddError(hibClass, string.Format("Derived class '{0}' cannot have primary key.", hibClass.Name));
                }
                // Applies only to the root of a hierarchy that has derived inheritances and uses
                // Table Per Concrete Type, and only when the key is a single property with an
                // identity generator. Composite keys are not checked here.
                if ((((baseInheritance == null) && (mappingDerivedInheritances.Count > 0)) && (hibClass.InheritanceType == InheritanceType.TablePerConcreteType)) && ((names.Length == 1) && (names[0].IdGenerator is IdentityGenerator)))
                {
                    base.AddError(hibClass, string.Format("Class '{0}': Cannot use identity column key generation with Table Per Concrete Type inheritance.", hibClass.Name));
                }
                // Generator parameters are checked only for a single-property key. A custom
                // generator needs its class name, and a foreign generator needs its property
                // parameter. Other generators pass.
                if ((names.Length == 1) && (names[0].IdGenerator != null))
                {
                    IdGenerator the_Id_Generator = names[0].IdGenerator;
                    CustomGenerator the_Generator = the_Id_Generator as CustomGenerator;
                    if (the_Generator != null)
                    {
                        if (string.IsNullOrEmpty(the_Generator.Class))
                        {
                            base.AddError(hibClass, string.Format("Class '{0}': Key generator class is not specified.", hibClass.Name));
                        }
                    }
                    else
                    {
                        ForeignGenerator foreignGenerator = the_Id_Generator as ForeignGenerator;
                        if ((foreignGenerator != null) && string.IsNullOrEmpty(foreignGenerator.Property))
                        {
                            base.AddError(hibClass, string.Format("Class '{0}': 'property' parameter is not specified for 'foreign' generator.", hibClass.Name));
                        }
                    }
                }
                // The unsaved-value text is compared case-insensitively, so "Negative" also
                // matches. For an enum-typed version property the enum's underlying type is
                // tested. A version property whose type is neither a HibernateType nor an enum is
                // skipped. For example, NEGATIVE on Int32 passes, while on String it is an error.
                if (((hibClass.VersionProperty != null) && (string.Compare(hibClass.VersionProperty.UnsavedValue, "negative", true) == 0)) && ((hibClass.VersionProperty.Type is HibernateType) || hibClass.VersionProperty.IsEnumType))
                {
                    HibernateType underlyingType;
                    if (hibClass.VersionProperty.IsEnumType)
                    {
                        underlyingType = (hibClass.VersionProperty.Type as HibernateEnumType).HibernateUnderlyingDataType;
                    }
                    else
                    {
                        underlyingType = (HibernateType) hibClass.VersionProperty.Type;
                    }
                    if ((underlyingType != HibernateType.Int16) && (underlyingType != HibernateType.Int32) && (underlyingType != HibernateType.Int64))
                    {
                        base.AddError(hibClass, string.Format("Class '{0}': unsaved-value strategy NEGATIVE may only be used with Int16, Int32 and Int64 types.", hibClass.Name));
                    }
                }
                // The greater-than test depends on the declaration order of HibernateLockMode:
                // every value declared after Version is rejected for the root of a Table Per Type
                // hierarchy.
                if (((baseInheritance == null) && (mappingDerivedInheritances.Count > 0)) && ((hibClass.InheritanceType == InheritanceType.TablePerType) && (hibClass.OptimisticLock > HibernateLockMode.Version)))
                {
                    base.AddError(hibClass, string.Format("Class '{0}': optimistic-lock=all|dirty not supported for Table Per Type inheritance.", hibClass.Name));
                }
                // Each column is compared with the later columns. The loop bound Count - 1 skips
                // the last column, which has no later partner, and it also makes lists with zero
                // or one column do nothing.
                IList<KeyValuePair<PropertyMappingKey, HibernateColumn>> allColumns = hibClass.GetAllColumns(false);
                int index = 0;
                while (index < (allColumns.Count - 1))
                {
                    KeyValuePair<PropertyMappingKey, HibernateColumn> pair = allColumns[index];
                    string columnName = pair.Value.GetUsedName(pair.Key);
                    for (int m = index + 1; m < allColumns.Count; m++)
                    {
                        KeyValuePair<PropertyMappingKey, HibernateColumn> otherPair = allColumns[m];
                        // When foreign keys are included in the model, a pair is skipped if one
                        // column comes through a relation property (its path starts with a
                        // RelationProperty) and the other has an empty path. Every other pair
                        // counts as a duplicate when the two resolved column names are equal.
                        if ((!((HibernateModelSettings) base.ContextModel.Settings).IncludeForeignKeysInModel || ((((pair.Key.PropertyPath.Count <= 0) || !(pair.Key.PropertyPath[0] is RelationProperty)) || (otherPair.Key.PropertyPath.Count != 0)) && (((otherPair.Key.PropertyPath.Count <= 0) || !(otherPair.Key.PropertyPath[0] is RelationProperty)) || (pair.Key.PropertyPath.Count != 0)))) && (columnName == otherPair.Value.GetUsedName(otherPair.Key)))
                        {
                            // Columns whose property path contains the "[index]" marker are never
                            // reported as duplicates.
                            if (!pair.Key.PropertyPath.Any<object>(p => object.Equals(p, "[index]")) && !otherPair.Key.PropertyPath.Any<object>(p => object.Equals(p, "[index]")))
                            {
                                // Display name is the mapping key text, plus the owning property's
                                // name when the column belongs to a PropertyMappingValue.
                                string firstName = pair.Key.ToString();
                                if (pair.Value.Owner is PropertyMappingValue)
                                {
                                    firstName = firstName + (pair.Value.Owner as PropertyMappingValue).Property.Name;
                                }
                                string secondName = otherPair.Key.ToString();
                                if (otherPair.Value.Owner is PropertyMappingValue)
                                {
                                    secondName = secondName + (otherPair.Value.Owner as PropertyMappingValue).Property.Name;
                                }
                                base.AddWarning(hibClass, string.Format("Class '{0}': The properties '{1}' and '{2}' use the same database column '{3}'.", new object[] { hibClass.Name, firstName, secondName, columnName }));
                                // Stops at the first duplicate partner, but later columns are
                                // still compared among themselves. For columns A, B and C all
                                // named X, index 0 warns about A and B, and index 1 warns about B
                                // and C, giving two warnings.
                                break;
                            }
                        }
                    }
                    index++;
                }
            }
            // Complex types get the same name check as classes. A property must also differ from
            // the parent property name, but only when that parent property is generated.
            foreach (ComplexType type in this.model.ComplexTypes)
            {
                HibernateComplexType complexType = (HibernateComplexType) type;
                for (int n = 0; n < complexType.Properties.Count; n++)
                {
                    HibernateProperty property = (HibernateProperty) complexType.Properties[n];
                    if (complexType.Name == property.Name)
                    {
                        base.AddError(complexType, string.Format("Type '{0}': The property name '{1}' is not valid. Property name should be different from class name.", complexType.Name, property.Name));
                    }
                    if (complexType.Parent.Generate && (complexType.Parent.Name == property.Name))
                    {
                        base.AddError(complexType, string.Format("Type '{0}': The parent property name '{1}' is not valid. Parent property name should differ from class property names.", complexType.Name, property.Name));
                    }
                    // Properties without an explicit column name are skipped in the duplicate
                    // search. As with classes, only the first later match is reported for each
                    // property.
                    if (!string.IsNullOrEmpty(property.Column.Name))
                    {
                        for (int otherIndex = n + 1; otherIndex < complexType.Properties.Count; otherIndex++)
                        {
                            HibernateProperty otherProperty = (HibernateProperty) complexType.Properties[otherIndex];
                            if (property.Column.Name == otherProperty.Column.Name)
                            {
                                base.AddWarning(complexType, string.Format("Type '{0}': The properties '{1}' and '{2}' use the same database column '{3}'.", new object[] { complexType.Name, property.Name, otherProperty.Name, property.Column.Name }));
                                break;
                            }
                        }
                    }
                }
            }
            // Any parameter whose direction is not In is an error. The DbType of each parameter is
            // checked only for procedure-backed methods, and only when a target server is known
            // and the DbType is non-empty.
            foreach (Method method in this.model.Methods)
            {
                HibernateMethod hibMethod = (HibernateMethod) method;
                foreach (MethodParameter parameter in from p in (IEnumerable<MethodParameter>) hibMethod.Parameters
                    where p.Direction != ParameterDirection.In
                    select p)
                {
                    HibernateParameter hibParameter = (HibernateParameter) parameter;
                    base.AddError(hibMethod, string.Format("The direction of the parameter '{0}' in the method '{1}' is not valid. Only the input parameter direction is supported.", hibParameter.Name, hibMethod.Name));
                }
                if (!string.IsNullOrEmpty(hibMethod.Procedure))
                {
                    foreach (MethodParameter parameter in hibMethod.Parameters)
                    {
                        HibernateParameter hibParameter = (HibernateParameter) parameter;
                        if (((base.TargetServer != null) && !string.IsNullOrEmpty(hibParameter.DbType)) && !base.TargetServer.CheckPredefinedServerType(hibParameter.DbType))
                        {
                            base.AddError(hibMethod, string.Format("The DbType value of the parameter '{0}' in the method '{1}' is not valid. The data type '{2}' is not supported.", new object[] { hibParameter.Name, hibMethod.Name, hibParameter.DbType }));
                        }
                    }
                }
            }
            // Methods with equal signatures are reported on the later method of each pair, and the
            // message shows that method's string form.
            for (int methodIndex = 0; methodIndex < this.model.Methods.Count; methodIndex++)
            {
                for (int otherMethodIndex = methodIndex + 1; otherMethodIndex < this.model.Methods.Count; otherMethodIndex++)
                {
                    if (this.model.Methods[methodIndex].MethodSignature == this.model.Methods[otherMethodIndex].MethodSignature)
                    {
                        base.AddError(this.model.Methods[otherMethodIndex], string.Format("Each method name in a model must be unique. A method with name '{0}' is already defined.", this.model.Methods[otherMethodIndex]));
                    }
                }
            }
            // A typeDef without a full type name is an error. Duplicate typeDef names are reported
            // with no target object, so they are not attached to either typeDef.
            foreach (HibernateTypeDef typeDef in this.model.TypeDefs)
            {
                if (string.IsNullOrEmpty(typeDef.FullTypeName))
                {
                    base.AddError(typeDef, string.Format("The full type name is not specified for typeDef '{0}'.", typeDef.Name));
                }
            }
            for (int typeDefIndex = 0; typeDefIndex < this.model.TypeDefs.Count; typeDefIndex++)
            {
                for (int otherTypeDefIndex = typeDefIndex + 1; otherTypeDefIndex < this.model.TypeDefs.Count; otherTypeDefIndex++)
                {
                    if (this.model.TypeDefs[typeDefIndex].Name == this.model.TypeDefs[otherTypeDefIndex].Name)
                    {
                        base.AddError(null, string.Format("Each typeDef name in a model must be unique. A typeDef with name '{0}' is already defined.", this.model.TypeDefs[otherTypeDefIndex]));
                    }
                }
            }
            // Base language checks run after the model-specific checks and before each
            // association, inheritance and enum adds its own error list.
            base.LanguageSpecificChecks();
            foreach (Association association in this.model.Associations)
            {
                HibernateAssociation hibAssociation = (HibernateAssociation) association;
                base.AddErrorList(hibAssociation, hibAssociation.CheckAssociation(true));
            }
            foreach (Inheritance inheritance in this.model.Inheritances)
            {
                HibernateInheritance hibInheritance = (HibernateInheritance) inheritance;
                base.AddErrorList(hibInheritance, hibInheritance.CheckInheritance(true));
            }
            foreach (EnumType enumType in this.model.EnumTypes)
            {
                base.AddErrorList(enumType, enumType.CheckEnumType());
            }
        }

        /// <summary>
        /// ValidateModelObjects must run before CheckWarnings. Both append to the same base
        /// collections, and neither one clears them.
        /// </summary>
        private void RunValidation()
        {
            this.ValidateModelObjects();
            this.CheckWarnings();
        }

        /// <summary>
        /// Adds the base warnings, then each association's and inheritance's own warnings, then the
        /// Table Per Hierarchy column checks below.
        /// </summary>
        protected override void CheckWarnings()
        {
            base.CheckWarnings();
            foreach (Association association in this.model.Associations)
            {
                base.AddWarningList(association, association.GetWarnings());
            }
            foreach (Inheritance inheritance in this.model.Inheritances)
            {
                base.AddWarningList(inheritance, inheritance.GetWarnings());
            }
            foreach (HibernateClass hibClass in this.model.Classes)
            {
                // Only root classes whose derived inheritances are all Table Per Hierarchy are
                // checked. All returns true on an empty sequence, so a root with no derived
                // classes is checked too, against its own columns alone.
                if (hibClass.DerivedInheritances.All<Inheritance>(i => i.Type == InheritanceType.TablePerHierarchy) && (hibClass.BaseInheritance == null))
                {
                    // Columns of the root and of every class in its DerivedClasses are pooled into
                    // one list and grouped by resolved column name. Groups with a single column
                    // are ignored.
                    List<HibernateColumn> source = new List<HibernateColumn>();
                    source.AddRange(from p in hibClass.GetAllColumns(true) select p.Value);
                    foreach (HibernateClass derivedClass in hibClass.DerivedClasses)
                    {
                        source.AddRange(from p in derivedClass.GetAllColumns(true) select p.Value);
                    }
                    foreach (var selection in from p in source
                        group p by p.GetUsedName())
                    {
                        if (selection.Count<HibernateColumn>() > 1)
                        {
                            // If no column in the group declares an SQL type, the group warns when
                            // two columns owned by PropertyMappingValue belong to properties of
                            // different types. Otherwise only declared SQL types are compared,
                            // ignoring case: "int" and "INT" match, "int" and "bigint" warn, and a
                            // column with no SQL type is ignored.
                            if (selection.All<HibernateColumn>(p => string.IsNullOrEmpty(p.SqlType)))
                            {
                                if (selection.Any<HibernateColumn>(delegate (HibernateColumn p) {
                                    if (p.Owner is PropertyMappingValue)
                                    {
                                        return selection.Any<HibernateColumn>(e => (e != p) && ((e.Owner is PropertyMappingValue) && !object.Equals((e.Owner as PropertyMappingValue).Property.Type, (p.Owner as PropertyMappingValue).Property.Type)));
                                    }
                                    return false;
                                }))
                                {
                                    base.AddWarning(hibClass, string.Format("Invalid polymorphic mappings for inheritance base class '{0}'. Types of the properties, mapped to the same column '{1}' must match.", hibClass.Name, selection.Key));
                                }
                            }
                            else if (selection.Any<HibernateColumn>(delegate (HibernateColumn p) {
                                if (string.IsNullOrEmpty(p.SqlType))
                                {
                                    return false;
                                }
                                return selection.Any<HibernateColumn>(delegate (HibernateColumn e) {
                                    if (e == p)
                                    {
                                        return false;
                                    }
                                    return (!string.IsNullOrEmpty(e.SqlType) && !string.Equals(e.SqlType, p.SqlType, StringComparison.InvariantCultureIgnoreCase));
                                });
                            }))
                            {
                                base.AddWarning(hibClass, string.Format("Invalid polymorphic mappings for the inheritance base class '{0}'. Server type of the column '{1}' in mappings of one property does not matches to the server type of this column in the mappings of another property.", hibClass.Name, selection.Key));
                            }
                        }
                    }
                }
            }
        }
    }
}
