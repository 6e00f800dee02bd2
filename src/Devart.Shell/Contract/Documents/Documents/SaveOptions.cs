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
        AutoSave = 0x200
    }
}
