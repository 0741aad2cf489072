using System;
using System.Text;

namespace PELDAREN.Helpers
{
    /// <summary>
    /// Page links of the worklists, as Bootstrap pagination markup. Each link carries its page
    /// number in data-page; the list's script reloads the list for that page.
    /// </summary>
    public static class Pagination
    {
        private const int PagesShown = 5;

        public static string CreateLink(int page, int totalRow, int pageSize)
        {
            // Ceiling division, so a partial last page still counts: 45 rows at 10 per page gives
            // 5 pages. No rows or a pageSize of 0 yields no markup.
            int totalPage = pageSize > 0 ? (totalRow + pageSize - 1) / pageSize : 0;
            if (totalPage < 1)
                return string.Empty;
            page = Math.Min(Math.Max(page, 1), totalPage);

            // A window of up to five pages around the current one, pulled back at the end: page 9
            // of 10 shows 6 to 10.
            int first = Math.Max(1, page - PagesShown / 2);
            int last = Math.Min(totalPage, first + PagesShown - 1);
            first = Math.Max(1, last - PagesShown + 1);

            StringBuilder html = new StringBuilder("<ul class=\"pagination\">");
            AppendLink(html, page - 1, "&laquo;", page == 1 ? "disabled" : null);
            for (int i = first; i <= last; i++)
                AppendLink(html, i, i.ToString(), i == page ? "active" : null);
            AppendLink(html, page + 1, "&raquo;", page == totalPage ? "disabled" : null);
            return html.Append("</ul>").ToString();
        }

        /// <summary>
        /// Only links with no state are clickable; disabled and active entries render as a span
        /// without data-page.
        /// </summary>
        private static void AppendLink(StringBuilder html, int page, string text, string state)
        {
            html.Append(state == null ? "<li>" : "<li class=\"" + state + "\">");
            if (state == null)
                html.Append("<a href=\"javascript:void(0)\" data-page=\"").Append(page).Append("\">").Append(text).Append("</a>");
            else
                html.Append("<span>").Append(text).Append("</span>");
            html.Append("</li>");
        }
    }
}
