using System;
using System.Text;
using System.Reflection;
using System.IO;
#if WPF
using Devart.Shell.WPF.Utils;
#else
using Devart.XUtils;
#endif
using Microsoft.Win32;
using Devart.Shell;
using Devart.Shell.Utils;


namespace EntityDeveloper
{
  internal abstract class OrmUsageInfo: IOrmUsageInfo
  {
    private Guid productID;
    private Guid versionID;
    private static uint trialHash = 0xF1E2D3C4;

    private static object[] trialData = new object[] 
    { 
      0, 
      null, null, null
    };

    public abstract Guid OrmId { get; }
    public abstract string OrmSuffix { get; }
    public abstract string OrmRegistryValueName { get; }

    protected OrmUsageInfo()
    {
      Guid productVersion;
      string suffix;

      GetVersionAndSuffix(out productVersion, out suffix);
      suffix = suffix + "_" + OrmSuffix;
      IdentifyProduct(OrmId, productVersion, suffix);
    }

    private string trialFileSuffix = string.Empty;
    private void IdentifyProduct(Guid productID, Guid versionID, string trialFileSuffix)
    {
      this.productID = productID;
      this.versionID = versionID;
      this.trialFileSuffix = trialFileSuffix;
    }

    private bool GetVersionAndSuffix(out Guid version, out string suffix)
    {
      version = Guid.Empty;
      suffix = string.Empty;

      RegistryKey key = null;

      key = Registry.LocalMachine.OpenSubKey(DecodeString(TrialInfo.regPathWin));
      if (key == null)
        key = Registry.LocalMachine.OpenSubKey(DecodeString(TrialInfo.regPathWinNT));

      try
      {
        string keyValue = key != null ? key.GetValue(OrmRegistryValueName).ToString() : string.Empty;
        int indexOfCommaSeparator = keyValue.IndexOf(',');
        version = new Guid(keyValue.Substring(0, indexOfCommaSeparator));
        suffix = keyValue.Substring(indexOfCommaSeparator + 1);
      }
      catch
      {
        return false;
      }
      finally
      {
        if (key != null)
          key.Close();
      }
      return true;
    }

    private static string DecodeString(byte[] bytes)
    {
      byte[] key = typeof(TrialUtils).Assembly.GetName().GetPublicKey();
      byte[] decoded = new byte[bytes.Length];
      for (int i = 0; i < decoded.Length; i++)
        decoded[i] = (byte)(bytes[i] ^ key[key.Length - 1 - i]);
      return System.Text.Encoding.Default.GetString(decoded);
    }

    public int LaysenseStatus 
    {
      get 
      {
        InitializeTrialParameters();
        return FakeReadTrial(); 
      }
    }

    private int FakeReadTrial()
    {
      byte[] bytes = null;
      string path = null;

      try
      {
        path = (string) trialData[3];
        bytes = File.ReadAllBytes(path);
      }
      catch (Exception e)
      {
        if (
          e is ArgumentException ||
          e is NotSupportedException ||
          e is FileNotFoundException ||
          e is IOException ||
          e is System.Security.SecurityException ||
          e is DirectoryNotFoundException ||
          e is UnauthorizedAccessException ||
          e is PathTooLongException ||
          e is ArgumentOutOfRangeException)
        {
        }
        else throw;
      }

      bool updateTime = false;
      int j = 4;
      while ((int)trialData[0] == 0) 
      {
        if (bytes != null && j < bytes.Length - 8) 
        {
          long hash = bytes[j++] + bytes[j++] << 8 + bytes[j++] << 16 + bytes[j++] << 24;
          for (int i = 4; i < bytes.Length - 8; i++)
          {
            if (i + 8 < j || i > j + 8)
            {
              long original = bytes[i] + ((long)bytes[i + 1] << 8) + ((long)bytes[i + 2] << 16) + ((long)bytes[i + 3] << 24)
                + ((long)bytes[i + 4] << 32) + ((long)bytes[i + 5] << 40) + ((long)bytes[i + 6] << 48) + ((long)bytes[i + 7] << 56);
              hash ^= original;
              if (original.ToString().GetHashCode() == hash)
              {
                TimeSpan timeElapsed = new TimeSpan(DateTime.Now.ToUniversalTime().Ticks - original);
                trialData[0] = timeElapsed.Days | unchecked ((int)0x1E0000);
                updateTime = (timeElapsed.Minutes >= 5);
                break;
              }
            }
          }
        }
      }

      if (updateTime)
      {
        Random rnd = new Random();
        bytes = new byte[rnd.Next(700, 900)];
        for (int i = 0; i < bytes.Length; i++)
        {
          bytes[i] = (byte) rnd.Next(0, 256);
        }
        long time = DateTime.Now.ToUniversalTime().Ticks;
        int faketimehash = time.ToString().GetHashCode();
        time ^= faketimehash;
        j = rnd.Next(4, bytes.Length - 8);
        bytes[j] = (byte) (time & 0xff);
        bytes[j + 1] = (byte) ((time >> 8) & 0xff);
        bytes[j + 2] = (byte) ((time >> 16) & 0xff);
        bytes[j + 3] = (byte) ((time >> 24) & 0xff);
        bytes[j + 4] = (byte) ((time >> 32) & 0xff);
        bytes[j + 5] = (byte) ((time >> 40) & 0xff);
        bytes[j + 6] = (byte) ((time >> 48) & 0xff);
        bytes[j + 7] = (byte) ((time >> 56) & 0xff);

        int k = 0;
        do
        {
          k = rnd.Next(4, bytes.Length - 4);
        } while (k + 4 < j || k > j + 4);

        bytes[k] = (byte) (faketimehash & 0xff);
        bytes[k + 1] = (byte) ((faketimehash >> 8) & 0xff);
        bytes[k + 2] = (byte) ((faketimehash >> 16) & 0xff);
        bytes[k + 3] = (byte) ((faketimehash >> 24) & 0xff);

        FileUtils.ClearReadOnlyAttribute(path);
        File.WriteAllBytes(path, bytes);
      }

      return (int) trialData[0];
    }

    protected void InitializeTrialParameters() 
    {
      if (trialData[3] != null)
        return;

      char[] c = { 'd', 'a', 't' };

      trialData[1] = productID;
      trialData[2] = versionID;
      IProductInfo pi = Devart.Shell.ServiceManager.Shell.ProductInfo;
      string postfix = "";
      if (pi.BuildType != BuildType.Release)
        postfix = " " + pi.BuildType;

      string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Path.Combine(pi.GetString(ProductInfoString.Company), "Entity Developer" + postfix));
      string fileName = Path.Combine(path, string.Format("{0}{1}{2}{3}{4}", c[0], c[1], c[2], c[1], trialFileSuffix));

      trialData[3] = fileName;
    }
  }
}
