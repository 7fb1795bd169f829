namespace SST.ExtensionMethods.Paging
{
    /// <summary>
    /// The page asked for; PageNumber starts at 1.
    /// </summary>
    public class PagingRequest
    {
        public int PageNumber { get; set; } = 1;
        public int PageSize { get; set; } = 10;
    }
}
