/*
 * Reads a per-ORM status file, turns what it finds into an integer status, and sometimes rewrites
 * that file with a fresh timestamp. A subclass supplies OrmId, OrmSuffix and a registry value
 * name. The constructor reads a "guid,suffix" registry value under one of two encoded HKLM paths
 * and stores that identity. Reading LaysenseStatus first builds the file path into the static
 * state array and then scans the file. Because state is static, every instance shares the cached
 * status (slot 0), the ids (slots 1–2) and the path (slot 3).
 */
using System;
using System.IO;
using System.Text;
using EntityDeveloper.Common;
using Devart.Shell;
using Devart.Shell.Utils;
using Microsoft.Win32;

namespace EntityDeveloper
{
    /// <summary>
    /// Base for per-ORM usage info, where each subclass names its ORM and the registry value that
    /// holds its provider id.
    /// </summary>
    internal abstract class LicenseBase : IOrmUsageInfo
    {
        Guid ormId;
        Guid providerId;

        public abstract Guid OrmId { get; }
        public abstract string OrmSuffix { get; }

        public abstract string GetRegistryValueName();

        /// <summary>
        /// Shared by all instances: slot 0 is the cached status (0 means not yet found), slots 1–2
        /// the ids and slot 3 the status file path, each set by whichever instance first calls
        /// InitializeStatusPath.
        /// </summary>
        static object[] state;

        static LicenseBase()
        {
            // Slot 0 starts as a boxed int 0 so the (int) unboxing casts in ReadStatus succeed
            // before any status is found.
            state = new object[4];
            state[0] = 0;
        }

        protected LicenseBase() : base()
        {
            statusSuffix = string.Empty;
            Guid id;
            string suffix;
            // The bool result is ignored; on failure id stays Guid.Empty and suffix stays empty,
            // so the suffix becomes "_" plus OrmSuffix alone.
            ReadProviderRegistration(out id, out suffix);
            suffix = suffix + "_" + this.OrmSuffix;
            SetIdentity(this.OrmId, id, suffix);
        }

        /// <summary>
        /// Expects a value shaped "guid,suffix" split at the first comma. A missing value (ToString
        /// on null), a missing comma (Substring with -1) or a malformed guid all throw, land in the
        /// catch and return false.
        /// </summary>
        private bool ReadProviderRegistration(out Guid id, out string suffix)
        {
            id = Guid.Empty;
            suffix = string.Empty;

            RegistryKey rk = null;

            try
            {
            // The alternate path is tried only when the primary key does not exist.
            rk = Registry.LocalMachine.OpenSubKey(DecodeString(LicenseConstants.PrimaryRegistryPath));
            if (rk == null)
                rk = Registry.LocalMachine.OpenSubKey(DecodeString(LicenseConstants.AlternateRegistryPath));

                string value = rk != null ? rk.GetValue(this.GetRegistryValueName()).ToString() : string.Empty;

                int idx = value.IndexOf(',');
                id = new Guid(value.Substring(0, idx));
                suffix = value.Substring(idx + 1);
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Closes the key on both the success path and the failure path.
                if (rk != null)
                    rk.Close();
            }
            return true;
        }

        /// <summary>
        /// XORs byte i of the input with the assembly public key read from its end backwards,
        /// key[key.Length-1-i]. The key must be at least as long as the input, or indexing throws.
        /// The result is decoded with the system default code page.
        /// </summary>
        private static string DecodeString(byte[] isk)
        {
            byte[] key = typeof(PublicKeyAnchor).Assembly.GetName().GetPublicKey();
            byte[] data = new byte[isk.Length];

            for (int i = 0; i < data.Length; i++)
                data[i] = (byte)(isk[i] ^ key[key.Length - 1 - i]);

            return Encoding.Default.GetString(data);
        }

        /// <summary>
        /// Each read makes sure the path exists and then calls ReadStatus; once slot 0 is nonzero
        /// the scan is skipped and the cached value is returned.
        /// </summary>
        int IOrmUsageInfo.LaysenseStatus
        {
            get
            {
                InitializeStatusPath();
                return this.ReadStatus();
            }
        }

