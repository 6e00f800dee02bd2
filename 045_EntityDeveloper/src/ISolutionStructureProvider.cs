/*
 * Gives the template engine access to the host solution: the solution for an output, the model
 * project's directory, the configuration file, and referenced assemblies by name, by path or as
 * loaded assemblies.
 */
using System.Reflection;

using EntityDeveloper.TemplateEngine;

namespace EntityDeveloper
{
	[System.Runtime.InteropServices.Guid("C6A31E87-07AE-49CF-9002-E3CAB1690A62")]
	public interface ISolutionStructureProvider
	{
		bool GetSolution(OutputInfo outputInfo);
		Assembly ResolveReferencedAssembly(string assemblyName);
		string GetReferencedAssemblyPath(string assemblyName);
		string GetModelProjectDirectory(string fullModelFileName);
		string GetConfigurationFile();
		string[] GetReferencedAssemblyPaths();
	}
}
