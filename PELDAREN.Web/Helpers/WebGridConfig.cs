namespace PELDAREN.Helpers
{
    /// <summary>
    /// Columns of a user list grid: the bound property of each column, its header, alignment and
    /// width, the rows per page and the file name of its export.
    /// </summary>
    public class WebGridConfig
    {
        public int rowsPerPage { get; set; }
        public string[] boundPropName { get; set; }
        public string[] displayPropName { get; set; }
        public WebGridColumnAlignment[] webGridColumnAlignment { get; set; }
        public string fileName { get; set; }
        public int[] colWidth { get; set; }
    }
}
