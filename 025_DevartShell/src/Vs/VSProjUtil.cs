/*
 * Translates between the extension's project and node objects and Visual Studio hierarchies.
 * Hier2Proj and HierItemId2Node read a custom hierarchy property and cast the result.
 * Node2HierItemId goes the other way by asking each project hierarchy in the solution in turn to
 * resolve the node's COM pointer through ExecCommand. Proj2Hier reuses that lookup on the
 * project's first child node.
 */
using System;

using Types = System.Type;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using System.Runtime.InteropServices;

namespace Devart.Shell.Vs
{
	/// <summary>
	/// Represents VS project's utility methods.
	/// </summary>
	public sealed class VsProjUtil
	{
		private const int ProjectPropertyId = -4011;
		private const int NodePropertyId = -4012;

		/// <summary>
		/// Gets project instance by specified hierarchy. 
		/// </summary>
		/// <param name="hier">Hierarchy to get project from.</param>
		/// <returns>Project instance.</returns>
		public static IProject Hier2Proj(IVsHierarchy hier)
		{
			if (hier == null)
				return null;

			object value;
			hier.GetProperty(Constants.VSITEMID_ROOT, ProjectPropertyId, out value);

			return value as IProject;
		}
		
		public static INode HierItemId2Node(IVsHierarchy hierarchy, uint itemId)
		{
			if (hierarchy == null)
				return null;

			object value;
			hierarchy.GetProperty(itemId, NodePropertyId, out value);

			return value as INode;
		}
		
		/// <summary>
		/// Passes the node's IUnknown pointer as the command id to each UI hierarchy and keeps the
		/// first one that answers with an accepted item id. Returns false, with itemId left at
		/// uint.MaxValue, when none does.
		/// </summary>
		public static bool Node2HierItemId(INode node, out IVsUIHierarchy hierarchy, out uint itemId, System.IServiceProvider sp)
		{
			hierarchy = null;
			itemId = uint.MaxValue;

			if (node == null)
				return false;

			IVsSolution solution = sp.GetService(typeof(SVsSolution)) as IVsSolution;

			IntPtr ptrNode = Marshal.GetIUnknownForObject(node);
			uint cmdId;
			try
			{
				// The int cast throws OverflowException when the pointer does not fit in 32 bits,
				// as can happen in a 64-bit process; the reference taken by GetIUnknownForObject
				// is released before rethrowing.
				cmdId = (uint)(int)ptrNode;
			}
			catch (OverflowException)
			{
				Marshal.Release(ptrNode);
				throw;
			}
			Guid g = Guid.Empty;
			IEnumHierarchies enumHierarchies = null;
			solution.GetProjectEnum((uint)__VSENUMPROJFLAGS.EPF_ALLPROJECTS, ref g, out enumHierarchies);
			uint fetched;
			IVsHierarchy[] hierarchyItem = new IVsHierarchy[1];
			g = Constants.GuidCmdUIProject;
			enumHierarchies.Reset();
			while (ErrorHandler.Succeeded(enumHierarchies.Next((uint)1, hierarchyItem, out fetched)))
			{
				if (fetched != 1)
					break;

				hierarchy = hierarchyItem[0] as IVsUIHierarchy;
				if (hierarchy != null)
				{
					itemId = (uint)hierarchy.ExecCommand(cmdId, ref g, Constants.CmdIdGetItemIdFromNode, 0, IntPtr.Zero, IntPtr.Zero);
					// An id strictly between 0x4000 and 0x80000000, or the root id, ends the
					// search; a returned 0 resets both outputs and moves on to the next project.
					if ((itemId > 0x00004000 && itemId < 0x80000000)
						|| itemId == Constants.VSITEMID_ROOT)
						break;

					hierarchy = null;
					itemId = uint.MaxValue;
				}
			}

			Marshal.Release(ptrNode);
			
			return (itemId != uint.MaxValue);
		}

		/// <summary>
		/// Gets hierarchy instance by specified VS project.
		/// </summary>
		/// <param name="project">Project to get hierarchy from.</param>
		/// <param name="sp">An instance of <see cref="System.IServiceProvider"/>.</param>
		/// <returns></returns>
		public static IVsHierarchy Proj2Hier(IProject project, System.IServiceProvider sp)
		{
			if (project == null)
				return null;

			INode node = ((IHierarchy)project).GetChild(null, 0);
			if (node == null)
				return null;

			uint itemId;
			IVsUIHierarchy hierarchy;
			
			VsProjUtil.Node2HierItemId(node, out hierarchy, out itemId, sp);

			return hierarchy;
		}
	}
}
