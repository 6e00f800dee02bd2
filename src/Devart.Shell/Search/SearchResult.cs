using System.Collections.Generic;

namespace Devart.Shell.Utils
{
  // One match: its offsets in the searched text, its span as (column, line) points, the document
  // it is in and, for grids, the row path and column of the cell.
  public class SearchResult : ISearchResult
  {
    public SearchResult(int startOffset, int endOffset, TextSpan textSpan)
    {
      StartOffset = startOffset;
      EndOffset = endOffset;
      TextSpan = textSpan;
    }

    public int StartOffset { get; set; }
    public int EndOffset { get; set; }
    public TextSpan TextSpan { get; set; }
    public string Moniker { get; set; }
    public string LocationInfo { get; set; }
    public List<int> ViewLocation { get; set; }
    public int ColumnNumber { get; set; }
    // The text of the line the match starts on, shown in the Find Results pane.
    public string LineText { get; set; }
  }
}
