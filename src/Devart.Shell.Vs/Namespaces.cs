// Namespaces named by using directives of parts 025 and 026 whose types are built in other namespaces
// (or not used at all); declared here so that the directives resolve. They stay empty.
namespace Devart.Drawing { }
namespace Devart.COM.Ole { }
namespace Devart.COM.VsShell.OLEInterfaces { }
namespace Devart.Shell.Debugging { }
namespace Devart.Shell.Help { }
namespace Devart.Shell.Interfaces { }
namespace Devart.Shell.Mpf { }
namespace Devart.Shell.Options { }
namespace Devart.Shell.TextEditor { }
namespace Devart.Shell.UI { }
namespace Devart.Shell.Utils.OLE.Clipboard { }
namespace Devart.XUtils { }
namespace VelneNo.Styles { }
namespace Microsoft.VisualStudio.Help.Interop { }
namespace XCode { }
namespace Devart.XBars { }
namespace Devart.Shell.OptionDialog { }
namespace Devart.Shell.ObjectOptions { }
namespace Devart.Shell.Tools { }
namespace Devart.Shell.Vs.Debugging { }
