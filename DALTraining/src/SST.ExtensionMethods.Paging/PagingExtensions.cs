using System.Linq;

namespace SST.ExtensionMethods.Paging
{
    public static class PagingExtensions
    {
        /// <summary>
        /// Counts the matches and reads one page of them; without a request the first page of the
        /// default size is read.
        /// </summary>
        public static PagingResult<T> ToPagingResult<T>(this IQueryable<T> source, PagingRequest request)
        {
            request ??= new PagingRequest();
            return new PagingResult<T>
            {
                TotalCount = source.Count(),
                PageNumber = request.PageNumber,
                PageSize = request.PageSize,
                Items = source.Skip((request.PageNumber - 1) * request.PageSize).Take(request.PageSize).ToList()
            };
        }
    }
}
