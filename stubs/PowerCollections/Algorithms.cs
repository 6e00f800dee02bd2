// Stand-in for Wintellect PowerCollections (not available here), written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
  public static class Algorithms
  {
    // Insertion-based merge sort: equal items keep their order.
    public static void StableSortInPlace<T>(IList<T> list, Comparison<T> comparison)
    {
      T[] items = new T[list.Count];
      list.CopyTo(items, 0);
      T[] sorted = MergeSort(items, comparison);
      for (int i = 0; i < sorted.Length; i++)
        list[i] = sorted[i];
    }

    private static T[] MergeSort<T>(T[] items, Comparison<T> comparison)
    {
      if (items.Length < 2)
        return items;
      int half = items.Length / 2;
      T[] left = MergeSort(SubArray(items, 0, half), comparison);
      T[] right = MergeSort(SubArray(items, half, items.Length - half), comparison);
      T[] result = new T[items.Length];
      int l = 0, r = 0, k = 0;
      while (l < left.Length && r < right.Length)
        result[k++] = comparison(right[r], left[l]) < 0 ? right[r++] : left[l++];
      while (l < left.Length)
        result[k++] = left[l++];
      while (r < right.Length)
        result[k++] = right[r++];
      return result;
    }

    private static T[] SubArray<T>(T[] items, int start, int count)
    {
      T[] result = new T[count];
      Array.Copy(items, start, result, 0, count);
      return result;
    }

    // Searches a sorted list; returns how many items compare equal to item and puts the first of
    // them (or the insertion point when none) into index. The comparer gets (list item, item).
    public static int BinarySearch(IList list, object item, IComparer comparer, out int index)
    {
      int low = 0, high = list.Count;
      while (low < high)
      {
        int mid = (low + high) / 2;
        if (comparer.Compare(list[mid], item) < 0)
          low = mid + 1;
        else
          high = mid;
      }
      index = low;
      int count = 0;
      while (low + count < list.Count && comparer.Compare(list[low + count], item) == 0)
        count++;
      return count;
    }
  }
}
