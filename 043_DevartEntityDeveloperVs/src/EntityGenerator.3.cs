/*
 * Provides a COM-visible custom tool that supplies an EntityVsCodeGenerationService and, unlike
 * the other generators here, also overrides the build action name.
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
	using Microsoft.VisualStudio.Shell.Interop;
	using Microsoft.VisualStudio.OLE.Interop;

	/// <summary>
	/// This custom tool uses source template provided by Devart.EntityDeveloper project to generate code using current model.
	/// </summary>
	[Guid("7CB84071-17FA-4d57-B37C-E404864849D2"), ComVisible(true)]
	internal class EntityGenerator: Devart.EntityDeveloper.Vs.EntityDeveloperCodeGenerator
	{
		/// <summary>
		/// Returns a new EntityVsCodeGenerationService for each call, forwarding the project item,
		/// model and change suspender unchanged.
		/// </summary>
		protected override VsCodeGenerationService CreateCodeGenerationService(ProjectItem projectItem, global::EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
		{
			return new EntityVsCodeGenerationService(projectItem, model, fileChangesSuspender);
		}

		/// <summary>
		/// Shares the base CustomToolName constant with the other generators.
		/// </summary>
		protected override string ToolName
		{
			get { return Devart.EntityDeveloper.Vs.EntityDeveloperCodeGenerator.CustomToolName; }
		}

		/// <summary>
		/// Only this generator overrides the build action name; the value is a fixed literal, not
		/// taken from the model or the project item.
		/// </summary>
		protected override string BuildActionName
		{
			get { return "DevartEntityDeploy"; }
		}
	}
}
