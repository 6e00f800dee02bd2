/*
 * Describes an NHibernate named query or stored-procedure method, with flush, cache, fetch-size,
 * timeout and read-only options. Each setter raises change notifications only when the value
 * differs. When Procedure is set, the SQL getter builds the call text from the target server's
 * formatter instead of returning the stored SQL. HibernateParameter adds a Source name that falls
 * back to the parameter Name, plus a DbType, and hides Direction. HibernateTypeEditor edits
 * ReturnType through a drop-down HibernateTypeControl that is seeded from the method's model and
 * current return type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms.Design;

using EntityDeveloper.NHibernate.Dialogs.PropertyEditors;

namespace EntityDeveloper.NHibernate {
	#region HibernateMethod

	public partial class HibernateMethod : Method {
		#region VARIABLES

		private string sql = "";
		private string procedure = "";
		private string returnAlias = "";
		private bool tableValuedFunction = false;
		private HibernateFlushMode flushMode = HibernateFlushMode.Auto;
		private bool cacheable = false;
		private string cacheRegion = string.Empty;
		private HibernateCacheMode cacheMode = HibernateCacheMode.Normal;
		/// <summary>
		/// A null fetchSize or timeout means no value is set; their setters turn negative input
		/// into null.
		/// </summary>
		private int? fetchSize = null;
		private int? timeout = null;
		private bool readOnly = false;
		private string synchronizeTables = "";

		#endregion
		
		#region CONSTRUCTORS

		public HibernateMethod() : base() {
		}

		#endregion
		
		#region METHODS

		/// <summary>
		/// Validation of this method is handled by a NoOpValidator built for this instance.
		/// </summary>
		protected override Validator CreateValidator() {
			return new NoOpValidator(this);
		}
		
		public override MethodResultTypeMapping CreateMethodResultTypeMapping() {
			return new HibernateMethodResultTypeMapping(this);
		}
		
		/// <summary>
		/// The server comes from the model's vendor when Services has one, otherwise from the
		/// model-first target server settings. The stored sql is returned when there is no
		/// Hibernate model or no server.
		/// </summary>
		private string InternalGetSQLQuery() {
			if (this.Model != null) {
				
				ServerInfoBase targetServer = null;
				
				if (Services.GetVendor(this.Model) != null) {
					targetServer = Services.GetVendor(this.Model).ServerInfo;
				} else {
					targetServer = this.Model.Settings.ModelFirstSettings.TargetServerInfo.TargetServer;
				}
				
				if (targetServer != null) {
					
					FunctionType functionType;
					
					// Procedure takes precedence: a method of type Procedure is formatted as a
					// procedure call even if TableValuedFunction is true. Otherwise the flag picks
					// table-valued over scalar.
					if (this.MethodType == MethodType.Procedure) {
						functionType = FunctionType.Procedure;
					} else if (this.TableValuedFunction) {
						functionType = FunctionType.TableValuedFunction;
					} else {
						functionType = FunctionType.ScalarValuedFunction;
					}
					
					// Output-only parameters are left out of the argument list. For parameters a
					// (Input), b (Output) and c (InputOutput), the formatter gets ["a", "c"] in
					// declared order, plus ":" as its last argument.
					return targetServer.FormatProcedureCallSQL(this.Procedure, new List<string>(this.parameters.Where(p => (p.Direction != ParameterDirection.Output)).Select(p => p.Name)), functionType, ":");
				}
			}
			return this.sql;
		}

		#endregion

		#region PROPERTIES

		/// <summary>
		/// Hidden from the property grid, designer serialization and IntelliSense; reads and writes
		/// still pass straight to the base member.
		/// </summary>
		[Browsable(false)]
		[DesignOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new MemberAccess Access {
			get {
				return base.Access;
			}
			set {
				base.Access = value;
			}
		}

		[Browsable(false)]
		[DesignOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new MemberInheritanceModifier InheritanceModifier {
			get {
				return base.InheritanceModifier;
			}
			set {
				base.InheritanceModifier = value;
			}
		}

		/// <summary>
		/// Gives ReturnType the drop-down type picker defined by HibernateTypeEditor below.
		/// </summary>
		[Editor(typeof(HibernateTypeEditor), typeof(UITypeEditor))]
		public override object ReturnType {
			get {
				return base.ReturnType;
			}
			set {
				base.ReturnType = value;
			}
		}

		/// <summary>
		/// Name of the database stored procedure.
		/// </summary>
		[DisplayName("Procedure")]
		[Category("General")]
		[DefaultValue("")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("Name of the database stored procedure.")]
		public string Procedure {
			get {
				return procedure;
			}
			set {
				if (value == null) {
					value = "";
				}

				if (procedure != value) {
					SendPropertyChanging("Procedure");
					procedure = value;
					SendPropertyChanged("Procedure");
				}
			}
		}

		/// <summary>
		/// SQL text of the query.
		/// </summary>
		[DisplayName("SQL")]
		[Category("General")]
		[DefaultValue("")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[MergableProperty(false)]
		[Description("SQL text of the query.")]
		[TypeConverter(typeof(EmptyProcedureStringConverter))]
		public string SQL {
			// While Procedure is non-empty, the getter ignores the stored sql. A value set in that
			// state is kept and shows up again only after Procedure is cleared.
			get {
				if (!String.IsNullOrEmpty(Procedure)) {
					return InternalGetSQLQuery();
				}
				return sql;
			}
			set {
				if (value == null) {
					value = "";
				}
				
				if (sql != value) {
					SendPropertyChanging("SQL");
					sql = value;
					SendPropertyChanged("SQL");
				}
			}
		}

		/// <summary>
		/// Specify the return alias for the query.
		/// </summary>
		[DisplayName("Return Alias")]
		[Category("General")]
		[DefaultValue("")]
		[Browsable(true)]
		[Description("Specify the return alias for the query.")]
		[MergableProperty(false)]
		[TypeConverter(typeof(BaseClassReturnStringConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string ReturnAlias {
			get {
				return returnAlias;
			}
			set {
				// Unlike Procedure and SQL, null is not turned into "" here and is stored as
				// given.
				if (returnAlias != value) {
					SendPropertyChanging("ReturnAlias");
					returnAlias = value;
					SendPropertyChanged("ReturnAlias");
				}
			}
		}

		/// <summary>
		/// The tables are specified that will be affected after executing the method.
		/// </summary>
		[DisplayName("Synchronize Tables")]
		[Category("General")]
		[DefaultValue("")]
		[Browsable(true)]
		[Description("The tables are specified that will be affected after executing the method.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string SynchronizeTables {
			get {
				return synchronizeTables;
			}
			set {
				if (this.synchronizeTables != value) {
					SendPropertyChanging("SynchronizeTables");
					synchronizeTables = value;
					SendPropertyChanged("SynchronizeTables");
				}
			}
		}
		
		/// <summary>
		/// Specifies where database function is a table-valued function.
		/// </summary>
		[DisplayName("Table-Valued Function")]
		[Category("General")]
		[DefaultValue(false)]
		[Browsable(true)]
		[Description("Specifies where database function is a table-valued function.")]
		[MergableProperty(false)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[TypeConverter(typeof(ProcedureBooleanConverter))]
		public bool TableValuedFunction {
			get {
				return tableValuedFunction;
			}
			set {
				if (this.tableValuedFunction != value) {
					SendPropertyChanging("TableValuedFunction");
					tableValuedFunction = value;
					SendPropertyChanged("TableValuedFunction");
				}
			}
		}

		/// <summary>
		/// Override the current session flush mode, just for this query.
		/// </summary>
		[DisplayName("Flush Mode")]
		[Category("General")]
		[DefaultValue(HibernateFlushMode.Auto)]
		[Browsable(true)]
		[Description("Override the current session flush mode, just for this query.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public HibernateFlushMode FlushMode {
			get {
				return flushMode;
			}
			set {
				if (this.flushMode != value) {
					SendPropertyChanging("FlushMode");
					flushMode = value;
					SendPropertyChanged("FlushMode");
				}
			}
		}

		/// <summary>
		/// Enable caching of this query result set.
		/// </summary>
		[DisplayName("Cacheable")]
		[Category("General")]
		[DefaultValue(false)]
		[Browsable(true)]
		[Description("Enable caching of this query result set.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool Cacheable {
			get {
				return cacheable;
			}
			set {
				if (this.cacheable != value) {
					SendPropertyChanging("Cacheable");
					cacheable = value;
					SendPropertyChanged("Cacheable");
				}
			}
		}

		/// <summary>
		/// Override the current session cache mode, just for this query.
		/// </summary>
		[DisplayName("Cache Mode")]
		[Category("General")]
		[DefaultValue(HibernateCacheMode.Normal)]
		[Browsable(true)]
		[Description("Override the current session cache mode, just for this query.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public HibernateCacheMode CacheMode {
			get {
				return cacheMode;
			}
			set {
				if (this.cacheMode != value) {
					SendPropertyChanging("CacheMode");
					cacheMode = value;
					SendPropertyChanged("CacheMode");
				}
			}
		}

		/// <summary>
		/// If you require fine-grained control over query cache expiration policies, you may specify a named cache region for a particular query.
		/// </summary>
		[DisplayName("Cache Region")]
		[Category("General")]
		[DefaultValue("")]
		[Browsable(true)]
		[Description("If you require fine-grained control over query cache expiration policies, you may specify a named cache region for a particular query.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string CacheRegion {
			get {
				return cacheRegion;
			}
			set {
				if (this.cacheRegion != value) {
					SendPropertyChanging("CacheRegion");
					cacheRegion = value;
					SendPropertyChanged("CacheRegion");
				}
			}
		}

		/// <summary>
		/// The size of the fetch. Default value is 0, indicating to use the driver's default.
		/// </summary>
		[DisplayName("Fetch Size")]
		[Category("General")]
		[DefaultValue(0)]
		[Browsable(true)]
		[Description("The size of the fetch. Default value is 0, indicating to use the driver's default.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int? FetchSize {
			get {
				return fetchSize;
			}
			set {
				// A negative value such as -5 is stored as null. Zero and positive values are kept
				// as given.
				if (value.HasValue && value.Value < 0) {
					value = null;
				}

				if (this.fetchSize != value) {
					SendPropertyChanging("FetchSize");
					fetchSize = value;
					SendPropertyChanged("FetchSize");
				}
			}
		}

		/// <summary>
		/// Specify the timeout of command generated by NHibernate.
		/// </summary>
		[DisplayName("Timeout")]
		[Category("General")]
		[DefaultValue(0)]
		[Browsable(true)]
		[Description("Specify the timeout of command generated by NHibernate.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int? Timeout {
			get {
				return timeout;
			}
			set {
				// Same rule as FetchSize: negative input becomes null, and 0 is kept.
				if (value.HasValue && value.Value < 0) {
					value = null;
				}

				if (this.timeout != value) {
					SendPropertyChanging("Timeout");
					timeout = value;
					SendPropertyChanged("Timeout");
				}
			}
		}

		/// <summary>
		/// Specify the read-only/modifiable mode for entities and proxies loaded by this query.
		/// </summary>
		[DisplayName("Read Only")]
		[Category("General")]
		[DefaultValue(false)]
		[Browsable(true)]
		[Description("Specify the read-only/modifiable mode for entities and proxies loaded by this query.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool ReadOnly {
			get {
				return readOnly;
			}
			set {
				if (this.readOnly != value) {
					SendPropertyChanging("ReadOnly");
					readOnly = value;
					SendPropertyChanged("ReadOnly");
				}
			}
		}

		[Browsable(false)]
		internal HibernateContextModel Model {
			// Yields null when the context model is not a HibernateContextModel, which makes
			// InternalGetSQLQuery fall back to the stored SQL.
			get {
				return this.contextModel as HibernateContextModel;
			}
			set {
				this.contextModel = value;
			}
		}
		#endregion
	}

	#endregion

	#region HibernateParameter

	public class HibernateParameter : MethodParameter {
		#region VARIABLES

		private string source;
		private string dbType;

		#endregion

		#region CONSTRUCTORS

		/// <summary>
		/// With no arguments, the parameter gets an empty name and the Int32 type.
		/// </summary>
		public HibernateParameter() : this(string.Empty, HibernateType.Int32) {
		}

		public HibernateParameter(string name) : this(name, HibernateType.Int32) {
		}

		public HibernateParameter(string name, HibernateType type) : base(name) {
			this.Type = type;
			// An empty source makes Source fall back to Name until a value is assigned.
			this.source = string.Empty;
		}
		#endregion

		#region PROPERTIES

		/// <summary>
		/// The name of the stored procedure parameter.
		/// </summary>
		[DisplayName("Source")]
		[Category("General")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("The name of the stored procedure parameter.")]
		public string Source {
			get {
				// For a parameter named "id" with no source, this returns "id". Assigning null or
				// "" brings the fallback back. Because the setter compares against the raw field,
				// assigning the current Name while the field is empty stores it explicitly.
				if (String.IsNullOrEmpty(source)) {
					return Name;
				}
				return source;
			}
			set {
				if (this.source != value) {
					SendPropertyChanging("Source");
					source = value;
					SendPropertyChanged("Source");
				}
			}
		}

		public string DbType {
			get {
				return this.dbType;
			}
			set {
				if (this.dbType != value) {
					SendPropertyChanging("DbType");
					this.dbType = value;
					SendPropertyChanged("DbType");
				}
			}
		}

		/// <summary>
		/// Hidden like Access on HibernateMethod, but still passed through to the base direction.
		/// </summary>
		[Browsable(false)]
		[DesignOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override ParameterDirection Direction {
			get {
				return base.Direction;
			}
			set {
				base.Direction = value;
			}
		}
		#endregion
	}

	internal class HibernateTypeEditor : UITypeEditor {

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {

			// Without an IWindowsFormsEditorService, the value is returned unchanged and no
			// drop-down is shown.
			IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

			if (edSvc != null) {
				HibernateTypeControl hibernateTypeControl = new HibernateTypeControl(edSvc);
				hibernateTypeControl.ShowNoneType = true;
				hibernateTypeControl.ShowClasses = true;
				hibernateTypeControl.ShowCustom = true;

				// Model and the current return type are preset only when the edited object is a
				// HibernateMethod. For other instances, the incoming value is not used as the
				// preselection.
				if (context.Instance is HibernateMethod) {
					HibernateMethod method = (HibernateMethod)context.Instance;
					hibernateTypeControl.Model = method.Model;
					hibernateTypeControl.SelectedType = method.ReturnType;
				}

				// Blocks until the drop-down closes; whatever type the control holds at that point
				// is returned as the new value.
				edSvc.DropDownControl(hibernateTypeControl);

				return hibernateTypeControl.SelectedType;
			}

			return value;

		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.DropDown;
		}
	}

	#endregion
}
