/*
 * Exposes an object's public properties to LINQPad without association, table-mapped or generic
 * enumerable properties, and loads Devart and EntityDeveloper assemblies from disk when the
 * runtime cannot find them. The resolver's static constructor reads the install directory from the
 * registry and throws ApplicationException if it is absent, so the first use of AssemblyResolver
 * fails on a machine where the product is not registered. Subcribe and Unsubscribe share one
 * handler field, so repeated calls attach or detach the handler at most once.
 */
extern alias ORM;
using ORM::Devart.Data.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using LINQPad.Extensibility.DataContext;
using System.Reflection;
using LINQPad;
using Devart.Data.Linq.Designer;
using System.Data.Common;

namespace EntityDeveloper.LinqPad.Driver
{
	internal class ObjectMemberProvider : LINQPad.ICustomMemberProvider
	{
		private object _obj;
		/// <summary>
		/// Filtered once in the constructor; GetNames, GetTypes and GetValues all project from this
		/// array in the same order, so their sequences line up index by index.
		/// </summary>
		private PropertyInfo[] _props;

		public ObjectMemberProvider (object obj)
		{
			_obj = obj;
			Type t = obj.GetType ();
			_props = t.GetProperties ()
              .Where (p =>
             {
                 // Exclude Data Context and Entity object navigation properties
                 if (IsRelationProperty (p))
                     return false;
                 return true;
             })
              .ToArray ();
		}

		public IEnumerable<string> GetNames ()
		{
			return _props.Select (p => p.Name);
		}

		public IEnumerable<Type> GetTypes ()
		{
			return _props.Select (p => p.PropertyType);
		}

		public IEnumerable<object> GetValues ()
		{
			// Select is deferred, so a getter that throws does so when LINQPad enumerates the
			// values, not in the constructor.
			return _props.Select (p => p.GetValue (_obj, null));
		}

		public static bool IsRelationProperty (PropertyInfo prop)
		{
			if (prop.GetCustomAttributes (false).Any (p =>
			{
				return p is Devart.Data.Linq.Mapping.AssociationAttribute || p is Devart.Data.Linq.Mapping.TableAttribute;
			}))
				return true;
			Type type = prop.PropertyType;
			// Any generic type implementing IEnumerable<T> counts: a List<int> property is
			// dropped, while string and arrays are kept because they are not generic types.
			if (type.IsGenericType && type.GetInterface ("System.Collections.Generic.IEnumerable`1") != null)
				return true;
			return false;
		}
	}



	internal static class AssemblyResolver
	{
		static string EDInstallDirectory = "";

		static ResolveEventHandler handler = null;

		static AssemblyResolver ()
		{
			EDInstallDirectory = GetEDInstallDirectory ();

		}


		//Try to resolve all Devart assemblies for EntityDeveloper
		public static void Subcribe ()
		{
			if (null == handler) {
				handler = new ResolveEventHandler (CurrentDomain_AssemblyResolve);
				AppDomain.CurrentDomain.AssemblyResolve += handler;
			}


		}

		public static void Unsubscribe ()
		{
			if (null != handler) {
				AppDomain.CurrentDomain.AssemblyResolve -= handler;
				handler = null;
			}
		}

		public static string GetCommonDirectory ()
		{
			return Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.CommonProgramFiles), @"Devart\EntityDeveloper");
		}

		public static string GetEDInstallDirectory ()
		{
			Microsoft.Win32.RegistryKey key = null;
			try {
				key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey (ProductInfo.InstalledProductsNet2RegKey + "EntityDeveloper", false);
			}

			catch { }
			if (key == null)
				throw new System.ApplicationException (DriverSetup.DriverNotInstalledMessage);

			string EDInstallDirectory = key.GetValue ("InstallDir") as string;

			if (string.IsNullOrEmpty (EDInstallDirectory))
				throw new System.ApplicationException (DriverSetup.DriverNotInstalledMessage);
			return EDInstallDirectory;
		}

		public static Assembly CurrentDomain_AssemblyResolve (object sender, ResolveEventArgs args)
		{

			string extension = null;
			// A name starting with "EntityDeveloper." is matched first and gets .dll; a bare
			// "EntityDeveloper" name gets .exe; every other name returns null so the runtime's
			// normal failure applies.
			if (args.Name.StartsWith ("Devart.") || args.Name.StartsWith ("EntityDeveloper.")) {
				extension = ".dll";
			} else if (args.Name.StartsWith ("EntityDeveloper")) {
				extension = ".exe";
			} else {
				return null;
			}
			AssemblyName an = new AssemblyName (args.Name);
			string localName = an.Name;

			string assemblyFileName;
			try {
				string CommonDirectory = GetCommonDirectory ();
				string filePath = null;
				// The main executable comes from the registry install directory with no existence
				// check, while other assemblies are probed in Common Files, the NET4 subfolder
				// first.
				if (localName == "EntityDeveloper") {
					filePath = Path.Combine (EDInstallDirectory, "EntityDeveloper.exe");
				} else {
					assemblyFileName = localName + extension;
					
					string[] paths = new string[]
					{
						Path.Combine(CommonDirectory , "NET4"),
 						CommonDirectory
					};

					bool found = false;
					foreach (string path in paths)
					{
						filePath = Path.Combine(path, assemblyFileName);
						if (File.Exists(filePath))
						{
							found = true;
							break;
						} 
					}

					// A file missing from both folders yields null rather than the not-installed
					// error.
					if (!found)
						return null;
					
				}
					

				return Assembly.LoadFrom (filePath);
			} catch {

			}
			// Reached only when building a path or Assembly.LoadFrom throws; the original error is
			// replaced by the not-installed message.
			throw new ApplicationException (DriverSetup.DriverNotInstalledMessage);
		}
	}

}
