/*
 * Uri that carries two boolean flags fixed at construction. The constructor takes the second flag
 * before the first, so callers must keep that argument order in mind. The setters are private, so
 * the flags never change afterwards.
 */
using System;

namespace Devart.Data.Rest
{
  internal class FlaggedUri : Uri
  {
    private bool firstFlag;
    private bool secondFlag;

    public FlaggedUri(string uriString, bool secondFlag, bool firstFlag)
      : base(uriString)
    {
      this.SetSecondFlag(secondFlag);
      this.SetFirstFlag(firstFlag);
    }

    public bool GetFirstFlag()
    {
      return this.firstFlag;
    }

    private void SetFirstFlag(bool value)
    {
      this.firstFlag = value;
    }

    public bool GetSecondFlag()
    {
      return this.secondFlag;
    }

    private void SetSecondFlag(bool value)
    {
      this.secondFlag = value;
    }
  }
}
