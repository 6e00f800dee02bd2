/*
 * Exposes to COM a generator that hands out a data-access code generation service and reports the
 * inherited tool name.
 */
using System;
using System.Runtime.InteropServices;
using EntityDeveloper;

namespace Devart.EntityDeveloper.Vs
{
	/// <summary>
	/// The Guid below sets this class's COM identifier.
	/// </summary>
	[ComVisible(true)]
	[Guid("AC78D3DA-C76D-4A3D-8420-4731D45BD3EA")]
	class DataAccessGenerator : EntityDeveloperCodeGenerator
	{
		protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem, ContextModel model, FileChangesSuspender fileChangesSuspender)
		{
			return new DataAccessVsCodeGenerationService(projectItem, model, fileChangesSuspender);
		}

		protected override string ToolName
		{
			get { return CustomToolName; }
		}
	}
}
