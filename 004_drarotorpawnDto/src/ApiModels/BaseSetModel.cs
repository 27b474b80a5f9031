/*
 * Wraps one page of query results with the total item count and the page count, or carries an
 * error value instead of results.
 */
using System.Collections.Generic;

namespace drarotor.pawn.Dto.ApiModels
{
    public class BaseSetModel<T> where T : class
    {
        public BaseSetModel(IEnumerable<T> set, int itemPerPage, int totalItemsCount)
        {
            Items = set;
            // Ceiling division: 25 items at 10 per page gives (25+9)/10 = 3 pages. A zero or
            // negative page size yields 0 pages and avoids dividing by zero.
            PagesCount = itemPerPage > 0 ? (totalItemsCount + itemPerPage - 1) / itemPerPage : 0;
            ItemsCount = totalItemsCount;
        }

        /// <summary>
        /// Leaves Items null and both counts at zero.
        /// </summary>
        public BaseSetModel(BaseSetErrorType? error)
        {
            Error = error;
        }

        public BaseSetModel() {}

        public IEnumerable<T> Items { get; set; }
        public int ItemsCount { get; set; }
        public int PagesCount { get; set; }
        public BaseSetErrorType? Error { get; set; }
    }
}
