using System.Reflection;

using EntityDeveloper.TemplateEngine;

namespace EntityDeveloper
{
	public interface ISolutionStructureProvider
	{
		/// <summary>
		/// Fills outputInfo and returns whether a solution was found.
		/// </summary>
		bool GetSolution(OutputInfo outputInfo);
		Assembly ResolveReferencedAssembly(string assemblyName);
		string GetReferencedAssemblyPath(string assemblyName);
		string GetModelProjectDirectory(string fullModelFileName);
		string GetConfigurationFile();
		string[] GetReferencedAssemblyPaths();
	}
}
