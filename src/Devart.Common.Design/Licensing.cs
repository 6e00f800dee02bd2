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

namespace Devart.Common
{
    // Hidden texts of the older design-time parts: kept hidden, as Security does.
    public static class c
    {
        public static string b(byte[] hidden)
        {
            return Devart.Common.Design.Security.GetString(hidden);
        }
    }

    public static class S
    {
        public static string lit(byte[] hidden)
        {
            return Devart.Common.Design.Security.GetString(hidden);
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

    // The licence check of the design time: the code of the notice the connection designer shows (0: none) and the
    // registered user it names.
    public sealed class WinDesignLicense
    {
        private static readonly WinDesignLicense controller = new WinDesignLicense();

        public static WinDesignLicense GetVerifierController()
        {
            return controller;
        }

        public int VerifyWinDesignLicense(out string dialogText, out string dialogCaption)
        {
            return Devart.Common.Vs.Client.GetUserInfo(out dialogCaption, out dialogText);
        }
    }

    // The licence information dialog of a product: its title (l), the licence state of its licensed type (ib).
    public class n : Form
    {
        protected Type ib;
        protected string hx;
        protected string hy;
        protected string hz;
        protected string ia;
        protected Label l = new Label { Name = "l", AutoSize = true, Location = new System.Drawing.Point(12, 12) };
        private readonly Label state = new Label { Name = "lbState", AutoSize = true, Location = new System.Drawing.Point(12, 40) };

        public n()
        {
            Button ok = new Button { Name = "btOK", Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(232, 72) };
            Controls.AddRange(new Control[] { l, state, ok });
            AcceptButton = ok;
            CancelButton = ok;
            ClientSize = new System.Drawing.Size(320, 104);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Text = "License Information";
        }

        protected virtual string GetHelpUrl()
        {
            return null;
        }

        // Shows the dialog over the IDE's main window.
        public void a(EnvDTE._DTE applicationObject)
        {
            bool licensed = ib != null && CRLicenseProvider.SingletonInstance.GetLicense(LicenseManager.CurrentContext, ib, null, false) != null;
            state.Text = (licensed ? "Licensed, version " : "No licence is installed, version ") + ia + ".";
            IWin32Window owner = applicationObject == null ? null : new LicenseDialogLauncher.NativeWindowOwner(applicationObject.MainWindow.HWnd);
            ShowDialog(owner);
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

        internal sealed class NativeWindowOwner : IWin32Window
        {
            public NativeWindowOwner(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; private set; }
        }
    }
}
