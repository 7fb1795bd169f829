using SST.ExtensionMethods.Paging;

namespace SharedKernel.Global.Dto
{
    /// <summary>
    /// Base of the search types: free-text quick search and the page asked for.
    /// </summary>
    public class QuickSearchDto
    {
        public bool IsQuickSearch { get; set; }
        public string SrchQuickSearch { get; set; }
        public PagingRequest PagingRequest { get; set; }
    }
}
