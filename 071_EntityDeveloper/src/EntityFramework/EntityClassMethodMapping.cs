/*
 * Keeps the bindings between a storage function and either an entity class's insert, update or
 * delete operation or an association. Arguments tie function parameters to scalar properties,
 * reached through a chain of complex-type properties, and result bindings tie result columns to
 * properties. MapArguments clears the arguments and binds input parameters to the flattened
 * property list in passes: exact name, name with a shared prefix or postfix stripped, partial
 * name, then position. The first pass covers every parameter; later passes touch only the
 * arguments still unbound, and each property is consumed once. Setting Function leaves the
 * arguments as they are, so MapArguments or InitializeArguments has to follow it.
 * RemovePropertyReferences and ReplacePropertyReferences keep arguments and results consistent
 * when a property is deleted or swapped.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Mapping;
using EntityDeveloper.Storage;

namespace EntityDeveloper.EntityFramework
{
	#region EntityAssociationFunctionMapping
	/// <summary>
	/// Function binding for an association; RebuildArgumentMappings makes one unbound argument for
	/// every parameter of Function, whatever its direction.
	/// </summary>
	public class EntityAssociationFunctionMapping : NotifiedPropertyObjectBase
	{
		#region Constructors

		public EntityAssociationFunctionMapping(EntityAssociation association)
		{
			this.Association = association;
			this.argumentMappings = new Devart.ObjectModel.ObservableCollection<EntityFuctionMappingArgument>();
			this.rowsAffectedParameter = null;
		}

		#endregion

		#region Methods
		/// <summary>
		/// Updates arguments collection to match Function.
		/// </summary>
		internal void RebuildArgumentMappings()
		{
			// Clearing first means a rebuild discards every earlier binding; with no function the
			// list stays empty.
			if (this.argumentMappings.Count > 0)
				this.argumentMappings.Clear();
			if (function == null)
				return;
			// Parameters keep their order, and output parameters are included, unlike
			// InitializeArguments in the class mapping, which takes only inputs.
			foreach (StorageParameter parameter in function.Parameters)
			{
				this.argumentMappings.Add(new EntityFuctionMappingArgument(parameter, null, RowVersion.None));
			}
		}

		/// <summary>
		/// Removes bindings related to removing property.
		/// </summary>
		/// <param name="property">Property to be removed.</param>
		internal void ClearPropertyReferences(Property property)
		{
			// An argument is unbound but kept when the property is its target or any complex-type
			// parent on its path, so the list still has one entry per parameter. Example: removing
			// Address unbinds the argument bound to City with ParentProperties [Address].
			for (int i = this.argumentMappings.Count - 1; i >= 0; i--)
			{
				if (this.argumentMappings[i].Property == property)
				{
					this.argumentMappings[i].Property = null;
					this.argumentMappings[i].ParentProperties.Clear();
				}
				else
				{
					foreach (Property p in this.argumentMappings[i].ParentProperties)
					{
						if (p == property)
						{
							this.argumentMappings[i].Property = null;
							this.argumentMappings[i].ParentProperties.Clear();
							break;
						}
					}
				}
			}
		}
		#endregion
	
		#region Properties

		StorageFunction function;

		/// <summary>
		/// The setter only raises change notifications; RebuildArgumentMappings has to be called to
		/// bring the arguments in line with a new function.
		/// </summary>
		public StorageFunction Function
		{
			get { return function; }
			set
			{
				if (function != value)
				{
					this.SendPropertyChanging("Function");
					function = value;
					this.SendPropertyChanged("Function");
				}
			}
		}

		private StorageParameter rowsAffectedParameter;

		public StorageParameter RowsAffectedParameter
		{
			get { return rowsAffectedParameter; }
			set
			{
				if (rowsAffectedParameter != value)
				{
					this.SendPropertyChanging("RowsAffectedParameter");
					rowsAffectedParameter = value;
					this.SendPropertyChanged("RowsAffectedParameter");
				}
			}
		}

		Collection<EntityFuctionMappingArgument> argumentMappings;

		public Collection<EntityFuctionMappingArgument> ArgumentMappings
		{
			get { return argumentMappings; }
		}

		/// <summary>
		/// Gets value indicating whether the mapping is empty.
		/// </summary>
		public bool IsEmpty
		{
			get { return function == null; }
		}

		public override string ToString()
		{
			if (function != null)
				return function.FunctionSignature;
			return "(None)";
		}
		#endregion

		internal EntityAssociation Association { get; private set; }

		public string convertedParameterName { get; set; }
	}
	#endregion

	#region EntityClassMethodMapping
	/// <summary>
	/// Binding of one modification operation of an entity class, chosen by Behavior, to a storage
	/// function: input-parameter arguments plus result columns.
	/// </summary>
	public class EntityClassMethodMapping : ClassMethodMapping
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="EntityClassMethodMapping"/> class.
		/// </summary>
		/// <param name="parentClass">Class, that is represented by the <see cref="ClassMapping"/> instance.</param>
		/// <param name="behavior">Mapping behavior.</param>
		public EntityClassMethodMapping(Class parentClass, ClassMethodMappingBehavior behavior)
			: base(parentClass, behavior)
		{
			this.resultBindings = new Devart.ObjectModel.ObservableCollection<EntityClassMethodMappingResult>();
			this.argumentMappings = new Devart.ObjectModel.ObservableCollection<EntityFuctionMappingArgument>();
			this.rowsAffectedParameter = null;
		}

		#endregion

		#region Mapping initialization

		/// <summary>
		/// Updates arguments collection to match Function.
		/// </summary>
		internal void MapArguments()
		{
			if (this.argumentMappings.Count > 0)
				this.argumentMappings.Clear();
			if (function == null)
				return;

			// Output parameters are left out, so arguments exist only for inputs.
			List<StorageParameter> functionParameters = function.Parameters.Where(p => p.Direction == ParameterDirection.Input).Cast<StorageParameter>().ToList();
			// Arguments still unbound collect here. The name pass fills this list; the
			// appended-name pass runs only if the name pass bound nothing; the partial-name pass
			// runs while both unbound arguments and unused properties remain; the positional pass
			// runs only if every parameter is still unbound.
			List<EntityFuctionMappingArgument> parameterMappings = new List<EntityFuctionMappingArgument>(functionParameters.Count);
			// With dataSubset true, insert and update mappings leave out identity and computed
			// properties, except the key properties of an update.
			// Properties are removed from this list as they are matched, so each one binds at most
			// one parameter.
			List<KeyValuePair<Property, List<Property>>> properties = this.GetTopLevelProperties(true);

			#region Name matching auto mapping

			// match properties by name
			AutoParameterMapping(MappingStrategy.Name, functionParameters, parameterMappings, properties);

			// match for appended prefix and sufix in function name
			if (parameterMappings.Count == functionParameters.Count)
				AutoParameterMapping(MappingStrategy.AppendedName, parameterMappings, properties);

			// match partial name of the property
			if (properties.Count > 0 && parameterMappings.Count > 0)
				AutoParameterMapping(MappingStrategy.PartialName, parameterMappings, properties);

			// try ordinal
			if (parameterMappings.Count == functionParameters.Count)
			{
				// Positional binding needs exactly as many properties as parameters. With
				// parameters (@a, @b) and properties (Id, Name), @a gets Id and @b gets Name, in
				// the order GetTopLevelProperties lists them.
				if (properties.Count == functionParameters.Count)
				{
					AutoParameterMapping(MappingStrategy.Ordinal, parameterMappings, properties);
				}

				else if (Behavior == ClassMethodMappingBehavior.Delete)
				{
					// match key properties for delete action
					List<KeyValuePair<Property, List<Property>>> keyProperties = properties.Where(v => v.Key.PrimaryKey).ToList();
					// For delete, position falls back to the key properties alone when their count
					// equals the parameter count; e.g. a delete function taking only @id binds it
					// to the single key property. Matches are removed from keyProperties, not from
					// properties.
					if (keyProperties.Count == parameterMappings.Count)
						AutoParameterMapping(MappingStrategy.Ordinal, parameterMappings, keyProperties);
				}
			}

			#endregion
		}

		/// <summary>
		/// Fills arguments collection with unbound arguments for the input parameters of Function.
		/// </summary>
		internal void InitializeArguments()
		{
			// Same clearing as MapArguments, but every input argument is left unbound instead of
			// being matched.
			if (this.argumentMappings.Count > 0)
				this.argumentMappings.Clear();
			if (function == null)
				return;
			foreach (StorageParameter parameter in function.Parameters.Where(p => p.Direction == ParameterDirection.Input))
			{
				EntityFuctionMappingArgument argument = new EntityFuctionMappingArgument(parameter, null, RowVersion.None);
				this.ArgumentMappings.Add(argument);
			}
		}

		/// <summary>
		/// Returns scalar properties together with their parent complex type properties.
		/// </summary>
		internal List<KeyValuePair<Property, List<Property>>> GetPropertyBindings()
		{
			// Unlike the list MapArguments uses, no property is filtered out by
			// StoreGeneratedPattern here.
			return GetTopLevelProperties(false);
		}

		/// <summary>
		/// Returns scalar properties together with their parent complex type properties.
		/// </summary>
		private List<KeyValuePair<Property, List<Property>>> GetTopLevelProperties(bool dataSubset)
		{
			List<KeyValuePair<Property, List<Property>>> properties = new List<KeyValuePair<Property, List<Property>>>(16);
			foreach (Property property in this.parentClass.Properties)
				this.GetTopLevelProperties(property, new List<Property>(), properties, dataSubset);
			return properties;
		}

		/// <summary>
		/// Returns property toplevel hierarchy.
		/// </summary>
		private void GetTopLevelProperties(Property property, List<Property> parentProperties, List<KeyValuePair<Property, List<Property>>> properties, bool dataSubset)
		{
			// A scalar property ends the walk and is recorded with the complex properties above
			// it. A complex property appends itself to the chain and recurses, giving each nested
			// property its own copy so sibling paths share no list. Example: complex Address
			// holding City and Zip yields (City, [Address]) and (Zip, [Address]).
			if (!property.IsComplexType)
			{
				// Every non-complex property is cast to EntityProperty; any other Property type
				// throws InvalidCastException here.
				EntityProperty entityProperty = (EntityProperty)property;
				// Identity and computed values are filtered out for insert and update mappings, and
				// only when dataSubset is set; update keeps them on the key, which finds the row.
				if (dataSubset && this.Behavior != ClassMethodMappingBehavior.Delete)
				{
					// do not add identity or computed properties to the list
					if ((entityProperty.StoreGeneratedPattern == StoreGeneratedPattern.Identity || entityProperty.StoreGeneratedPattern == StoreGeneratedPattern.Computed)
						&& (this.Behavior == ClassMethodMappingBehavior.Insert || !property.PrimaryKey))
						return;
				}
				// return property and it's parents structure
				properties.Add(new KeyValuePair<Property, List<Property>>(property, parentProperties));
			}
			else
			{
				// return property structure
				parentProperties.Add(property);
				foreach (Property nestedProperty in ((EntityComplexType)property.Type).Properties)
					this.GetTopLevelProperties(nestedProperty, new List<Property>(parentProperties), properties, dataSubset);
			}
		}

		/// <summary>
		/// First pass: each parameter gets exactly one argument in ArgumentMappings, in parameter
		/// order. A matched one is created and added by the inner overload; an unmatched one is
		/// added unbound here and also queued in parameterMappings for later passes.
		/// </summary>
		private void AutoParameterMapping(MappingStrategy strategy, List<StorageParameter> functionParameters, List<EntityFuctionMappingArgument> parameterMappings, List<KeyValuePair<Property, List<Property>>> properties)
		{
			foreach (StorageParameter functionParameter in functionParameters)
			{
				if (AutoParameterMapping(functionParameter, strategy, properties, null, null, null))
					continue;
				EntityFuctionMappingArgument argument = new EntityFuctionMappingArgument(functionParameter, null, RowVersion.None);
				this.ArgumentMappings.Add(argument);
				parameterMappings.Add(argument);
			}
		}
		
		/// <summary>
		/// Later passes bind queued unbound arguments in place and drop the matched ones from the
		/// queue. For AppendedName nothing happens unless the queued names share a prefix or
		/// postfix.
		/// </summary>
		private void AutoParameterMapping(MappingStrategy strategy, List<EntityFuctionMappingArgument> parameterMappings, List<KeyValuePair<Property, List<Property>>> properties)
		{
			List<EntityFuctionMappingArgument> validMappings = new List<EntityFuctionMappingArgument>(parameterMappings.Count);
			string prefix = null, postfix = null;

			// check prefixes and postfixes if required
			if (strategy == MappingStrategy.AppendedName && !this.CheckPrePostfixes(parameterMappings, out prefix, out postfix))
				return;
			
			foreach (EntityFuctionMappingArgument parameterMapping in parameterMappings)
			{
				StorageParameter parameter = parameterMapping.Parameter;
				if (AutoParameterMapping(parameter, strategy, properties, parameterMapping, prefix, postfix))
					validMappings.Add(parameterMapping);
			}
			// Removal waits until after the loop because the list is enumerated above.
			parameterMappings.RemoveAll(
				delegate(EntityFuctionMappingArgument argument)
				{
					return validMappings.Contains(argument);
				}
			);
		}

		private bool CheckPrePostfixes(List<EntityFuctionMappingArgument> mappings, out string prefix, out string postfix)
		{
			prefix = string.Empty;
			postfix = string.Empty;

			// A single name would be its own common affix, so at least two names are needed.
			if (mappings.Count <= 1)
				return false;

			// check common prefix and postfix in function name for all parameters
			List<string> sourceString = mappings.Select(m => m.Parameter.Name.TrimStart('@')).ToList();
			bool checkingPrefix = true, checkingPostfix = true;
			while (checkingPrefix | checkingPostfix)
			{
				char charToRemove = '\0', charToRemoveFromEnd = '\0';
				for (int i = 0; i < sourceString.Count; i++)
				{
					string parameterString = sourceString[i];

					if (parameterString.Length < 2)
					{
						checkingPrefix = checkingPostfix = false;
						break;
					}

					char currentChar = parameterString[0];
					char currentCharFromEnd = parameterString[parameterString.Length - 1];

					if (i == 0)
					{
						charToRemove = currentChar;
						charToRemoveFromEnd = currentCharFromEnd;
					}
					else
					{
						if (charToRemove != currentChar)
							checkingPrefix = false;
						if (charToRemoveFromEnd != currentCharFromEnd)
							checkingPostfix = false;
					}

					if (checkingPrefix) parameterString = parameterString.Remove(0, 1);
					if (checkingPostfix) parameterString = parameterString.Remove(parameterString.Length - 1, 1);
					sourceString[i] = parameterString;
				}

				if (checkingPrefix)
					prefix += charToRemove;
				// End characters are appended in the order they are peeled, so postfix reads
				// reversed; only its length is used when stripping.
				if (checkingPostfix)
					postfix += charToRemoveFromEnd;
			}

			// if nothing more to do
			return !string.IsNullOrEmpty(prefix) || !string.IsNullOrEmpty(postfix);
		}

		/// <summary>
		/// Properties are tried in list order and the first match wins. It is removed so no other
		/// parameter can take it, and returning straight after the removal keeps the enumeration
		/// valid.
		/// </summary>
		private bool AutoParameterMapping(StorageParameter functionParameter, MappingStrategy strategy, List<KeyValuePair<Property, List<Property>>> properties, EntityFuctionMappingArgument argument, string prefix, string postfix)
		{
			foreach (KeyValuePair<Property, List<Property>> property in properties)
			{
				if (this.AutoParameterMapping(functionParameter, property.Key, property.Value, strategy, argument, prefix, postfix))
				{
					// remove property so we will not match it again
					properties.Remove(property);
					return true;
				}
			}
			return false;
		}

		private bool AutoParameterMapping(StorageParameter functionParameter, Property property, List<Property> parentProperties, MappingStrategy strategy, EntityFuctionMappingArgument argument, string prefix, string postfix)
		{
			// Leading '@' marks are dropped, so @Name and Name compare alike.
			string parameterName = functionParameter.Name.TrimStart('@');
			// trim prefix and sufix from function name
			if (strategy == MappingStrategy.AppendedName)
			{
				// Stripping works by length only: @p_Id with prefix p_ leaves Id.
				if (!string.IsNullOrEmpty(prefix))
					parameterName = parameterName.Remove(0, prefix.Length);
				if (!string.IsNullOrEmpty(postfix))
					parameterName = parameterName.Remove(parameterName.Length - postfix.Length, postfix.Length);
			}

			// get mapping information
			// property stores name in default order, but the actual value in ColumnName property may differ
			string columnName;
			string convertedName = null;
			EntityClass classToMap = (EntityClass)this.parentClass;
			// A property mapped to a storage column is compared by column name. Otherwise it is
			// compared by its own name, and the parameter name is also converted with the model's
			// database-first member rules so that the converted form can match.
			StorageColumn column = ((EntityProperty)property).GetStorageColumn(classToMap.ClassMapping);
			if (column != null)
			{
				// take column name from mapped column
				columnName = column.Name;
			}
			else
			{
				// take default column name from class
				columnName = property.Name;
				// convert parameter name into class notation
				convertedName = NamesValidator.ConvertPropertyName(parameterName, property.ParentClass.Model.Settings.DatabaseFirstSettings.MemberRules);
			}

			// now compare names
			bool match = false;
			switch (strategy)
			{
				case MappingStrategy.Name:
				case MappingStrategy.AppendedName:	// check partialy matched items too
					// Column name against the raw parameter name ignores case; the converted name
					// must match exactly under the default culture-sensitive comparison.
					match = string.Compare(columnName, parameterName, StringComparison.InvariantCultureIgnoreCase) == 0 || (convertedName != null && string.Compare(columnName, convertedName) == 0);
					break;
				case MappingStrategy.PartialName:
					// The column name must occur inside the parameter name, ignoring case:
					// @CustomerIdIn contains CustomerId.
					match = parameterName.ToLowerInvariant().Contains(columnName.ToLowerInvariant()) || (convertedName != null && convertedName.ToLowerInvariant().Contains(columnName.ToLowerInvariant()));
					break;
				case MappingStrategy.Ordinal:
					// Any remaining property is accepted, so the first one in the list is taken
					// and binding follows list order.
					match = true;
					break;
				default:
					// An unknown strategy value throws.
					throw new InvalidOperationException();
			}

			if (match)
			{
				// In the first pass no argument is given, so a new one is created and added to
				// ArgumentMappings; a queued argument from a later pass is updated where it
				// stands.
				bool useDefaultArgument = (argument != null);
				if (!useDefaultArgument)
					argument = new EntityFuctionMappingArgument();

				argument.Parameter = functionParameter;
				argument.Property = property;
				argument.RowVersion = RowVersion.None;
				// The complex-type path is copied onto the argument so the binding reaches the
				// nested scalar.
				foreach (Property parentProperty in parentProperties)
					argument.ParentProperties.Add(parentProperty);
				if(!useDefaultArgument)
					this.ArgumentMappings.Add(argument);

				return true;
			}
			return false;
		}

		/// <summary>
		/// Removes bindings related to removing property.
		/// </summary>
		/// <param name="property">Property or column to be removed.</param>
		internal void RemovePropertyReferences(Property property)
		{
			// arguments
			for (int i = this.ArgumentMappings.Count - 1; i >= 0; i--)
			{
				// Arguments are unbound but kept, one per parameter, while result bindings below
				// are removed outright. Either happens when the property is the bound one or any
				// complex parent on its path.
				if (this.ArgumentMappings[i].Property == property)
				{
					this.ArgumentMappings[i].Property = null;
					this.ArgumentMappings[i].ParentProperties.Clear();
				}
				else
				{
					foreach (Property p in this.ArgumentMappings[i].ParentProperties)
					{
						if (p == property)
						{
							this.ArgumentMappings[i].Property = null;
							this.ArgumentMappings[i].ParentProperties.Clear();
							break;
						}
					}
				}
			}
			// results
			for (int i = this.ResultBindings.Count - 1; i >= 0; i--)
			{
				// Walking from the end means a removal does not shift items not yet visited; the
				// break leaves the parent loop at once after removing.
				if (ResultBindings[i].Property == property)
				{
					this.ResultBindings.Remove(this.ResultBindings[i]);
				}
				else
				{
					foreach (Property p in this.ResultBindings[i].ParentProperties)
					{
						if (p == property)
						{
							this.ResultBindings.Remove(this.ResultBindings[i]);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Replaces bindings related to changing property or column with one which will then replace it.
		/// </summary>
		/// <param name="precedingProperty">Property or column, the binding is to be replaced.</param>
		/// <param name="substitutingProperty">Property or column, the binding is to be set for.</param>
		internal void ReplacePropertyReferences(Property precedingProperty, Property substitutingProperty)
		{
			foreach (EntityFuctionMappingArgument arg in this.ArgumentMappings)
			{
				// When the bound property itself is replaced, its parent chain is left alone;
				// otherwise only the last matching entry in the chain is swapped.
				if (arg.Property == precedingProperty)
				{
					arg.Property = substitutingProperty;
				}
				else
				{
					for (int i = arg.ParentProperties.Count - 1; i >= 0; i--)
					{
						if (arg.ParentProperties[i] == precedingProperty)
						{
							arg.ParentProperties[i] = substitutingProperty;
							break;
						}
					}
				}
			}
			// Result bindings follow the same replacement rule as arguments.
			foreach (EntityClassMethodMappingResult res in this.ResultBindings)
			{
				if (res.Property == precedingProperty)
				{
					res.Property = substitutingProperty;
				}
				else
				{
					for (int i = res.ParentProperties.Count - 1; i >= 0; i--)
					{
						if (res.ParentProperties[i] == precedingProperty)
						{
							res.ParentProperties[i] = substitutingProperty;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets value indicating whether at least one DML mapping is defined.
		/// </summary>
		/// <param name="mappedClass">Class mapping to check.</param>
		internal static bool HasModificationFunction(EntityClass mappedClass)
		{
			// True when at least one of the class's insert, update or delete mappings has a
			// function.
			return mappedClass.InsertMethodMapping.Function != null || mappedClass.UpdateMethodMapping.Function != null || mappedClass.DeleteMethodMapping.Function != null;
		}

		#endregion

		#region Function, ParameterBindings

		StorageFunction function;

		/// <summary>
		/// The setter only raises notifications; MapArguments or InitializeArguments must be called
		/// to rebuild the arguments for a new function.
		/// </summary>
		public StorageFunction Function
		{
			get { return function; }
			set
			{
				if (function != value)
				{
					this.SendPropertyChanging("Function");
					function = value;
					this.SendPropertyChanged("Function");
				}
			}
		}

		private StorageParameter rowsAffectedParameter;

		public StorageParameter RowsAffectedParameter
		{
			get { return rowsAffectedParameter; }
			set
			{
				if (rowsAffectedParameter != value)
				{
					this.SendPropertyChanging("RowsAffectedParameter");
					rowsAffectedParameter = value;
					this.SendPropertyChanged("RowsAffectedParameter");
				}
			}
		}

		Collection<EntityFuctionMappingArgument> argumentMappings;

		public Collection<EntityFuctionMappingArgument> ArgumentMappings
		{
			get { return argumentMappings; }
		}

		Collection<EntityClassMethodMappingResult> resultBindings;

		public Collection<EntityClassMethodMappingResult> ResultBindings
		{
			get { return resultBindings; }
		}

		/// <summary>
		/// Indicates whether the mapping is empty.
		/// </summary>
		public override bool IsEmpty
		{
			// A mapping counts as empty whenever it has no function, whatever arguments or results
			// remain.
			get { return function == null; }
		}

		public override string ToString()
		{
			if (function != null)
				return function.FunctionSignature;
			return "(None)";
		}
		#endregion

		public string convertedParameterName { get; set; }
	}

	/// <summary>
	/// One function parameter bound to a property with its complex-type parent path, plus an
	/// optional relation property and a row-version setting.
	/// </summary>
	public class EntityFuctionMappingArgument : ItemMapping
	{
		public EntityFuctionMappingArgument()
			: this(null, null, RowVersion.None)
		{ }

		public EntityFuctionMappingArgument(StorageParameter parameter, Property property, RowVersion rowVersion)
			: base(property)
		{
			this.parameter = parameter;
			this.rowVersion = RowVersion.None;
		}

		StorageParameter parameter;

		public StorageParameter Parameter
		{
			get { return parameter; }
			set
			{
				if (parameter != value)
				{
					this.SendPropertyChanging("Parameter");
					parameter = value;
					this.SendPropertyChanged("Parameter");
				}
			}
		}

		RelationProperty relProperty;

		public RelationProperty RelationProperty
		{
			get { return this.relProperty; }
			set
			{
				if (this.relProperty != value)
				{
					this.SendPropertyChanging("RelationProperty");
					this.relProperty = value;
					this.SendPropertyChanged("RelationProperty");
				}
			}
		}

		/// <summary>
		/// The mapping built by the base is extended with the relation property, which stays null
		/// unless RelationProperty was set.
		/// </summary>
		internal override PropertyMapping CreateMapping()
		{
			PropertyMapping reference = base.CreateMapping();
			reference.SetRelation(this.relProperty);
			return reference;
		}

		RowVersion rowVersion;

		public RowVersion RowVersion
		{
			get { return rowVersion; }
			set
			{
				if (rowVersion != value)
				{
					this.SendPropertyChanging("RowVersion");
					rowVersion = value;
					this.SendPropertyChanged("RowVersion");
				}
			}
		}

		/// <summary>
		/// Target exposes Parameter untyped for the base ItemMapping; setting a value that is not a
		/// StorageParameter throws InvalidCastException.
		/// </summary>
		internal override object Target
		{
			get { return this.Parameter; }
			set { this.Parameter = (StorageParameter)value; }
		}
	}

	#endregion

	#region EntityClassMethodMappingResult

	/// <summary>
	/// A result column of the function, held by name, bound to a property.
	/// </summary>
	public class EntityClassMethodMappingResult : ItemMapping
	{
		public EntityClassMethodMappingResult(string columnName, Property property)
			: base(property)
		{
			this.columnName = columnName;
		}

		string columnName;

		public string ColumnName
		{
			get { return columnName; }
			set
			{
				if (columnName != value)
				{
					this.SendPropertyChanging("ColumnName");
					columnName = value;
					this.SendPropertyChanged("ColumnName");
				}
			}
		}

		/// <summary>
		/// Here the target is the column name; setting a value that is not a string throws.
		/// </summary>
		internal override object Target
		{
			get { return this.ColumnName; }
			set { this.ColumnName = (string)value; }
		}
	}
	#endregion
}
