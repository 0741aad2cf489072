namespace PELDAREN.ViewModels
{
    /// <summary>
    /// toefl_test_score is a nullable int, so it stays null when unset.
    /// </summary>
    public class TrxLicToeflCertificateViewModel
    {
        public string id_trx_lic_toefl { get; set; }
        public string toefl_certi_no { get; set; }
        public int? toefl_test_score { get; set; }
    }
}
