/*
 * Exposes to COM a generator that returns an EntityVsCodeGenerationService and, unlike the other
 * generators here, also overrides the build action name.
 */
using System;
using System.Runtime.InteropServices;
using EntityDeveloper;

namespace Devart.EntityDeveloper.Vs
{
	[ComVisible(true)]
	[Guid("7CB84071-17FA-4d57-B37C-E404864849D2")]
	class EntityGenerator : EntityDeveloperCodeGenerator
	{
		protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem, ContextModel model, FileChangesSuspender fileChangesSuspender)
		{
			return new EntityVsCodeGenerationService(projectItem, model, fileChangesSuspender);
		}

		protected override string ToolName
		{
			get { return CustomToolName; }
		}

		protected override string BuildActionName
		{
			// This is a constant, so every instance reports the same build action name.
			get { return "DevartEntityDeploy"; }
		}
	}
}
