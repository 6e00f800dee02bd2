/*
 * Extends the parameter wrapper with a Values array for multi-value report parameters. The setter
 * only stores the array in this wrapper's values field and does not touch the underlying
 * parameter.
 */
namespace Devart.Data.ReportingServices {
    using Microsoft.ReportingServices.DataProcessing;

    internal partial class MultiValueParameter : DataParameter, IDataMultiValueParameter {
        public MultiValueParameter(System.Data.IDataParameter parameter) : base(parameter) {
        }

        object[] IDataMultiValueParameter.Values {
            get {
                return values;
            }
            set {
                values = value;
            }
        }
    }
}
