/*
 * Applies user edits and database imports to a LINQ context model: adding and deleting classes,
 * properties, associations, inheritances and methods, changing the connection, and starting code
 * generation. Most changes run inside UndoHelper.ExecuteInTransaction with a delegate that returns
 * bool. When that succeeds, the static ModelChanged event is raised with an ActionType and the
 * affected object. The editor-based adders first show a DialogProvider editor and commit only if
 * it returns true. The selection-based adders map the diagram's selected shapes to domain objects
 * through DiagramSyncService and fill the ends from the last selected classes. The import methods
 * derive names through NamesValidator, look up a Vendor from the connection when none is passed,
 * and report most failures in message boxes instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel.Design;
using System.Globalization;
using System.Windows.Forms;

using System.ComponentModel;
using EntityDeveloper;

using Devart.Ole.UndoManager;
using Devart.Diagram;

namespace EntityDeveloper
{
    public static class ActionProvider
    {
        #region AddNew...
        
        /// <summary>
        /// Creates a class and adds it in an "Add Class" transaction. It returns the new class only
        /// when the transaction reports success; it returns null when contextModel is null or the
        /// transaction returns false.
        /// </summary>
        public static LinqClass AddNewClass(LinqContextModel contextModel)
        {
            if (contextModel != null)
            {
                LinqClass cls = new LinqClass();
                // The name is chosen before the transaction, so the class enters the model already
                // named and distinct from existing classes as NamesValidator judges it.
                cls.Name = NamesValidator.GetValidClassName(contextModel);

                if (UndoHelper.ExecuteInTransaction("Add Class", delegate()
                {
                    contextModel.AddClass(cls);
                    // The event is raised from inside the transaction delegate, so handlers run
                    // before ExecuteInTransaction returns.
                    if (ModelChanged != null)
                        ModelChanged(contextModel, new ModelChangedEventArgs(ActionType.Add, cls));
                    return true;
                }))
                    return cls;
            }
            return null;
        }

        /// <summary>
        /// Adds a class built elsewhere, such as one built by AddTable, using the same transaction
        /// and event as AddNewClass. A null model returns false without touching cls.
        /// </summary>
        public static bool AddClass(LinqContextModel contextModel, LinqClass cls)
        {
            if (contextModel != null)
            {
                return UndoHelper.ExecuteInTransaction("Add Class", delegate()
                {
                    contextModel.AddClass(cls);
                    if (ModelChanged != null)
                        ModelChanged(contextModel, new ModelChangedEventArgs(ActionType.Add, cls));
                    return true;
                });
            }
            return false;
        }

        /// <summary>
        /// Copies the connection string and invariant provider name from the editor form into the
        /// model. Both are assigned when either one differs. For example, the same string with a
        /// different provider still assigns both and returns true.
        /// </summary>
        public static bool ConnectionChanged(ConnectionEditorForm connEditForm, LinqContextModel contextModel)
        {
            if (contextModel != null && connEditForm != null)
            {
                return UndoHelper.ExecuteInTransaction("Connection Changed", delegate()
                {
                    bool connectionChanged = false;
                    string cString = contextModel.Connection.ConnectionString;
                    string cString2 = connEditForm.ConnectionString.ConnectionString;
                    string p = contextModel.Connection.ProviderName;
                    string p2 = connEditForm.CurrentInvariantProviderName;
                    if ((cString != cString2) || (p != p2))
                    {
                        contextModel.Connection.ConnectionString = cString2;
                        contextModel.Connection.ProviderName = p2;
                        connectionChanged = true;
                    }

                    // The Edit event is raised only when something changed, and the return value
                    // reports the same flag.
                    if (connectionChanged && ModelChanged != null)
                        ModelChanged(contextModel, new ModelChangedEventArgs(ActionType.Edit, contextModel.Connection));
                    return connectionChanged;
                });
            }
            return false;
        }

        /// <summary>
        /// Opens the property editor on a new property before adding it. If the editor is
        /// cancelled, no transaction starts and the method returns false.
        /// </summary>
        public static bool AddNewProperty(LinqClass classModel)
        {
            if (classModel != null)
            {
                LinqProperty lProperty = new LinqProperty();
                // ParentClass is set before naming and before the editor, so name validation and
                // the editor can see the owning class even though the property is not yet in its
                // Properties.
                lProperty.ParentClass = classModel;
                lProperty.Name = NamesValidator.GetValidPropertyName(classModel);
                if (DialogProvider.ShowPropertyEditor(lProperty, false))
                {
                    return UndoHelper.ExecuteInTransaction("Add Property", delegate()
                    {
                        // The event sender is the class's context model, which matches the sender
                        // the other adders use.
                        classModel.AddProperty(lProperty);
                        if (ModelChanged != null)
                            ModelChanged(classModel.ContextModel, new ModelChangedEventArgs(ActionType.Add, lProperty));
                        return true;
                    });
                }
            }
            return false;
        }

        /// <summary>
        /// The context is read from the association itself, so newAss must be non-null and already
        /// linked to a model; a null context returns false without showing the editor.
        /// </summary>
        public static bool AddNewAssociation(LinqAssociation newAss)
        {
            LinqContextModel contx = newAss.ContextModel;
            if (contx == null)
                return false;
            if (DialogProvider.ShowAssociationEditor(newAss, false))
            {
                return UndoHelper.ExecuteInTransaction("Add Association", delegate()
                {
                    contx.AddAssociation(newAss);
                    if (ModelChanged != null)
                        ModelChanged(contx, new ModelChangedEventArgs(ActionType.Add, newAss));
                    return true;
                });
            }
            return false;
        }

        /// <summary>
        /// Mirrors AddNewAssociation for inheritances. The editor decides whether the add happens,
        /// and the context comes from the inheritance.
        /// </summary>
        public static bool AddNewInheritance(LinqInheritance inheritance)
        {
            LinqContextModel contx = inheritance.ContextModel;
            if (contx == null)
                return false;
            if (DialogProvider.ShowInheritanceEditor(inheritance, false))
            {
                return UndoHelper.ExecuteInTransaction("Add Inheritance", delegate()
                {
                    contx.AddInheritance(inheritance);
                    if (ModelChanged != null)
                        ModelChanged(contx, new ModelChangedEventArgs(ActionType.Add, inheritance));
                    return true;
                });
            }
            return false;
        }

        #endregion

        #region DeleteObject

        /// <summary>
        /// The checks run in a fixed order. A non-ModelObjectBase argument throws even when
        /// contextModel is null, and passing the model itself throws. Only after those checks does
        /// a null model return false.
        /// </summary>
        public static bool DeleteObject(LinqContextModel contextModel, object o)
        {
            if (!(o is ModelObjectBase))
                throw new System.ArgumentException("Inavlid deletion argument", "o");

            if (o == contextModel)
                throw new System.InvalidOperationException("Can't delete context model");

            if (contextModel == null)
                return false;

            if (UndoHelper.ExecuteInTransaction("Delete", delegate()
            {
                bool deleted = false;
                // The delegate picks the removal by runtime type. Any other ModelObjectBase
                // subtype leaves deleted false, so the transaction reports failure and no event is
                // raised.
                if (o is LinqClass)
                {
                    // With throwException true, a blocked class throws AbortException out of the
                    // delegate instead of returning false.
                    if (CanDeleteClass((LinqClass)o, true))
                        deleted = contextModel.RemoveClass((LinqClass)o);
                }
                else if (o is LinqMethod)
                    deleted = contextModel.Methods.Remove((LinqMethod)o);
                else if (o is LinqAssociation)
                    deleted = contextModel.Associations.Remove((LinqAssociation)o);
                else if (o is LinqInheritance)
                    deleted = contextModel.RemoveInheritance((LinqInheritance)o);
                else if (o is LinqProperty)
                {
                    if (CanDeleteProperty((LinqProperty)o, true))
                        deleted = ((LinqProperty)o).ParentClass.Properties.Remove((LinqProperty)o);
                }
                return deleted;
            }))
            {
                // Unlike the adders, the Remove event is raised after the transaction has returned
                // success.
                if (ModelChanged != null)
                    ModelChanged(contextModel, new ModelChangedEventArgs(ActionType.Remove, o));
                return true;
            }
            return false;
        }

        /// <summary>
        /// The discriminator check comes before the association check, so a property that is both
        /// gets only the discriminator message. The error box is shown in both modes;
        /// throwException only adds the AbortException.
        /// </summary>
        public static bool CanDeleteProperty(LinqProperty property, bool throwException)
        {
            if (property.IsDiscriminator)
            {
                string message = string.Format("The property '{0}' cannot be deleted because it is being used as a Discriminator Property.", property.Name);
                MessageBox.Show(message, "Entity Developer for dotConnect", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (throwException)
                    throw new AbortException(message);
                return false;
            }
            else if (property.IsAssociation)
            {
                string message = string.Format("The property '{0}' cannot be deleted because it is participating in the association.", property.Name);
                MessageBox.Show(message, "Entity Developer for dotConnect", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (throwException)
                    throw new AbortException(message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Scans every method of the class's own context model, and the first method whose
        /// ReferencedClass is this class blocks deletion. A class with no ContextModel is always
        /// deletable.
        /// </summary>
        public static bool CanDeleteClass(LinqClass cls, bool throwException)
        {
            if (cls.ContextModel != null)
            {
                foreach (LinqMethod lMethod in cls.ContextModel.Methods)
                {
                    if (lMethod.ReferencedClass == cls)
                    {
                        string message = "The selected class cannot be deleted because it is used as the return type for one or more DataContext methods.";
                        MessageBox.Show(message, "Entity Developer for dotConnect", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        if (throwException)
                            throw new AbortException(message);
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion

        #region AddNew... by selection

        /// <summary>
        /// Fills the inheritance ends from the diagram selection, then hands it to
        /// AddNewInheritance, which always shows the editor. If the selection is null, the ends
        /// keep whatever the caller set.
        /// </summary>
        public static bool AddInheritance(LinqInheritance inheritance, Diagram diagram)
        {
            DiagramSyncService dSync = diagram.GetService<DiagramSyncService>();
            IModel[] models = diagram.ControllerService.SelectionService.ModelSelections;
            object[] domainModels;
            if (models != null)
            {
                domainModels = System.Array.ConvertAll<IModel, object>(models, delegate(IModel m) { return dSync.GetDomainModel(m); });
                int i;
                // Walks the selection backwards. The last selected LinqClass becomes DerivedClass,
                // and the nearest earlier one becomes BaseClass. For example, [A, note, B] gives
                // derived B and base A; entries that are not classes are skipped.
                for (i = domainModels.Length - 1; i >= 0; i--)
                {
                    if (domainModels[i] is LinqClass)
                    {
                        inheritance.DerivedClass = (LinqClass)domainModels[i];
                        // break skips the loop's own decrement, so this manual step is needed.
                        // Without it, the second loop would start on the same element and make it
                        // the base as well.
                        i--;
                        break;
                    }
                }

                for (; i >= 0; i--)
                {
                    if (domainModels[i] is LinqClass)
                    {
                        inheritance.BaseClass = (LinqClass)domainModels[i];
                        break;
                    }
                }
            }

            // When both ends are set, CheckAddInheritance validates the pair. Only an
            // InvalidOperationException is caught; it moves the derived class to the base end and
            // clears the derived end, so the editor opens with one end filled.
            if (inheritance.DerivedClass != null && inheritance.BaseClass != null)
            {
                try
                {
                    LinqInheritance.CheckAddInheritance(inheritance.ContextModel, inheritance);
                }
                catch (System.InvalidOperationException)
                {
                    inheritance.BaseClass = inheritance.DerivedClass;
                    inheritance.DerivedClass = null;
                }
            }
            else if (inheritance.DerivedClass != null && inheritance.BaseClass == null)
            { // user mark  from and to
                inheritance.BaseClass = inheritance.DerivedClass;
                inheritance.DerivedClass = null;
            }

            return AddNewInheritance(inheritance);
        }

        /// <summary>
        /// Same selection rule as AddInheritance. The last selected class becomes the child and the
        /// previous one the parent, and a single class goes to the parent end. No validity check is
        /// made before the editor opens.
        /// </summary>
        public static bool AddAssociation(LinqContextModel contextModel, Diagram diagram)
        {
            LinqAssociation newAss = new LinqAssociation();
            newAss.ContextModel = contextModel;

            DiagramSyncService dSync = diagram.GetService<DiagramSyncService>();
            IModel[] models = diagram.ControllerService.SelectionService.ModelSelections;
            object[] domainModels;
            if (models != null)
            {
                domainModels = System.Array.ConvertAll<IModel, object>(models, delegate(IModel m) { return dSync.GetDomainModel(m); });
                int i;
                for (i = domainModels.Length - 1; i >= 0; i--)
                {
                    if (domainModels[i] is LinqClass)
                    {
                        newAss.Child.RelationClass = (LinqClass)domainModels[i];
                        i--;
                        break;
                    }
                }

                for (; i >= 0; i--)
                {
                    if (domainModels[i] is LinqClass)
                    {
                        newAss.Parent.RelationClass = (LinqClass)domainModels[i];
                        break;
                    }
                }
            }

            if(newAss.Child.RelationClass != null && newAss.Parent.RelationClass == null)
            {
                newAss.Parent.RelationClass = newAss.Child.RelationClass;
                newAss.Child.RelationClass = null;
            }

            // The association is added only if the editor dialog in AddNewAssociation is
            // confirmed.
            return AddNewAssociation(newAss);
        }

        #endregion

        /// <summary>
        /// Static event, so a handler stays attached until it is removed. The sender is the context
        /// model, and the args carry the action and the touched object.
        /// </summary>
        public static event ModelChangedEventHandler ModelChanged;

        #region Generate

        /// <summary>
        /// Errors stop generation after the error list is shown. Warnings alone show the list and
        /// then an OK/Cancel prompt, where anything but OK aborts.
        /// </summary>
        public static void GenerateModel(LinqContextModel contextModel)
        {
            if (contextModel != null)
            {
                List<string> errors = contextModel.GetModelErrors();
                List<string> warnings = contextModel.GetModelWarnings();

                if (errors.Count > 0)
                {
                    ErrorListDialog errorDialog = new ErrorListDialog(errors, warnings);
                    errorDialog.ShowDialog();
                    return;
                }
                else if (warnings.Count > 0)
                {
                    ErrorListDialog errorDialog = new ErrorListDialog(errors, warnings);
                    errorDialog.ShowDialog();
                    if (MessageBox.Show("Some warnings were encountered. Click OK to proceed with generating, or Cancel to abort it.", "Entity Developer for dotConnect", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                        return;
                }

                bool dialogResult = true;
                // A missing destination folder or template forces the project properties dialog,
                // and generation proceeds only if that dialog returns true.
                if (string.IsNullOrEmpty(contextModel.ProjectSettings.DestinationFolder) || string.IsNullOrEmpty(contextModel.ProjectSettings.Template))
                    dialogResult = DialogProvider.ShowProjectPropertiesDialog(contextModel, true);
                if (dialogResult)
                {
                    // Exceptions from building or showing the Generator are shown as an error box
                    // and not rethrown.
                    try
                    {
                        Generator Generator = new Generator(contextModel);
                        Generator.ShowDialog();
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Entity Developer for dotConnect", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
        #endregion

        #region Import DB Objects

        /// <summary>
        /// Builds a LinqMethod from a database routine's name, schema, parameter rows and
        /// result-column rows, then adds it to the model. methodBase is cleared first so every
        /// early return leaves the out value null.
        /// </summary>
        internal static bool AddFunction(LinqContextModel contextModel, Vendor vendor, DatabaseMethod objectInfo, out ModelObjectBase methodBase, bool use_database_names, NameConverterLexicalType predefined_name_converter, bool throw_events)
        {
            methodBase = null;
            if (contextModel == null)
                return false;
            string functionName = string.Empty;
            functionName = Convert.ToString(objectInfo.DbObject()["Name"].ToString(), CultureInfo.CurrentCulture);
            if (string.IsNullOrEmpty(functionName))
                return false;

            string methodName = functionName;
            if (!NamesValidator.IsValidIdentifier(methodName))
                methodName = NamesValidator.GetValidIdentifier(methodName);
            // Naming rules apply only when database names are kept or a converter other than Auto
            // is chosen. An empty result from ApplyRuleWordsToWord falls back to the identifier.
            if (use_database_names || (predefined_name_converter != NameConverterLexicalType.Auto))
            {
                string newName = NamesValidator.ApplyRuleWordsToWord(methodName, use_database_names, predefined_name_converter);
                if (newName == string.Empty)
                    newName = methodName;
                methodName = newName;
            }

            string sSchemaName = Convert.ToString(objectInfo.DbObject()["Schema"].ToString(), CultureInfo.CurrentCulture);
            // The schema is checked after the name, so an empty name returns false before a
            // missing schema can throw.
            if (string.IsNullOrEmpty(sSchemaName))
                throw new System.ArgumentNullException("Schema");

            // When no vendor is passed, one is looked up from the connection, and any failure is
            // swallowed. With a null vendor, parameter and column types stay unset, sources are
            // not quoted, and a scalar return type stays empty.
            if (vendor == null)
            {
                try
                {
                    if (contextModel.Connection.ProviderName != null && contextModel.Connection.ProviderName != string.Empty && ProvidersManager.IsSupportProvider(contextModel.Connection.ProviderName, false))
                        vendor = ProvidersManager.GetVendor(contextModel.Connection.ProviderName, contextModel.Connection.ConnectionString);
                }
                catch
                {
                }
            }

            bool bReturnScalar = false;
            string returnFrom = string.Empty;
            List<MethodParameter> parameters = new List<MethodParameter>();
            MethodParameter parameter = null;
            try
            {
                if (objectInfo.MethodParameters() != null)
                {
                    // Parameter rows are taken in Position order. A row whose IS_RESULT contains
                    // YES marks a scalar return and is not added as a parameter.
                    foreach (DataRow dr in objectInfo.MethodParameters().Select(string.Empty, "Position"))
                    {
                        if (dr["IS_RESULT"].ToString().ToUpper().Contains("YES"))
                        {
                            bReturnScalar = true;
                            if (vendor != null)
                                returnFrom = vendor.GetTypeFromServerType(dr["DataType"].ToString(), dr["Length"].ToString()).FullName;
                        }
                        else
                        {
                            parameter = new MethodParameter();
                            string nameValue = NamesValidator.GetValidIdentifier(Convert.ToString(dr["Name"].ToString(), CultureInfo.CurrentCulture));

                            if (use_database_names || (predefined_name_converter != NameConverterLexicalType.Auto))
                            {
                                string newName = NamesValidator.ApplyRuleWordsToWord(nameValue, use_database_names, predefined_name_converter);
                                if (newName == string.Empty)
                                    newName = NamesValidator.GetValidIdentifier(Convert.ToString(dr["Name"].ToString(), CultureInfo.CurrentCulture));
                                nameValue = newName;
                                // Duplicate parameter names get numeric suffixes, but only inside
                                // the conversion branch. If the list already holds "id" and "id1",
                                // a third "id" becomes "id2", because j starts at 1 for each row.
                                int j = 1;
                                string nameTemp = nameValue;
                                bool found = true;
                                while (found)
                                {
                                    found = false;
                                    foreach (MethodParameter m in parameters)
                                    {
                                        if (nameTemp == m.Name)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (found)
                                        nameTemp = nameValue + (j++).ToString();
                                }
                                nameValue = nameTemp;
                            }

                            parameter.Name = nameValue;

                            if (vendor != null)
                            {
                                parameter.Type = vendor.GetTypeFromServerType(dr["DataType"].ToString(), dr["Length"].ToString()).FullName;
                                parameter.DbType = vendor.GetServerDataType(dr["DataType"].ToString(), dr["Length"].ToString(), dr["Precision"].ToString(), dr["Scale"].ToString());
                            }
                            // Direction is matched after upper-casing, and any value other than
                            // IN, OUT or INOUT leaves Direction at its default.
                            switch (dr["Direction"].ToString().ToUpper())
                            {
                                case "IN":
                                    parameter.Direction = ParameterDirection.Input;
                                    break;
                                case "OUT":
                                    parameter.Direction = ParameterDirection.Output;
                                    break;
                                case "INOUT":
                                    parameter.Direction = ParameterDirection.InputOutput;
                                    break;
                            }
                            parameters.Add(parameter);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // An exception stops the remaining parameter rows, but the parameters gathered so
                // far are kept and the import continues.
                MessageBox.Show(ex.Message, "Entity Developer for dotConnect", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            List<MethodColumn> columns = new List<MethodColumn>();
            MethodColumn column = null;
            try
            {
                if (objectInfo.Columns() != null)
                {
                    // Column rows are taken in Ordinal order. An empty name becomes "column", so
                    // two unnamed columns end up as "column" and "column1".
                    foreach (DataRow dr in objectInfo.Columns().Select(string.Empty, "Ordinal"))
                    {
                        column = new MethodColumn(string.Empty);
                        string nameValue = Convert.ToString(dr["Name"].ToString(), CultureInfo.CurrentCulture);
                        if (!string.IsNullOrEmpty(nameValue))
                            nameValue = NamesValidator.GetValidIdentifier(nameValue);
                        else
                            nameValue = "column";

                        if (use_database_names || (predefined_name_converter != NameConverterLexicalType.Auto))
                        {
                            string newName = NamesValidator.ApplyRuleWordsToWord(nameValue, use_database_names, predefined_name_converter);
                            if (newName == string.Empty)
                                newName = NamesValidator.GetValidIdentifier(Convert.ToString(dr["Name"].ToString(), CultureInfo.CurrentCulture));
                            nameValue = newName;
                        }
                            // Unlike parameters, columns are always deduplicated, whether or not a
                            // name converter applied.
                            int j = 1;
                            string nameTemp = nameValue;
                            bool found = true;
                            while (found)
                            {
                                found = false;
                                foreach (MethodColumn m in columns)
                                {
                                    if (nameTemp == m.Name)
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                if (found)
                                    nameTemp = nameValue + (j++).ToString();
                            }
                            nameValue = nameTemp;

                        column.Name = nameValue;

                        // Source keeps the raw database column name, quoted by the vendor when one
                        // exists, so a renamed Name still maps back to the real column.
                        if (vendor != null)
                            column.Source = vendor.QuoteIfNeed(Convert.ToString(dr["Name"].ToString(), CultureInfo.CurrentCulture));
                        else
                            column.Source = Convert.ToString(dr["Name"].ToString(), CultureInfo.CurrentCulture);

                        if (vendor != null)
                        {
                            column.Type = vendor.GetTypeFromServerType(dr["DataType"].ToString(), dr["Length"].ToString()).FullName;
                            column.DbType = vendor.GetServerDataType(dr["DataType"].ToString(), dr["Length"].ToString(), dr["Precision"].ToString(), dr["Scale"].ToString());
                        }
                        // bool.Parse throws on anything but a true/false text, such as an empty
                        // value. The catch below then stops the remaining columns.
                        column.CanBeNull = bool.Parse(dr["Nullable"].ToString());

                        columns.Add(column);
                    }
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "Entity Developer for dotConnect", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            int suffix = 1;
            string validMethodName = methodName;
            // The method name gets suffixes until NamesValidator accepts it together with the
            // parameter list. For example, if "GetOrders" is taken, the next tries are
            // "GetOrders1" and then "GetOrders2".
            while (!NamesValidator.IsValidMethodName(contextModel, validMethodName, parameters))
            {
                validMethodName = methodName + (suffix++);
            }
            methodName = validMethodName;

            methodBase = new LinqMethod();
            methodBase.Name = methodName;
            ((LinqMethod)methodBase).ElementTypeName = NamesValidator.GetValidMethodElementTypeName(contextModel, functionName + "Result");
            ((LinqMethod)methodBase).MethodType = (objectInfo.DbObjectType() == DbObjectType.Function) ? MethodType.TableValuedFunction : MethodType.StoredProcedure;

            if (bReturnScalar)
            {
                ((LinqMethod)methodBase).MethodType = MethodType.ScalarValuedFunction;
                ((LinqMethod)methodBase).ReturnType = returnFrom;
            }
            else if (((LinqMethod)methodBase).MethodType == MethodType.TableValuedFunction)
                ((LinqMethod)methodBase).ReturnType = "(Auto-generated Type)";
            else if (((LinqMethod)methodBase).MethodType == MethodType.StoredProcedure)
            {
                if (columns.Count == 0)
                    ((LinqMethod)methodBase).ReturnType = "(none)";
                else
                    ((LinqMethod)methodBase).ReturnType = "(Auto-generated Type)";
            }

            // Schema and name are quoted separately and joined with a dot.
            if (vendor != null)
                ((LinqMethod)methodBase).Source = vendor.QuoteIfNeed(sSchemaName) + "." + vendor.QuoteIfNeed(functionName);
            else
                ((LinqMethod)methodBase).Source = sSchemaName + "." + functionName;

            foreach (MethodParameter mp in parameters)
                ((LinqMethod)methodBase).Parameters.Add(mp);
            foreach (MethodColumn mc in columns)
                ((LinqMethod)methodBase).Columns.Add(mc);

            bool added = false;
            try
            {
                // AddMethod is called directly, not through an undo transaction. If it throws,
                // false is returned but methodBase still refers to the built method.
                contextModel.AddMethod(((LinqMethod)methodBase));
                added = true;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "Entity Developer for dotConnect", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (!added)
                return added;

            // The Add event is raised only when throw_events is true.
            if (throw_events && ModelChanged != null)
                ModelChanged(contextModel, new ModelChangedEventArgs(ActionType.Add, methodBase));

            return true;
        }

        /// <summary>
        /// Builds a LinqClass from a table's name, schema and column rows, adds it through
        /// AddClass, and then asks the model to find relations for it. classBase is cleared first
        /// so every early return leaves the out value null.
        /// </summary>
        internal static bool AddTable(LinqContextModel contextModel, Vendor vendor, DatabaseMethod objectInfo, out ModelObjectBase classBase, bool use_database_names, NameConverterLexicalType predefined_name_converter)
        {
            classBase = null;
            if (contextModel == null)
                return false;
            string tableName = string.Empty;
            tableName = Convert.ToString(objectInfo.DbObject()["Name"].ToString(), CultureInfo.CurrentCulture);
            if (string.IsNullOrEmpty(tableName))
                return false;

            string className = tableName;
            if (!NamesValidator.IsValidIdentifier(className))
                className = NamesValidator.GetValidIdentifier(className);
            if (use_database_names || (predefined_name_converter != NameConverterLexicalType.Auto))
            {
                string newName = NamesValidator.ApplyRuleWordsToWord(className, use_database_names, predefined_name_converter);
                if (newName == string.Empty)
                    newName = className;
                className = newName;
            }

            // Singularizing happens after conversion and before the uniqueness loop, so any
            // numeric suffix is appended to the singular form.
            className = NamesValidator.GetSingularName(className);
            int suffix = 1;
            string validClassName = className;
            while (!NamesValidator.IsValidClassName(contextModel, validClassName))
            {
                validClassName = className + (suffix++);
            }
            className = validClassName;

            string sSchemaName = Convert.ToString(objectInfo.DbObject()["Schema"].ToString(), CultureInfo.CurrentCulture);
            // The schema is checked only after the class name has been derived, so an empty table
            // name returns false before this throw.
            if (sSchemaName == null || sSchemaName == string.Empty)
                throw new System.ArgumentNullException("Schema");

            classBase = new LinqClass();
            classBase.Name = className;

            // Vendor lookup works as in AddFunction: failures are swallowed and a null vendor
            // leaves names unquoted and ServerDataType unset.
            if (vendor == null)
            {
                try
                {
                    if (contextModel.Connection.ProviderName != null && contextModel.Connection.ProviderName != string.Empty && ProvidersManager.IsSupportProvider(contextModel.Connection.ProviderName, false))
                        vendor = ProvidersManager.GetVendor(contextModel.Connection.ProviderName, contextModel.Connection.ConnectionString);
                }
                catch
                {
                }
            }
            if (vendor != null)
                ((LinqClass)classBase).Source = vendor.QuoteIfNeed(sSchemaName) + "." + vendor.QuoteIfNeed(tableName);
            else
                ((LinqClass)classBase).Source = sSchemaName + "." + tableName;

            LinqProperty property = null;

            try
            {
                if (objectInfo.Columns() != null)
                {
                    // Columns are read in the table's row order, with no sort, unlike AddFunction.
                    for (int i = 0; i < objectInfo.Columns().Rows.Count; i++)
                    {
                        property = new LinqProperty();
                        string nameValue = NamesValidator.GetValidIdentifier(Convert.ToString(objectInfo.Columns().Rows[i]["Name"].ToString(), CultureInfo.CurrentCulture));
                        if (use_database_names || (predefined_name_converter != NameConverterLexicalType.Auto))
                        {
                            string newName = NamesValidator.ApplyRuleWordsToWord(nameValue, use_database_names, predefined_name_converter);
                            if (newName == string.Empty)
                                newName = NamesValidator.GetValidIdentifier(Convert.ToString(objectInfo.Columns().Rows[i]["Name"].ToString(), CultureInfo.CurrentCulture));
                            nameValue = newName;
                        }

                        int j = 1;
                        string nameTemp = nameValue;
                        // Each property name is tested against the class being built, so suffixes
                        // avoid clashes with properties already added in this loop.
                        while (!NamesValidator.IsValidPropertyName(((LinqClass)classBase), nameTemp))
                            nameTemp = nameValue + (j++).ToString();

                        property.Name = nameTemp;
                        if (vendor != null)
                            property.Source = vendor.QuoteIfNeed(Convert.ToString(objectInfo.Columns().Rows[i]["Name"].ToString(), CultureInfo.CurrentCulture));
                        else
                            property.Source = Convert.ToString(objectInfo.Columns().Rows[i]["Name"].ToString(), CultureInfo.CurrentCulture);

                        // The type string is copied straight from the DataType cell and is not
                        // mapped through the vendor.
                        property.Type = objectInfo.Columns().Rows[i]["DataType"].ToString();

                        property.PrimaryKey = bool.Parse(objectInfo.Columns().Rows[i]["IsKey"].ToString());
                        bool autoIncrement = bool.Parse(objectInfo.Columns().Rows[i]["IsAutoIncrement"].ToString());
                        bool autoGenerated = bool.Parse(objectInfo.Columns().Rows[i]["IsExpression"].ToString());
                        if (autoIncrement || autoGenerated)
                            property.AutoGeneratedValue = true;
                        else
                            property.AutoGeneratedValue = false;
                        if (property.PrimaryKey)
                            property.Nullable = false;
                        else
                            property.Nullable = bool.Parse(objectInfo.Columns().Rows[i]["Nullable"].ToString());
                        if (property.AutoGeneratedValue && property.PrimaryKey)
                            property.AutoSync = PropertyAutoSync.OnInsert;
                        string isRowVersion = objectInfo.Columns().Rows[i]["IsRowVersion"].ToString();
                        // An empty IsRowVersion cell means false; any other value must parse as a
                        // boolean or the loop stops.
                        if (isRowVersion != string.Empty)
                            property.IsVersion = bool.Parse(isRowVersion);
                        else
                            property.IsVersion = false;

                        if (vendor != null)
                            property.ServerDataType = vendor.GetServerDataType(objectInfo.Columns().Rows[i]);
                        property.ReadOnly = bool.Parse(objectInfo.Columns().Rows[i]["IsReadOnly"].ToString());

                        ((LinqClass)classBase).AddProperty(property);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // After an exception, the class keeps the properties added before the failing row
                // and is still added to the model below.
                MessageBox.Show(ex.Message, "Entity Developer for dotConnect", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            bool added = false;
            try
            {
                // Going through AddClass places the add in an "Add Class" transaction and always
                // raises ModelChanged; there is no throw_events switch here.
                added = AddClass(contextModel, ((LinqClass)classBase));
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "Entity Developer for dotConnect", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (!added)
                return added;

            // Relations are searched only after a successful add, and the vendor passed may still
            // be null.
            contextModel.FindRelations(((LinqClass)classBase), vendor);

            return true;
        }
        #endregion
    }

    #region ModelObjectArgs

    /// <summary>
    /// Immutable pair of the action and the touched object, set only in the constructor. The object
    /// is typed as object because senders pass classes, properties, methods, associations,
    /// inheritances or the connection.
    /// </summary>
    public class ModelChangedEventArgs : System.EventArgs
    {
        private ActionType _type;
        private object _modelObject;

        public ModelChangedEventArgs(ActionType actionType, object modelObject)
        {
            _type = actionType;
            _modelObject = modelObject;
        }

        public ActionType ActionType { get { return _type; } }
        public object ModelObject { get { return _modelObject; } }
    }

    #endregion
}
