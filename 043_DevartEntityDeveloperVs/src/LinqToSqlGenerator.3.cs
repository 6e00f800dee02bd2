/*
 * Provides a COM-visible custom tool that supplies a LinqVsCodeGenerationService and otherwise
 * inherits the shared generator base's behaviour.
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
	[Guid("B02161E9-1EE2-4d7c-8CF8-ACDE43708687"), ComVisible(true)]
	internal class LinqToSqlGenerator: Devart.EntityDeveloper.Vs.EntityDeveloperCodeGenerator
	{
		/// <summary>
		/// Creates a new LinqVsCodeGenerationService on each call, forwarding all three arguments
		/// unchanged with no caching.
		/// </summary>
		protected override VsCodeGenerationService CreateCodeGenerationService(ProjectItem projectItem, global::EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
		{
			return new LinqVsCodeGenerationService(projectItem, model, fileChangesSuspender);
		}

		/// <summary>
		/// Reports the base CustomToolName constant, the same tool name used by every other
		/// generator in this document.
		/// </summary>
		protected override string ToolName
		{
			get { return Devart.EntityDeveloper.Vs.EntityDeveloperCodeGenerator.CustomToolName; }
		}
	}
}
