/*
 * Computes a page window for a paged list. From a total item count, a requested page and a page
 * size, the constructor derives the total number of pages and a run of at most ten page numbers
 * around the current page, then stores them. Filter, ActualRecordPerPage, PageURL and CallFor are
 * left for callers to set.
 */
using System;

#nullable enable

namespace eForms.Model.Common
{
    public class Pager
    {
        /// <summary>
        /// pageSize must be nonzero, because decimal division by zero throws DivideByZeroException.
        /// For example, 250 items with a page size of 10 give 25 total pages.
        /// </summary>
        public Pager(int totalItems, int? page, int pageSize = 10)
        {
            // calculate total, start and end pages
            var totalPages = (int)Math.Ceiling((decimal)totalItems / (decimal)pageSize);
            // A null or zero page becomes page 1, and any other value, including a negative one,
            // passes through unchanged.
            var currentPage = page != null && page != 0 ? (int)page : 1;
            // The window starts five pages before the current page and ends four pages after it,
            // ten pages in all.
            var startPage = currentPage - 5;
            var endPage = currentPage + 4;

            // A zero item count is stored as 10, but only after totalPages has been computed, so
            // TotalPages stays 0 for an empty list.
            totalItems = totalItems != 0 ? totalItems : 10;

            // Shifts the window right so it begins at page 1 and still spans ten pages. For page 3
            // the window is -2..7; endPage -= -3 makes the end 10 and the start 1.
            if (startPage <= 0)
            {
                endPage -= (startPage - 1);
                startPage = 1;
            }

            // Clamps the end to the last page and, when that end is above 10, slides the start
            // back to keep ten pages. With 25 pages, page 23 gives 18..27, which becomes 16..25.
            // With 0 pages the result is StartPage 1 and EndPage 0, an empty range.
            if (endPage > totalPages)
            {
                endPage = totalPages;
                if (endPage > 10)
                {
                    startPage = endPage - 9;
                }
            }

            TotalItems = totalItems;
            CurrentPage = currentPage;
            PageSize = pageSize;
            TotalPages = totalPages;
            StartPage = startPage;
            EndPage = endPage;
        }

        public int TotalItems { get; set; }
        public int CurrentPage { get; set; }
        public int PageSize { get; set; }
        public int TotalPages { get; set; }
        public int StartPage { get; set; }
        public int EndPage { get; set; }
        public string? Filter { get; set; }
        public int ActualRecordPerPage { get; set; }
        public string? PageURL { get; set; }

        public string? CallFor { get; set; }
    }
}
