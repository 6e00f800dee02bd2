/*
 * Design-time support for the QuickBooks connection component. The static constructor initializes
 * the provider once. Initialize reads user info and, on a nonzero code, shows a notice from a
 * separate thread through MessageDisplay. The connect command opens an OAuth dialog set to sandbox
 * or production according to the current connection string and replaces the string when confirmed.
 * Both the ConnectionHelperService property and GetService return a new
 * QuickBooksConnectionHelperService bound to this designer.
 */
using System;
using System.Threading;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Devart.Common;
using Devart.Common.Design;
using Devart.Common.Vs.DDEX;

namespace Devart.Data.QuickBooks.Design
{
  /// <summary>
  /// Represents the Designer for <see cref="QuickBooksConnection"/> component.
  /// </summary>
  public class QuickBooksConnectionDesigner : CrmConnectionDesigner
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="QuickBooksConnectionDesigner"/> class.
    /// </summary>
    public QuickBooksConnectionDesigner()
    {
    }

    /// <summary>
    /// Runs once, before the first instance is created, so the provider is initialized before any
    /// Initialize call.
    /// </summary>
    static QuickBooksConnectionDesigner()
    {
      ProviderInitializer.Initialize();
    }
    
    /// <summary>
    /// Initializes the newly created QuickBooksConnectionDesigner.
    /// </summary>
    /// <param name="component">The component to associate with QuickBooksConnectionDesigner.</param>
    public override void Initialize(IComponent component)
    {
      base.Initialize(component);

      string sUserName, sPassword;
      // A return code of 0 shows nothing; any other value selects the text that MessageDisplay
      // shows, and some texts include sUserName.
      int retCode = Devart.Common.Vs.Client.GetUserInfo(out sUserName, out sPassword);
      if (retCode != 0)
      {
        IUIService UIServ = (IUIService)GetService(typeof(IUIService));
        // The message box runs on a new thread, so Initialize returns without waiting for the
        // user; the owner window is fetched here on the calling thread and handed to the worker.
        Thread thr = new Thread(new MessageDisplay(UIServ.GetDialogOwnerWindow(), retCode, sUserName).ShowMessage);
        thr.Start();
      }
    }

    internal class MessageDisplay
    {
      private object owner;
      private int msgType;
      /// <summary>
      /// Shared by all instances. While it is true, further ShowMessage calls return at once, so
      /// only one of these message boxes is open at a time.
      /// </summary>
      private static bool alreadyThereIsMessageBox = false;
      private string userName;

      public MessageDisplay(object Owner, int MsgType, string UserName)
      {
        owner = Owner;
        msgType = MsgType;
        userName = UserName;
      }

