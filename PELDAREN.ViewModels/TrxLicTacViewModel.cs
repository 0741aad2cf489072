namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Every field is a string, including valid_for and original_issuance, so no date or number
    /// parsing happens here.
    /// </summary>
    public class TrxLicTacViewModel
    {
        public string id_trx_lic_tac { get; set; }
        public string id_trx_license { get; set; }
        public string id_license_type { get; set; }
        public string link_tac { get; set; }
        public string exercise_previllege { get; set; }
        public string original_issuance { get; set; }
        public string remarks { get; set; }
        public string valid_for { get; set; }
    }
}
