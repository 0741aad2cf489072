using System;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Validity spans from_date to until_date, both nullable. is_history and is_active are nullable
    /// too, so null is a third state besides true and false.
    /// </summary>
    public class TrxLicMedicalCertificateViewModel
    {
        public string id_trx_lic_med_certi { get; set; }
        public string id_trx_license { get; set; }
        public string med_certi_no { get; set; }
        public string med_certi_name { get; set; }
        public string med_val { get; set; }
        public string id_sop_type { get; set; }
        public DateTime? from_date { get; set; }
        public DateTime? until_date { get; set; }
        public bool? is_history { get; set; }
        public bool? is_active { get; set; }
        public string created_by { get; set; }
        public DateTime? created_date { get; set; }
        public string updated_by { get; set; }
        public DateTime? updated_date { get; set; }
    }
}
