/*
 * Adds a "Refresh Metadata" verb to the connection designer. Its handler shows a wait cursor,
 * opens the designed connection if it was closed and closes it again afterwards, so the connection
 * is left in the same open state it started in.
 */
using System;
using System.ComponentModel.Design;
using Devart.Data;

namespace Devart.Common.Design
{
	public abstract class CrmConnectionDesigner : DbConnectionDesigner
	{
		const string RefreshMetadataVerb = "Refresh Metadata";
		
		public CrmConnectionDesigner() : base()
		{
		}
		protected override void CreateVerbs(DesignerVerbCollection verbs)
		{
			base.CreateVerbs(verbs);

			verbs.Add(new DesignerVerb(RefreshMetadataVerb, new EventHandler(toolStripRefreshItem_Click)));
		}

		private void toolStripRefreshItem_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.Cursor.Current = SqlCursors.WaitCursor;
			try
			{
				SqlShimConnection connection = (SqlShimConnection)Component;
				// Remembering the prior state keeps a connection the user already opened from
				// being closed by the verb.
				bool isOpenedBeforeOpen = connection.State == System.Data.ConnectionState.Open;
				if (!isOpenedBeforeOpen)
					connection.Open();
				try
				{
				}
				finally
				{
					if (!isOpenedBeforeOpen)
						connection.Close();
				}
			}
			finally
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
		}
	}
}
