/*
 * Plugs a LINQ Visual Studio code-generation service into the shared generator base, with the
 * class exposed to COM under a fixed GUID.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.EntityDeveloper.Vs
{
    [Guid("B02161E9-1EE2-4d7c-8CF8-ACDE43708687")]
    [ComVisible(true)]
    internal class LinqToSqlGenerator : EntityDeveloperCodeGenerator
    {
        protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem,
            global::EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
        {
            // Creates a LinqVsCodeGenerationService and forwards all three arguments to it
            // unchanged.
            return new LinqVsCodeGenerationService(projectItem, model, fileChangesSuspender);
        }

        protected override string ToolName
        {
            get { return CustomToolName; }
        }
    }
}
