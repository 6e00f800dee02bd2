/*
 * Registers five COM-visible code generator classes, each of which plugs one kind of generation
 * service into the shared EntityDeveloperCodeGenerator base. Each class overrides the factory that
 * builds a VsCodeGenerationService from a project item, a context model and a
 * FileChangesSuspender, and overrides the ToolName property. EntityGenerator alone also replaces
 * the build action name. None of the classes holds fields of its own, and each factory call
 * creates a new service object.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace Devart.EntityDeveloper.Vs {
    /// <summary>
    /// The fixed Guid is the class identifier COM uses to find this generator, so it must stay
    /// unique among these classes and unchanged once registered.
    /// </summary>
    [Guid("AC78D3DA-C76D-4A3D-8420-4731D45BD3EA")]
    [ComVisible(true)]
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Exceptions should be cacheted")]
    internal class DataAccessGenerator : EntityDeveloperCodeGenerator {

        /// <summary>
        /// Hands all three arguments straight to the service constructor without checking them; the
        /// CA1062 suppression above covers this missing argument validation.
        /// </summary>
        protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem, global::EntityDeveloper.ContextModel model, Devart.EntityDeveloper.Vs.FileChangesSuspender fileChangesSuspender) {
            return new DataAccessVsCodeGenerationService(projectItem, model, fileChangesSuspender);
        }

        protected override string ToolName {
            // Qualifying CustomToolName with the class name resolves the same member as the
            // unqualified form used by EFCoreGenerator and HibernateGenerator.
            get { return DataAccessGenerator.CustomToolName; }
        }
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("B02161E9-1EE2-4d7c-8CF8-ACDE43708687")]
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Exceptions should be cacheted")]
    internal class LinqToSqlGenerator : EntityDeveloperCodeGenerator {
        /// <summary>
        /// Same factory shape as DataAccessGenerator, but it returns a LinqVsCodeGenerationService
        /// for the given item and model.
        /// </summary>
        protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem, global::EntityDeveloper.ContextModel model, Devart.EntityDeveloper.Vs.FileChangesSuspender fileChangesSuspender) {
            return new LinqVsCodeGenerationService(projectItem, model, fileChangesSuspender);
        }

        protected override string ToolName {
            get { return LinqToSqlGenerator.CustomToolName; }
        }
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("82B39F28-D331-406B-A997-E6795B00E0FF")]
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Exceptions should be cacheted")]
    internal class EFCoreGenerator : EntityDeveloperCodeGenerator {
        /// <summary>
        /// Returns an EFCoreVsCodeGenerationService; the model and suspender pass through
        /// unchanged.
        /// </summary>
        protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem, global::EntityDeveloper.ContextModel model, Devart.EntityDeveloper.Vs.FileChangesSuspender fileChangesSuspender) {
            return new EFCoreVsCodeGenerationService(projectItem, model, fileChangesSuspender);
        }

        protected override string ToolName {
            get { return CustomToolName; }
        }
    }

    [System.Runtime.InteropServices.Guid("7CB84071-17FA-4d57-B37C-E404864849D2")]
    [System.Runtime.InteropServices.ComVisible(true)]
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Exceptions should be cacheted")]
    internal class EntityGenerator : EntityDeveloperCodeGenerator {

        protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem, global::EntityDeveloper.ContextModel model, Devart.EntityDeveloper.Vs.FileChangesSuspender fileChangesSuspender) {
            return new EntityVsCodeGenerationService(projectItem, model, fileChangesSuspender);
        }

        protected override string ToolName {
            get { return EntityGenerator.CustomToolName; }
        }        

        /// <summary>
        /// Only this generator overrides BuildActionName, returning a constant string; the other
        /// four keep whatever the base class supplies.
        /// </summary>
        protected override string BuildActionName {
            get { return "DevartEntityDeploy"; }
        }
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("8AECA7B8-1F52-43ad-92C1-94E060255388")]
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Exceptions should be cacheted")]
    internal class HibernateGenerator : EntityDeveloperCodeGenerator {
        /// <summary>
        /// Builds a HibernateVsCodeGenerationService, again passing the three arguments through
        /// unchecked.
        /// </summary>
        protected override VsCodeGenerationService CreateCodeGenerationService(EnvDTE.ProjectItem projectItem, global::EntityDeveloper.ContextModel model, Devart.EntityDeveloper.Vs.FileChangesSuspender fileChangesSuspender) {
            return new HibernateVsCodeGenerationService(projectItem, model, fileChangesSuspender);
        }

        protected override string ToolName {
            get { return CustomToolName; }
        }
    }
}
