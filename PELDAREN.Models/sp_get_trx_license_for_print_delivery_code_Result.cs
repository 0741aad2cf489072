/*
 * Flat holder for one license print row. It has only string properties, each of which may be null,
 * and no behaviour.
 */
namespace PELDAREN.Models
{
    public class sp_get_trx_license_for_print_delivery_code_Result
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
