/*
 * Extension helpers over the EnvDTE project model for target framework detection and for finding
 * items and folders in the ProjectItems tree. GetTargetFramework tries ProjectHelper first, then
 * the Windows Phone and Silverlight flags, then the Windows Store check, and finally maps the
 * numeric TargetFramework property onto three .NET Framework values. Name lookups ignore case, and
 * recursive searches go depth-first, checking an item before its children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnvDTE;
using Devart.Common.Design;

namespace Devart.EntityDeveloper.Vs
{
	using EntityDeveloper = global::EntityDeveloper;

	internal static class ProjectExtensions
	{
		public static EntityDeveloper.TargetFramework GetTargetFramework(this Project project)
		{
			EntityDeveloper.TargetFramework targetFramework;
			if (Devart.Common.Vs.ProjectHelper.TryGetTargetFramework(project, out targetFramework))
				return targetFramework;

			try
			{
				Property windowsPhoneProperty = project.Properties.Item("WindowsPhoneProject.IsWindowsPhoneApplication");
				if (windowsPhoneProperty != null)
				{
					// An empty string is skipped before Convert.ToBoolean. Any failure while
					// reading the property is swallowed and falls through to the next check.
					if (!(windowsPhoneProperty.Value is string) || !string.IsNullOrEmpty(windowsPhoneProperty.Value as string))
					{
						if (Convert.ToBoolean(windowsPhoneProperty.Value))
							return EntityDeveloper.TargetFramework.WindowsPhone;
					}
				}
			}
			catch
			{
			}

			try
			{
				Property silverlightProperty = project.Properties.Item("SilverlightProject.IsSilverlightApplication");
				if (silverlightProperty != null)
				{
					if (!(silverlightProperty.Value is string) || !string.IsNullOrEmpty(silverlightProperty.Value as string))
					{
						if (Convert.ToBoolean(silverlightProperty.Value))
							return EntityDeveloper.TargetFramework.Silverlight;
					}
				}
			}
			catch
			{
			}

			if (Devart.Common.Vs.ProjectHelper.IsWindowsStoreProject(project))
				return EntityDeveloper.TargetFramework.WindowsStore;

			// Last resort: the numeric property is converted through Converter and compared
			// against two bounds, highest first; anything below both gives NET_3_5.
			Version frameworkVersion = Converter.GetTargetFramework(Convert.ToInt32(project.Properties.Item("TargetFramework").Value));
			if (frameworkVersion >= new Version(0, 4, 0, 2))
				return EntityDeveloper.TargetFramework.NET_4_5;
			if (frameworkVersion >= new Version(0, 4, 0, 0))
				return EntityDeveloper.TargetFramework.NET_4_0;
			return EntityDeveloper.TargetFramework.NET_3_5;
		}

		public static ProjectItem FindProjectItem(this Project project, string itemName)
		{
			return FindProjectItemRecursive(project.ProjectItems, itemName);
		}

		public static List<ProjectItem> GetModelProjectItems(this Project project)
		{
			// Collects files with these model extensions from the whole project tree.
			string[] extensions = new string[] { ".edml", ".efml", ".lqml", ".hbml", ".daml" };
			return FindProjectItemsByExtensions(project.ProjectItems, extensions);
		}

		public static ProjectItem AddProjectFolder(this Project project, string folderName)
		{
			// Walks a backslash-separated path, reusing each existing folder and creating missing
			// ones, so A\B finds or adds A and then finds or adds B inside it. The innermost
			// folder is returned.
			string[] folderNames = folderName.Split(new char[] { '\\' });
			ProjectItems projectItems = project.ProjectItems;
			ProjectItem folder = null;
			for (int i = 0; i < folderNames.Length; i++)
			{
				folder = FindChildItem(projectItems, folderNames[i]);
				if (folder == null)
					folder = projectItems.AddFolder(folderNames[i], "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}");
				projectItems = folder.ProjectItems;
			}
			return folder;
		}

		public static ProjectItem FindProjectFolder(this Project project, string folderName)
		{
			// Same walk, but nothing is created. Returns null when a segment is missing, and stops
			// early, returning the current folder, when that folder has no child items.
			string[] folderNames = folderName.Split(new char[] { '\\' });
			ProjectItems projectItems = project.ProjectItems;
			ProjectItem folder = null;
			for (int i = 0; i < folderNames.Length; i++)
			{
				folder = FindChildItem(projectItems, folderNames[i]);
				if (folder == null || folder.ProjectItems == null)
					break;
				projectItems = folder.ProjectItems;
			}
			return folder;
		}

		public static ProjectItem FindProjectItem(this ProjectItems projectItems, string itemName)
		{
			return FindProjectItemRecursive(projectItems, itemName);
		}

		private static ProjectItem FindProjectItemRecursive(ProjectItems projectItems, string itemName)
		{
			// The first match in depth-first order wins, so an item is preferred over anything
			// inside it and earlier siblings over later ones.
			foreach (ProjectItem projectItem in projectItems)
			{
				if (string.Compare(projectItem.Name, itemName, StringComparison.InvariantCultureIgnoreCase) == 0)
					return projectItem;

				if (projectItem.ProjectItems != null)
				{
					ProjectItem found = FindProjectItem(projectItem.ProjectItems, itemName);
					if (found != null)
						return found;
				}
			}
			return null;
		}

		private static ProjectItem FindChildItem(ProjectItems projectItems, string itemName)
		{
			// Checks only the direct children, without recursion.
			foreach (ProjectItem projectItem in projectItems)
			{
				if (string.Compare(projectItem.Name, itemName, StringComparison.InvariantCultureIgnoreCase) == 0)
					return projectItem;
			}
			return null;
		}

		public static List<ProjectItem> FindProjectItemsByExtensions(ProjectItems projectItems, string[] extensions)
		{
			List<ProjectItem> result = new List<ProjectItem>();
			// Every item whose name ends with one of the extensions is collected, and its children
			// are searched too, so nested matches follow their parent in the result.
			foreach (ProjectItem projectItem in projectItems)
			{
				if (extensions.Any(extension => projectItem.Name.EndsWith(extension, StringComparison.InvariantCultureIgnoreCase)))
					result.Add(projectItem);

				if (projectItem.ProjectItems != null)
					result.AddRange(FindProjectItemsByExtensions(projectItem.ProjectItems, extensions));
			}
			return result;
		}
	}
}
