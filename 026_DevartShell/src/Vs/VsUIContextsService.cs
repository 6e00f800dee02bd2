/*
 * Provides the shell UI context service for the Visual Studio host. The constructor stores the
 * service provider and registers a fixed set of named VS context GUIDs. CreateContext makes each
 * context a VsUIContext bound to the IDE's selection monitor. SetUIContextActive raises an
 * internal UIContextChanging event with the looked-up context before the base class applies the
 * change, and Initialize takes the bar manager from the shell globals.
 */
using System;
using DevExpress.XtraBars;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using IServiceProvider = System.IServiceProvider;

namespace Devart.Shell.Vs
{
	internal class VsUIContextsService : UIContextsService
	{
		/// <summary>
		/// Kept for CreateContext, which passes it to each new VsUIContext.
		/// </summary>
		private IVsServiceProvider serviceProvider;
		public VsUIContextsService(IVsServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
				throw new ArgumentNullException("serviceProvider");
			this.serviceProvider = serviceProvider;
			// The field is assigned before registration because CreateContext reads it; a context
			// created with a null provider would fail inside the VsUIContext constructor.
			RegisterVsNativeUIContexts();
		}

		private void RegisterVsNativeUIContexts()
		{
			// defined in SDK
			RegisterUIContext("NotViewSourceMode", new Guid(1903478432, 47421, 4561, 159, 244, 0, 160, 201, 17, 0, 79));
			RegisterUIContext("ClassViewSelectionNamespace", new Guid(1217410659, 41317, 20043, 134, 125, 144, 98, 43, 30, 110, 156));
			RegisterUIContext("ClassViewMultiSelectionNamespaces", new Guid(17802553, 54884, 17858, 189, 40, 124, 54, 242, 170, 168, 22));
			RegisterUIContext("ClassViewSelectionClass", new Guid(3321242776, 20206, 16955, 177, 46, 234, 111, 179, 33, 114, 21));
			RegisterUIContext("ClassViewMultiSelectionClasses", new Guid(1987770645, 29314, 18906, 128, 110, 154, 201, 97, 78, 120, 252));
			RegisterUIContext("ClassViewSelectionMember", new Guid(2942132439, 40812, 18468, 152, 230, 7, 78, 37, 135, 144, 248));
			RegisterUIContext("ClassViewMultiSelectionMembers", new Guid(3295483649, 30243, 19378, 167, 226, 251, 5, 157, 43, 51, 233));
			RegisterUIContext("ClassViewMultiSelectionMixed", new Guid(1591798059, 5053, 18715, 149, 24, 64, 178, 147, 111, 94, 33));
			RegisterUIContext("ClassViewSelectionPhysicalContainer", new Guid(1468100713, 12727, 19770, 139, 44, 129, 149, 235, 125, 33, 111));
			RegisterUIContext("ClassViewMultiSelectionPhysicalContainers", new Guid(3582223370, 14476, 20070, 187, 129, 128, 150, 150, 32, 212, 4));
			RegisterUIContext("ClassViewSelectionHierarchy", new Guid(4053374973, 35950, 18802, 136, 188, 6, 49, 129, 212, 232, 140));
			RegisterUIContext("ClassViewSelectionMemberHierarchy", new Guid(760229289, 25244, 17043, 139, 20, 19, 18, 244, 235, 216, 154));
			RegisterUIContext("ClassViewSelectionSupportsClassDesigner", new Guid(3308947062, 6799, 18035, 145, 71, 9, 163, 231, 213, 108, 218));

			//Preset VS environment states
			RegisterUIContext("DExploreApplicationObject", new Guid(1671393887, 6957, 18481, 169, 253, 135, 72, 71, 104, 32, 16));
			RegisterUIContext("VSDesignerPackage", new Guid(2374314451, 25181, 17558, 131, 84, 61, 173, 99, 14, 204, 27));
			RegisterUIContext("ServerExpIcon", new Guid(1678733919, 6957, 18481, 169, 253, 135, 72, 71, 104, 32, 16));
			RegisterUIContext("TeamProjectCmdUIContext", new Guid(130715288, 65300, 20062, 156, 77, 149, 156, 8, 27, 94, 71));
			RegisterUIContext("TeamExplorerSharedCmdSet", new Guid(1062878722, 44898, 19475, 141, 138, 165, 104, 236, 174, 35, 139));
			RegisterUIContext("RefactorIcon", new Guid(1568571239, 42559, 18158, 132, 241, 153, 11, 44, 171, 35, 243));
			RegisterUIContext("SE_MenuGroup", new Guid(1959924496, 10990, 4561, 139, 251, 0, 160, 201, 15, 38, 247));
			RegisterUIContext("SE_CommandID", new Guid(1959924497, 10990, 4561, 139, 251, 0, 160, 201, 15, 38, 247));
			RegisterUIContext("AppidSupportsConnectToServer", new Guid(2616656744, 62967, 19935, 140, 210, 251, 39, 251, 224, 189, 156));

			//Defined in EnvDTE.VsDebugUIContextGuids
			RegisterUIContext("SolutionBuilding", new Guid(2918993504, 919, 4561, 159, 78, 0, 160, 201, 17, 0, 79));
			RegisterUIContext("Debugging", new Guid(2918993505, 919, 4561, 159, 78, 0, 160, 201, 17, 0, 79));
			RegisterUIContext("FullScreenMode", new Guid(2918993506, 919, 4561, 159, 78, 0, 160, 201, 17, 0, 79));
			RegisterUIContext("DesignMode", new Guid(2918993507, 919, 4561, 159, 78, 0, 160, 201, 17, 0, 79));
			RegisterUIContext("NoSolution", new Guid(2918993508, 919, 4561, 159, 78, 0, 160, 201, 17, 0, 79));
			RegisterUIContext("SolutionExists", new Guid(4048776952, 37612, 17468, 158, 215, 253, 173, 241, 80, 218, 130));
			RegisterUIContext("EmptySolution", new Guid(2918993509, 919, 4561, 159, 78, 0, 160, 201, 17, 0, 79));
			RegisterUIContext("SolutionHasSingleProject", new Guid(2918993510, 919, 4561, 159, 78, 0, 160, 201, 17, 0, 79));
			RegisterUIContext("SolutionHasMultipleProjects", new Guid(2473152416, 919, 4561, 159, 78, 0, 160, 201, 17, 0, 79));
			RegisterUIContext("CodeWindow", new Guid(2414010141, 57562, 20158, 157, 92, 65, 93, 64, 228, 135, 181));
			RegisterUIContext("NotBuildingAndNotDebugging", new Guid(1223314048, 61774, 16647, 136, 250, 141, 0, 22, 243, 11, 156));
			RegisterUIContext("SolutionExistsAndNotBuildingAndNotDebugging", new Guid(3504660204, 6995, 19674, 133, 89, 212, 84, 88, 58, 210, 59));

		}

		internal override IUIContext CreateContext(UIContextCollection collection, string name, Guid id)
		{
			// Every context created here is a VsUIContext, so its active state is set and read
			// through the IDE's selection monitor.
			return new VsUIContext(id, name, collection, serviceProvider);
		}

		public override void SetUIContextActive(string contextName, bool active)
		{
			// The event fires only when it has subscribers, the name is not null and the name
			// resolves to a registered context. Because it fires before the base change, handlers
			// get the requested value while the context still holds its old state.
			if (UIContextChanging != null && contextName != null)
			{
				IUIContext context = uicontexts[contextName];
				if (context != null)
					UIContextChanging(context, active);
			}

			// The base call runs in every case, including null and unknown names.
			base.SetUIContextActive(contextName, active);
		}

		/// <summary>
		/// Internal, so only code in this assembly can subscribe.
		/// </summary>
		internal event UIContextChangedHandler UIContextChanging;

		protected override void Initialize()
		{
			base.Initialize();
			// Taken from the shell globals after base initialization; a null entry leaves
			// barManager null, and a value of another type makes the cast throw
			// InvalidCastException.
			barManager = (BarManager)ServiceManager.Globals["BarManager"];
		}
	}
}
