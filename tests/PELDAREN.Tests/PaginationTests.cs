/*
 * Checks the HTML list that Pagination.CreateLink(page, totalRow, pageSize) builds: disabled
 * arrows at the ends, the current page as an active span, and a window of page links around it.
 */
using PELDAREN.Helpers;
using Xunit;

namespace PELDAREN.Tests
{
    // The worklist controllers that call Pagination.CreateLink(page, totalRow, pageSize) don't compile yet,
    // so the links are checked on the helper itself.
    public class PaginationTests
    {
        [Fact]
        public void FirstMiddleAndLastPageLinks()
        {
            // 95 rows of 10 make 10 pages.
            string first = Pagination.CreateLink(1, 95, 10);
            Assert.StartsWith("<ul class=\"pagination\">", first);
            Assert.Contains("<li class=\"disabled\"><span>&laquo;</span></li>", first);
            Assert.Contains("<li class=\"active\"><span>1</span></li>", first);
            // On page 1 the window runs from 1 to 5 and no further, and » points to page 2.
            Assert.Contains("data-page=\"5\">5</a>", first);
            Assert.DoesNotContain("data-page=\"6\"", first);
            Assert.Contains("data-page=\"2\">&raquo;</a>", first);

            // On page 6 of 10 the window is 4 to 8, two pages either side of the current one; «
            // goes to 5 and » to 7.
            string middle = Pagination.CreateLink(6, 95, 10);
            Assert.Contains("data-page=\"5\">&laquo;</a>", middle);
            Assert.Contains("<li class=\"active\"><span>6</span></li>", middle);
            Assert.Contains("data-page=\"4\">4</a>", middle);
            Assert.Contains("data-page=\"8\">8</a>", middle);
            Assert.DoesNotContain("data-page=\"3\"", middle);
            Assert.Contains("data-page=\"7\">&raquo;</a>", middle);

            string last = Pagination.CreateLink(10, 95, 10);
            Assert.Contains("<li class=\"active\"><span>10</span></li>", last);
            // On the last page the window is 6 to 10, and » is disabled.
            Assert.Contains("data-page=\"6\">6</a>", last);
            Assert.Contains("<li class=\"disabled\"><span>&raquo;</span></li>", last);
        }

        [Fact]
        public void NoRowsNoLinks()
        {
            // With no rows there is no list at all: the result is the empty string.
            Assert.Equal(string.Empty, Pagination.CreateLink(1, 0, 10));
        }
    }
}
