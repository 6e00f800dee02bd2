/*
 * Adds the two debugging options DebugContinueWithoutSaving and DebugSaveAndRestart, each with the
 * value false.
 */
using System;
using Devart.Shell.Utils;

namespace Devart.Shell.Vs.Debugging
{
    /// <summary>
    /// Debugging options.
    /// </summary>
  [CLSCompliant(false)]
  sealed class DebuggerOptionGroup : SimpleOptionGroup
  {
    public DebuggerOptionGroup()
    {
      AddOption("DebugContinueWithoutSaving", false);
      AddOption("DebugSaveAndRestart", false);
    }
  }
}
