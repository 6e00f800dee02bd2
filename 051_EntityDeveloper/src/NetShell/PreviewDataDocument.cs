/*
 * Document that shows previewed data in a single ViewDataFrame view, built either from a model
 * query executor or from a database data adapter. Saving, the modified flag and the RunQuery
 * command all defer to the frame. Closing clears the frame's data source and forces a garbage
 * collection.
 */
using System;
using Devart.Shell;
using Devart.Shell.Utils;
using EntityDeveloper.Dialogs;
using Devart.Shell.Studio;
using System.Data.Common;

namespace EntityDeveloper.NetShell {

	internal class PreviewDataDocument : EdModelDocument, IQueryDocument {
		private PreviewDataDocument(string name, string moniker, ViewDataFrame viewFrame) : base(DefaultViewName) {
			Name = name;
			this.moniker = moniker;

			viewFrame.AddSQLPage();
			InitView(viewFrame);
			IsNew = false;
			this.viewFrame = viewFrame;
			viewFrame.Document = this;
			RegisterCommandHandlers();
		}

		public PreviewDataDocument(string name, string moniker, ModelQueryExecutor executor)
			: this(name, moniker, new ViewDataFrame(executor)) {
		}

		public PreviewDataDocument(string name, string moniker, DbDataAdapter dataAdapter)
			: this(name, moniker, new ViewDataFrame(dataAdapter)) {
		}

		protected override IErrorProvider CreateErrorProvider() {
			return new PreviewDataDocumentErrorProvider(this);
		}

		private void InitView(ViewDataFrame control) {
			DocumentView view = new DocumentView(DefaultViewName, DefaultViewName, "PreviewData", string.Empty, -1);
			views.Add(view);
			view.Control = control;
			view.Visible = true;
		}

		#region Properties

		public override bool Modified {
			get { return viewFrame.IsModified; }
		}

		public override string Moniker {
			get { return this.moniker; }
		}

		#endregion

		public override void Save() {
			viewFrame.SaveChanges(false);
		}

		/// <summary>
		/// The target path, format and copy flag are ignored; changes go back through the frame
		/// just as in Save().
		/// </summary>
		public override void Save(string targetFilePath, int formatIndex, bool saveCopy) {
			viewFrame.SaveChanges(false);
		}

		public override void OnClose() {
			base.OnClose();
			viewFrame.ClearDataSource();
			// Runs a full collection and waits for pending finalizers after the frame drops its
			// data source.
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		void IQueryDocument.RunQuery() {
			viewFrame.OnRefresh();
		}

		bool IQueryDocument.ExecuteEnabled {
			get { return true; }
		}


		private void RegisterCommandHandlers() {
			// Ties the RunQuery command of the EdQueryCommands group to this document. Its update
			// handler reads ExecuteEnabled, which is always true, so the command stays enabled.
			RegisterCommandHandlers("RunQuery", "EdQueryCommands", new CommandHandler(RunQuery_Invoke), RunQuery_Update);
		}

		private void RunQuery_Invoke(ICommand command, ref CommandStatus status, object instance) {
			((IQueryDocument)this).RunQuery();
		}

		private void RunQuery_Update(ICommand command, ref CommandStatus status, object instance) {
			command.Enabled = ((IQueryDocument)this).ExecuteEnabled;
		}

		private const string DefaultViewName = "Text";

		private readonly string moniker;
		private ViewDataFrame viewFrame;
	}
}
