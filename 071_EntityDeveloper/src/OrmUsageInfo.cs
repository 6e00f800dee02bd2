/*
 * Works out a per-ORM usage status. Each subclass supplies an ORM id, a suffix and a registry
 * value name, and the constructor reads an order id and a file name from the registry. The first
 * read of LaysenseStatus fills a static array shared by all subclasses with those ids and a data
 * file path. The code then reads that file, takes the status from it, caches it in the array and
 * may rewrite the file. Later reads return the cached status, so the first instance to initialize
 * decides the ids, path and result for the whole process.
 */
using System;
using System.IO;
using System.Text;
using System.Security;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.Win32;

using Devart.Shell;

namespace EntityDeveloper
{
    public abstract class OrmLicenseBase : EntityDeveloper.IOrmUsageInfo
    {
        /// <summary>
        /// ormId, orderId and fileSuffix are set once by SetInfo in the constructor; they reach the
        /// shared array only through the first EnsureStateInitialized call.
        /// </summary>
        private Guid ormId;

        private Guid orderId;

        private string fileSuffix;

        public abstract Guid OrmId
       	{
        	get;
        }

        public abstract string OrmSuffix
       	{
        	get;
        }

        /// <summary>
        /// The value name comes from the subclass, so each ORM reads its own entry under the same
        /// registry key.
        /// </summary>
        [SpecialName]
        public abstract string GetRegistryValueName();

        /// <summary>
        /// Shared by every subclass. Slot 0 holds the status, where 0 means not yet computed. Slot
        /// 1 holds the ORM id, slot 2 the order id and slot 3 the data file path. A null in slot 3
        /// marks the array as not yet initialized.
        /// </summary>
        private static readonly object[] usageState = new object[4];

        static OrmLicenseBase()
        {
            // Slot 0 must hold a boxed int before the first read, because m_GetLaysenseStatus
            // unboxes it with (int) and a null there would throw.
            OrmLicenseBase.usageState[0] = 0;
        }

        protected OrmLicenseBase()
        {
            this.fileSuffix = string.Empty;
            Guid orderGuid;

            string fileName;
            // LoadOrderInfo and the lines after it call the subclass overrides
            // GetRegistryValueName, OrmSuffix and OrmId. They run before the subclass constructor
            // body, so those overrides must not depend on anything that body sets.
            this.LoadOrderInfo(out orderGuid, out fileName);

            // The result of LoadOrderInfo is not checked. On failure fileName is empty, so the
            // suffix becomes "_" + OrmSuffix, and the order id stays Guid.Empty.
            fileName = fileName + "_" + this.OrmSuffix;

            this.SetInfo(OrmId, orderGuid, fileName);
        }

        private void SetInfo(Guid guid, Guid orderGuid, string fileName)
        {
            this.ormId = guid;
            this.orderId = orderGuid;
            this.fileSuffix = fileName;
        }

        /// <summary>
        /// Expects the registry value as text whose part before the first comma parses as a Guid,
        /// e.g. "&lt;guid&gt;,abc" yields that Guid and "abc". If neither key opens, data is empty,
        /// IndexOf returns -1 and Substring(0, -1) throws ArgumentOutOfRangeException. A missing
        /// value fails on ToString, and a bad Guid throws FormatException. All of these are caught
        /// and give false.
        /// </summary>
        private bool LoadOrderInfo(out Guid guid, out string fileName)
        {
            guid = Guid.Empty;
            fileName = string.Empty;

            RegistryKey regKey = null;

            // The primary path is tried first and the fallback only when the primary does not
            // open; both are stored encoded and go through XorEncode before use.
            regKey = Registry.LocalMachine.OpenSubKey(XorEncode(LicenseConstants.RegistryPathPrimary));
            if (regKey == null)
                regKey = Registry.LocalMachine.OpenSubKey(XorEncode(LicenseConstants.RegistryPathFallback));

            try
            {
                string data = regKey != null ? regKey.GetValue(GetRegistryValueName()).ToString() : string.Empty;
                int index = data.IndexOf(',');
                guid = new Guid(data.Substring(0, index));
                fileName = data.Substring(index + 1);
            }
            catch
            {
                return false;
            }
            finally
            {
                // The finally block closes whichever key was opened, on both the success and the
                // failure path.
                if (regKey != null)
                    regKey.Close();
            }
            return true;
        }

