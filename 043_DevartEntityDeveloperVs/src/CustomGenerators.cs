/*
 * Defines five COM-visible code generators, each a subclass of EntityDeveloperCodeGenerator that
 * differs only in which VsCodeGenerationService it creates and which tool name it reports. Each
 * CreateCodeGenerationService override passes the project item, the ContextModel and the
 * FileChangesSuspender unchanged to a new service of its own kind. One generator also supplies its
 * own build action name.
 */
using System;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.Runtime.InteropServices;
using EnvDTE80;
using Microsoft.VisualStudio.OLE.Interop;
namespace Devart.EntityDeveloper.Vs
{
    /// <summary>
    /// The fixed Guid is this generator's COM class identifier, so changing it makes COM clients
    /// see a different class. ComVisible exposes the class to COM even though the class itself is
    /// internal.
    /// </summary>
    [Guid("AC78D3DA-C76D-4A3D-8420-4731D45BD3EA")]
    [ComVisible(true)]
    class DataAccessGenerator : EntityDeveloperCodeGenerator
    {
        /// <summary>
        /// A new service object is built on every call, and none of the three arguments is checked
        /// or altered here.
        /// </summary>
        protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem, global::EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
        {
            return new DataAccessVsCodeGenerationService(projectItem, model, fileChangesSuspender);
        }

        protected override string ToolName
        {
            get
            {
                return DataAccessGenerator.CustomToolName;
            }
        }
    }

    [Guid("B02161E9-1EE2-4d7c-8CF8-ACDE43708687")]
    [ComVisible(true)]
    class LinqToSqlGenerator : EntityDeveloperCodeGenerator
    {
        /// <summary>
        /// Same shape as DataAccessGenerator, but the model is handed to
        /// LinqVsCodeGenerationService.
        /// </summary>
        protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem, global::EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
        {
            return new LinqVsCodeGenerationService(projectItem, model, fileChangesSuspender);
        }

        protected override string ToolName
        {
            get
            {
                return LinqToSqlGenerator.CustomToolName;
            }
        }
    }

    [Guid("82B39F28-D331-406B-A997-E6795B00E0FF")]
    [ComVisible(true)]
    class EFCoreGenerator : EntityDeveloperCodeGenerator
    {
        /// <summary>
        /// Builds the EF Core service from the same three arguments.
        /// </summary>
        protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem, global::EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
        {
            return new EFCoreVsCodeGenerationService(projectItem, model, fileChangesSuspender);
        }

        protected override string ToolName
        {
            get
            {
                return EFCoreGenerator.CustomToolName;
            }
        }
    }


	/// <summary>
	/// Like the others, but this generator also overrides BuildActionName.
	/// </summary>
	[Guid("7CB84071-17FA-4d57-B37C-E404864849D2")]
    [ComVisible(true)]
    class EntityGenerator : EntityDeveloperCodeGenerator
    {
        protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem, global::EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
        {
            return new EntityVsCodeGenerationService(projectItem, model, fileChangesSuspender);
        }

        protected override string ToolName
        {
            get
            {
                return EntityGenerator.CustomToolName;
            }
        }

		/// <summary>
		/// This is the only generator in this set that overrides this property. The other four
		/// inherit the base class's value instead of a fixed name.
		/// </summary>
		protected override string BuildActionName
		{
			get { return "DevartEntityDeploy"; }
		}
    }

    [Guid("8AECA7B8-1F52-43ad-92C1-94E060255388")]
    [ComVisible(true)]
    class HibernateGenerator : EntityDeveloperCodeGenerator
    {
        /// <summary>
        /// Hands the same three arguments to HibernateVsCodeGenerationService.
        /// </summary>
        protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem, global::EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
        {
            return new HibernateVsCodeGenerationService(projectItem, model, fileChangesSuspender);
        }

        protected override string ToolName
        {
            get
            {
                return HibernateGenerator.CustomToolName;
            }
        }
    }



}
