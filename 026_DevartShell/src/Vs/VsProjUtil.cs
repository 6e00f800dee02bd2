/*
 * Converts between the shell's IProject and INode objects and Visual Studio hierarchy and item id
 * pairs. The forward direction reads two custom hierarchy properties. The reverse direction,
 * Node2HierItemId, walks every project in the solution and asks each one to turn the node's COM
 * pointer into an item id. Proj2Hier builds on that reverse lookup by resolving the project's root
 * node.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs { 
	
	public sealed class VsProjUtil {
		
		/// <summary>
		/// These are custom property ids. The project object is read from the root item, and a node
		/// object is read from any item id.
		/// </summary>
		private const int ProjectObjectPropId = -4011;
		private const int NodeObjectPropId = -4012;
		
		public static IProject Hier2Proj(IVsHierarchy hier) 
		{				
			if (hier == null)
				return null;
			
			object extProject;
            // The HRESULT is not checked, so a failed call or a value that is not an IProject ends
            // up as null through the 'as' cast.
            int hr = hier.GetProperty((uint)VSConstants.VSITEMID.Root, ProjectObjectPropId, out extProject);
			return extProject as IProject;
		}

		public static INode HierItemId2Node(IVsHierarchy hierarchy, uint itemId) 
		{				
			if (hierarchy == null)
				return null;
			
			object extObject;
            int hr = hierarchy.GetProperty(itemId, NodeObjectPropId, out extObject);
			return extObject as INode;
		}

		public static bool Node2HierItemId(INode node, out IVsUIHierarchy hierarchy, out uint itemId, System.IServiceProvider sp) 
		{
			hierarchy = null;
			itemId = (uint)VSConstants.VSITEMID.Nil;
			if (node == null)
				return false;

			IVsSolution solution = sp.GetService(typeof(SVsSolution)) as IVsSolution;
			// The pointer is AddRef'd here and held for the whole enumeration, and the finally
			// block releases it once however the loop ends.
			IntPtr pNode = Marshal.GetIUnknownForObject(node);

			try
			{
			Guid guidProject = Guid.Empty;
			IEnumHierarchies enumHier;
			solution.GetProjectEnum(
					(uint)__VSENUMPROJFLAGS.EPF_ALLPROJECTS,
					ref guidProject, out enumHier);

			uint fetched;
			IVsHierarchy[] hierarchies = new IVsHierarchy[1];
			guidProject = Constants.GuidCmdUIProject;
			enumHier.Reset();
			while(enumHier.Next(1, hierarchies, out fetched) == VSConstants.S_OK && fetched == 1)
			{	
				hierarchy = hierarchies[0] as IVsUIHierarchy;
				if (hierarchy == null)
					continue;
				
				// The node's IUnknown pointer is passed in as the command group argument, cut
				// down to its low 32 bits as VsHierarchyNode.AllocateItemId does. The item id
				// comes back in the HRESULT.
				itemId = (uint)hierarchy.ExecCommand(unchecked((uint)pNode.ToInt64()), ref guidProject, Constants.CmdIdGetItemIdFromNode, 0, IntPtr.Zero, IntPtr.Zero);
				// Only item ids above 0x4000 and below 0x80000000, or Root, count as a match. An
				// error HRESULT such as 0x80004005 has the high bit set and fails this test, so
				// the pair is reset and the next hierarchy is tried.
				if ((itemId > 0x4000 && itemId < 0x80000000) || itemId == (uint)VSConstants.VSITEMID.Root)
					break;
				
				hierarchy = null;
				itemId = (uint)VSConstants.VSITEMID.Nil;
			}
			}
			finally
			{
				Marshal.Release(pNode);
			}
			// The result is true only if some hierarchy answered with an accepted id. Otherwise
			// hierarchy is null and itemId is Nil.
			return (itemId != (uint)VSConstants.VSITEMID.Nil);
		}
		
		public static IVsHierarchy Proj2Hier(IProject project, System.IServiceProvider sp)		
		{					
			if (project == null)
				return null;

			// The root node is taken as the first child under a null parent.
			INode root = (project as IHierarchy).GetChild(null, 0);
			if (root == null)
				return null;
								
			IVsUIHierarchy hier;
			uint itemId;
			// The bool result is dropped. If no hierarchy claims the root, hier stays null and the
			// caller sees null.
			Node2HierItemId(root, out hier, out itemId, sp);
			return hier;
		}
	}
}
