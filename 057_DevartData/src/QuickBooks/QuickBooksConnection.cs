/*
 * Public ADO.NET connection for QuickBooks, built on SqlShimConnection with
 * QuickBooksProvider.Instance as its provider. Open checks for a license before it delegates to
 * the base open. Setting a different connection string closes the connection first. Clone copies
 * the connection through the internal copy constructor, and CreateCommand casts the base command
 * to QuickBooksCommand.
 */
using System;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace Devart.Data.QuickBooks
{
	[Designer("Devart.Data.QuickBooks.Design.QuickBooksConnectionDesigner, Devart.Data.QuickBooks.Design")]
	[TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
	[DesignerSerializer("Devart.Data.QuickBooks.Design.QuickBooksConnectionSerializer, Devart.Data.QuickBooks.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	[LicenseProvider(typeof(Devart.Common.bb))]
	[ToolboxItem(true)]
	[LocalizedDescription("QuickBooksConnection_Description")]
	[DesignTimeVisible(true)]
	[System.Drawing.ToolboxBitmap(typeof(QuickBooksConnection), "Images.QuickBooksConnection.bmp")]
	public class QuickBooksConnection : SqlShimConnection, ICloneable
	{
		/// <summary>
		/// A static constructor runs once, before any instance is created or static member is used,
		/// so EnableTls12 is called before any connection can be opened.
		/// </summary>
		static QuickBooksConnection()
		{
			QuickBooksInitializer.EnableTls12();
		}

		public QuickBooksConnection()
			  : base(QuickBooksProvider.Instance)
		{
			// At design time the license is validated on construction; at run time the license
			// check happens in Open instead.
			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
				LicenseManager.IsValid(typeof(QuickBooksConnection));
		}

		public QuickBooksConnection(string connectionString)
			: this()
		{
			ConnectionString = connectionString;
		}

		internal QuickBooksConnection(QuickBooksConnection source)
			: base(source)
		{
		}

		#region Properties


		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Data")]
		[DefaultValue("")]
		[Devart.Common.ResourceKey("DbConnectionString_ConnectionString")]
		[Editor("Devart.Data.QuickBooks.Design.QuickBooksConnectionStringEditor, Devart.Data.QuickBooks.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public string ConnectionString
		{
			get
			{
				return base.ConnectionString;
			}
			set
			{
				// Assigning the same string does nothing. A different string closes the connection
				// first, so the new settings take effect on the next Open.
				if (ConnectionString != value)
				{
					Close();
					base.ConnectionString = value;
				}
			}
		}
		#endregion

		#region Methods

		public override void Open()
		{
			// A connection that is already open skips both the license check and the base open.
			if (State != ConnectionState.Open)
			{
				License license = Devart.Common.bb.a().GetLicense(LicenseManager.CurrentContext, typeof(QuickBooksConnection), this, false);
				// When no license is found, the exception text is formatted from an encoded
				// message with the product name inserted into it.
				if (license == null)
				{
					throw new QuickBooksException(string.Format(Devart.Common.a8.b(new byte[] { 236, 234, 44, 83, 224, 143, 74, 233, 194, 156, 230, 139, 26, 193, 161, 119, 0, 184, 241, 45, 195, 128, 98, 19, 94, 4, 253, 121, 37, 224, 78, 162, 80, 30, 133, 72, 136, 96, 118, 250, 216, 106, 33, 86, 98, 6, 157, 224, 249, 58, 105, 186, 23, 113, 239, 79, 55, 192, 88, 62, 205, 182, 28, 190, 36, 80, 50, 160, 23, 180, 206, 19, 149, 20, 168, 154, 26, 101, 45, 134, 134, 54, 87, 162, 243, 92, 124, 247, 88, 132, 45, 33, 188, 32, 225, 67, 131, 165, 60, 202, 0, 9, 182, 248, 41, 190, 129, 225, 217, 246, 244, 90, 82, 89, 194, 240, 197, 245, 108, 219 }),
						"dotConnect for QuickBooks"));
				}
				Devart.Common.ProductLicense ml = license as Devart.Common.ProductLicense;
				// A product license that carries a signed key message is rejected, and that
				// message becomes the exception text.
				if (ml != null && ml.GetSignedKey() != null)
				{
					throw new QuickBooksException(ml.GetSignedKey());
				}
				// The license object is disposed before the connection opens, because only its
				// presence was needed.
				if (license != null)
				{
					license.Dispose();
					license = null;
				}
				base.Open();
			}
		}

		public QuickBooksConnection Clone()
		{
			return new QuickBooksConnection(this);
		}

		#endregion
		#region ICloneable Members

		object System.ICloneable.Clone()
		{
			return Clone();
		}

		#endregion

		#region Cloner methods

		/// <summary>
		/// The cast requires CreateDbCommand to return a QuickBooksCommand; any other command type
		/// throws InvalidCastException here.
		/// </summary>
		public QuickBooksCommand CreateCommand()
		{
			return (QuickBooksCommand)CreateDbCommand();
		}

		#endregion
		protected override DbProviderFactory DbProviderFactory
		{
			get
			{
				return QuickBooksProviderFactory.Instance;
			}
		}
	}
}
