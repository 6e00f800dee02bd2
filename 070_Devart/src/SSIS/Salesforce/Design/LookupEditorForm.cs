/*
 * Edits a Salesforce lookup component's stored settings: its runtime connection and its "Lookup
 * Object", "Constraints" and "LookupFields" custom properties. The constructor loads the stored
 * strings, and form_Shown rebuilds the controls from them: it selects the connection, loads the
 * object's columns over that connection, lists the input columns and refills the constraint grid.
 * The object list is fetched from the server on drop-down, and only after the connection changes.
 * OK validates the choices, writes them back, sets the constrained input columns to read-only, and
 * reinitializes metadata only when the object or lookup fields differ from the loaded values.
 */
#region Using Directives

using System; 
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing; 
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime; 
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using Devart.Data.Salesforce; 
using Devart.SSIS.Salesforce;

#endregion Using Directives

namespace Devart.SSIS.Salesforce.Design
{
	class LookupEditorForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Drop-down entry for one upstream column, keeping its lineage ID and SSIS type for later
		/// mapping. ToString is the cell text: the plain name, or "parentTable.name" once the flag
		/// is set. Equals compares that text, including against a plain string, which is what lets
		/// InputColumns.Items.IndexOf(cellValue) find the item behind a grid cell.
		/// </summary>
		private class InputColumnItem
		{
			private int lineageID;
			private string name;
			private string parentTable;
			private Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType;
			/// <summary>
			/// Set through SetIsSelected; it only switches the display text to the qualified form.
			/// </summary>
			private bool isDuplicate;

			public InputColumnItem(int lineageID, string name, string parentTable, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType)
			{
				this.lineageID = lineageID;
				this.name = name;
				this.parentTable = parentTable;
				this.dataType = dataType;
			}

			public int GetLineageId()
			{
				return lineageID;
			}

			public Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType GetDataType()
			{
				return dataType;
			}

			public bool GetIsSelected()
			{
				return isDuplicate;
			}

			public void SetIsSelected(bool value)
			{
				isDuplicate = value;
			}

			public override string ToString()
			{
				if (isDuplicate)
					return parentTable + "." + name;
				else
					return name;
			}