        /// <summary>
        /// XORs input byte i with the byte at index Length-1-i of the public key of the assembly
        /// holding PublicKeyAnchor, walking the key backwards. The result becomes text through
        /// Encoding.Default. The key must be at least as long as the input, or indexing throws. XOR
        /// undoes itself, so the same routine serves both directions.
        /// </summary>
        private static string XorEncode(byte[] bytes)
        {
            byte[] keyValue = typeof(PublicKeyAnchor).Assembly.GetName().GetPublicKey();
            byte[] decodedBytes = new byte[bytes.Length];

            for (int i = 0; i < decodedBytes.Length; i++)
                decodedBytes[i] = (byte)(bytes[i] ^ keyValue[keyValue.Length - 1 - i]);

            return Encoding.Default.GetString(decodedBytes);
        }

        public int LaysenseStatus
        {
            get
            {
                // The path in slot 3 must be set before m_GetLaysenseStatus reads it, which is why
                // EnsureStateInitialized comes first.
                this.EnsureStateInitialized();
                return this.m_GetLaysenseStatus();
            }
        }

        private int m_GetLaysenseStatus()
        {
            byte[] data = null;
            string path = null;

            try
            {
                path = (string)OrmLicenseBase.usageState[3];
                data = File.ReadAllBytes(path);
            }
            catch (Exception ex)
            {
                // Only file-access failures are swallowed, leaving data null; any other exception
                // propagates to the caller.
                if (ex is ArgumentException ||
                    ex is NotSupportedException ||
                    ex is FileNotFoundException ||
                    ex is IOException ||
                    ex is SecurityException ||
                    ex is DirectoryNotFoundException ||
                    ex is UnauthorizedAccessException ||
                    ex is PathTooLongException ||
                    ex is ArgumentOutOfRangeException)
                {
                    // ignore
                }
                else
                    throw;
            }
            bool corrupted = false;
            int counter = 4;

            // Runs until slot 0 holds a nonzero status; once it does, later calls skip this loop
            // and the rewrite and go straight to returning the cached value.
            while ((int)OrmLicenseBase.usageState[0] == 0)
            {
                if (data != null && counter < data.Length - 8)
                {
                    long key = data[counter++] + data[counter++] << 8 + data[counter++] << 16 + data[counter++] << 24;

                    // Reads each 8-byte little-endian window from offset 4 on, skips windows near
                    // the key position, and stops at the first whose decimal text hashes to the
                    // running key.
                    for (int index = 4; index < data.Length - 8; index++)
                    {
                        if (index + 8 >= counter && index <= counter + 8)
                            continue;

                        long date = 0;

                        date = (long)data[index] + ((long)data[index + 1] << 8) + ((long)data[index + 2] << 16) + ((long)data[index + 3] << 24) +
                                    ((long)data[index + 4] << 32) + ((long)data[index + 5] << 40) + ((long)data[index + 6] << 48) +
                                    ((long)data[index + 7] << 56);
                        key ^= date;

                        if (date.ToString().GetHashCode() == key)
                        {
                            DateTime lastStartDate = DateTime.Now;
                            lastStartDate = lastStartDate.ToUniversalTime();
                            TimeSpan diff = new TimeSpan(lastStartDate.Ticks - date);

                            // Stores the elapsed whole days with 0x1E0000 ORed in, so a found
                            // status is never 0. For example, 3 days gives 0x1E0003, and the low
                            // 16 bits give the day count back while it stays below 65536.
                            OrmLicenseBase.usageState[0] = diff.Days | 0x1E0000;

                            corrupted = diff.Minutes >= 0x5;
                            break;
                        }
                    }
                }
            }

            if (corrupted)
            {
                Random random = new Random();
                // The new buffer holds 700 to 899 random bytes, since Random.Next excludes its
                // upper bound.
                data = new byte[random.Next(0x2bc, 0x384)];

                for (int index = 0; index < data.Length; index++)
                    data[index] = (byte)random.Next(0, 0x100);

                DateTime now = DateTime.Now;
                now = now.ToUniversalTime();

                // The current UTC ticks are XORed with the hash of their own decimal text and
                // written as 8 little-endian bytes at a random offset of at least 4. The 4-byte
                // hash is written at a second random offset chosen below.
                long value = now.Ticks;

                int key = value.ToString().GetHashCode();

                value = value ^ key;

                int index2 = 0;

                counter = random.Next(0x4, data.Length - 8);
                data[counter] = (byte)((value) & 0xFF);
                data[counter + 1] = (byte)((value >> 8) & 0xFF);
                data[counter + 2] = (byte)((value >> 0x10) & 0xFF);
                data[counter + 3] = (byte)((value >> 0x18) & 0xFF);
                data[counter + 4] = (byte)((value >> 0x20) & 0xFF);
                data[counter + 5] = (byte)((value >> 0x28) & 0xFF);
                data[counter + 6] = (byte)((value >> 0x30) & 0xFF);
                data[counter + 7] = (byte)((value >> 0x38) & 0xFF);

                do
                {
                    index2 = random.Next(0x4, data.Length - 4);
                } while (index2 + 0x4 < counter || index2 > counter + 4);

                data[index2] = (byte)(key & 0xFF);
                data[index2 + 1] = (byte)((key >> 8) & 0xFF);
                data[index2 + 2] = (byte)((key >> 0x10) & 0xFF);
                data[index2 + 3] = (byte)((key >> 0x18) & 0xFF);


                // Clearing the read-only attribute first lets File.WriteAllBytes replace a
                // read-only file.
                Devart.Shell.Utils.FileUtils.ClearReadOnlyAttribute(path);
                File.WriteAllBytes(path, data);
            }

            // Unboxes the cached status, which is the same value for every subclass instance in
            // the process.
            return (int)OrmLicenseBase.usageState[0];
        }

