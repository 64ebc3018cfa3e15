/*
 * Carries one page of authorized apps for a list view, together with its pager and the current and
 * previous sort column and sort direction.
 */
using eForms.Model.Common;
using System.Collections.Generic;

namespace eForms.Model.Master
{
    public class AuthorizedAppsList
    {
        /// <summary>
        /// list of authorized apps
        /// </summary>
        public List<AuthorizedApps> listAuthorizedApps { get; set; }
        public Pager Pager { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public string PrevSortBy { get; set; }
    }
}
