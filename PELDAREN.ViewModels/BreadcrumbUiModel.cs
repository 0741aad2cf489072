namespace PELDAREN.ViewModels
{
    /// <summary>
    /// One breadcrumb item: its shown text, its link and an active flag.
    /// </summary>
    public class BreadcrumbUiModel
    {
        public string name { get; set; }
        public string link { get; set; }
        public bool is_active { get; set; }
    }
}
