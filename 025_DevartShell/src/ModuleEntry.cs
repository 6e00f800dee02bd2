/*
 * Holds one registered module's registry settings and its load state, and exposes its name, lazily
 * loaded description and assembly location through IModuleInfo.
 */
using System;
using System.Reflection;

namespace Devart.Shell
{
	internal sealed class ModuleEntry : IModuleInfo
	{
		public Guid ModuleId = Guid.Empty;
		public string ClassName;
		public string DescriptionResource;
		string description;
		public int LoadBehavior;
		public bool SkipLoading;

		public IModule Module;
		public Assembly Assembly;
		public bool AssemblyLoadingFailed;
		public bool ModuleLoadingFailed;
		public Exception LoadingFailedException;
		public bool Attached;

		public int LoadPriority;

		public ModuleEntry(Guid id)
		{
			this.ModuleId = id;
		}

		/// <summary>
		/// Id returns the public ModuleId field, so the two always give the same Guid.
		/// </summary>
		public Guid Id
		{
			get { return ModuleId; }
		}

		#region IModuleInfo Members

		private string name;
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string Description
		{
			get 
			{
				// The description is loaded lazily: the first read asks ModuleManager to load the
				// module's assembly and then reads the resource by AssemblyName. If Assembly stays
				// null, the result is null and the load is tried again on the next read.
				// ServiceManager.Modules must be a ModuleManager, or the cast throws.
				if (description == null && !string.IsNullOrEmpty(DescriptionResource))
				{
					((ModuleManager)ServiceManager.Modules).LoadModuleAssembly(this);
					if (Assembly != null)
						description = Utils.MiscUtils.GetStringResource(assemblyName, DescriptionResource);
				}
				return description;
			}
		}

		private string assemblyName;
		public string AssemblyName
		{
			get { return assemblyName; }
			set { assemblyName = value; }
		}

		private string codeBase;
		public string CodeBase
		{
			get { return codeBase; }
			set { codeBase = value; }
		}
		#endregion
	}
}
