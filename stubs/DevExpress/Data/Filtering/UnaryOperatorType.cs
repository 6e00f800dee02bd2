// Stand-in for DevExpress Data (not available here), written from its callers.
namespace DevExpress.Data.Filtering
{
    public enum UnaryOperatorType { Not, IsNull }
}
