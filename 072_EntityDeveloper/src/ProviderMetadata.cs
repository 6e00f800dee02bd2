/*
 * Supplies fixed identity values (an id GUID, an invariant name and a display name) for one
 * provider, through a single object assigned to Instance.
 */
using System;
using System.Drawing.Design;
using Microsoft.Win32;
using EntityDeveloper.Common;
using ED = EntityDeveloper;

namespace EntityDeveloper
{
  internal class ProviderMetadata : ProviderMetadataBase
    {
      static ProviderMetadata() { Instance = new ProviderMetadata(); }

      /// <summary>
      /// Being private, this keeps the static constructor's object the only one created.
      /// </summary>
      private ProviderMetadata()
      {
      }

      public override Guid GetProviderId()
      {
          return new System.Guid("4217975B-31C7-4809-8939-15912B544B7E");
      }

      public override string GetInvariantName()
      {
          return "EFCoreProviderID";
      }

      public override string GetDisplayName()
      {
          return "EFCore";
      }

  }
}
