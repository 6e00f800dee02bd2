/*
 * Sealed multi-value parameter built for stored procedure and query text parameters. Its public
 * GetParameter hides the inherited accessor and performs the same cast.
 */
namespace Devart.Data.ReportingServices {
    internal sealed class ProcedureParameter : MultiValueParameter {
        internal ProcedureParameter(System.Data.IDataParameter parameter) : base(parameter) {
        }
        [System.Runtime.CompilerServices.SpecialName]
        public new System.Data.IDataParameter GetParameter() {
            return (System.Data.IDataParameter)UnderlyingObject;
        }
    }
}
