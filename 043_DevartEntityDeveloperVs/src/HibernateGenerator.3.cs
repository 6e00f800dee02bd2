/*
 * Provides a COM-visible custom tool whose only specific behaviour is creating a
 * HibernateVsCodeGenerationService for the shared generator base.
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
	[Guid("8AECA7B8-1F52-43ad-92C1-94E060255388"), ComVisible(true)]
	internal class HibernateGenerator: Devart.EntityDeveloper.Vs.EntityDeveloperCodeGenerator
	{
		/// <summary>
		/// Each call constructs a fresh service and passes the project item, model and change
		/// suspender straight through.
		/// </summary>
		protected override VsCodeGenerationService CreateCodeGenerationService(ProjectItem projectItem, global::EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
		{
			return new HibernateVsCodeGenerationService(projectItem, model, fileChangesSuspender);
		}

		/// <summary>
		/// Returns the base class constant instead of its own name, so this tool's name matches the
		/// other generators here.
		/// </summary>
		protected override string ToolName
		{
			get { return Devart.EntityDeveloper.Vs.EntityDeveloperCodeGenerator.CustomToolName; }
		}
	}
}
