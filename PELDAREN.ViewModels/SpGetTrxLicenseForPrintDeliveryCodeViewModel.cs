/*
 * Carries one record for printing delivery codes: the license id, delivery code, registration
 * number, and the applicant, organization, license and sop names.
 */
using System.Web;

namespace PELDAREN.ViewModels
{
    public class SpGetTrxLicenseForPrintDeliveryCodeViewModel
    {
        public string id_trx_license { get; set; }
        public string delivery_code { get; set; }
        public string reg_no { get; set; }
        public string applicant_name { get; set; }
        public string org_name { get; set; }
        public string license_name { get; set; }
        public string sop_name { get; set; }
    }
}
