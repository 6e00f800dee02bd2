/*
 * Holds the Salesforce license provider singleton and the command-text frame used by the data
 * adapter editor. The frame removes the stored-procedure command type, hides the all-tables check
 * box and widens the object box into its space. It lists tables by querying SYS_TABLES and quotes
 * dotted names part by part.
 */
namespace Devart.Data.Salesforce.Design
{
	using System;
	using System.Collections;
	using System.Text;
	using System.Data;
	using Common;
	using Common.Design;

	#region license dialogs

	internal class SalesforceLicenseProvider : Devart.Common.Design.n
	{
		private static SalesforceLicenseProvider instance;

		public SalesforceLicenseProvider()
		{
			ib = typeof(SalesforceConnection);
			hx = "dotConnect for Salesforce";
			hy = "Salesforce";
			hz = "Salesforce";
			ia = "5.1.10.0";
			l.Text = hx;
			SalesforceProviderData.GetInstance();
		}

		/// <summary>
		/// Creates the instance on the first call and returns the same one afterwards.
		/// </summary>
		public static Devart.Common.Design.n GetInstance()
		{
			if (instance == null)
				instance = new SalesforceLicenseProvider();
			return instance;
		}

		protected override string GetHelpUrl()
		{
			return "ms-help://dotConnect.for.Salesforce/dcSalesforce/Licensing.html";
		}
	}
    #endregion

	#region CommandTextFrame

	/// <summary>
	///    Implements the command creation procedure for the component.
	/// </summary>
	internal class CommandTextFrame : Devart.Common.Design.CommandTextFrame
	{
		private System.ComponentModel.IContainer components = null;

		public CommandTextFrame()
		{
			InitializeComponent();

			// Removing unsupported option
			cbCommandType.Items.Remove(CommandType.StoredProcedure);

			chkAll.Visible = false;
			// For example, a combo at Left 10 with Width 100 and a check box at Left 120 with
			// Width 50 leave a gap of 10. The new width is 100 + 50 + 10 − 1 = 159, ending one
			// pixel short of the box's old right edge.
			cbDBObject.Width += (chkAll.Width + (chkAll.Left - cbDBObject.Left - cbDBObject.Width) - 1);
		}

		#region component designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#endregion

		/// <summary>
		/// Ignores allTables and adds nothing for a null connection. Otherwise it opens the
		/// connection and adds each TABLE_NAME from SYS_TABLES, ordered by that first column.
		/// </summary>
		protected override void GetTableList(IDbConnection connection, IList list, bool allTables)
		{
			if ((connection == null))
				return;

			connection.Open();
			using (SalesforceCommand cmd = ((SalesforceCommand)connection.CreateCommand()))
			{
				cmd.CommandText = "SELECT TABLE_NAME FROM SYS_TABLES ORDER BY 1";
				using (SalesforceDataReader data = cmd.ExecuteReader())
				{
					while (data.Read())
					{
						list.Add((data.GetString(0)));
					}
				}
			}
		}

		/// <summary>
		/// For example, Account.Name becomes the quoted form of Account, a dot, then the quoted
		/// form of Name. Input for which Utils.IsEmpty holds comes back unchanged, and empty parts,
		/// as in a..b, are still passed to QuoteIdentifier.
		/// </summary>
		protected override string QuoteIfNeeded(string unquotedIdentifier)
		{
			if (Utils.IsEmpty(unquotedIdentifier))
				return unquotedIdentifier;

			StringBuilder sb = new StringBuilder();
			string[] split = unquotedIdentifier.Split(new Char[] { '.' });
			for (int i = 0; i < split.Length; i++)
			{
				if (i > 0)
					sb.Append(".");
				sb.Append(SalesforceHelper.QuoteIdentifier(split[i]));
			}

			return sb.ToString();
		}

		/// <summary>
		/// Each read gives a new helper created without a service provider.
		/// </summary>
		protected override ConnectionHelperService ConnectionHelperService
		{
			get { return new SalesforceConnectionHelper((IServiceProvider)null); }
		}
	}
	#endregion
}
