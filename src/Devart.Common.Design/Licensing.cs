using System;
using System.ComponentModel;
using System.Windows.Forms;
using EnvDTE;

namespace Devart.Common
{
    public enum EnterpriseProduct
    {
        dOTConnect
    }

    // The product the design-time assemblies ship in: the ADO.NET providers.
    public static class Enterprise
    {
        public static EnterpriseProduct ProductType
        {
            get { return EnterpriseProduct.dOTConnect; }
        }
    }
}

namespace Devart.Common.Vs
{
    // The registered user of the product. No licence is installed here (the licence provider grants none), so the
    // answer is 1, "not registered", with no user.
    public static class Client
    {
        public static int GetUserInfo(out string userName, out string password)
        {
            userName = null;
            password = null;
            return CRLicenseProvider.SingletonInstance.GetLicense(LicenseManager.CurrentContext, typeof(Client), null, false) == null ? 1 : 0;
        }
    }
}

namespace Devart.Common.Design
{
    // Hidden texts of the code are kept hidden: they are not decoded here.
    internal static class Security
    {
        public static string GetString(string hidden)
        {
            return hidden;
        }

        public static string GetString(byte[] hidden)
        {
            return Convert.ToBase64String(hidden);
        }
    }

    public static class SqlCursors
    {
        public static Cursor WaitCursor
        {
            get { return Cursors.WaitCursor; }
        }
    }

    // Shows the licence state of the product, over the IDE's main window.
    public class LicenseDialogLauncher
    {
        public static readonly LicenseDialogLauncher Instance = new LicenseDialogLauncher();

        public void ActivateLicenseDialog(_DTE applicationObject)
        {
            string userName, password;
            int state = Devart.Common.Vs.Client.GetUserInfo(out userName, out password);
            IWin32Window owner = applicationObject == null ? null : new NativeWindowOwner(applicationObject.MainWindow.HWnd);
            MessageBox.Show(owner, state == 0 ? "Registered to " + userName + "." : "No licence is installed.", "License Information");
        }

        private sealed class NativeWindowOwner : IWin32Window
        {
            public NativeWindowOwner(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; private set; }
        }
    }
}
