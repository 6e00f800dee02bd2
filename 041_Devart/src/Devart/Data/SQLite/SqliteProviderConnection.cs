using System;
using System.Globalization;

namespace Devart.Data.SQLite
{
	using Devart.Common;
	using System.Transactions;
	using System.Data;
	using System.Data.Common;
	using System.IO;

	/// <summary>
	/// Provider-side connection behind an owning SQLiteConnection; all settings are read from the
	/// ConnectionOptions2 stored in base.options.
	/// </summary>
	internal sealed class SqliteProviderConnection : ProviderConnectionBase
	{
		/// <summary>
		/// Native handle created in OpenDatabase; while it is null, IsClosed reports the connection
		/// as closed.
		/// </summary>
		private NativeDatabase database;
		/// <summary>
		/// Library version, fetched once by ClientVersion and then reused.
		/// </summary>
		private string clientVersion;
		private string databaseName;
		/// <summary>
		/// Normalized data source: ":memory:" in exact lowercase, "" for null, or a resolved file
		/// path for on-disk databases; the page_size check in ApplyPragmas reads it again.
		/// </summary>
		private string dataSource;

		/// <summary>
		/// The options must be stored before OpenDatabase runs, since every step reads them. The
		/// database field is still null here, so IsClosed returns true and a new instance always
		/// opens its database.
		/// </summary>
		public SqliteProviderConnection(ConnectionOptions2 what)
		{
			base.options = what;
			if (this.IsClosed())
				this.OpenDatabase();
		}
		/// <summary>
		/// Only a disposing call (arg true) resets the owner state and closes the native database.
		/// Any exception from that is swallowed so that disposal never throws.
		/// </summary>
		protected override void Dispose(bool arg)
		{
			try
			{
				if(arg)
				{
					base.SetOwnerState(0);
					this.TerminateConnection();
				}
			}
			catch
			{
				// ignore exceptions in Close while closing
			}
		}

