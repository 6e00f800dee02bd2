/*
 * Plugs an entity Visual Studio code-generation service into the shared generator base under a
 * fixed COM GUID, and also sets a fixed build action name.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.EntityDeveloper.Vs
{
    [Guid("7CB84071-17FA-4d57-B37C-E404864849D2")]
    [ComVisible(true)]
    internal class EntityGenerator : EntityDeveloperCodeGenerator
    {
        protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem,
            global::EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
        {
            return new EntityVsCodeGenerationService(projectItem, model, fileChangesSuspender);
        }

        protected override string ToolName
        {
            get { return CustomToolName; }
        }

        protected override string BuildActionName
        {
            // A constant string replaces whatever build action name the base class would otherwise
            // return.
            get { return "DevartEntityDeploy"; }
        }
    }
}
