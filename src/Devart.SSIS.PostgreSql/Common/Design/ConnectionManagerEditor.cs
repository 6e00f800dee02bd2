using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace Devart.SSIS.Common.Design
{
  // The page of a component's editor where its connection manager is picked, for one provider.
  internal class ConnectionManagerEditor : UserControl
  {
    public ConnectionManagerEditor(IServiceProvider serviceProvider, IDTSComponentMetaData100 metadata, Variables variables,
      Connections connections, bool isUnicodeEnabled)
    {
    }
  }
}
