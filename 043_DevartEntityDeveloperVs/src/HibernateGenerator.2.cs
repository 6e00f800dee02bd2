/*
 * Plugs a Hibernate Visual Studio code-generation service into the shared generator base, with the
 * class exposed to COM under a fixed GUID.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.EntityDeveloper.Vs
{
    [Guid("8AECA7B8-1F52-43ad-92C1-94E060255388")]
    [ComVisible(true)]
    internal class HibernateGenerator : EntityDeveloperCodeGenerator
    {
        protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem,
            global::EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
        {
            // Passes the project item, model and change suspender through to the Hibernate service
            // unchanged.
            return new HibernateVsCodeGenerationService(projectItem, model, fileChangesSuspender);
        }

        protected override string ToolName
        {
            get { return CustomToolName; }
        }
    }
}