			/// <summary>
			/// Because equality rests on ToString, changing the flag changes which strings and
			/// items this one matches.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (obj is string)
				{
					string str = (string)obj;
					return this.ToString() == str;
				}
				else if (obj is InputColumnItem)
				{
					return this.ToString() == ((InputColumnItem)obj).ToString();
				}
				else
					return false;
			}
		}

		#region Fields

		private IDTSComponentMetaData100 componentMetadata;
		private IServiceProvider sp;
		private Connections connections;

		/// <summary>
		/// The three prev* values are loaded by GetParamValues. form_Shown rebuilds the grid from
		/// prevConstraints, RefreshKeyColumnTypes pre-checks the lookup list from prevLookupFields,
		/// and btOk_Click compares against the object and field values to decide whether to
		/// reinitialize.
		/// </summary>
		private string prevLookupObject;
		private string prevConstraints = string.Empty;
		private string prevLookupFields = string.Empty;

		/// <summary>
		/// Starts true so that the first object drop-down loads the catalog, and is set again
		/// whenever a real connection is picked.
		/// </summary>
		private bool isConnectionChanged = true;

		private System.Windows.Forms.ComboBox cbObjects;
		private System.Windows.Forms.Label lbObject;
		private System.Windows.Forms.ComboBox cbConnection;
		private System.Windows.Forms.Label lbConnection;
		private System.Windows.Forms.Panel pnMainF;
		private System.Windows.Forms.Panel pnBottom;
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.DataGridViewComboBoxColumn InputColumns;
		private System.Windows.Forms.DataGridViewComboBoxColumn KeyColumns;
		private System.Windows.Forms.Label lbConstraint;
		protected System.Windows.Forms.DataGridView ConstraintGrid;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel pnMain;
		private Label lbLookup;
		private CheckedListBox clbLookup;
		/// <summary>
		/// Column name to SSIS type for the current object; filled by RefreshKeyColumnTypes and
		/// read when constraint pairs are type-checked.
		/// </summary>
		private Dictionary<string, DataType> keyColumnTypes = new Dictionary<string, DataType>();

		#endregion Fields

		#region Constructor

		/// <summary>
		/// GetParamValues must run here, before form_Shown reads the prev* fields.
		/// </summary>
		public LookupEditorForm(IServiceProvider serviceProvider, IDTSComponentMetaData100 dtsComponentMetadata, Connections conn)
		{
			InitializeComponent();
			this.componentMetadata = dtsComponentMetadata;
			this.sp = serviceProvider;
			this.connections = conn;

			GetParamValues();

			Icon = new System.Drawing.Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("Devart.SSIS.Salesforce.Images.sflookup.ico"));
		}

		#endregion Constructor

		#region Form event handlers methods

		/// <summary>
		/// Order matters here: RefreshKeyColumnTypes clears the grid and refills KeyColumns before
		/// the stored constraint rows are added, because a row whose key column is not in
		/// KeyColumns gets an empty key cell.
		/// </summary>
		private void form_Shown(object sender, EventArgs e)
		{
			IDTSRuntimeConnection100 rtc = null;
			// Any exception from the lookup by name is swallowed, leaving rtc null and no
			// connection preselected.
			try { rtc = componentMetadata.RuntimeConnectionCollection["Devart Salesforce"]; }//constant value
			catch { }

			if (rtc != null && !String.IsNullOrEmpty(rtc.ConnectionManagerID))
			{
				ConnectionManager cm = null;
				try { cm = connections[rtc.ConnectionManagerID]; }
				catch { }

				if (cm != null)
				{
					// Selecting the added item raises cbConnection_SelectedIndexChanged, which
					// sets isConnectionChanged.
					int index = cbConnection.Items.Add(new ConnectionItem(cm.Name, cm));
					cbConnection.SelectedIndex = index;
				}
			}
			cbObjects.Text = (string)componentMetadata.CustomPropertyCollection["Lookup Object"].Value;
			RefreshKeyColumnTypes();

			this.InputColumns.Items.Clear();
			// The empty first entry lets a cell be set back to nothing.
			this.InputColumns.Items.Add(string.Empty);
			// Columns with the same name get qualified by source. For example, with "Id" from
			// sources A and B, the first one is added as "Id". The second finds it, both are
			// flagged, and their texts "A.Id" and "B.Id" differ, so B is added and A now shows
			// "A.Id". If both texts still match, A's flag is reset and the new item is dropped.
			foreach (IDTSVirtualInputColumn100 vInputCol in componentMetadata.InputCollection[0].GetVirtualInput().VirtualInputColumnCollection)
			{
				var inputCol = new InputColumnItem(vInputCol.LineageID, vInputCol.Name, vInputCol.SourceComponent, vInputCol.DataType);
				int index = InputColumns.Items.IndexOf(inputCol);
				if (index == -1)
					InputColumns.Items.Add(inputCol);
				else
				{
					InputColumnItem ic = (InputColumnItem)InputColumns.Items[index];
					ic.SetIsSelected(true);
					inputCol.SetIsSelected(true);
					if (!ic.Equals(inputCol))
						InputColumns.Items.Add(inputCol);
					else
						ic.SetIsSelected(false);
				}
			}

			// Stored format is "input=key;input=key". Empty entries are dropped, and a part that
			// doesn't split into exactly two pieces yields a blank row.
			string[] parts = prevConstraints.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

			// These are the component's attached input columns, which btOk_Click names with
			// InputColumnItem.ToString(). A stored input name survives only if that column is
			// still attached.
			List<string> inputColNames = new List<string>();
			for (int i = 0; i < componentMetadata.InputCollection[0].InputColumnCollection.Count; i++)
				inputColNames.Add(componentMetadata.InputCollection[0].InputColumnCollection[i].Name);

			for (int i = 0; i < parts.Length; i++)
			{
				string[] complParts = i < parts.Length ? parts[i].Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries) : new string[] { "", "" };

				string inputCol;
				string keyCol;
				if (complParts.Length == 2)
				{
					 inputCol = complParts[0].Trim(new char[] { ' ' });
					 keyCol   = complParts[1].Trim(new char[] { ' ' });
				}
				else
				{
					 inputCol = "";
					 keyCol   = "";
				}
				if (!KeyColumns.Items.Contains(keyCol))
					keyCol = "";
				if (!inputColNames.Contains(inputCol))
					inputCol = "";

				this.ConstraintGrid.Rows.Add(new object[] { inputCol, keyCol });
			}
		}

		/// <summary>
		/// Rebuilds the list on each drop-down: the two placeholder items, then every connection
		/// manager whose inner object is a SalesforceConnectionManager. The list always holds at
		/// least the two placeholders, so the combo is always cleared and refilled.
		/// </summary>
		private void cbConnection_DropDown(object sender, EventArgs e)
		{
			if (connections == null)
				return;

			List<ConnectionItem> connList = new List<ConnectionItem>();
			connList.Add(ConnectionItem.NotSelectedItem);
			connList.Add(ConnectionItem.CreateNewConnItem);

			ConnectionEnumerator enumerator = connections.GetEnumerator();
			while (enumerator.MoveNext())
			{
				ConnectionManager conn = enumerator.Current;
				if (conn.InnerObject as SalesforceConnectionManager != null)
					connList.Add(new ConnectionItem(conn.Name, conn));
			}

			if (connList.Count > 0)
			{
				cbConnection.Items.Clear();
				cbConnection.Items.AddRange(connList.ToArray());
			}
		}

		/// <summary>
		/// "Create new" asks the SSIS connection service for a "DevartSalesforce" manager. If
		/// exactly one is returned, it is added and selected, which re-enters this handler with a
		/// real item. Otherwise the selection falls back to the placeholder. Any real connection
		/// marks the object catalog for reload.
		/// </summary>
		private void cbConnection_SelectedIndexChanged(object sender, EventArgs e)
		{
			ComboBox combo = (ComboBox)sender;
			ConnectionItem item = (ConnectionItem)combo.SelectedItem;
			if (item.IsCreateNewConn)
			{
				IDtsConnectionService conService = (IDtsConnectionService)sp.GetService(typeof(IDtsConnectionService));
				ArrayList result = conService.CreateConnection("DevartSalesforce");

				if (result.Count == 1)
				{
					ConnectionManager newConn = (ConnectionManager)result[0];
					int index = combo.Items.Add(new ConnectionItem(newConn.Name, newConn));
					combo.SelectedIndex = index;
				}
				else
				{
					combo.SelectedItem = ConnectionItem.NotSelectedItem;
				}
			}
			else if(!item.IsNotSelected)
				isConnectionChanged = true;
		}

		/// <summary>
		/// Each failed check shows a message and returns, so the dialog stays open with the user's
		/// edits intact.
		/// </summary>
		private void btOk_Click(object sender, EventArgs e)
		{
			CManagedComponentWrapper instance = componentMetadata.Instantiate();

			ConnectionItem item = this.cbConnection.SelectedItem as ConnectionItem;
			if (item == null || item.IsNotSelected)
			{
				MessageBox.Show("Please select а Salesforce connection manager.", "Devart Salesforce Source Editor", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			if (item.Connection != null)
			{
				componentMetadata.RuntimeConnectionCollection[0].ConnectionManager = DtsConvert.GetExtendedInterface(item.Connection);
				componentMetadata.RuntimeConnectionCollection[0].ConnectionManagerID = item.Connection.ID;
			}

			if (String.IsNullOrEmpty(cbObjects.Text))
			{
				MessageBox.Show("The Salesforce object is not specified.", "Devart Salesforce Source Editor", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			string errorMsg;
			if (!CheckConstraintPairsCompatible(out errorMsg))
			{
				MessageBox.Show(errorMsg, "Devart Salesforce Source Editor", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			componentMetadata.CustomPropertyCollection["Lookup Object"].Value = cbObjects.Text;
			
			// Pairs are joined as key=value with ';' between them. For example, rows (CustId,
			// AccountId) and (Region, Region__c) give "CustId=AccountId;Region=Region__c", which
			// form_Shown parses back.
			Dictionary<string, string> constraint = GetConstraint();
			string constraintStr = string.Empty;
			int i = 0;
			foreach (KeyValuePair<string, string> pair in constraint)
			{
				if (i > 0)
					constraintStr += ";";
				constraintStr += String.Format("{0}={1}", pair.Key, pair.Value);
				i++;
			} 
			componentMetadata.CustomPropertyCollection["Constraints"].Value = constraintStr;

			// The attached input columns are replaced by exactly the constraint's input columns,
			// marked read-only and renamed to their display text. IndexOf(pair.Key) finds each
			// item through InputColumnItem.Equals on the cell string.
			IDTSInput100 input = componentMetadata.InputCollection[0];
			IDTSVirtualInput100 vInput = input.GetVirtualInput();
			input.InputColumnCollection.RemoveAll();
			IDTSVirtualInputColumn100 vColumn = null;
			foreach (KeyValuePair<string, string> pair in constraint)
			{
				InputColumnItem inputCol = (InputColumnItem)InputColumns.Items[InputColumns.Items.IndexOf(pair.Key)];
				vColumn = vInput.VirtualInputColumnCollection.GetVirtualInputColumnByLineageID(inputCol.GetLineageId());
				if (vColumn != null)
					instance.SetUsageType(input.ID, vInput, vColumn.LineageID, DTSUsageType.UT_READONLY).Name = inputCol.ToString();
			}

			string lookupFields = GetLookupFields();
			componentMetadata.CustomPropertyCollection["LookupFields"].Value = lookupFields;
			// Reinitializing happens only when the object or the lookup field list changed from
			// the loaded values. Any failure in acquiring or reinitializing is swallowed, and
			// connections are released either way.
			if (prevLookupObject != cbObjects.Text || prevLookupFields != lookupFields)
			{
				try
				{
					instance.AcquireConnections(null);
					instance.ReinitializeMetaData();
				}
				catch
				{
				}
				finally
				{
					instance.ReleaseConnections();
				}
			}

			this.Close();
			// ShowDialog then returns OK, which SalesforceLookupComponentUI.Edit reports as true.
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Hits the server at most once for each connection change.
		/// </summary>
		private void cbObjects_DropDown(object sender, EventArgs e)
		{
			if (isConnectionChanged)
			{
				RefreshCatalog();
				isConnectionChanged = false;
			}
		}

		/// <summary>
		/// Wired both to the grid and to the editing combo, so Delete empties the current cell in
		/// either state.
		/// </summary>
		private void dgViewConstraint_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete && ConstraintGrid.CurrentCell != null)
				ConstraintGrid.CurrentCell.Value = string.Empty;
		}

		/// <summary>
		/// Removes the current row once both of its cells are empty, unless it is the new-row
		/// placeholder. The handler is detached around the removal so that Rows.Remove and clearing
		/// CurrentCell don't re-enter it.
		/// </summary>
		private void dgViewConstraint_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0 || e.ColumnIndex < 0)
				return;

			if (String.IsNullOrEmpty((string)ConstraintGrid[0, e.RowIndex].Value) &&
				String.IsNullOrEmpty((string)ConstraintGrid[1, e.RowIndex].Value) &&
				!ConstraintGrid.CurrentRow.IsNewRow)
			{
				ConstraintGrid.CellValueChanged -= new DataGridViewCellEventHandler(dgViewConstraint_CellValueChanged);
				ConstraintGrid.Rows.Remove(ConstraintGrid.CurrentRow);
				ConstraintGrid.CurrentCell = null;
				ConstraintGrid.CellValueChanged += new DataGridViewCellEventHandler(dgViewConstraint_CellValueChanged);
			}
		}

		/// <summary>
		/// Removes itself after the first call, so these hooks are attached once rather than on
		/// every edit.
		/// </summary>
		private void dgViewConstraint_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			((ComboBox)e.Control).SelectedIndexChanged += new EventHandler(sqlV2Lookup_SelectedIndexChanged);
			((ComboBox)e.Control).KeyDown += new KeyEventHandler(dgViewConstraint_KeyDown);
			ConstraintGrid.EditingControlShowing -= new DataGridViewEditingControlShowingEventHandler(dgViewConstraint_EditingControlShowing);
		}

		/// <summary>
		/// Pushes the combo choice into the cell right away, so CellValueChanged runs while editing
		/// and not only when the cell is left.
		/// </summary>
		private void sqlV2Lookup_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (ConstraintGrid.CurrentCell.Value != ((DataGridViewComboBoxEditingControl)sender).EditingControlFormattedValue)
				ConstraintGrid.CurrentCell.Value = ((DataGridViewComboBoxEditingControl)sender).EditingControlFormattedValue;
		}

		#endregion Form event handlers methods

		#region Helper Methods
		/// <summary>
		/// Throws if nothing real is selected, since the placeholders carry no Connection. The
		/// caller receives an open connection and must close it; both callers do so in finally.
		/// </summary>
		private SalesforceConnection GetConnection()
		{
			ConnectionItem item = this.cbConnection.SelectedItem as ConnectionItem;
			if (item == null || item.Connection == null)
				throw new Exception("Connection manager is not selected.");

			SalesforceConnection sfConn = (SalesforceConnection)item.Connection.AcquireConnection(null);
			sfConn.Open();
			return sfConn;
		}

		/// <summary>
		/// Changing the object wipes the constraint grid, key columns, lookup list and type map.
		/// With no object named, everything stays empty. Otherwise each column of the object
		/// becomes a key choice and a lookup entry, checked when its name equals a trimmed entry of
		/// prevLookupFields, and gets an SSIS type from MetaDataProvider.
		/// </summary>
		private void RefreshKeyColumnTypes()
		{
			ConstraintGrid.Rows.Clear();
			this.KeyColumns.Items.Clear();
			this.KeyColumns.Items.Add(string.Empty);
			clbLookup.Items.Clear();
			keyColumnTypes.Clear();

			string[] checkedLookupColumns = prevLookupFields.Split(new char[] { ';' });
			
			if (!String.IsNullOrEmpty(cbObjects.Text))
			{
				SalesforceConnection connection = null;
				try
				{
					this.Cursor = Cursors.WaitCursor;
					connection = GetConnection();
					DataTable table = MetaDataProvider.GetColumns(MetaDataProvider.ExtractObjectName(cbObjects.Text), connection);

					foreach (DataRow row in table.Rows)
					{
						string keyColumn = (string)row[SchemaTableColumn.ColumnName];
						KeyColumns.Items.Add(keyColumn);
						clbLookup.Items.Add(keyColumn, checkedLookupColumns.Any(col => col.Trim(new char[] { ' ' }) == keyColumn));

						string typeName;
						DataType type;
						int length;
						int precision, scale, subType; uint flags;

						MetaDataProvider.GetDotNetAndSSISType((string)row["IS_IDREF"] == "true", (string)row["IS_NILLABLE"] == "true", (string)row["NUMERIC_PRECISION"],
							(string)row["NUMERIC_SCALE"], (Int16)row["CHARACTER_MAXIMUM_LENGTH"], (string)row["SS_DATA_TYPE"], out typeName, out type,
							out length, out precision, out scale, out subType, out flags);
						// Dictionary.Add throws on a repeated column name; the catch below turns
						// that into a message box, and items added before it remain.
						keyColumnTypes.Add(keyColumn, type);
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "Devart Salesforce Source Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				finally
				{
					this.Cursor = Cursors.Default;
					if (connection != null && connection.State == ConnectionState.Open)
						connection.Close();
				}
			}
		}

		/// <summary>
		/// Empties the object list and refills it with TABLE_NAME from SYS_TABLES; on error the
		/// list is left partial or empty, and the error is shown.
		/// </summary>
		private void RefreshCatalog()
		{
			SalesforceConnection connection = null;
			try
			{
				cbObjects.Items.Clear();
				this.Cursor = Cursors.WaitCursor;
				connection = GetConnection();

				using (SalesforceDataReader reader = new SalesforceCommand("SELECT TABLE_NAME, TABLE_TYPE, CUSTOM FROM \"SYS_TABLES\"", connection).ExecuteReader())
				{
					while (reader.Read())
						cbObjects.Items.Add(reader.GetString("TABLE_NAME"));
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Devart Salesforce Source Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				this.Cursor = Cursors.Default;
				if (connection != null && connection.State == ConnectionState.Open)
					connection.Close();
			}
		}

		/// <summary>
		/// Null property values become empty strings, so later comparisons and Split calls always
		/// get a string.
		/// </summary>
		private void GetParamValues()
		{
		    prevLookupObject = componentMetadata.CustomPropertyCollection["Lookup Object"].Value == null ? string.Empty : (string)componentMetadata.CustomPropertyCollection["Lookup Object"].Value;
			prevConstraints = componentMetadata.CustomPropertyCollection["Constraints"].Value == null ? string.Empty : (string)componentMetadata.CustomPropertyCollection["Constraints"].Value;
			prevLookupFields = componentMetadata.CustomPropertyCollection["LookupFields"].Value == null ? string.Empty : (string)componentMetadata.CustomPropertyCollection["LookupFields"].Value;
		}

		/// <summary>
		/// Checks each non-placeholder row. Exactly one empty cell fails, for example ("CustId",
		/// "") is not a pair. Two empty cells are skipped. A repeated input column fails. The input
		/// column's type and the key column's type must pass
		/// SalesforceLookup.SelectColumn_IsCompatible. The first failure sets errorMsg and returns
		/// false.
		/// </summary>
		private bool CheckConstraintPairsCompatible(out string errorMsg)
		{
			errorMsg = "";
			HashSet<string> usedInputCols = new HashSet<string>();
			for (int i = 0; i < ConstraintGrid.Rows.Count; i++)
			{
				DataGridViewRow row = ConstraintGrid.Rows[i];
				if (!row.IsNewRow)
				{
					string inputColStr = (string)row.Cells[0].Value;
					string keyColumn = (string)row.Cells[1].Value;

					bool isInputColStrNull = string.IsNullOrEmpty(inputColStr);
					bool isKeyColNull = string.IsNullOrEmpty(keyColumn);
					if (isInputColStrNull ^ isKeyColNull)
					{
						errorMsg = "Referential constraint columns are specified incorrectly. Referential columns must be specified in pairs.";
						return false;
					}
					if (isInputColStrNull)
						continue;
					if (!usedInputCols.Add(inputColStr))
					{
						errorMsg = "Each input column can be used in only one referential constraint pair.";
						return false;
					}

					DataType inputColType = ((InputColumnItem)InputColumns.Items[InputColumns.Items.IndexOf(inputColStr)]).GetDataType();
					DataType keyColType = keyColumnTypes[keyColumn];
					if (!SalesforceLookup.SelectColumn_IsCompatible(inputColType, keyColType))
					{
						errorMsg = SR.GetString("The input column named {0} and key column named {1} have incompatible data types.", inputColStr.ToString(), keyColumn);
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Skips rows with an empty input cell. Since validation has already rejected repeated
		/// inputs and half-filled pairs, Add meets no duplicate keys and every key maps to a key
		/// column.
		/// </summary>
		private Dictionary<string, string> GetConstraint()
		{
			Dictionary<string, string> constraint = new Dictionary<string,string>();
			foreach (DataGridViewRow row in ConstraintGrid.Rows)
				if (!row.IsNewRow && !string.IsNullOrEmpty((string)row.Cells[0].Value))
					constraint.Add((string)row.Cells[0].Value, (string)row.Cells[1].Value);
			return constraint;
		}

		/// <summary>
		/// Joins the checked column names with ';', so "Name" and "Phone" checked give
		/// "Name;Phone", the format RefreshKeyColumnTypes splits again.
		/// </summary>
		private string GetLookupFields()
		{
			string ret = string.Empty;
			int i = 0;
			foreach (string str in clbLookup.CheckedItems)
			{
				if (i > 0)
					ret += ";";
				ret += str;
				i++;
			}
			return ret;
		}

		/// <summary>
		/// Picking another object reloads its columns and clears any constraint rows.
		/// </summary>
		private void cbObjects_SelectedIndexChanged(object sender, EventArgs e)
		{
			RefreshKeyColumnTypes();
		}

		#endregion Helper Methods

		#region Windows code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LookupEditorForm));
			this.cbConnection = new System.Windows.Forms.ComboBox();
			this.lbConnection = new System.Windows.Forms.Label();
			this.pnMainF = new System.Windows.Forms.Panel();
			this.pnMain = new System.Windows.Forms.Panel();
			this.clbLookup = new System.Windows.Forms.CheckedListBox();
			this.lbLookup = new System.Windows.Forms.Label();
			this.ConstraintGrid = new System.Windows.Forms.DataGridView();
			this.InputColumns = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.KeyColumns = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.lbConstraint = new System.Windows.Forms.Label();
			this.cbObjects = new System.Windows.Forms.ComboBox();
			this.lbObject = new System.Windows.Forms.Label();
			this.pnBottom = new System.Windows.Forms.Panel();
			this.btOk = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.pnMainF.SuspendLayout();
			this.pnMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ConstraintGrid)).BeginInit();
			this.pnBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbConnection
			// 
			this.cbConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbConnection.BackColor = System.Drawing.SystemColors.Window;
			this.cbConnection.DropDownHeight = 50;
			this.cbConnection.FormattingEnabled = true;
			this.cbConnection.IntegralHeight = false;
			this.cbConnection.Location = new System.Drawing.Point(136, 27);
			this.cbConnection.Name = "cbConnection";
			this.cbConnection.Size = new System.Drawing.Size(364, 21);
			this.cbConnection.TabIndex = 2;
			this.cbConnection.DropDown += new System.EventHandler(this.cbConnection_DropDown);
			this.cbConnection.SelectedIndexChanged += new System.EventHandler(this.cbConnection_SelectedIndexChanged);
			// 
			// lbConnection
			// 
			this.lbConnection.AutoSize = true;
			this.lbConnection.Location = new System.Drawing.Point(13, 30);
			this.lbConnection.Name = "lbConnection";
			this.lbConnection.Size = new System.Drawing.Size(117, 13);
			this.lbConnection.TabIndex = 1;
			this.lbConnection.Text = "Salesforce &Connection:";
			// 
			// pnMainF
			// 
			this.pnMainF.Controls.Add(this.pnMain);
			this.pnMainF.Controls.Add(this.pnBottom);
			this.pnMainF.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnMainF.Location = new System.Drawing.Point(0, 0);
			this.pnMainF.Name = "pnMainF";
			this.pnMainF.Size = new System.Drawing.Size(523, 551);
			this.pnMainF.TabIndex = 1;
			// 
			// pnMain
			// 
			this.pnMain.Controls.Add(this.clbLookup);
			this.pnMain.Controls.Add(this.lbLookup);
			this.pnMain.Controls.Add(this.ConstraintGrid);
			this.pnMain.Controls.Add(this.lbConstraint);
			this.pnMain.Controls.Add(this.cbConnection);
			this.pnMain.Controls.Add(this.lbConnection);
			this.pnMain.Controls.Add(this.cbObjects);
			this.pnMain.Controls.Add(this.lbObject);
			this.pnMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnMain.Location = new System.Drawing.Point(0, 0);
			this.pnMain.Name = "pnMain";
			this.pnMain.Size = new System.Drawing.Size(523, 501);
			this.pnMain.TabIndex = 1;
			// 
			// clbLookup
			// 
			this.clbLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.clbLookup.CheckOnClick = true;
			this.clbLookup.FormattingEnabled = true;
			this.clbLookup.Location = new System.Drawing.Point(13, 132);
			this.clbLookup.Name = "clbLookup";
			this.clbLookup.Size = new System.Drawing.Size(271, 169);
			this.clbLookup.TabIndex = 8;
			// 
			// lbLookup
			// 
			this.lbLookup.AutoSize = true;
			this.lbLookup.Location = new System.Drawing.Point(13, 113);
			this.lbLookup.Name = "lbLookup";
			this.lbLookup.Size = new System.Drawing.Size(89, 13);
			this.lbLookup.TabIndex = 7;
			this.lbLookup.Text = "&Lookup Columns:";
			// 
			// ConstraintGrid
			// 
			this.ConstraintGrid.AllowUserToResizeRows = false;
			this.ConstraintGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ConstraintGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.ConstraintGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.ConstraintGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.InputColumns,
            this.KeyColumns});
			this.ConstraintGrid.Location = new System.Drawing.Point(13, 341);
			this.ConstraintGrid.MultiSelect = false;
			this.ConstraintGrid.Name = "dgViewConstraint";
			this.ConstraintGrid.RowHeadersVisible = false;
			this.ConstraintGrid.Size = new System.Drawing.Size(487, 160);
			this.ConstraintGrid.TabIndex = 6;
			this.ConstraintGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgViewConstraint_CellValueChanged);
			this.ConstraintGrid.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgViewConstraint_EditingControlShowing);
			this.ConstraintGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgViewConstraint_KeyDown);
			// 
			// InputColumns
			// 
			this.InputColumns.DisplayStyleForCurrentCellOnly = true;
			this.InputColumns.HeaderText = "Input Columns";
			this.InputColumns.Name = "InputColumns";
			// 
			// KeyColumns
			// 
			this.KeyColumns.DisplayStyleForCurrentCellOnly = true;
			this.KeyColumns.HeaderText = "Key Columns";
			this.KeyColumns.Name = "KeyColumns";
			// 
			// lbConstraint
			// 
			this.lbConstraint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lbConstraint.AutoSize = true;
			this.lbConstraint.Location = new System.Drawing.Point(13, 322);
			this.lbConstraint.Name = "lbConstraint";
			this.lbConstraint.Size = new System.Drawing.Size(111, 13);
			this.lbConstraint.TabIndex = 5;
			this.lbConstraint.Text = "&Referential Constraint:";
			// 
			// cbObjects
			// 
			this.cbObjects.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbObjects.BackColor = System.Drawing.SystemColors.Window;
			this.cbObjects.Location = new System.Drawing.Point(136, 69);
			this.cbObjects.Name = "cbObjects";
			this.cbObjects.Size = new System.Drawing.Size(148, 21);
			this.cbObjects.TabIndex = 4;
			this.cbObjects.DropDown += new System.EventHandler(this.cbObjects_DropDown);
			this.cbObjects.SelectedIndexChanged += new System.EventHandler(this.cbObjects_SelectedIndexChanged);
			// 
			// lbObject
			// 
			this.lbObject.AutoSize = true;
			this.lbObject.Location = new System.Drawing.Point(13, 72);
			this.lbObject.Name = "lbObject";
			this.lbObject.Size = new System.Drawing.Size(80, 13);
			this.lbObject.TabIndex = 3;
			this.lbObject.Text = "Lookup &Object:";
			// 
			// pnBottom
			// 
			this.pnBottom.Controls.Add(this.btOk);
			this.pnBottom.Controls.Add(this.btCancel);
			this.pnBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnBottom.Location = new System.Drawing.Point(0, 501);
			this.pnBottom.Name = "pnBottom";
			this.pnBottom.Size = new System.Drawing.Size(523, 50);
			this.pnBottom.TabIndex = 2;
			// 
			// btOk
			// 
			this.btOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btOk.Location = new System.Drawing.Point(355, 15);
			this.btOk.Name = "btOk";
			this.btOk.Size = new System.Drawing.Size(75, 23);
			this.btOk.TabIndex = 1;
			this.btOk.Text = "OK";
			this.btOk.UseVisualStyleBackColor = true;
			this.btOk.Click += new System.EventHandler(this.btOk_Click);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(440, 15);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 23);
			this.btCancel.TabIndex = 2;
			this.btCancel.Text = "Cancel";
			this.btCancel.UseVisualStyleBackColor = true;
			// 
			// LookupEditorForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(523, 551);
			this.Controls.Add(this.pnMainF);
			this.MinimumSize = new System.Drawing.Size(530, 580);
			this.Name = "SalesforceLookupEditor";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Devart Salesforce Lookup Editor";
			this.Shown += new System.EventHandler(this.form_Shown);
			this.pnMainF.ResumeLayout(false);
			this.pnMain.ResumeLayout(false);
			this.pnMain.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.ConstraintGrid)).EndInit();
			this.pnBottom.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}

	/// <summary>
	/// Entry of the connection combo, shown by name. The two static placeholders come from the
	/// private constructor and have a null Connection; the public constructor requires a non-empty
	/// name and a manager.
	/// </summary>
	class ConnectionItem
	{
		string name;
		ConnectionManager connection;
		
		bool isNotSelected = false;
		bool isCreateNewConn = false;
		/// <summary>
		/// Shared instances; cbConnection_SelectedIndexChanged selects NotSelectedItem by
		/// reference.
		/// </summary>
		static public ConnectionItem NotSelectedItem = new ConnectionItem("<Connection Manager is not selected>", "NotSelected");
		static public ConnectionItem CreateNewConnItem = new ConnectionItem("<Create New Salesforce Connection Manager...>", "CreateNewConn");

		private ConnectionItem(string name, string type)
		{
			this.name = name;
			if (type == "NotSelected")
				isNotSelected = true;
			else if (type == "CreateNewConn")
				isCreateNewConn = true;
		}

		public ConnectionItem(string name, ConnectionManager conn)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");
			if (conn == null)
				throw new ArgumentNullException("conn");
			this.name = name;
			this.connection = conn;
		}

		public override string ToString()
		{
			return name;
		}

		public bool IsNotSelected
		{ 
			get { return isNotSelected; }
		}

		public bool IsCreateNewConn
		{
			get { return isCreateNewConn; }
		}

		public ConnectionManager Connection
		{
			get { return connection; }
		}
	}

}
