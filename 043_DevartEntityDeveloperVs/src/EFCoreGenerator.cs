/*
 * Exposes to COM a generator whose factory override returns an EFCoreVsCodeGenerationService and
 * whose tool name is the inherited one.
 */
using System;
using System.Runtime.InteropServices;
using EntityDeveloper;

namespace Devart.EntityDeveloper.Vs
{
	[ComVisible(true)]
	[Guid("82B39F28-D331-406B-A997-E6795B00E0FF")]
	class EFCoreGenerator : EntityDeveloperCodeGenerator
	{
		protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem, ContextModel model, FileChangesSuspender fileChangesSuspender)
		{
			// Each call builds a fresh service and passes on the arguments it receives unchanged.
			return new EFCoreVsCodeGenerationService(projectItem, model, fileChangesSuspender);
		}

		protected override string ToolName
		{
			get { return CustomToolName; }
		}
	}
}
