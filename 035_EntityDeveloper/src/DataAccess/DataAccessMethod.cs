/*
 * Describes a model method backed by a database routine, holding its schema, routine name and
 * table-valued flag. It raises change notifications around each real change. GetCommandText turns
 * these values, the method type and the non-output parameter names into call SQL, using the server
 * info found for the model. The ContextModel accessor exposes the method's context model typed for
 * data access.
 */
using System.ComponentModel;
using EntityDeveloper.DataAccess.Schema;
using EntityDeveloper.Mapping.DataAccess.Schema;
using EntityDeveloper.Common;
using System.Drawing.Design;
using EntityDeveloper.Common.Utils;
using System.Linq;
using Devart.Common;

namespace EntityDeveloper.DataAccess
{
    public class DataAccessMethod : Method
    {
        private string schema;
        private string procedure;
        private bool tableValuedFunction;

        public DataAccessMethod()
            : base()
        {
            procedure = "";
            schema = "";
            tableValuedFunction = false;
        }

        /// <summary>
        /// Validation for this method is supplied by a DataAccessEnumTypeValidator built over it.
        /// </summary>
        protected override Validator CreateValidator()
        {
            return new DataAccessEnumTypeValidator(this);
        }

        /// <summary>
        /// Overridden only to attach DataAccessTypeEditor as the design-time editor; reads and
        /// writes go straight to the base property.
        /// </summary>
        [Editor(typeof(DataAccessTypeEditor), typeof(UITypeEditor))]
        public override object ReturnType
        {
            get
            {
                return base.ReturnType;
            }
            set
            {
                base.ReturnType = value;
            }
        }

		[Description("Schema of the database stored procedure.")]
        [Category("Source")]
		[DisplayName("Schema")]
        public string Schema
        {
            get
            {
                return schema;
            }
            set
            {
                // Null is stored as empty, so the getter never returns null. Events fire only on a
                // real change: Changing before the field is written, Changed after.
                if (value == null) value = "";
                if (value != schema)
                {
                    SendPropertyChanging("Schema");
                    schema = value;
                    SendPropertyChanged("Schema");
                }
            }
        }

		[Description("Name of the database stored procedure.")]
        [Category("Source")]
        [RefreshProperties(RefreshProperties.Repaint)]
		[DisplayName("Procedure")]
        [Browsable(true)]
        [DefaultValue("")]
        public string Procedure
        {
            get
            {
                return procedure;
            }
            set
            {
                // Null or empty is rejected with EDApplicationException, so once set the name is
                // never empty. The constructor's initial empty value does not pass through this
                // check.
                if (string.IsNullOrEmpty(value))
                {
                    string message = string.Format("The value of the property '{0}' cannot be empty.", "Procedure");
                    throw new EDApplicationException(message);
                }
                if (this.procedure != value)
                {
                    SendPropertyChanging("Procedure");
                    this.procedure = value;
                    SendPropertyChanged("Procedure");
                }
            }
        }

        [DisplayName("Table-Valued Function")]
        [MergableProperty(false)]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Source")]
		[DefaultValue(false)]
        [Description("Specifies where database function is a table-valued function.")]
        public bool TableValuedFunction
        {
            get
            {
                return tableValuedFunction;
            }
            set
            {
                if (tableValuedFunction != value)
                {
                    SendPropertyChanging("TableValuedFunction");
                    this.tableValuedFunction = value;
                    SendPropertyChanged("TableValuedFunction");
                }
            }
        }

        /// <summary>
        /// Takes the vendor's server info when a vendor is found for the model, otherwise the
        /// model-first target server. Returns empty when there is no model or no server info.
        /// </summary>
        public string GetCommandText()
        {
            if (Model != null)
            {
                ServerInfoBase serverInfo = null;
                if (Services.GetVendor(Model) != null)
                {
                    serverInfo = Services.GetVendor(Model).ServerInfo;
                }
                else
                {
                    serverInfo = Model.Settings.ModelFirstSettings.TargetServerInfo.TargetServer;
                }
                if (serverInfo != null)
                {
                    FunctionType functionType;
                    // Only Procedure maps to a stored procedure call. Any other method type is a
                    // function, table-valued or scalar according to the flag.
                    switch (MethodType)
                    {
                        case MethodType.Procedure:
                            functionType = FunctionType.StoredProcedure;
                            break;
                        default:
                            functionType = TableValuedFunction ? FunctionType.TableValuedFunction : FunctionType.ScalarFunction;
                            break;
                    }
                    // The name is schema-qualified only when Schema is set. For example, Schema
                    // dbo and Procedure GetOrders give dbo.GetOrders, while an empty Schema gives
                    // GetOrders. Output parameters are left out of the name list.
                    return serverInfo.FormatProcedureCallSQL(
                        string.IsNullOrEmpty(Schema) ? Procedure : Schema + "." +
                        Procedure, parameters.Where(_ => _.Direction != ParameterDirection.Output).Select(_ => _.Name).ToList(), functionType, "@");
                }
            }
            return "";
        }

        [Browsable(false)]
        public override bool IsResultTypeMappingDetailsEnabled
        {
            get
            {
                return false;
            }
        }

        [Browsable(false)]
        internal DataAccessContextModel ContextModel
        {
            // Reads through an as-cast, so it yields null when the stored context model is not a
            // DataAccessContextModel.
            get { return contextModel as DataAccessContextModel; }
            set { contextModel = value; }
        }
    }
}
