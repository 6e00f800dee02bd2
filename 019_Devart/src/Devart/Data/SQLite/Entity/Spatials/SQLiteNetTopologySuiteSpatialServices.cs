/*
 * Spatial services for SQLite, created as one process-wide instance in the static constructor.
 * When the instance is created on Windows, the code looks for runtimes/win-x86/native or
 * runtimes/win-x64/native under the current directory. If mod_spatialite.dll is there, that folder
 * is put at the front of PATH so the native library can be found.
 */
namespace Devart.Data.SQLite.Entity.Spatials
{
	using Devart.Common.Entity;
	using System;
	using System.IO;
	using System.Runtime.InteropServices;

	public class SQLiteNetTopologySuiteSpatialServices : EntityNetTopologySuiteSpatialServices
	{
		private static SQLiteNetTopologySuiteSpatialServices instance;

		private SQLiteNetTopologySuiteSpatialServices()
		{
		}

		static SQLiteNetTopologySuiteSpatialServices()
		{
			Instance = new SQLiteNetTopologySuiteSpatialServices();
			// This runs once, when the type is first used, so the PATH change happens at most once
			// per process.
			Instance.AddNativeLibraryFolderToPath();
		}

		public static SQLiteNetTopologySuiteSpatialServices Instance
		{
			get => instance;
			private set => instance = value;
		}

		protected internal override bool SupportsNativeExtendedValue => true;

		private void AddNativeLibraryFolderToPath()
		{
			try
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				{
					// The search starts from the current working directory, which can differ from
					// the application's base directory.
					string runtimesFolder = Path.Combine(Directory.GetCurrentDirectory(), "runtimes");

					if (Directory.Exists(runtimesFolder))
					{
						// IntPtr.Size is 4 only in a 32-bit process, which selects win-x86;
						// otherwise win-x64 is used.
						string platformFolder = IntPtr.Size == 4 ? "win-x86" : "win-x64";
						string nativeFolder = Path.Combine(runtimesFolder, platformFolder, "native");

						if (Directory.Exists(nativeFolder) && File.Exists(Path.Combine(nativeFolder, "mod_spatialite.dll")))
						{
							string path = Environment.GetEnvironmentVariable("PATH");
							// Putting the folder first makes it searched before earlier PATH
							// entries; the change affects only the current process environment.
							Environment.SetEnvironmentVariable("PATH", nativeFolder + Path.PathSeparator.ToString() + path);
						}
					}
				}
			}
			catch
			{
			}
		}
	}
}
