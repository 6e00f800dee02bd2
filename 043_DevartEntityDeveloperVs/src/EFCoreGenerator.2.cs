/*
 * Plugs an EF Core Visual Studio code-generation service into the shared generator base, with the
 * class exposed to COM under a fixed GUID.
 */
using System.Runtime.InteropServices;

namespace Devart.EntityDeveloper.Vs
{
    /// <summary>
    /// Changing this GUID changes the COM identity under which the class is registered.
    /// </summary>
    [ComVisible(true)]
    [Guid("82B39F28-D331-406B-A997-E6795B00E0FF")]
    internal class EFCoreGenerator : EntityDeveloperCodeGenerator
    {
        protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem,
            global::EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
        {
            return new EFCoreVsCodeGenerationService(projectItem, model, fileChangesSuspender);
        }

        protected override string ToolName
        {
            get { return CustomToolName; }
        }
    }
}
