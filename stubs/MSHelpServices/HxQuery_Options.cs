// Stand-in for MS Help 2 (MSHelpServices, not available here), written from its callers.
using System;

namespace MSHelpServices
{
  [Flags]
  public enum HxQuery_Options
  {
    HxQuery_No_Option = 0,
    HxQuery_FullTextSearch_Title_Only = 1,
    HxQuery_FullTextSearch_Enable_Stemming = 2,
    HxQuery_FullTextSearch_SearchPrevious = 4,
    HxQuery_FullTextSearch_ReturnRanking = 8
  }
}
