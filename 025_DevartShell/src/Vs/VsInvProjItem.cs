/*
 * Represents one document in the invisible project's hierarchy. An item can be created from a
 * moniker alone, and its document is created on demand when an editor is opened. Attaching a
 * document copies its name, moniker, new and modified state and icon onto the node. Setting the
 * extension-object property to a non-document detaches the item and removes it from its root.
 * Saving and opening editors go through the shell's document and window services.
 */
using System;
using Devart.Shell.Utils;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs
{
/// <summary>
///   Project item for display in the invisible project
/// </summary>
public class VsInvProjItem : VsHierarchyNode
{
	/// <summary>
	/// Hierarchy property id through which the attached document is read and written by GetProperty
	/// and SetProperty.
	/// </summary>
	const VsHIProperty ExtObjectPropId = (VsHIProperty)(-4015);

	protected IDocument document = null;
	protected string documentMoniker = string.Empty;
	
	/// <summary>
	/// Before a document is attached, the moniker serves as the display name, the document name and
	/// the moniker used to create the document later.
	/// </summary>
	public VsInvProjItem(string moniker)
	{
		Name = moniker;
		documentName = moniker;
		documentMoniker = moniker;
	}

	public IDocument Document
	{
		get { return document; }
		// Assigning null clears only the document. The name, moniker and flags keep their last
		// values.
		set
		{
			document = value;
			if(document != null)
			{
				Name = document.Name;
				documentName = document.Moniker;
				NewUnsaved = document.IsNew;
				Dirty = document.Modified;
				if(document.ImageId >= 0)
					Icon = new IconDesc(ServiceManager.Images.GetImageIndex(document.ImageId));
				documentMoniker = document.Moniker;
			}
		}
	}
	
	public override bool GetProperty(VsHIProperty propId, out object pvar)
	{
		if(propId == ExtObjectPropId)
		{
			pvar = Document;
			return true;
		}
		return base.GetProperty(propId, out pvar);
	}
	
	public override bool SetProperty(VsHIProperty propId, object var)
	{
		if(propId == ExtObjectPropId)
		{
			Document = var as IDocument;
			if(document == null) //No document was attached, so the item is dropped from the project
			{
				WindowFrame = null;
				Root.RemoveItem(this, false);
			}
			return true;
		}
		return base.SetProperty(propId, var);
	}
	
	public override bool Save(VSSAVEFLAGS saveFlags)
	{
		if(document == null)
			return false;
		Documents.SaveOptions saveOptions = 0;
		// Save As asks for the new name in the shell's Save As dialog; Save Copy As shows a dialog;
		// silent save is not supported and throws.
		if(saveFlags == VSSAVEFLAGS.VSSAVE_SaveAs)
			saveOptions = Documents.SaveOptions.SaveAs;
		else if(saveFlags == VSSAVEFLAGS.VSSAVE_SaveCopyAs)
			saveOptions = Documents.SaveOptions.Dialog;
		else if(saveFlags == VSSAVEFLAGS.VSSAVE_SilentSave)
			throw new NotSupportedException();
		return ServiceManager.Documents.SaveDocument(document, saveOptions, null);
	}
	
	/// <summary>
	/// Creates the document from the stored moniker if none is attached, then creates its window if
	/// needed. A missing document throws, while a missing window returns false.
	/// </summary>
	public override bool OpenEditor(Guid logicalView)
	{
		if(document == null)
			Document = ServiceManager.Documents.CreateDocument(documentMoniker, LogicalViewToString(logicalView), Guid.Empty, false, null, null, null);
		if(document == null) //Not Initialized
			throw new Exception(string.Format(Devart.Shell.CommonRes.ErrorsRes.CannotOpenEditor, documentMoniker));
		if(document.Window == null)
			document.Window = ServiceManager.Windows.CreateDocumentWindow(document);
		if(document.Window == null)
			return false;
		WindowFrame = ServiceManager.GetService<IVsWindowService>().GetWindowFrame(document.Window);
		return true;
	}
	
	/// <summary>
	/// Any logical view not listed maps to an empty string, which is passed to CreateDocument as
	/// the view name.
	/// </summary>
	protected virtual string LogicalViewToString(Guid logViewId)
	{
		if(logViewId == VSConstants.LOGVIEWID_TextView)
			return "Text";
		if(logViewId == VSConstants.LOGVIEWID_Designer)
			return "Design";
		if(logViewId == VSConstants.LOGVIEWID_Code || logViewId == VSConstants.LOGVIEWID_Debugging)
			return "Code";
		return string.Empty;
	}
}
}