        protected void EnsureStateInitialized()
        {
            // Runs once per process. The first caller's ormId, orderId and fileSuffix are copied
            // in, and later instances with other values leave the shared slots untouched.
            if (OrmLicenseBase.usageState[3] == null)
            {
                char vendorCode = (char)0x64;
                char laiCode = (char)0x61;
                char siteCode = (char)0x74;
                OrmLicenseBase.usageState[1] = ormId;
                OrmLicenseBase.usageState[2] = orderId;

                IProductInfo productInfo = ServiceManager.Shell.ProductInfo;
                string buildType = "";

                // Non-release builds append a space and the build type name to the product folder,
                // so their data file sits apart from the release one.
                if (productInfo.BuildType != BuildType.Release)
                    buildType = " " + productInfo.BuildType.ToString();

                // The path is built as common application data folder, then the company name from
                // product info, then the product folder, then the file name. The file name is the
                // four characters formed from the char codes above, followed by fileSuffix, which
                // already holds the registry file name, "_" and OrmSuffix.
                string licPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), 
                                                                Path.Combine(productInfo.GetString(ProductInfoString.Company), "Entity Developer" + buildType)),
                                                                 string.Format("{0}{1}{2}{3}{4}", vendorCode, laiCode, siteCode, laiCode, fileSuffix));


