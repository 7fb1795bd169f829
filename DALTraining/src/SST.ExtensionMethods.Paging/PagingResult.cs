using System.Collections.Generic;

namespace SST.ExtensionMethods.Paging
{
    /// <summary>
    /// One page of items and the count of all items that matched.
    /// </summary>
    public class PagingResult<T>
    {
        public List<T> Items { get; set; }
        public int TotalCount { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
    }
}