      public void ShowMessage()
      {
        // Checking and setting the flag under one lock keeps two threads from both seeing false
        // and both opening a box.
        lock (typeof(MessageDisplay))
        {
          if (alreadyThereIsMessageBox)
            return;
          alreadyThereIsMessageBox = true;
        }

        string message;
        // Codes 1 through 9 each pick their own text, and any other code gets the default text.
        // Codes 2, 6, 7 and 8 insert the user name; code 2 switches to a text without it when the
        // name is null.
        switch (msgType)
        {
          case 1:
            message = string.Format(Security.GetString("BzQG8$o@Pgt-GzD+5forU@eYH-WSunLdk4QPy$$ZyQd7FHlZqZ4rgmjLU7S4g9x@xQDCwaC3BB7WMdbmTKZZVHwXKMVd398JmOy8$nEK-^DQJ-g3F-n%qp6WyndDivSLw-M$lRy%su^NL7TJZk04k_LTxJ_XgM@hBKuYT$6PvhycVfo7ZIw_FFd+V2gX^HshuTBhfI4-ZCmPPE_7s-WRnQcJHlgFeOZBy"), "dotConnect for QuickBooks");
            break;
          case 2:
            if (userName != null)
              message = string.Format(Security.GetString("BzQG8$o@Pgt-Gz5T+^@aWYYAl8ldLDfsp$2ic2y$7ATdF$f@wtdCyzr3+@IWv3Z4XFE5$TZ1w-imr@hZdjukR^WLJllCeifwxDgdIyuJmGwlim5Cdwp%B@7iuJd@1qJ-WIRz8EgoU^xVYQjEAwJ0Mh_7ApTtoR9PBdODGW_Ct6bkkM/Zi8DPbH2xmNxKnyiCEyUA2EGIAM0SUVZmpEUuAzTn"), userName, "dotConnect for QuickBooks");
            else
              message = string.Format(Security.GetString("BzQG8$o@Pgt-Gzbt_vMbhTnN@0HvtKTavh6XXMQ*ZmakkrAPlZqZ4rgmjLU7S4g9x@xQDCwaC3BB7WMdbmTKZZVHwXKMVd398JmOy8$nEK-^DQJ-g3F-n%qp6WyndDivSLw-M$lRy%su^NL7TJZk04k_LTxJ_XgM@hBKuYT$6PvhycVfo7ZIw_FFd+V2gX^HshuTBhfI4-ZCmPPE_7s-WRnQcJHlgFeOZBy"), "dotConnect for QuickBooks");
            break;
          case 3:
            message = string.Format(Security.GetString("BzQG8$o@Pgt-Gzp5JMSIabdrwMPOF^-*b3dzFclEcSSITzk1UeoHf8V$33OlanftbddHkBDZ-TgkZgsBpFN+rI_Y5Wu_JUlzzmxyv4bpkqUmgzC^GFNkZK^d^vV$ZQ-T_JAFvPpqKlbTtJC+iEYqg2S9FkoeZECm$uk6IBE-e_cE0zxK@G@IlMMu-LMmaNoCdb$ugP5Viwpf4KmNlD-VHAyt$3H1ZkzgKAgA^XdZ$YEnwL39HHrMiBlorZm4RRbW_wTm0T"), "http://devart.com/dotconnect/QuickBooks/ordering.html");
            break;
          case 4:
            message = Security.GetString(new byte[] { 165, 206, 212, 58, 204, 199, 87, 91, 109, 176, 182, 21, 135, 247, 132, 182, 62, 223, 93, 89, 147, 149, 79, 134, 251, 212, 212, 54, 53, 91, 240, 89, 53, 45, 117, 123, 32, 182, 250, 176, 157, 187, 99, 107, 155, 145, 73, 190, 191, 131, 54, 172, 10, 37, 64, 116, 185, 97, 194, 145, 62, 242, 208, 191, 1, 18, 160, 84, 185, 19, 43, 229, 184, 36, 152, 124, 246, 156, 79, 38 });
            break;
          case 5:
            message = string.Format(Security.GetString("YjTAQuzywhN/Sh2C3ixyzZOr4vw@YqoMLPSsl@07^BvxIDjqbbNExRsN/sGzF7GIe$Yr3GJoU3xivb-TEzP1iQOqKPwNJn-ANhKTKkaI9bFbxGA-HJis_2GoN2hCJ-w1u?^M^8_LugiRK$yuWr7JdjzOCKf%sF6MZPoiIhWXnD/NHBNvxl2N-0"), "dotConnect for QuickBooks", "QuickBooks");
            break;
          case 6:
            message = string.Format(Security.GetString("h$zB$nZn@6zJ_HP1NAXPvWF_j6vmFZ*RhHEvsC7jS_6M88VCI3FBV$1CDsPph7YCKh6Y*yTmypS2Ncy0pLwCvFOkqEPpWDeSMQB1u9%psR%CISHz$^2B9kq0$C2BKictZv*9_@Fg^^$RKJ3jyeWBNg_EABmwymVl^aqX2W^guJ@YPHMFCw_iBrKv_njrHzD%kFz*HwrnXfbsEQvULuwZob$VYd8WIL^?@_%@^MbBzdbeaq3*1By-wQVlzyL"), "dotConnect for QuickBooks", userName);
            break;
          case 7:
            message = string.Format(Security.GetString("Zubg%IyFoE4w8SHY6RfgPD90@VkHq$zpmSGtikkhkK2RgdJqEIXGIiWExn1FHGIFmc_W2oNi6+CNdY_*ezk1UokKK7SAy@u6hlgTMbOSvoY^gYO6wjLLuWXf-Nx-*@BKP$oSsy7^^7tME0QKCtCnETO_xuawD5@X5iRK1H8n+bSy7Ke+oOuUnCM0-hlQOsv*byVGNLBf2WDm0PRI4qHOaKXgGBmrt-tzv2E^+L%zQoErQv^Yd1MStfuluw"), userName, "dotConnect for QuickBooks");
            break;
          case 8:
            message = string.Format(Security.GetString("bwSGbljBqcMA6iKYUG2xqQiRNQKlqeV9WxOtwdlyNYkOnoIxiuP+y9XY1y1H54FSjPXKiymQOXGT54Q9+@@7zh6ExKo1xIoqKXS+RX%vmkPD_7q9MoCMGm9lTV+zJ@wygQzyTVVBAIERG_J9kV5tUBFzCesiLCF^4Iveo09DctwO_f$DvOvISfwi7Zs%_xiw-xtg0yA_Lvv6g69zL80X%2iI7AtaSEkWbqkrPCXhLsLTxeDxlB-QxULTJgvHLEIjDBYkUL3WPX^OpqvFColpxlIq-hUk6YFi2vzcU7BR"), userName, "dotConnect for QuickBooks");
            break;
          case 9:
            message = string.Format(Security.GetString(new byte[] { 31, 202, 82, 100, 41, 193, 88, 64, 88, 165, 22, 170, 244, 230, 35, 177, 173, 159, 157, 244, 186, 90, 200, 213, 173, 154, 19, 209, 146, 144, 37, 145, 82, 90, 76, 48, 142, 54, 30, 184, 23, 90, 71, 80, 17, 228, 230, 216, 135, 191, 200, 49, 99, 58, 188, 226, 60, 87, 202, 85, 115, 25, 181, 45 }), "dotConnect for QuickBooks");
            break;
          default:
            message = string.Format(Security.GetString("M_+FzewuGr6j66~0N9NUSpErs7zefmWYiQFdrowKLKNBBum+IdM3T_Udwi%@1sGrJ7rRCX~dgS22qCSaxGeHddaJPz*^pWSezjrlFHaH@7pDFJ@USWgCID-nttPtSx_w0^ddEqbmqf+jGRCXDPNcaC~jlTtH%KNYKtnwaBHLpIJWKxFpvl^6xqHRCEmkTnXYie3p_ozbY$Ptevcw9Mn_6BSlDZv00f^*a0^FKowb_YGn_hyDpC%zPZBhGvAxhC$9E$qYIubiKYTFf_aSxggKtdoNz0ZSR63fmIxttaZy_Ztpx8D7QIE_EB^L1X7Ft_2cpLEZWhz6$Oakksbw1Mk+ECHIeNLXSVqpc7%8_ERw"), "dotConnect for QuickBooks");
            break;
        }
        MessageBox.Show((IWin32Window)owner, message, "dotConnect for QuickBooks");
        // Cleared only after the user closes the box, so a later designer can show its own
        // message.
        alreadyThereIsMessageBox = false;
      }
    }

