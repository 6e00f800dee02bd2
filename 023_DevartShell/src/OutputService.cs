/*
 * Keeps a set of named output panes, defined under the local-machine registry and carried between
 * sessions through a cache stream, and sends group start and end requests to them. SaveToCache
 * reads the pane definitions through DetectPanes, writes a count followed by one record per pane,
 * and then discards them. LoadFromCache runs Initialize once, reads that format back and rebuilds
 * the position-ordered list. StartGroup and EndGroup calls made from another thread are queued
 * with BeginInvoke on the synchronizing object taken from ServiceManager, then dispatched through
 * OnOutputAction. Per-user pane visibility and the active pane are read and written under the
 * current-user key by LoadUserSettings and SaveUserSettings.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;

using Devart.Shell.Utils;

namespace Devart.Shell
{
	internal class OutputService : IOutputService, IService, ICacheable
	{
		// pane registry key name
		internal const string RegistryKeyName = "Output";

		// Pane names are registry key names, which do not differ by case alone.
		protected Dictionary<string, OutputPane> panes = new Dictionary<string, OutputPane>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Panes ordered by SortPanes; DiscardLoadedData clears it along with the dictionary.
		/// </summary>
		protected List<OutputPane> sortedPanes = new List<OutputPane>();
		protected IToolWindow outputWindow;
		private bool initialized = false;
		private ISynchronizeInvoke synchronizingObject;
		protected ISynchronizeInvoke SynchronizingObject { get { return synchronizingObject; } }

		/// <summary>
		/// Set in Initialize; StartGroup and EndGroup pass it to BeginInvoke when the caller is not
		/// on the synchronizing thread.
		/// </summary>
		protected OutputActionDelegate outputActionHandler;

		public OutputService()
		{
		}

		/// <summary>
		/// LoadPane and DetectPanes both build panes through this method, so an override changes
		/// the pane type for both the cache and the registry paths.
		/// </summary>
		protected virtual OutputPane CreateOutputPane(string name, string caption, int iconIndex, int position, bool showTime, bool canContainErrors)
		{
			return new OutputPane(this, name, caption, iconIndex, position, showTime, canContainErrors);
		}

		/// <summary>
		/// Null or empty names return null without a lookup. The lookup ignores case, so "build"
		/// finds a pane registered as "Build".
		/// </summary>
		internal OutputPane GetPane(string paneName)
		{
			if(String.IsNullOrEmpty(paneName))
				return null;
			OutputPane pane = null;
			if(panes.TryGetValue(paneName, out pane))
				return pane;
			return null;
		}
#region IService implementation

		protected virtual void Initialize()
		{
			synchronizingObject = ServiceManager.SyncInvoke;
			outputActionHandler = new OutputActionDelegate(OnOutputAction);
		}

		/// <summary>
		/// args[0] is the text and args[1] is the activate flag, in the order StartGroup and
		/// EndGroup build them. Without an output window, including after Unload, queued actions
		/// are dropped.
		/// </summary>
		protected virtual void OnOutputAction(OutputAction action, string paneName, object[] args)
		{
			if(outputWindow == null)
				return;

			switch(action)
			{
				case OutputAction.StartGroup:
					OnStartGroup(paneName, (string)args[0], (bool)args[1]);
					break;
				case OutputAction.EndGroup:
					OnEndGroup(paneName, (string)args[0], (bool)args[1]);
					break;
			}
		}

		/// <summary>
		/// If the current-user key cannot be opened, the method returns without setting ActivePane.
		/// A pane with no subkey keeps its current visibility.
		/// </summary>
		protected void LoadUserSettings()
		{
			RegistryKey key = null;
			try
			{
				key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + RegistryKeyName);
			}
			catch(Exception e)
			{
				Tracer.WriteException(e);
				return;
			}

			string activePaneName = null;
			if(key != null)
			{
				try
				{
					foreach(OutputPane pane in panes.Values)
					{
						RegistryKey paneKey = null;
						try
						{
							paneKey = key.OpenSubKey(pane.Name);
						}
						catch(Exception e)
						{
							Tracer.WriteException(e);
							continue;
						}
						if(paneKey == null)
							continue;
						try
						{
							try
							{
								// Visible is stored as the string "True" or "False". If the value
								// is missing, the boxed bool default becomes null through 'as
								// string', Boolean.Parse throws, and the exception is logged.
								pane.Visible = Boolean.Parse(paneKey.GetValue("Visible", true) as string);
							}
							catch(Exception e)
							{
								Tracer.WriteException(e);
							}
						}
						finally
						{
							paneKey.Close();
						}
					}
					try
					{
						activePaneName = key.GetValue("ActivePane", null) as string;
					}
					catch(Exception e)
					{
						Tracer.WriteException(e);
					}
				}
				finally
				{
					key.Close();
				}
			}
			// A stored name that is missing or no longer registered falls back to the first sorted
			// pane. For example, a stored "Find" with no such pane activates sortedPanes[0].
			if(GetPane(activePaneName) == null && sortedPanes.Count > 0)
				activePaneName = sortedPanes[0].Name;

			ActivePane = activePaneName;
		}

		protected void SaveUserSettings()
		{
			RegistryKey key = null;
			try
			{
				key = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + RegistryKeyName);
			}
			catch(Exception e)
			{
				Tracer.WriteException(e);
			}
			if(key == null)
				return;
			try
			{
				foreach(OutputPane pane in panes.Values)
				{
					RegistryKey paneKey = null;
					try
					{
						paneKey = key.CreateSubKey(pane.Name);
					}
					catch(Exception e)
					{
						Tracer.WriteException(e);
					}
					if(paneKey == null)
						continue;
					try
					{
						try
						{
							// Written as a string so that LoadUserSettings can read it back with
							// Boolean.Parse.
							paneKey.SetValue("Visible", pane.Visible.ToString());
						}
						catch(Exception e)
						{
							Tracer.WriteException(e);
						}
					}
					finally
					{
						paneKey.Close();
					}
				}
				try
				{
					// When ActivePane is null, any value stored earlier is left in place.
					if(ActivePane != null)
						key.SetValue("ActivePane", ActivePane);
				}
				catch(Exception e)
				{
					Tracer.WriteException(e);
				}
			}
			finally
			{
				key.Close();
			}
		}

		/// <summary>
		/// The field order must match LoadPane exactly: name, caption, position, icon index,
		/// show-time flag, error flag, then the icon image.
		/// </summary>
		protected virtual void SavePane(OutputPane pane, Stream stream)
		{
			StreamHelper.WriteString(stream, pane.Name);
			StreamHelper.WriteString(stream, pane.Caption);
			StreamHelper.WriteInt(stream, pane.Position);
			StreamHelper.WriteInt(stream, pane.IconIndex);
			StreamHelper.WriteBool(stream, pane.ShowTime);
			StreamHelper.WriteBool(stream, pane.CanContainErrors);
			StreamHelper.WriteImage(stream, pane.Icon);
		}

		protected virtual OutputPane LoadPane(Stream stream)
		{
			OutputPane pane = null;
			string name = StreamHelper.ReadString(stream);
			string caption = StreamHelper.ReadString(stream);
			int position = StreamHelper.ReadInt(stream);
			int iconIndex = StreamHelper.ReadInt(stream);
			bool showTime = StreamHelper.ReadBool(stream);
			bool canContainErrors = StreamHelper.ReadBool(stream);

			pane = CreateOutputPane(name, caption, iconIndex, position, showTime, canContainErrors);

			// The image is not a CreateOutputPane argument, so it is read last and assigned after
			// the pane is built.
			pane.Icon = StreamHelper.ReadImage(stream);

			return pane;
		}
#endregion
#region IOutputService members

		protected void OnInvalidPane(string paneName)
		{
			Debug.Assert(false, "Unregistered pane activation", String.Format("Attempt to activate unregistered pane {0}", paneName));
		}
#endregion

		/// <summary>
		/// Each subkey of the local-machine key defines one pane named after that subkey. A pane
		/// whose values cannot be read is logged and skipped.
		/// </summary>
		private void DetectPanes()
		{
			RegistryKey outputServiceKey = null;
			try
			{
				outputServiceKey = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + RegistryKeyName);
			}
			catch(Exception e)
			{
				Tracer.WriteException(e);
			}
			if(outputServiceKey == null)
				return;

			string[] paneNames = null;
			try
			{
				paneNames = outputServiceKey.GetSubKeyNames();
			}
			catch(Exception e)
			{
				Tracer.WriteException(e);
			}

			try
			{
				if(paneNames != null)
				{
					foreach(string paneName in paneNames)
					{
						RegistryKey paneKey = null;
						try
						{
							paneKey = outputServiceKey.OpenSubKey(paneName);
						}
						catch(Exception e)
						{
							Tracer.WriteException(e);
						}

						if(paneKey == null)
							continue;

						try
						{
							try
							{
								string name = paneName;
								// IconId is read as a string, while ShowTime and Position are cast
								// to int. A value stored with another type makes the parse or cast
								// throw, and the pane is skipped.
								int iconInd = int.Parse(paneKey.GetValue("IconId", "-1") as string);
								int showTime = (int)(paneKey.GetValue("ShowTime", 0));
								int position = (int)(paneKey.GetValue("Position", -1));
								bool canContainErrors = Boolean.Parse((string)paneKey.GetValue("canContainErrors", "False"));
								string caption = MiscUtils.GetStringResource(paneKey, "Name", name);

								// The indexer replaces an existing pane of the same name, ignoring
								// case, instead of throwing.
								panes[name] = CreateOutputPane(name, caption, iconInd, position, showTime != 0, canContainErrors);
							}
							catch(Exception e)
							{
								Tracer.WriteException(e);
							}
						}
						finally
						{
							paneKey.Close();
						}
					}
				}
			}
			finally
			{
				outputServiceKey.Close();
			}

			SortPanes();
		}
		
		/// <summary>
		/// Insertion into the list as it stands, without clearing it. Negative positions are
		/// appended; others go after every entry whose Position they equal or exceed. For example,
		/// positions 2, 0, -1 enumerated in that order give [0, 2, -1].
		/// </summary>
		private void SortPanes()
		{
			ICollection panesCollection = panes.Values;
			foreach(OutputPane pane in panesCollection)
			{
				int insertPos = 0;
				if(pane.Position < 0)
					insertPos = sortedPanes.Count;
				else
					while(insertPos < sortedPanes.Count && pane.Position >= sortedPanes[insertPos].Position)
						insertPos++;
				sortedPanes.Insert(insertPos, pane);
			}
		}
		#region IOutputService Members

		public virtual string ActivePane
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public virtual IWindow Window
		{
			get
			{
				return outputWindow;
			}
		}

		public virtual void OutputString(string paneName, string text)
		{
			OutputString(paneName, text, false);
		}

		public virtual void OutputString(string paneName, string text, bool activatePane)
		{
		}

		public virtual void OutputErrorString(string paneName, string text, IError error)
		{
		}

		public virtual void Clear(string paneName)
		{
		}

		public virtual void SetScroll(string paneName, bool enabled)
		{
		}

		/// <summary>
		/// BeginInvoke queues the action, so the call can return before the text is written. The
		/// inner array becomes OnOutputAction's args parameter.
		/// </summary>
		public void StartGroup(string paneName, string startText, bool activatePane)
		{
			if(SynchronizingObject != null && SynchronizingObject.InvokeRequired)
				SynchronizingObject.BeginInvoke(outputActionHandler,
					new object[] { OutputAction.StartGroup, paneName, new object[]{startText, activatePane} });
			else
				OnOutputAction(OutputAction.StartGroup, paneName, new object[]{startText, activatePane});
		}

		public void EndGroup(string paneName, string endText, bool activatePane)
		{
			if(SynchronizingObject != null && SynchronizingObject.InvokeRequired)
				SynchronizingObject.BeginInvoke(outputActionHandler,
										new object[] { OutputAction.EndGroup, paneName, new object[]{endText, activatePane} });
			else
				OnOutputAction(OutputAction.EndGroup, paneName, new object[]{endText, activatePane});
		}

		/// <summary>
		/// Clearing the window first turns any still-queued group actions into no-ops before the
		/// panes are disposed.
		/// </summary>
		public virtual void Unload()
		{
			outputWindow = null;
			DiscardLoadedData();
		}
		#endregion

		private void OnStartGroup(string paneName, string startText, bool activatePane)
		{
			OutputPane pane = GetPane(paneName);
			if(pane == null)
			{
				OnInvalidPane(paneName);
				return;
			}

			// The start text is written before the pane opens its group.
			OutputString(paneName, startText, activatePane);

			pane.BeginGroup();
		}

		private void OnEndGroup(string paneName, string endText, bool activatePane)
		{
			OutputPane pane = GetPane(paneName);
			if(pane == null)
			{
				OnInvalidPane(paneName);
				return;
			}
			
			// The end text is written before the group is closed.
			OutputString(paneName, endText, activatePane);

			pane.EndGroup();
		}
		#region ICacheable Members

		/// <summary>
		/// Every pane is disposed before the dictionary is emptied, so no references to disposed
		/// panes remain.
		/// </summary>
		public virtual void DiscardLoadedData()
		{
			sortedPanes.Clear();
			foreach(OutputPane pane in panes.Values)
				pane.Dispose();
			panes.Clear();
		}

		/// <summary>
		/// The initialized flag ensures Initialize runs only on the first load, so the handler and
		/// synchronizing object exist before any group call is dispatched.
		/// </summary>
		public virtual void LoadFromCache(Stream stream)
		{
			if(!initialized)
			{
				initialized = true;
				Initialize();
			}

			int paneCount = StreamHelper.ReadInt(stream);
			for(int i = 0; i < paneCount; i++)
			{
				OutputPane pane = LoadPane(stream);
				// Dictionary.Add throws on a name already present, ignoring case, so a stream with
				// duplicate names or a second load without discarding fails here.
				panes.Add(pane.Name, pane);
			}

			SortPanes();
		}

		public virtual void SaveToCache(Stream stream)
		{
			// Pane definitions come fresh from the registry, not from the panes already in memory.
			DetectPanes();

			ICollection panesCollection = panes.Values;
			StreamHelper.WriteInt(stream, panesCollection.Count);
			foreach(OutputPane pane in panesCollection)
				SavePane(pane, stream);

			// After saving, the service holds no panes until LoadFromCache runs.
			DiscardLoadedData();
		}
		#endregion
	}
}
