/*
 * Starts the Entity Developer shell for the driver and puts the product name in the message
 * service's caption through reflection. GetReferencedAssemblies builds the list of framework
 * assembly names plus the file paths of the Devart LINQ assembly and, if the provider's vendor
 * names one, its LinqConnect class assembly. The DriverData helpers read and write child elements
 * of the connection's XML, treating missing or empty values as "" or a default.
 */
extern alias ORM;
using ORM::Devart.Data.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using LINQPad.Extensibility.DataContext;
using System.Reflection;
using System.Xml.Linq;
using EntityDeveloper.Common;
using Devart.Shell;
using Devart.Shell.Studio;

namespace EntityDeveloper.LinqPad.Driver
{
	internal class DriverSetup
	{
		public const string ProductName = "Devart LinqConnect";
		public const string VendorName = "Devart";
		public const string DriverNotInstalledMessage = "Devart LinqConnect driver is not installed or is installed incorrectly.";

		public static void Initialize ()
		{
			EdAppShell appShell = new EdAppShell (new Devart.Shell.Studio.StudioInitParameters (EdProductInfo.Instance));
			appShell.InitializeCoreSettings ();
			StartupInfo.SetStartupInfo (false);
			//Use connect driver name in caption
			System.Reflection.FieldInfo fieldInfo = ServiceManager.Messages.GetType().GetField("defaultCaption", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			if (fieldInfo != null)
			{
				fieldInfo.SetValue(ServiceManager.Messages, ProductName);
			}
		}

		public static List<string> GetReferencedAssemblies (IConnectionInfo ConnectionInfo)
		{
			List<string> nameSpaceList = new List<string> ();
			nameSpaceList.Add ("mscorlib.dll");
			nameSpaceList.Add ("System.dll");
			nameSpaceList.Add ("System.Core.dll");
			nameSpaceList.Add ("System.Data.dll");
			nameSpaceList.Add ("System.Runtime.Serialization.dll");
			nameSpaceList.Add ("System.Xml.dll");
			nameSpaceList.Add ("System.Data.Linq.dll");
			nameSpaceList.Add ("System.Xml.Linq.dll");

			// Resolves by simple name only; a null result is turned into a load error naming the
			// assembly.
			Assembly assLinqConnect = Assembly.LoadWithPartialName ("Devart.Data.Linq");
			if (assLinqConnect == null)
			{
				throw new EDApplicationException (string.Format ("Could not load file or assembly '{0}' or one of its dependencies. The system cannot find the file specified.", "Devart.Data.Linq"));
			}

			nameSpaceList.Add (assLinqConnect.Location);


			// The vendor is chosen from the connection's provider; when its
			// LinqConnectClassAssembly is empty the list ends with the Devart.Data.Linq path.
			var vendor = ProvidersManager.GetVendor (ConnectionInfo.DatabaseInfo.Provider, "");

			if (!string.IsNullOrEmpty(vendor.LinqConnectClassAssembly))
			{
				assLinqConnect = Assembly.LoadWithPartialName (vendor.LinqConnectClassAssembly);
				if (assLinqConnect == null)
				{
					throw new EDApplicationException (string.Format ("Could not load file or assembly '{0}' or one of its dependencies. The system cannot find the file specified.", vendor.LinqConnectClassAssembly));
				}

				// Loads the same partial name a second time just to read its Location.
				nameSpaceList.Add (Assembly.LoadWithPartialName (vendor.LinqConnectClassAssembly).Location);
			}

			return nameSpaceList;
		}

		

		public static void SetDriverDataValue (IConnectionInfo ConnectionInfo, string attrubuteName, string attrubuteValue)
		{
			// Adds the element when absent, otherwise overwrites its value, so each name appears
			// at most once through this method.
			if (ConnectionInfo.DriverData.Element (attrubuteName) == null)
				ConnectionInfo.DriverData.Add (new XElement (attrubuteName, attrubuteValue));
			else
				ConnectionInfo.DriverData.SetElementValue (attrubuteName, attrubuteValue);
		}

		public static string GetDriverDataValue (IConnectionInfo ConnectionInfo, string attributeName)
		{
			// The string cast of a missing element gives null, which becomes "", so callers never
			// receive null.
			return (string) ConnectionInfo.DriverData.Element (attributeName) ?? "";
		}

		public static string GetDriverDataValueOrDefault (IConnectionInfo ConnectionInfo, string attributeName, string DefaultValue)
		{
			string res = GetDriverDataValue (ConnectionInfo, attributeName);
			// An element that exists but is empty counts as missing, e.g. <Server></Server>
			// returns DefaultValue.
			if (string.IsNullOrEmpty (res))
				return DefaultValue;
			else
				return res;
		}

	}
}
