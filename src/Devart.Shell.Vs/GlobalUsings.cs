// Names the hosted shell's files (025, 026) use for the IDE's types and for the shell's own classes,
// as the SDK and the shell name them here.
global using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
global using Vsshellinterops = Microsoft.VisualStudio.Shell.Interop.Constants;
global using Documents = Devart.Shell;
global using StandardCommands = Devart.Shell.Commands;
global using VsHresultsCodes = Microsoft.VisualStudio.VSConstants;
global using ColorDataConverter = System.Drawing.ColorConverter;
