/*
 * Provides a COM-visible custom tool that differs from the shared Entity Developer generator base
 * only in the code generation service it creates.
 */
namespace Devart.EntityDeveloper.Vs
{
	using System;
	using System.Runtime.InteropServices;
	using System.ComponentModel.Design;
	using EnvDTE;
	using EnvDTE80;
	using VSLangProj;
	using VSLangProj80;
	using VSLangProj2;
	using Microsoft.VisualStudio;
	using Microsoft.VisualStudio.Shell.Interop;
	using Microsoft.VisualStudio.OLE.Interop;
	using Microsoft.VisualStudio.TextTemplating.VSHost;
	using Devart.Common;
	using EnvDTE;
	using Microsoft.VisualStudio.Shell;

	/// <summary>
	/// This custom tool uses source template provided by Devart.EntityDeveloper project to generate code using current model.
	/// </summary>
	[Guid("AC78D3DA-C76D-4A3D-8420-4731D45BD3EA"), ComVisible(true)]
	internal class DataAccessGenerator: Devart.EntityDeveloper.Vs.EntityDeveloperCodeGenerator
	{
		/// <summary>
		/// Creates a new DataAccessVsCodeGenerationService on each call, passing the project item,
		/// model and change suspender through unchanged.
		/// </summary>
		protected override VsCodeGenerationService CreateCodeGenerationService(ProjectItem projectItem, global::EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
		{
			return new DataAccessVsCodeGenerationService(projectItem, model, fileChangesSuspender);
		}

		/// <summary>
		/// Reports the shared base constant, so this tool carries the same name as the other
		/// generators here.
		/// </summary>
		protected override string ToolName
		{
			get { return Devart.EntityDeveloper.Vs.EntityDeveloperCodeGenerator.CustomToolName; }
		}
	}
}
