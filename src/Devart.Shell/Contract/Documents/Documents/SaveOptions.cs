using System;

namespace Devart.Shell
{
    // The low byte (SaveMask) holds the save mode; the higher bits are flags.
    [Flags]
    public enum SaveOptions
    {
        None = 0,
        SaveIfDirty = 0,
        // On closing, the user is asked whether to save a modified document.
        Prompt = SaveIfDirty,
        ProvideNewName = 1,
        ForceSave = 2,
        SaveChanges = ForceSave,
        NoSave = 3,
        DiscardChanges = NoSave,
        SaveMask = 0xFF,
        Cancelable = 0x100,
        AutoSave = 0x200,
        // The hosted shell's names: Save and SaveAs are the forced and renaming saves, Discard
        // drops the changes, PromptSave asks before saving; NoPrompt saves without asking,
        // Ignore leaves the choice to the host, DirectorySave saves a project's folder.
        Save = ForceSave,
        SaveAs = ProvideNewName,
        Discard = NoSave,
        SilentlyDiscardChanges = NoSave,
        PromptSave = 8,
        NoPrompt = 4,
        Ignore = 5,
        DirectorySave = 6,
        Mask = SaveMask,
        DoNotAllowCancel = 0x400,
        // Closing a hosted document: ask in a dialog, or save silently and remove it afterwards.
        Dialog = 7,
        RemoveAfter = 0x800,
        Silent = 0x1000,
        // The hosted shell's solution close: save if dirty, ask, or save nothing.
        SaveIfDirtyFlag = 0x10000,
        PromptIfUnsavedFlag = 0x20000,
        NoSaveFlag = 0x40000,
        SaveAllFlag = SaveIfDirtyFlag | PromptIfUnsavedFlag | NoSaveFlag
    }
}
