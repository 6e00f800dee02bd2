/*
 * Adds a stream cache to UIContextsService. SaveToCache first drops attached bar names missing
 * from the command bar table. It then writes the registered contexts with their bar names and tool
 * window ids, and empties the registration table. LoadFromCache reads the same layout in the same
 * order, recreating each context and attaching only bars and tool windows that still resolve.
 * CommandContextInfo is the registration record, and its lists reject duplicates.
 */
using System;
using System.IO;
using System.Collections;
using Devart.Shell.Utils;
using Devart.Shell.Controls;

namespace Devart.Shell
{
	internal class UIContextsServiceCacheable : UIContextsService, ICacheable
	{
		public virtual void LoadFromCache(Stream stream)
		{
			// Initialize runs only on the first load.
			if(!initialized)
			{
				initialized = true;
				Initialize();
			}

			// Layout: context count, then for each context its name, Guid, bar count and names,
			// and tool window count and Guids.
			int count = StreamHelper.ReadInt(stream);
			for (int i = 0; i < count; i++)
			{
				string name = StreamHelper.ReadString(stream);
				Guid id = StreamHelper.ReadGuid(stream);

				IUIContext ctx = uicontexts.Add(name, id);

				int attCount = StreamHelper.ReadInt(stream);

				for (int j = 0; j < attCount; j++)
				{
					string barName = StreamHelper.ReadString(stream);
					ICommandBar bar = ServiceManager.CommandBars[barName];
					// Unresolved bars and tool windows are skipped; each value is still read
					// first, so the stream stays aligned.
					if (bar != null)
						ctx.CommandBars.Add(bar);
				}

				int attTWCount = StreamHelper.ReadInt(stream);

				for (int j = 0; j < attTWCount; j++)
				{
					Guid twID = StreamHelper.ReadGuid(stream);
					IToolWindow tw = ServiceManager.Windows.FindToolWindow(twID);
					if (tw != null)
						ctx.ToolWindows.Add(tw);
				}
			}
		}

		public virtual void SaveToCache(Stream stream)
		{
			foreach(string key in registeredContexts.Keys)
			{
				CommandContextInfo info = registeredContexts[key] as CommandContextInfo;
				// Walks backward so RemoveAt does not shift indices not yet visited.
				for(int k = info.AttachedBars.Count - 1; k >= 0; k--)
					if(!((CommandBarService)ServiceManager.CommandBars).
						ExistsInCommandBarTable((string)info.AttachedBars[k]))
						info.AttachedBars.RemoveAt(k);
			}

			ICollection values = registeredContexts.Values;

			// LoadFromCache uses this count as its loop bound.
			StreamHelper.WriteInt(stream, values.Count);

			foreach (CommandContextInfo info in values)
			{
				StreamHelper.WriteString(stream, info.Name);
				StreamHelper.WriteGuid(stream, info.Id);
				StreamHelper.WriteInt(stream, info.AttachedBars.Count);

				foreach (string name in info.AttachedBars)
					StreamHelper.WriteString(stream, name);

				StreamHelper.WriteInt(stream, info.AttachedToolWindows.Count);

				foreach (Guid id in info.AttachedToolWindows)
					StreamHelper.WriteGuid(stream, id);
			}

			// The registration table is emptied after saving; later registrations and saves find
			// an empty table.
			registeredContexts.Clear();
		}

		public void DiscardLoadedData()
		{
		}
	}

	internal sealed class CommandContextInfo
	{
		public string	Name;
		public Guid		Id;

		public ArrayList AttachedBars;
		public ArrayList AttachedToolWindows;

		public CommandContextInfo(string name, Guid id)
		{
			Name = name;
			Id = id;
			AttachedBars = new ArrayList();
			AttachedToolWindows = new ArrayList();
		}

		/// <summary>
		/// Repeated names are ignored, so each bar is cached once per context.
		/// </summary>
		public void AttachCommandBar(string name)
		{
			if(AttachedBars.Contains(name))
				return;

			AttachedBars.Add(name);
		}

		public void AttachToolWindow(Guid id)
		{
			if(AttachedToolWindows.Contains(id))
				return;

			AttachedToolWindows.Add(id);
		}
	}
}
