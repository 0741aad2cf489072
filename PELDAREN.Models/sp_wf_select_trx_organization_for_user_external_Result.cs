/*
 * Plain property bag for one row of a stored-procedure result; each property holds one column, and
 * no method ties them together.
 */
using System;

namespace PELDAREN.Models
{
    public partial class sp_wf_select_trx_organization_for_user_external_Result
    {
        public string id_trx_org { get; set; }
        public string reg_no { get; set; }
        public DateTime start_date { get; set; }
        public string type_of_operation { get; set; }
        public string aircraft_type_model { get; set; }
        public string main_base { get; set; }
        public string payment_status { get; set; }
        public string invoice_number { get; set; }
        /// <summary>
        /// Unlike start_date, expire_date is kept as a string, so no date parsing happens here.
        /// </summary>
        public string expire_date { get; set; }
        public string id_wf_status { get; set; }
        public string url_form { get; set; }
    }
}
