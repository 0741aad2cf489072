namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Carries current_sn, child_sn and the license id, all as strings.
    /// </summary>
    public class NavigationViewModel
    {
        public string current_sn { get; set; }
        public string child_sn { get; set; }
        public string id_trx_license { get; set; }
    }
}
