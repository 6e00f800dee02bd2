// Stand-in for the SSIS runtime and pipeline types (not available here), written from the connection managers
// that use them: the pipeline's column data types, and the component, variables and connections a component
// editor is opened with.
namespace Microsoft.SqlServer.Dts.Runtime.Wrapper
{
  public enum DataType
  {
    DT_I2 = 2,
    DT_I4 = 3,
    DT_R4 = 4,
    DT_R8 = 5,
    DT_CY = 6,
    DT_BOOL = 11,
    DT_I8 = 20,
    DT_GUID = 72,
    DT_BYTES = 128,
    DT_WSTR = 130,
    DT_NUMERIC = 131,
    DT_DBDATE = 133,
    DT_DBTIME = 134,
    DT_DBTIMESTAMP = 135,
    DT_DBTIMESTAMPOFFSET = 146,
    DT_NTEXT = 301,
    DT_IMAGE = 303
  }
}

namespace Microsoft.SqlServer.Dts.Pipeline.Wrapper
{
  public interface IDTSComponentMetaData100
  {
  }
}

namespace Microsoft.SqlServer.Dts.Runtime
{
  public sealed class Variables
  {
  }

  public sealed class Connections
  {
  }
}
