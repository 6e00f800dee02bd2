/*
 * Keeps an in-memory data-context model of classes, associations, inheritance links and methods,
 * and moves it to and from a DBML-style XML file plus a sibling .settings file. Edits go through
 * the Add and Remove methods, which check names and keep inheritance discriminator and
 * default-class links in step, while GetModelErrors and GetModelWarnings scan the whole model
 * without changing it. FindRelations asks a database vendor for foreign keys and turns those that
 * match mapped classes into new associations. LoadFromFile reads the XML in one forward pass,
 * recursing into nested Type elements for inheritance, and resolves association ends and key lists
 * by name only after the pass. SaveToFile writes tables before functions, so method element types
 * can refer to class Ids written earlier in the same file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.IO;
using System.Xml;


namespace EntityDeveloper
{
    /// <summary>
    /// Root object of one model. It owns the Class, Association, Inheritance and Method collections
    /// and the Connection, and carries the data-context settings written to the Database element.
    /// Objects added through AddClass, AddMethod, AddAssociation or AddInheritance get their
    /// ContextModel set to this instance before they are stored.
    /// </summary>
    public class ContextModel : ModelObjectBase
    {
        /// <summary>
        /// Maps the labels a type picker can show to the full CLR type names stored in
        /// Property.Type; for example, the key "int (System.Int32)" gives "System.Int32". The
        /// dictionary is static and public, so every model shares one instance and any code can
        /// change it.
        /// </summary>
        public static Dictionary<string, string> DataTypes;

        /// <summary>
        /// Runs once, before the first use of ContextModel. Each Add throws on a repeated key, so
        /// every label in the list must stay unique or the type fails to initialize.
        /// </summary>
        static ContextModel()
        {
            DataTypes = new Dictionary<string, string>();

            DataTypes.Add("Binary (System.Data.Linq.Binary)", "System.Data.Linq.Binary");
            DataTypes.Add("bool (System.Boolean)", "System.Boolean");
            DataTypes.Add("byte (System.Byte)", "System.Byte");
            DataTypes.Add("byte[] (System.Byte[])", "System.Byte[]");
            DataTypes.Add("char (System.Char)", "System.Char");
            DataTypes.Add("datetime (System.DateTime)", "System.DateTime");
            DataTypes.Add("decimal (System.Decimal)", "System.Decimal");
            DataTypes.Add("double (System.Double)", "System.Double");
            DataTypes.Add("guid (System.Guid)", "System.Guid");
            DataTypes.Add("short (System.Int16)", "System.Int16");
            DataTypes.Add("int (System.Int32)", "System.Int32");
            DataTypes.Add("long (System.Int64)", "System.Int64");
            DataTypes.Add("object (System.Object)", "System.Object");
            DataTypes.Add("sbyte (System.SByte)", "System.SByte");
            DataTypes.Add("float (System.Single)", "System.Single");
            DataTypes.Add("string (System.String)", "System.String");
            DataTypes.Add("timespan (System.TimeSpan)", "System.TimeSpan");
            DataTypes.Add("ushort (System.UInt16)", "System.UInt16");
            DataTypes.Add("uint (System.UInt32)", "System.UInt32");
            DataTypes.Add("ulong (System.UInt64)", "System.UInt64");
        }

        /// <summary>
        /// Sets defaults that SaveToFile leaves out of the file when they are unchanged: Public
        /// access, no serialization and empty namespaces. baseClass starts empty, so the BaseClass
        /// getter resolves it from the connection's provider on first read.
        /// </summary>
        public ContextModel()
        {
            access = ClassAccess.Public;
            this.baseClass = string.Empty;
            this.connection = new Connection();
            this.contextNamespace = string.Empty;
            this.entityNamespace = string.Empty;
            this.serializationMode = SerializationMode.None;
            // The four collections are created here and never replaced; the Classes, Associations,
            // Inheritances and Methods properties hand out these same instances.
            this.classes = new Devart.ObjectModel.ObservableCollection<Class>();
            this.associations = new Devart.ObjectModel.ObservableCollection<Association>();
            this.inheritances = new Devart.ObjectModel.ObservableCollection<Inheritance>();
            this.methods = new Devart.ObjectModel.ObservableCollection<Method>();
            this.database = "DataSource";
            this.projectSettings = new ProjectSettings();
        }

        /// <summary>
        /// Adds a class only after its name passes both checks. On either failure nothing changes
        /// and InvalidOperationException is thrown. LoadFromFile adds every class it reads through
        /// here, so a file with an unacceptable class name stops the whole load.
        /// </summary>
        public void AddClass(Class cls)
        {
            // Null and empty names both count as missing.
            if (cls.Name == null || cls.Name == string.Empty)
            {
                throw new InvalidOperationException("Can't add the class. A class name must be specified.");
            }
            if (NamesValidator.IsValidClassName(this, cls.Name))
            {
                // Ownership is set before the class enters Classes, so anything that reacts to the
                // collection already sees the class tied to this model.
                cls.ContextModel = this;
                Classes.Add(cls);
            }
            else
            {
                throw new InvalidOperationException("Invalid class name.");
            }
        }

        /// <summary>
        /// Rejects an unnamed method, and one for which NamesValidator.IsMethodExists reports a
        /// match on name and parameter list. Otherwise the method is tied to this model and
        /// appended to Methods.
        /// </summary>
        public void AddMethod(Method method)
        {
            if (method.Name == null || method.Name == string.Empty)
            {
                throw new InvalidOperationException("Can't add the method. A method name must be specified.");
            }
            if (NamesValidator.IsMethodExists(this, method.Name, method.Parameters))
            {
                throw new InvalidOperationException("Can't add the method.");
            }
            method.ContextModel = this;
            Methods.Add(method);
        }

        /// <summary>
        /// Checks, renames and stores an association. CheckAssociation receives the caller's flag
        /// for property type checks. The stored name is whatever
        /// NamesValidator.GetValidAssociationName returns for this model, so the caller's name may
        /// be replaced. FindRelations calls this with false and discards any exception.
        /// </summary>
        public void AddAssociation(Association association, bool checkPropertiesType)
        {
            Association.CheckAssociation(association, true, checkPropertiesType);
            association.Name = NamesValidator.GetValidAssociationName(this, association);
            association.ContextModel = this;
            Associations.Add(association);
        }

        /// <summary>
        /// Convenience overload that always asks for property type checks.
        /// </summary>
        public void AddAssociation(Association association)
        {
            AddAssociation(association, true);
        }

        /// <summary>
        /// Adds an inheritance link once CheckAddInheritance accepts it. It then moves
        /// discriminator values so the new link fits any hierarchy that already hangs below the
        /// derived class, and finally lets Inheritance.SyncInheritance run on the finished link.
        /// </summary>
        public void AddInheritance(Inheritance inheritance)
        {
            Inheritance.CheckAddInheritance(this, inheritance);

            inheritance.ContextModel = this;
            Inheritances.Add(inheritance);

            // When the derived class already heads other links, the base-class discriminator value
            // of its first such link moves onto this new link as the derived value, and every one
            // of those links loses its base value. Example: B heads B→C with base value "B";
            // adding A→B sets A→B's derived value to "B" and clears it on B→C.
            if (inheritance.DerivedClass.DerivedInheritances.Count > 0)
            {
                inheritance.DerivedClassDiscriminatorValue = inheritance.DerivedClass.DerivedInheritances[0].BaseClassDiscriminatorValue;

                foreach (Inheritance inh in inheritance.DerivedClass.DerivedInheritances)
                {
                    inh.BaseClassDiscriminatorValue = null;
                }
            }

            // Runs last, after the discriminator values above are final.
            Inheritance.SyncInheritance(inheritance);
        }

        /// <summary>
        /// Before removing the class, detaches it from every inheritance link that names it as the
        /// default class or whose discriminator property belongs to it, so no link keeps pointing
        /// at the class or its property. No other collection is changed. Returns the result of
        /// Classes.Remove, and the detaching happens even when the class was not in the collection.
        /// </summary>
        public bool RemoveClass(Class cls)
        {
            //remove inheritanceDefault for all inheritance object associated with the cls
            foreach (Inheritance inheritance in Inheritances)
            {
                // Compared by reference, so another class with equal values is not affected.
                if (object.ReferenceEquals(inheritance.InheritanceDefault, cls))
                {
                    inheritance.InheritanceDefault = null;
                }

                //remove DiscriminatorProperty for all inheritance object associated with the cls
                if (cls.Properties.Contains(inheritance.DiscriminatorProperty))
                {
                    inheritance.DiscriminatorProperty = null;
                }
            }

            return Classes.Remove(cls);
        }

        /// <summary>
        /// Removes an inheritance link and clears values that depend on it. Every link that
        /// Inheritance.GetChildInheritances returns for the base class first loses its
        /// discriminator property and base value, whether or not the removal then succeeds.
        /// </summary>
        public bool RemoveInheritance(Inheritance inheritance)
        {
            List<Inheritance> childInheritances = Inheritance.GetChildInheritances(inheritance.BaseClass);
            foreach (var inheritance1 in childInheritances)
            {
                inheritance1.DiscriminatorProperty = null;
                inheritance1.BaseClassDiscriminatorValue = null;
            }

            bool isRemove = Inheritances.Remove(inheritance);

            // References to the removed derived class as an inheritance default are cleared only
            // after a successful removal.
            if (isRemove)
            {
                //sync inheritance default
                Inheritance item;
                // Walks up the BaseInheritance chain to the topmost link of the hierarchy, and
                // clears that link's default when it is the removed derived class. Example: for
                // A→B→C with B→C removed, the walk starts at A→B, finds that A has no base link,
                // and clears A→B's default if it is C.
                if (inheritance.BaseClass.BaseInheritance != null)
                {
                    item = inheritance.BaseClass.BaseInheritance;
                    while (item != null)
                    {
                        if (item.BaseClass.BaseInheritance == null)
                        {
                            //we found the top parent
                            if (!object.ReferenceEquals(item.InheritanceDefault, inheritance.DerivedClass))
                            {
                                break;
                            }
                            item.InheritanceDefault = null;
                            break;
                        }
                        else
                        {
                            item = item.BaseClass.BaseInheritance;
                        }
                    }
                }
                else
                {
                    // With no link above it, the removed link itself counts as the top, so the
                    // sweep below covers the children of its own base class.
                    item = inheritance;
                }

                // Every child link of the top base class then loses its default when that default
                // is the removed derived class.
                List<Inheritance> list1 = Inheritance.GetChildInheritances(item.BaseClass);
                foreach (Inheritance inheritance1 in list1)
                {
                    if (object.ReferenceEquals(inheritance1.InheritanceDefault, inheritance.DerivedClass))
                    {
                        inheritance1.InheritanceDefault = null;
                    }
                }
            }
            return isRemove;
        }

        /// <summary>
        /// Runs the same check and sets the same ownership as AddInheritance, but moves no
        /// discriminator values and does no sync. ReadClass uses it because the values it reads
        /// from the file are already in place.
        /// </summary>
        internal void AddInheritanceInternal(Inheritance inheritance)
        {
            Inheritance.CheckAddInheritance(this, inheritance);
            inheritance.ContextModel = this;
            Inheritances.Add(inheritance);
        }

        /// <summary>
        /// Empties inheritances and associations before classes, so the links are gone before the
        /// classes they refer to. Methods are left as they are.
        /// </summary>
        public void Clear()
        {
            Inheritances.Clear();
            Associations.Clear();
            Classes.Clear();
        }

        /// <summary>
        /// Collects readable error messages without changing the model; an empty list means nothing
        /// was found. Class checks run first, and then each association and each inheritance link
        /// adds its own messages.
        /// </summary>
        public List<string> GetModelErrors()
        {
            List<string> list = new List<string>();
            foreach (Class current in Classes)
            {
                for (int i = 0; i < current.Properties.Count; i++)
                {
                    // A property named like its class is reported, and checking of that property
                    // goes on.
                    if (current.Name == current.Properties[i].Name)
                    {
                        list.Add(string.Format("The Name value '{0}' in the Column element of the Type element '{1}' is not valid. Property name should be different from class name.", current.Properties[i].Name, current.Name));
                    }
                    // An invalid property name is reported, and the break skips the rest of that
                    // class's properties.
                    if (!NamesValidator.IsValidIdentifier(current.Properties[i].Name))
                    {
                        list.Add(string.Format("The Name value '{0}' in the Column element of the Type element '{1}' is not valid.", current.Properties[i].Name, current.Name));
                        break;
                    }
                    // Duplicate column check: each property is compared with the ones after it,
                    // and the first later match on the same non-empty Source gives one message.
                    // Example: three properties mapped to column "ID" give two messages, from the
                    // pairs (0,1) and (1,2).
                    for (int j = i + 1; j < current.Properties.Count; j++)
                    {
                        if (current.Properties[i].Source != string.Empty && current.Properties[i].Source == current.Properties[j].Source)
                        {
                            list.Add(string.Format("The Name attribute '{0}' in the Column element of the Type element '{1}' has been used already.", current.Properties[i].Source, current.Name));
                            break;
                        }
                    }
                }
            }
            foreach (Association current2 in Associations)
            {
                // The messages that CheckAssociation returns for this association are appended as
                // they are.
                list.AddRange(Association.CheckAssociation(current2, false));
            }
            foreach (Inheritance current3 in Inheritances)
            {
                list.AddRange(current3.CheckInheritance(false));
            }
            return list;
        }

        /// <summary>
        /// Collects warnings in a fixed order: key generation settings, version keys, shared
        /// tables, then association and inheritance warnings. Nothing in the model is changed.
        /// </summary>
        public List<string> GetModelWarnings()
        {
            List<string> list = new List<string>();
            foreach (Class current in Classes)
            {
                foreach (Property current2 in current.Properties)
                {
                    // A database-generated primary key passes only with AutoSync OnInsert or
                    // Always; any other value gives a warning.
                    if (current2.PrimaryKey && current2.AutoGeneratedValue && current2.AutoSync != PropertyAutoSync.OnInsert && current2.AutoSync != PropertyAutoSync.Always)
                    {
                        list.Add(string.Format("The AutoSync attribute of the Column element '{0}' of the Type element '{1}' needs to be 'OnInsert' when IsDbGenerated and IsPrimaryKey are 'True'.", current2.Name, current.Name));
                    }
                }
            }
            foreach (Class current3 in Classes)
            {
                foreach (Property current4 in current3.Properties)
                {
                    // Here only OnInsert passes, so a version primary key with AutoSync Always is
                    // still reported.
                    if (current4.IsVersion && current4.PrimaryKey && current4.AutoSync != PropertyAutoSync.OnInsert)
                    {
                        list.Add(string.Format("The AutoSync attribute of the Column element '{0}' of the Type element '{1}' needs to be 'OnInsert' IsVersion and IsPrimaryKey are 'True'.", current4.Name, current3.Name));
                    }
                }
            }
            // Every pair of classes with the same non-empty Source gives a warning, so three
            // classes on one table give three warnings, for the pairs (0,1), (0,2) and (1,2).
            for (int i = 0; i < Classes.Count - 1; i++)
            {
                for (int j = i + 1; j < Classes.Count; j++)
                {
                    if (Classes[i].Source != string.Empty && Classes[i].Source == Classes[j].Source)
                    {
                        list.Add(string.Format("The Table element '{0}' has been used already. Mapping multiple classes to the same table may lead to runtime errors.", Classes[i].Source));
                    }
                }
            }
            foreach (Association current5 in Associations)
            {
                list.AddRange(current5.GetWarnings());
            }
            foreach (Inheritance current6 in Inheritances)
            {
                list.AddRange(current6.GetWarnings());
            }
            return list;
        }

        /// <summary>
        /// Reads foreign keys from the database. It adds an association for each key that links
        /// newClass with a mapped class, when both key sides map onto class properties and no equal
        /// association exists. Without a passed vendor, one is created from the connection and
        /// closed in finally; a passed vendor is opened if closed and left open for the caller. Any
        /// exception ends the search silently, and associations added before it stay.
        /// </summary>
        public void FindRelations(Class newClass, Vendor vendor)
        {
            // Set only when this method creates the vendor, so finally closes only that one.
            bool flag = false;
            try
            {
                // Each early return leaves the model unchanged: no connection, no classes, no
                // provider name, no connection string, or a new class that is not mapped to a
                // table and columns.
                if (this.Connection == null || Classes.Count == 0)
                {
                    return;
                }
                if (this.Connection.ProviderName == null || this.Connection.ProviderName == string.Empty)
                {
                    return;
                }
                if (this.Connection.ConnectionString == null || this.Connection.ConnectionString == string.Empty)
                {
                    return;
                }
                if (!HasMappedSource(newClass))
                {
                    return;
                }
                // The search also stops when no class in the model is mapped to a table and
                // columns.
                bool flag2 = true;
                foreach (Class current in Classes)
                {
                    if (HasMappedSource(current))
                    {
                        flag2 = false;
                        break;
                    }
                }
                if (flag2)
                {
                    return;
                }
                // An unsupported provider ends the search without an error.
                if (vendor == null)
                {
                    if (!ProvidersManager.IsSupportProvider(this.Connection.ProviderName, false))
                    {
                        return;
                    }
                    vendor = ProvidersManager.GetVendor(this.Connection.ProviderName, this.Connection.ConnectionString);
                    flag = true;
                }
                // A vendor that is not closed is used in whatever state it is in.
                if (vendor.Connection.State == ConnectionState.Closed)
                {
                    vendor.Open();
                }
                string text = string.Empty;
                string text1 = string.Empty;
                // ParseTableName splits newClass.Source into a schema (text) and a table name
                // (text1); a source that lacks either part stops the search.
                vendor.ParseTableName(newClass.Source, out text, out text1);
                if (text == string.Empty || text1 == string.Empty)
                {
                    return;
                }

                string text2;
                string text3;
                // Each mapped class is read in turn; a source that cannot be split into both parts
                // is skipped, whether it throws or comes back empty.
                foreach (Class current2 in Classes)
                {
                    if (HasMappedSource(current2))
                    {
                        string source = current2.Source;
                        text2 = string.Empty;
                        text3 = string.Empty;
                        try
                        {
                            vendor.ParseTableName(source, out text2, out text3);
                            if (text2 == string.Empty || text3 == string.Empty)
                            {
                                continue;
                            }
                        }
                        catch
                        {
                            continue;
                        }
                        // Classes mapped to the same schema and table as newClass are skipped,
                        // except newClass itself. Reading newClass's own foreign keys finds keys
                        // inside its table as well.
                        if (text != text2 || text1 != text3 || object.ReferenceEquals(current2, newClass))
                        {
                            ArrayList arrayList = new ArrayList();
                            if (text2 != string.Empty && text3 != string.Empty)
                            {
                                // Foreign keys in another schema are read only when the vendor
                                // reports that it can relate tables across schemas.
                                if (vendor.CanBuildRelationsCrossSchemas || text2 == text)
                                {
                                    // Each row describes one foreign key of current2's table: its
                                    // name, its table, the referenced table and the referenced
                                    // key.
                                    DataTable foreignKeys = vendor.GetForeignKeys(text2, text3);
                                    foreach (DataRow dataRow in foreignKeys.Rows)
                                    {
                                        string text4 = dataRow["Name"].ToString();
                                        string text5 = dataRow["Table"].ToString();
                                        string text6 = dataRow["ReferencedTable"].ToString();
                                        string text7 = dataRow["ReferencedKey"].ToString();
                                        // Both schemas default to current2's schema, and are
                                        // replaced by the TableSchema and ReferencedTableSchema
                                        // columns when the vendor's result has them.
                                        string text8 = text2;
                                        string text9 = text2;
                                        if (dataRow.Table.Columns.Contains("ReferencedTableSchema"))
                                        {
                                            text9 = dataRow["ReferencedTableSchema"].ToString();
                                        }
                                        if (dataRow.Table.Columns.Contains("TableSchema"))
                                        {
                                            text8 = dataRow["TableSchema"].ToString();
                                        }
                                        // A key goes on only when its own table or its referenced
                                        // table has newClass's table name; the schema is not
                                        // compared here.
                                        if (!(text5 != text1) || !(text6 != text1))
                                        {
                                            List<Class> list = new List<Class>();
                                            bool flag3 = false;
                                            // If the key lives in newClass's table, newClass is
                                            // the child and the candidates are classes on the
                                            // referenced table. Otherwise newClass is the
                                            // referenced parent and the candidates are classes on
                                            // the key's table; flag3 records this second case.
                                            if (text5 == text1)
                                            {
                                                flag3 = false;
                                                list = FindClassesByTable(vendor, text9, text6);
                                            }
                                            else
                                            {
                                                flag3 = true;
                                                list = FindClassesByTable(vendor, text8, text5);
                                            }
                                            if (list.Count != 0)
                                            {
                                                arrayList.Clear();
                                                // Column names of this foreign key, in key order.
                                                // DataTable.Select with an empty filter returns
                                                // every row, here sorted by Position, and rows that
                                                // belong to other keys are dropped by name.
                                                DataTable foreignKeyColumns = vendor.GetForeignKeyColumns(text8, text5, text4);
                                                DataRow[] array = foreignKeyColumns.Select(string.Empty, "Position");
                                                DataRow[] array2 = array;
                                                foreach (DataRow dataRow2 in array2)
                                                {
                                                    if (dataRow2["ForeignKey"].ToString() == text4)
                                                    {
                                                        arrayList.Add(dataRow2["Name"].ToString());
                                                    }
                                                }
                                                if (arrayList.Count != 0)
                                                {
                                                    string[] array3 = (string[])arrayList.ToArray(typeof(string));
                                                    if (array3.Length == 0)
                                                    {
                                                        return;
                                                    }
                                                    arrayList.Clear();
                                                    // Columns of the referenced key, also in Position
                                                    // order and gathered the same way. They pair up by
                                                    // position with the foreign key columns above.
                                                    DataTable indexColumns = vendor.GetIndexColumns(text9, text6, text7);
                                                    DataRow[] array4 = indexColumns.Select(string.Empty, "Position");
                                                    DataRow[] array5 = array4;
                                                    foreach (DataRow dataRow3 in array5)
                                                    {
                                                        if (dataRow3["Index"].ToString() == text7)
                                                        {
                                                            arrayList.Add(dataRow3["Name"].ToString());
                                                        }
                                                    }
                                                    if (arrayList.Count != 0)
                                                    {
                                                        string[] array6 = (string[])arrayList.ToArray(typeof(string));
                                                        if (array6.Length == 0)
                                                        {
                                                            return;
                                                        }
                                                        // A table can yield several candidates when more
                                                        // than one class maps to it, as the classes of one
                                                        // loaded inheritance hierarchy do. Each candidate
                                                        // gets its own association.
                                                        foreach (Class current3 in list)
                                                        {
                                                            Class item;
                                                            Class item2;
                                                            // item is the parent on the referenced side, and
                                                            // item2 is the child on the foreign key side.
                                                            if (flag3)
                                                            {
                                                                item = newClass;
                                                                item2 = current3;
                                                            }
                                                            else
                                                            {
                                                                item = current3;
                                                                item2 = newClass;
                                                            }
                                                            // Every foreign key column must map to a child
                                                            // property; a partial match skips the candidate.
                                                            List<Property> list2 = FindPropertiesByColumns(vendor, item2, array3);
                                                            if (list2.Count != 0 && list2.Count == array3.Length)
                                                            {
                                                                List<Property> list3 = FindPropertiesByColumns(vendor, item, array6);
                                                                // The parent columns must all match too, both sides
                                                                // must have the same count, and no association with
                                                                // the same classes and properties may already exist.
                                                                if (list3.Count != 0 && list3.Count == array6.Length && list3.Count == list2.Count && IsNewAssociation(item, item2, list3, list2))
                                                                {
                                                                    // Properties are added in key column order, so
                                                                    // parent and child keys pair by position.
                                                                    Association association = new Association();
                                                                    association.Parent.RelationClass = item;
                                                                    foreach (Property current4 in list3)
                                                                    {
                                                                        association.Parent.Properties.Add(current4);
                                                                    }
                                                                    association.Child.RelationClass = item2;
                                                                    foreach (Property current5 in list2)
                                                                    {
                                                                        association.Child.Properties.Add(current5);
                                                                    }
                                                                    try
                                                                    {
                                                                        // Added with property type checks off; a rejected
                                                                        // association is dropped and the search goes on.
                                                                        AddAssociation(association, false);
                                                                    }
                                                                    catch
                                                                    {
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Only a vendor created above is closed; a vendor passed in stays with its caller.
                if (flag && vendor != null)
                {
                    vendor.Close();
                }
            }
        }

        /// <summary>
        /// Overload that lets FindRelations create, open and close its own vendor from the
        /// connection.
        /// </summary>
        public void FindRelations(Class newClass)
        {
            this.FindRelations(newClass, null);
        }

        /// <summary>
        /// Returns false when an existing association has the same parent and child class objects,
        /// the same key count on each end, and contains each given property on the matching end.
        /// Containment ignores order: existing parent keys [A, B] match given keys [B, A].
        /// </summary>
        private bool IsNewAssociation(Class parentClass, Class childClass, List<Property> parentProperties, List<Property> childProperties)
        {
            var flag = true;
            foreach (Association current in this.Associations)
            {
                if (object.ReferenceEquals(current.Parent.RelationClass, parentClass) && object.ReferenceEquals(current.Child.RelationClass, childClass) && current.Parent.Properties.Count == parentProperties.Count && current.Child.Properties.Count == childProperties.Count)
                {
                    flag = false;
                    for (int i = 0; i < parentProperties.Count; i++)
                    {
                        if (!current.Parent.Properties.Contains(parentProperties[i]))
                        {
                            flag = true;
                            break;
                        }
                        if (!current.Child.Properties.Contains(childProperties[i]))
                        {
                            flag = true;
                            break;
                        }
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Returns every class whose Source parses to exactly the given schema and table. A source
        /// that throws while parsing is skipped.
        /// </summary>
        private List<Class> FindClassesByTable(Vendor vendor, string schema, string table)
        {
            var list = new List<Class>();

            string name = string.Empty;
            string name2 = string.Empty;
            foreach (Class current in this.Classes)
            {
                try
                {
                    vendor.ParseTableName(current.Source, out name, out name2);
                    if (name == schema && name2 == table)
                    {
                        list.Add(current);
                    }
                }
                catch
                {
                }
            }
            return list;
        }

        /// <summary>
        /// For each column in order, takes the first property whose unquoted Source equals it.
        /// Columns without a match are skipped, so the result can be shorter than columns, and
        /// callers compare counts to detect that. Example: columns [A, B] where only A is mapped
        /// give one property.
        /// </summary>
        private static List<Property> FindPropertiesByColumns(Vendor vendor, Class cls, string[] columns)
        {
            var list = new List<Property>();
            foreach (string column in columns)
            {
                foreach (Property current in cls.Properties)
                {
                    if (vendor.UnQuoteName(current.Source) == column)
                    {
                        list.Add(current);
                        break;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// A class counts as mapped when it has a non-empty Source and at least one property with a
        /// non-empty Source. A null class and a class without properties do not count.
        /// </summary>
        private static bool HasMappedSource(Class cls)
        {
            if (cls == null || cls.Source == null || cls.Source == string.Empty || cls.Properties.Count == 0)
            {
                return false;
            }
            bool flag = false;
            foreach (Property current in cls.Properties)
            {
                if (current.Source != null && current.Source != string.Empty)
                {
                    flag = true;
                    break;
                }
            }
            if (!flag)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a model from a model XML file; a null, empty or missing path gives a new default
        /// model instead of an error. One forward pass sets model settings from Database and
        /// Connection, turns each Table's Type elements into classes through ReadClass, and turns
        /// each Function into a method through ReadMethod. Association ends and key lists are only
        /// recorded during the pass and resolved by name afterwards, because the class an
        /// association refers to may appear later in the file.
        /// </summary>
        public static ContextModel LoadFromFile(string fileName)
        {
            #region Var
            ContextModel contextModel = new ContextModel();
            // list pairs a class name from an association's Type attribute with the end whose
            // RelationClass must become that class. list2 pairs a comma-separated member list from
            // ThisKey or OtherKey with the end whose Properties it fills.
            List<KeyValuePair<string, RelationProperty>> list = new List<KeyValuePair<string, RelationProperty>>();
            List<KeyValuePair<string, RelationProperty>> list2 = new List<KeyValuePair<string, RelationProperty>>();
            if (fileName == null || fileName == string.Empty || !File.Exists(fileName))
            {
                return contextModel;
            }
            XmlTextReader xmlTextReader = new XmlTextReader(fileName);
            // With no resolver, the reader does not fetch external DTDs or entities that the file
            // names.
            xmlTextReader.XmlResolver = null;
            string text;
            List<Inheritance> list3;
            Class cls;
            Class item;
            Method method;
            #endregion

            try
            {
                if (xmlTextReader != null)
                {
                    while (xmlTextReader.Read())
                    {
                        XmlNodeType nodeType = xmlTextReader.NodeType;
                        if (nodeType == XmlNodeType.Element)
                        {
                            // Attributes missing from the element keep the constructor defaults.
                            // Enum values must parse, or Enum.Parse throws and the load fails;
                            // Name goes through the validating setter and throws on an invalid
                            // identifier.
                            if (xmlTextReader.Name == "Database")
                            {
                                if (xmlTextReader.GetAttribute("Name") != null)
                                {
                                    contextModel.Database = xmlTextReader.GetAttribute("Name");
                                }
                                if (xmlTextReader.GetAttribute("EntityNamespace") != null)
                                {
                                    contextModel.EntityNamespace = xmlTextReader.GetAttribute("EntityNamespace");
                                }
                                if (xmlTextReader.GetAttribute("ContextNamespace") != null)
                                {
                                    contextModel.ContextNamespace = xmlTextReader.GetAttribute("ContextNamespace");
                                }
                                if (xmlTextReader.GetAttribute("Class") != null)
                                {
                                    contextModel.Name = xmlTextReader.GetAttribute("Class");
                                }
                                if (xmlTextReader.GetAttribute("AccessModifier") != null)
                                {
                                    contextModel.Access = (ClassAccess)Enum.Parse(typeof(ClassAccess), xmlTextReader.GetAttribute("AccessModifier"));
                                }
                                if (xmlTextReader.GetAttribute("Modifier") != null)
                                {
                                    contextModel.InheritanceModifier = (ClassInheritanceModifier) Enum.Parse(typeof(ClassInheritanceModifier), xmlTextReader.GetAttribute("Modifier"));
                                }

                                if (xmlTextReader.GetAttribute("BaseType") != null)
                                {
                                    contextModel.BaseClass = xmlTextReader.GetAttribute("BaseType");
                                }
                                if (xmlTextReader.GetAttribute("Serialization") != null)
                                {
                                    contextModel.SerializationMode = (SerializationMode) Enum.Parse(typeof(SerializationMode), xmlTextReader.GetAttribute("Serialization"));
                                }
                            }
                            // Only ConnectionString and Provider are read; the Mode attribute that
                            // SaveToFile writes is ignored.
                            if (xmlTextReader.Name == "Connection")
                            {
                                if (xmlTextReader.GetAttribute("ConnectionString") != null)
                                {
                                    contextModel.Connection.ConnectionString = xmlTextReader.GetAttribute("ConnectionString");
                                }
                                if (xmlTextReader.GetAttribute("Provider") != null)
                                {
                                    contextModel.Connection.ProviderName = xmlTextReader.GetAttribute("Provider");
                                }
                            }
                            // The Table's Name becomes the Source of every class read below it,
                            // including derived classes in nested Type elements.
                            if (xmlTextReader.Name == "Table")
                            {
                                text = string.Empty;
                                if (xmlTextReader.GetAttribute("Name") != null)
                                {
                                    text = xmlTextReader.GetAttribute("Name");
                                }
                                // Reads up to the Table's end element. Each Type element holds a
                                // root class and, nested inside it, that class's derived classes.
                                while (xmlTextReader.Read())
                                {
                                    XmlNodeType nodeType2 = xmlTextReader.NodeType;
                                    if (nodeType2 == XmlNodeType.Element)
                                    {
                                        if (xmlTextReader.Name == "Type")
                                        {
                                            // A fresh list of links and a fresh default class for
                                            // each Type keep different hierarchies apart.
                                            list3 = new List<Inheritance>();
                                            cls = null;
                                            item = ReadClass(xmlTextReader, contextModel, text, null, list3, list, list2, ref cls);
                                            // The root class is added after ReadClass returns, so
                                            // its derived classes, which ReadClass adds during the
                                            // recursion, come before it in Classes.
                                            contextModel.AddClass(item);
                                        }
                                    }
                                    if (xmlTextReader.NodeType == XmlNodeType.EndElement && xmlTextReader.Name == "Table")
                                    {
                                        break;
                                    }
                                }
                            }
                            // A Function whose name and parameter list match an existing method
                            // makes AddMethod throw and ends the load.
                            if (xmlTextReader.Name == "Function")
                            {
                                method = ReadMethod(xmlTextReader, contextModel);
                                contextModel.AddMethod(method);
                            }
                        }
                    }
                }
            }
            finally
            {
                // The reader is closed even when parsing throws, and the exception still reaches
                // the caller.
                if (xmlTextReader != null)
                {
                    xmlTextReader.Close();
                }
            }
            // First resolution step: each recorded end gets the class whose Name equals the
            // recorded type name, and inheritance base and derived classes are searched after
            // that. A name found nowhere throws and the load fails.
            foreach (KeyValuePair<string, RelationProperty> current in list)
            {
                string key = current.Key;
                RelationProperty value = current.Value;
                // An end whose class was already set when the other side's element was read keeps
                // that class.
                if (value.RelationClass == null)
                {
                    foreach (Class current2 in contextModel.Classes)
                    {
                        if (current2.Name == key)
                        {
                            value.RelationClass = current2;
                            break;
                        }
                    }
                    if (value.RelationClass == null)
                    {
                        foreach (Inheritance current3 in contextModel.Inheritances)
                        {
                            if (current3.BaseClass.Name == key)
                            {
                                value.RelationClass = current3.BaseClass;
                                break;
                            }
                            if (current3.DerivedClass.Name == key)
                            {
                                value.RelationClass = current3.DerivedClass;
                                break;
                            }
                        }
                        if (value.RelationClass == null)
                        {
                            throw new Exception("Can't load assotiation class.");
                        }
                    }
                }
            }
            // Second step: an end whose class is known and whose Properties are still empty gets,
            // for each name in the comma-separated list, the first property with that Name. Names
            // without a matching property are skipped, and an end without a class throws.
            foreach (KeyValuePair<string, RelationProperty> current4 in list2)
            {
                string key = current4.Key;
                RelationProperty value2 = current4.Value;
                if (value2.RelationClass != null)
                {
                    // Both sides of an association record keys for both ends, so each end usually
                    // has two entries; the first fills it and the second is skipped. Example: the
                    // parent side's ThisKey "Id" and the child side's OtherKey "Id" both target
                    // the Parent end.
                    if (value2.Properties.Count == 0)
                    {
                        // Splitting "OrderId,LineNo" gives the two member names OrderId and
                        // LineNo, matched exactly with no trimming.
                        string[] array = key.Split(new char[]
					    {
						    ','
					    });
                        string[] array2 = array;
                        foreach (string text2 in array2)
                        {
                            foreach (Property current5 in value2.RelationClass.Properties)
                            {
                                if (current5.Name == text2)
                                {
                                    value2.Properties.Add(current5);
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    throw new Exception("Can't load assotiation property.");
                }
            }
            // When only one end got key properties, the other end takes that many primary key
            // properties of its class, in property order. Example: child keys [OrderId] and no
            // parent keys give the parent its first primary key property. Ends that are both empty
            // or both filled stay as they are.
            foreach (Association current6 in contextModel.Associations)
            {
                if (current6.Parent.Properties.Count == 0 && current6.Child.Properties.Count != 0)
                {
                    FillPrimaryKeyProperties(current6.Parent, current6.Child.Properties.Count);
                }
                else if (current6.Parent.Properties.Count != 0 && current6.Child.Properties.Count == 0)
                {
                    FillPrimaryKeyProperties(current6.Child, current6.Parent.Properties.Count);
                }
            }
            // Settings live beside the model, with the same base name and a ".settings" extension:
            // "Model.dbml" gives "Model.settings" in the same folder. Any failure while reading
            // them is ignored.
            try
            {
                ContextModel.LoadSettings(Path.GetDirectoryName(fileName) + "\\" + Path.GetFileNameWithoutExtension(fileName) + ".settings", contextModel);
            }
            catch
            {
            }
            return contextModel;
        }

        /// <summary>
        /// Reads ProjectSettings attributes inside an EntityDeveloper element into the model's
        /// ProjectSettings. A missing file changes nothing, and any exception is swallowed, keeping
        /// whatever was read before it.
        /// </summary>
        private static void LoadSettings(string fileName, ContextModel contextModel)
        {
            if (fileName == null || fileName == string.Empty || !File.Exists(fileName))
            {
                return;
            }
            XmlTextReader xmlTextReader = new XmlTextReader(fileName);
            xmlTextReader.XmlResolver = null;
            try
            {
                if (xmlTextReader != null)
                {
                    while (xmlTextReader.Read())
                    {
                        XmlNodeType nodeType = xmlTextReader.NodeType;
                        switch (nodeType)
                        {
                            case XmlNodeType.Element:
                                if (xmlTextReader.Name == "EntityDeveloper")
                                {
                                    // The inner loop reads on to the end of the document, so the
                                    // outer loop ends with it. Attributes absent from
                                    // ProjectSettings keep their current values.
                                    while (xmlTextReader.Read())
                                    {
                                        switch (xmlTextReader.NodeType)
                                        {
                                            case XmlNodeType.Element:
                                                if (xmlTextReader.Name == "ProjectSettings")
                                                {
                                                    if (xmlTextReader.GetAttribute("Template") != null)
                                                    {
                                                        contextModel.ProjectSettings.Template = xmlTextReader.GetAttribute("Template");
                                                    }
                                                    if (xmlTextReader.GetAttribute("DestinationFolder") != null)
                                                    {
                                                        contextModel.ProjectSettings.DestinationFolder = xmlTextReader.GetAttribute("DestinationFolder");
                                                    }
                                                }
                                                break;
                                            case XmlNodeType.EndElement:
                                                break;
                                        }
                                    }
                                }
                                break;
                            // An EntityDeveloper end element seen by the outer loop closes the
                            // reader and stops reading.
                            case XmlNodeType.EndElement:
                                if (xmlTextReader.Name == "EntityDeveloper")
                                {
                                    xmlTextReader.Close();
                                    return;
                                }
                                break;
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                if (xmlTextReader != null)
                {
                    xmlTextReader.Close();
                }
            }
        }

        /// <summary>
        /// Appends the primary key properties of the end's class, in property order, until count
        /// are added or the properties run out. Example: count 2, with Id, Code and Version as key
        /// properties, adds Id and Code; a count of 0 adds every key property, since num never
        /// equals 0 after an increment.
        /// </summary>
        private static void FillPrimaryKeyProperties(RelationProperty relationProperty, int count)
        {
            int num = 0;
            foreach (Property current in relationProperty.RelationClass.Properties)
            {
                if (current.PrimaryKey)
                {
                    relationProperty.Properties.Add(current);
                    num++;
                    if (num == count)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads one Type element and its children into a new class, recursing for each nested
        /// Type, which declares a derived class. The reader must be on the Type start element, and
        /// on return it sits on that element's end, or still on the element when it is empty.
        /// baseInheritance is the link whose derived class this is, or null for a root class.
        /// inheritances collects every link of the current hierarchy, and inheritanceDefault is
        /// shared by ref through the recursion.
        /// </summary>
        private static Class ReadClass(XmlTextReader reader, ContextModel contextModel, string source, Inheritance baseInheritance, List<Inheritance> inheritances, List<KeyValuePair<string, RelationProperty>> relationClasses, List<KeyValuePair<string, RelationProperty>> relationKeys, ref Class inheritanceDefault)
        {
            Class cls = new Class();
            cls.ContextModel = contextModel;
            // Every class of a hierarchy gets the same Table name as its Source.
            cls.Source = source;
            string text = null;
            Property item = null;
            if (baseInheritance != null)
            {
                // The new class becomes the link's derived class before any of its attributes are
                // read.
                baseInheritance.DerivedClass = cls;
            }
            if (reader.Name == "Type")
            {
                if (reader.GetAttribute("Name") != null)
                {
                    cls.Name = reader.GetAttribute("Name");
                }
                if (reader.GetAttribute("AccessModifier") != null)
                {
                    cls.Access = (ClassAccess) Enum.Parse(typeof(ClassAccess), reader.GetAttribute("AccessModifier"));
                }
                if (reader.GetAttribute("Modifier") != null)
                {
                    cls.InheritanceModifier = (ClassInheritanceModifier) Enum.Parse(typeof(ClassInheritanceModifier), reader.GetAttribute("Modifier"));
                }
                // InheritanceCode is this class's discriminator value. It becomes the derived
                // value of the link above, and for a root class it stays in text for the links
                // created below.
                if (reader.GetAttribute("InheritanceCode") != null)
                {
                    text = reader.GetAttribute("InheritanceCode");
                    if (baseInheritance != null)
                    {
                        baseInheritance.DerivedClassDiscriminatorValueInternal = text;
                    }
                }
                // IsInheritanceDefault "true" makes this class the default of the link above and
                // of every link read so far in this hierarchy, and "false" sets them all to null.
                // Links created later copy the shared value.
                if (reader.GetAttribute("IsInheritanceDefault") != null)
                {
                    inheritanceDefault = ((bool.Parse(reader.GetAttribute("IsInheritanceDefault")) ? cls : null));
                    if (baseInheritance != null)
                    {
                        baseInheritance.InheritanceDefault = inheritanceDefault;
                    }
                    foreach (Inheritance current in inheritances)
                    {
                        current.InheritanceDefault = inheritanceDefault;
                    }
                }
                if (reader.GetAttribute("Id") != null)
                {
                    cls.XmlID = reader.GetAttribute("Id");
                }
                // An empty element has no end element, so the class is returned at once.
                if (reader.IsEmptyElement)
                {
                    return cls;
                }
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (reader.Name == "Column")
                            {
                                // A Column without Member uses its column Name as the property
                                // name.
                                Property property = new Property();
                                property.ParentClass = cls;
                                if (reader.GetAttribute("Name") != null)
                                {
                                    property.Source = reader.GetAttribute("Name");
                                }
                                if (reader.GetAttribute("Member") != null)
                                {
                                    property.Name = reader.GetAttribute("Member");
                                }
                                else
                                {
                                    property.Name = property.Source;
                                }
                                if (reader.GetAttribute("AutoSync") != null)
                                {
                                    property.AutoSync = (PropertyAutoSync) Enum.Parse(typeof(PropertyAutoSync), reader.GetAttribute("AutoSync"));
                                }
                                if (reader.GetAttribute("AccessModifier") != null)
                                {
                                    property.Access = (PropertyAccess) Enum.Parse(typeof(PropertyAccess), reader.GetAttribute("AccessModifier"));
                                }
                                if (reader.GetAttribute("Modifier") != null)
                                {
                                    property.InheritanceModifier = (PropertyInheritanceModifier) Enum.Parse(typeof(PropertyInheritanceModifier), reader.GetAttribute("Modifier"));
                                }
                                if (reader.GetAttribute("Type") != null)
                                {
                                    property.Type = reader.GetAttribute("Type");
                                }
                                if (reader.GetAttribute("DbType") != null)
                                {
                                    property.ServerDataType = reader.GetAttribute("DbType");
                                }
                                if (reader.GetAttribute("IsReadOnly") != null)
                                {
                                    property.ReadOnly = bool.Parse(reader.GetAttribute("IsReadOnly"));
                                }
                                if (reader.GetAttribute("IsPrimaryKey") != null)
                                {
                                    property.PrimaryKey = bool.Parse(reader.GetAttribute("IsPrimaryKey"));
                                }
                                if (reader.GetAttribute("IsDbGenerated") != null)
                                {
                                    property.AutoGeneratedValue = bool.Parse(reader.GetAttribute("IsDbGenerated"));
                                }
                                if (reader.GetAttribute("CanBeNull") != null)
                                {
                                    property.Nullable = bool.Parse(reader.GetAttribute("CanBeNull"));
                                }
                                if (reader.GetAttribute("IsVersion") != null)
                                {
                                    property.IsVersion = bool.Parse(reader.GetAttribute("IsVersion"));
                                }
                                if (reader.GetAttribute("IsDelayLoaded") != null)
                                {
                                    property.DelayLoaded = bool.Parse(reader.GetAttribute("IsDelayLoaded"));
                                }
                                if (reader.GetAttribute("UpdateCheck") != null)
                                {
                                    property.UpdateCheck = (UpdateCheck) Enum.Parse(typeof(UpdateCheck), reader.GetAttribute("UpdateCheck"));
                                }
                                // The discriminator column is set on the link above and on every
                                // hierarchy link read so far, and is kept in item for the links
                                // this class creates.
                                if (reader.GetAttribute("IsDiscriminator") != null)
                                {
                                    item = ((bool.Parse(reader.GetAttribute("IsDiscriminator")) ? property : null));
                                    if (baseInheritance != null)
                                    {
                                        baseInheritance.DiscriminatorProperty = item;
                                    }
                                    foreach (Inheritance current2 in inheritances)
                                    {
                                        current2.DiscriminatorProperty = item;
                                    }
                                }
                                cls.AddProperty(property);
                            }

                            // An Association element appears once on each class it joins, and both
                            // share the Name, so the first side creates the Association and the
                            // second finds it by name. It goes straight into Associations without
                            // AddAssociation's checks, because only one side is known at this
                            // point.
                            if (reader.Name == "Association")
                            {
                                Association association = null;
                                string text3 = null;
                                if (reader.GetAttribute("Name") != null)
                                {
                                    text3 = reader.GetAttribute("Name");
                                }
                                if (text3 != null)
                                {

                                    foreach (Association current3 in contextModel.Associations)
                                    {
                                        if (current3.Name == text3)
                                        {
                                            association = current3;
                                            break;
                                        }
                                    }
                                    if (association == null)
                                    {
                                        association = new Association();
                                        // Both ends start out not generated. Each side read below
                                        // turns on generation of the end it declares, so an end is
                                        // generated only when its element is in the file.
                                        association.Parent.GenerateInternal = false;
                                        association.Child.GenerateInternal = false;
                                        association.ContextModel = contextModel;
                                        contextModel.Associations.Add(association);
                                    }
                                    bool flag = false;
                                    if (reader.GetAttribute("IsForeignKey") != null)
                                    {
                                        flag = bool.Parse(reader.GetAttribute("IsForeignKey"));
                                    }
                                    // A side without IsForeignKey "true" is the parent side: this
                                    // class becomes the parent, Member names the Child end, Type
                                    // names the child class, ThisKey lists parent members and
                                    // OtherKey lists child members.
                                    if (!flag)
                                    {
                                        association.Parent.RelationClass = cls;
                                        association.Child.Generate = true;
                                        if (reader.GetAttribute("Member") != null)
                                        {
                                            association.Child.Name = reader.GetAttribute("Member");
                                        }
                                        // Without a Type attribute the break leaves the switch, so
                                        // no class, keys or name are recorded for this side.
                                        if (reader.GetAttribute("Type") == null)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            // The child class is known only by name here and is
                                            // resolved after the whole file is read.
                                            relationClasses.Add(new KeyValuePair<string, RelationProperty>(reader.GetAttribute("Type"), association.Child));
                                            if (reader.GetAttribute("AccessModifier") != null)
                                            {
                                                association.Child.Access = (RelationPropertyAccess)Enum.Parse(typeof(RelationPropertyAccess), reader.GetAttribute("AccessModifier"));
                                            }
                                            if (reader.GetAttribute("Modifier") != null)
                                            {
                                                association.Child.InheritanceModifier = (PropertyInheritanceModifier)Enum.Parse(typeof(PropertyInheritanceModifier), reader.GetAttribute("Modifier"));
                                            }
                                            // Only a Cardinality of "one", in any letter case,
                                            // changes the association to one-to-one.
                                            if (reader.GetAttribute("Cardinality") != null && reader.GetAttribute("Cardinality").ToLower() == "one")
                                            {
                                                association.Cardinality = Cardinality.OneToOne;
                                            }
                                            if (reader.GetAttribute("ThisKey") != null)
                                            {
                                                relationKeys.Add(new KeyValuePair<string, RelationProperty>(reader.GetAttribute("ThisKey"), association.Parent));
                                            }
                                            if (reader.GetAttribute("OtherKey") != null)
                                            {
                                                relationKeys.Add(new KeyValuePair<string, RelationProperty>(reader.GetAttribute("OtherKey"), association.Child));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The foreign key side mirrors the parent side: this class
                                        // becomes the child, Member names the Parent end, ThisKey
                                        // lists child members and OtherKey lists parent members.
                                        association.Child.RelationClass = cls;
                                        association.Parent.Generate = true;
                                        if (reader.GetAttribute("Member") != null)
                                        {
                                            association.Parent.Name = reader.GetAttribute("Member");
                                        }
                                        if (reader.GetAttribute("Type") == null)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            relationClasses.Add(new KeyValuePair<string, RelationProperty>(reader.GetAttribute("Type"), association.Parent));
                                            if (reader.GetAttribute("AccessModifier") != null)
                                            {
                                                association.Parent.Access = (RelationPropertyAccess)Enum.Parse(typeof(RelationPropertyAccess), reader.GetAttribute("AccessModifier"));
                                            }
                                            if (reader.GetAttribute("Modifier") != null)
                                            {
                                                association.Parent.InheritanceModifier = (PropertyInheritanceModifier)Enum.Parse(typeof(PropertyInheritanceModifier), reader.GetAttribute("Modifier"));
                                            }
                                            if (reader.GetAttribute("ThisKey") != null)
                                            {
                                                relationKeys.Add(new KeyValuePair<string, RelationProperty>(reader.GetAttribute("ThisKey"), association.Child));
                                            }
                                            if (reader.GetAttribute("OtherKey") != null)
                                            {
                                                relationKeys.Add(new KeyValuePair<string, RelationProperty>(reader.GetAttribute("OtherKey"), association.Parent));
                                            }
                                        }
                                    }
                                    // The name from the file is assigned as it is, without
                                    // GetValidAssociationName.
                                    association.Name = text3;
                                }
                            }
                            // A nested Type declares a class derived from this one. The new link
                            // takes its discriminator value, default and discriminator property
                            // from the link above at deeper levels, or from this root class's own
                            // values.
                            if (reader.Name == "Type")
                            {
                                Inheritance inheritance = new Inheritance();
                                inheritance.BaseClass = cls;
                                if (baseInheritance != null)
                                {
                                    // At deeper levels this copies the root's base value, so every
                                    // link of a hierarchy carries the same base discriminator
                                    // value.
                                    inheritance.BaseClassDiscriminatorValueInternal = baseInheritance.BaseClassDiscriminatorValue;
                                    inheritance.InheritanceDefault = baseInheritance.InheritanceDefault;
                                    inheritance.DiscriminatorProperty = baseInheritance.DiscriminatorProperty;
                                }
                                else
                                {
                                    if (text != null)
                                    {
                                        inheritance.BaseClassDiscriminatorValueInternal = text;
                                    }
                                    if (inheritanceDefault != null)
                                    {
                                        inheritance.InheritanceDefault = inheritanceDefault;
                                    }
                                    if (item != null)
                                    {
                                        inheritance.DiscriminatorProperty = item;
                                    }
                                }
                                // The link joins the hierarchy list before the recursion, so a
                                // derived class's IsInheritanceDefault or IsDiscriminator reaches
                                // it too.
                                inheritances.Add(inheritance);
                                Class derivedClass = ReadClass(reader, contextModel, source, inheritance, inheritances, relationClasses, relationKeys, ref inheritanceDefault);
                                // The link is stored before its derived class is added, and both
                                // only after the derived class and its own subtree are read.
                                contextModel.AddInheritanceInternal(inheritance);
                                contextModel.AddClass(derivedClass);
                            }
                            break;
                        // Nested Type end elements are used up by the recursive calls, so the
                        // first Type end seen here closes this class.
                        case XmlNodeType.EndElement:
                            if (reader.Name == "Type")
                            {
                                return cls;
                            }
                            break;
                    }
                }
            }
            return cls;
        }

        /// <summary>
        /// Reads one Function element into a method tied to the model, leaving the reader on the
        /// Function end element. The kind comes from IsComposable and the child elements:
        /// ElementType gives a table-valued function when composable and a stored procedure
        /// otherwise, while Return gives a scalar-valued function only when composable.
        /// </summary>
        private static Method ReadMethod(XmlTextReader reader, ContextModel contextModel)
        {
            Method method = new Method();
            method.ContextModel = contextModel;
            if (reader.Name == "Function")
            {
                if (reader.GetAttribute("Name") != null)
                {
                    method.Source = reader.GetAttribute("Name");
                }
                if (reader.GetAttribute("Method") != null)
                {
                    method.Name = reader.GetAttribute("Method");
                }
                if (reader.GetAttribute("AccessModifier") != null)
                {
                    method.Access = (PropertyAccess) Enum.Parse(typeof(PropertyAccess), reader.GetAttribute("AccessModifier"));
                }
                if (reader.GetAttribute("Modifier") != null)
                {
                    method.InheritanceModifier = (PropertyInheritanceModifier) Enum.Parse(typeof(PropertyInheritanceModifier), reader.GetAttribute("Modifier"));
                }
                // Any IsComposable attribute counts, whatever its value, so IsComposable "false"
                // is still treated as composable.
                bool flag = false;
                if (reader.GetAttribute("IsComposable") != null)
                {
                    flag = true;
                }
                // An empty Function has no parameters, and its MethodType stays whatever a new
                // Method starts with.
                if (reader.IsEmptyElement)
                {
                    return method;
                }
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (reader.Name == "Parameter")
                            {
                                MethodParameter methodParameter = new MethodParameter();
                                if (reader.GetAttribute("Name") != null)
                                {
                                    methodParameter.Name = reader.GetAttribute("Name");
                                }
                                if (reader.GetAttribute("Type") != null)
                                {
                                    methodParameter.Type = reader.GetAttribute("Type");
                                }
                                if (reader.GetAttribute("DbType") != null)
                                {
                                    methodParameter.DbType = reader.GetAttribute("DbType");
                                }
                                // Input is the default; a Direction of "Out" or "InOut" in any
                                // letter case changes it, and other values leave Input.
                                methodParameter.Direction = ParameterDirection.Input;
                                if (reader.GetAttribute("Direction") != null)
                                {
                                    switch (reader.GetAttribute("Direction").ToUpper())
                                    {
                                        case "OUT":
                                            methodParameter.Direction = ParameterDirection.Output;
                                            break;
                                        case "INOUT":
                                            methodParameter.Direction = ParameterDirection.InputOutput;
                                            break;
                                    }
                                }
                                method.Parameters.Add(methodParameter);
                            }
                            else if (reader.Name == "ElementType")
                            {
                                if (flag)
                                {
                                    method.MethodType = MethodType.TableValuedFunction;
                                }
                                else
                                {
                                    method.MethodType = MethodType.StoredProcedure;
                                }
                                // WriteMethod checks for this marker string when it decides to
                                // write the element type's columns inline.
                                method.ReturnType = "(Auto-generated Type)";
                                ReadElementType(reader, contextModel, method);
                            }
                            else if (reader.Name == "Return" && flag)
                            {
                                // A Return element on a non-composable function is ignored.
                                method.MethodType = MethodType.ScalarValuedFunction;
                                if (reader.GetAttribute("Type") != null)
                                {
                                    method.ReturnType = reader.GetAttribute("Type");
                                }
                            }
                            break;
                        case XmlNodeType.EndElement:
                            if (reader.Name == "Function")
                            {
                                return method;
                            }
                            break;
                    }
                }
            }
            return method;
        }

        private static void ReadElementType(XmlTextReader reader, ContextModel contextModel, Method method)
        {
            if (reader.Name == "ElementType")
            {
                if (reader.GetAttribute("IdRef") != null)
                {
                    string text = reader.GetAttribute("IdRef");
                    foreach (Class current in contextModel.Classes)
                    {
                        // Both sides are lowered, so "id3" matches "ID3". A reference with no
                        // match leaves ReferencedClass unset without an error.
                        if (!string.IsNullOrEmpty(current.XmlID) && current.XmlID.ToLower() == text.ToLower())
                        {
                            method.ReferencedClass = current;
                            break;
                        }
                    }
                }
                else
                {
                    if (reader.GetAttribute("Name") != null)
                    {
                        method.ElementTypeName = reader.GetAttribute("Name");
                    }
                    if (reader.IsEmptyElement)
                    {
                        return;
                    }
                    while (reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                {
                                    if (reader.Name == "Column")
                                    {
                                        // A Column without Member takes its column Name as the
                                        // member name, as class properties do.
                                        MethodColumn methodColumn = new MethodColumn("");
                                        if (reader.GetAttribute("Name") != null)
                                        {
                                            methodColumn.Source = reader.GetAttribute("Name");
                                        }
                                        if (reader.GetAttribute("Member") != null)
                                        {
                                            methodColumn.Name = reader.GetAttribute("Member");
                                        }
                                        else
                                        {
                                            methodColumn.Name = methodColumn.Source;
                                        }
                                        if (reader.GetAttribute("Type") != null)
                                        {
                                            methodColumn.Type = reader.GetAttribute("Type");
                                        }
                                        if (reader.GetAttribute("DbType") != null)
                                        {
                                            methodColumn.DbType = reader.GetAttribute("DbType");
                                        }
                                        if (reader.GetAttribute("CanBeNull") != null)
                                        {
                                            methodColumn.CanBeNull = bool.Parse(reader.GetAttribute("CanBeNull"));
                                        }
                                        method.Columns.Add(methodColumn);
                                    }
                                    break;
                                }
                            case XmlNodeType.EndElement:
                                if (reader.Name == "ElementType")
                                {
                                    return;
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the model as DBML XML in UTF-8, replacing the file, then writes the .settings
        /// file beside it and ignores any failure there. Attributes that equal their defaults are
        /// left out, matching what LoadFromFile assumes when one is missing. Classes go out as
        /// Table elements before any Function, so class Ids exist before element types refer to
        /// them.
        /// </summary>
        public void SaveToFile(string fileName)
        {
            File.WriteAllText(fileName, "", System.Text.Encoding.UTF8);
            XmlTextWriter xmlTextWriter = new XmlTextWriter(fileName, System.Text.Encoding.UTF8);
            xmlTextWriter.Formatting = Formatting.Indented;
            xmlTextWriter.WriteStartDocument();
            xmlTextWriter.WriteStartElement("Database");
            // Reading Database asks the vendor for the database name, which opens a connection
            // when the provider and connection string are set.
            xmlTextWriter.WriteAttributeString("Name", Database);
            if (EntityNamespace != string.Empty)
            {
                xmlTextWriter.WriteAttributeString("EntityNamespace", EntityNamespace);
            }
            if (ContextNamespace != string.Empty)
            {
                xmlTextWriter.WriteAttributeString("ContextNamespace", ContextNamespace);
            }
            // Class is always written, and LoadFromFile passes it to the Name setter, which
            // rejects an empty or invalid name.
            xmlTextWriter.WriteAttributeString("Class", Name);
            if (Access != ClassAccess.Public)
            {
                xmlTextWriter.WriteAttributeString("AccessModifier", Enum.GetName(typeof(ClassAccess), Access));
            }
            if (InheritanceModifier != ClassInheritanceModifier.None)
            {
                xmlTextWriter.WriteAttributeString("Modifier", Enum.GetName(typeof(ClassInheritanceModifier), InheritanceModifier));
            }
            // The base type is left out when it equals the hard-coded default type name. A file
            // without BaseType leaves BaseClass empty on load, so the getter resolves it from the
            // provider again.
            if (BaseClass != "Devart.Data.Linq.DataContext")
            {
                xmlTextWriter.WriteAttributeString("BaseType", BaseClass);
            }
            if (SerializationMode != SerializationMode.None)
            {
                xmlTextWriter.WriteAttributeString("Serialization", Enum.GetName(typeof(SerializationMode), SerializationMode));
            }
            // Declares the XML namespace used by LINQ to SQL DBML files on the root element.
            xmlTextWriter.WriteAttributeString("xmlns", "http://schemas.microsoft.com/linqtosql/dbml/2007");
            xmlTextWriter.WriteStartElement("Connection");
            // Mode is always ConnectionString; LoadFromFile reads back only ConnectionString and
            // Provider.
            xmlTextWriter.WriteAttributeString("Mode", "ConnectionString");
            xmlTextWriter.WriteAttributeString("ConnectionString", Connection.ConnectionString);
            xmlTextWriter.WriteAttributeString("Provider", Connection.ProviderName);
            xmlTextWriter.WriteEndElement();
            // One counter serves the whole save, so each written Id is unique: ID1, ID2 and so on.
            int idCounter = 1;
            List<Inheritance> list;
            foreach (Class current in Classes)
            {
                // Only classes with no base link start a Table; derived classes are written nested
                // inside their base by WriteClass.
                if (current.BaseInheritance == null)
                {
                    xmlTextWriter.WriteStartElement("Table");
                    xmlTextWriter.WriteAttributeString("Name", current.Source);
                    // Member is the plural that NamesValidator.GetPluralName gives for the class
                    // name.
                    xmlTextWriter.WriteAttributeString("Member", NamesValidator.GetPluralName(current.Name));
                    if (current.Access != ClassAccess.Public)
                    {
                        // Any non-public class access is written as Internal.
                        xmlTextWriter.WriteAttributeString("AccessModifier", "Internal");
                    }
                    list = new List<Inheritance>();
                    foreach (Inheritance current2 in Inheritances)
                    {
                        if (object.ReferenceEquals(current2.BaseClass, current))
                        {
                            list.Add(current2);
                        }
                    }
                    if (list.Count > 0)
                    {
                        // For a root class, the first link decides whether the root is the default
                        // class and supplies the root's InheritanceCode.
                        WriteClass(xmlTextWriter, current, list, object.ReferenceEquals(list[0].InheritanceDefault, current), list[0].BaseClassDiscriminatorValue, ref idCounter, false);
                    }
                    else
                    {
                        // A class without derived links is written with no InheritanceCode and no
                        // default mark.
                        WriteClass(xmlTextWriter, current, null, false, null,  ref idCounter, false);
                    }
                    xmlTextWriter.WriteEndElement();
                }
            }
            // Functions follow every Table element.
            foreach (Method current3 in Methods)
            {
                WriteMethod(xmlTextWriter, current3);
            }
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.Close();
            try
            {
                SaveSettings(Path.GetDirectoryName(fileName) + "\\" + Path.GetFileNameWithoutExtension(fileName) + ".settings");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes one Type element for cls, then its Column elements and its associations, then one
        /// nested Type for each link in inheritances, looking up that derived class's own links in
        /// Inheritances. Once writeId is true it passes to every derived class, so a method return
        /// type's whole subtree gets Ids. With the counter at 1, a returned base class with two
        /// derived classes gets ID1, ID2 and ID3.
        /// </summary>
        private void WriteClass(XmlTextWriter writer, Class cls, List<Inheritance> inheritances, bool isInheritanceDefault, object discriminatorValue, ref int id, bool writeId)
        {
            writer.WriteStartElement("Type");
            writer.WriteAttributeString("Name", cls.Name);
            if (discriminatorValue != null)
            {
                writer.WriteAttributeString("InheritanceCode", discriminatorValue.ToString());
            }
            if (isInheritanceDefault)
            {
                writer.WriteAttributeString("IsInheritanceDefault", "true");
            }
            if (cls.Access != ClassAccess.Public)
            {
                writer.WriteAttributeString("AccessModifier", "Internal");
            }
            if (cls.InheritanceModifier != ClassInheritanceModifier.None)
            {
                writer.WriteAttributeString("Modifier", Enum.GetName(typeof(ClassInheritanceModifier), cls.InheritanceModifier));
            }
            // XmlID is overwritten on each save, so it matches this file's numbering when
            // WriteMethod later writes IdRef.
            if (cls.IsMethodReturnType || writeId)
            {
                cls.XmlID = "ID" + id;
                id++;
                writer.WriteAttributeString("Id", cls.XmlID);
                writeId = true;
            }
            foreach (Property current in cls.Properties)
            {
                writer.WriteStartElement("Column");
                // Name is left out for an unmapped property, and Member is left out when it equals
                // the column name; ReadClass fills a missing Member from Name in reverse.
                if (current.Source != string.Empty)
                {
                    writer.WriteAttributeString("Name", current.Source);
                }
                if (current.Name != string.Empty && current.Name != current.Source)
                {
                    writer.WriteAttributeString("Member", current.Name);
                }
                // AutoSync, Type and CanBeNull are always written. The flags below appear only
                // when true, and UpdateCheck only when it is not Always.
                writer.WriteAttributeString("AutoSync", Enum.GetName(typeof(PropertyAutoSync), current.AutoSync));
                if (current.Access != PropertyAccess.Public)
                {
                    writer.WriteAttributeString("AccessModifier", Enum.GetName(typeof(PropertyAccess), current.Access));
                }
                if (current.InheritanceModifier != PropertyInheritanceModifier.None)
                {
                    writer.WriteAttributeString("Modifier", Enum.GetName(typeof(PropertyInheritanceModifier), current.InheritanceModifier));
                }
                writer.WriteAttributeString("Type", current.Type);
                if (current.ServerDataType != string.Empty)
                {
                    writer.WriteAttributeString("DbType", current.ServerDataType);
                }
                if (current.ReadOnly)
                {
                    writer.WriteAttributeString("IsReadOnly", current.ReadOnly.ToString().ToLower());
                }
                if (current.PrimaryKey)
                {
                    writer.WriteAttributeString("IsPrimaryKey", current.PrimaryKey.ToString().ToLower());
                }
                if (current.AutoGeneratedValue)
                {
                    writer.WriteAttributeString("IsDbGenerated", current.AutoGeneratedValue.ToString().ToLower());
                }
                writer.WriteAttributeString("CanBeNull", current.Nullable.ToString().ToLower());
                if (current.IsVersion)
                {
                    writer.WriteAttributeString("IsVersion", current.IsVersion.ToString().ToLower());
                }
                if (current.DelayLoaded)
                {
                    writer.WriteAttributeString("IsDelayLoaded", current.DelayLoaded.ToString().ToLower());
                }
                if (current.UpdateCheck != UpdateCheck.Always)
                {
                    writer.WriteAttributeString("UpdateCheck", Enum.GetName(typeof(UpdateCheck), current.UpdateCheck));
                }
                // The discriminator comes from the first link in this class's derived list, so a
                // class without derived links marks no discriminator column.
                if (inheritances != null && inheritances.Count > 0 && object.ReferenceEquals(inheritances[0].DiscriminatorProperty, current))
                {
                    writer.WriteAttributeString("IsDiscriminator", "true");
                }
                writer.WriteEndElement();
            }
            // Associations come before nested Types, so all of a base class's own elements precede
            // its derived classes.
            WriteAssociations(writer, cls);
            if (inheritances != null && inheritances.Count > 0)
            {
                foreach (Inheritance current2 in inheritances)
                {
                    List<Inheritance> list = new List<Inheritance>();
                    foreach (Inheritance current3 in Inheritances)
                    {
                        if (object.ReferenceEquals(current3.BaseClass, current2.DerivedClass))
                        {
                            list.Add(current3);
                        }
                    }
                    if (list.Count != 0)
                    {
                        // A derived class that is itself a base is marked default only when its
                        // first own link has a default set and the link above names it as the
                        // default.
                        WriteClass(writer, current2.DerivedClass, list, list[0].InheritanceDefault != null && object.ReferenceEquals(current2.InheritanceDefault, current2.DerivedClass), current2.DerivedClassDiscriminatorValue,
                             ref id, writeId);
                    }
                    else
                    {
                        WriteClass(writer, current2.DerivedClass, null, object.ReferenceEquals(current2.InheritanceDefault, current2.DerivedClass), current2.DerivedClassDiscriminatorValue,
                             ref id, writeId);
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes an Association element for each generated end that touches cls. The parent side
        /// is written when cls is the parent and Child.Generate is set, and the foreign key side
        /// when cls is the child and Parent.Generate is set. A self-referencing association writes
        /// both elements on the same class.
        /// </summary>
        private void WriteAssociations(XmlTextWriter writer, Class cls)
        {
            foreach (Association current in Associations)
            {
                if (object.ReferenceEquals(current.Parent.RelationClass, cls) && current.Child.Generate)
                {
                    writer.WriteStartElement("Association");
                    writer.WriteAttributeString("Name", current.Name);
                    writer.WriteAttributeString("Member", current.Child.Name);
                    // Storage is written only when the member name differs from the plural of the
                    // child class name, and it is then "_" followed by that plural.
                    if (current.Child.Name != NamesValidator.GetPluralName(current.Child.RelationClass.Name))
                    {
                        writer.WriteAttributeString("Storage", "_" + NamesValidator.GetPluralName(current.Child.RelationClass.Name));
                    }
                    if (current.Child.Access != RelationPropertyAccess.Public)
                    {
                        writer.WriteAttributeString("AccessModifier", Enum.GetName(typeof(RelationPropertyAccess), current.Child.Access));
                    }
                    if (current.Child.InheritanceModifier != PropertyInheritanceModifier.None)
                    {
                        writer.WriteAttributeString("Modifier", Enum.GetName(typeof(PropertyInheritanceModifier), current.Child.InheritanceModifier));
                    }
                    // Keys are joined with commas in stored order: parent properties Id and Code
                    // give ThisKey "Id,Code". ReadClass splits the same lists on commas when
                    // loading.
                    string text = string.Empty;
                    for (int i = 0; i < current.Parent.Properties.Count; i++) 
                    {
                        if (i > 0) 
                        {
                            text += ",";
                        }
                        text = text + current.Parent.Properties[i].Name;
                    }
                    writer.WriteAttributeString("ThisKey", text);
                    string text2 = string.Empty;
                    for (int j = 0; j < current.Child.Properties.Count; j++)
                    {
                        if (j > 0)
                        {
                            text2 += ",";
                        }
                        text2 = text2 + current.Child.Properties[j].Name;
                    }
                    writer.WriteAttributeString("OtherKey", text2);
                    writer.WriteAttributeString("Type", current.Child.RelationClass.Name);
                    // Only one-to-many leaves Cardinality out; any other value is written as One.
                    if (current.Cardinality != Cardinality.OneToMany)
                    {
                        writer.WriteAttributeString("Cardinality", "One");
                    }
                    writer.WriteEndElement();
                }
                if (object.ReferenceEquals(current.Child.RelationClass, cls) && current.Parent.Generate)
                {
                    writer.WriteStartElement("Association");
                    writer.WriteAttributeString("Name", current.Name);
                    writer.WriteAttributeString("Member", current.Parent.Name);
                    // Here Storage compares with the singular parent class name, and is "_"
                    // followed by that name when the member differs.
                    if (current.Parent.Name != current.Parent.RelationClass.Name)
                    {
                        writer.WriteAttributeString("Storage", "_" + current.Parent.RelationClass.Name);
                    }
                    if (current.Parent.Access != RelationPropertyAccess.Public)
                    {
                        writer.WriteAttributeString("AccessModifier", Enum.GetName(typeof(RelationPropertyAccess), current.Parent.Access));
                    }
                    if (current.Parent.InheritanceModifier != PropertyInheritanceModifier.None)
                    {
                        writer.WriteAttributeString("Modifier", Enum.GetName(typeof(PropertyInheritanceModifier), current.Parent.InheritanceModifier));
                    }
                    string text3 = string.Empty;
                    for (int k = 0; k < current.Child.Properties.Count; k++)
                    {
                        if (k > 0)
                        {
                            text3 += ",";
                        }
                        text3 = text3 + current.Child.Properties[k].Name;
                    }
                    writer.WriteAttributeString("ThisKey", text3);
                    string text4 = string.Empty;
                    for (int l = 0; l < current.Parent.Properties.Count; l++)
                    {
                        if (l > 0)
                        {
                            text4 += ",";
                        }
                        text4 = text4 + current.Parent.Properties[l].Name;
                    }
                    writer.WriteAttributeString("OtherKey", text4);
                    writer.WriteAttributeString("Type", current.Parent.RelationClass.Name);
                    // IsForeignKey marks this as the child side, which is how ReadClass tells the
                    // two sides apart.
                    writer.WriteAttributeString("IsForeignKey", "true");
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes one Function element: name, method name, modifiers, parameters, then the result
        /// shape. Access, modifier and direction are written only when they differ from the
        /// defaults that ReadMethod assumes.
        /// </summary>
        private void WriteMethod(XmlTextWriter writer, Method method)
        {
            writer.WriteStartElement("Function");
            writer.WriteAttributeString("Name", method.Source);
            writer.WriteAttributeString("Method", method.Name);
            if (method.Access != PropertyAccess.Public)
            {
                writer.WriteAttributeString("AccessModifier", Enum.GetName(typeof(PropertyAccess), method.Access));
            }
            if (method.InheritanceModifier != PropertyInheritanceModifier.None)
            {
                writer.WriteAttributeString("Modifier", Enum.GetName(typeof(PropertyInheritanceModifier), method.InheritanceModifier));
            }
            // Both function kinds are composable; only a stored procedure leaves IsComposable out.
            if (method.MethodType != MethodType.StoredProcedure)
            {
                writer.WriteAttributeString("IsComposable", "true");
            }
            foreach (MethodParameter current in method.Parameters)
            {
                writer.WriteStartElement("Parameter");
                writer.WriteAttributeString("Name", current.Name);
                writer.WriteAttributeString("Type", current.Type);
                writer.WriteAttributeString("DbType", current.DbType);
                // Input writes no Direction, and ReadMethod reads a missing Direction back as
                // Input. Any direction other than InputOutput and Output is written the same way.
                switch (current.Direction)
                {
                    case ParameterDirection.InputOutput:
                        writer.WriteAttributeString("Direction", "InOut");
                        break;
                    case ParameterDirection.Output:
                        writer.WriteAttributeString("Direction", "Out");
                        break;
                }
                writer.WriteEndElement();
            }
            if (method.MethodType != MethodType.ScalarValuedFunction)
            {
                // XmlID is set by WriteClass during this save for method return types, or kept
                // from loading, so a class without one falls through to the other branches.
                if (method.ReferencedClass != null && !string.IsNullOrEmpty(method.ReferencedClass.XmlID))
                {
                    writer.WriteStartElement("ElementType");
                    writer.WriteAttributeString("IdRef", method.ReferencedClass.XmlID);
                    writer.WriteEndElement();
                }
                else if (method.ReturnType == "(Auto-generated Type)")
                {
                    writer.WriteStartElement("ElementType");
                    writer.WriteAttributeString("Name", method.ElementTypeName);
                    foreach (MethodColumn current in method.Columns)
                    {
                        writer.WriteStartElement("Column");
                        writer.WriteAttributeString("Name", current.Source);
                        if (current.Source != current.Name)
                        {
                            writer.WriteAttributeString("Member", current.Name);
                        }
                        writer.WriteAttributeString("Type", current.Type);
                        writer.WriteAttributeString("DbType", current.DbType);
                        writer.WriteAttributeString("CanBeNull", current.CanBeNull.ToString().ToLower());
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                else
                {
                    writer.WriteStartElement("Return");
                    writer.WriteAttributeString("Type", "System.Int32");
                    writer.WriteEndElement();
                }
            }
            else
            {
                // Scalar-valued functions write their own return type.
                writer.WriteStartElement("Return");
                writer.WriteAttributeString("Type", method.ReturnType);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes Template, and DestinationFolder when it is not empty, under an EntityDeveloper
        /// root, replacing the file. Nothing is written when DestinationFolder is null, so an
        /// existing settings file is left as it is.
        /// </summary>
        private void SaveSettings(string fileName)
        {
            if (this.projectSettings.DestinationFolder == null)
            {
                return;
            }
            File.WriteAllText(fileName, "", System.Text.Encoding.UTF8);
            XmlTextWriter xmlTextWriter = new XmlTextWriter(fileName, System.Text.Encoding.UTF8);
            xmlTextWriter.Formatting = Formatting.Indented;
            xmlTextWriter.WriteStartDocument();
            xmlTextWriter.WriteStartElement("EntityDeveloper");
            xmlTextWriter.WriteStartElement("ProjectSettings");
            xmlTextWriter.WriteAttributeString("Template", this.projectSettings.Template);
            if (this.projectSettings.DestinationFolder != null && this.projectSettings.DestinationFolder != string.Empty)
            {
                xmlTextWriter.WriteAttributeString("DestinationFolder", this.projectSettings.DestinationFolder);
            }
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.Close();
        }

        /// <summary>
        /// The setter raises SendPropertyChanging and SendPropertyChanged only when the value
        /// actually changes, and the other settable properties here follow the same pattern.
        /// </summary>
        [System.ComponentModel.DefaultValue(ClassAccess.Public)]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.RefreshProperties(RefreshProperties.Repaint)]
        [System.ComponentModel.Category("Code Generation")]
        [System.ComponentModel.DisplayName("Access")]
        [System.ComponentModel.Description("Specifies the access level of the type.")]
        public ClassAccess Access
        {
            get
            {
                return this.access;
            }
            set
            {
                if (this.access != value)
                {
                    this.SendPropertyChanging("Access");
                    this.access = value;
                    this.SendPropertyChanged("Access");
                }
            }
        }

        [Category("Code Generation")]
        [System.ComponentModel.DisplayName("Base Class")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(true)]
        [Description("Base Class for the data context.")]
        public string BaseClass
        {
            // An empty baseClass is resolved on read. With no provider name the result is
            // System.Data.Linq.DataContext; a supported provider gives the vendor's BaseClass, and
            // either result is kept in the field. An unsupported provider or any exception returns
            // the empty string without keeping anything, so the lookup runs again on the next
            // read.
            get
            {
                if (this.baseClass == string.Empty)
                {
                    Vendor vendor = null;
                    try
                    {
                        if (this.Connection == null || this.Connection.ProviderName == null || this.Connection.ProviderName == string.Empty)
                        {
                            this.baseClass = "System.Data.Linq.DataContext";
                        }
                        else
                        {
                            if (!ProvidersManager.IsSupportProvider(this.Connection.ProviderName, false))
                            {
                                // Returns the still-empty field, so nothing is stored for an
                                // unsupported provider.
                                return this.baseClass;
                            }
                            // Only the vendor's BaseClass is read; no connection is opened here.
                            vendor = ProvidersManager.GetVendor(this.Connection.ProviderName, this.Connection.ConnectionString);
                            if (vendor != null)
                            {
                                this.baseClass = vendor.BaseClass;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                return this.baseClass;
            }
            set
            {
                if (this.baseClass != value)
                {
                    this.SendPropertyChanging("BaseClass");
                    this.baseClass = value;
                    this.SendPropertyChanged("BaseClass");
                }
            }
        }

        /// <summary>
        /// Read-only: the Connection created in the constructor is kept and edited in place.
        /// </summary>
        [MergableProperty(false)]
        [Browsable(true)]
        [ReadOnly(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DisplayName("Connection")]
        [Category("Data")]
        [Description("Database Connection.")]
        public Connection Connection
        {
            get
            {
                return this.connection;
            }
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("Specifies the namespace of the generated DataContext class.")]
        [DisplayName("Context Namespace")]
        [Category("Code Generation")]
        [Browsable(true)]
        [DefaultValue("")]
        public string ContextNamespace
        {
            get
            {
                return this.contextNamespace;
            }
            set
            {
                if (this.contextNamespace != value)
                {
                    // && binds before ||, so this reads as (invalid and non-empty) or longer than
                    // 120 characters. The empty string is accepted, and any value over 120
                    // characters is rejected. InvalidPropertyValueException is used as a format
                    // string that receives the property name.
                    if (!NamesValidator.IsValidIdentifier(value, true) && !string.IsNullOrEmpty(value) || value.Length > 120)
                    {
                        throw new InvalidOperationException(string.Format(InvalidPropertyValueException, "ContextNamespace"));
                    }
                    this.SendPropertyChanging("ContextNamespace");
                    this.contextNamespace = value;
                    this.SendPropertyChanged("ContextNamespace");
                }
            }
        }

        [DefaultValue(""), Browsable(true), Category("Code Generation"), RefreshProperties(RefreshProperties.Repaint), DisplayName("Entity Namespace"), Description("Specifies the namespace of the generated entity classes.")]
        public string EntityNamespace
        {
            get
            {
                return this.entityNamespace;
            }
            set
            {
                if (this.entityNamespace != value)
                {
                    // Same rule as ContextNamespace: empty is allowed, and an invalid or overlong
                    // value throws.
                    if (!NamesValidator.IsValidIdentifier(value, true) && !string.IsNullOrEmpty(value) || value.Length > 120)
                    {
                        throw new InvalidOperationException(string.Format(InvalidPropertyValueException, "EntityNamespace"));
                    }
                    this.SendPropertyChanging("EntityNamespace");
                    this.entityNamespace = value;
                    this.SendPropertyChanged("EntityNamespace");
                }
            }
        }

        [DisplayName("Inheritance Modifier")]
        [DefaultValue(ClassInheritanceModifier.None)]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Code Generation")]
        [Description("The item's inheritance modifier.")]
        public ClassInheritanceModifier InheritanceModifier
        {
            get
            {
                return this.inheritanceModifier;
            }
            set
            {
                if (this.inheritanceModifier != value)
                {
                    this.SendPropertyChanging("InheritanceModifier");
                    this.inheritanceModifier = value;
                    this.SendPropertyChanged("InheritanceModifier");
                }
            }
        }

        /// <summary>
        /// Name must be a valid identifier of at most 120 characters. A null or empty value gets
        /// the empty-value message and any other rejected value gets the invalid-value message;
        /// base.Name changes only when the value passes.
        /// </summary>
        [Description("Name of the data context.")]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                if (base.Name != value)
                {
                    if (!NamesValidator.IsValidIdentifier(value) || value.Length > 120)
                    {
                        if (string.IsNullOrEmpty(value))
                        {
                            throw new InvalidOperationException(string.Format(EmptyPropertyValueException, "Name"));
                        }
                        throw new InvalidOperationException(string.Format(InvalidPropertyValueException, "Name"));
                    }
                    else
                    {
                        base.Name = value;
                    }
                }
            }
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(SerializationMode.None)]
        [Browsable(true)]
        [Category("Code Generation")]
        [Description("Controls the generation of DataContract/DataMember attributes used for serialization of entities.")]
        [DisplayName("Serialization Mode")]
        public SerializationMode SerializationMode
        {
            get
            {
                return this.serializationMode;
            }
            set
            {
                if (this.serializationMode != value)
                {
                    this.SendPropertyChanging("SerializationMode");
                    this.serializationMode = value;
                    this.SendPropertyChanged("SerializationMode");
                }
            }
        }

        [Browsable(false)]
        public Collection<Class> Classes
        {
            get
            {
                return this.classes;
            }
        }

        [Browsable(false)]
        public Collection<Association> Associations
        {
            get
            {
                return this.associations;
            }
        }

        /// <summary>
        /// True as soon as any class has at least one property.
        /// </summary>
        [Browsable(false)]
        public bool CanAddAssociations
        {
            get
            {
                foreach (Class current in Classes)
                {
                    if (current.Properties.Count != 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        [Browsable(false)]
        public Collection<Inheritance> Inheritances
        {
            get
            {
                return this.inheritances;
            }
        }

        /// <summary>
        /// An inheritance link needs two classes, so this is true from two classes upward.
        /// </summary>
        [Browsable(false)]
        public bool CanAddInheritances
        {
            get
            {
                return Classes.Count > 1;
            }
        }

        [Browsable(false)]
        public Collection<Method> Methods
        {
            get
            {
                return this.methods;
            }
        }

        /// <summary>
        /// Raises ContextModelModified when at least one handler is subscribed.
        /// </summary>
        public void OnContextModelModified()
        {
            if (this.contextModelModified != null)
            {
                this.contextModelModified();
            }
        }

        /// <summary>
        /// The value is computed on every read. It returns the vendor's Database after opening a
        /// connection, and "DataSource" when the connection, provider name or connection string is
        /// missing, the provider is unsupported, the name comes back empty, or anything throws. A
        /// vendor created here is always closed in finally.
        /// </summary>
        [Browsable(false)]
        public string Database
        {
            get
            {
                Vendor vendor = null;
                try
                {
                    try
                    {
                        if (this.Connection == null)
                        {
                            return "DataSource";
                        }
                        if (this.Connection.ProviderName == null || this.Connection.ProviderName == string.Empty)
                        {
                            return "DataSource";
                        }
                        if (this.Connection.ConnectionString == null || this.Connection.ConnectionString == string.Empty)
                        {
                            return "DataSource";
                        }
                        if (!ProvidersManager.IsSupportProvider(this.Connection.ProviderName, false))
                        {
                            return "DataSource";
                        }
                        vendor = ProvidersManager.GetVendor(this.Connection.ProviderName, this.Connection.ConnectionString);
                        // Each read opens a database connection, including the read SaveToFile
                        // makes for the Name attribute.
                        vendor.Open();
                        string database = vendor.Database;
                        if (database != null && database != string.Empty)
                        {
                            return database;
                        }
                    }
                    catch
                    {
                    }
                }
                finally
                {
                    if (vendor != null)
                    {
                        vendor.Close();
                    }
                }
                return "DataSource";
            }
            set
            {
                this.database = value;
            }
        }

        [Browsable(false)]
        public ProjectSettings ProjectSettings
        {
            get
            {
                return this.projectSettings;
            }
            set
            {
                this.projectSettings = value;
            }
        }

        /// <summary>
        /// add and remove lock on this model instance, so concurrent subscribe and unsubscribe
        /// calls change the delegate one at a time.
        /// </summary>
        public event ContextModelModifiedEventHandler ContextModelModified
        {
            add
            {
                lock (this)
                {
                    this.contextModelModified += value;
                }
            }
            remove
            {
                lock (this)
                {
                    this.contextModelModified -= value;
                }
            }
        }

        private ClassAccess access;

        /// <summary>
        /// Empty means not resolved yet; the BaseClass getter fills it on demand.
        /// </summary>
        private string baseClass;

        private Connection connection;

        private string contextNamespace;

        private string entityNamespace;

        private ClassInheritanceModifier inheritanceModifier;

        private SerializationMode serializationMode;

        private Collection<Class> classes;

        private Collection<Association> associations;

        private Collection<Inheritance> inheritances;

        private Collection<Method> methods;

        private string database;

        private ProjectSettings projectSettings;

        /// <summary>
        /// Backing delegate for ContextModelModified; it is null while nobody is subscribed.
        /// </summary>
        private ContextModelModifiedEventHandler contextModelModified;
    }
}
