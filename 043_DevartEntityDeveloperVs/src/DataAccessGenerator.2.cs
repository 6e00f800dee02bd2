/*
 * Plugs a data-access Visual Studio code-generation service into the shared generator base, with
 * the class exposed to COM under a fixed GUID.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.EntityDeveloper.Vs
{
    [Guid("AC78D3DA-C76D-4A3D-8420-4731D45BD3EA")]
    [ComVisible(true)]
    internal class DataAccessGenerator : EntityDeveloperCodeGenerator
    {
        protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem,
            global::EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
        {
            return new DataAccessVsCodeGenerationService(projectItem, model, fileChangesSuspender);
        }

        protected override string ToolName
        {
            // Returns the inherited CustomToolName instead of a class-specific literal.
            get { return CustomToolName; }
        }
    }
}
