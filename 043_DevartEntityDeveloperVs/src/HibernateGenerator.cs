/*
 * Exposes to COM a generator that creates a HibernateVsCodeGenerationService from the project
 * item, model and suspender it is given.
 */
using System;
using System.Runtime.InteropServices;
using EntityDeveloper;

namespace Devart.EntityDeveloper.Vs
{
	[ComVisible(true)]
	[Guid("8AECA7B8-1F52-43ad-92C1-94E060255388")]
	class HibernateGenerator : EntityDeveloperCodeGenerator
	{
		protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem, ContextModel model, FileChangesSuspender fileChangesSuspender)
		{
			return new HibernateVsCodeGenerationService(projectItem, model, fileChangesSuspender);
		}

		protected override string ToolName
		{
			// Returns the inherited CustomToolName rather than a value specific to this class.
			get { return CustomToolName; }
		}
	}
}
