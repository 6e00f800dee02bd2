using System.Collections.Generic;

namespace Devart.Shell
{
    // A grid search position: the row path through master/detail views and the column.
    public class SearchPosition
    {
        public List<int> viewLocation;
        public int column;

        public SearchPosition(int[] viewLocation, int column)
        {
            this.viewLocation = new List<int>(viewLocation);
            this.column = column;
        }

        // Makes this position a copy of source.
        public void Clone(SearchPosition source)
        {
            viewLocation = new List<int>(source.viewLocation);
            column = source.column;
        }
    }
}
