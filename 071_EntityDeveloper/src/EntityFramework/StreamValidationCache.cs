/*
 * Validator for one model object that keeps one ByteRangeTracker for each serialized stream.
 * ModelValidator's FindTargets uses these trackers to test error line numbers against the object,
 * stream by stream.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Collections;
using EntityDeveloper.EntityFramework.Serialization;

namespace EntityDeveloper.EntityFramework
{
  class StreamValidationCache : Validator
  {
    /// <summary>
    /// Keyed by the stream instance, and each tracker is created only on first request in GetState.
    /// </summary>
    Dictionary<Stream, ByteRangeTracker> items;

    public StreamValidationCache(IValidable owner) : base(owner) 
    {
      this.items = new Dictionary<Stream, ByteRangeTracker>();
    }

    public override void Clear()
    {
      base.Clear();
      this.items.Clear();
    }

    public override void Finish()
    {
      // Finish drops only the trackers and does not call base.Finish, while Clear also clears the
      // base state.
      this.items.Clear();
    }

    public ByteRangeTracker GetState(Stream stream)
    {
      if (this.items.ContainsKey(stream))
        return this.items[stream];

      ByteRangeTracker item = new ByteRangeTracker(stream);
      this.items.Add(stream, item);

      return item;
    }

    public IEnumerable<ByteRangeTracker> GetAllStates()
    {
      return this.items.Values;
    }
  }
}
