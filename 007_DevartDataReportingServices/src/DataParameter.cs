/*
 * Adapts a System.Data parameter to the Reporting Services IDataParameter interface. The name and
 * value accessors read and write straight through to the wrapped parameter, which GetParameter
 * recovers by casting the base wrapper's underlying object, so the wrapper itself holds no copy of
 * either.
 */
namespace Devart.Data.ReportingServices {
    using Microsoft.ReportingServices.DataProcessing;

    internal class DataParameter : BaseDataWrapper, IDataParameter {
        protected internal DataParameter(System.Data.IDataParameter parameter) : base(parameter) {
        }

        string IDataParameter.ParameterName {
            get {
                return GetParameter().ParameterName;
            }
            set {
                GetParameter().ParameterName = value;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected internal System.Data.IDataParameter GetParameter() {
            return (System.Data.IDataParameter)UnderlyingObject;
        }

        object IDataParameter.Value {
            get {
                return GetParameter().Value;
            }
            set {
                GetParameter().Value = value;
            }
        }
    }
}