    protected override Devart.Common.Design.ConnectionHelperService ConnectionHelperService
    {
      get
      {
        return new QuickBooksConnectionHelperService(this);
      }
    }

    /// <summary>
    /// Answers requests for ConnectionHelperService with a new helper bound to this designer and
    /// passes every other service type to the base.
    /// </summary>
    protected override object GetService(Type serviceType)
    {
      if (serviceType == typeof(ConnectionHelperService))
        return new QuickBooksConnectionHelperService(this);
      else
        return base.GetService(serviceType);
    }

    /// <summary>
    /// The sandbox flag is read from the current connection string, so the OAuth dialog uses the
    /// matching consumer credentials. On OK, the component-changed notification is raised and the
    /// connection string is replaced by the form's result; cancel leaves it as it was. Null is
    /// returned in both cases because the dialog has already been shown and disposed here.
    /// </summary>
    protected override Form CreateConnectForm()
    {
      QuickBooksConnection quickBooksConnection = (QuickBooksConnection)Component;
      using (OAuthConnectionForm form = new OAuthConnectionForm(new QuickBooksOAuthProvider(new QuickBooksConnectionStringBuilder(quickBooksConnection.ConnectionString).Sandbox)))
      {
        if (form.ShowDialog() == DialogResult.OK)
        {
          ComponentChanged();
          quickBooksConnection.ConnectionString = form.ConnectionString;
        }
      }
      return null;
    }
  }
}
