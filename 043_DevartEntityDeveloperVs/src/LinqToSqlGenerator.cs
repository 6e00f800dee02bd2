/*
 * Exposes to COM a generator whose factory returns a LinqVsCodeGenerationService and whose tool
 * name comes from the base class.
 */
using System;
using System.Runtime.InteropServices;
using EntityDeveloper;

namespace Devart.EntityDeveloper.Vs
{
	/// <summary>
	/// Together with ComVisible, the Guid below gives this class its COM identifier.
	/// </summary>
	[ComVisible(true)]
	[Guid("B02161E9-1EE2-4d7c-8CF8-ACDE43708687")]
	class LinqToSqlGenerator : EntityDeveloperCodeGenerator
	{
		protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem, ContextModel model, FileChangesSuspender fileChangesSuspender)
		{
			return new LinqVsCodeGenerationService(projectItem, model, fileChangesSuspender);
		}

		protected override string ToolName
		{
			get { return CustomToolName; }
		}
	}
}