                OrmLicenseBase.usageState[3] = licPath;
            }
        }

    }

    /// <summary>
    /// Holds one registry value name per ORM, the message formats and the encoded byte arrays used
    /// by the code above.
    /// </summary>
    internal static class LicenseConstants
    {
        internal const string DotProviderIdKey = "DOTProviderID";

        internal const string SqlProviderIdKey = "SQLProviderID";

        internal const string LinqConnectProviderIdKey = "LCProviderID";

        internal const string NHibernateProviderIdKey = "NHibProviderID";

        internal const string EntityDacProviderIdKey = "DACProviderID";

        internal const string DataAccessProviderIdKey = "DAProviderID";

        internal const string EfCoreProviderIdKey = "EFCoreProviderID";

        internal const string DevartVendorName = "Devart"; 

        /// <summary>
        /// For example, string.Format(TrialDaysLeftFormat, 5, 30) gives "5 of 30 days left."
        /// </summary>
        internal const string TrialDaysLeftFormat = "{0} of {1} days left.";

        internal const string CriticalDataErrorMessage = "Fatal error: failed to access critical program data.";

        /// <summary>
        /// {0} takes the seconds remaining, e.g. 10 gives "Closing after 10 seconds."
        /// </summary>
        internal const string ClosingCountdownFormat = "Closing after {0} seconds.";

        /// <summary>
        /// Stored encoded; LoadOrderInfo passes this array through XorEncode to get the registry
        /// key path. The fallback array below, which shares its first 26 bytes, is used only when
        /// this path does not open.
        /// </summary>
        internal static byte[] RegistryPathPrimary = new byte[]
		{
			0xEF, 0xAF, 0x91, 58, 0xF2, 0x8A, 0xAC, 13, 49, 70, 0x7B, 0xAC, 
			0x87, 0xB8, 99, 63, 0xA9, 0xF7, 0xC0, 0xD0, 0xC5, 0xEC, 10, 102, 
			41, 0xFF, 30, 180, 0xFC, 0x91, 0xFC, 180, 0xDA, 0x1F, 0x74, 0xAB, 
			0xC7, 0x1C, 0xFB, 0xD7, 0xAE
		};

        internal static byte[] RegistryPathFallback = new byte[]
		{
			0xEF, 0xAF, 0x91, 58, 0xF2, 0x8A, 0xAC, 13, 49, 70, 0x7B, 0xAC, 
			0x87, 0xB8, 99, 63, 0xA9, 0xF7, 0xC0, 0xD0, 0xC5, 0xEC, 10, 102, 
			41, 0xFF, 98, 185, 0xDD, 0xBF, 0xCD, 0xA4, 0xC6, 25, 0x47, 0xA0, 
			0xC1, 57, 0xF7, 0xCA, 0xB3, 3, 0x7D, 0xBB
		};

        internal static byte[] EncodedBlobPrimary = new byte[]
		{
			0xEF, 0xAF, 0x91, 58, 0xF2, 0x8A, 0xAC, 13, 49, 92, 0x7D, 0xB8, 
			0xC3, 0xE3, 35, 98, 0x81, 0xEC, 0xF8, 0xE2, 0xF0, 0xCF, 7, 106, 
			44, 0xE3, 49, 0x98, 0xEF, 0x97, 210, 0x86, 0xDD, 5, 70, 0xA1, 
			0xC2, 28, 0xCE, 0xFB, 0xB5, 24, 96, 0xB0, 0xFD, 124, 0xE0, 1, 
			114, 77, 0xF8, 0xAF, 105
		};

        internal static byte[] EncodedBlobSecondary = new byte[]
		{
			0xEF, 0xAF, 0x91, 58, 0xF2, 0x8A, 0xAC, 13, 49, 92, 0x7D, 0xB8, 
			0xC3, 0xE3, 35, 98, 0x81, 0xEC, 0xF8, 0xE2, 0xF0, 0xCF, 7, 106, 
			44, 0xE3, 49, 0x98, 0xEF, 0x97, 210, 0x86, 0xDD, 5, 70, 0xA1, 
			0xC2, 28, 0xB2, 0xF6, 0x94, 54, 81, 0xA0, 0xE1, 122, 0xD3, 10, 
			0x74, 104, 0xF4, 0xB2, 0x74, 5, 2, 0xF7
		};
    }
}