        private int ReadStatus()
        {
            byte[] data = null;
            string path = null;

            try
            {
                // The path comes from slot 3, so InitializeStatusPath must run first; a null path
                // throws ArgumentNullException, an ArgumentException, which the catch below
                // swallows.
                path = (string)state[3];
                data = File.ReadAllBytes(path);
            }
            catch (System.Exception e67)
            {
                // The listed file-access exceptions leave data null, so the status stays at its
                // cached value; any other exception propagates.
                if ((((object)e67 is System.ArgumentException) || ((object)e67 is System.NotSupportedException)) || ((((object)e67 is System.IO.FileNotFoundException) || ((object)e67 is System.IO.IOException)) || (((object)e67 is System.Security.SecurityException) || ((object)e67 is System.IO.DirectoryNotFoundException))) || (((object)e67 is System.UnauthorizedAccessException) || ((object)e67 is System.IO.PathTooLongException)) || ((object)e67 is System.ArgumentOutOfRangeException))
                {
                }
                else
                    throw;
            }

            bool day = false;
            // Bytes 0–3 are never scanned.
            int current = 4;

            // Without a status file, or once it is scanned, the state stays unset.
            while ((int)state[0] == 0 && data != null && current < data.Length - 8)
            {
                if (data != null && current < data.Length - 8)
                {
                    // Consumes four bytes at current and advances current by four, so each outer
                    // pass tries the next candidate position.
                    long expires = data[current++]
                                 + data[current++] << 8
                                 + data[current++] << 0x10
                                 + data[current++] << 0x18;

                    // Only 8-byte windows lying more than 8 bytes before or after current are
                    // compared.
                    for (int i = 4; i < data.Length - 8; i++)
                    {
                        if (i + 8 < current || i > current + 8)
                        {
                            long date = (long)data[i] + ((long)data[i + 1] << 8) + ((long)data[i + 2] << 16) +
                                ((long)data[i + 3] << 24) + ((long)data[i + 4] << 32) + ((long)data[i + 5] << 40) +
                                ((long)data[i + 6] << 48) + ((long)data[i + 7] << 56);

                            // expires is not reset per window; it accumulates the XOR of every
                            // window tried so far in this pass.
                            expires ^= date;
                            // A match makes the window's 64-bit value count as a UTC tick count.
                            if (date.ToString().GetHashCode() == expires)
                            {
                                DateTime now = DateTime.Now;
                                TimeSpan time = new TimeSpan(now.ToUniversalTime().Ticks - date);
                                // Whole days elapsed sit in the low bits with 0x1E0000 ORed in, so
                                // the status is nonzero even at 0 days, which ends the outer loop;
                                // 3 days gives 0x1E0003.
                                state[0] = time.Days | 0x1E0000;
                                // Minutes is the minutes component (0–59), not total minutes, so a
                                // rewrite happens when that component is 5 or more.
                                day = time.Minutes >= 5;
                                break;
                            }
                        }
                    }
                }
            }

            // Rewrites the file as 700–899 random bytes, with the current UTC ticks XORed with
            // their string hash stored at a random offset and the hash's four bytes placed near
            // it.
            if (day)
            {
                Random rnd = new Random();
                data = new byte[rnd.Next(700, 900)];
                for (int i = 0; i < data.Length; i++)
                    data[i] = (byte)rnd.Next(0, 0x100);

                DateTime now = DateTime.Now;
                long time = now.ToUniversalTime().Ticks;
                int hashcode = time.ToString().GetHashCode();
                time ^= hashcode;

                current = rnd.Next(4, data.Length - 8);
                data[current + 0] = (byte)((time & 0xFFL) >> 0);
                data[current + 1] = (byte)((time & 0xFF00L) >> 8);
                data[current + 2] = (byte)((time & 0xFF0000L) >> 0x10);
                data[current + 3] = (byte)((time & 0xFF000000L) >> 0x18);
                data[current + 4] = (byte)((time & 0xFF00000000L) >> 0x20);
                data[current + 5] = (byte)((time & 0xFF0000000000L) >> 0x28);
                data[current + 6] = (byte)((time & 0xFF000000000000L) >> 0x30);
                data[current + 7] = (byte)((time >> 0x38) & 0xFFL);

                int pos = 0;
                do
                {
                    pos = rnd.Next(4, data.Length - 4);
                } while (pos + 4 < current || pos > current + 4);
                data[pos + 0] = (byte)((hashcode & 0xFF) >> 0);
                data[pos + 1] = (byte)((hashcode & 0xFF00) >> 8);
                data[pos + 2] = (byte)((hashcode & 0xFF0000) >> 0x10);
                data[pos + 3] = (byte)((hashcode & unchecked((int)0xFF000000)) >> 0x18);

                // The read-only flag is cleared first so WriteAllBytes can replace the file at the
                // same slot-3 path.
                FileUtils.ClearReadOnlyAttribute(path);
                File.WriteAllBytes(path, data);
            }
            // Stays 0 when the file was unreadable or no window matched.
            return (int)state[0];
        }

