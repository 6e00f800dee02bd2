/*
 * Builds table and column metadata from a CRM server's REST metadata endpoint. LoadModules fetches
 * the module list once and registers each enabled module that is not excluded as a table allowing
 * all four operations. For each table, LoadModuleFields fetches that module's fields and the
 * relationship list. FillTableColumns then turns each kept field into a column with key,
 * nullability, type, size, write rights, default and pick-list values. FillTableMultiConstraints
 * turns relationships into references, looking up the columns just created by name, so columns
 * must be filled first. Static tables for type names, excluded modules and read-only fields drive
 * many of these choices.
 */
namespace Devart.Data.Sugar
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using Devart.Connectivity;
	using Newtonsoft.Json.Linq;

	/// <summary>
	/// Provides methods of obtaining metadata information from a SugarCRM database server.
	/// </summary>
	internal sealed class SugarModuleLoader : Devart.Connectivity.ModuleMetadataProvider
	{
		#region Construction

		/// <summary>
		/// Keeps the connection for every metadata and enum request made by this class; the schema
		/// context only goes to the base class, whose AddModuleTable and HasTable are called later.
		/// </summary>
		internal SugarModuleLoader(SugarConnection2 connection, Devart.Connectivity.MetadataContext schema)
			: base(schema)
		{
			this.connection = connection;
		}

		#endregion

		#region Overridden Protected Members

		/// <summary>
		/// Fills analysis list of all tables that exist in the data source and their properties.
		/// </summary>
		protected override void LoadModules()
		{
			// Names skipped together with the static excludedModules set. '_hash' is filtered the
			// same way in the field and relationship lists below, so it is treated as a property
			// that is not a module.
			string[] al_tablesToExclude = new[] {"_hash", "Administration", "CommentLog"} ;

			// A single request returns both sections. The cast requires the response to be a JSON
			// object and throws InvalidCastException otherwise. string.Format without arguments
			// only returns the text unchanged.
			JObject moduleListResult = (JObject) connection.GetResource(string.Format("/metadata?type_filter=full_module_list,modules_info"));

			// Either section may be absent, in which case the indexer gives null; a missing module
			// list loads no tables, and a missing info section keeps every module.
			JToken fullModuleList = moduleListResult["full_module_list"];
			JToken modulesInfo = moduleListResult["modules_info"];
					
			if (fullModuleList != null)
			{
				// Iterating a JSON object yields JProperty children whose names are the module
				// names; the cast on the next line throws if the list arrives in any other shape,
				// such as an array.
				foreach (JToken tableName in (IEnumerable<JToken>)fullModuleList)
				{
					var tableNameProp = (JProperty)tableName;

					// Example: "Administration" is dropped by the local array and "Home" by
					// excludedModules, so neither becomes a table.
					if (!al_tablesToExclude.Contains(tableNameProp.Name) && !excludedModules.Contains(tableNameProp.Name))
					{
						// When modules_info is missing or has no object for this module, tableInfo
						// stays null and the module is kept.
						var tableInfo = modulesInfo == null
							? null
							: modulesInfo[tableNameProp.Name] as JObject;

						// A module is dropped only when an "enabled" flag is present and false.
						// The explicit bool conversion throws if the flag cannot be read as a
						// boolean.
						if (tableInfo == null || tableInfo["enabled"] == null || (bool)tableInfo["enabled"])
						{
							// These table-level flags are the starting point for each column's
							// insert and update rights in FillTableColumns.
							Devart.Connectivity.LoadingTable item = base.AddModuleTable(tableNameProp.Name);
							item.SetInsertable(true);
							item.SetUpdatable(true);
							item.SetDeletable(true);
							item.SetSelectable(true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this metadata analysis is enabled.
		/// </summary>
		public override bool IsEnabled
		{
			// No server check is made; the provider always reports itself as enabled.
			get { return true; }
		}

		/// <summary>
		/// Fills analysis list of all table columns
		/// that exist in the data source and their properties.
		/// </summary>
		/// <param name="bl_table">Table object to fill up with columns.</param>
		protected override void LoadModuleFields(Devart.Connectivity.LoadingTable bl_table)
		{
			// The module name is appended without escaping. The same request also returns the
			// whole relationship list, which the reference builders filter by module name.
			var query = string.Concat("/metadata?type_filter=modules,relationships&module_filter=", bl_table.GetName());

			JObject metadataResult = (JObject) connection.GetResource(query);

			// Walks modules, then this module's name, then fields; a missing module node makes the
			// "fields" lookup fail with NullReferenceException.
			JObject fields = (JObject)((JObject)metadataResult["modules"][bl_table.GetName()])["fields"];

			JObject relationships = (JObject)metadataResult["relationships"];
			var filteredRelations = relationships.Properties().Where(rel => rel.Name != "_hash" && ((string)((JObject)rel.Value)["rhs_module"] != bl_table.GetName() && (string)((JObject)rel.Value)["lhs_module"] != bl_table.GetName())).ToArray();

			// Columns must be created first, because the reference builders call HasColumn and
			// GetColumn to find the local side of each relationship.
			FillTableColumns(bl_table, fields);

			FillTableMultiConstraints(bl_table, relationships);
			
		}

		/// <summary>
		/// Each field goes through a series of skip rules, then its column gets attributes in a
		/// fixed order. Later steps read earlier results: DbType comes from the physical type, size
		/// from DbType, and required is cleared by write rights, so reordering changes the outcome.
		/// </summary>
		private void FillTableColumns(Devart.Connectivity.LoadingTable bl_table, JObject fields)
		{

			foreach (JProperty item in fields.Properties())
			{
				if(item.Name=="_hash")
					continue;

				JObject sugarField = (JObject) item.Value;

				// Only custom relate fields are dropped, except the one named team_name; relate
				// fields without custom_type fall through and are kept.
				if ((string)sugarField["type"] == "relate" && sugarField["custom_type"] != null)
					if ((string)sugarField["name"] != "team_name")
						continue;

				// Link-type fields and these named fields never become columns, whatever module
				// they belong to.
				if ((string)sugarField["type"]=="link" || item.Name == "email2" || item.Name == "team_count" || item.Name == "accept_status_users")
					continue;

				// Only one email representation is kept. With the email relationship the flat
				// email1, opt-out and invalid-email fields are dropped; without it the single
				// "email" field is dropped instead.
				if (connection.UsesEmailRelationship())
				{
					if (item.Name == "email_addresses_non_primary" || item.Name == "email1" || item.Name == "invalid_email" || item.Name == "email_opt_out" || item.Name == "opt_out")
						continue;
					else if (item.Name == "email_and_name1")
						continue;
				}
				else
				{
					if (item.Name == "email")
						continue;
				}

			

				// Per-module exclusions match exact, case-sensitive module and field names.
				if (bl_table.GetName() == "Leads" && (item.Name == "webtolead_email1" || item.Name == "webtolead_email2" || item.Name == "webtolead_email_opt_out" || item.Name == "webtolead_invalid_email"))
					continue;
				if (bl_table.GetName() == "Employees" && (item.Name == "employee_status"))
					continue;
				if (bl_table.GetName() == "Contracts" && (item.Name == "parent_name"))
					continue;
				if (bl_table.GetName() == "DataSets" && (item.Name == "child_name"))
					continue;
				// In Subscriptions, any field that carries a "link" attribute is skipped, whatever
				// its type.
				if (bl_table.GetName() == "Subscriptions" && sugarField["link"] != null)
					continue;

				// A missing type skips this check; only an exact "nestedset" type is dropped.
				if (sugarField["type"] != null && string.Equals((string)sugarField["type"], "nestedset"))
					continue;


				Devart.Connectivity.LoadingColumnInfo cbColumn = bl_table.GetOrAddColumn(item.Name);

				// Key and auto-increment depend only on the name: "id" in any letter case sets
				// both, and every other column is explicitly set to false.
				cbColumn.SetKey(cbColumn.GetName().ToUpper() == "ID");

				cbColumn.SetAutoIncrement(cbColumn.GetName().ToUpper() == "ID");


				// The "source" attribute is compared case-insensitively. "function" marks the
				// column computed, "custom_fields" marks it custom, and an absent or JSON-null
				// source sets neither. Example: "Custom_Fields" gives custom true and computed
				// false.
				cbColumn.SetComputed(sugarField["source"] != null && sugarField["source"].Type != JTokenType.Null ? Convert.ToString(sugarField["source"]).ToLowerInvariant() == "function" : false);
				cbColumn.SetCustom(sugarField["source"] != null && sugarField["source"].Type != JTokenType.Null ? Convert.ToString(sugarField["source"]).ToLowerInvariant() == "custom_fields" : false);

				// Audit columns and these module-specific columns are forced nullable and skip the
				// required check entirely.
				if (cbColumn.GetName() == "assigned_user_id" || cbColumn.GetName() == "created_by" || cbColumn.GetName() == "modified_user_id" ||
					(bl_table.GetName() == "Trackers" && cbColumn.GetName() == "item_summary") ||
					(bl_table.GetName() == "SugarFavorites" && cbColumn.GetName() == "name") ||
					(bl_table.GetName() == "Users" && (cbColumn.GetName() == "email1" || cbColumn.GetName() == "email")) ||
                    (bl_table.GetName() == "Bugs" && cbColumn.GetName() == "fixed_in_release_name"))
				{
					cbColumn.SetNullable(true);
				}
				else
				{
					// "isnull" goes through ParseBool with default true, so "0" gives not nullable
					// and an unreadable string gives nullable. Without the attribute, computed
					// columns become non-nullable and all others nullable.
					if (sugarField["isnull"] != null && sugarField["isnull"].Type != JTokenType.Null)
						cbColumn.SetNullable(this.ParseBool(((JValue)sugarField["isnull"]).Value, true));
					else
						cbColumn.SetNullable(!cbColumn.IsComputed());

					// Only importable equal to "required" (any case) sets required; "true" does
					// not. Required is never set false here, though later steps may clear it.
					if (sugarField["importable"] != null && sugarField["importable"].Type != JTokenType.Null && Convert.ToString(sugarField["importable"]).ToLowerInvariant() == "required")
						cbColumn.SetRequired(true);
				}

				

				// These columns hold combined values and are excluded from filtering and sorting.
				if (cbColumn.GetName() == "email_addresses_non_primary" || cbColumn.GetName() == "team_name" || cbColumn.GetName() == "email")
				{
					cbColumn.SetFilterable(false);
					cbColumn.SetAllowSorting(false);
				}

				// Custom fields first try their declared type without throwing. On a miss they
				// fall back to dbType, lowercased, or to "varchar" when absent, and that second
				// lookup throws if it also fails. Example: type "mycustom" with dbType "VARCHAR"
				// resolves to VarChar.
				if (cbColumn.IsCustom())
				{
					int sugarType = this.GetSugarType((string)sugarField["type"], false);

					if (sugarType == -1)
					{
						var typeTag = sugarField["dbType"];
						sugarType = this.GetSugarType(typeTag != null && typeTag.Type != JTokenType.Null ? Convert.ToString(typeTag).ToLowerInvariant() : "varchar", true);
					}

					cbColumn.SetPhysicalType(sugarType);
				}
				else
				{
					// These user, team and currency reference columns always get the "id" type,
					// whatever type the server declares for them.
					if (cbColumn.GetName() == "team_set_id"
						|| cbColumn.GetName() == "team_id"
						|| cbColumn.GetName() == "default_team"
						|| cbColumn.GetName() == "user_id"
						|| cbColumn.GetName() == "assigned_user_id"
						|| cbColumn.GetName() == "modified_user_id"
						|| cbColumn.GetName() == "created_by"
						|| cbColumn.GetName() == "associated_user_id"
						|| cbColumn.GetName() == "currency_id")
						cbColumn.SetPhysicalType(this.GetSugarType("id", true));
					else
					{
						// The id column gets the "id" type only in these three modules; id columns
						// elsewhere keep their declared type.
						if ((bl_table.GetName() == "Users" || bl_table.GetName() == "Teams" || bl_table.GetName() == "Employees") && cbColumn.GetName().ToUpper() == "ID")
						{
							cbColumn.SetPhysicalType(this.GetSugarType("id", true));
						}
						else
							if (bl_table.GetName() == "InboundEmail" && cbColumn.GetName() == "group_id" ||
								(bl_table.GetName() == "Trackers" && cbColumn.GetName() == "item_id") ||
								(bl_table.GetName() == "Users" && cbColumn.GetName() == "reports_to_id") ||
								(bl_table.GetName() == "CampaignLog" && cbColumn.GetName() == "target_id") ||
								(bl_table.GetName() == "Contracts" && cbColumn.GetName() == "type"))
						{
							cbColumn.SetPhysicalType(GetSugarType("id", true));
						}
						else if (bl_table.GetName() == "Bugs" && (cbColumn.GetName() == "fixed_in_release" || cbColumn.GetName() == "found_in_release") ||
							(bl_table.GetName() == "Cases" && cbColumn.GetName() == "account_id") ||
							(bl_table.GetName() == "Forecasts" && cbColumn.GetName() == "timeperiod_id"))
						{
							cbColumn.SetPhysicalType(GetSugarType("id", true)) ;
						}
						else
						{
                            // The email column gets physical type 11 directly. Every other column
                            // uses its declared type, and an unknown type name throws
                            // NotImplementedException, which stops loading this table.
                            if (cbColumn.GetName() == "email")
                            {
                                cbColumn.SetPhysicalType(11);

                            }
                            else
								cbColumn.SetPhysicalType(this.GetSugarType((string)sugarField["type"], true));
						}
					}
				}

				// The stored integer is cast back to SugarNativeType for mapping, and the sizing
				// and precision branches below key on the resulting DbType.
				cbColumn.SetDbType(SugarDbTypeMapper.MapToDbType((SugarNativeType)cbColumn.GetPhysicalType()));


				//длинные реалы превращаем в даблы
				if (cbColumn.GetDbType() == System.Data.DbType.Single)
				{
					// Example: precision "10" turns the column into Double, while "5", a missing
					// value or a non-numeric value leaves it Single.
					var precTag = sugarField["precision"];

					int prec = 0;
					if (precTag != null && precTag.Type != JTokenType.Null && int.TryParse(precTag.ToString(), out prec))
					{
						if (prec > 7)
						{
							cbColumn.SetDbType(DbType.Double);
						}
					}
				}
				else
					if (cbColumn.GetDbType() == System.Data.DbType.Decimal)
					{
						// Precision comes from "len" when it parses as an integer and from the
						// maximum otherwise, then is clamped to the maximum.
						var lenTag = sugarField["len"];

						int len = 0;
						cbColumn.SetPrecision(lenTag != null && lenTag.Type != JTokenType.Null && int.TryParse(lenTag.ToString(), out len) ? len : SqlShimUtils.GetMaxDecimalPrecision());

						if (cbColumn.GetPrecision() > SqlShimUtils.GetMaxDecimalPrecision())
						{
							cbColumn.SetPrecision(SqlShimUtils.GetMaxDecimalPrecision());
						}

						// Scale comes from "precision" when numeric. Otherwise it is 19 when
						// precision sits at the maximum, or the column's existing scale is kept.
						// It is then clamped to the maximum scale, so with neither attribute the
						// result is min(19, max scale).
						var precTag = sugarField["precision"];

						int prec = 0;
						cbColumn.SetScale(precTag != null && precTag.Type != JTokenType.Null && int.TryParse(precTag.ToString(), out prec)
							? prec
							: cbColumn.GetPrecision() == SqlShimUtils.GetMaxDecimalPrecision()
							? 19
							: cbColumn.GetScale());


						if (cbColumn.GetScale() > SqlShimUtils.GetMaxDecimalScale())
						{
							cbColumn.SetScale(SqlShimUtils.GetMaxDecimalScale());
						}

					}
					else
						if (cbColumn.GetDbType() == System.Data.DbType.String)
						{
							// The first matching rule sets the size. Id-like columns get 50, with
							// site_user_id as the one exception at 100. Example: "parent_id" gets
							// 50 through the "_id" suffix, whatever "len" says.
							if (cbColumn.GetPhysicalType() == 24
							    || string.Equals(cbColumn.GetName(), "id") || cbColumn.GetName().EndsWith("_id") || cbColumn.GetName().EndsWith("_ida") || cbColumn.GetName() == "default_team" || cbColumn.GetName() == "created_by"
							    || cbColumn.GetName() == "fixed_in_release" || cbColumn.GetName() == "found_in_release")
							{

                                if (cbColumn.GetName() == "site_user_id")
                                    cbColumn.SetSize(100);
                                else
								    cbColumn.SetSize(50);

							}
							else
								if (cbColumn.GetName() == "email_addresses_non_primary" || cbColumn.GetName() == "team_name")
								{
									cbColumn.SetSize(1000);
								}
								else
									if (cbColumn.GetName() == "description" && cbColumn.GetSize() == 0)
									{
										cbColumn.SetSize(Int32.MaxValue);
									}
									else
										if (bl_table.GetName() == "Calls" && cbColumn.GetName() == "invitees")
										{
											cbColumn.SetSize(1000);
										}
										else
											if (cbColumn.GetName().EndsWith("_html"))
											{
												cbColumn.SetSize(Int32.MaxValue);
											}
											else
											{
												// Among the remaining columns, the listed physical
												// types become unbounded when they have no size yet.
												// All others take "len" when numeric, otherwise
												// 1000. Example: len "255" gives 255, and a missing
												// len gives 1000.
												var lenTag = sugarField["len"];

												if ((cbColumn.GetPhysicalType() == 9
												    || cbColumn.GetPhysicalType() == 8
												    || cbColumn.GetPhysicalType() == 10
												    || cbColumn.GetPhysicalType() == 11
												    || cbColumn.GetPhysicalType() == 51
												    || cbColumn.GetPhysicalType() == 52
												    || cbColumn.GetPhysicalType() == 58)
													&& cbColumn.GetSize() <= 0)
												{
													cbColumn.SetSize(Int32.MaxValue);
												}
												else
												{
													int len = 0;

													cbColumn.SetSize(lenTag != null && lenTag.Type != JTokenType.Null && int.TryParse(lenTag.ToString(), out len) ? len : 1000);
												}
											}
						}

				// Write rights start from the table flags and are narrowed by the first matching
				// rule below.
				bool allowsInsert = bl_table.IsInsertable();
				bool allowsUpdate = bl_table.IsUpdatable();

				// Physical types 16 and 10 and readOnlyFields entries are never writable. An entry
				// with a null module applies to every module: "date_modified" is read-only
				// everywhere, while "status" is read-only only in Users.
				if (cbColumn.GetPhysicalType() == 16
					|| cbColumn.GetPhysicalType() == 10
					|| readOnlyFields.Any(field => string.Equals(field.Value, cbColumn.GetName()) && (field.Key == null || string.Equals(field.Key, bl_table.GetName())))
					)
				{
					allowsInsert = false;
					allowsUpdate = false;
				}
				else
				{
					var dupe = sugarField["duplicate_on_record_copy"];

					// Computed columns and fields with duplicate_on_record_copy equal to "no" (any
					// case) become read-only.
					if (cbColumn.IsComputed() || (dupe != null && dupe.Type != JTokenType.Null && string.Equals(Convert.ToString(dupe).ToLowerInvariant(), "no")))
					{
						allowsInsert = false;
						allowsUpdate = false;
					}
					else
						if ((sugarField["join_name"] != null && sugarField["join_name"].Type != JTokenType.Null) ||
						( sugarField["id_name"] != null && sugarField["id_name"].Type != JTokenType.Null)
							&& !string.Equals(cbColumn.GetName(), Convert.ToString(sugarField["id_name"]))
							)
						{
							allowsInsert = false;
							allowsUpdate = false;
						}
						else
						{
						    // In these three modules email1 and email are forced writable,
						    // overriding importable and readonly.
						    if ((cbColumn.GetName() == "email1" || cbColumn.GetName() == "email") &&
						        (bl_table.GetName() == "Leads" || bl_table.GetName() == "Contacts" || bl_table.GetName() == "Accounts"))
						    {
						        allowsInsert = true;
						        allowsUpdate = true;
						    }
                            else if (cbColumn.GetName() == "status" && (bl_table.GetName() == "Employees"))
						    {
						        allowsInsert = false;
						        allowsUpdate = false;
						    }
						    else
						    {


						        // Any importable value other than "false" allows insert. readonly
						        // goes through ParseBool with default false, so "1" blocks update
						        // and an unreadable string leaves update allowed. Absent
						        // attributes keep the table values.
						        var importable = sugarField["importable"];
						        allowsInsert = importable != null && importable.Type != JTokenType.Null
						            ? Convert.ToString(importable).ToLowerInvariant() != "false"
						            : allowsInsert;

						        var ro = sugarField["readonly"];
						        allowsUpdate = ro != null && ro.Type != JTokenType.Null ? !this.ParseBool(((JValue) ro).Value, false) : allowsUpdate;
						    }
						}
				}

				cbColumn.SetInsertable(allowsInsert);
				cbColumn.ApplyUpdatable(allowsUpdate);

				// A column that cannot be written at all is never reported as required.
				if (!cbColumn.IsInsertable() && !cbColumn.IsUpdatable())
				{
					cbColumn.SetRequired(false);
				}

				// This runs after the clearing above, so in Employees exactly last_name, email1
				// and email are required even if read-only, and every other column loses required.
				if (bl_table.GetName() == "Employees")
				{
					cbColumn.SetRequired(cbColumn.GetName() == "last_name" || cbColumn.GetName() == "email1" || cbColumn.GetName() == "email");
				}

				if (bl_table.GetName() == "Contacts" && cbColumn.GetName() == "denorm_account_name")
				{
					cbColumn.SetRequired(false);
				}

			
				// A JSON null default counts as no default; any other value is stored as text
				// through Convert.ToString.
				var defaultTag = sugarField["default"];

				if (defaultTag != null && defaultTag.Type != JTokenType.Null)
				{
					cbColumn.SetHasDefault(true);

					//чтоб не приводить тут отдельно int, decimal, bool и тд, проще преобразовать в строку как обычно,
					//а потом при приведении типов все заработает
					cbColumn.SetDefaultValue(Convert.ToString(defaultTag));
				}

				// These physical types cannot be used for sorting; the flag is only ever cleared
				// here, never set.
				if (cbColumn.GetPhysicalType() == 25 || cbColumn.GetPhysicalType() == 14 || cbColumn.GetPhysicalType() == 21 || cbColumn.GetPhysicalType() == 19 || cbColumn.GetPhysicalType() == 41)
				{
					cbColumn.SetAllowSorting(false);
				}


				// Types 13 and 15 become single-select and 14 multi-select. Each triggers a
				// separate enum request and overrides the size set earlier with 4000 or 1000. Only
				// failures whose message exactly matches one of the two texts are turned into an
				// empty value list; others propagate.
				try
				{
					if (cbColumn.GetPhysicalType() == 13 || cbColumn.GetPhysicalType() == 15 ||
					    cbColumn.GetPhysicalType() == 14)
					{
						cbColumn.SetSingleSelect(cbColumn.GetPhysicalType() != 14);
						cbColumn.SetMultiSelect(cbColumn.GetPhysicalType() == 14);
						cbColumn.SetValues(this.GetEnumValues(bl_table.GetName(), cbColumn.GetName()));
						cbColumn.SetSize(cbColumn.IsMultiSelect() ? 4000 : 1000);
					}
					else
					{
						cbColumn.SetValues(new Devart.Connectivity.PickListValue[0]);
					}
				}
				catch (Exception ex)
				{
					if (ex.Message == "options not found" || ex.Message == "field not found")
					{
						cbColumn.SetValues(new Devart.Connectivity.PickListValue[0]);
					}
					else
						throw;
				}
			}
		}

		/// <summary>
		/// Ints and strings 0 or 1 map directly, and other strings go through bool.TryParse, which
		/// ignores case, or else return defaultValue. Anything else goes to Convert.ToBoolean,
		/// which can throw. JSON integers from Newtonsoft are usually Int64, so they reach
		/// Convert.ToBoolean: 1L gives true.
		/// </summary>
		private bool ParseBool(object propValue, bool defaultValue)
		{
			if (propValue is int && (int) propValue == 0)
				return false;
			if (propValue is int && (int) propValue == 1)
				return true;
			if (propValue is string)
			{
				if ((string) propValue == "0")
					return false;
				if ((string) propValue == "1")
					return true;

				bool bval;
				if (Boolean.TryParse((string) propValue, out bval))
					return bval;
				
				return defaultValue;
			}

			return Convert.ToBoolean(propValue);
		}

		/// <summary>
		/// Gets the possible values of an enum field.
		/// </summary>
		/// <param name="sugarTableName">Module name</param>
		/// <param name="fieldName">Enum field name</param>
		/// <returns>Possible values of the enum field</returns>
		private Devart.Connectivity.PickListValue[] GetEnumValues(string sugarTableName, string fieldName)
		{
			// One request per enum column, with module and field names inserted into the path
			// unescaped.
			JToken jsonResult =
				connection.GetResource(string.Format("/{0}/enum/{1}", sugarTableName, fieldName));

			if (jsonResult == null)
				return new Devart.Connectivity.PickListValue[0];

			List<Devart.Connectivity.PickListValue> l_values = null;

			// In object form the property name is the key and its value the display text, and
			// entries with empty text are dropped. Example: {"a":"Alpha","b":""} yields only key
			// "a".
			if (jsonResult is JObject)
			{
				if (((JObject) jsonResult).Count > 0)
				{
					l_values = new List<Devart.Connectivity.PickListValue>();

					foreach (JProperty item in ((JObject) jsonResult).Properties())
					{
						var f_item = new Devart.Connectivity.PickListEntry();
						f_item.SetText((string)item.Value);
						f_item.SetKey(item.Name);

						if (!string.IsNullOrEmpty(f_item.GetText()))
							l_values.Add(f_item);
					}
				}
			}
			else if (jsonResult is JArray)
			{
				if (((JArray) jsonResult).Count > 0)
				{
					l_values = new List<Devart.Connectivity.PickListValue>();

					// In array form, object items use their first property as key and text, and
					// plain items get positional keys. The counter advances even for skipped empty
					// texts, so ["","Low","High"] gives keys "1" and "2".
					int radioCounter = 0;
					foreach (var item in ((JArray) jsonResult))
					{
						if (item is JObject)
						{
							if (((JObject) item).Count > 0)
							{
								var innerProp = ((JObject) item).Properties().First();

								var f_item = new Devart.Connectivity.PickListEntry();
								f_item.SetText((string)innerProp.Value);
								f_item.SetKey(innerProp.Name);

								if (!string.IsNullOrEmpty(f_item.GetText()))
									l_values.Add(f_item);
							}
						}
						else
						{
							var f_item = new Devart.Connectivity.PickListEntry();
							f_item.SetText((string)item);
							f_item.SetKey(radioCounter.ToString());
							radioCounter++;

							if (!string.IsNullOrEmpty(f_item.GetText()))
								l_values.Add(f_item);
						}
					}
				}
			}

			// An empty object or array, or any other token type, returns null rather than an empty
			// array, unlike the null-response case above.
			if (l_values == null)
				return null;

			return l_values.ToArray();
		}

		/// <summary>
		/// Adds references from relationship metadata first, then fixed references for specific
		/// modules.
		/// </summary>
		private void FillTableMultiConstraints(Devart.Connectivity.LoadingTable bl_table, JObject relationships)
		{

			this.FillTableOneToMany(bl_table, relationships);
			this.FillTableManyToMany(bl_table, relationships);

			// In these modules modified_user_id and created_by each point to Users.id under the
			// name "<Module>_users_<column>", and only when that column was created.
			if (bl_table.GetName()=="WorkFlow" || bl_table.GetName()=="TaxRates" || bl_table.GetName()=="Roles" || bl_table.GetName()=="ContractTypes" || bl_table.GetName()=="ACLRoles")
			{
				if (bl_table.HasColumn("modified_user_id"))
				{
					var modBasePK = bl_table.GetColumn("modified_user_id");

					var modUserFK = bl_table.AddReference(string.Format("{0}_{1}_{2}",bl_table.GetName().ToString(), "users","modified_user_id"));

					modUserFK.SetColumn(modBasePK);
					modUserFK.SetTargetTable("Users");
					modUserFK.SetTargetColumn("id");
				}

				if (bl_table.HasColumn("created_by"))
				{
					var crBasePK = bl_table.GetColumn("created_by");

					var crUserFK = bl_table.AddReference(String.Format("{0}_{1}_{2}",bl_table.GetName().ToString(), "users","created_by"));

					crUserFK.SetColumn(crBasePK);
					crUserFK.SetTargetTable("Users");
					crUserFK.SetTargetColumn("id");
				}

			}

			// Trackers links user_id to Users.id and team_id to Teams.id, without checking whether
			// either column exists.
			if (bl_table.GetName()=="Trackers")
			{
				var baseUserPK = bl_table.GetColumn("user_id");

				var userFK = bl_table.AddReference(String.Format("{0}_{1}_{2}",bl_table.GetName().ToString(), "users","user_id"));

				userFK.SetColumn(baseUserPK);
				userFK.SetTargetTable("Users");
				userFK.SetTargetColumn("id");

				baseUserPK = bl_table.GetColumn("team_id");

				var teamFK = bl_table.AddReference(String.Format("{0}_{1}_{2}",bl_table.GetName().ToString(), "teams","team_id"));
				teamFK.SetColumn(baseUserPK);
				teamFK.SetTargetTable("Teams");
				teamFK.SetTargetColumn("id");
			}

			// The name accounts_contacts is used on both sides: here from Accounts.id toward
			// Contacts.account_id, and below from Contacts.account_id back to Accounts.id.
			if (bl_table.GetName()=="Accounts")
			{
				var baseAccPk = bl_table.GetColumn("id");

				var manyXref = bl_table.AddReferenceFrom("accounts_contacts");
				manyXref.SetColumn(baseAccPk);
				manyXref.SetTargetTable("Contacts");
				manyXref.SetTargetColumn("account_id");
			}

			if (bl_table.GetName()=="Contacts")
			{
				var baseConPk = bl_table.GetColumn("account_id");

				var oneFK = bl_table.AddReference("accounts_contacts");
				oneFK.SetColumn(baseConPk);
				oneFK.SetTargetTable("Accounts");
				oneFK.SetTargetColumn("id");
			}
		}

		/// <summary>
		/// Covers one-to-many relationships where this table is the right-hand module and the left
		/// key is "id". The local column is normally rhs_key, and the target is lhs_module.lhs_key.
		/// </summary>
		private void FillTableOneToMany(Devart.Connectivity.LoadingTable bl_table, JObject relationships)
		{
			Devart.Connectivity.SqlColumnInfo basePrimaryKey = null;

			var foreignKeys = relationships.Properties().Where(rel => rel.Name != "_hash" &&( (string)((JObject) rel.Value)["relationship_type"] == "one-to-many" && (string)((JObject) rel.Value)["rhs_module"] == bl_table.GetName() &&
				(string)((JObject) rel.Value)["lhs_key"] == "id")).ToArray();



			foreach (JProperty manyRelation in foreignKeys)
			{

				// The target module must have been registered by LoadModules, so relationships to
				// excluded or disabled modules are skipped.
				if (!base.HasTable((string)((JObject) manyRelation.Value)["lhs_module"]))
					continue;



				string rName = (string)((JObject)manyRelation.Value)["name"];
				// Two fixed overrides choose the local column by relationship name. Example:
				// accounts_opportunities on Opportunities always uses account_id, whatever rhs_key
				// says.
				if (bl_table.GetName() == "Quotes" && rName == "taxrate_quotes")
					basePrimaryKey = bl_table.GetColumn("id");
                else if (bl_table.GetName() == "Opportunities" && rName == "accounts_opportunities")
               		basePrimaryKey = bl_table.GetColumn("account_id");					
				else
				{
					string rKey = (string)((JObject)manyRelation.Value)["rhs_key"];
					// The relationship is skipped when its rhs_key column was not created, for
					// example because FillTableColumns dropped that field.
					if (!bl_table.HasColumn(rKey))
						continue;

					basePrimaryKey = bl_table.GetColumn(rKey);
				}

			   // CampaignLog links through target_id and cases_first_response_user are never
			   // added.
			   if (bl_table.GetName() == "CampaignLog" && ((Devart.Connectivity.NamedColumnInfo)basePrimaryKey).GetName() == "target_id")
				   continue;

			   if (bl_table.GetName() == "CampaignLog" && rName == "cases_first_response_user")
				   continue;


				Devart.Connectivity.ReferenceBuilder fk = bl_table.AddReference((string)((JObject) manyRelation.Value)["name"]);

				fk.SetName(rName);

				fk.SetColumn(basePrimaryKey);
				fk.SetTargetTable((string)((JObject) manyRelation.Value)["lhs_module"]);
				fk.SetTargetColumn((string)((JObject) manyRelation.Value)["lhs_key"]);
			}

			// A second pass handles many-to-many entries whose true type is one-to-many; these use
			// join_key_lhs as the local column instead of rhs_key.
			var manyXrefs = relationships.Properties().Where(rel => rel.Name != "_hash" &&
					(string)((JObject) rel.Value)["relationship_type"] == "many-to-many" &&
				(string)((JObject) rel.Value)["true_relationship_type"] == "one-to-many" &&
				 (string)((JObject)rel.Value)["rhs_module"] == bl_table.GetName() &&
					(string)((JObject) rel.Value)["lhs_key"] == "id").ToArray();

			foreach (JProperty manyXref in manyXrefs)
			{
				if (!base.HasTable((string)((JObject) manyXref.Value)["lhs_module"]))
					continue;

				if (!bl_table.HasColumn((string)((JObject) manyXref.Value)["join_key_lhs"]))
					continue;

				basePrimaryKey = bl_table.GetColumn((string)((JObject) manyXref.Value)["join_key_lhs"]);

				if (bl_table.GetName() == "CampaignLog" && ((Devart.Connectivity.NamedColumnInfo)basePrimaryKey).GetName() == "target_id")
				   continue;

				Devart.Connectivity.ReferenceBuilder xref = bl_table.AddReference((string)((JObject) manyXref.Value)["name"]);

				xref.SetName((string)((JObject) manyXref.Value)["name"]);
				xref.SetColumn(basePrimaryKey);
				xref.SetTargetTable((string)((JObject) manyXref.Value)["lhs_module"]);
				xref.SetTargetColumn((string)((JObject) manyXref.Value)["lhs_key"]);
			}
		}

		/// <summary>
		/// Handles one-to-many relationships where this table is the left-hand module with key
		/// "id". Each one is registered with AddReferenceFrom, from this table's lhs_key column to
		/// the right-hand module's rhs_key.
		/// </summary>
		private void FillTableManyToMany(Devart.Connectivity.LoadingTable bl_table, JObject relationships)
		{
			Devart.Connectivity.SqlColumnInfo basePrimaryKey = null;

			var refTables = relationships.Properties().Where(rel => rel.Name != "_hash" && (string)((JObject)rel.Value)["relationship_type"] == "one-to-many" && (string)((JObject)rel.Value)["lhs_module"] == bl_table.GetName() &&
				(string)((JObject)rel.Value)["lhs_key"] == "id").ToArray();


			foreach (JProperty oneToMany in refTables)
			{

				// Skipped when the right-hand module is not a loaded table; CampaignLog's
				// target_id side is skipped as well, matching the exclusion in FillTableOneToMany.
				if (!base.HasTable((string)((JObject) oneToMany.Value)["rhs_module"]))
					continue;

				if ((string)((JObject) oneToMany.Value)["rhs_module"] == "CampaignLog" &&
					(string)((JObject) oneToMany.Value)["rhs_key"] == "target_id")
					continue;



				basePrimaryKey = bl_table.GetColumn((string)((JObject) oneToMany.Value)["lhs_key"]);

				Devart.Connectivity.ReferenceBuilder xref = bl_table.AddReferenceFrom((string)((JObject) oneToMany.Value)["name"]);

				var rName = (string)((JObject) oneToMany.Value)["name"];

				xref.SetName(rName);

				xref.SetColumn(basePrimaryKey);
				xref.SetTargetTable((string)((JObject) oneToMany.Value)["rhs_module"]);
				// For accounts_opportunities on Accounts the target column is forced to
				// account_id, matching the override on the Opportunities side.
				xref.SetTargetColumn(bl_table.GetName() == "Accounts" && rName == "accounts_opportunities" ? "account_id" : (string)((JObject) oneToMany.Value)["rhs_key"]);
			}
		}

		/// <summary>
		/// Gets native type by its name. If this name is unknown, throws or returns -1 depending on second parameter.
		/// </summary>
		/// <param name="typeName">Name of type</param>
		/// <param name="throwUnknownType">Throws or not when typename is unknown</param>
		private int GetSugarType(string typeName, bool throwUnknownType = true)
		{
			SugarNativeType sugarType;

			// The lookup is exact and case-sensitive, so "VarChar" misses while "varchar" hits;
			// only the custom-field fallback lowercases before looking up.
			if (!sugarTypes.TryGetValue(typeName, out sugarType))
			{
				if (throwUnknownType)
					throw new NotImplementedException(String.Format("Unexpected SugarType '{0}'.", typeName));

				return -1;
			}

			return (int)sugarType;
		}

		#endregion

		#region Private Fields

		/// <summary>
		/// Used for every request in this class and for choosing which email fields are kept.
		/// </summary>
		private SugarConnection2 connection;

		/// <summary>
		/// Keys match case-sensitively, including the mixed-case ones. Several names share one
		/// value: "user_name" and "username", "html" and "htmleditable_tinymce", and "int",
		/// "tinyint" and "smallint".
		/// </summary>
		private static Dictionary<string, SugarNativeType> sugarTypes = new Dictionary<string, SugarNativeType>
													{
													{"none", SugarNativeType.None},
													{"assigned_user_name", SugarNativeType.AssignedUserName},
													{"bool", SugarNativeType.Boolean},
													{"char", SugarNativeType.Char},
													{"varchar", SugarNativeType.VarChar},
													{"date", SugarNativeType.Date},
													{"datetime", SugarNativeType.DateTime},
													{"datetimecombo", SugarNativeType.DateTimeCombo},
													{"text", SugarNativeType.Text},
													{"longtext", SugarNativeType.LongText},
													{"textarea", SugarNativeType.TextArea},
													{"worklog", SugarNativeType.Worklog},
													{"html", SugarNativeType.Html},
													{"json", SugarNativeType.Json},
													{"email", SugarNativeType.Email},
													{"enum", SugarNativeType.Enum},
													{"multienum", SugarNativeType.MultiEnum},
													{"radioenum", SugarNativeType.RadioEnum},
													{"image", SugarNativeType.Image},
													{"link", SugarNativeType.link},
													{"name", SugarNativeType.Name},
													{"fullname", SugarNativeType.FullName},
													{"phone", SugarNativeType.Phone},
													{"relate", SugarNativeType.Relate},
													{"team_list", SugarNativeType.TeamList},
													{"url", SugarNativeType.Url},
													{"id", SugarNativeType.Id},
													{"decimal", SugarNativeType.Decimal},
													{"float", SugarNativeType.Float},
													{"currency", SugarNativeType.Currency},
													{"int", SugarNativeType.Int},
													{"password", SugarNativeType.Password},
													{"currency_id", SugarNativeType.CurrencyId},
													{"file", SugarNativeType.File},
													{"parent_type", SugarNativeType.ParentType},
													{"parent", SugarNativeType.Parent},
													{"discount", SugarNativeType.Discount},
													{"integer", SugarNativeType.Integer},
													{"pricing-formula", SugarNativeType.PricingFormula},
													{"string", SugarNativeType.String},
													{"timeperiod", SugarNativeType.Timeperiod},
													{"time", SugarNativeType.Time},
													{"function", SugarNativeType.Function},
													{"encrypt", SugarNativeType.Encrypt},
													{"user_name", SugarNativeType.UserName},
													{"username", SugarNativeType.UserName},
													{"modified_user_name", SugarNativeType.ModifiedUserName},
													{"long", SugarNativeType.Long},
													{"default", SugarNativeType.Default},
													{"iframe", SugarNativeType.IFrame},
													{"download-link", SugarNativeType.DownloadLink},
													{"collection", SugarNativeType.Collection},
													{"tag", SugarNativeType.Tag},
													{"htmleditable_tinymce", SugarNativeType.Html},
													{"tinyint", SugarNativeType.Int},
													{ "smallint", SugarNativeType.Int},
													{"ulong", SugarNativeType.ULong},
													{"locked_fields", SugarNativeType.String},
													{"vatcurrencylookup", SugarNativeType.String},
													{"mailchimprating", SugarNativeType.Int},
													{"Trust_trustviewurl", SugarNativeType.String},
													{"allowners", SugarNativeType.String},
													{"mauticlink",SugarNativeType.MauticLink},
													{"service-enddate", SugarNativeType.ServiceEnddate},
													{"widget", SugarNativeType.Widget},
													{"discount-amount", SugarNativeType.DiscountAmount},
													{"call-recording", SugarNativeType.CallRecording},
													{"filter-def", SugarNativeType.FilterDef},
													{"reverse-formula", SugarNativeType.ReverseFormula},
													{"indfloat", SugarNativeType.IndFloat},
													{"adjusted_target_currency", SugarNativeType.AdjustedTargetCurrency},
													{"estimated-growth-cal", SugarNativeType.EstimatedGrowthCal},
													{"product_measurement_system", SugarNativeType.ProductMeasurementSystem},
													{"estimated-growth-per-cal", SugarNativeType.EstimatedGrowthPerCal},
													{"do_not_call", SugarNativeType.DoNotCall},
													{"jackal-power-order-button", SugarNativeType.JackalPowerOrderButton},
													{"jackal-button-opp-create-button", SugarNativeType.JackalButtonOppCreateButton},
													{"autoincrement", SugarNativeType.Autoincrement},
													{"HintAccountsetTargets", SugarNativeType.HintAccountsetTargets},
													{"multimerge-records", SugarNativeType.MultimergeRecords},
													{"geocodestatus", SugarNativeType.Geocodestatus},
													{"e38-time-saver", SugarNativeType.E38TimeSaver},
													{"contact-name", SugarNativeType.ContactName},
													{"actionbutton", SugarNativeType.ActionButton},
													{"baseactivitylink", SugarNativeType.BaseActivityLink},
													{"AddSurveyPagefield", SugarNativeType.AddSurveyPagefield},
													{"target_parent_type", SugarNativeType.TargetParentType},
													{"target_parent", SugarNativeType.TargetParent}
												};

		/// <summary>
		/// Matched case-sensitively against module-list names; a module named here is never
		/// registered, so relationships to it are skipped as well.
		/// </summary>
		private static HashSet<string> excludedModules = new HashSet<string>()
											   {
											   "Home",
											   "Calendar",
											   "MergeRecords",
											   "Feeds",
											   "iFrames",
											   "Connectors",
											   "Sync",
											   "Worksheet",
											   "Queues",
											   "SNIP",
											   "UpgradeWizard",
											   "FAQ",
											   "Newsletters",
											   "Library",
											   "Words",
											   "Sugar_Favorites",
											   "Feedbacks",
											   "Activities",
											   "KBDocuments",
											   "KBArticles",
											   "Comments",
											   "ForecastManagerWorksheets",
											   "ForecastSchedule",
											   "ProjectTask",
											   "Audit"
											   };

		/// <summary>
		/// Pairs of module and field name; a null module applies the field to every module.
		/// Matching columns get neither insert nor update rights.
		/// </summary>
		private static List<KeyValuePair<string, string>> readOnlyFields = new List<KeyValuePair<string, string>>()
		{
			new KeyValuePair<string,string>(null, "date_entered"),
			new KeyValuePair<string,string>(null, "date_modified"),
			new KeyValuePair<string,string>(null, "modified_user_id"),
			new KeyValuePair<string,string>(null, "deleted"),
			new KeyValuePair<string,string>(null, "created_by"),
			new KeyValuePair<string,string>(null, "date_created"),
			new KeyValuePair<string,string>(null, "date_modified"),

			new KeyValuePair<string,string>("CampaignLog", "recipient_name"),
			new KeyValuePair<string,string>("CampaignLog", "recipient_email"),
			new KeyValuePair<string,string>("CampaignLog", "marketing_name"),
			new KeyValuePair<string,string>("CampaignLog", "campaign_name"),
			new KeyValuePair<string,string>("CampaignLog", "campaign_objective"),
			new KeyValuePair<string,string>("CampaignLog", "campaign_content"),
			new KeyValuePair<string,string>("Contacts", "opportunity_role"),
			new KeyValuePair<string,string>("Contracts", "currency_name"),
			new KeyValuePair<string,string>("Emails", "parent_name"),
			new KeyValuePair<string,string>("ProspectLists", "marketing_name"),
			new KeyValuePair<string,string>("SavedSearch", "assigned_user_name"),
			new KeyValuePair<string,string>("Users", "status"),
			new KeyValuePair<string,string>("Users", "pwd_last_changed"),
			new KeyValuePair<string,string>("Users", "pwd_last_changed"),
			new KeyValuePair<string,string>("Users", "last_login"),
			new KeyValuePair<string,string>("Users", "modified_by_name"),
			new KeyValuePair<string,string>("Users", "accept_status_name"),
			new KeyValuePair<string,string>("Users", "system_generated_password"),
			new KeyValuePair<string,string>("Accounts", "business_center_id")

			
		};
		#endregion
	}
}
