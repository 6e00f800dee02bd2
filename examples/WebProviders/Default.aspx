<%@ Page Language="C#" %>
<%@ Import Namespace="System.Web.Security" %>
<%@ Register TagPrefix="db" Namespace="Devart.Data.SQLite.Web" Assembly="Devart.Data.SQLite.Web" %>
<script runat="server">
  static readonly object sync = new object();

  void Page_Load(object sender, EventArgs e)
  {
    // The site's user table (UserProfile) and the account and role tables are made at the first request.
    lock (sync)
    {
      if (!Devart.Common.Web.WebSecurity.Initialized)
        Devart.Common.Web.WebSecurity.InitializeDatabaseConnection("Web", "UserProfile", "UserId", "UserName", true);
      var extended = (WebMatrix.WebData.ExtendedMembershipProvider)Membership.Provider;
      if (!extended.IsConfirmed("ann"))
        extended.ConfirmAccount(extended.CreateUserAndAccount("ann", "pass-1", true, null));
      if (!Roles.RoleExists("Editors"))
      {
        Roles.CreateRole("Editors");
        Roles.AddUserToRole("ann", "Editors");
      }
      MembershipProvider classic = Membership.Providers["Classic"];
      MembershipCreateStatus status;
      if (classic.GetUser("bob", false) == null)
        classic.CreateUser("bob", "secret1", "bob@example.org", null, null, true, null, out status);
      int visits = (Session["visits"] as int? ?? 0) + 1;
      Session["visits"] = visits;
      Result.Text = string.Format("ann: valid={0} editor={1}; bob: valid={2}; visits={3}",
        Membership.ValidateUser("ann", "pass-1"), Roles.IsUserInRole("ann", "Editors"), classic.ValidateUser("bob", "secret1"), visits);
    }
  }
</script>
<html>
<body>
  <form runat="server">
    <p><asp:Literal ID="Result" runat="server" /></p>
    <db:SQLiteDataSource ID="Users" runat="server" ConnectionString="<%$ ConnectionStrings:Web %>"
      SelectCommand="SELECT UserId, UserName FROM UserProfile" DataPagingMode="Auto" />
    <asp:GridView ID="Grid" runat="server" DataSourceID="Users" AllowSorting="true" />
  </form>
</body>
</html>
