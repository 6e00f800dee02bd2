using System;

namespace Devart.Shell.Utils
{
  // Finds a byte pattern in data, like FindReplaceUtils does in text: from StartPosition in the
  // search direction, wrapping round once (BoundPassed), null when all the data is done.
  public class BinarySearcher
  {
    private readonly byte[] data;
    private readonly byte[] pattern;
    private readonly bool backwards;
    private int startPosition;
    private int position;
    private bool boundPassed;
    private ITextAddress searchResult;

    public BinarySearcher(byte[] data, byte[] pattern, TextSearchOptions options)
    {
      this.data = data ?? new byte[0];
      this.pattern = pattern ?? new byte[0];
      backwards = (options & TextSearchOptions.Backwards) != 0;
      StartPosition = 0;
    }

    public int StartPosition
    {
      get { return startPosition; }
      set
      {
        startPosition = Math.Max(0, Math.Min(value, data.Length));
        position = startPosition;
        boundPassed = false;
        searchResult = null;
      }
    }

    public bool BoundPassed { get { return boundPassed; } }

    public ITextAddress SearchResult { get { return searchResult; } }

    public ITextAddress GetFirst()
    {
      int found = backwards ? NextBackward() : NextForward();
      searchResult = found < 0 ? null : new SearchResult(found, found + pattern.Length, null);
      return searchResult;
    }

    private int NextForward()
    {
      int found = -1;
      if (!boundPassed)
      {
        found = IndexOf(position, data.Length, 1);
        if (found < 0)
        {
          boundPassed = true;
          position = 0;
        }
      }
      if (found < 0)
        found = IndexOf(position, startPosition, 1);
      if (found >= 0)
        position = found + 1;
      return found;
    }

    // A match found backwards ends at or before position.
    private int NextBackward()
    {
      int found = -1;
      if (!boundPassed)
      {
        found = IndexOf(position - pattern.Length, -1, -1);
        if (found < 0)
        {
          boundPassed = true;
          position = data.Length;
        }
      }
      if (found < 0)
        found = IndexOf(position - pattern.Length, startPosition - pattern.Length, -1);
      if (found >= 0)
        position = found + pattern.Length - 1;
      return found;
    }

    // First start index from 'from' up to (not including) 'to' in the given step where the pattern
    // matches; -1 if none.
    private int IndexOf(int from, int to, int step)
    {
      if (pattern.Length == 0)
        return -1;
      for (int i = from; step > 0 ? i < to : i > to; i += step)
      {
        if (i < 0 || i + pattern.Length > data.Length)
          continue;
        int j = 0;
        while (j < pattern.Length && data[i + j] == pattern[j])
          j++;
        if (j == pattern.Length)
          return i;
      }
      return -1;
    }
  }
}