		/// <summary>
		/// Opens the native database and applies the settings that must be in place before any
		/// other statement runs. Data-source cases: ":memory:" in any casing is an in-memory
		/// database, "file::memory:" or a "file:" URI containing "mode=memory" (spaces ignored) is
		/// also in memory, and any other non-empty value is treated as a file path.
		/// </summary>
		public void OpenDatabase()
		{
			try
			{
				// Any engine version other than 3 is rejected before a native object is created.
				if(this.GetOptions().GetVersion() != 3)
					throw new NotSupportedException("Only SQLite Version 3 is supported at this time");
				global::Devart.Data.SQLite.SqliteTrace.TraceOpenStep(0);

				this.dataSource = this.GetOptions().GetDataSource();
				// The casing is normalized so that the ordinal string.Equals test below, and the
				// same test in ApplyPragmas, can match a value such as ":MEMORY:".
				if(string.Compare(this.dataSource, ":memory:", StringComparison.OrdinalIgnoreCase) == 0)
					this.dataSource = ":memory:";
				else if(this.dataSource == null)
					this.dataSource = "";


				try
				{
					this.database = new NativeDatabase(this.GetOptions().GetUtf16(), this.GetOptions().GetDateTimeFormat());
					// Leading spaces are ignored, so " file:a.db" counts as a URI.
					bool isFileUri = this.dataSource.TrimStart(new char[] { ' ' }).StartsWith("file:", StringComparison.OrdinalIgnoreCase);
					// fileName is the string passed to the native open, while dataSource is the
					// path used for the existence check and for databaseName.
					string fileName = this.dataSource;
					bool isMemoryDatabase = !String.IsNullOrEmpty(this.dataSource) && (string.Equals(this.dataSource, ":memory:") ||
						this.dataSource.TrimStart(new char[] { ' ' }).StartsWith("file::memory:", StringComparison.OrdinalIgnoreCase) ||
						(isFileUri && dataSource.Replace(" ", "").IndexOf("mode=memory", StringComparison.OrdinalIgnoreCase) >= 0));

					// Only on-disk sources are resolved. A plain path also replaces fileName, but
					// a URI keeps its original text in fileName and only dataSource gets the
					// resolved form.
					if (!String.IsNullOrEmpty(this.dataSource) && !isMemoryDatabase)
					{
						this.dataSource = SqliteHelper.ResolveFilePath(this.dataSource);
						if (!isFileUri)
							fileName = this.dataSource;
					}

					// CEROD mode prefixes the open string with the password. For example, password
					// "p" and path "C:\a.db" give ":cerod:p:C:\a.db".
					if (this.GetOptions().GetEncryption() == EncryptionMode.CEROD)
						if (!isFileUri)
							fileName = string.Format(":cerod:{0}:", this.GetOptions().GetPassword()) + this.dataSource;
						else
							fileName = string.Format(":cerod:{0}:", this.GetOptions().GetPassword()) + fileName;

					// With FailIfMissing on an on-disk source, the file is first opened for
					// reading. FileMode.Open throws if the file does not exist, so no new database
					// is created. Any failure, including one from the native open inside the using
					// block, is rethrown as "Unable to open database file".
					if (this.GetOptions().GetFailIfMissing() && !String.IsNullOrEmpty(this.dataSource) && !isMemoryDatabase)
					{
						try
						{
							using (System.IO.FileStream f = new FileStream(this.dataSource, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
							{
								this.database.Open(fileName, this.GetOptions().GetEncryption(), this.GetOptions().GetPassword(), this.GetOptions().GetReadOnly());
							}
						}
						catch (Exception e)
						{
							throw new SQLiteException("Unable to open database file", e);
						}
					}
					else
					{
						this.database.Open(fileName, this.GetOptions().GetEncryption(), this.GetOptions().GetPassword(), this.GetOptions().GetReadOnly());
					}

					if (this.GetOptions().GetEncryption() == EncryptionMode.AES128 || this.GetOptions().GetEncryption() == EncryptionMode.AES192 || this.GetOptions().GetEncryption() == EncryptionMode.AES256 || this.GetOptions().GetEncryption() == EncryptionMode.Blowfish || this.GetOptions().GetEncryption() == EncryptionMode.Cast128 || this.GetOptions().GetEncryption() == EncryptionMode.RC4 || this.GetOptions().GetEncryption() == EncryptionMode.TripleDES)
					{
						if (this.GetOptions().GetPassword() != null)
						{
							global::Devart.Data.SQLite.SqliteTrace.TraceOpenStep(2);
							
							this.SetEncryption(this.GetOptions().GetEncryption());
							this.database.SetPassword(this.GetOptions().GetPassword());
						}
					}
					else if (this.GetOptions().GetEncryption() == EncryptionMode.SEE)
					{
						if (this.GetOptions().GetPassword() != null)
							this.database.SetPassword(this.GetOptions().GetPassword());
					}
					else if (this.GetOptions().GetEncryption() == EncryptionMode.SQLiteCrypt)
					{
						// SQLiteCrypt sends the key before the license. The SQLCipher branch below
						// uses the reverse order. Both skip a null or empty password.
						if (!string.IsNullOrEmpty(this.GetOptions().GetPassword()))
							this.SetKey(this.GetOptions().GetPassword());
						if (this.GetOptions().ad() != null)
							this.SetLicense(this.GetOptions().ad());
					}
					else if (this.GetOptions().GetEncryption() == EncryptionMode.SQLCipher)
					{
						if (this.GetOptions().ad() != null)
							this.SetCipherLicense(this.GetOptions().ad());
						if (!string.IsNullOrEmpty(this.GetOptions().GetPassword()))
							this.SetKey(this.GetOptions().GetPassword());
					}

					// Each non-empty ';'-separated entry other than "main" or "temp" (any casing)
					// is attached under an alias made from its file name without extension. For
					// example, "C:\data\orders.db" becomes ATTACH DATABASE 'C:\data\orders.db' AS
					// followed by "orders" quoted by QuoteString.
					if (this.GetOptions().GetAttach() != string.Empty)
					{
						string[] attachDatabases = this.GetOptions().GetAttach().Split(new char[] { ';' });
						foreach (string fileNameElement in attachDatabases)
						{
							if (fileNameElement != string.Empty && String.Compare(fileNameElement, "main", StringComparison.OrdinalIgnoreCase) != 0 && String.Compare(fileNameElement, "temp", StringComparison.OrdinalIgnoreCase) != 0)
							{
								NativeCommand command = new NativeCommand(this);
								command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "ATTACH DATABASE '{0}' AS {1}", EscapeLiteral(fileNameElement), SqliteHelper.QuoteString(Path.GetFileNameWithoutExtension(fileNameElement))));
								// With SEE and a non-empty password, each attached database is
								// opened with the same key through a KEY clause.
								if (this.GetOptions().GetEncryption() == EncryptionMode.SEE && !String.IsNullOrEmpty(this.GetOptions().GetPassword()))
									command.SetCommandText(command.GetCommandText() + " KEY '" + EscapeLiteral(this.GetOptions().GetPassword()) + "'");
								
								command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());

								command.ExecuteNonQuery();
								command.Dispose();
							}
						}
					}

					// query_only is issued only when the read-only and UTF-16 options are both
					// set.
					if (this.GetOptions().GetReadOnly() && this.GetOptions().GetUtf16())
					{
						NativeCommand command = new NativeCommand(this);
						command.SetCommandText("PRAGMA query_only=True");
						command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
						command.ExecuteNonQuery();
						command.Dispose();
					}

					// Extension loading needs both a non-empty list and the enable flag. Each
					// non-empty ';' entry is loaded with a null entry point.
					if (!String.IsNullOrEmpty(this.GetOptions().GetLoadExtension()) && this.GetOptions().GetEnableLoadExtension())
					{
						this.database.EnableExtensions(true);
						foreach (string funcDesc in this.GetOptions().GetLoadExtension().Split(new char[] { ';' }))
							if (!String.IsNullOrEmpty(funcDesc))
								this.database.LoadExtension(funcDesc, null);
					}

					// For a file source this is the bare file name, so "C:\data\main.db" gives
					// "main".
					this.databaseName = System.IO.Path.GetFileNameWithoutExtension(this.dataSource);
				}
				catch (SQLiteException nce)
				{
					throw nce;
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		private void ApplyPragmas()
		{
			try
			{
				NativeCommand command;
				if (this.GetOptions().GetAutoVacuum() != 0)
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA auto_vacuum={0}", (int)this.GetOptions().GetAutoVacuum()));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetCacheSize() != 2000)
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA cache_size={0}", this.GetOptions().GetCacheSize()));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetCaseSensitiveLike())
				{
					command = new NativeCommand(this);
					// Convert.ToInt32 turns the true flag into 1, so the statement reads
					// "case_sensitive_like =1".
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA case_sensitive_like ={0}", Convert.ToInt32(this.GetOptions().GetCaseSensitiveLike())));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetBusyTimeout() > 0)
				{
					this.GetStore().SetBusyTimeout(this.GetOptions().GetBusyTimeout());
				}
				if (!this.GetOptions().GetCountChanges())
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA count_changes={0}", Convert.ToInt32(!this.GetOptions().GetCountChanges())));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetFullColumnNames())
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA full_column_names={0}", Convert.ToInt32(this.GetOptions().GetFullColumnNames())));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetFullFsync())
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA fullfsync={0}", Convert.ToInt32(this.GetOptions().GetFullFsync())));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				command = new NativeCommand(this);
				// Sent on every open, as ON or OFF.
				command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA legacy_file_format={0}", this.GetOptions().GetLegacyFileFormat() ? "ON" : "OFF"));
				command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
				command.ExecuteNonQuery();
				command.Dispose();
				if (this.GetOptions().GetLocking() != 0)
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA locking_mode={0}", (SqliteConnectionStringBuilder.FormatLockingMode(this.GetOptions().GetLocking()))));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				// page_size is skipped for an empty data source and for in-memory databases. The
				// memory test repeats the one in OpenDatabase against the already normalized
				// dataSource.
				if (this.GetOptions().GetPageSize() != 1024)
				{
					bool isMemoryDatabase = !String.IsNullOrEmpty(this.dataSource) && (string.Equals(this.dataSource, ":memory:") ||
						this.dataSource.TrimStart(new char[] { ' ' }).StartsWith("file::memory:", StringComparison.OrdinalIgnoreCase) ||
						(this.dataSource.TrimStart(new char[] { ' ' }).StartsWith("file:", StringComparison.OrdinalIgnoreCase) && this.dataSource.Replace(" ", "").IndexOf("mode=memory", StringComparison.OrdinalIgnoreCase) >= 0));
					if (this.dataSource != string.Empty && !isMemoryDatabase)
					{
						command = new NativeCommand(this);
						command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA page_size={0}", (this.GetOptions().GetPageSize())));
						command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
						command.ExecuteNonQuery();
						command.Dispose();
					}
				}
				if (this.GetOptions().GetMaxPageCount() != 0)
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA max_page_count={0}", this.GetOptions().GetMaxPageCount()));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetReadUncommitted())
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA read_uncommitted={0}", Convert.ToInt32(this.GetOptions().GetReadUncommitted())));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetShortColumnNames())
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA short_column_names={0}", Convert.ToInt32(this.GetOptions().GetShortColumnNames())));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetSynchronous() != SynchronousMode.Normal)
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA synchronous={0}", SqliteConnectionStringBuilder.FormatSynchronousMode(this.GetOptions().GetSynchronous())));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetTempStore() != 0)
				{
					command = new NativeCommand(this);
					if (String.Compare(this.ServerVersion(), "03.06") >= 0)
						command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA temp_store={0}", SqliteConnectionStringBuilder.FormatTempStoreMode(this.GetOptions().GetTempStore())));
					else
						command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA temp_store={0}", SqliteConnectionStringBuilder.FormatTempStoreMode(this.GetOptions().GetTempStore())));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetTempStoreDirectory() != string.Empty)
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA temp_store_directory='{0}'", EscapeLiteral(this.GetOptions().GetTempStoreDirectory())));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				// Enables extension loading on its own flag, whether or not any extensions were
				// listed in OpenDatabase.
				if (this.GetOptions().GetEnableLoadExtension())
					this.database.EnableExtensions(true);


				if (this.GetOptions().GetJournalMode() != 0)
				{
					command = new NativeCommand(this);
					// The formatted mode name is upper-cased before it goes into the statement.
					command.SetCommandText(String.Format(CultureInfo.InvariantCulture, "PRAGMA journal_mode={0}", SqliteConnectionStringBuilder.FormatJournalMode(this.GetOptions().GetJournalMode()).ToUpper()));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
					// wal_autocheckpoint is only considered after switching to WAL, and only when
					// it differs from 1000 pages.
					if (this.GetOptions().GetJournalMode() == JournalMode.Wal)
					{
						if (this.GetOptions().GetWalAutoCheckpoint() != 1000)
						{
							command = new NativeCommand(this);
							command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA wal_autocheckpoint={0}", this.GetOptions().GetWalAutoCheckpoint().ToString()));
							command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
							command.ExecuteNonQuery();
							command.Dispose();
						}
					}
				}
				if (!this.GetOptions().GetAutomaticIndex())
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA automatic_index={0}", this.GetOptions().GetAutomaticIndex().ToString()));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetCheckpointFullFsync())
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA checkpoint_fullfsync={0}", this.GetOptions().GetCheckpointFullFsync().ToString()));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetForeignKeyConstraints() != 0)
				{
					command = new NativeCommand(this);
					command.SetCommandText(String.Format(CultureInfo.InvariantCulture, "PRAGMA foreign_keys={0}", SqliteConnectionStringBuilder.FormatForeignKeyMode(this.GetOptions().GetForeignKeyConstraints()).ToUpper()));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetIgnoreCheckConstraints())
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA ignore_check_constraints={0}", this.GetOptions().GetIgnoreCheckConstraints().ToString()));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetRecursiveTriggers())
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA recursive_triggers={0}", this.GetOptions().GetRecursiveTriggers().ToString()));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetReverseUnorderedSelects())
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA reverse_unordered_selects={0}", this.GetOptions().GetReverseUnorderedSelects().ToString()));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetSecureDelete() != 0)
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA secure_delete={0}", SqliteConnectionStringBuilder.FormatSecureDeleteMode(this.GetOptions().GetSecureDelete())));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetWritableSchema())
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA writable_schema={0}", this.GetOptions().GetWritableSchema().ToString()));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetCellSizeCheck())
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA cell_size_check={0}", this.GetOptions().GetCellSizeCheck().ToString()));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (!this.GetOptions().GetCacheSpill())
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA cache_spill={0}", this.GetOptions().GetCacheSpill().ToString()));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetJournalSizeLimit() != -1)
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA journal_size_limit={0}", this.GetOptions().GetJournalSizeLimit().ToString()));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
				if (this.GetOptions().GetThreads() != 0)
				{
					command = new NativeCommand(this);
					command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA threads={0}", this.GetOptions().GetThreads().ToString()));
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
					command.Dispose();
				}
			}
			catch (Exception e)
			{
				SQLiteDbMonitor.TraceError(e, this);
				throw e;
			}
		}

		/// <summary>
		/// Closes the native handle if it is open, and emits disconnect traces before and after
		/// when an owner connection is set. A close failure is wrapped in SQLiteException, so the
		/// after-trace is skipped in that case.
		/// </summary>
		internal void TerminateConnection()
		{
			if (base.ownerConnection != null)
				SQLiteDbMonitor.TraceDisconnect(Devart.Common.MonitorTracePoint.BeforeEvent, base.ownerConnection);

			if (!this.IsClosed())
			{
				try
				{
					this.database.Close();
				}
				catch (Exception e)
				{
					throw new SQLiteException("Terminate Connection error.", e);
				}
			}

			if (base.ownerConnection != null)
				SQLiteDbMonitor.TraceDisconnect(Devart.Common.MonitorTracePoint.AfterEvent, base.ownerConnection);
		}

		/// <summary>
		/// Returns the owner as a SQLiteConnection. With no owner, a pooled instance yields null
		/// and an unpooled one throws InvalidOperationException.
		/// </summary>
		private SQLiteConnection GetOwnerConnection()
		{
			SQLiteConnection ois = (SQLiteConnection)this.GetOwner();
			if(ois == null)
			{
				if (!ReferenceEquals(GetPool(), null) == true)
					return null;
				throw new InvalidOperationException(Devart.Common.ResourceText.GetString("InternalConnectionWithoutProxy"));
			}
			return ois;
		}

		protected override void OnOpen()
		{
			this.ApplyPragmas();
			base.OnOpen();
		}
		/// <summary>
		/// Serializable maps to an immediate transaction, and every other isolation level maps to a
		/// deferred one.
		/// </summary>
		public override DbTransaction BeginDbTransaction(System.Data.IsolationLevel what)
		{
			return(new SQLiteTransaction(this.GetOwnerConnection(), what == System.Data.IsolationLevel.Serializable ? TransactionBehavior.Immediate : TransactionBehavior.Deferred));
		}
	
		/// <summary>
		/// Enlists the current owner, then starts the transaction with BEGIN IMMEDIATE for
		/// Serializable or plain BEGIN otherwise. The pending transaction id is cleared once the
		/// BEGIN has succeeded.
		/// </summary>
		public override void BeginSystemTransaction(Guid id, System.Transactions.IsolationLevel level)
		{
			base.SetEnlisted(this.GetOwner());
			this.ExecuteCommand(level == System.Transactions.IsolationLevel.Serializable ? "BEGIN IMMEDIATE" : "BEGIN");
			this.pendingTransactionId = Guid.Empty;
		}
		public override void RollbackTransaction()
		{
			this.ExecuteCommand("ROLLBACK");
		}
		public override void CommitTransaction()
		{
			this.ExecuteCommand("COMMIT");
		}

		private ConnectionOptions2 GetOptions()
		{
			return (ConnectionOptions2)(this.GetConnectionOptions());
		}

		/// <summary>
		/// Runs one statement with trace events before and after. Each event wraps the text in a
		/// new SQLiteDbCommand for the owner connection. The native command is disposed by the
		/// using block, and errors are traced and rethrown with the original stack.
		/// </summary>
		private void ExecuteCommand(string cmdText)
		{
			try
			{ 
				SQLiteDbMonitor.TraceExecute(Devart.Common.MonitorTracePoint.BeforeEvent, new SQLiteDbCommand(cmdText, this.GetOwnerConnection()), cmdText, -1);

				using (NativeCommand command = new NativeCommand(this))
				{ 
					command.SetCommandText(cmdText);
					command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
					command.ExecuteNonQuery();
				}

				SQLiteDbMonitor.TraceExecute(Devart.Common.MonitorTracePoint.AfterEvent, new SQLiteDbCommand(cmdText, this.GetOwnerConnection()), cmdText, -1);
			}
			catch (Exception e)
			{
				SQLiteDbMonitor.TraceError(e, this);
				throw;
			}
		}

		protected override bool IsPoolingEnabled()
		{
			return this.GetOptions().GetPooling();
		}

		/// <summary>
		/// With no owner there is nothing to do. A pooled instance is marked pooled, the owner is
		/// told it was returned to the pool, and the weak owner reference is cleared; base.Close is
		/// not called on this path. An unpooled instance rolls back the owner's active transaction
		/// only when it is enlisted, then closes through the base class.
		/// </summary>
		public override void Close()
		{
			ProxyConnection ois = this.GetOwner();
			if(ois == null)
				return;
			if (!ReferenceEquals(this.GetPool(), null) == true)
			{
				this.SetPooled(true);
				ois.OnProviderStatusChanged(ConnectionStatus.ReturnedToPool, true);
				Devart.Common.Utils.SetWeakTarget(ref this.ownerReference, null);
			}
			else
			{
				SQLiteConnection connection = (SQLiteConnection)(object)ois;
				if((connection.GetActiveTransaction() != null) && (this.GetEnlisted() != null))
					connection.GetActiveTransaction().Rollback();
				base.Close();
			}
		}

		/// <summary>
		/// The three overrides below do nothing in this class.
		/// </summary>
		protected override void ReleaseResources()
		{
		}
		protected override void OnBeforeClose()
		{
		}
		protected override void OnStateChanged(object where)
		{
		}
		internal void SetEncryption(EncryptionMode x)
		{
			NativeCommand command = new NativeCommand(this);
			command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA encryption={0}", SqliteConnectionStringBuilder.FormatEncryptionMode(x)));
			command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
			command.ExecuteNonQuery();
			command.Dispose();
		}
		
		/// <summary>
		/// The key is embedded as a quoted SQL literal, so any quotes in it are doubled by
		/// EscapeLiteral.
		/// </summary>
		internal void SetKey(string text)
		{
			NativeCommand command = new NativeCommand(this);
			command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA key='{0}'", EscapeLiteral(text)));
			command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
			command.ExecuteNonQuery();
			command.Dispose();
		}

		internal void SetLicense(string text)
		{
			NativeCommand command = new NativeCommand(this);
			command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA lic='{0}'", EscapeLiteral(text)));
			command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
			command.ExecuteNonQuery();
			command.Dispose();
		}

		internal void ChangeKey(string newKey)
		{
			NativeCommand command = new NativeCommand(this);
			command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA rekey='{0}'", !string.IsNullOrEmpty(newKey) ? EscapeLiteral(newKey) : ""));
			command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
			command.ExecuteNonQuery();
			command.Dispose();
		}

		internal void SetCipherLicense(string kx)
		{
			NativeCommand command = new NativeCommand(this);
			command.SetCommandText(string.Format(CultureInfo.InvariantCulture, "PRAGMA cipher_license='{0}'", EscapeLiteral(kx)));
			command.SetTimeout(this.GetOptions().GetDefaultCommandTimeout());
			command.ExecuteNonQuery();
			command.Dispose();
		}

		/// <summary>
		/// Doubles single quotes for SQL string literals, so "O'Brien" becomes "O''Brien". Null
		/// stays null, which string.Format renders as empty text.
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Returns true only for a SQLiteException that SqliteTypeConverter.IsNullState accepts. In
		/// that case the instance is detached from its pool before Close, so Close takes the
		/// unpooled branch. Any other exception returns false and leaves the connection as it is.
		/// </summary>
		internal bool HandleConnectionError(Exception e)
		{
			SQLiteException sqle = e as SQLiteException;
			if(sqle != null)
			{
				if(SqliteTypeConverter.IsNullState(sqle))
				{
					this.DetachFromPool();
					this.Close(); // close connection
					return true;
				}
			}
			return false;
		}

		private bool IsClosed()
		{
			if(this.database != null)
				return this.database.IsClosed();
			return true;
		}

		/// <summary>
		/// Loads the library version on first call and returns the cached string afterwards.
		/// </summary>
		public override string ClientVersion()
		{
			if(this.clientVersion == null)
				this.clientVersion = NativeDatabase.GetLibraryVersion();
			return this.clientVersion;
		}

		/// <summary>
		/// Derived from the client library version; ApplyPragmas compares it with "03.06".
		/// </summary>
		public override string ServerVersion()
		{
			return SqliteHelper.NormalizeVersion(this.ClientVersion());
		}

		/// <summary>
		/// Always reports Open, whatever the state of the native handle.
		/// </summary>
		public override ConnectionState State()
		{
			return ConnectionState.Open;
		}

		public DateTimeFormatMode GetEngineSettings()
		{
			return this.GetOptions().GetDateTimeFormat();
		}

		/// <summary>
		/// Returns the transaction-scope-local option.
		/// </summary>
		public bool IsSharedCacheEnabled()
		{
			return this.GetOptions().GetTransactionScopeLocal();
		}

		/// <summary>
		/// Returns the data source exactly as given in the options, not the normalized or resolved
		/// dataSource field.
		/// </summary>
		public string GetDatabaseFile()
		{
			return this.GetOptions().GetDataSource();
		}

		/// <summary>
		/// The handle is null until OpenDatabase has created it.
		/// </summary>
		public NativeDatabase GetStore()
		{
			return this.database;
		}
		/// <summary>
		/// Returns the UTF-16 option.
		/// </summary>
		public bool IsLoaded()
		{
			return this.GetOptions().GetUtf16();
		}
	}
}