        /// <summary>
        /// Runs its body only once per process, since state is static; later instances with a
        /// different suffix reuse the first instance's path and ids.
        /// </summary>
        protected void InitializeStatusPath()
        {
            if (state[3] == null)
            {
                char c = 'd';
                char e = 'a';
                char t = 't';

                state[1] = ormId;
                state[2] = providerId;

                IProductInfo pi = ServiceManager.Shell.ProductInfo;
                string bt = "";
                // Each non-Release build type gets its own folder, named with the build type
                // after a space.
                if (pi.BuildType != BuildType.Release)
                    bt = " " + pi.BuildType.ToString();
                // The folder is CommonApplicationData, then the company string from product info,
                // then the Entity Developer folder.
                string s = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    Path.Combine(pi.GetString(ProductInfoString.Company), "Entity Developer" + bt));

                // The file name is four fixed characters followed by statusSuffix, so each
                // provider and ORM pairing gets its own file.
                state[3] = Path.Combine(s, string.Format("{0}{1}{2}{3}{4}", c, e, t, e, this.statusSuffix));
            }
        }

        private string statusSuffix;

        /// <summary>
        /// Called only from the constructor, before any status read.
        /// </summary>
        private void SetIdentity(Guid id1, Guid id2, string suffix)
        {
            this.ormId = id1;
            this.providerId = id2;
            this.statusSuffix = suffix;
        }
    }

    /// <summary>
    /// The byte arrays are kept encoded and must go through DecodeString before use; only the two
    /// registry paths are read in LicenseBase.
    /// </summary>
    static class LicenseConstants
    {
        internal const string DotProviderId = "DOTProviderID";
        internal const string SqlProviderId = "SQLProviderID";
        internal const string LcProviderId = "LCProviderID";
        internal const string NHibProviderId = "NHibProviderID";
        internal const string DacProviderId = "DACProviderID";
        internal const string DaProviderId = "DAProviderID";
        internal const string EfCoreProviderId = "EFCoreProviderID";
        internal const string VendorName = "Devart";
        internal const string DaysLeftFormat = "{0} of {1} days left.";
        internal const string FatalErrorMessage = "Fatal error: failed to access critical program data.";
        internal const string ClosingMessageFormat = "Closing after {0} seconds.";
        internal static byte[] PrimaryRegistryPath = new byte[]{239, 175, 145, 58, 242, 138, 172, 13, 49, 70, 123, 172, 135, 184, 99, 63,
                169, 247, 192, 208, 197, 236, 10, 102, 41, 255, 30, 180, 252, 145, 252, 180,
                218, 31, 116, 171, 199, 28, 251, 215, 174};
        internal static byte[] AlternateRegistryPath = new byte[]{239, 175, 145, 58, 242, 138, 172, 13, 49, 70, 123, 172, 135, 184, 99, 63,
                169, 247, 192, 208, 197, 236, 10, 102, 41, 255, 98, 185, 221, 191, 205, 164,
                198, 25, 71, 160, 193, 57, 247, 202, 179, 3, 125, 187};
        internal static byte[] LegacyTrialData = new byte[]{239, 175, 145, 58, 242, 138, 172, 13, 49, 92, 125, 184, 195, 227, 35, 98,
                129, 236, 248, 226, 240, 207, 7, 106, 44, 227, 49, 152, 239, 151, 210, 134,
                221, 5, 70, 161, 194, 28, 206, 251, 181, 24, 96, 176, 253, 124, 224, 1, 114, 77, 248, 175, 105};
        internal static byte[] TrialData = new byte[]{239, 175, 145, 58, 242, 138, 172, 13, 49, 92, 125, 184, 195, 227, 35, 98,
                129, 236, 248, 226, 240, 207, 7, 106, 44, 227, 49, 152, 239, 151, 210, 134,
                221, 5, 70, 161, 194, 28, 178, 246, 148, 54, 81, 160, 225, 122, 211, 10, 116, 104, 244, 178, 116, 5, 2, 247};
    }
}
