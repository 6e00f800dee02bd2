using System;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs
{
  // Hierarchy item properties under the names the hosted shell uses; the values are the IDE's property ids.
  public enum VsHIProperty
  {
    /// <summary>
    /// Each value is taken from __VSHPROPID or __VSHPROPID2, so casting to int gives the id the
    /// IDE's hierarchy calls expect. A new member has to take its value the same way.
    /// </summary>
    AddItemTemplatesGuid = __VSHPROPID2.VSHPROPID_AddItemTemplatesGuid,
    AllowEditInRunMode = __VSHPROPID.VSHPROPID_AllowEditInRunMode,
    BrowseObject = __VSHPROPID.VSHPROPID_BrowseObject,
    BrowseObjectCATID = __VSHPROPID2.VSHPROPID_BrowseObjectCATID,
    CanBuildFromMemory = __VSHPROPID.VSHPROPID_CanBuildFromMemory,
    Caption = __VSHPROPID.VSHPROPID_Caption,
    CategoryGuid = __VSHPROPID2.VSHPROPID_CategoryGuid,
    CfgBrowseObjectCATID = __VSHPROPID2.VSHPROPID_CfgBrowseObjectCATID,
    ChildrenEnumerated = __VSHPROPID2.VSHPROPID_ChildrenEnumerated,
    CmdUIGuid = __VSHPROPID.VSHPROPID_CmdUIGuid,
    ConfigurationProvider = __VSHPROPID.VSHPROPID_ConfigurationProvider,
    Container = __VSHPROPID2.VSHPROPID_Container,
    DebuggeeProcessId = __VSHPROPID2.VSHPROPID_DebuggeeProcessId,
    DefaultEnableBuildProjectCfg = __VSHPROPID.VSHPROPID_DefaultEnableBuildProjectCfg,
    DefaultEnableDeployProjectCfg = __VSHPROPID.VSHPROPID_DefaultEnableDeployProjectCfg,
    EditLabel = __VSHPROPID.VSHPROPID_EditLabel,
    ExpandByDefault = __VSHPROPID.VSHPROPID_ExpandByDefault,
    Expandable = __VSHPROPID.VSHPROPID_Expandable,
    Expanded = __VSHPROPID.VSHPROPID_Expanded,
    ExtObject = __VSHPROPID.VSHPROPID_ExtObject,
    ExtSelectedItem = __VSHPROPID.VSHPROPID_ExtSelectedItem,
    FirstChild = __VSHPROPID.VSHPROPID_FirstChild,
    FirstVisibleChild = __VSHPROPID.VSHPROPID_FirstVisibleChild,
    HandlesOwnReload = __VSHPROPID.VSHPROPID_HandlesOwnReload,
    HasEnumerationSideEffects = __VSHPROPID.VSHPROPID_HasEnumerationSideEffects,
    IconHandle = __VSHPROPID.VSHPROPID_IconHandle,
    IconImgList = __VSHPROPID.VSHPROPID_IconImgList,
    IconIndex = __VSHPROPID.VSHPROPID_IconIndex,
    ImplantHierarchy = __VSHPROPID.VSHPROPID_ImplantHierarchy,
    IsFindInFilesForegroundOnly = __VSHPROPID.VSHPROPID_IsFindInFilesForegroundOnly,
    IsHiddenItem = __VSHPROPID.VSHPROPID_IsHiddenItem,
    IsLinkFile = __VSHPROPID2.VSHPROPID_IsLinkFile,
    IsNewUnsavedItem = __VSHPROPID.VSHPROPID_IsNewUnsavedItem,
    IsNonLocalStorage = __VSHPROPID.VSHPROPID_IsNonLocalStorage,
    IsNonMemberItem = __VSHPROPID.VSHPROPID_IsNonMemberItem,
    IsNonSearchable = __VSHPROPID.VSHPROPID_IsNonSearchable,
    IsUpgradeRequired = __VSHPROPID2.VSHPROPID_IsUpgradeRequired,
    ItemDocCookie = __VSHPROPID.VSHPROPID_ItemDocCookie,
    ItemSubType = __VSHPROPID.VSHPROPID_ItemSubType,
    KeepAliveDocument = __VSHPROPID2.VSHPROPID_KeepAliveDocument,
    Name = __VSHPROPID.VSHPROPID_Name,
    NextSibling = __VSHPROPID.VSHPROPID_NextSibling,
    NextVisibleSibling = __VSHPROPID.VSHPROPID_NextVisibleSibling,
    OpenFolderIconHandle = __VSHPROPID.VSHPROPID_OpenFolderIconHandle,
    OpenFolderIconIndex = __VSHPROPID.VSHPROPID_OpenFolderIconIndex,
    OverlayIconIndex = __VSHPROPID.VSHPROPID_OverlayIconIndex,
    OwnerKey = __VSHPROPID.VSHPROPID_OwnerKey,
    Parent = __VSHPROPID.VSHPROPID_Parent,
    ParentHierarchy = __VSHPROPID.VSHPROPID_ParentHierarchy,
    ParentHierarchyItemid = __VSHPROPID.VSHPROPID_ParentHierarchyItemid,
    PreferredLanguageSID = __VSHPROPID.VSHPROPID_PreferredLanguageSID,
    ProjectDir = __VSHPROPID.VSHPROPID_ProjectDir,
    ProjectIDGuid = __VSHPROPID.VSHPROPID_ProjectIDGuid,
    ProjectType = __VSHPROPID.VSHPROPID_ProjectType,
    Root = __VSHPROPID.VSHPROPID_Root,
    SaveName = __VSHPROPID.VSHPROPID_SaveName,
    SelContainer = __VSHPROPID.VSHPROPID_SelContainer,
    ShowOnlyItemCaption = __VSHPROPID.VSHPROPID_ShowOnlyItemCaption,
    SortPriority = __VSHPROPID.VSHPROPID_SortPriority,
    StartupServices = __VSHPROPID.VSHPROPID_StartupServices,
    StateIconIndex = __VSHPROPID.VSHPROPID_StateIconIndex,
    StatusBarClientText = __VSHPROPID2.VSHPROPID_StatusBarClientText,
    StorageType = __VSHPROPID.VSHPROPID_StorageType,
    SuppressOutOfDateMessageOnBuild = __VSHPROPID2.VSHPROPID_SuppressOutOfDateMessageOnBuild,
    TypeGuid = __VSHPROPID.VSHPROPID_TypeGuid,
    UseInnerHierarchyIconList = __VSHPROPID2.VSHPROPID_UseInnerHierarchyIconList,
    UserContext = __VSHPROPID.VSHPROPID_UserContext,
  }

  // What changed in a hierarchy; the hierarchy passes it on to the IDE's hierarchy event sinks.
  public enum VsHierNotify
  {
    /// <summary>
    /// These values follow declaration order from 0 and are not IDE ids, so they have to be mapped
    /// before reaching the IDE.
    /// </summary>
    ItemAdded,
    ItemRemoved,
    ItemRenamed,
    ItemsAppended,
    InvalidateItems,
    PropertyChanged,
  }

  // The IDE's project creation flags (__VSCREATEPROJFLAGS).
  [Flags]
  public enum VsCreateProjFlags : uint
  {
    CloneFile = __VSCREATEPROJFLAGS.CPF_CLONEFILE,
    OpenFile = __VSCREATEPROJFLAGS.CPF_OPENFILE,
  }

  // The running document table's document flags (_VSRDTFLAGS).
  [Flags]
  public enum VsRDTFlags : uint
  {
    DontSave = _VSRDTFLAGS.RDT_DontSave,
    DontSaveAs = _VSRDTFLAGS.RDT_DontSaveAs,
    NonCreatable = _VSRDTFLAGS.RDT_NonCreatable,
    CanBuildFromMemory = _VSRDTFLAGS.RDT_CanBuildFromMemory,
  }

  internal delegate void UIContextChangedHandler(IUIContext context, bool active);

  // The shell's command service as the IDE's command table: IDE command ids mapped to shell commands.
  public interface IVsCommandService
  {
    /// <summary>
    /// The command group and id come from the IDE; the name and group are the shell's own command.
    /// </summary>
    bool AddCommand(Guid groupId, int commandId, string commandName, string commandGroup);
    /// <summary>
    /// Mirrors IOleCommandTarget.Exec and adds the editor's and the view's command targets; the
    /// result is an HRESULT.
    /// </summary>
    int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut, ICommandTarget ctEditor, ICommandTarget ctView);
    /// <summary>
    /// prgCmds holds cCmds entries, as in IOleCommandTarget.QueryStatus.
    /// </summary>
    int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, Microsoft.VisualStudio.OLE.Interop.OLECMD[] prgCmds, IntPtr pCmdText, ICommandTarget ctEditor, ICommandTarget ctView);
  }
}
