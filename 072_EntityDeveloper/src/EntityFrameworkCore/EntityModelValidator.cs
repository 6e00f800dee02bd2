/*
 * Validates an Entity Framework Core context model and records errors and warnings on its classes,
 * complex types, methods, associations, inheritances and enum types. ValidateModel runs CheckModel
 * and then BindErrors. AsyncValidateModel, a DoWork handler, runs only CheckModel. CheckModel
 * first works out which data types the configured EF Core version and provider allow. It then
 * walks the model's classes, complex types and methods, and passes associations, inheritances and
 * enum types to their own check methods. CheckWarnings then adds base, association and inheritance
 * warnings, plus a check of columns shared across table-per-hierarchy trees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace EntityDeveloper.EntityFrameworkCore
{
	internal class EntityModelValidator : AsyncModelValidator
	{
		/// <summary>
		/// This is the same object handed to the base constructor, kept typed as EntityContextModel
		/// so Settings, Inheritances and the other EF Core members can be read without casts.
		/// </summary>
		private EntityContextModel _model;

		public EntityModelValidator(EntityContextModel model)
			: base(model)
		{
			_model = model;
		}

		/// <summary>
		/// Extends the base list so inheritances are validated as well. The list returned by the
		/// base is modified in place and then returned.
		/// </summary>
		protected override List<IValidable> GetAllValidableObjects()
		{
			List<IValidable> l = base.GetAllValidableObjects();

			foreach (Inheritance inheritance in _model.Inheritances)
				l.Add(inheritance);

			return l;
		}

		/// <summary>
		/// Publishing results here means refreshing status and then finishing the run. Finish comes
		/// last, after the status is current.
		/// </summary>
		protected override void BindErrors()
		{
			UpdateStatus();
			Finish();
		}

		/// <summary>
		/// Synchronous path: every check must complete before BindErrors publishes the results.
		/// </summary>
		protected override void ValidateModel()
		{
			CheckModel();
			BindErrors();
		}

		/// <summary>
		/// Background path: it only collects errors and warnings and never calls BindErrors itself.
		/// </summary>
		protected override void AsyncValidateModel(object sender, DoWorkEventArgs e)
		{
			CheckModel();
		}

		/// <summary>
		/// Errors are gathered before warnings, and CheckWarnings is the override defined below.
		/// </summary>
		private void CheckModel()
		{
			LanguageSpecificCheckModel();
			CheckWarnings();
		}

		private void LanguageSpecificCheckModel()
		{
			string providerName = _model.GetProviderName();
			EntityModelDescriptor modelDescriptor = (EntityModelDescriptor)Services.GetModelDescriptor(_model);

			bool isSpatialTypeSupported = false;
			// Versions are compared through int casts, so these tests rely on the enum's numeric
			// order. For example, a Devart.Data.Oracle model gets spatial support at Version3 but
			// not at Version2. Providers not listed here keep false.
			if ((int)_model.Settings.EntityFrameworkCoreVersion >= (int)EntityFrameworkCoreVersion.Version2)
			{
				switch (providerName)
				{
					case "System.Data.SqlClient":
					case "System.Data.SQLite":
					case "Microsoft.Data.SQLite":
					case "MySqlConnector":
					case "Npgsql":
						isSpatialTypeSupported = true;
						break;
					case "Devart.Data.Oracle":
					case "Devart.Data.MySql":
					case "Devart.Data.PostgreSql":
					case "Devart.Data.SQLite":
						isSpatialTypeSupported = (int)_model.Settings.EntityFrameworkCoreVersion >= (int)EntityFrameworkCoreVersion.Version3;
						break;
				}
			}

			// IPAddress and PhysicalAddress are allowed for any provider from Version5, and for
			// Npgsql from Version2.
			bool isIPAddressSupported = false;
			if ((int)_model.Settings.EntityFrameworkCoreVersion >= (int)EntityFrameworkCoreVersion.Version5)
				isIPAddressSupported = true;
			else if ((int)_model.Settings.EntityFrameworkCoreVersion >= (int)EntityFrameworkCoreVersion.Version2 && providerName == "Npgsql")
				isIPAddressSupported = true;

			// Npgsql from Version2 allows only the Microsoft JSON types. MySqlConnector from
			// Version3 allows both JSON families. Every other provider allows neither.
			bool isJsonSupported = false;
			bool isNewtonsoftJsonSupported = false;
			if ((int)_model.Settings.EntityFrameworkCoreVersion >= (int)EntityFrameworkCoreVersion.Version2 && providerName == "Npgsql")
			{
				isJsonSupported = true;
			}
			else if ((int)_model.Settings.EntityFrameworkCoreVersion >= (int)EntityFrameworkCoreVersion.Version3 && providerName == "MySqlConnector")
			{
				isJsonSupported = true;
				isNewtonsoftJsonSupported = true;
			}

			// DateOnly and TimeOnly need Version6 or later and one of the three named providers.
			bool isDateOnlyTimeOnlySupported = false;
			if ((int)_model.Settings.EntityFrameworkCoreVersion >= (int)EntityFrameworkCoreVersion.Version6)
			{
				if (providerName == "System.Data.SqlClient" || providerName == "System.Data.SQLite" || providerName == "Microsoft.Data.SQLite")
					isDateOnlyTimeOnlySupported = true;
			}

			for (int classIndex = 0; classIndex < _model.Classes.Count; classIndex++)
			{
				EntityClass cls = (EntityClass)_model.Classes[classIndex];
				string tableName = cls.GetUsedTableName();
				// Each pair of classes is compared once, because the inner loop starts after
				// classIndex. A shared table name and schema is still accepted when currentClass
				// has a one-to-one navigation to cls, as in table splitting. Only currentClass's
				// relation properties are checked for that.
				for (int i = classIndex + 1; i < _model.Classes.Count; i++)
				{
					EntityClass currentClass = (EntityClass)_model.Classes[i];
					string clsTableName = currentClass.GetUsedTableName();

					bool isOneToOne = currentClass.RelationProperties.Any(r => r.RelationClass == cls && r.Multiplicity == Multiplicity.One && r.OppositeRelationProperty.Multiplicity == Multiplicity.One);
					if (tableName == clsTableName && cls.Schema == currentClass.Schema && !isOneToOne)
					{
						AddWarning(cls, string.Format("The classes '{0}' and '{1}' use the same table '{2}'. Use table per hierarchy inheritance or table splitting to map several classes to the one table.", cls.Name, currentClass.Name, cls.Table));
					}
				}

				for (int propIndex = 0; propIndex < cls.Properties.Count; propIndex++)
				{
					EntityProperty property = (EntityProperty)cls.Properties[propIndex];
					if (cls.Name == property.Name)
					{
						AddError(cls, string.Format("Invalid class '{0}': The property name '{1}' is not valid. Property name should be different from class name.", cls.Name, property.Name));
					}

					// The equality test limits this error to EF Core 1; later versions accept
					// complex type properties.
					if (_model.Settings.EntityFrameworkCoreVersion == EntityFrameworkCoreVersion.Version1)
					{
						if (property.IsComplexType)
						{
							AddError(cls, string.Format("Invalid class '{0}': The property '{1}' is not valid. Complex type properties are not supported by Entity Framework Core 1.", cls.Name, property.Name));
						}
					}

					if (cls.QueryType)
					{
						// The check runs once per property, so a query type with several unique
						// properties gets the same error several times.
						if (property.Column.Unique || !string.IsNullOrEmpty(property.Column.UniqueKey))
						{
							AddError(cls, string.Format("Query Type class '{0}' cannot have unique key.", cls.Name));
						}
					}

					// Properties whose Type is not an EntityDataType skip every type-support check
					// below.
					if (property.Type != null && property.Type is EntityDataType)
					{
						EntityDataType dt = (EntityDataType)property.Type;

						if (_model.Settings.EntityFrameworkCoreVersion <= EntityFrameworkCoreVersion.Version2)
						{
							// For EF Core 1 and 2, a hierarchyid server type is reported in
							// preference to the HierarchyId data type, so a property with both
							// gets a single error. Uri is checked separately.
							if (!string.IsNullOrEmpty(property.Column.SqlType) && property.Column.SqlType.StartsWith("hierarchyid", StringComparison.InvariantCultureIgnoreCase))
							{
								AddError(cls, string.Format("Invalid class '{0}': The property '{1}' is not valid. Server type '{2}' is not supported by Entity Framework Core 1 and 2.", cls.Name, property.Name, property.Column.SqlType));
							}
							else if (dt == EntityDataType.HierarchyId)
							{
								AddError(cls, string.Format("Invalid class '{0}': The property '{1}' is not valid. Type '{2}' is not supported by Entity Framework Core 1 and 2.", cls.Name, property.Name, property.Type.ToString()));
							}

							if (dt == EntityDataType.Uri)
							{
								AddError(cls, string.Format("Invalid class '{0}': The property '{1}' is not valid. Type '{2}' is not supported by Entity Framework Core 1 and 2.", cls.Name, property.Name, property.Type.ToString()));
							}
						}

						if (!isDateOnlyTimeOnlySupported)
						{
							if (dt == EntityDataType.DateOnly || dt == EntityDataType.TimeOnly)
							{
								// The message depends on why support is missing. Before Version6
								// the EF Core version is named; from Version6, for example with
								// Npgsql, the provider is blamed.
								if ((int)_model.Settings.EntityFrameworkCoreVersion < (int)EntityFrameworkCoreVersion.Version6)
									AddError(cls, string.Format("Invalid class '{0}': The property '{1}' is not valid. Type '{2}' is not supported by Entity Framework Core 1, 2, 3, and 5.", cls.Name, property.Name, property.Type.ToString()));
								else
									AddError(cls, string.Format("Invalid class '{0}': The property '{1}' is not valid. Type '{2}' is not supported by the current database provider.", cls.Name, property.Name, property.Type.ToString()));
							}
						}

						if (!isIPAddressSupported)
						{
							if (dt == EntityDataType.IPAddress || dt == EntityDataType.PhysicalAddress)
							{
								AddError(cls, string.Format("Invalid class '{0}': The property '{1}' is not valid. Type '{2}' is not supported by Entity Framework Core 1, 2, and 3.", cls.Name, property.Name, property.Type.ToString()));
							}
						}

						if (!isSpatialTypeSupported)
						{
							// The server-type prefixes geometry and geography, compared without
							// case, are checked before IsSpatial. A property therefore gets at
							// most one spatial error.
							if (!string.IsNullOrEmpty(property.Column.SqlType) && 
								(property.Column.SqlType.StartsWith("geometry", StringComparison.InvariantCultureIgnoreCase) ||
								property.Column.SqlType.StartsWith("geography", StringComparison.InvariantCultureIgnoreCase)))
							{
								AddError(cls, string.Format("Invalid class '{0}': The property '{1}' is not valid. Server type '{2}' is not supported by Entity Framework Core.", cls.Name, property.Name, property.Column.SqlType));
							}
							else if (dt.IsSpatial())
							{
								AddError(cls, string.Format("Invalid class '{0}': The property '{1}' is not valid. Type '{2}' is not supported by the current database provider.", cls.Name, property.Name, property.Type.ToString()));
							}
						}

						// The outer test passes when either JSON family is unsupported, and the
						// inner test picks the family. For example, Npgsql at Version3 rejects
						// Newtonsoft JSON types but accepts Microsoft JSON types.
						if (!isNewtonsoftJsonSupported || !isJsonSupported)
						{
							if ((!isNewtonsoftJsonSupported && dt.IsNewtonsoftJson()) || (!isJsonSupported && dt.IsMicrosoftJson()))
							{
								AddError(cls, string.Format("Invalid class '{0}': The property '{1}' is not valid. Type '{2}' is not supported by the current database provider.", cls.Name, property.Name, property.Type.ToString()));
							}
						}
					}
				}

				// These are the primary key properties. The OfType step keeps only EntityProperty
				// instances among them.
				EntityProperty[] identityProperties = cls.Properties.Where(p => p.PrimaryKey).OfType<EntityProperty>().ToArray();
				for (int i = 0; i < identityProperties.Length; i++)
				{
					EntityProperty idProp = identityProperties[i];
					if (idProp.Concurrency)
						AddError(cls, string.Format("Invalid class '{0}': The property name '{1}' is both an identity and a concurrency property.", cls.Name, idProp.Name));
				}

				Inheritance baseInheritance = cls.BaseInheritance;
				System.Collections.ObjectModel.Collection<Inheritance> derivedInheritances = cls.DerivedInheritances;
				// Query types are keyless, so they are rejected only on EF Core 1. An entity
				// without a key is accepted only if it is derived (it has a base inheritance) or
				// is a table-per-concrete-type root with derived inheritances.
				if (identityProperties.Length == 0)
				{
					if (cls.QueryType)
					{
						if (_model.Settings.EntityFrameworkCoreVersion == EntityFrameworkCoreVersion.Version1)
							AddError(cls, string.Format("Invalid class '{0}': Query Types (Keyless Entity Types) are not supported by Entity Framework Core 1.", cls.Name));
					}
					else
					{
						if (baseInheritance == null && !(cls.InheritanceType == InheritanceType.TablePerConcreteType && derivedInheritances.Count > 0))
							AddError(cls, string.Format("Entity type class '{0}' has no primary key.", cls.Name));
					}
				}
				else if (baseInheritance != null && baseInheritance.Type == InheritanceType.TablePerHierarchy)
				{
					AddError(cls, string.Format("Derived class '{0}' cannot have primary key.", cls.Name));
				}

				var columns = cls.GetAllColumns(false);
				// Columns are compared by used name, and the inner loop breaks at the first match.
				// For example, with three columns all named X, the code warns for the first and
				// second, then for the second and third.
				for (int c = 0; c < columns.Count - 1; c++)
				{
					var currentColumn = columns[c];
					string colName = currentColumn.Value.GetUsedName(currentColumn.Key);
					for (int j = c + 1; j < columns.Count; j++)
					{
						var nextColumn = columns[j];
						string nextColName = nextColumn.Value.GetUsedName(nextColumn.Key);

						if (colName == nextColName)
						{
							// The label is the key's text, followed by the mapped property's name
							// when the column belongs to a property mapping.
							string clsName = currentColumn.Key.ToString();
							if (currentColumn.Value.Owner != null && currentColumn.Value.Owner is EntityDeveloper.Mapping.PropertyMappingValue)
								clsName += ((EntityDeveloper.Mapping.PropertyMappingValue)currentColumn.Value.Owner).Property.Name;

							string nextClsName = nextColumn.Key.ToString();
							if (nextColumn.Value.Owner != null && nextColumn.Value.Owner is EntityDeveloper.Mapping.PropertyMappingValue)
								nextClsName += ((EntityDeveloper.Mapping.PropertyMappingValue)nextColumn.Value.Owner).Property.Name;

							AddWarning(cls, string.Format("Class '{0}': The properties '{1}' and '{2}' use the same database column '{3}'.", cls.Name, clsName, nextClsName, colName));
							break;
						}
					}
				}

				// Only navigations with Generate set count; a navigation to a query type that is
				// not generated is accepted.
				if (cls.RelationProperties.Any(r => 
						r.Generate && 
						r.RelationClass is EntityClass && ((EntityClass)r.RelationClass).QueryType)
					)
				{
					AddError(cls, string.Format("Class '{0}' cannot contain navigation properties to query types.", cls.Name));
				}

				if (cls.QueryType)
				{
					if (identityProperties.Length > 0)
					{
						AddError(cls, string.Format("Query Type class '{0}' cannot have primary key.", cls.Name));
					}

					// Collection navigations, those with Multiplicity.Many, are rejected on query
					// types; reference navigations are left alone.
					if (cls.RelationProperties.Any(r => r.Generate && r.Multiplicity == Multiplicity.Many))
					{
						AddError(cls, string.Format("Query Type class '{0}' can only contain reference navigation properties pointing to entities.", cls.Name));
					}
				}
			}

			foreach (EntityComplexType complexType in _model.ComplexTypes)
			{
				for (int propIndex = 0; propIndex < complexType.Properties.Count; propIndex++)
				{
					EntityProperty property = (EntityProperty)complexType.Properties[propIndex];
					if (complexType.Name == property.Name)
					{
						AddError(complexType, string.Format("Invalid  type '{0}': The property name '{1}' is not valid. Property name should be different from class name.", complexType.Name, property.Name));
					}

					// Properties with no column name are skipped. Names are compared as stored in
					// Column.Name, unlike the class check above, which uses GetUsedName.
					if (!string.IsNullOrEmpty(property.Column.Name))
					{
						for (int i = propIndex + 1; i < complexType.Properties.Count; i++)
						{
							EntityProperty nextProperty = (EntityProperty)complexType.Properties[i];
							if (property.Column.Name == nextProperty.Column.Name)
							{
								AddWarning(complexType, string.Format("Invalid  type '{0}': The properties '{1}' and '{2}' use the same database column '{3}'.", complexType.Name, property.Name, nextProperty.Name, property.Column.Name));
								break;
							}
						}
					}
				}
			}

			// Collects the distinct EntitySet names so that a method whose name matches one is
			// reported as a duplicate DbContext member.
			List<string> entitySets = new List<string>();
			foreach (EntityClass cls in _model.Classes)
			{
				if (!entitySets.Contains(cls.EntitySet))
				{
					entitySets.Add(cls.EntitySet);
				}
			}

			for (int methodIndex = 0; methodIndex < _model.Methods.Count; methodIndex++)
			{
				EntityMethod method = (EntityMethod)_model.Methods[methodIndex];

				if (entitySets.Contains(method.Name))
				{
					AddError(method, string.Format("Each member name in an DbContext must be unique. A member with name '{0}' is already defined.", method.Name));
				}

				// Each later method with an identical signature is reported against itself. With
				// three identical signatures, the third is reported twice: once from index 0 and
				// once from index 1.
				for (int i = methodIndex + 1; i < _model.Methods.Count; i++)
				{
					if (method.MethodSignature == _model.Methods[i].MethodSignature)
					{
						AddError(_model.Methods[i], string.Format("Each member name in an DbContext must be unique. A member with name '{0}' is already defined.", _model.Methods[i]));
					}
				}

				if (string.IsNullOrEmpty(method.Procedure) && string.IsNullOrEmpty(method.SQL))
				{
					AddError(method, string.Format("Invalid method '{0}': SQL or a stored procedure must be specified.", method.Name));
				}

				// Parameters get the same version and provider checks as properties, but no
				// server-type checks.
				foreach (EntityParameter parameter in method.Parameters)
				{
					if (parameter.Type != null && parameter.Type is EntityDataType)
					{
						EntityDataType dt = (EntityDataType)parameter.Type;
						if (_model.Settings.EntityFrameworkCoreVersion <= EntityFrameworkCoreVersion.Version2)
						{
							if (dt == EntityDataType.HierarchyId || dt == EntityDataType.Uri)
							{
								AddError(method, string.Format("Invalid method '{0}': The parameter '{1}' is not valid. Type '{2}' is not supported by Entity Framework Core 1 and 2.", method.Name, parameter.Name, parameter.Type.ToString()));
							}
						}

						if (!isDateOnlyTimeOnlySupported)
						{
							if (dt == EntityDataType.DateOnly || dt == EntityDataType.TimeOnly)
							{
								if ((int)_model.Settings.EntityFrameworkCoreVersion < (int)EntityFrameworkCoreVersion.Version6)
									AddError(method, string.Format("Invalid method '{0}': The parameter '{1}' is not valid. Type '{2}' is not supported by Entity Framework Core 1, 2, 3, and 5.", method.Name, parameter.Name, parameter.Type.ToString()));
								else
									AddError(method, string.Format("Invalid method '{0}': The parameter '{1}' is not valid. Type '{2}' is not supported by the current database provider.", method.Name, parameter.Name, parameter.Type.ToString()));
							}
						}

						if (!isIPAddressSupported)
						{
							if (dt == EntityDataType.IPAddress || dt == EntityDataType.PhysicalAddress)
							{
								AddError(method, string.Format("Invalid method '{0}': The parameter '{1}' is not valid. Type '{2}' is not supported by Entity Framework Core 1, 2, and 3.", method.Name, parameter.Name, parameter.Type.ToString()));
							}
						}

						if (!isSpatialTypeSupported && dt.IsSpatial())
						{
							AddError(method, string.Format("Invalid method '{0}': The parameter '{1}' is not valid. Type '{2}' is not supported by Entity Framework Core.", method.Name, parameter.Name, parameter.Type.ToString()));
						}
					}
				}
			}

			// Runs after the class, complex type and method checks and before associations,
			// inheritances and enums.
			LanguageSpecificChecks();

			foreach (EntityAssociation association in _model.Associations)
			{
				AddErrorList(association, association.CheckAssociation(true));
			}

			foreach (EntityInheritance inheritance in _model.Inheritances)
			{
				// An inheritance type that is not supported gets only this error; CheckInheritance
				// runs only when the type passes.
				if (inheritance.Type == InheritanceType.TablePerType && !modelDescriptor.IsTptSupported(_model))
				{
					AddError(inheritance, string.Format("Invalid inheritance '{0}': The inheritance type 'Table Per Type' is not supported by Entity Framework Core 1, 2, and 3.", inheritance.Name));
				}
				else if (inheritance.Type == InheritanceType.TablePerConcreteType && !modelDescriptor.IsTpcSupported(_model))
				{
					AddError(inheritance, string.Format("Invalid inheritance '{0}': The inheritance type 'Table Per Concrete Type' is not supported by Entity Framework Core 1, 2, 3, 5, and 6.", inheritance.Name));
				}
				else
				{
					AddErrorList(inheritance, inheritance.CheckInheritance(true));
				}
			}

			foreach (EnumType enumType in _model.EnumTypes)
			{
				AddErrorList(enumType, enumType.CheckEnumType());
			}
		}

		protected override void CheckWarnings()
		{
			// Base warnings come first, then association and inheritance warnings, then the
			// hierarchy column check.
			base.CheckWarnings();

			foreach (Association association in _model.Associations)
			{
				AddWarningList(association, association.GetWarnings());
			}

			foreach (Inheritance inheritance in _model.Inheritances)
			{
				AddWarningList(inheritance, inheritance.GetWarnings());
			}

			foreach (EntityClass cls in _model.Classes)
			{
				// Only hierarchy roots are checked. All is true when there are no derived
				// inheritances, so a standalone class is also checked, against its own columns.
				if (cls.DerivedInheritances.All(i => i.Type == InheritanceType.TablePerHierarchy) && cls.BaseInheritance == null)
				{
					List<EntityColumn> columns = new List<EntityColumn>();

					columns.AddRange(cls.GetAllColumns(true).Select(c => c.Value));

					foreach (EntityClass dc in cls.DerivedClasses)
					{
						columns.AddRange(dc.GetAllColumns(true).Select(c => c.Value));
					}

					// Columns from the root and each derived class are grouped by used name. A
					// group of more than one means several properties map to the same column.
					var derivedColumns = columns.GroupBy(c => c.GetUsedName());
					foreach (var derivedColGr in derivedColumns)
					{
						IEnumerable<EntityColumn> derivedCols = derivedColGr;
						if (derivedCols.Count() > 1)
						{
							// When no column in the group has a server type, the types of the
							// mapped properties are compared, and any two that differ give one
							// warning. Otherwise only non-empty server types are compared,
							// ignoring case: int and INT pass, while int and bigint warn.
							if (derivedCols.All(c => string.IsNullOrEmpty(c.SqlType)))
							{
								if (derivedCols.Any(c => c.Owner is EntityDeveloper.Mapping.PropertyMappingValue && derivedCols.Any(c1 => c1 != c && c1.Owner is EntityDeveloper.Mapping.PropertyMappingValue && !object.Equals(((EntityDeveloper.Mapping.PropertyMappingValue)c1.Owner).Property.Type, ((EntityDeveloper.Mapping.PropertyMappingValue)c.Owner).Property.Type))))
								{
									AddWarning(cls, string.Format("Invalid polymorphic mappings for inheritance base class '{0}'. Types of the properties, mapped to the same column '{1}' must match.", cls.Name, derivedColGr.Key));
								}
							}
							else if (derivedCols.Any(c => !string.IsNullOrEmpty(c.SqlType) && derivedCols.Any(c1 => c1 != c && !string.IsNullOrEmpty(c1.SqlType) && !string.Equals(c1.SqlType, c.SqlType, StringComparison.InvariantCultureIgnoreCase))))
							{
								AddWarning(cls, string.Format("Invalid polymorphic mappings for the inheritance base class '{0}'. Server type of the column '{1}' in mappings of one property does not matches to the server type of this column in the mappings of another property.", cls.Name, derivedColGr.Key));
							}
						}
					}
				}
			}
		}
	}
}
