/*
 * Represents a database function or stored procedure in the storage model, with its parameters,
 * optional result columns and editable flags. Parameters and result columns are attached through
 * the Add and Insert methods, which set the owner back-reference first. RemoveParameter also
 * detaches a parameter from every insert, update and delete mapping in the entity context model
 * that targets this function, and optionally from matching entity methods. BuildSignature turns
 * the current schema, name and parameters into display text, and ParseName splits the procedure
 * name into schema, package and procedure for servers that support packages. IsComposable and
 * IsConcealedFunction exclude each other, and a nonempty ReturnType clears the result columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

using EntityDeveloper.Storage;
using EntityDeveloper.Mapping.Documenting;
using System.Collections.ObjectModel;
using Devart.ObjectModel;

namespace EntityDeveloper.EntityFramework.Storage {
	public class StorageFunction : StorageFunctionBase, IValidable, IModelAccessor {

		#region Constructor

		/// <summary>
		/// Documentation and the StreamValidationCache validator are both built with this instance
		/// as owner; parameter type semantics start at AllowImplicitConversion, matching its
		/// DefaultValue attribute.
		/// </summary>
		public StorageFunction() {
			documentation = new Documentation(this);
			parameterTypeSemantics = StorageParameterTypeSemantics.AllowImplicitConversion;
			aggregate = false;
			builtIn = false;
			niladicFunction = false;
			isComposable = false;
			storeProcedureName = null;
			returnType = string.Empty;
			commandText = string.Empty;
			isConcealedFunction = false;
			resultSetParameterName = string.Empty;

			validator = new StreamValidationCache(this);
			resultColumns = new Devart.ObjectModel.ObservableCollection<StorageTableValuedFunctionColumn>();
		}

		#endregion

		#region Implementation

		/// <summary>
		/// Sets the parameter's Function before adding it, so its ValidateName can check names
		/// against this function's parameters.
		/// </summary>
		internal void AddParameter(StorageParameter parameter) {
			parameter.Function = this;
			Parameters.Add(parameter);
		}

		/// <summary>
		/// Public counterpart of AddParameter that places the parameter at index, which fixes its
		/// position in the text built by BuildSignature.
		/// </summary>
		public void InsertParameter(int index, StorageParameter parameter) {
			parameter.Function = this;
			Parameters.Insert(index, parameter);
		}

		/// <summary>
		/// Sets Parent so the column knows its owning function before it joins ResultColumns.
		/// </summary>
		internal void AddResultColumn(StorageTableValuedFunctionColumn column) {
			column.Parent = this;
			ResultColumns.Add(column);
		}

		/// <summary>
		/// Cleanup runs only when the storage model is attached to an entity context model;
		/// otherwise the parameter is just removed from Parameters. The return value is
		/// Parameters.Remove's result, false when the parameter was not in the list, even if
		/// mappings were cleaned.
		/// </summary>
		internal bool RemoveParameter(StorageParameter parameter, bool removeFromMethods) {
			if (this.StorageModel.EntityContextModel != null) {
				// Loops run from the end so RemoveAt does not shift entries not yet visited. Per
				// class, each insert, update and delete mapping bound to this function loses the
				// parameter as its rows-affected parameter, along with every argument mapping that
				// points to it.
				for (int i = StorageModel.EntityContextModel.Classes.Count - 1; i >= 0; i--) {
					EntityClass entityClass = StorageModel.EntityContextModel.Classes[i] as EntityClass;
					if (entityClass.InsertMethodMapping.Function == this) {
						if (entityClass.InsertMethodMapping.RowsAffectedParameter == parameter) {
							entityClass.InsertMethodMapping.RowsAffectedParameter = null;
						}
						for (int j = entityClass.InsertMethodMapping.ArgumentMappings.Count - 1; j >= 0; j--) {
							if (entityClass.InsertMethodMapping.ArgumentMappings[j].Parameter == parameter) {
								entityClass.InsertMethodMapping.ArgumentMappings.RemoveAt(j);
							}
						}
					}
					if (entityClass.UpdateMethodMapping.Function == this) {
						if (entityClass.UpdateMethodMapping.RowsAffectedParameter == parameter) {
							entityClass.UpdateMethodMapping.RowsAffectedParameter = null;
						}
						for (int j = entityClass.UpdateMethodMapping.ArgumentMappings.Count - 1; j >= 0; j--) {
							if (entityClass.UpdateMethodMapping.ArgumentMappings[j].Parameter == parameter) {
								entityClass.UpdateMethodMapping.ArgumentMappings.RemoveAt(j);
							}
						}
					}
					if (entityClass.DeleteMethodMapping.Function == this) {
						if (entityClass.DeleteMethodMapping.RowsAffectedParameter == parameter) {
							entityClass.DeleteMethodMapping.RowsAffectedParameter = null;
						}
						for (int j = entityClass.DeleteMethodMapping.ArgumentMappings.Count - 1; j >= 0; j--) {
							if (entityClass.DeleteMethodMapping.ArgumentMappings[j].Parameter == parameter) {
								entityClass.DeleteMethodMapping.ArgumentMappings.RemoveAt(j);
							}
						}
					}
				}

				// Associations get the same treatment, with only their insert and delete function
				// mappings checked.
				for (int i = StorageModel.EntityContextModel.Associations.Count - 1; i >= 0; i--) {
					EntityAssociation entityAssociation = StorageModel.EntityContextModel.Associations[i] as EntityAssociation;
					if (entityAssociation.InsertFunctionMapping.Function == this) {
						if (entityAssociation.InsertFunctionMapping.RowsAffectedParameter == parameter) {
							entityAssociation.InsertFunctionMapping.RowsAffectedParameter = null;
						}
						for (int j = entityAssociation.InsertFunctionMapping.ArgumentMappings.Count - 1; j >= 0; j--) {
							if (entityAssociation.InsertFunctionMapping.ArgumentMappings[j].Parameter == parameter) {
								entityAssociation.InsertFunctionMapping.ArgumentMappings.RemoveAt(j);
							}
						}
					}

					if (entityAssociation.DeleteFunctionMapping.Function == this) {
						if (entityAssociation.DeleteFunctionMapping.RowsAffectedParameter == parameter) {
							entityAssociation.DeleteFunctionMapping.RowsAffectedParameter = null;
						}
						for (int j = entityAssociation.DeleteFunctionMapping.ArgumentMappings.Count - 1; j >= 0; j--) {
							if (entityAssociation.DeleteFunctionMapping.ArgumentMappings[j].Parameter == parameter) {
								entityAssociation.DeleteFunctionMapping.ArgumentMappings.RemoveAt(j);
							}
						}
					}
				}

				// Removes at most one entity method parameter per method, the first with the same
				// name and direction; break ends the foreach right after the collection changes.
				if (removeFromMethods) {
					foreach (EntityMethod method in parameter.Function.StorageModel.EntityContextModel.Methods) {
						if (method.StorageProcedure == parameter.Function) {
							foreach (EntityMethodParameter methodParameter in method.Parameters) {
								if (methodParameter.Name == parameter.Name && methodParameter.Direction == parameter.Direction) {
									method.Parameters.Remove(methodParameter);
									break;
								}
							}
						}
					}
				}
			}

			return Parameters.Remove(parameter);
		}

		/// <summary>
		/// Builds "schema.name (p1 DIR type, ...)", using StoreProcedureName instead of Name when
		/// it is set. Example: Schema dbo, Name GetOrders, parameters id Input int and total Output
		/// decimal give "dbo.GetOrders (id IN int, total OUT decimal)". With no parameters the text
		/// ends in " ()".
		/// </summary>
		internal string BuildSignature() {
			string result = string.Empty;

			if (!string.IsNullOrEmpty(Schema))
				result = Schema + ".";

			if (string.IsNullOrEmpty(storeProcedureName))
				result += Name + " (";
			else
				result += storeProcedureName + " (";

			bool firstParam = true;
			foreach (StorageParameter param in Parameters) {
				if (!firstParam)
					result += ", ";
				result += param.Name;
				// Directions other than Input, InputOutput and Output add no marker, so name and
				// type are joined directly.
				if (param.Direction == ParameterDirection.Input)
					result += " IN ";
				else if (param.Direction == ParameterDirection.InputOutput)
					result += " INOUT ";
				else if (param.Direction == ParameterDirection.Output)
					result += " OUT ";
				result += param.Type;
				firstParam = false;
			}
			result += ")";

			return result;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Computed on every read with nothing cached, so it always reflects the current
		/// parameters.
		/// </summary>
		[Browsable(false)]
		public string FunctionSignature {
			get { return BuildSignature(); }
		}

		public override string ToString() {
			return BuildSignature();
		}

		string storeProcedureName;
		[Category("General")]
		[DisplayName("Stored Procedure Name")]
		[Description("The name of the stored procedure in the database.")]
		public string StoreProcedureName {
			set {
				if (storeProcedureName != value) {
					SendPropertyChanging("StoreProcedureName");
					storeProcedureName = value;
					SendPropertyChanged("StoreProcedureName");
				}
			}
			get {
				return storeProcedureName;
			}
		}

		[DisplayName("Name")]
		[Category("General")]
		[Description("The name of the stored procedure.")]
		public override string Name {
			set { base.Name = value; }
			get { return base.Name; }
		}

		/// <summary>
		/// Throws EDApplicationException for an empty name and for a name that
		/// StorageNames.FunctionNameExists reports in the owning storage model; the duplicate check
		/// is skipped while there is no storage model.
		/// </summary>
		public override void ValidateName(string name) {
			if (string.IsNullOrEmpty(name))
				throw new EDApplicationException(string.Format("The value of the property '{0}' cannot be empty.", "Name"));

			if (StorageModel != null && StorageNames.FunctionNameExists(StorageModel, name))
				throw new EDApplicationException(string.Format("An item named '{0}' already exists. Please choose a different name.", name));
		}

		/// <summary>
		/// Schema comes straight from Schema, and package defaults to empty. Only
		/// StoreProcedureName is split, and only if serverInfo (null counts as no) supports
		/// packages and the name has a dot. The split is at the first dot, so "billing.calc.total"
		/// gives package "billing" and procedure "calc.total".
		/// </summary>
		public void ParseName(ServerInfoBase serverInfo, out string schema, out string package, out string procedure) {
			schema = Schema;
			package = string.Empty;
			procedure = !string.IsNullOrEmpty(StoreProcedureName) ? StoreProcedureName : this.Name;

			bool isPackagesSupported = serverInfo != null ? serverInfo.IsPackagesSupported : false;
			if (!string.IsNullOrEmpty(StoreProcedureName) && isPackagesSupported && StoreProcedureName.IndexOf(".") != -1) {
				package = procedure.Remove(procedure.IndexOf("."));
				procedure = procedure.Substring(procedure.IndexOf(".") + 1);
			}
		}

		StorageParameterTypeSemantics parameterTypeSemantics;
		[DefaultValue(StorageParameterTypeSemantics.AllowImplicitConversion)]
		[Description("Specifies the type semantics that are used to resolve the stored procedure overloads.")]
		[DisplayName("Parameter Type Semantics")]
		[Category("General")]
		public StorageParameterTypeSemantics ParameterTypeSemantics {
			set {
				if (parameterTypeSemantics != value) {
					SendPropertyChanging("ParameterTypeSemantics");
					parameterTypeSemantics = value;
					SendPropertyChanged("ParameterTypeSemantics");
				}
			}
			get {
				return parameterTypeSemantics;
			}
		}


		bool isComposable;
		[DisplayName("Composable")]
		[DefaultValue(false)]
		[Description("Gets or sets whether a method is mapped to a function or to a stored procedure.")]
		[Category("General")]
		public bool IsComposable {
			// Setting this true while IsConcealedFunction is true clears that flag through its own
			// setter, which raises its notifications; the chain ends there because that setter
			// finds the pair no longer both true.
			set {
				if (isComposable != value) {
					SendPropertyChanging("IsComposable");
					isComposable = value;
					SendPropertyChanged("IsComposable");
					if (isComposable == true && isConcealedFunction == true)
						IsConcealedFunction = false;
				}
			}
			get {
				return isComposable;
			}
		}


		bool niladicFunction;
		[Category("General")]
		[DefaultValue(false)]
		[DisplayName("Niladic")]
		[Description("Determines whether the stored procedure is niladic.")]
		public bool NiladicFunction {
			set {
				if (niladicFunction != value) {
					SendPropertyChanging("NiladicFunction");
					niladicFunction = value;
					SendPropertyChanged("NiladicFunction");
				}
			}
			get {
				return niladicFunction;
			}
		}


		bool builtIn;
		[Category("General")]
		[DefaultValue(false)]
		[DisplayName("Built In")]
		[Description("Determines whether the stored procedure is built in.")]
		public bool BuiltIn {
			set {
				if (builtIn != value) {
					SendPropertyChanging("BuiltIn");
					builtIn = value;
					SendPropertyChanged("BuiltIn");
				}
			}
			get {
				return builtIn;
			}
		}

		bool isConcealedFunction;
		[Category("General")]
		[DefaultValue(false)]
		[DisplayName("Concealed Function")]
		[Description("If the value is true, then Entity Framework considers this function will be treated as a stored procedure which does not return a value.")]
		public bool IsConcealedFunction {
			// Mirror of IsComposable: a true value here turns IsComposable off.
			set {
				if (isConcealedFunction != value) {
					SendPropertyChanging("IsConcealedFunction");
					isConcealedFunction = value;
					SendPropertyChanged("IsConcealedFunction");
					if (isComposable == true && isConcealedFunction == true)
						IsComposable = false;
				}
			}
			get {
				return isConcealedFunction;
			}
		}


		bool aggregate;
		[Category("General")]
		[DefaultValue(false)]
		[DisplayName("Aggregate")]
		[Description("Determines whether the stored procedure is aggregate.")]
		public bool Aggregate {
			set {
				if (aggregate != value) {
					SendPropertyChanging("Aggregate");
					aggregate = value;
					SendPropertyChanged("Aggregate");
				}
			}
			get {
				return aggregate;
			}
		}


		string returnType;
		[Category("General")]
		[DisplayName("Return Type")]
		[Description("Type returned by the stored procedure.")]
		[MergableProperty(false)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[TypeConverter(typeof(ComposableFunctionConverter))]
		[DefaultValue("")]
		public string ReturnType {
			// A nonempty return type clears ResultColumns before SendPropertyChanged, so after
			// this setter runs a nonempty ReturnType has no leftover columns; setting an empty
			// type leaves the columns alone.
			set {
				if (returnType != value) {
					SendPropertyChanging("ReturnType");
					returnType = value;
					if (!string.IsNullOrEmpty(returnType) && ResultColumns.Count > 0)
						ResultColumns.Clear();
					SendPropertyChanged("ReturnType");
				}
			}
			get {
				return returnType;
			}
		}
		
		/// <summary>
		/// No setter; AddResultColumn is the member here that also sets each column's Parent.
		/// </summary>
		Collection<StorageTableValuedFunctionColumn> resultColumns;
		[Browsable(false)]
		public Collection<StorageTableValuedFunctionColumn> ResultColumns {
			get {
				return resultColumns;
			}
		}

		private Documentation documentation;
		[Description("")]
		[Category("General")]
		[DisplayName("Documentation")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public Documentation Documentation {
			get {
				return documentation;
			}
		}

		#endregion

		/// <summary>
		/// Hides the base property with a cast to EntityStorageModel, which this class relies on to
		/// reach EntityContextModel.
		/// </summary>
		[Browsable(false)]
		public new EntityStorageModel StorageModel {
			get {
				return (EntityStorageModel)base.StorageModel;
			}
			set { 
				base.StorageModel = value;	 
			}
		}

		string commandText;
		[Category("General")]
		[Browsable(true)]
		[Editor(typeof(SqlEditor), typeof(UITypeEditor))]
		[DisplayName("Command Text")]
		[Description("The Command Text of the stored procedure that contains DB specific SQL.")]
		[ReadOnly(true)]
		public string CommandText {
			// Null and whitespace-only text both become empty before the comparison, so replacing
			// "" with "   " raises no change.
			set {
				if (value == null || value.Trim() == string.Empty)
					value = string.Empty;
				if (commandText != value) {
					SendPropertyChanging("CommandText");
					commandText = value;
					SendPropertyChanged("CommandText");
				}
			}
			get {
				return commandText;
			}
		}

		string resultSetParameterName;
		[Category("General")]
		[DefaultValue("")]
		[DisplayName("Result Set Parameter Name")]
		[Description("The name of the parameter that returns result set.")]
		public string ResultSetParameterName {
			set {
				if (resultSetParameterName != value) {
					SendPropertyChanging("ResultSetParameterName");
					resultSetParameterName = value;
					SendPropertyChanged("ResultSetParameterName");
				}
			}
			get {
				return resultSetParameterName;
			}
		}

		#region IModelAccessor

		/// <summary>
		/// Routes IModelAccessor to the entity context model of the owning storage model, the same
		/// path GetPrimitiveType follows for columns.
		/// </summary>
		[Browsable(false)]
		ContextModel IModelAccessor.Model {
			get {
				return this.StorageModel.EntityContextModel;
			}
		}

		#endregion

		#region IValidable Members

		/// <summary>
		/// Built once in the constructor and reachable only through the explicit IValidable member.
		/// </summary>
		private Validator validator;
        Validator IValidable.Validator { get { return validator; } }

		#endregion
	}
}
