/*
 * Provides a COM-visible custom tool that supplies an EFCoreVsCodeGenerationService to the shared
 * generator base and otherwise inherits its behaviour.
 */
namespace Devart.EntityDeveloper.Vs
{
	using System;
	using System.Runtime.InteropServices;
	using System.ComponentModel.Design;
	using Microsoft.VisualStudio;
	using Microsoft.VisualStudio.Shell.Interop;
	using Microsoft.VisualStudio.OLE.Interop;
	using EnvDTE;
	using EnvDTE80;
	using VSLangProj;
	using VSLangProj80;
	using VSLangProj2;
	using Microsoft.VisualStudio.TextTemplating.VSHost;
	using Microsoft.VisualStudio.Shell;
	using Devart.Common;

	/// <summary>
	/// This custom tool uses source template provided by Devart.EntityDeveloper project to generate code using current model.
	/// </summary>
	[Guid("82B39F28-D331-406B-A997-E6795B00E0FF"), ComVisible(true)]
	internal class EFCoreGenerator: Devart.EntityDeveloper.Vs.EntityDeveloperCodeGenerator
	{
		/// <summary>
		/// Builds a new service instance per call; the three arguments are forwarded as received
		/// and nothing is cached here.
		/// </summary>
		protected override VsCodeGenerationService CreateCodeGenerationService(ProjectItem projectItem, global::EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
		{
			return new EFCoreVsCodeGenerationService(projectItem, model, fileChangesSuspender);
		}

		/// <summary>
		/// Uses the base class's CustomToolName rather than a tool-specific name, matching the
		/// other generators in this document.
		/// </summary>
		protected override string ToolName
		{
			get { return Devart.EntityDeveloper.Vs.EntityDeveloperCodeGenerator.CustomToolName; }
		}
	}
}
