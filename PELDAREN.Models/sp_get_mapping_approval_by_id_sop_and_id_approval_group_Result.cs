/*
 * Flattens one approval mapping row into a header group (id, name, code, disposition), one detail
 * group with its user and approval flag, and the curr_ fields. Unlike most of these models, its
 * Guid, int and bool fields are not nullable and default to empty, 0 or false.
 */
using System;

namespace PELDAREN.Models
{
    public class sp_get_mapping_approval_by_id_sop_and_id_approval_group_Result
    {
        public System.Guid id_mst_mapping_aircraft_approval { get; set; }
        public string id_approval_group { get; set; }
        public string group_name { get; set; }
        public string group_code { get; set; }
        public int disposition { get; set; }
        public System.Guid id_mst_map_aircraft_app_dtl { get; set; }
        public string id_approval_group_dtl { get; set; }
        public string group_name_dtl { get; set; }
        public string group_code_dtl { get; set; }
        public bool is_approved { get; set; }
        public string id_user { get; set; }
        public string fullname { get; set; }
        public string employee_number { get; set; }
        /// <summary>
        /// The curr_ fields are all plain strings, even the ones named as ids, and any of them may
        /// be null.
        /// </summary>
        public string curr_id_approval_group { get; set; }
        public string curr_id_user { get; set; }
        public string curr_id_trx_aircraft_approval { get; set; }
        public string curr_id_approval_status { get; set; }
    }
}
