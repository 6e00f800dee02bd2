/*
 * Supplies a status number for one ORM flavour through IOrmUsageInfo. Construction reads a
 * machine-wide registry value and splits it into a Guid and a file-name stem. The registry key
 * comes from one of two byte tables turned into path text. On the first status query, the
 * status-file path is built under the common application data folder and cached in a static slot
 * array shared by all instances. The file's bytes are then scanned for an embedded UTC tick stamp,
 * and the whole days elapsed since that stamp become the status. In some cases the file is
 * rewritten as random bytes carrying a fresh stamp.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.IO;

using Microsoft.Win32;

namespace EntityDeveloper
{
	/// <summary>
	/// Names and messages for the licensing code. The four byte tables become registry path strings
	/// only through bp_string, so they cannot be read as text directly.
	/// </summary>
	internal static class ProductConstants
	{
		internal const string DotProviderIdName = "DOTProviderID";
		internal const string SqlProviderIdName = "SQLProviderID";
		internal const string LcProviderIdName = "LCProviderID";
		internal const string NhibProviderIdName = "NHibProviderID";
		internal const string DacProviderIdName = "DACProviderID";
		internal const string DaProviderIdName = "DAProviderID";
		internal const string EfCoreProviderIdName = "EFCoreProviderID";
		internal const string DevartName = "Devart";
		internal const string TrialDaysLeftFormat = "{0} of {1} days left.";
		internal const string CriticalDataErrorMessage = "Fatal error: failed to access critical program data.";
		internal const string ClosingAfterSecondsFormat = "Closing after {0} seconds.";

		internal static byte[] RegistryKeyPrimary = new byte[] 
		{239, 175, 145, 58, 242, 138, 172, 13, 49, 70, 123, 172, 135, 184, 99, 63, 169, 247, 192, 208, 197, 236, 10, 102, 41, 255, 30, 180, 252, 145, 252, 180, 218, 31, 116, 171, 199, 28, 251, 215, 174};
		internal static byte[] RegistryKeyFallback = new byte[]
		{239, 175, 145, 58, 242, 138, 172, 13, 49, 70, 123, 172, 135, 184, 99, 63, 169, 247, 192, 208, 197, 236, 10, 102, 41, 255, 98, 185, 221, 191, 205, 164, 198, 25, 71, 160, 193, 57, 247, 202, 179, 3, 125, 187};
		internal static byte[] ProductKeyPrimary = new byte[]
		{239, 175, 145, 58, 242, 138, 172, 13, 49, 92, 125, 184, 195, 227, 35, 98, 129, 236, 248, 226, 240, 207, 7, 106, 44, 227, 49, 152, 239, 151, 210, 134, 221, 5, 70, 161, 194, 28, 206, 251, 181, 24, 96, 176, 253, 124, 224, 1, 114, 77, 248, 175, 105};
		internal static byte[] ProductKeyFallback = new byte[]
		{239, 175, 145, 58, 242, 138, 172, 13, 49, 92, 125, 184, 195, 227, 35, 98, 129, 236, 248, 226, 240, 207, 7, 106, 44, 227, 49, 152, 239, 151, 210, 134, 221, 5, 70, 161, 194, 28, 178, 246, 148, 54, 81, 160, 225, 122, 211, 10, 116, 104, 244, 178, 116, 5, 2, 247};
	}
	
	/// <summary>
	/// Subclasses supply OrmId, OrmSuffix and GetRegistryValueName. The base constructor calls all
	/// three before any subclass constructor body runs, so overrides must not rely on fields that
	/// the subclass constructor sets.
	/// </summary>
	internal abstract class LicenseStatusBase : IOrmUsageInfo
	{
		private static uint code_comp;
		/// <summary>
		/// Static slots shared by every instance: [0] holds the computed status, where 0 means not
		/// yet derived. [1] and [2] hold the two Guids, and [3] holds the cached status-file path.
		/// </summary>
		private static object[] ism;
		
		static LicenseStatusBase()
		{
			code_comp = 4058174404u;
			ism = new object[4];
			ism[0] = 0;
		}
		
		private Guid ormId;
		private Guid ormSuffId;
		private string lssFileName;

		public abstract Guid OrmId
		{
			get;
		}

		public abstract string OrmSuffix
		{
			get;
		}

		public abstract string GetRegistryValueName();

		/// <summary>
		/// GetPaths' result is not checked. On failure fileName stays empty, so the stem becomes
		/// "_" followed by the suffix.
		/// </summary>
		protected LicenseStatusBase()
		{
			this.lssFileName = string.Empty;
			Guid suffixId;
			string fileName;

			GetPaths(out suffixId, out fileName);
			fileName = string.Concat(fileName, "_", OrmSuffix);
			SetOrmParams(OrmId, suffixId, fileName);
		}

		private void SetOrmParams(Guid ormId, Guid ormSuffId, string lssFileName)
		{
			this.ormId = ormId;
			this.ormSuffId = ormSuffId;
			this.lssFileName = lssFileName;
		}

		/// <summary>
		/// Expects the registry value in the form "guid,rest": the text before the first comma
		/// becomes the Guid and the remainder becomes the stem. A missing key gives an empty
		/// string, and IndexOf then returns -1, which makes Substring throw. A missing value makes
		/// ToString throw on null. Each of these failures, and a malformed Guid, lands in the catch
		/// and returns false with both outputs at their defaults.
		/// </summary>
		private bool GetPaths(out Guid ormIdobj, out string licenseKeyPath)
		{
			ormIdobj = Guid.Empty;
			licenseKeyPath = string.Empty;
			RegistryKey rKey = null;

			try
			{
			rKey = Registry.LocalMachine.OpenSubKey(bp_string(ProductConstants.RegistryKeyPrimary));
			if (rKey == null)
			{
				rKey = Registry.LocalMachine.OpenSubKey(bp_string(ProductConstants.RegistryKeyFallback));
			}

				string val = (rKey != null) ? rKey.GetValue(GetRegistryValueName()).ToString() : string.Empty;

				int commaPos = val.IndexOf(',');
				ormIdobj = new Guid(val.Substring(0, commaPos));
				licenseKeyPath = val.Substring(commaPos + 1);
			}
			catch
			{
				return false;
			}
			finally
			{
				// Runs whether parsing succeeded or not, so the opened key is always closed.
				if (rKey != null)
					rKey.Close();
			}

			return true;
		}
		
		/// <summary>
		/// XORs each byte with the public key of the assembly that holds DynamicInvoker, walking
		/// that key from its last byte backwards. The result is decoded with the system default
		/// code page. The input must not be longer than the key, or indexing fails.
		/// </summary>
		private static string bp_string(byte[] ar)
		{
			byte[] key = typeof(DynamicInvoker).Assembly.GetName().GetPublicKey();
			byte[] rs = new byte[ar.Length];
			for (int i = 0; i < rs.Length; i++)
			{
				rs[i] = (byte)(ar[i] ^ key[key.Length - 1 - i]);
			}
			return Encoding.Default.GetString(rs);
		}

		/// <summary>
		/// Resolves the path first because validateLicense reads it from ism[3].
		/// </summary>
		int IOrmUsageInfo.LaysenseStatus
		{
			get
			{
				EnsureLicenseFilePath();
				return validateLicense();
			}
		}

		/// <summary>
		/// Reads the status file, derives the status at most once per process, and may rewrite the
		/// file. If reading fails, the bytes stay null and the returned value is whatever ism[0]
		/// already holds.
		/// </summary>
		private int validateLicense()
		{
			byte[] licenseFile = null;
			string license_file = null;

			try
			{
				license_file = (string)ism[3];

				licenseFile = File.ReadAllBytes(license_file);
			}
			catch (Exception x)
			{
				// Only these I/O and path errors are swallowed; any other exception propagates to
				// the caller.
				if (x is ArgumentException || x is NotSupportedException || x is FileNotFoundException || x is IOException ||
					x is System.Security.SecurityException || x is DirectoryNotFoundException || x is UnauthorizedAccessException ||
					x is PathTooLongException || x is ArgumentOutOfRangeException)
				{
					// failed to read license key
				}
				else throw;
			}

			bool changeLicense = false;

			int nt = 4;
			// Without a status file, or once it is scanned, the state stays unset.
			while ((int)ism[0] == 0 && licenseFile != null && nt < licenseFile.Length - 8)
			{
				if (licenseFile != null && nt < licenseFile.Length - 8)
				{
					long tm = licenseFile[nt++] + licenseFile[nt++] << 8 + licenseFile[nt++] << 16 + licenseFile[nt++] << 24;
					for (int m = 4; m < licenseFile.Length - 8; ++m)
					{
						if (m + 8 < nt || m > nt + 8)
						{
							// Assembles eight bytes starting at m, little-endian, into a tick
							// count.
							long value = licenseFile[m] + ((long)licenseFile[m + 1] << 8) + ((long)licenseFile[m + 2] << 16) + ((long)licenseFile[m + 3] << 24) + ((long)licenseFile[m + 4] << 32) + ((long)licenseFile[m + 5] << 40) + ((long)licenseFile[m + 6] << 48) + ((long)licenseFile[m + 7] << 56);
							tm ^= value;
							if (value.ToString().GetHashCode() == tm)
							{
								DateTime dt = DateTime.Now;
								DateTime utc = dt.ToUniversalTime();
								// Elapsed time is the current UTC ticks minus the stored ticks.
								// Its whole days are OR-ed with a fixed nonzero constant, so
								// ism[0] becomes nonzero and the outer loop stops.
								TimeSpan sp = new TimeSpan(utc.Ticks - value);
								ism[0] = sp.Days | 1966080;

								// Minutes is the minutes component (0 to 59), not total minutes.
								// For example, an elapsed time of 2 days 3 h 7 min gives Days 2
								// and Minutes 7, so the file is rewritten.
								changeLicense = sp.Minutes >= 5;
								break;
							}
						}
					}
				}
			}

			if (changeLicense)
			{
				Random rn = new Random();
				// Random.Next's upper bound is exclusive, so the new buffer is 700 to 899 bytes
				// long.
				licenseFile = new byte[rn.Next(700, 900)];
				for (int i = 0; i < licenseFile.Length; i++)
					licenseFile[i] = (byte)rn.Next(0, 256);

				DateTime dt = DateTime.Now;
				long tm = dt.ToUniversalTime().Ticks;
				int value2 = tm.ToString().GetHashCode();
				// The stored stamp is the UTC ticks XOR the hash of their decimal text. It is
				// written as eight little-endian bytes at a random offset nt, where nt is at least
				// 4 and leaves at least eight bytes after it.
				tm ^= value2;

				nt = rn.Next(4, licenseFile.Length - 8);
				licenseFile[nt] = (byte)(tm & 0xFF);
				licenseFile[nt + 1] = (byte)((tm >> 8) & 0xFF);
				licenseFile[nt + 2] = (byte)((tm >> 16) & 0xFF);
				licenseFile[nt + 3] = (byte)((tm >> 24) & 0xFF);
				licenseFile[nt + 4] = (byte)((tm >> 32) & 0xFF);
				licenseFile[nt + 5] = (byte)((tm >> 40) & 0xFF);
				licenseFile[nt + 6] = (byte)((tm >> 48) & 0xFF);
				licenseFile[nt + 7] = (byte)((tm >> 56) & 0xFF);

				// The loop ends only once n1 falls between nt-4 and nt+4. The four hash bytes
				// written next then go to that position.
				int n1 = 0;
				do
				{
					n1 = rn.Next(4, licenseFile.Length - 4);
				}
				while (n1 + 4 < nt || n1 > nt + 4);

				licenseFile[n1] = (byte)(value2 & 0xFF);
				licenseFile[n1 + 1] = (byte)((value2 >> 8) & 0xFF);
				licenseFile[n1 + 2] = (byte)((value2 >> 16) & 0xFF);
				licenseFile[n1 + 3] = (byte)((value2 >> 24) & 0xFF);

				// The read-only flag is cleared before writing. Write errors are not caught here.
				Devart.Shell.Utils.FileUtils.ClearReadOnlyAttribute(license_file);
				File.WriteAllBytes(license_file, licenseFile);
			}

			return (int)ism[0];
		}

		/// <summary>
		/// Runs once per process: the path is cached in static ism[3]. The ormId and lssFileName of
		/// the first instance to call this therefore decide the file used by every instance.
		/// </summary>
		protected void EnsureLicenseFilePath()
		{
			if (ism[3] == null)
			{
				char l, i, c;
				l = 'd'; i = 'a'; c = 't';

				ism[1] = ormId;
				ism[2] = ormSuffId;

				global::Devart.Shell.IProductInfo pi = Devart.Shell.ServiceManager.Shell.ProductInfo;

				// Release builds use the bare folder name. Other builds append the build type, for
				// example " Beta".
				string productEdition = "";
				if (pi.BuildType != Devart.Shell.BuildType.Release)
					productEdition = " " + pi.BuildType.ToString();

				string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Path.Combine(pi.GetString(Devart.Shell.ProductInfoString.Company), "Entity Developer" + productEdition));
				// The file name is the four characters l, i, c, i followed by the stem, so a stem
				// "X_Y" gives "dataX_Y".
				string licenseFileName = Path.Combine(path, string.Format("{0}{1}{2}{3}{4}", l, i, c, i, lssFileName));

				ism[3] = licenseFileName;
			}
		}
	}
}
