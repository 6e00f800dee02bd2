/*
 * Contract for a setting that has a kind code, a maximum length and a writable position.
 */
using System.Data.Entity.Core.Metadata.Edm;
using Devart.Data;

namespace Devart.Common.Entity
{
  internal interface IProviderSettings
  {
    StoreTypeCode Kind();

    void Kind(StoreTypeCode value);

    int MaxLength();

    void Position(int value);
  }
}
