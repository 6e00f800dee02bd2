/*
 * Feeds the editor's type and member navigation drop-downs from a code navigation bar provider,
 * which it finds through the source object stored in the text buffer's user data. Without that
 * provider, GetComboAttributes fails and synchronization reports no change. On synchronization the
 * provider is positioned at the caret. Combo 0 is refilled with types and combo 1 with members,
 * and each combo selects the entry whose span holds the caret. When the provider raises
 * SynchRequired, the handler switches to the SyncInvoke thread and replays a caret move so the
 * bars refresh. Passing a null bar disposes the provider and drops the view and language service
 * references.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using Devart.Shell.LanguageService;
using Devart.Shell.Repository;

namespace Devart.Shell.Vs
{
	public class DropDownHelper : TypeAndMemberDropdownBars
	{
		/// <summary>
		/// Stays null when the buffer has no source object or the source exposes no provider. It is
		/// also cleared once the bar is detached.
		/// </summary>
		ICodeNavigationBarProvider navObject;
		IVsTextView textView;
		Microsoft.VisualStudio.Package.LanguageService langService;

		public DropDownHelper(IVsTextView textView, Microsoft.VisualStudio.Package.LanguageService ls) : base(ls)
		{
			this.textView = textView;
			this.langService = ls;
			IVsTextLines cBuf;
			textView.GetBuffer(out cBuf);
			IVsTextLines pBuffer = null;
			textView.GetBuffer(out pBuffer);
			ISource src = VsHelper.GetUserData(pBuffer, Constants.GuidSource) as ISource;
			if(src != null)
			{
				this.navObject = src.CodeNavigationBarProvider;
			}
			// The subscription lets the provider ask for a refresh on its own, for example after
			// reparsing, without waiting for the caret to move.
			if(navObject != null)
				navObject.SynchRequired += new EventHandler(navObject_SynchRequired);
		}
		
		public override int GetComboAttributes(int combo, out uint entries, out uint entryType, out IntPtr iList)
		{
			entries = 0;
			entryType = 0;
			iList = IntPtr.Zero;
			if(navObject == null)
				return VSConstants.E_FAIL;
			// The count reported here must match what GetEntryText and the other entry callbacks
			// can return for the same combo.
			entries = (uint)navObject.GetItems(combo).Count;
			entryType = (uint) DROPDOWNENTRYTYPE.ENTRY_TEXT | (uint) DROPDOWNENTRYTYPE.ENTRY_ATTR | (uint) DROPDOWNENTRYTYPE.ENTRY_IMAGE;
			iList = navObject.ImageList.Handle;
			return VSConstants.S_OK;
		}
		
		public override int GetEntryAttributes(int combo, int entry, out uint fontAttrs)
		{
			fontAttrs = 0;
			DropDownMember child = GetMember(combo, entry);
			if(child != null)
				fontAttrs = (uint)child.FontAttr;
			return VSConstants.S_OK;
		}
		
		public override int GetEntryImage(int combo, int entry, out int imgIndex)
		{
			imgIndex = -1;
			DropDownMember child = GetMember(combo, entry);
			if(child != null)
				imgIndex = child.Glyph;
			return VSConstants.S_OK;
		}
		
		public override int GetEntryText(int combo, int entry, out string text)
		{
			text = null;
			DropDownMember child = GetMember(combo, entry);
			if(child != null)
				text = child.Label;
			return VSConstants.S_OK;
		}
		
		public override bool OnSynchronizeDropdowns(Microsoft.VisualStudio.Package.LanguageService languageService, IVsTextView textView, int line, int col, ArrayList dropDownTypes, ArrayList dropDownMembers, ref int selectedType, ref int selectedMember)
		{
			if(navObject == null)
				return false;
			// Synchronize and both FillList calls run under one lock, so both lists are built from
			// the same provider state.
			lock(navObject)
			{
				navObject.Synchronize(new Point(col, line));
				FillList(0, dropDownTypes);
				FillList(1, dropDownMembers);
			}
			selectedType = FindEntry(dropDownTypes, line, col);
			selectedMember = FindEntry(dropDownMembers, line, col);
			// The selection is the entry whose span holds the caret; a negative value tells the base
			// class there is nothing to select. The lists were refilled, so the bar is always
			// refreshed.
			return true;
		}

		private static int FindEntry(ArrayList list, int line, int col)
		{
			int found = -1;
			for(int i = 0; i < list.Count; i++)
			{
				DropDownMember member = list[i] as DropDownMember;
				if(member != null && TextSpanHelper.ContainsInclusive(member.Span, line, col))
					found = i;
			}
			return found;
		}

		/// <summary>
		/// A null bar means the drop-down bar is being torn down, so the provider is disposed here
		/// while its subscription target still exists.
		/// </summary>
		public override int SetDropdownBar(IVsDropdownBar bar)
		{
			if(bar == null && navObject != null)
			{
				navObject.Dispose();
				navObject = null;
				textView = null;
				langService = null;
			}
			return base.SetDropdownBar (bar);
		}

		/// <summary>
		/// Rebuilds the list from scratch on each call. The provider's Point spans use Y as the
		/// line and X as the column, which is why Y maps to the line fields and X to the index
		/// fields.
		/// </summary>
		private void FillList(int combo, ArrayList list)
		{
			list.Clear();
			IDeclarationList items = navObject.GetItems(combo);
			for(int i = 0; i < items.Count; i++)
			{
				string member = navObject.FormatItemText(combo, items[i]);
				int imageIndex = items[i].ImageIndex;
				TextSpan span = new TextSpan();
				span.iStartLine = items[i].Address.TextSpan.Start.Y;
				span.iStartIndex = items[i].Address.TextSpan.Start.X;
				span.iEndLine = items[i].Address.TextSpan.End.Y;
				span.iEndIndex = items[i].Address.TextSpan.End.X;
				list.Add(new DropDownMember(member, span, imageIndex, DROPDOWNFONTATTR.FONTATTR_PLAIN));
			}
		}

		void navObject_SynchRequired(object sender, EventArgs e)
		{
			// The event may arrive on another thread. The handler re-posts itself through
			// SyncInvoke and only touches the view and language service on that thread.
			if(ServiceManager.SyncInvoke.InvokeRequired)
			{
				ServiceManager.SyncInvoke.BeginInvoke(new EventHandler(navObject_SynchRequired), new object[]{sender, e});
				return;
			}
			int line, col;
			if(textView != null && langService != null && textView.GetCaretPos(out line, out col) == VSConstants.S_OK)
			{
				CodeWindowManager cwm = langService.GetCodeWindowManagerForView(textView);
				if(cwm != null)
					langService.OnCaretMoved(cwm, textView, line, col);
			}
		}
	}
}
